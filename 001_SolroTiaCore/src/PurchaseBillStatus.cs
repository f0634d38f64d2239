namespace SolroTia.Core
{
    /// <summary>
    /// 采购单据状态
    /// </summary>
    public enum PurchaseBillStatus
    {
        /// <summary>
        /// 已审核未入库
        /// </summary>
        AuditNotWarrant = 6,
        /// <summary>
        /// 已入库
        /// </summary>
        AlreadyIn = 8
    }
}
