namespace SolroTia.Core
{
    /// <summary>
    /// 账户款项变动类别
    /// </summary>
    public enum EAccountChangeCategory
    {
        /// <summary>
        /// 应收款(其余为应付款)
        /// </summary>
        AccountChangeCategory_Receivable = 1
    }
}
