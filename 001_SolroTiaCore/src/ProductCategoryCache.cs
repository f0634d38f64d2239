/*
 * Keeps an in-memory tree of product categories, keyed by ID, rebuilt from the basic data service
 * by LoadCache and then read by the lookup, ancestry, path and filter methods. LoadCache puts a
 * synthetic root with ID 0 into the hashtable and links each loaded category under its parent. It
 * then attaches unit dictionary items per category. Save, delete and brand-association methods
 * change the database through the service where they call it, then patch the same hashtable and
 * Children lists. The category tree (FullPath, units, brands) is only complete once LoadCache has
 * succeeded; LoadAssoProductBrand is a separate call.
 */
using System;
using System.Collections;
using Leopard;
using Leopard.Data;
using Leopard.Cache;
using Leopard.Util;
namespace SolroTia.Core
{
	/// <summary>
	/// 商品类型缓存类
	/// </summary>
	public class ProductCategoryCache
	{
		/// <summary>
		/// Maps an int category ID to its BSC_ProductCategoryEx; after LoadCache it also holds the
		/// root entry under key 0.
		/// </summary>
		private Hashtable m_ProductCategoryExes;

		public ProductCategoryCache ()
		{
			m_ProductCategoryExes = new Hashtable();
		}

		public LeopardReturn LoadCache()
		{
			LeopardReturn lr;
			LeopardReturn lrr = new LeopardReturn();

			// The table is replaced before querying, so a failed load leaves the cache empty or
			// holding only the rows read so far.
			m_ProductCategoryExes = new Hashtable();

			lr = SolroTiaFactory.GetSolroTiaBasicImpl().QueryProductCategoryList(string.Empty);
			if (lr.IsUnSuccess())
				return lrr.ReturnError(lr,"查询商品类型失败");

			System.Data.DataTable dt = lr.ReturnTable;

			// Synthetic root with ID 0 and ParentID 0, so top-level categories whose ParentID is 0
			// find it as their parent below.
			BSC_ProductCategoryEx lpdEx = new BSC_ProductCategoryEx();
			lpdEx.ProductCategory.ProductCategoryID = 0;
			lpdEx.ProductCategory.ProductCategoryName = @"所有分类";
			lpdEx.ProductCategory.ParentID = 0;
			lpdEx.ProductCategory.NodeLevel = 0;
			lpdEx.ProductCategory.IsLeaf = 0;
			m_ProductCategoryExes[lpdEx.ProductCategory.ProductCategoryID] = lpdEx;


			foreach(System.Data.DataRow dr in dt.Rows)
			{
				lpdEx = new BSC_ProductCategoryEx();
				lpdEx.ProductCategory = new BSC_ProductCategory();
				lpdEx.ProductCategory.x.CopyFrom(dr);
				lpdEx.ProductCategory.x.TrimEntity();

				lpdEx.ProductUnitGroupEx = SolroTiaFactory.GetProductUnitCache().GetProductUnitGroupEx(lpdEx.ProductCategory.ProductUnitGroupID);

				// The parent must already be in the table, so a child only gets linked when its
				// parent's row came earlier in the query result; otherwise it is stored but not
				// added to any Children list.
				BSC_ProductCategoryEx lpdExParent = GetProductCategoryEx(lpdEx.ProductCategory.ParentID);
				if (lpdExParent != null)
					lpdExParent.Children.Add(lpdEx);

				m_ProductCategoryExes[lpdEx.ProductCategory.ProductCategoryID] = lpdEx;
			}

			// Runs after every category is stored, because unit rows are matched to categories by
			// ID.
			lr = LoadProductCategoryUnit();
			if (lr.IsUnSuccess())
				return lrr.ReturnError(lr,"载人商品类型关联商品单位失败");

			return lrr.ReturnSuccess();

		}

		/// <summary>
		/// 根据商品类型ID获取商品类型扩展信息
		/// </summary>
		/// <param name="ProductCategoryID"></param>
		/// <returns></returns>
		public BSC_ProductCategoryEx GetProductCategoryEx(int ProductCategoryID)
		{
			if(m_ProductCategoryExes.Contains(ProductCategoryID))
			{
				return m_ProductCategoryExes[ProductCategoryID] as BSC_ProductCategoryEx;
			}
			return null;
		}

		/// <summary>
		/// 根据商品类型ID获取Lpd商品类型
		/// </summary>
		/// <param name="ProductCategoryID"></param>
		/// <returns></returns>
		public BSC_ProductCategory GetProductCategory(int ProductCategoryID)
		{
			BSC_ProductCategoryEx lpdEx = GetProductCategoryEx(ProductCategoryID);
			if(lpdEx != null)
				return lpdEx.ProductCategory;

			return null;
		}

		/// <summary>
		/// 检查是否存在商品类型，只需要商品类型存在于当前商品类型实体
		/// </summary>
		/// <param name="CheckProductCategoryID"></param>
		/// <param name="TargetProductCategoryID"></param>
		/// <returns></returns>
		public bool CheckProductCategoryIncluded(int CheckProductCategoryID,int TargetProductCategoryID)
		{
			// Walks up through ParentID links, e.g. check 12 (parent 5, parent 0) with target 5
			// gives true; target 0 is never matched because the loop stops once the ID reaches 0.
			while(CheckProductCategoryID > 0)
			{
				if(CheckProductCategoryID == TargetProductCategoryID)
					return true;

				BSC_ProductCategory lpdGoodsSort = GetProductCategory(CheckProductCategoryID);
				// An ID missing from the cache ends the walk with false instead of looping.
				if(lpdGoodsSort == null)
					return false;

				CheckProductCategoryID = lpdGoodsSort.ParentID;
			}
			return false;
		}

		/// <summary>
		/// 判断是否是叶子节点
		/// </summary>
		/// <param name="ProductCategoryID"></param>
		/// <returns></returns>
		public bool IsProductCategoryLeaf(int ProductCategoryID)
		{
			BSC_ProductCategory ProductCategory = GetProductCategory(ProductCategoryID);
			if(ProductCategory == null)
				return false;

			// Only a stored value of 1 counts as a leaf; unknown IDs also give false.
			return (ProductCategory.IsLeaf == 1? true :false);
		}

		/// <summary>
		/// 获取商品类型名称
		/// </summary>
		/// <param name="ProductCategoryID"></param>
		/// <returns></returns>
		public string GetProductCategoryName(int ProductCategoryID)
		{
			BSC_ProductCategory lpdGoodsSort = GetProductCategory(ProductCategoryID);
			if(lpdGoodsSort != null)
				return lpdGoodsSort.ProductCategoryName;

			return string.Empty;
		}

		/// <summary>
		/// 根据商品类型获取商品类型ID
		/// </summary>
		/// <param name="ProductCategoryName"></param>
		/// <returns></returns>
		public int GetProductCategoryID(string ProductCategoryName)
		{
			Int32 Key;
			BSC_ProductCategoryEx ProductCategoryEx;
			// Linear scan in hashtable order, so with duplicate names any matching ID may be
			// returned; 0 means not found, which is also the root's ID.
			foreach(object obj in m_ProductCategoryExes.Keys)
			{
				Key = (Int32)obj;
				ProductCategoryEx = m_ProductCategoryExes[Key] as BSC_ProductCategoryEx;
				if(ProductCategoryEx.ProductCategory.ProductCategoryName == ProductCategoryName)
					return Key;
			}

			return 0;
		}

		/// <summary>
		/// 根据商品类型获取商品类型扩展信息
		/// </summary>
		/// <param name="ProductCategoryName"></param>
		/// <returns></returns>
		public BSC_ProductCategoryEx GetProductCategoryExtByName(string ProductCategoryName)
		{
			int Key;
            BSC_ProductCategoryEx ProductCategoryEx;
			// Same scan as GetProductCategoryID but returns the entry itself, or null when no name
			// matches.
			foreach(object obj in m_ProductCategoryExes.Keys)
			{
				Key = (int)obj;
				ProductCategoryEx = (BSC_ProductCategoryEx)m_ProductCategoryExes[Key];
				if(ProductCategoryEx.ProductCategory.ProductCategoryName == ProductCategoryName)
					return ProductCategoryEx;
			}

			return null;
		}

		/// <summary>
		/// 保存商品类型以及商品类型管理商品单位
		/// </summary>
		/// <param name="ProductCategory"></param>
		/// <param name="ProductCategorySkuConfigList"></param>
		/// <returns></returns>
		public LeopardReturn SaveProductCategory(BSC_ProductCategory ProductCategory,System.Collections.ArrayList ProductCategorySkuConfigList)
		{
			LeopardReturn lr;
			LeopardReturn lrr = new LeopardReturn();

			// The mode is decided before saving, since an ID of 0 marks a new category.
			EEditMode EditMode = (ProductCategory.ProductCategoryID == 0 )?EEditMode.eAdd : EEditMode.eEdit;


			//保存到数据库
			lr = SolroTiaFactory.GetSolroTiaBasicImpl().SaveProductCategory(ProductCategory,ProductCategorySkuConfigList);
            if (lr.IsUnSuccess())
				return lrr.ReturnError(lr,"保存商品类型到数据库失败");



			// A new category is stored by reference using the ID it has after the database save;
			// Hashtable.Add throws if that key already exists.
			if(EditMode == EEditMode.eAdd)
			{
				BSC_ProductCategoryEx ProductCategoryEx = new BSC_ProductCategoryEx();
				ProductCategoryEx.ProductCategory =  ProductCategory;

				BSC_ProductCategoryEx ProductCategoryExParent = GetProductCategoryEx(ProductCategoryEx.ProductCategory.ParentID);
				if(ProductCategoryExParent != null)
					ProductCategoryExParent.Children.Add(ProductCategoryEx);
			
				m_ProductCategoryExes.Add(ProductCategoryEx.ProductCategory.ProductCategoryID,ProductCategoryEx);
			}
			else
			{
				// For an edit the cached object is kept and its fields are copied over from the
				// argument, so references held elsewhere stay valid.
				BSC_ProductCategoryEx ProductCategoryEx = GetProductCategoryEx(ProductCategory.ProductCategoryID);
				if(ProductCategoryEx != null)
				{
					ProductCategoryEx.ProductCategory.x.CopyFrom(ProductCategory);
				}
			}

			return lrr.ReturnSuccess();
		}

		/// <summary>
		/// 更新商品类型的全路径
		/// </summary>
		/// <returns></returns>
		public LeopardReturn UpdateAllProductCategoryFullPath()
		{
			LeopardReturn lr;
			LeopardReturn lrr = new LeopardReturn();

			foreach(int Key in m_ProductCategoryExes.Keys)
			{
				BSC_ProductCategoryEx ProductCategoryEx = m_ProductCategoryExes[Key] as BSC_ProductCategoryEx;
				// The synthetic root is skipped since it has no database row.
				if(ProductCategoryEx.ProductCategory.ProductCategoryID == 0)
					continue;

				ProductCategoryEx.ProductCategory.FullPath = GetProductCategoryFullPath(ProductCategoryEx.ProductCategory.ProductCategoryID);

				lr = ProductCategoryEx.ProductCategory.x.UpdateByIdentity();
                // A failure whose return code is "0001" does not stop the loop; any other failure
                // returns at once, leaving earlier rows already updated.
                if (lr.IsUnSuccess() && "0001" != lr.ReturnCode)
					return lrr.ReturnError(lr,"更新商品类型全路径失败");
			}

			return lrr.ReturnSuccess();
		}

		/// <summary>
		/// 获取Lpd类型商品类型的全路径
		/// </summary>
		/// <param name="ProductCategoryID">商品类型编号</param>
		/// <returns></returns>
		public string GetProductCategoryFullPath(int ProductCategoryID)
		{
			string FullPath = string.Empty;
			BSC_ProductCategoryEx lpdProductCategoryExParent = GetProductCategoryEx(ProductCategoryID);

			// Builds the path from the node up to, but not including, root 0, prepending each ID:
			// 12 under 5 under 0 gives "#5#12"; an unknown ID gives an empty string.
			while(lpdProductCategoryExParent != null && lpdProductCategoryExParent.ProductCategory.ProductCategoryID > 0)
			{
				FullPath = string.Format(@"#{0:D}{1:S}",lpdProductCategoryExParent.ProductCategory.ProductCategoryID,FullPath);

				lpdProductCategoryExParent = GetProductCategoryEx(lpdProductCategoryExParent.ProductCategory.ParentID);
			}

			return FullPath;
		}

		/// <summary>
		/// 过滤数据根据商品类型
		/// </summary>
		/// <param name="ProductCategoryID">商品类型</param>
		/// <param name="ProductCategoryTableAlias">表的字母，如表的真实字符来M，字母是L，那么需要传递参数M</param>
		/// <returns></returns>
		public string GetFilterSql(int ProductCategoryID,string ProductCategoryTableAlias)
		{
			string FilterSql = string.Empty;

            // IDs of 0 or below give an empty filter, which leaves the query unfiltered.
            if (ProductCategoryID > 0)
            {
                if (IsProductCategoryLeaf(ProductCategoryID))
                    FilterSql = string.Format(" and {0:S}.ProductCategoryID = {1:D}", ProductCategoryTableAlias,ProductCategoryID);
                else
                {
                    // For a non-leaf, rows match the node's own path or any path starting with it
                    // plus "#": for "#5" (length 2) the prefix test compares 3 characters with
                    // "#5#", matching "#5#12" but not "#50".
                    string FullPath = GetProductCategoryFullPath(ProductCategoryID);
                    if (FullPath.Length > 0)
                    {
                        // Only the substring function differs between SQL Server and other
                        // database systems.
                        if (LeopardConfigs.DBMS == EDBMS.SQLSERVER)
                            FilterSql = string.Format(" and ({0:S}.FullPath='{2:S}' or left({0:S}.FullPath,{1:D})='{2:S}#')", ProductCategoryTableAlias, FullPath.Length + 1, FullPath);
                        else
                            FilterSql = string.Format(" and ({0:S}.FullPath='{2:S}' or substr({0:S}.FullPath,1,{1:D})='{2:S}#')", ProductCategoryTableAlias, FullPath.Length + 1, FullPath);                                                                       
                    }
                }
            }
			return FilterSql;
		}

		/// <summary>
		/// 删除商品类型
		/// </summary>
		/// <param name="ProductCategoryID">删除商品类型，如果这个节点包括子节点也一起删除</param>
		/// <returns></returns>
		public LeopardReturn DeleteProductCategory(int ProductCategoryID)
		{
			LeopardReturn lr;
			LeopardReturn lrr = new LeopardReturn();

			// The root ID 0 cannot be deleted.
			if(ProductCategoryID == 0)
				return lrr.ReturnError(@"不能删除该商品类型！");

			BSC_ProductCategoryEx ProductCategoryEx = GetProductCategoryEx(ProductCategoryID);
			if(ProductCategoryEx == null)
				return lrr.ReturnError(@"找不到商品类型");

			// The database delete runs first; the cache is only changed when it succeeds.
			lr = SolroTiaFactory.GetSolroTiaBasicImpl().DeleteProductCategory(ProductCategoryID);
            if (lr.IsUnSuccess())
				return lrr.ReturnError(lr);

			BSC_ProductCategoryEx ProductCategoryExParent = GetProductCategoryEx(ProductCategoryEx.ProductCategory.ParentID);
			if(ProductCategoryExParent != null)
				ProductCategoryExParent.Children.Remove(ProductCategoryEx);

			m_ProductCategoryExes.Remove(ProductCategoryID);

			return lrr.ReturnSuccess();

		}

		/// <summary>
		/// 载入商品类型关联品牌
		/// </summary>
		/// <returns></returns>
		public LeopardReturn LoadAssoProductBrand()
		{
			LeopardReturn lr;
			LeopardReturn lrr = new LeopardReturn();

			// One entity is reused for every row, since only its two IDs are read after each
			// CopyFrom.
			BSC_ProductCategoryBrand ProductCategoryBrand = new BSC_ProductCategoryBrand();

			lr = SolroTiaFactory.GetSolroTiaBasicImpl().QueryProductCategoryBrandList(0,0);
            if (lr.IsUnSuccess())
				return lrr.ReturnError(lr,"查询商品类型商品关联列表失败");

			System.Data.DataTable dt = lr.ReturnTable;

			BSC_ProductCategoryEx ProductCategoryEx;
			BSC_ProductBrandExt ProductBrandEx;
			foreach(System.Data.DataRow dr in dt.Rows)
			{
				ProductCategoryBrand.x.CopyFrom(dr);

				ProductCategoryEx = GetProductCategoryEx(ProductCategoryBrand.ProductCategoryID);
				// The first row whose category or brand is missing ends the load with an error,
				// keeping associations already added from earlier rows.
				if(ProductCategoryEx == null)
					return lrr.ReturnError("获取商品类型失败");


				// Depends on the brand cache having been loaded before this runs.
				ProductBrandEx = SolroTiaFactory.GetProductBrandCache().GetProductBrandExt(ProductCategoryBrand.ProductBrandID);
				if(ProductBrandEx == null)
					return lrr.ReturnError("获取商品品牌失败");

				ProductCategoryEx.AssoProductBrandList.Add(ProductBrandEx);

			}

			return lrr.ReturnSuccess();

		}

		/// <summary>
		/// 添加商品类型关联品牌
		/// </summary>
		/// <param name="ProductCategoryID"></param>
		/// <param name="ProductBrandID"></param>
		/// <returns></returns>
		public LeopardReturn AddAssoProductBrand(int ProductCategoryID,int ProductBrandID)
		{
			LeopardReturn lrr = new LeopardReturn();

			BSC_ProductCategoryEx ProductCategoryEx = GetProductCategoryEx(ProductCategoryID);
			if(ProductCategoryEx == null)
				return lrr.ReturnErrorNotLog(string.Format("找不到商品类型[{0:D}]",ProductCategoryID));

			BSC_ProductBrandExt ProductBrandEx;

			ProductBrandEx = SolroTiaFactory.GetProductBrandCache().GetProductBrandExt(ProductBrandID);
			if(ProductBrandEx == null)
				return lrr.ReturnErrorNotLog(string.Format("找不到商品商品[{0:D}]",ProductBrandID));

			// Duplicates are detected by reference, which works because the brand cache hands out
			// the same object per ID; this changes only the in-memory list.
			foreach(BSC_ProductBrandExt var in ProductCategoryEx.AssoProductBrandList)
			{
				if(var == ProductBrandEx)
					return lrr.ReturnSuccess();
			}

			ProductCategoryEx.AssoProductBrandList.Add(ProductBrandEx);

			return lrr.ReturnSuccess();
		}

		/// <summary>
		/// 载入商品类型的商品单位
		/// </summary>
		/// <returns></returns>
		private LeopardReturn LoadProductCategoryUnit()
		{
			LeopardReturn lr;
			LeopardReturn lrr = new LeopardReturn();

			lr = SolroTiaFactory.GetSolroTiaBasicImpl().QueryProductCategoryUnits(0);
            if (lr.IsUnSuccess())
				return lrr.ReturnError(lr,"查询商品类型管理商品单位失败");

			System.Data.DataTable dt = lr.ReturnTable;

			int iProductCategoryID;
			string tsProductUnit;
			LPD_DictItem DictItem;
			BSC_ProductCategoryEx ProductCategoryEx;
			foreach(System.Data.DataRow dr in dt.Rows)
			{
				iProductCategoryID = System.Convert.ToInt32(dr["ProductCategoryID"]);
				tsProductUnit = dr["ProductUnit"].ToString();

				// Rows whose category or dictionary item cannot be found are skipped silently,
				// unlike the brand loader, which stops.
				ProductCategoryEx = SolroTiaFactory.GetProductCategoryCache().GetProductCategoryEx(iProductCategoryID);
				if(ProductCategoryEx == null)
					continue;


				DictItem = LeopardFactory.GetDictCache().GetDictItem("EProductUnit",tsProductUnit);
				if(DictItem == null) continue;

				ProductCategoryEx.ProductUnits.Add(DictItem);
			}

			return lrr.ReturnSuccess();
		}

		/// <summary>
		/// 获取商品类型的子商品类型以及商品单位
		/// </summary>
		/// <param name="ProductCategoryID"></param>
		/// <returns></returns>
		public System.Collections.ArrayList GetProductCategoryUnits(int ProductCategoryID)
		{
			System.Collections.ArrayList ProductUnits = new System.Collections.ArrayList();

			BSC_ProductCategoryEx ProductCategoryEx = GetProductCategoryEx(ProductCategoryID);

			// Climbs from the category toward the root and returns the units of the first node
			// that has any, combining that node's unit group units with its own units.
			while(ProductCategoryEx != null)
			{
				if(ProductCategoryEx.ProductUnitGroupEx != null && ProductCategoryEx.ProductUnitGroupEx.ProductUnits != null
					&& ProductCategoryEx.ProductUnitGroupEx.ProductUnits.Count >0 )
				{
					ProductUnits.AddRange(ProductCategoryEx.ProductUnitGroupEx.ProductUnits);
				}

				if(ProductCategoryEx.ProductUnits != null && ProductCategoryEx.ProductUnits.Count > 0)
				{
					ProductUnits.AddRange(ProductCategoryEx.ProductUnits);
				}

				if(ProductUnits.Count > 0)
					return ProductUnits;

				// Stops at the root so the walk cannot loop on ParentID 0.
				if(ProductCategoryEx.ProductCategory.ProductCategoryID == 0)
					break;

				ProductCategoryEx = GetProductCategoryEx(ProductCategoryEx.ProductCategory.ParentID);
			}

			// When neither the category nor any ancestor has units, or the ID is unknown, every
			// EProductUnit dictionary item is returned.
			return LeopardFactory.GetDictCache().GetDictItemList("EProductUnit");
		}
	}
}
