namespace SolroTia.PSIF.Core
{
    /// <summary>
    /// 单据类型(凭单类型=模块*10+单据类型，见 EVoucherType)
    /// </summary>
    public enum BillTypeDefine
    {
        /// <summary>零售单</summary>
        SalesRetail = 2,
        /// <summary>销售出库单</summary>
        SalesBatch = 3,
        /// <summary>销售退货单</summary>
        SalesRefund = 4,
        /// <summary>采购入库单</summary>
        PurchaseIn = 2,
        /// <summary>采购退货单</summary>
        PurchaseRefund = 3,
    }
}
