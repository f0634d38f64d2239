namespace SolroTia.PSIF.Core
{
    /// <summary>
    /// 库存报损报溢单状态
    /// </summary>
    public enum StockProfitLossStatus
    {
        /// <summary>暂存</summary>
        Draft = 1,
        /// <summary>待审核</summary>
        Saved = 3,
        /// <summary>已提交</summary>
        Committed = 6,
    }
}
