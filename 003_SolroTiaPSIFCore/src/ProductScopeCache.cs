/*
 * Holds an in-memory list of product scopes, each carrying its items split into inclusion and
 * exclusion lists, and decides whether a product falls inside a scope. LoadCache rebuilds the list
 * from the BSC_ProductScope and BSC_ProductScopeItem queries and has to run before any check,
 * because lookups only read the list. The CheckProductScope overloads get a product's category and
 * brand, then all pass to the four-argument form, which tests exclusion items before inclusion
 * items and puts the verdict in the returned value.
 */
using System.Collections;
using SolroTia.Core;
using Leopard.Data;

namespace SolroTia.PSIF.Core
{
    /// <summary>
    /// 商品范围缓存
    /// </summary>
    public class ProductScopeCache
    {
        /// <summary>
        /// 商品范围列表
        /// </summary>
        ArrayList m_ProductScopeExtList;

        /// <summary>
        /// 商品范围类别缓存类构造方法
        /// </summary>
        public ProductScopeCache()
        {
            //初始化字段
            m_ProductScopeExtList = new ArrayList();
        }


        /// <summary>
        /// 加载缓存
        /// </summary>
        /// <returns>处理结果</returns>
        public LeopardReturn LoadCache()
        {
            LeopardReturn Return;
            LeopardReturn DataReturn = new LeopardReturn();

            //清除原有缓存
            m_ProductScopeExtList.Clear();

            //查询商品范围
            EntityQueryer ProductScopeQueryer = new EntityQueryer("BSC_ProductScope");
            // The cache was cleared just above, so a failed query here or in the loop returns with
            // the cache empty or holding only the scopes added before the failure.
            Return = ProductScopeQueryer.Query();
            if (Return.IsUnSuccess())
            {
                return DataReturn.ReturnError(Return, "查询商品范围失败");
            }

            //遍历记录，加入缓存
            foreach (BSC_ProductScope ProductScope in ProductScopeQueryer.EntityList)
            {
                BSC_ProductScopeExt ProductScopeExt = new BSC_ProductScopeExt();
                ProductScopeExt.ProductScope = ProductScope;

                //查询明细
                EntityQueryer ProductScopeItemQueryer = new EntityQueryer("BSC_ProductScopeItem");
                // One detail query is run per scope, and the filter limits the rows to this
                // scope's ID.
                ProductScopeItemQueryer.AddFilter("ProductScopeID", ProductScope.ProductScopeID);
                Return = ProductScopeItemQueryer.Query();
                if (Return.IsUnSuccess())
                {
                    return DataReturn.ReturnError(Return, string.Format("查询商品范围[{0:S}]明细失败", ProductScope.ProductScopeName));
                }

                //遍历记录
                foreach (BSC_ProductScopeItem ProductScopeItem in ProductScopeItemQueryer.EntityList)
                {
                    // Items keeps every row in query order, while the mode test below sends every
                    // mode other than Inclusion to ExclusionItems.
                    ProductScopeExt.Items.Add(ProductScopeItem);

                    //区分包含项和排除项
                    if (ProductScopeItem.ProductScopeItemMode == (int)EProductScopeItemMode.Inclusion)
                    {
                        ProductScopeExt.InclusionItems.Add(ProductScopeItem);
                    }
                    else
                    {
                        ProductScopeExt.ExclusionItems.Add(ProductScopeItem);
                    }
                }

                //加入范围，继续
                m_ProductScopeExtList.Add(ProductScopeExt);
            }

            return DataReturn.ReturnSuccess();
        }


        /// <summary>
        /// 获取商品范围扩展信息
        /// </summary>
        /// <param name="ProductScopeID">商品范围序号</param>
        /// <returns>商品范围扩展信息</returns>
        public BSC_ProductScopeExt GetProductScopeExt(int ProductScopeID)
        {
            //遍历
            foreach (BSC_ProductScopeExt ProductScopeExt in m_ProductScopeExtList)
            {
                // This is a linear scan, so if two entries share an ID the first one loaded wins;
                // an unknown ID or a cache that was never loaded yields null.
                if (ProductScopeExt.ProductScope.ProductScopeID == ProductScopeID)
                {
                    return ProductScopeExt;
                }
            }

            return null;
        }


        /// <summary>
        /// 检查商品范围
        /// </summary>
        /// <param name="ProductScopeID">范围序号</param>
        /// <param name="ProductID">商品编号</param>
        /// <returns>处理结果</returns>
        public LeopardReturn CheckProductScope(int ProductScopeID, int ProductID)
        {
            LeopardReturn Return;
            LeopardReturn DataReturn = new LeopardReturn();

            //获取商品
            BSC_Product Product = new BSC_Product();
            Product.ProductID = ProductID;
            // The product is read by its ID only to obtain its category and brand; if no record is
            // found, an error is returned instead of a check result.
            Return = Product.x.SelectByIdentity();
            if (Return.IsUnSuccess())
            {
                return DataReturn.ReturnError(Return, string.Format("商品[{0:D}]无记录", ProductID));
            }

            return CheckProductScope(ProductScopeID, ProductID, Product.ProductCategoryID, Product.ProductBrandID);
        }


        /// <summary>
        /// 检查商品范围
        /// </summary>
        /// <param name="ProductScopeID">范围序号</param>
        /// <param name="Product">商品信息</param>
        /// <returns>处理结果</returns>
        public LeopardReturn CheckProductScope(int ProductScopeID, BSC_Product Product)
        {
            LeopardReturn Return = new LeopardReturn();

            // A ProductID of 0 is handled like a null product.
            if (Product == null || Product.ProductID == 0)
            {
                return Return.ReturnError("商品不存在");
            }

            return CheckProductScope(ProductScopeID, Product.ProductID, Product.ProductCategoryID, Product.ProductBrandID);
        }

        /// <summary>
        /// 检查商品范围
        /// </summary>
        /// <param name="ProductScopeID">范围序号</param>
        /// <param name="ProductID">商品编号</param>
        /// <param name="ProductCategoryID">商品类别序号</param>
        /// <param name="ProductBrandID">商品品牌序号</param>
        /// <returns>处理结果</returns>
        public LeopardReturn CheckProductScope(int ProductScopeID, int ProductID, int ProductCategoryID, int ProductBrandID)
        {
            LeopardReturn Return = new LeopardReturn();

            //检查商品范围实体
            BSC_ProductScopeItem DefinedProductScopeItem = null;
            // A null result here means the scope ID is not in the cache, either because it does
            // not exist or because LoadCache has not been run.
            BSC_ProductScopeExt ProductScopeExt = GetProductScopeExt(ProductScopeID);
            if (ProductScopeExt == null)
            {
                return Return.ReturnError("商品范围配置不存在");
            }

            //先遍历排除项
            foreach (BSC_ProductScopeItem ProductScopeItem in ProductScopeExt.ExclusionItems)
            {
                //匹配商品
                if (ProductScopeItem.ProductID > 0 && ProductScopeItem.ProductID == ProductID)
                {
                    // Exclusion fields are alternatives: any single nonzero field that matches the
                    // product excludes it, and the first such item ends the scan.
                    DefinedProductScopeItem = ProductScopeItem;
                    break;
                }

                //匹配类别
                if (ProductScopeItem.ProductCategoryID > 0
                    && SolroTiaFactory.GetProductCategoryCache().CheckProductCategoryIncluded(ProductCategoryID, ProductScopeItem.ProductCategoryID))
                {
                    // The category match asks the category cache whether the product's category is
                    // included in the item's category, not whether the two IDs are equal.
                    DefinedProductScopeItem = ProductScopeItem;
                    break;
                }

                //匹配品牌
                if (ProductScopeItem.ProductBrandID > 0 && ProductScopeItem.ProductBrandID == ProductBrandID)
                {
                    DefinedProductScopeItem = ProductScopeItem;
                    break;
                }
            }


            //如果没有匹配到，遍历包含项
            if (DefinedProductScopeItem == null)
            {
                // Inclusion fields must all match together: each nonzero field has to match, and a
                // zero field is ignored, so an item with all three fields at 0 matches every
                // product. The loop has no break, so the last matching item is the one kept.
                foreach (BSC_ProductScopeItem ProductScopeItem in ProductScopeExt.InclusionItems)
                {
                    //匹配商品
                    if (ProductScopeItem.ProductID > 0 && ProductScopeItem.ProductID != ProductID)
                    {
                        continue;
                    }

                    //匹配类别
                    if (ProductScopeItem.ProductCategoryID > 0
                        && !SolroTiaFactory.GetProductCategoryCache().CheckProductCategoryIncluded(ProductCategoryID, ProductScopeItem.ProductCategoryID))
                    {
                        continue;
                    }

                    //匹配品牌
                    if (ProductScopeItem.ProductBrandID > 0 && ProductScopeItem.ProductBrandID != ProductBrandID)
                    {
                        continue;
                    }

                    //匹配完成
                    DefinedProductScopeItem = ProductScopeItem;
                }
            }

            // The value is true only when the chosen item is an inclusion item; a matched
            // exclusion item or no match gives false, while the call itself still reports success.
            // Example: with an exclusion on brand 5 and an inclusion on category 10, a product in
            // category 10 with brand 5 hits the exclusion and gives false, but with brand 6 it
            // passes the inclusion item and gives true.
            Return.ReturnValue = (DefinedProductScopeItem != null && DefinedProductScopeItem.ProductScopeItemMode == (int)EProductScopeItemMode.Inclusion);  //为包含项校验成功
            // The deciding item, or null when nothing matched, is attached to the result so the
            // caller can see which item decided.
            Return.SetValue("ProductScopeItem", DefinedProductScopeItem);

            return Return.ReturnSuccess();
        }
    }
}
