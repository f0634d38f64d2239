namespace SolroTia.PSIF.Core
{
    /// <summary>
    /// 盘点单状态(取值与 EStockCheckStatus 一致)
    /// </summary>
    public enum StockCheckStatus
    {
        /// <summary>新建</summary>
        New = 0,
        /// <summary>盘点中</summary>
        StockChecking = 1,
    }
}
