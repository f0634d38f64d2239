namespace SolroTia.PSIF.Core
{
    /// <summary>
    /// 收款类型(3为结算销售单的收款，须有明细)
    /// </summary>
    public enum ReceiptTypeDefine
    {
        /// <summary>预收款(定金)</summary>
        Imprest = 1,
    }
}
