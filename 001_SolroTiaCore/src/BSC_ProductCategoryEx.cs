/*
 * Bundles one BSC_ProductCategory with its related data in public fields: its child entries, a
 * unit group, a unit list and its associated brands.
 */
using System.Collections;

namespace SolroTia.Core
{
    /// <summary>
    /// 商品目类扩展对象
    /// </summary>
    public class BSC_ProductCategoryEx
    {
        #region 构造函数
        /// <summary>
        /// The field initializers set every member to null first; these assignments run after them
        /// and replace those nulls, so callers can add to the three ArrayLists at once without null
        /// checks.
        /// </summary>
        public BSC_ProductCategoryEx()
        {
            this.ProductCategory = new BSC_ProductCategory();
            this.ProductUnitGroupEx = new BSC_ProductUnitGroupEx();

            this.Children = new ArrayList();
            this.ProductUnits = new ArrayList();
            this.AssoProductBrandList = new ArrayList();
        }

        #endregion

        #region 数据成员

        /// <summary>
        /// 商品目类
        /// </summary>
        public BSC_ProductCategory ProductCategory = null;

        /// <summary>
        /// 子类别列表
        /// </summary>
        public ArrayList Children = null;

        /// <summary>
        /// 商品单位组
        /// </summary>
        public BSC_ProductUnitGroupEx ProductUnitGroupEx = null;

        /// <summary>
        /// 商品单位列表
        /// </summary>
        public ArrayList ProductUnits = null;

        /// <summary>
        /// 商品目类关联品牌
        /// </summary>
        public ArrayList AssoProductBrandList = null;

        #endregion
    }
}
