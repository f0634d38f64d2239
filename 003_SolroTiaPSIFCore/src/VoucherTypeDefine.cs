namespace SolroTia.PSIF.Core
{
    /// <summary>
    /// 销售凭单类型(取值与 EVoucherType 一致)
    /// </summary>
    public enum VoucherTypeDefine
    {
        /// <summary>零售单</summary>
        SalesRetailOut = 12,
        /// <summary>销售出库单</summary>
        SalesBatchOut = 13,
        /// <summary>销售退货单</summary>
        SalesRefundIn = 14,
    }
}
