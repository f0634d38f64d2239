namespace SolroTia.PSIF.Core
{
    /// <summary>
    /// 库存变动状态(取值与 EProductStockChangeStatus 一致)
    /// </summary>
    public enum ESolroTiaProductStockChangeStatus
    {
        /// <summary>有效</summary>
        Valid = 1,
    }
}
