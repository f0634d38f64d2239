/*
 * Keeps product brands in memory, keyed by brand ID and each wrapped in a BSC_ProductBrandExt.
 * LoadCache queries every BSC_ProductBrand row into a fresh table and replaces the field only
 * afterwards, so a failed query leaves the previous cache in place. GetProductBrandExt reads that
 * table and returns null for an unknown ID.
 */
using System.Collections;
using Leopard.Data;

namespace SolroTia.Core
{
    //===========================================
    //BSC_ProductBrand 商品品牌缓存
    //===========================================
    public class ProductBrandCache
    {
        //商品品牌(商品品牌ID -> 商品品牌扩展实体)
        private Hashtable m_ProductBrandExts;

        public ProductBrandCache()
        {
            m_ProductBrandExts = new Hashtable();
        }

        /// <summary>
        /// 加载所有商品品牌
        /// </summary>
        public LeopardReturn LoadCache()
        {
            LeopardReturn rt = null;
            LeopardReturn Return = new LeopardReturn();

            Hashtable ProductBrandExts = new Hashtable();

            EntityQueryer BEQ = new EntityQueryer("BSC_ProductBrand");

            //查询品牌
            rt = BEQ.Query();
            if (rt.IsUnSuccess())
                return Return.ReturnError(rt, "查询商品品牌失败");

            foreach (BSC_ProductBrand item in BEQ.EntityList)
            {
                BSC_ProductBrandExt PBE = new BSC_ProductBrandExt();
                PBE.ProductBrand = item;
                // A later row with the same brand ID overwrites the earlier one without notice.
                ProductBrandExts[item.ProductBrandID] = PBE;
            }

            // The swap happens only after the whole loop, so readers see either the old table or
            // the complete new one.
            m_ProductBrandExts = ProductBrandExts;

            return Return.ReturnSuccess();
        }

        /// <summary>
        /// 获取商品品牌扩展实体
        /// </summary>
        /// <param name="ProductBrandID">商品品牌ID</param>
        public BSC_ProductBrandExt GetProductBrandExt(int ProductBrandID)
        {
            return m_ProductBrandExts[ProductBrandID] as BSC_ProductBrandExt;
        }
    }
}
