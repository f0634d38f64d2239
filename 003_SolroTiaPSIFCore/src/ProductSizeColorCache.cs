using System;

namespace SolroTia.PSIF.Core
{
    /// <summary>
    /// 商品颜色尺码缓存
    /// </summary>
    public class ProductSizeColorCache
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public ProductSizeColorCache()
        {
        }
    }
}
