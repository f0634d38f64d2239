using System;

namespace SolroTia.PSIF.Core
{
    /// <summary>
    /// 库存预警配置
    /// </summary>
    public class IVT_StockAlarmConfig
    {
        /// <summary>
        /// 库存预警状态(取值与 EStockAlarmStatus 一致)
        /// </summary>
        public enum StockAlarmStatus
        {
            /// <summary>低于库存下限</summary>
            Lower = 1,
            /// <summary>正常</summary>
            Normal = 2,
            /// <summary>高于库存上限</summary>
            Upper = 3
        }
    }
}
