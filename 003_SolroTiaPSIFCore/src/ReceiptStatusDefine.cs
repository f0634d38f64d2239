namespace SolroTia.PSIF.Core
{
    /// <summary>
    /// 收款单状态(取值与单据状态一致)
    /// </summary>
    public enum ReceiptStatusDefine
    {
        /// <summary>已生效</summary>
        Payed = 6,
    }
}
