namespace SolroTia.PSIF.Core
{
    /// <summary>
    /// 单据明细状态
    /// </summary>
    public enum BillItemStatusDefine
    {
        /// <summary>作废</summary>
        Canceled = 2,
    }
}
