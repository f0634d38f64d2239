namespace SolroTia.PSIF.Core
{
    /// <summary>
    /// 仓库状态
    /// </summary>
    public enum WarehouseStatus
    {
        /// <summary>正常</summary>
        Normal = 1,
        /// <summary>盘点中</summary>
        StockChecking = 3,
    }
}
