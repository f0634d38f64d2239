namespace SolroTia.PSIF.Core
{
    /// <summary>
    /// 单据类型(凭单类型=模块*10+单据类型，见 EVoucherType)
    /// </summary>
    public enum BillType
    {
        /// <summary>零售单</summary>
        RetailSalesOut = 2,
        /// <summary>销售出库单</summary>
        BatchSalesOut = 3,
        /// <summary>采购入库单</summary>
        Buy = 2,
        /// <summary>采购退货单</summary>
        Refund = 3,
    }
}
