namespace SolroTia.PSIF.Core
{
    /// <summary>
    /// 往来账户变动类别(取值与 SolroTia.Core.EAccountChangeCategory 一致：1应收，其余应付)
    /// </summary>
    public enum AccountChangeCategoryDefine
    {
        /// <summary>应收</summary>
        Receivable = 1,
        /// <summary>应退(应付)</summary>
        Returnable = 2,
    }
}
