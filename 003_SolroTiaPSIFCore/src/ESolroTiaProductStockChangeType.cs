namespace SolroTia.PSIF.Core
{
    /// <summary>
    /// 库存变动类型(取值与 EProductStockChangeType 一致)
    /// </summary>
    public enum ESolroTiaProductStockChangeType
    {
        /// <summary>赠送会员出库</summary>
        GetToMember = 3,
    }
}
