/*
 * Keeps an in-memory tree of WeChat image categories. A Hashtable maps each category ID to a
 * WX_ImageCategoryEx, which wraps the entity and holds a Children list of child wrappers.
 * LoadCache rebuilds the tree from a full query; lookups, ancestor checks and full-path building
 * walk the ParentID chain through this table. SaveImageCategory and DeleteImageCategory first
 * write through WeiXinBasicImpl and change the table and the Children lists only after the
 * database call succeeds. The class derives from MarshalByRefObject, so a remoting client calls
 * this instance rather than a copy.
 */
using System;
using System.Collections;

using Leopard.Data;
using SolroTia.PSIF.Entity.WeiXin;

namespace SolroTia.PSIF.Core.WeiXin
{
	/// <summary>
	/// WeiXinImageCategoryCache 微信图片类型处理类
	/// </summary>
    public class WeiXinImageCategoryCache : MarshalByRefObject
	{
        /// <summary>
        /// Key is the int category ID, value is the WX_ImageCategoryEx wrapper. Lookups depend on
        /// the boxed int key type matching.
        /// </summary>
        private Hashtable m_ImageCategoryExes;

		/// <summary>
		/// 构造函数
		/// </summary>
        public WeiXinImageCategoryCache()
		{
            m_ImageCategoryExes = new Hashtable();
		}

        // *********************************************************
        // 方法，加载微信图片类型缓存
        // *********************************************************

		/// <summary>
		/// 加载微信图片类型缓存
		/// </summary>
		/// <returns></returns>
        public LeopardReturn LoadCache()
        {
            LeopardReturn theLR = new LeopardReturn();

            // Assigning a new table instead of clearing the old one drops every entry from an
            // earlier load before the rebuild.
            m_ImageCategoryExes = new Hashtable();
            WX_ImageCategoryEx clsImageCategoryEx = null;
            WX_ImageCategoryEx clsParentEx = null;

            // 载入微信图片类型记录列表
            EntityQueryer clsEQ = new EntityQueryer("WX_ImageCategory");
            LeopardReturn theLR1 = clsEQ.Query();
            if ( theLR1.IsUnSuccess() )
            {
                return theLR.ReturnError(theLR1, "查询图片类型记录失败");
            }

            // 先全部放入缓存，再建立父子关系
            foreach(WX_ImageCategory theImageCategory in clsEQ.EntityList)
            {
                // First pass: every record is registered before any links are made, so the second
                // pass finds a parent even when the query returns the child before its parent.
                clsImageCategoryEx = new WX_ImageCategoryEx();
                clsImageCategoryEx.ImageCategory = theImageCategory;
                m_ImageCategoryExes[theImageCategory.WeiXinImageCategoryID] = clsImageCategoryEx;
            }

            foreach(WX_ImageCategory theImageCategory in clsEQ.EntityList)
            {
                clsImageCategoryEx = GetImageCategoryEx(theImageCategory.WeiXinImageCategoryID);
                clsImageCategoryEx.ImageCategory = theImageCategory;      

                // 查找父类型对象
                clsParentEx = GetImageCategoryEx(clsImageCategoryEx.ImageCategory.ParentID);
                // A record whose ParentID is not in the table, for example a parent ID of 0, is
                // attached to no parent and acts as a top-level node.
                if ( clsParentEx != null ) 
                {
                    clsParentEx.Children.Add(clsImageCategoryEx);                
                }
            
                m_ImageCategoryExes[clsImageCategoryEx.ImageCategory.WeiXinImageCategoryID] = clsImageCategoryEx;
            }

            return theLR.ReturnSuccess();
        }

        /// <summary>
        /// 取微信图片类型根记录
        /// </summary>
        /// <returns>根ID</returns>
        public int GetRootImageCategoryID()
        {
            // 总是要有微信图片类型记录
            return 1;
        }

        /// <summary>
        /// 取微信图片类型扩展类
        /// </summary>
        /// <param name="ImageCategoryID">微信图片类型ID</param>
        /// <returns>WX_ImageCategoryEx</returns>
        public WX_ImageCategoryEx GetImageCategoryEx(int ImageCategoryID)
        {
            // Returns null for an unknown ID rather than throwing, and every lookup below builds
            // on this.
            if ( !m_ImageCategoryExes.Contains(ImageCategoryID) )
                return null;

            return m_ImageCategoryExes[ImageCategoryID] as WX_ImageCategoryEx;
        }

        /// <summary>
		/// 取微信图片类型
		/// </summary>
        /// <param name="WeiXinImageCategoryID">微信图片类型ID</param>
		/// <returns>WX_ImageCategory</returns>
        public WX_ImageCategory GetImageCategory(int WeiXinImageCategoryID)
		{
            WX_ImageCategoryEx clsEx = GetImageCategoryEx(WeiXinImageCategoryID);
			if ( clsEx != null )
				return clsEx.ImageCategory;

			return null;
		}

        
        // *********************************************************
        // 方法，取微信图片类型关联信息
        // *********************************************************

		/// <summary>
		/// 取微信图片类型子类型
		/// </summary>
		/// <param name="ParentID">上级微信图片类型ID</param>
        /// <returns>微信图片类型数组</returns>
		public ArrayList GetImageCategoryChildren(int ParentID)
		{
			// A new list is built on each call, so callers may change it without touching the
			// cached Children lists. Entries keep the order in which they were added to Children.
			ArrayList clsChildren = new ArrayList();

			WX_ImageCategoryEx clsImageCategoryEx = GetImageCategoryEx(ParentID);

            if ( clsImageCategoryEx != null ) 
            {
                foreach(WX_ImageCategoryEx clsChildEx in clsImageCategoryEx.Children)
                {
                    // 把在树型下拉控件中可以显示的微信图片类型放进去
                    clsChildren.Add(clsChildEx.ImageCategory);
                }
            }

			// An unknown parent yields an empty list, never null.
			return clsChildren;
		}

        /// <summary>
        /// 取微信图片类型子类型，包括空记录记录
        /// </summary>
        /// <param name="ParentID">上级微信图片类型ID</param>
        /// <param name="EmptyImageCategoryID">空微信图片类型ID</param>
        /// <param name="EmptyImageCategoryName">空微信图片类型名称</param>
        /// <returns>微信图片类型数组</returns>
        public ArrayList GetImageCategoryChildren(int ParentID, int EmptyImageCategoryID, string EmptyImageCategoryName)
        {
            ArrayList clsChildren = GetImageCategoryChildren(ParentID);

            // The overload above never returns null, so the placeholder is always inserted at
            // index 0. For an unknown parent, the result is a one-element list holding only the
            // placeholder.
            if ( clsChildren != null )
            {
                WX_ImageCategory clsEmptyImageCategory = GetEmptyImageCategory(EmptyImageCategoryID, 
                                                                    EmptyImageCategoryName);
                clsChildren.Insert(0, clsEmptyImageCategory);
            }

            return clsChildren;
        }

        /// <summary>
        /// 创建空微信图片类型记录
        /// </summary>
        /// <param name="WeiXinImageCategoryID">微信图片类型ID</param>
        /// <param name="WeiXinImageCategoryName">微信图片类型名称</param>
        /// <returns>微信图片类型</returns>
        public WX_ImageCategory GetEmptyImageCategory(int WeiXinImageCategoryID, string WeiXinImageCategoryName)
        {
            // The placeholder is a new, unsaved entity with only its ID and name set. It is not
            // added to the table.
            WX_ImageCategory clsEmptyImageCategory = new WX_ImageCategory();
            clsEmptyImageCategory.WeiXinImageCategoryID = WeiXinImageCategoryID;
            clsEmptyImageCategory.WeiXinImageCategoryName = WeiXinImageCategoryName;

            return clsEmptyImageCategory;
        }

        /// <summary>
        /// 判断微信图片类型是否包含
        /// </summary>
        /// <param name="CheckWeiXinImageCategoryID">要判断的微信图片类型ID</param>
        /// <param name="TargetWeiXinImageCategoryID">目标微信图片类型ID</param>
        /// <returns>是否包含微信图片类型</returns>
        public bool CheckWeiXinImageCategoryIncluded(int CheckWeiXinImageCategoryID, int TargetWeiXinImageCategoryID)
        {
            // Walks upward from the checked ID through ParentID links and returns true when the
            // target is the checked ID itself or one of its ancestors. Example: 7 has parent 3, 3
            // has parent 1, 1 has parent 0. With target 1, the walk goes 7, 3, 1 and returns true;
            // with target 5, it reaches 0, the loop ends and returns false. A target of 0 or less
            // never matches.
            while(CheckWeiXinImageCategoryID > 0)
            {
                if ( CheckWeiXinImageCategoryID == TargetWeiXinImageCategoryID )
                {
                    return true;
                }

                WX_ImageCategory clsCheckImageCategory = GetImageCategory(CheckWeiXinImageCategoryID);
                // An ID missing from the cache ends the walk with false.
                if ( clsCheckImageCategory == null )
                {
                    return false;
                }

                CheckWeiXinImageCategoryID = clsCheckImageCategory.ParentID;
            }

            return false;
        }

        /// <summary>
        /// 判断微信图片类型是否底层分类
        /// </summary>
        /// <param name="ImageCategoryID">微信图片类型ID</param>
        /// <returns>是否底层分类</returns>
        public bool IsImageCategoryLeaf(int ImageCategoryID)
        {
            WX_ImageCategory clsImageCategory = GetImageCategory(ImageCategoryID);
            if  ( clsImageCategory == null )
                return false;

            // Reads the stored IsLeaf flag and does not look at the Children list. An unknown ID
            // gives false.
            return ( clsImageCategory.IsLeaf == 1 );
        }

        /// <summary>
        /// 取微信图片类型名称
        /// </summary>
        /// <param name="ImageCategoryID">微信图片类型ID</param>
        /// <returns>微信图片类型</returns>
        public string GetImageCategoryName(int ImageCategoryID)
        {
            WX_ImageCategory clsImageCategory = GetImageCategory(ImageCategoryID);
            if ( clsImageCategory != null )
                return clsImageCategory.WeiXinImageCategoryName;	

            // An unknown ID gives an empty string, not null.
            return string.Empty;
        }

        /// <summary>
        /// 取微信图片类型ID，按名称
        /// </summary>
        /// <param name="ImageCategoryName">微信图片类型名称</param>
        /// <returns>微信图片类型ID</returns>
        public string GetImageCategoryID(string ImageCategoryName)
        {
            // Linear scan using an exact, case-sensitive string comparison. If names repeat, the
            // match depends on Hashtable enumeration order, which is unspecified. The ID is
            // returned as a string, or an empty string when nothing matches.
            foreach(int iImageCategoryID in m_ImageCategoryExes.Keys)
            {
                WX_ImageCategoryEx clsImageCategoryEx = m_ImageCategoryExes[iImageCategoryID] as WX_ImageCategoryEx;            

                if ( clsImageCategoryEx.ImageCategory.WeiXinImageCategoryName == ImageCategoryName )
                {
                    return iImageCategoryID.ToString();
                }
            }

            return string.Empty;
        }

        
        // *********************************************************
        // 图片类型维护
        // *********************************************************

        /// <summary>
        /// 修改全部图片类型的全路径
        /// </summary>
        /// <returns>LeopardReturn</returns>
        public LeopardReturn UpdateAllImageCategoryFullPath()
        {
            LeopardReturn theLR = new LeopardReturn();

            foreach(int iImageCategoryID in m_ImageCategoryExes.Keys)
            {
                WX_ImageCategoryEx clsImageCategoryEx = m_ImageCategoryExes[iImageCategoryID] as WX_ImageCategoryEx;

                // An entry with ID 0 is skipped and keeps its stored path.
                if ( clsImageCategoryEx.ImageCategory.WeiXinImageCategoryID == 0 )
                    continue;

                // Each path is computed from the cached parent chain, so the result depends on the
                // tree as it is in memory, not on the database.
                clsImageCategoryEx.ImageCategory.FullPath = GetImageCategoryFullPath(clsImageCategoryEx.ImageCategory.WeiXinImageCategoryID);

                // 修改到数据库
                LeopardReturn theLR1 = clsImageCategoryEx.ImageCategory.x.UpdateByIdentity();
                // A failure with ReturnCode "0001" is tolerated and the loop moves on. Any other
                // failure stops the loop, and rows updated before it keep their new paths.
                if ( theLR1.IsUnSuccess() && theLR1.ReturnCode != "0001" )
                {
                    return theLR.ReturnError(theLR1, "更新图片类型全路径失败");
                }
            }

            return theLR.ReturnSuccess();
        }

        /// <summary>
        /// 取微信图片类型全路径
        /// </summary>
        /// <param name="ImageCategoryID">微信图片类型ID</param>
        /// <returns>微信图片类型全路径</returns>
        public string GetImageCategoryFullPath(int ImageCategoryID)
        {
            // Builds the path from the node up to the top, prepending "#id" at each level. For 7
            // with parent 3, parent 1, parent 0 the string grows "#7", then "#3#7", then "#1#3#7",
            // and stops because 0 is missing or not positive. An unknown ID or ID 0 gives an empty
            // string.
            string strFullPath = string.Empty;

            WX_ImageCategoryEx clsImageCategoryEx = GetImageCategoryEx(ImageCategoryID);

            while(clsImageCategoryEx != null && clsImageCategoryEx.ImageCategory.WeiXinImageCategoryID > 0)
            {
                strFullPath = string.Format("#{0:D}{1:S}", clsImageCategoryEx.ImageCategory.WeiXinImageCategoryID, strFullPath);

                clsImageCategoryEx = GetImageCategoryEx(clsImageCategoryEx.ImageCategory.ParentID);
            }

            return strFullPath;
        }

        /// <summary>
        /// 增加微信图片类型
        /// </summary>
        /// <param name="ImageCategory"></param>
        /// <returns>LeopardReturn</returns>
        public LeopardReturn SaveImageCategory(WX_ImageCategory ImageCategory)
        {
            LeopardReturn theLR = new LeopardReturn();
            LeopardReturn theLR1 = null;

            // 修改
            int iImageCategoryID = ImageCategory.WeiXinImageCategoryID;

            // For a new record the ID is still 0 here, so this path is empty. It is recomputed
            // after the first save below.
            ImageCategory.FullPath = GetImageCategoryFullPath(ImageCategory.WeiXinImageCategoryID);

            // 先修改到数据库
            theLR1 = WeiXinFactory.GetWeiXinBasicImpl().SaveImageCategory(ImageCategory);
            if ( theLR1.IsUnSuccess() )
            {
                return theLR.ReturnError(theLR1);
            }

            // The captured ID is the value from before the save, so this branch is taken for
            // records that arrived without an ID.
            if ( iImageCategoryID == 0 )
            {
                // 增加
                WX_ImageCategoryEx clsImageCategoryEx = new WX_ImageCategoryEx();
                clsImageCategoryEx.ImageCategory = ImageCategory;

                // 添加父子关系
                WX_ImageCategoryEx clsImageCategoryExP = GetImageCategoryEx(clsImageCategoryEx.ImageCategory.ParentID);
                if ( clsImageCategoryExP != null ) 
                {
                    clsImageCategoryExP.Children.Add(clsImageCategoryEx);
                }

                // The entity is keyed by the ID it carries after the save. Hashtable.Add throws if
                // that key already exists.
                m_ImageCategoryExes.Add(clsImageCategoryEx.ImageCategory.WeiXinImageCategoryID, clsImageCategoryEx);

                // 取得ID后重新计算全路径
                ImageCategory.FullPath = GetImageCategoryFullPath(ImageCategory.WeiXinImageCategoryID);
                // The path is recomputed after the node is in the table, so the walk starts at the
                // node itself, and a second save writes that path.
                theLR1 = WeiXinFactory.GetWeiXinBasicImpl().SaveImageCategory(ImageCategory);
                if ( theLR1.IsUnSuccess() )
                {
                    return theLR.ReturnError(theLR1, "更新图片类型全路径失败");
                }
            }
            else
            {
                // An edited record not found in the cache is saved to the database but leaves the
                // tree unchanged.
                WX_ImageCategoryEx clsImageCategoryEx = GetImageCategoryEx(ImageCategory.WeiXinImageCategoryID);
                if ( clsImageCategoryEx != null )
                {
                    WX_ImageCategoryEx clsOldParentEx = null;
                    // The old parent is found by membership in a Children list rather than by
                    // ParentID. CopyFrom below overwrites ParentID with the new value.
                    foreach ( WX_ImageCategoryEx clsParentEx in m_ImageCategoryExes.Values )
                    {
                        if ( clsParentEx.Children.Contains(clsImageCategoryEx) )
                        {
                            clsOldParentEx = clsParentEx;
                        }
                    }
                    // The data is copied into the cached entity, so the wrapper and every Children
                    // list that holds it stay valid.
                    clsImageCategoryEx.ImageCategory.x.CopyFrom(ImageCategory);
                    WX_ImageCategoryEx clsNewParentEx = GetImageCategoryEx(clsImageCategoryEx.ImageCategory.ParentID);
                    // The node moves between Children lists only when the parent actually changes.
                    // If either side is not in the cache, only the side that exists is updated.
                    if ( clsOldParentEx != clsNewParentEx )
                    {
                        if ( clsOldParentEx != null )
                        {
                            clsOldParentEx.Children.Remove(clsImageCategoryEx);
                        }
                        if ( clsNewParentEx != null )
                        {
                            clsNewParentEx.Children.Add(clsImageCategoryEx);
                        }
                    }
                }
            }

            return theLR.ReturnSuccess();
        }

        /// <summary>
        /// 删除微信图片类型
        /// </summary>
        /// <param name="ImageCategoryID">微信图片类型ID</param>
        /// <returns>LeopardReturn</returns>
        public LeopardReturn DeleteImageCategory(int ImageCategoryID)
        {
            LeopardReturn theLR = new LeopardReturn();

            // ID 0 is refused before any lookup or database call.
            if ( ImageCategoryID == 0 ) 
            {
                return theLR.ReturnError("不能删除该微信图片类型！");
            }

            WX_ImageCategoryEx clsImageCategoryEx = GetImageCategoryEx(ImageCategoryID);
            if ( clsImageCategoryEx == null )
            {
                return theLR.ReturnError("找不到微信图片类型");
            }

            // 注意需要注销微信图片类型缓存，一定要先从数据库中删除
            LeopardReturn theLR1 = WeiXinFactory.GetWeiXinBasicImpl().DeleteImageCategory(ImageCategoryID);

            // If the database delete fails, the cache is left untouched, so it still matches the
            // stored data.
            if ( theLR1.IsUnSuccess() )
            {
                return theLR.ReturnError(theLR1); 
            }

            // 移除缓存
            WX_ImageCategoryEx clsParentExEx = GetImageCategoryEx(clsImageCategoryEx.ImageCategory.ParentID);

            if ( clsParentExEx != null ) 
            {
                // The node is unlinked from its parent's Children and then removed from the table.
                clsParentExEx.Children.Remove(clsImageCategoryEx);
            }

            m_ImageCategoryExes.Remove(ImageCategoryID);

            return theLR.ReturnSuccess();
        }

        /// <summary>
        /// 屏蔽该类的租期限,使该类永久可用
        /// </summary>
        /// <returns></returns>
        public override Object InitializeLifetimeService()
        {
            // A null lease means .NET Remoting never disconnects this instance because a lease ran
            // out, so the cached tree lives as long as the hosting application domain.
            return null;
        }
    }
}
