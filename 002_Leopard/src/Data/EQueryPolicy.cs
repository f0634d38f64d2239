/*
 * Enumerates the field-selection policies an entity query can follow.
 */
namespace Leopard.Data
{
    /// <summary>
    /// 实体查询字段策略
    /// </summary>
    public enum EQueryPolicy
    {
        Default,
        All,
        SetSelect,
        SetNotSelect
    }
}
