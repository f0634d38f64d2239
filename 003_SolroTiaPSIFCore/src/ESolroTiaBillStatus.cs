namespace SolroTia.PSIF.Core
{
    /// <summary>
    /// 采购单状态
    /// </summary>
    public enum ESolroTiaBillStatus
    {
        /// <summary>已入库(已生效)</summary>
        StockIn = 6,
    }
}
