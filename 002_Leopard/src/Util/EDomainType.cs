namespace Leopard.Util
{
    /// <summary>
    /// 域类型
    /// </summary>
    public enum EDomainType
    {
        Single,
        Multiple
    }
}
