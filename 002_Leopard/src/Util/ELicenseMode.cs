namespace Leopard.Util
{
    /// <summary>
    /// 许可模式
    /// </summary>
    public enum ELicenseMode
    {
        Dog,
        Soft
    }
}
