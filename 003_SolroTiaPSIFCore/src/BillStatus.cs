namespace SolroTia.PSIF.Core
{
    /// <summary>
    /// 采购单状态(取值与单据状态一致：1暂存,2作废,3待审核,6已生效待付款,8已付款,9审核不通过)
    /// </summary>
    public enum BillStatus
    {
        /// <summary>暂存</summary>
        Save = 1,
        /// <summary>待审核</summary>
        WaitAudit = 3,
        /// <summary>审核通过(即已生效)</summary>
        Audit = 6,
        /// <summary>已提交生效</summary>
        Submit = 6,
        /// <summary>已生效待付款</summary>
        WaitPay = 6,
        /// <summary>已付款</summary>
        Pay = 8,
        /// <summary>审核不通过</summary>
        Deny = 9,
    }
}
