namespace SolroTia.PSIF.Core
{
    /// <summary>
    /// 会员积分变动类型(取值与 SolroTia.Core.ECRMChangeType 一致)
    /// </summary>
    public enum ESolroTiaMemberPointChangeType
    {
        /// <summary>兑换赠品消费积分</summary>
        LargessExchange = 2,
    }
}
