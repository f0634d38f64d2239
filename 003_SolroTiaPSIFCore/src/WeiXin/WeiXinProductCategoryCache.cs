/*
 * Keeps the WeChat product category tree in memory, keyed by WeiXinProductCategoryID, and keeps it
 * in step with saves and deletes. LoadCache rebuilds the Hashtable from the category query,
 * linking each node into its parent's Children list. Reads such as names, children, leaf checks,
 * ancestor checks and full paths walk that table and the ParentID chain. SaveProductCategory and
 * DeleteProductCategory write through WeiXinFactory first and change the cache only when that
 * write succeeds. Deriving from MarshalByRefObject, together with the null lifetime lease, lets
 * one instance be used through remoting without expiring.
 */
using System;
using System.Collections;
using System.Data;

using Leopard;
using Leopard.Data;
using Leopard.Util;

namespace SolroTia.PSIF.Core.WeiXin
{
	/// <summary>
	/// WX_ProductCategoryEx
	/// </summary>
	public class WX_ProductCategoryEx
	{
		public WX_ProductCategory ProductCategory ;
		/// <summary>
		/// Children holds the child nodes themselves, not copies. The same node objects are also
		/// stored in the cache's Hashtable.
		/// </summary>
		public ArrayList  Children ; // List of WX_ProductCategoryEx

		/// <summary>
		/// WX_ProductCategoryEx
		/// </summary>
		public WX_ProductCategoryEx()
		{
			ProductCategory = new WX_ProductCategory();
			Children = new ArrayList();
		}
	}
	
	/// <summary>
	/// 商品类型缓存
	/// </summary>
	public class WeiXinProductCategoryCache : MarshalByRefObject 
	{
		///<summary>
		/// 商品类型列表
		///</summary>
		private Hashtable m_ProductCategoryExes ;
		
		/// <summary>
		/// WX_ProductCategoryCache
		/// </summary>
		public WeiXinProductCategoryCache()
		{
			m_ProductCategoryExes = new Hashtable();
		}

		/// <summary>
		/// 加载缓存
		/// </summary>
		/// <returns>返回结果</returns>
		public LeopardReturn LoadCache()
		{
			LeopardReturn leopardReturn = new LeopardReturn();
			// A new Hashtable replaces the old one instead of clearing it, so code still holding
			// the previous table is not affected by the reload.
			m_ProductCategoryExes = new Hashtable();
			
			WX_ProductCategoryEx WX_ProductCategoryEx ;
			WX_ProductCategoryEx ParentWX_ProductCategoryEx ;

			//ProductCategoryStandard  -- 商品类型 -- 加载
			DataTable dataTableProductCategory ;
			LeopardReturn leopardReturnProductCategoryStandard = WeiXinFactory.GetWeiXinBasicImpl().QueryProductCategoryList(string.Empty);
			if (leopardReturnProductCategoryStandard.IsUnSuccess())
			{
				return leopardReturn.ReturnError(leopardReturnProductCategoryStandard,"查询商品类型失败");
			}
		
			dataTableProductCategory = leopardReturnProductCategoryStandard.ReturnTable ;
			foreach(DataRow dataRow in dataTableProductCategory.Rows)
			{
				WX_ProductCategoryEx = new WX_ProductCategoryEx();
				WX_ProductCategoryEx.ProductCategory.x.CopyFrom(dataRow);
				WX_ProductCategoryEx.ProductCategory.x.TrimEntity();
				
				// A row is attached to its parent only when the parent's row appeared earlier in
				// the table. Otherwise the node is still stored below but is left out of every
				// Children list until a save re-links it.
				ParentWX_ProductCategoryEx = GetProductCategoryEx(WX_ProductCategoryEx.ProductCategory.ParentID);
				if (ParentWX_ProductCategoryEx != null)
				{
					ParentWX_ProductCategoryEx.Children.Add(WX_ProductCategoryEx);
				}
				
				// Uses indexer assignment, so a repeated ID overwrites the earlier node. If that
				// earlier node was already attached as a child, it stays in its parent's Children
				// list.
				m_ProductCategoryExes[WX_ProductCategoryEx.ProductCategory.WeiXinProductCategoryID] = WX_ProductCategoryEx ;
			}

			return leopardReturn.ReturnSuccess();
		}

		/// <summary>
		/// 得到根商品类型ID
		/// </summary>
		/// <returns>商品类型ID</returns>
		public string GetRootProductCategoryID()
		{
			return "1";
		}

		/// <summary>
		/// 得到WX_ProductCategoryEx
		/// </summary>
		/// <param name="ProductCategoryID">商品类型ID</param>
		/// <returns>WX_ProductCategoryEx</returns>
		public WX_ProductCategoryEx GetProductCategoryEx(string ProductCategoryID)
		{
			// Hashtable.Contains matches keys with Equals, so the ID must be a string equal to the
			// stored key.
			if (m_ProductCategoryExes.Contains(ProductCategoryID))
			{
				return m_ProductCategoryExes[ProductCategoryID] as WX_ProductCategoryEx;
			}
			return null ;
		}

		/// <summary>
		/// 得到商品类型
		/// </summary>
		/// <param name="WeiXinProductCategoryID">商品类型ID</param>
		/// <returns>WX_ProductCategory</returns>
		public WX_ProductCategory GetProductCategory(string WeiXinProductCategoryID)
		{
			WX_ProductCategoryEx WX_ProductCategoryEx = GetProductCategoryEx(WeiXinProductCategoryID);
			if (WX_ProductCategoryEx != null)
			{
				return WX_ProductCategoryEx.ProductCategory ;
			}
			return null ;
		}
		
		/// <summary>
		/// 得到商品类型子列表
		/// </summary>
		/// <param name="ParentID">父商品类型ID</param>
		/// <returns>结果</returns>		
		public ArrayList GetProductCategoryChildren(string ParentID)
		{
			ArrayList result = new ArrayList() ;

			WX_ProductCategoryEx WX_ProductCategoryEx = GetProductCategoryEx(ParentID);
			if (WX_ProductCategoryEx != null)
			{
				foreach(WX_ProductCategoryEx t_cbbProductCategoryEx in WX_ProductCategoryEx.Children)
				{
					result.Add(t_cbbProductCategoryEx.ProductCategory);
				}
			}
			return result ;
		}

		/// <summary>
		/// 得到商品类型子列表
		/// </summary>
		/// <param name="ParentID">父商品类型ID</param>
		/// <param name="EmptyProductCategoryID">空商品类型ID</param>
		/// <param name="EmptyProductCategoryName">空商品类型名称</param>
		/// <returns>结果</returns>	
		public ArrayList GetProductCategoryChildren(string ParentID, string EmptyProductCategoryID, string EmptyProductCategoryName)
		{
			// The single-argument overload never returns null, so the placeholder entry is always
			// inserted at index 0, even when the parent is unknown.
			ArrayList result = GetProductCategoryChildren(ParentID);
			
			if (result != null)
			{
				WX_ProductCategory WX_ProductCategoryEmpty = GetEmptyProductCategory(EmptyProductCategoryID,EmptyProductCategoryName);
				result.Insert(0,WX_ProductCategoryEmpty);
			}
			return result ;
		}
		
		/// <summary>
		/// 得到空的商品类型
		/// </summary>
		/// <param name="WeiXinProductCategoryID">商品类型ID</param>
		/// <param name="WeiXinProductCategoryName">商品类型名称</param>
		/// <returns>WX_ProductCategory</returns>
		public WX_ProductCategory GetEmptyProductCategory(string WeiXinProductCategoryID, string WeiXinProductCategoryName)
		{
			WX_ProductCategory WX_ProductCategoryEmpty = new WX_ProductCategory();
			WX_ProductCategoryEmpty.WeiXinProductCategoryID = WeiXinProductCategoryID ;
			WX_ProductCategoryEmpty.WeiXinProductCategoryName = WeiXinProductCategoryName ;
			
			return WX_ProductCategoryEmpty;
		}

		/// <summary>
		/// 判断商品类型是否包含
		/// </summary>
		/// <param name="CheckWeiXinProductCategoryID">检查商品类型ID</param>
		/// <param name="TargetWeiXinProductCategoryID">目标商品类型ID</param>
		/// <returns>True表示包含, False表示不包含</returns>
		public bool CheckWeiXinProductCategoryIncluded(string CheckWeiXinProductCategoryID, string TargetWeiXinProductCategoryID)
		{
			// Walks up from the checked category through its ParentID chain. It returns true when
			// the target is the category itself or any ancestor, and false when the chain reaches
			// an empty ID or a category that is not cached.
			while(!string.IsNullOrEmpty(CheckWeiXinProductCategoryID))
			{
				if (CheckWeiXinProductCategoryID == TargetWeiXinProductCategoryID)
				{
					return true;
				}
				
				WX_ProductCategory WX_ProductCategory = GetProductCategory(CheckWeiXinProductCategoryID);
				if (WX_ProductCategory == null)
				{
					return false ;
				}
				
				CheckWeiXinProductCategoryID = WX_ProductCategory.ParentID ;
			}
			
			return false ;
		}
		
		/// <summary>
		/// 判断某个商品类型是否是末级分类
		/// </summary>
		/// <param name="ProductCategoryID">商品类型ID</param>
		/// <returns>True表示是, False表示不是</returns>
		public bool IsProductCategoryLeaf(string ProductCategoryID)
		{
			WX_ProductCategory WX_ProductCategory = GetProductCategory(ProductCategoryID);
			if (WX_ProductCategory == null)
			{
				return false ;
			}
			// Only a cached category with IsLeaf equal to EIsLeaf counts as a leaf. An unknown ID
			// returns false.
			return WX_ProductCategory.IsLeaf == (int)EWeiXinProductCategoryLeafFlag.EIsLeaf;
		}
		
		/// <summary>
		/// 得到商品类型名称
		/// </summary>
		/// <param name="ProductCategoryID">商品类型ID</param>
		/// <returns>商品类型名称</returns>
		public string GetProductCategoryName(string ProductCategoryID)
		{
			WX_ProductCategory WX_ProductCategory = GetProductCategory(ProductCategoryID);
			if (WX_ProductCategory != null)
			{
				return WX_ProductCategory.WeiXinProductCategoryName ;
			}
			return string.Empty;
		}	
	
		/// <summary>
		/// 得到商品类型ID
		/// </summary>
		/// <param name="ProductCategoryName">商品类型名称</param>
		/// <returns>商品类型ID</returns>
		public string GetProductCategoryID(string ProductCategoryName)
		{
			// Hashtable key order is unspecified, so if several categories share a name, which ID
			// is returned is not defined. No match returns an empty string.
			foreach(string ProductCategoryID in m_ProductCategoryExes.Keys)
			{
				WX_ProductCategoryEx WX_ProductCategoryEx = m_ProductCategoryExes[ProductCategoryID] as WX_ProductCategoryEx;
				if (WX_ProductCategoryEx.ProductCategory.WeiXinProductCategoryName == ProductCategoryName)
				{
					return ProductCategoryID;
				}
			}
			
			return string.Empty;
		}

		/// <summary>
		/// 更新所有商品类型全路径
		/// </summary>
		/// <returns>返回结果</returns>
		public LeopardReturn UpdateAllProductCategoryFullPath()
		{
			LeopardReturn leopardReturn = new LeopardReturn();

			LeopardReturn leopardReturnUpdate ;
			foreach(string ProductCategoryID in m_ProductCategoryExes.Keys)
			{
				WX_ProductCategoryEx WX_ProductCategoryEx = m_ProductCategoryExes[ProductCategoryID] as WX_ProductCategoryEx;
				// Entries with an empty ID are skipped because they have no path and no identity
				// to update by.
				if (string.IsNullOrEmpty(WX_ProductCategoryEx.ProductCategory.WeiXinProductCategoryID))
				{
					continue;
				}

				WX_ProductCategoryEx.ProductCategory.FullPath = GetProductCategoryFullPath(WX_ProductCategoryEx.ProductCategory.WeiXinProductCategoryID);
				leopardReturnUpdate = WX_ProductCategoryEx.ProductCategory.x.UpdateByIdentity() ;
				// A failure with ReturnCode "0001" is let through and the loop moves on. Any other
				// failure stops the loop, leaving earlier rows updated and later rows untouched.
				if (leopardReturnUpdate.IsUnSuccess() && leopardReturnUpdate.ReturnCode != "0001")
				{
					return leopardReturn.ReturnError(leopardReturnUpdate,"更新商品类型全路径失败");
				}
			}
			
			return leopardReturn.ReturnSuccess();
		}
		
		/// <summary>
		/// 得到商品类型全路径
		/// </summary>
		/// <param name="ProductCategoryID">商品类型ID</param>
		/// <returns>商品类型全路径</returns>
		public string GetProductCategoryFullPath(string ProductCategoryID)
		{
			string result = string.Empty;
			
			WX_ProductCategoryEx TempProductCategoryEx = GetProductCategoryEx(ProductCategoryID) ;
			// Prepends "#id" for each ancestor until an ID is missing or empty. Example: C with
			// parent B, whose parent A has no cached parent, gives "#C", then "#B#C", then
			// "#A#B#C".
			while (TempProductCategoryEx != null && !string.IsNullOrEmpty(TempProductCategoryEx.ProductCategory.WeiXinProductCategoryID))
			{
				result = string.Format("#{0:S}{1:S}",TempProductCategoryEx.ProductCategory.WeiXinProductCategoryID,result);
				TempProductCategoryEx = GetProductCategoryEx(TempProductCategoryEx.ProductCategory.ParentID);
			}
			return result ;
		}

		/// <summary>
		/// 保存商品类型
		/// </summary>
		/// <param name="ProductCategory">商品类型</param>
		/// <returns>返回结果</returns>
		public LeopardReturn SaveProductCategory(WX_ProductCategory ProductCategory)
		{
			LeopardReturn leopardReturn = new LeopardReturn();
			// The ID is captured before the save. An empty ID marks a new category, and the save
			// is what gives the object its key.
			string OldProductCategoryID = ProductCategory.WeiXinProductCategoryID ;

			LeopardReturn leopardReturnSave = WeiXinFactory.GetWeiXinBasicImpl().SaveProductCategory(ProductCategory);
			if (leopardReturnSave.IsUnSuccess())
			{
				return leopardReturn.ReturnError(leopardReturnSave);
			}

			if (string.IsNullOrEmpty(OldProductCategoryID))
			{
				WX_ProductCategoryEx WX_ProductCategoryEx = new WX_ProductCategoryEx();
				WX_ProductCategoryEx.ProductCategory = ProductCategory;
				WX_ProductCategoryEx ParentWX_ProductCategoryEx = GetProductCategoryEx(WX_ProductCategoryEx.ProductCategory.ParentID);
				if (ParentWX_ProductCategoryEx != null)
				{
					ParentWX_ProductCategoryEx.Children.Add(WX_ProductCategoryEx);
				}

				// Hashtable.Add throws if the key is already present, so a new category must not
				// reuse an ID that is already cached.
				m_ProductCategoryExes.Add(WX_ProductCategoryEx.ProductCategory.WeiXinProductCategoryID,WX_ProductCategoryEx);
			}
			else
			{
				WX_ProductCategoryEx WX_ProductCategoryEx = GetProductCategoryEx(ProductCategory.WeiXinProductCategoryID);
				if (WX_ProductCategoryEx != null)
				{
					WX_ProductCategoryEx OldParentWX_ProductCategoryEx = null;
					// The old parent is found by scanning every node's Children, because the
					// cached entity's ParentID is overwritten by CopyFrom on the next step.
					foreach (WX_ProductCategoryEx ParentWX_ProductCategoryEx in m_ProductCategoryExes.Values)
					{
						if (ParentWX_ProductCategoryEx.Children.Contains(WX_ProductCategoryEx))
						{
							OldParentWX_ProductCategoryEx = ParentWX_ProductCategoryEx;
						}
					}
					WX_ProductCategoryEx.ProductCategory.x.CopyFrom(ProductCategory);
					WX_ProductCategoryEx NewParentWX_ProductCategoryEx = GetProductCategoryEx(WX_ProductCategoryEx.ProductCategory.ParentID);
					// The node is moved only when its parent object changes. If the new parent is
					// not cached, the node is detached and sits in no Children list.
					if (OldParentWX_ProductCategoryEx != NewParentWX_ProductCategoryEx)
					{
						if (OldParentWX_ProductCategoryEx != null)
						{
							OldParentWX_ProductCategoryEx.Children.Remove(WX_ProductCategoryEx);
						}
						if (NewParentWX_ProductCategoryEx != null)
						{
							NewParentWX_ProductCategoryEx.Children.Add(WX_ProductCategoryEx);
						}
					}
				}
			}

			return leopardReturn.ReturnSuccess();
		}
		
		/// <summary>
		/// 删除商品类型
		/// </summary>
		/// <param name="ProductCategoryID">商品类型ID</param>
		/// <returns>返回结果</returns>
		public LeopardReturn DeleteProductCategory(string ProductCategoryID)
		{
			LeopardReturn leopardReturn = new LeopardReturn();

			// Only the empty string is refused here. Any other ID must also be cached, which the
			// next check enforces.
			if (ProductCategoryID == string.Empty)
			{
				return leopardReturn.ReturnError("不能删除该微信商品类型！");
			}
			
			WX_ProductCategoryEx WX_ProductCategoryEx = GetProductCategoryEx(ProductCategoryID);
			if (WX_ProductCategoryEx == null)
			{
				return leopardReturn.ReturnError("找不到微信商品类型");
			}
			
			LeopardReturn leopardReturnDelete = WeiXinFactory.GetWeiXinBasicImpl().DeleteProductCategory(ProductCategoryID);
			if (leopardReturnDelete.IsUnSuccess())
			{
				return leopardReturn.ReturnError(leopardReturnDelete);
			}
			
			// The node is unlinked from its parent and removed from the table. Its own children
			// stay in the Hashtable with a ParentID that no longer resolves.
			WX_ProductCategoryEx ParentWX_ProductCategoryEx = GetProductCategoryEx(WX_ProductCategoryEx.ProductCategory.ParentID);
			if (ParentWX_ProductCategoryEx != null)
			{
				ParentWX_ProductCategoryEx.Children.Remove(WX_ProductCategoryEx);
			}
			
			m_ProductCategoryExes.Remove(ProductCategoryID) ;

			return leopardReturn.ReturnSuccess();
		}
	
		/// <summary>
		/// 获取生存期服务
		/// </summary>
		/// <returns>The initialize lifetime service.</returns>
		public override object InitializeLifetimeService()
		{
			// Returning null gives the remoting lease no expiry, so the instance is not collected
			// while it is being accessed remotely.
			return null;
		}
	}
}
