namespace SolroTia.Core
{
    /// <summary>
    /// 销售单据类型
    /// </summary>
    public enum SaleBillType
    {
        /// <summary>
        /// 销售
        /// </summary>
        Sale = 2,
        /// <summary>
        /// 销售退货
        /// </summary>
        Refund = 4
    }
}
