/*
 * Holds the branch hierarchy in memory. LoadCache reads the branch list once, wraps each row in a
 * BSC_BranchEx, hangs it under a parent that is already loaded, and indexes it by BranchID in one
 * shared hashtable; it keeps the level-1 branch whose parent is 0 as the root. Lookups, ancestry
 * checks, full-path strings and SQL filter fragments all read that hashtable and walk ParentID
 * links upward. SaveBranch and DeleteBranch write to the database first and change the hashtable
 * and child lists only when that write succeeds, so LoadCache must run first for any lookup to
 * find data.
 */
using System;
using System.Data;
using System.Collections;
using Leopard.Data;
using Leopard.Util;
using Leopard.Cache;

namespace SolroTia.Core
{

	//======================================
	//BSC_Branch 扩充记录类
	//		记录：机构实体类
	//		备注：可根据实际情况加入其它类
	//======================================
    public class BSC_BranchEx
	{
        /// <summary>
        /// The same object is reached through the hashtable and through its parent's Children list,
        /// so a field change made in place shows through both.
        /// </summary>
        public BSC_Branch Branch;

		//下属机构信息
        public ArrayList Children;


		public BSC_BranchEx()
		{
			// Every member starts non-null, so code that reads an entry or walks Children needs no
			// null checks on these two fields.
			this.Branch = new BSC_Branch();
			this.Children = new ArrayList();
		}
	}

	
	//======================================
	//BSC_Branch 机构实体类
	//		说明：本类主要是机构树管理
	//======================================
    public class BranchCache
    {
        //机构列表			
        private Hashtable m_BranchExes = null;

        //机构树根			
        protected BSC_BranchEx m_RootBranchEx = null;


        public BranchCache()
        {
            m_BranchExes = new Hashtable();
            m_RootBranchEx = null;
        }

        /// <summary>
        /// 加载当前机构树
        /// </summary>
        public LeopardReturn LoadCache()
        {
            LeopardReturn Return = new LeopardReturn();

            // Each load uses a new table, so entries from an earlier load drop out; BSC_BranchEx
            // objects that callers still hold keep pointing into the old tree.
            m_BranchExes = new Hashtable();

            //==============================
            // 查询机构列表
            //==============================          
            LeopardReturn rt = SolroTiaFactory.GetSolroTiaBasicImpl().QueryBranchList(0, string.Empty, 0, 0, 0, 0);
            // On failure no row is read, and the new table stays empty, so every lookup returns
            // null or 0 until a later load succeeds.
            if (rt.IsUnSuccess())
                return Return.ReturnError(rt, "查询机构失败");            

            DataTable dt = rt.ReturnTable;
            foreach (DataRow dr in dt.Rows)
            {
                //=========================
                //提取信息
                //=========================
                BSC_BranchEx cBE = new BSC_BranchEx();
                cBE.Branch = new BSC_Branch();
                //读取机构
                cBE.Branch.x.CopyFrom(dr);
                // Trims the copied fields, so name lookups such as GetBranchID compare against
                // trimmed names.
                cBE.Branch.x.TrimEntity();
                
                //==============
                //生成机构树
                //==============
                BSC_BranchEx pBE = GetBranchEx(cBE.Branch.ParentID);
                // The parent is found only if its row came earlier in the result, so the query
                // must return parents before children; a child whose parent row comes later is not
                // linked, is not taken as root, and is only logged.
                if (pBE != null)
                {
                    pBE.Children.Add(cBE);
                }
                else
                {
                    // Only a branch with no cached parent, NodeLevel 1 and ParentID 0 becomes the
                    // root; a later row that meets the same test replaces it.
                    if ((cBE.Branch.NodeLevel == 1) && (cBE.Branch.ParentID == 0))
                    {
                        m_RootBranchEx = cBE;
                    }
                    else
                    {
                        //写入写入日志
                        string strError = string.Format("机构[{0:D}:{1:S}]不存在上级机构", cBE.Branch.BranchID, cBE.Branch.BranchName);
                        LeopardLog.Error(strError);
                    }
                }

                // Indexing happens after linking, so a branch cannot find itself as its own
                // parent; a repeated BranchID replaces the earlier table entry, but both objects
                // stay in their parents' Children lists.
                m_BranchExes[cBE.Branch.BranchID] = cBE;
            }

            return Return.ReturnSuccess();
        }

        /// <summary>
        /// 获取机构交换实体类
        /// </summary>
        /// <param name="BranchID">机构编码</param>
        /// <remarks>
        /// 根据机构编码从缓冲中提取出相应的机构交换实体类
        /// </remarks>
        public BSC_BranchEx GetBranchEx(int BranchID)
        {
            // Keys are boxed ints from BranchID, so an int argument matches them; an unknown ID,
            // including 0, yields null.
            if (m_BranchExes.Contains(BranchID))
            {
                return m_BranchExes[BranchID] as BSC_BranchEx;
            }

            return null;
        }

        /// <summary>
        /// 获取机构树根
        /// </summary>
        /// <remarks>
        /// 获取机构树的根节点交换实体
        /// </remarks>
        public BSC_BranchEx GetRootBranchEx()
        {
            return m_RootBranchEx;
        }

        /// <summary>
        /// 获取机构实体类
        /// </summary>
        /// <param name="BranchID">机构编码</param>
        /// <remarks>
        /// 根据机构编码从缓冲中提取出相应的机构实体类
        /// </remarks>
        public BSC_Branch GetBranch(int BranchID)
        {
            BSC_BranchEx BE = GetBranchEx(BranchID);
            if (BE != null)
            {
                return BE.Branch;
            }

            return null;
        }

        /// <summary>
        /// 检查指定机构是目标机构辖下
        /// </summary>
        /// <param name="CheckBranchID">检查机构</param>
        /// <param name="TargetBranchID">目标机构</param>
        /// <remarks>
        /// 检查CheckBranchID是否被TargetBranchID所辖，如果CheckBranchID等于TargetBranchID，
        /// 那么会返回真
        /// </remarks>
        public bool CheckBranchIncluded(int CheckBranchID, int TargetBranchID)
        {
            // Walks up the ParentID chain from the checked branch. Example: 7 has parent 3, 3 has
            // parent 1, 1 has parent 0. Check(7,1) goes 7, 3, 1 and returns true. Check(7,5)
            // reaches 0, leaves the loop and returns false. A target of 0 never matches, because
            // the loop stops before 0.
            while (CheckBranchID > 0)
            {
                if (CheckBranchID == TargetBranchID)
                {
                    return true;
                }

                BSC_Branch cBranch = GetBranch(CheckBranchID);
                // A branch missing from the cache breaks the chain, so the answer is false even if
                // the target sits above it in the database.
                if (cBranch == null)
                {
                    return false;
                }

                CheckBranchID = cBranch.ParentID;
            }

            return false;
        }

        /// <summary>
        /// 判断机构是否末级
        /// </summary>
        /// <param name="BranchID">机构编码</param>
        /// <remarks>
        /// 判断BranchID所指定的机构是否末级，如果是，返回true，否则返回false
        /// </remarks>
        public bool IsBranchLeaf(int BranchID)
        {
            BSC_Branch cEntity = GetBranch(BranchID);

            if (cEntity == null)
            {
                return false;
            }

            // Reads the stored IsLeaf flag and not the Children count, so the answer follows the
            // database value; an unknown branch counts as not a leaf.
            return cEntity.IsLeaf == 1 ? true : false;
        }

        /// <summary>
        /// 获取机构名称
        /// </summary>
        /// <param name="BranchID">机构编码</param>
        /// <remarks>
        /// 获取BranchID所指定机构名称
        /// <remarks>
        public string GetBranchName(int BranchID)
        {
            BSC_Branch cEntity = GetBranch(BranchID);
            if (cEntity != null)
            {
                return cEntity.BranchName;
            }

            return string.Empty;
        }

        /// <summary>
        /// 获取机构编码
        /// </summary>
        /// <param name="BranchName">机构名称</param>
        /// <remarks>
        /// 获取BranchName所指定机构编码
        /// <remarks>
        public int GetBranchID(string BranchName)
        {
            int BranchID;
            BSC_BranchEx BE;

            // A linear scan in Hashtable order, which is unspecified, so with duplicate names any
            // one of them may be returned; no match gives 0.
            foreach (object obj in m_BranchExes.Keys)
            {
                BranchID = (int)obj;

                BE = m_BranchExes[BranchID] as BSC_BranchEx;
                if (BE.Branch.BranchName == BranchName)
                {
                    return BranchID;
                }
            }

            return 0;
        }

        /// <summary>
        /// Same scan as GetBranchID, but it returns the whole entry, or null when no name matches.
        /// </summary>
        public BSC_BranchEx GetBranchExtByName(string BranchName)
        {
            BSC_BranchEx BE;
            int BranchID;

            foreach (object obj in m_BranchExes.Keys)
            {
                BranchID = (int)obj;

                BE = (BSC_BranchEx)m_BranchExes[BranchID];
                if (BE.Branch.BranchName == BranchName)
                {
                    return BE;
                }
            }

            return null;

        }

        /// <summary>
        /// 保存机构
        /// </summary>
        /// <param name="Branch">机构实体</param>
        public LeopardReturn SaveBranch(BSC_Branch Branch)
        {
            LeopardReturn rt = null;
            LeopardReturn Return = new LeopardReturn();

            // The mode is decided before the save call, because a BranchID of 0 is what marks a
            // new branch.
            EEditMode EditMode = (Branch.BranchID == 0 ? EEditMode.New : EEditMode.Edit);

            //保存机构到数据库
            rt = SolroTiaFactory.GetSolroTiaBasicImpl().SaveBranch(Branch);
            if (rt.IsUnSuccess())
                return Return.ReturnError(rt, "保存机构到数据库失败");

            //==================
            //更新缓存
            //==================
            if (EditMode == EEditMode.New)
            {
                // The caller's entity object itself goes into the cache, so later changes the
                // caller makes to it show in the cache too.
                BSC_BranchEx BE = new BSC_BranchEx();
                BE.Branch = Branch;

                //父节点
                BSC_BranchEx PBE = this.GetBranchEx(BE.Branch.ParentID);
                // A new branch is linked only if its parent is cached; otherwise it goes into the
                // table alone and is not reachable from the root.
                if (PBE != null)
                {
                    PBE.Children.Add(BE);
                }

                // Keyed by BranchID as it stands after the save call; Hashtable.Add throws if that
                // key is already present.
                m_BranchExes.Add(BE.Branch.BranchID, BE);
            }
            else
            {
                BSC_BranchEx BE = this.GetBranchEx(Branch.BranchID);

                if (BE != null)
                {
                    // Copies the fields into the cached instance instead of replacing it, so the
                    // same object stays in its parent's Children list.
                    BE.Branch.x.CopyFrom(Branch);
                }
            }

            return Return.ReturnSuccess();
        }

        /// <summary>
        /// Recomputes FullPath for each cached branch from the in-memory parent chain and writes it
        /// back row by row.
        /// </summary>
        public LeopardReturn UpdateAllBranchFullPath()
        {
            LeopardReturn rt = null;
            LeopardReturn Return = new LeopardReturn();

            foreach (int key in m_BranchExes.Keys)
            {
                BSC_BranchEx BE = m_BranchExes[key] as BSC_BranchEx;

                // Branch 0 gets no path and is skipped.
                if (BE.Branch.BranchID == 0)
                {
                    continue;
                }

                BE.Branch.FullPath = this.GetBranchFullPath(BE.Branch.BranchID);

                rt = BE.Branch.x.UpdateByIdentity();
                // A failure with return code "0001" is let through and the loop goes on; any other
                // failure stops it, and rows updated before that point stay written.
                if ((rt.IsUnSuccess()) && (rt.ReturnCode != "0001"))
                {
                    return Return.ReturnError(rt, "更新机构全路径失败");
                }
            }

            return Return.ReturnSuccess();
        }

        public string GetBranchFullPath(int BranchID)
        {
            string strValue = string.Empty;

            BSC_BranchEx BE = this.GetBranchEx(BranchID);
            // Prepends "#id" at each step up the chain. For 7 → 3 → 1 → 0 it builds "#7", then
            // "#3#7", then "#1#3#7". An unknown ID gives an empty string.
            while ((BE != null) && (BE.Branch.BranchID > 0))
            {
                strValue = string.Format("#{0:D}{1:S}", BE.Branch.BranchID, strValue);

                BE = this.GetBranchEx(BE.Branch.ParentID);
            }

            return strValue;
        }

        public string GetFilterSql(int BranchID, string BranchTableAlias)
        {
            string strValue = string.Empty;

            // A BranchID of 0 or less returns an empty fragment, so the query is not filtered by
            // branch.
            if (BranchID > 0)
            {
                // A leaf is matched on its own BranchID alone.
                if (this.IsBranchLeaf(BranchID))
                {
                    strValue = string.Format(" and {0:S}.BranchID = {1:D}", BranchTableAlias, BranchID);
                }
                else
                {
                    string FullPath = this.GetBranchFullPath(BranchID);

                    // An unknown branch has an empty path and adds no filter.
                    if (FullPath.Length > 0)
                    {
                        if (LeopardConfigs.DBMS == EDBMS.MSSQL)
                        {
                            // Matches the branch itself or any row whose path starts with its path
                            // plus "#". For FullPath "#1#3" (length 4), the test compares the
                            // first 5 characters with "#1#3#". That matches "#1#3#7" but not
                            // "#1#30", so branch 30 is not taken as a child of 3.
                            strValue = string.Format(" and ({0:S}.FullPath='{2:S}' or left({0:S}.FullPath,{1:D})='{2:S}#')",
                                BranchTableAlias, FullPath.Length + 1, FullPath);
                        }
                        else
                        {
                            // The same test, written with substr for database systems other than
                            // MSSQL.
                            strValue = string.Format(" and ({0:S}.FullPath='{2:S}' or substr({0:S}.FullPath,1,{1:D})='{2:S}#')",
                                BranchTableAlias, FullPath.Length + 1, FullPath);
                        }
                    }
                }
            }

            return strValue;
        }

        /// <summary>
        /// 删除机构
        /// </summary>
        /// <param name="BranchID">机构编码</param>
        public LeopardReturn DeleteBranch(int BranchID)
        {
            LeopardReturn rt = null;
            LeopardReturn Return = new LeopardReturn();

            // Branch 0 is refused before any lookup or database call.
            if (BranchID == 0)
            {
                return Return.ReturnError("不能删除该机构！");
            }

            //获取机构实体
            BSC_BranchEx BE = this.GetBranchEx(BranchID);
            if (BE == null)
            {
                return Return.ReturnError("找不到机构");
            }

            // The database delete runs first; the cache changes only after it succeeds.
            rt = SolroTiaFactory.GetSolroTiaBasicImpl().DeleteBranch(BranchID);
            if(rt.IsUnSuccess())
                return Return.ReturnError(rt);


            //更新缓存
            {
                BSC_BranchEx PBE = this.GetBranchEx(BE.Branch.ParentID);

                if (PBE != null)
                {
                    // Removes the entry from the parent's list by reference; the same object is
                    // stored in both places, so this finds it.
                    PBE.Children.Remove(BE);
                }

                m_BranchExes.Remove(BranchID);
            }

            return Return.ReturnSuccess();
        }
    }
}
