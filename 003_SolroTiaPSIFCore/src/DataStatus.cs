namespace SolroTia.PSIF.Core
{
    /// <summary>
    /// 数据状态
    /// </summary>
    public enum DataStatus
    {
        /// <summary>已删除(作废)</summary>
        Deleted = 2,
    }
}
