using System;

namespace SolroTia.PSIF.Core
{
    /// <summary>
    /// 商品库存配置
    /// </summary>
    public class IVT_ProductStockConfig
    {
        /// <summary>
        /// 商品库存变动类型(取值与 EProductStockChangeType 一致)
        /// </summary>
        public enum ProductChangeType
        {
            /// <summary>期初库存</summary>
            StockInit = 1,
            /// <summary>入库</summary>
            StockIn = 2,
            /// <summary>出库</summary>
            StockOut = 3
        }
    }
}
