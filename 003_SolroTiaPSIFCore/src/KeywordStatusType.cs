namespace SolroTia.PSIF.Core
{
    /// <summary>
    /// 单据关键状态
    /// </summary>
    public enum KeywordStatusType
    {
        /// <summary>已审核(库存变动正常)</summary>
        Audited = 1,
        /// <summary>待审核</summary>
        WaitAudit = 3,
    }
}
