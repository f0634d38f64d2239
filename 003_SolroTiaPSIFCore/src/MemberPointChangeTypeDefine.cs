namespace SolroTia.PSIF.Core
{
    /// <summary>
    /// 会员积分变动类型(取值与 SolroTia.Core.ECRMChangeType 一致)
    /// </summary>
    public enum MemberPointChangeTypeDefine
    {
        /// <summary>销售增加积分</summary>
        Sales = 1,
        /// <summary>退货扣减积分</summary>
        RetailReturn = 2,
    }
}
