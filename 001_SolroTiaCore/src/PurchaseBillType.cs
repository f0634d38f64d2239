namespace SolroTia.Core
{
    /// <summary>
    /// 采购单据类型
    /// </summary>
    public enum PurchaseBillType
    {
        /// <summary>
        /// 采购退货
        /// </summary>
        Refund = 3
    }
}
