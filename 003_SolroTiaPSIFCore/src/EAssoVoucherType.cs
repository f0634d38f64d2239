namespace SolroTia.PSIF.Core
{
    /// <summary>
    /// 库存变动关联凭单类型(取值与 EVoucherType 一致)
    /// </summary>
    public enum EAssoVoucherType
    {
        /// <summary>盘点调整(盘点单)</summary>
        StockAdjustVoucher = 36,
    }
}
