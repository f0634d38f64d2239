namespace SolroTia.PSIF.Core
{
    /// <summary>
    /// 商品拆分单状态
    /// </summary>
    public enum ProductSplitStatus
    {
        /// <summary>暂存</summary>
        Draft = 1,
        /// <summary>作废</summary>
        Cancelled = 2,
        /// <summary>待审核</summary>
        Saved = 3,
        /// <summary>已提交</summary>
        Committed = 6,
    }
}
