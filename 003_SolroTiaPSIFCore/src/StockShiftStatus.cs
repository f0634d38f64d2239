namespace SolroTia.PSIF.Core
{
    /// <summary>
    /// 移库单状态
    /// </summary>
    public enum StockShiftStatus
    {
        /// <summary>作废</summary>
        Canceled = 2,
    }
}
