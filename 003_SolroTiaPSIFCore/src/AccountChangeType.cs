namespace SolroTia.PSIF.Core
{
    /// <summary>
    /// 往来账户变动方向(取值与 SolroTia.Core.EAccountChangeType 一致：1增加，2减少)
    /// </summary>
    public enum AccountChangeType
    {
        /// <summary>支出(应付增加)</summary>
        Expend = 1,
        /// <summary>收入(应付减少)</summary>
        Income = 2,
    }
}
