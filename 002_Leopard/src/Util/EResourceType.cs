namespace Leopard.Util
{
    /// <summary>
    /// 资源类型
    /// </summary>
    public enum EResourceType
    {
        File,
        Package
    }
}
