/*
 * Holds one BSC_ProductBrand in a plain class that is not a BaseEntity and has no Serializable
 * attribute.
 */
namespace SolroTia.Core
{
    //===========================================
    //BSC_ProductBrand 商品品牌扩展实体类
    //===========================================
    public class BSC_ProductBrandExt
    {
        /// <summary>
        /// 商品品牌
        /// </summary>
        public BSC_ProductBrand ProductBrand;

        public BSC_ProductBrandExt()
        {
            // Filled here, so ProductBrand starts non-null.
            this.ProductBrand = new BSC_ProductBrand();
        }
    }
}
