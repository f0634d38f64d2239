namespace SolroTia.PSIF.Core.WeiXin
{
    /// <summary>
    /// 库存预警状态(取值与 EStockAlarmStatus 一致)
    /// </summary>
    public enum EnumProductStockAlarmStatus
    {
        /// <summary>低于下限</summary>
        StockLowerAlarm = 1,
        /// <summary>正常</summary>
        StockOK = 2,
        /// <summary>高于上限</summary>
        StockUpperAlarm = 3,
    }
}
