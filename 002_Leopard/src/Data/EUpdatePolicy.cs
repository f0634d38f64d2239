namespace Leopard.Data
{
    /// <summary>
    /// 实体更新字段策略
    /// </summary>
    public enum EUpdatePolicy
    {
        DirtyOnly,
        All
    }
}
