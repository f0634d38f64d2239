/*
 * Serves WeiXin users and user groups. Two queries read the local WX_User and WX_UserGroup tables,
 * and two sync methods refresh those tables from the WeiXin user access API. Each method forwards
 * to the remote service in remoting mode and runs locally otherwise. Both sync methods follow the
 * same steps inside one transaction. Every local row is marked with UpdateStatus 1, each remote
 * row is updated or inserted with UpdateStatus 2, and any row still at 1 is deleted. The
 * transaction is handed to the return value through SetTransactionWork before any step runs.
 */
using System;
using System.Data;
using System.Collections;
using System.Windows.Forms;

using Leopard;
using Leopard.Cache;
using Leopard.Data;
using Leopard.Remoting;
using Leopard.Util;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using SolroTia.PSIF.Core;



namespace SolroTia.PSIF.Core.WeiXin
{
    // 微信用户实现类
    public class WeiXinUserImpl : LeopardRemotingService
    {
        // 查询微信用户列表
        public LeopardReturn QueryUserList(string WeiXinUserID /* 用户编号 */, string NickName /* 昵称 */, int Sex /* 性别 */, 
            int WeiXinUserGroupID /* 分组编号 */, int StartIndex /* 起始记录 */, int MaxCount /* 最大条数 */)
        {
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                LeopardRemotingRequest request = new LeopardRemotingRequest(this);
                request.AddNonRefRequestField("WeiXinUserID", WeiXinUserID);
                request.AddNonRefRequestField("NickName", NickName);
                request.AddNonRefRequestField("Sex", Sex);
                request.AddNonRefRequestField("WeiXinUserGroupID", WeiXinUserGroupID);
                request.AddNonRefRequestField("StartIndex", StartIndex);
                request.AddNonRefRequestField("MaxCount", MaxCount);

                return request.Call();
            }
            else
            {
                // 生成搜索语句
                string condition = " 1=1 ";
                // Text filters are embedded as SQL literals with single quotes doubled.
                // WeiXinUserID must match exactly, while NickName may match anywhere in the name.
                if (!string.IsNullOrEmpty(WeiXinUserID))
                    condition += string.Format(" and a.WeiXinUserID = '{0:S}'", WeiXinUserID.Replace("'", "''"));
                if (!string.IsNullOrEmpty(NickName))
                    condition += string.Format(" and a.NickName like '%{0:S}%'", NickName.Replace("'", "''"));
                // A Sex of 0 or less means any. Group filtering starts at 0, so a caller passes a
                // negative group ID to include all groups.
                if (Sex > 0)
                    condition += string.Format(" and a.Sex = {0:D}", Sex);
                if (WeiXinUserGroupID >= 0)
                    condition += string.Format(" and a.WeiXinUserGroupID = {0:D}", WeiXinUserGroupID);

                // Users are listed by subscription time, earliest first. The left join keeps users
                // whose group has no WX_UserGroup row, and their group name is null.
                string sql = "select a.*,b.WeiXinUserGroupName from WX_User a " + 
                " left join WX_UserGroup b on a.WeiXinUserGroupID=b.WeiXinUserGroupID where {0:S} order by a.SubscribeTime";
                sql = string.Format(sql, condition);

                // StartIndex and MaxCount are passed to the data layer for paging.
                return DatabaseFactory.GetCurrent().GetDataTable(sql, StartIndex, MaxCount);
            }
        }

        // 同步所有用户
        public LeopardReturn SyncAllUser()
        {
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                LeopardRemotingRequest request = new LeopardRemotingRequest(this);

                return request.Call();
            }
            else
            {
                LeopardReturn returnValue = new LeopardReturn();
                // The mark, the upserts and the delete all run on this one transaction.
                TransactionWork transactionWork = DatabaseFactory.GetCurrent().GetTransactionWork();
                returnValue.SetTransactionWork(transactionWork);

                transactionWork.BeginTransition();

                // Marks every user as stale. Users found in the remote list are set to 2 below,
                // and the rest are removed at the end.
                string sql = "update WX_User set UpdateStatus=1";
                LeopardReturn updateReturn = transactionWork.ExecuteNonQuery(sql);
                if (updateReturn.IsUnSuccess())
                    return returnValue.ReturnError(updateReturn, "设置用户更新状态失败");
                
                // The remote list is requested once, with an empty string argument, and the user
                // IDs are then read from its data value.
                LeopardReturn remoteReturn = WeiXinFactory.GetWeiXinUserAccess().GetUserList(string.Empty);
                if (remoteReturn.IsUnSuccess())
                    return returnValue.ReturnError(remoteReturn, "获取用户关注列表失败");

                int totalCount = remoteReturn.GetIntValue("total");

                ArrayList userOpenIdList = remoteReturn.GetValue("data") as ArrayList;

                foreach (string WeiXinUserID in userOpenIdList)
                {
                    bool updateFlag = true;
                    WX_User user = new WX_User();
                    user.WeiXinUserID = WeiXinUserID;

                    // A failed Select is taken to mean the user is not stored yet, so the record
                    // is inserted instead of updated.
                    LeopardReturn selectReturn = user.x.Select(transactionWork);
                    if (selectReturn.IsUnSuccess())
                    {
                        updateFlag = false;
                    }

                    // The API call is given the same user object that Select loaded, along with
                    // its ID.
                    remoteReturn = WeiXinFactory.GetWeiXinUserAccess().GetUserInfo(WeiXinUserID, user);
                    if (remoteReturn.IsUnSuccess())
                        return returnValue.ReturnError(remoteReturn, "获取用户信息失败");
                    
                    int userGroupID = 0;
                    remoteReturn = WeiXinFactory.GetWeiXinUserAccess().GetUserGroupID(WeiXinUserID, out userGroupID);
                    if (remoteReturn.IsUnSuccess())
                        return returnValue.ReturnError(remoteReturn, "获取用户所在分组失败");
                    
                    user.WeiXinUserGroupID = userGroupID;

                    // Status 2 marks the user as seen, so the final delete keeps this row.
                    user.UpdateStatus = 2;

                    if (updateFlag)
                    {
                        updateReturn = user.x.Update(transactionWork);
                    }
                    else
                    {
                        updateReturn = user.x.Insert(transactionWork);
                    }

                    if(updateReturn.IsUnSuccess())
                        return returnValue.ReturnError(updateReturn, "更新或者插入用户记录失败");
                }

                // Deletes the users that this run did not see. For example, local users A, B and C
                // with remote list A, C and D leave A and C updated, D inserted and B deleted.
                sql = "delete from WX_User where UpdateStatus=1";
                updateReturn = transactionWork.ExecuteNonQuery(sql);
                if (updateReturn.IsUnSuccess())
                    return returnValue.ReturnError(updateReturn, "删除未更新用户失败");

                return returnValue.ReturnSuccess();
            }
        }

        // 查询微信用户分组列表
        public LeopardReturn QueryUserGroupList()
        {
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                LeopardRemotingRequest request = new LeopardRemotingRequest(this);
                return request.Call();
            }
            else
            {
                string sql = "select a.* from WX_UserGroup a";

                // Every group is returned without paging or filtering.
                return DatabaseFactory.GetCurrent().GetDataTable(sql);
            }
        }

        // 同步所有用户分组
        public LeopardReturn SyncAllUserGroup()
        {
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                LeopardRemotingRequest request = new LeopardRemotingRequest(this);
                return request.Call();
            }
            else
            {
                LeopardReturn returnValue = new LeopardReturn();
                // The group sync runs all of its steps on one transaction, in the same way as
                // SyncAllUser.
                TransactionWork transactionWork = DatabaseFactory.GetCurrent().GetTransactionWork();
                returnValue.SetTransactionWork(transactionWork);

                transactionWork.BeginTransition();

                // Marks every group as stale before the remote list is applied.
                string sql = "update WX_UserGroup set UpdateStatus=1";
                LeopardReturn updateReturn = transactionWork.ExecuteNonQuery(sql);
                if (updateReturn.IsUnSuccess())
                    return returnValue.ReturnError(updateReturn, "设置用户分组更新状态失败");
                
                ArrayList userGroupList;
                LeopardReturn remoteReturn = WeiXinFactory.GetWeiXinUserAccess().GetUserGroupList(out userGroupList);
                if (remoteReturn.IsUnSuccess())
                    return returnValue.ReturnError(remoteReturn, "获取用户分组列表失败");

                foreach (WX_UserGroup userGroup in userGroupList)
                {
                    bool updateFlag = true;

                    // The local row is loaded into a separate entity keyed by the remote group ID.
                    // If no row is found, the group is inserted instead of updated.
                    WX_UserGroup tempUserGroup = new WX_UserGroup();
                    tempUserGroup.WeiXinUserGroupID = userGroup.WeiXinUserGroupID;
                    LeopardReturn selectReturn = tempUserGroup.x.Select(transactionWork);
                    if(selectReturn.IsUnSuccess())
                    {
                        updateFlag = false;
                    }

                    // Only the name, count, sync time and status are copied from the remote group.
                    tempUserGroup.WeiXinUserGroupID = userGroup.WeiXinUserGroupID;
                    tempUserGroup.WeiXinUserGroupName = userGroup.WeiXinUserGroupName;
                    tempUserGroup.Count = userGroup.Count;
                    // LastUpdateTime records the local time of this sync, not a value from the
                    // remote side.
                    tempUserGroup.LastUpdateTime = DateTime.Now;
                    tempUserGroup.UpdateStatus = 2;

                    if (updateFlag)
                    {
                        updateReturn = tempUserGroup.x.Update(transactionWork);
                    }
                    else
                    {
                        updateReturn = tempUserGroup.x.Insert(transactionWork);
                    }

                    if (updateReturn.IsUnSuccess())
                        return returnValue.ReturnError(updateReturn, "更新或者插入用户分组记录失败");
                }

                // Removes the groups that were not in the remote list, that is, those still marked
                // 1.
                sql = "delete from WX_UserGroup where UpdateStatus=1";
                updateReturn = transactionWork.ExecuteNonQuery(sql);
                if (updateReturn.IsUnSuccess())
                    return returnValue.ReturnError(updateReturn, "删除未更新用户分组失败");

                return returnValue.ReturnSuccess();
            }
        }
    }
}
