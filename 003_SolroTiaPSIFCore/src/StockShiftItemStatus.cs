namespace SolroTia.PSIF.Core
{
    /// <summary>
    /// 移库单明细状态
    /// </summary>
    public enum StockShiftItemStatus
    {
        /// <summary>作废</summary>
        Canceled = 2,
    }
}
