namespace SolroTia.PSIF.Core
{
    /// <summary>
    /// 往来账户变动类别(取值与 SolroTia.Core.EAccountChangeCategory 一致：1应收，其余应付)
    /// </summary>
    public enum AccountChangeCategory
    {
        /// <summary>应付</summary>
        Pay = 2,
    }
}
