namespace SolroTia.PSIF.Core
{
    /// <summary>
    /// 销售单状态(取值与单据状态一致：1暂存,2作废,3待审核,6待结算,8已结算)
    /// </summary>
    public enum BillStatusDefine
    {
        /// <summary>暂存</summary>
        Saved = 1,
        /// <summary>作废</summary>
        Canceled = 2,
        /// <summary>待审核</summary>
        WaitAudit = 3,
        /// <summary>已生效待结算</summary>
        WaitClear = 6,
        /// <summary>已结算</summary>
        Payed = 8,
    }
}
