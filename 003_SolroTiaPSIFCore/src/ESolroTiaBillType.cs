namespace SolroTia.PSIF.Core
{
    /// <summary>
    /// 凭单类型(取值与 EVoucherType 一致)
    /// </summary>
    public enum ESolroTiaBillType
    {
        /// <summary>会员赠品兑换</summary>
        LargessExchange = 15,
    }
}
