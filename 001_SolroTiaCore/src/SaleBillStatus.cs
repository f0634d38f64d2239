namespace SolroTia.Core
{
    /// <summary>
    /// 销售单据状态
    /// </summary>
    public enum SaleBillStatus
    {
        /// <summary>
        /// 已审核未出库
        /// </summary>
        AuditNotWarrant = 6,
        /// <summary>
        /// 已出库
        /// </summary>
        AlreadyWarrant = 8
    }
}
