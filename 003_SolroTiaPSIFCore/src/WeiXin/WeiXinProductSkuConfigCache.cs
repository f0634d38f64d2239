/*
 * Holds the WeiXin product SKU configuration in memory and turns stored SKU pair values into
 * display text. LoadCache clears both tables and rebuilds them from the database. Each SKU config
 * is wrapped with its list of value configs and stored by SKU ID, and the same wrapper is appended
 * to a per-category entry, so a category lists all of its SKUs. The lookups only read these
 * tables, so they find nothing until LoadCache has run. The lease override keeps a remoted
 * instance alive on the server.
 */
using System;
using System.Collections;

using Leopard.Cache;
using Leopard.Data;
using Leopard.Util;
using Leopard.Remoting;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace SolroTia.PSIF.Core.WeiXin
{
    // 微信商品SKU配置扩展类
    public class WX_ProductSkuConfigEx
    {
        public WX_ProductSkuConfig ProductSkuConfig;
        /// <summary>
        /// Holds WX_ProductSkuValueConfig items. It starts empty, and LoadCache fills it with the
        /// values of this SKU.
        /// </summary>
        public ArrayList ProductSkuValueConfigList;

        public WX_ProductSkuConfigEx()
        {
            ProductSkuConfig = new WX_ProductSkuConfig();
            ProductSkuValueConfigList = new ArrayList();
        }

        /// <summary>
        /// Searches the list in order and returns the first value whose ID matches. Returns null
        /// when nothing matches or the list is empty.
        /// </summary>
        public WX_ProductSkuValueConfig GetProductSkuValueConfig(string ProductSkuValueID)
        {
            foreach (WX_ProductSkuValueConfig value in ProductSkuValueConfigList)
            {
                if (value.WeiXinProductSkuValueID == ProductSkuValueID)
                {
                    return value;
                }
            }

            return null;
        }
    }

    // 微信商品分类SKU配置扩展类
    public class WX_ProductCategorySkuConfigEx
    {
        public string ProductCategoryID;
        public ArrayList ProductSkuConfigExList;

        public WX_ProductCategorySkuConfigEx()
        {
            ProductSkuConfigExList = new ArrayList();
        }
    }


    // 微信商品skuHash表
    public class WeiXinProductSkuConfigCache : MarshalByRefObject
	{
		/// <summary>
		/// Keyed by WeiXinProductSkuID. A later config with the same ID replaces the earlier entry.
		/// </summary>
		private Hashtable m_ProductSkuConfigExHash;     // 商品SKU配置中不同SKU配置哈希表
        /// <summary>
        /// Keyed by WeiXinProductCategoryID. Its lists hold the same wrapper objects that are
        /// stored in m_ProductSkuConfigExHash.
        /// </summary>
        protected Hashtable m_ProductCategorySkuConfigExHash;   // 商品分类SKU配置与SKU配置对应关系哈希表（多对多）

		public WeiXinProductSkuConfigCache()
		{
            m_ProductSkuConfigExHash = new Hashtable();
            m_ProductCategorySkuConfigExHash = new Hashtable();
		}

        // 加载微信商品SKU缓存
        public LeopardReturn LoadCache()
        {
            LeopardReturn returnValue = new LeopardReturn();

            // The tables are cleared first, so a load that fails partway leaves them empty or
            // partly filled and does not keep the old data.
            m_ProductSkuConfigExHash.Clear();
            m_ProductCategorySkuConfigExHash.Clear();

            EntityQueryer queryer = new EntityQueryer("WX_ProductSkuConfig");
            LeopardReturn readReturn = queryer.Query();
            if (readReturn.IsUnSuccess())
                return returnValue.ReturnError(readReturn, "查询微信商品SKU失败");

            foreach (WX_ProductSkuConfig productSkuConfig in queryer.EntityList)
            {
                WX_ProductSkuConfigEx productSkuConfigEx = new WX_ProductSkuConfigEx();
                productSkuConfigEx.ProductSkuConfig = productSkuConfig;

                // 查询微信商品SKU值
                EntityQueryer valueConfigQueryer = new EntityQueryer("WX_ProductSkuValueConfig");
                // Each SKU config needs one extra query for its values, and any failure aborts the
                // whole load.
                valueConfigQueryer.AddFilter("WeiXinProductSkuID", productSkuConfig.WeiXinProductSkuID);
                readReturn = valueConfigQueryer.Query();
                if (readReturn.IsUnSuccess())
                    return returnValue.ReturnError(readReturn, "查询微信商品SKU值失败");

                foreach (WX_ProductSkuValueConfig valueConfig in valueConfigQueryer.EntityList)
                {
                    productSkuConfigEx.ProductSkuValueConfigList.Add(valueConfig);
                }

                m_ProductSkuConfigExHash[productSkuConfig.WeiXinProductSkuID] = productSkuConfigEx;

                // A category entry is created the first time one of its SKUs is seen, so the
                // category table only contains categories that have at least one SKU.
                WX_ProductCategorySkuConfigEx productCategorySkuConfigEx = GetProductCategorySkuConfigEx(productSkuConfig.WeiXinProductCategoryID);
                if (productCategorySkuConfigEx == null)
                {
                    productCategorySkuConfigEx = new WX_ProductCategorySkuConfigEx();
                    productCategorySkuConfigEx.ProductCategoryID = productSkuConfig.WeiXinProductCategoryID;
                    m_ProductCategorySkuConfigExHash[productCategorySkuConfigEx.ProductCategoryID] = productCategorySkuConfigEx;
                }

                productCategorySkuConfigEx.ProductSkuConfigExList.Add(productSkuConfigEx);
            }

            return returnValue.ReturnSuccess();
        }

        // 获取商品SKU配置扩展
        public WX_ProductSkuConfigEx GetProductSkuConfigEx(string ProductSkuID)
        {
            // Returns null for an unknown ID. A null ID makes Hashtable.Contains throw.
            if (m_ProductSkuConfigExHash.Contains(ProductSkuID))
            {
                return m_ProductSkuConfigExHash[ProductSkuID] as WX_ProductSkuConfigEx;
            }

            return null;
        }

        // 获取商品SKU配置
        public WX_ProductSkuConfig GetProductSkuConfig(string ProductSkuID)
        {
            WX_ProductSkuConfigEx productSkuConfigEx = GetProductSkuConfigEx(ProductSkuID);
            if(productSkuConfigEx != null)
            {
                return productSkuConfigEx.ProductSkuConfig;
            }

            return null;
        }

        // 获取商品分类SKU配置扩展对象
        public WX_ProductCategorySkuConfigEx GetProductCategorySkuConfigEx(string ProductCategoryID)
        {
            if (m_ProductCategorySkuConfigExHash.Contains(ProductCategoryID))
            {
                return m_ProductCategorySkuConfigExHash[ProductCategoryID] as WX_ProductCategorySkuConfigEx;
            }

            return null;
        }

        // 把商品SKU对解释值转换成文本值
        /* 支持格式： SkuID1:SkuValueID1;SkuID2:SkuValueID2 */
        public LeopardReturn ConvertProductSkuPairValueToText(string ProductSkuPairValue, out string ProductSkuPairText)
        {
            LeopardReturn returnValue = new LeopardReturn();

            ProductSkuPairText = string.Empty;

            // A null or empty input succeeds and gives empty text.
            if (!string.IsNullOrEmpty(ProductSkuPairValue))
            {
                string text = string.Empty;


                //第一次拆分;
                String[] array = ProductSkuPairValue.Split(';');

                // Each ';'-separated part must be exactly "SkuID:ValueID". An empty part, such as
                // the one after a trailing ';', splits into a single element and fails the call.
                foreach (String skuvalue in array)//循环取出各个商品sku
                {
                    String[] OneSku = skuvalue.Split(':');

                    if (OneSku.Length != 2)
                    {
                        return returnValue.ReturnError("商品SKU值解析失败");
                    }

                    String skuID = OneSku[0];
                    String skuValueID = OneSku[1];

                    // Both the SKU and its value must exist in the cache. The first missing one
                    // stops the conversion, and ProductSkuPairText stays empty.
                    WX_ProductSkuConfigEx skuconfigEx = GetProductSkuConfigEx(skuID);

                    if(skuconfigEx == null)
                    {
                        return returnValue.ReturnError(string.Format("商品SKU[{0:S}]配置不存在", skuID));
                    }

                    WX_ProductSkuValueConfig valueConfig = skuconfigEx.GetProductSkuValueConfig(skuValueID);

                    if(valueConfig == null)
                    {
                        return returnValue.ReturnError(string.Format("商品SKU[{0:S}]配置中的值[{1:S}]不存在", skuID, skuValueID));
                    }
                       
                    if (!string.IsNullOrEmpty(text))
                        text += ",";

                    // For example, "1:10;2:20", with SKU names Color and Size and value names Red
                    // and L, gives "Color:Red,Size:L". The pairs are joined with a comma, not with
                    // the semicolon used in the input.
                    text += string.Format("{0:S}:{1:S}", skuconfigEx.ProductSkuConfig.WeiXinProductSkuName, valueConfig.WeiXinProductSkuValueName);
                }

                ProductSkuPairText = text;
            }

            return returnValue.ReturnSuccess();
        }

        // 重载基类函数，返回空，使对象生命周期一直继续下去，让服务器一直保存该对象，不被回收
        public override Object InitializeLifetimeService()
        {
            return null;
        }
    }
}
