namespace SolroTia.PSIF.Core
{
    /// <summary>
    /// 凭单类型(取值与 EVoucherType 一致)
    /// </summary>
    public enum VoucherType
    {
        /// <summary>采购入库单</summary>
        BuyBill = 22,
        /// <summary>采购退货单</summary>
        RefundBill = 23,
        /// <summary>移库单</summary>
        StockShift = 35,
        /// <summary>盘点单</summary>
        StockCheck = 36,
    }
}
