/*
 * Exposes the framework's data-management operations as public methods that each return a
 * LeopardReturn: login, dictionaries, trees, areas, operators, roles and rights, voucher
 * numbering, sequences, word keys, licence, operation logs, SMS gateways and SQL Server setup.
 * Most public methods first test LeopardConfigs.IsRemotingConnectMode; when it is set, they pack
 * their parameters into a LeopardRemotingRequest built from this instance and return what Call
 * gives back. Otherwise they run locally against DatabaseFactory.GetCurrent() or the entity
 * objects, limited to the domain from LeopardFactory.GetDomainID(). The Count and List methods of
 * one topic build matching filters, so a total lines up with the pages fetched through StartIndex
 * and MaxCount. Changes that touch several tables run inside one TransactionWork. The database
 * setup methods at the end have no remoting branch and always act on the local SQL Server
 * instance.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Text;
using System.Windows.Forms;

using Leopard.Cache;
using Leopard.Remoting;
using Leopard.Util;

namespace Leopard.Data
{
    /// <summary>
    /// Declares no fields of its own; every method takes its state from static configuration, the
    /// factories and the entity objects passed in, and each remoting request is built from this
    /// instance.
    /// </summary>
    public class LeopardImpl : LeopardRemotingService
    {
        /// <summary>
        /// Nothing is set up here; no method below relies on per-instance state.
        /// </summary>
        public LeopardImpl()
        {
        }

        // 转义 SQL 字符串常量中的单引号
        private static string EscapeSqlText(string Text)
        {
            // Null passes through unchanged, and string.Format later inserts nothing for a null
            // argument.
            if (Text == null) return null;

            // Doubling each quote keeps the value inside one SQL string literal: O'Neil becomes
            // O''Neil, and the literal 'O''Neil' reads back as O'Neil. Only single quotes are
            // touched, and every caller in this class places the result between quotes, never as a
            // bare identifier or number.
            return Text.Replace("'", "''");
        }

        #region 用户登录
        /// <summary>
        /// OperatorID is set to the matched operator's key on success and stays 0 on every local
        /// failure path, so callers can test either the returned LeopardReturn or the out value.
        /// </summary>
        public LeopardReturn Login(string LoginName, string LoginPassword, out int OperatorID)
        {
            // In remoting mode the out value comes back as the OperatorID response field. It is
            // read once Call has returned, and it is read whether or not Call reported success.
            if (LeopardConfigs.IsRemotingConnectMode == true)
            {
                LeopardRemotingRequest oRequest = new LeopardRemotingRequest(this);

                oRequest.AddNonRefRequestField("LoginName", LoginName);
                oRequest.AddNonRefRequestField("LoginPassword", LoginPassword);

                LeopardReturn oReturn = oRequest.Call();
                // Convert.ToInt32 turns the response field into the int that the out parameter
                // needs.
                OperatorID = Convert.ToInt32(oRequest.GetResponseFieldValue("OperatorID"));
                return oReturn;
            }
            string sql;
            DbDataReader pReader;

            LeopardReturn ret = new LeopardReturn();
            // The out parameter has to be assigned before any return; 0 doubles as the marker for
            // no operator found.
            OperatorID = 0;

            // The :S and :D specifiers add no formatting: strings ignore format strings, and D on
            // an int writes plain digits, so DomainID 3 gives DomainID=3. Both text values pass
            // through EscapeSqlText. The password is compared as given, with no hashing here, so
            // it only matches when it equals the stored column text, which SaveOperator writes as
            // MD5Util output.
            sql = string.Format("select OperatorID from LPD_Operator where DomainID={2:D} and OperatorNo='{0:S}' and Password='{1:S}'", EscapeSqlText(LoginName), EscapeSqlText(LoginPassword), LeopardFactory.GetDomainID());
            LeopardReturn r = DatabaseFactory.GetCurrent().GetReader(sql, out pReader);
            // A failed reader query returns before pReader is used, so no reader is left to close
            // on that path.
            if (r.IsUnSuccess())
            {
                return ret.ReturnError(r, "查询数据库失败");
            }
            // Only the first row is read, so if several operators matched, the rest are ignored.
            // An operator stored with OperatorID 0 would look the same as no match.
            if (pReader.Read())
            {
                OperatorID = pReader.GetInt32(0);
            }
            // The reader is closed before the result is judged, so it is closed on both the found
            // and the not-found path.
            pReader.Close();
            if (OperatorID == 0)
            {
                // Code 0001 covers both an unknown login name and a wrong password.
                return ret.ReturnError("0001", "用户名或者密码错误");
            }

            return ret.ReturnSuccess();
        }

        #endregion

        #region 数据字典接口函数
        #region 查询字典记录
        // 查询字典表记录数量
        public LeopardReturn QueryDictCount(int DictType, string DictCode, string DictName)
        {
            // The remoting fields are spelled like the parameters and carry no domain; the domain
            // condition is added only on the local path below.
            if (LeopardConfigs.IsRemotingConnectMode == true)
            {
                LeopardRemotingRequest oRequest = new LeopardRemotingRequest(this);

                oRequest.AddNonRefRequestField("DictType", DictType);
                oRequest.AddNonRefRequestField("DictCode", DictCode);
                oRequest.AddNonRefRequestField("DictName", DictName);

                return oRequest.Call();
            }
            else
            {
                Hashtable oHashtable = new Hashtable();

                // Every parameter goes into the table even when the WHERE text leaves it out. The
                // LIKE values wrap the input in %, so DictCode AB matches any code that contains
                // AB. A null input concatenates to %%, but its condition is then not added.
                oHashtable["DomainID"] = LeopardFactory.GetDomainID();
                oHashtable["DictType"] = DictType;
                oHashtable["DictCode"] = "%" + DictCode + "%";
                oHashtable["DictName"] = "%" + DictName + "%";

                string sSqlText;

                // DomainID is always the first condition, which lets each optional filter begin
                // with " and ".
                string sWhere = " a.DomainID=@DomainID";

                // A DictType of 0 or below means any type.
                if (DictType > 0) sWhere += " and a.DictType=@DictType";
                if (string.IsNullOrEmpty(DictCode) == false) sWhere += " and a.DictCode like @DictCode";
                if (string.IsNullOrEmpty(DictName) == false) sWhere += " and a.DictName like @DictName";

                // The {0:S} slot takes the assembled conditions. QueryDictList builds the same
                // conditions, so this count equals the number of rows that method can page
                // through.
                sSqlText = "select count(*) from LPD_Dict a where {0:S}";
                sSqlText = string.Format(sSqlText, sWhere);

                // The count comes back as the scalar result of ExecuteScalar.
                return DatabaseFactory.GetCurrent().ExecuteScalar(sSqlText, oHashtable);
            }
        }

        // 查询字典表记录
        public LeopardReturn QueryDictList(int DictType, string DictCode, string DictName, int StartIndex, int MaxCount)
        {
            // StartIndex and MaxCount travel as separate fields after the filters.
            if (LeopardConfigs.IsRemotingConnectMode == true)
            {
                LeopardRemotingRequest oRequest = new LeopardRemotingRequest(this);

                oRequest.AddNonRefRequestField("DictType", DictType);
                oRequest.AddNonRefRequestField("DictCode", DictCode);
                oRequest.AddNonRefRequestField("DictName", DictName);

                oRequest.AddNonRefRequestField("StartIndex", StartIndex);
                oRequest.AddNonRefRequestField("MaxCount", MaxCount);

                return oRequest.Call();
            }
            else
            {
                Hashtable oHashtable = new Hashtable();

                oHashtable["DomainID"] = LeopardFactory.GetDomainID();
                oHashtable["DictType"] = DictType;
                oHashtable["DictCode"] = "%" + DictCode + "%";
                oHashtable["DictName"] = "%" + DictName + "%";

                string sSqlText;

                string sWhere = " a.DomainID=@DomainID";

                if (DictType > 0) sWhere += " and a.DictType=@DictType";
                if (string.IsNullOrEmpty(DictCode) == false) sWhere += " and a.DictCode like @DictCode";
                if (string.IsNullOrEmpty(DictName) == false) sWhere += " and a.DictName like @DictName";

                // Ordering by DictCode gives pages a fixed order, so consecutive StartIndex
                // windows neither overlap nor skip rows while the data stays unchanged.
                sSqlText = "select a.* from LPD_Dict a where {0:S} order by a.DictCode";
                sSqlText = string.Format(sSqlText, sWhere);

                // GetDataTable applies the StartIndex/MaxCount window; the matching total comes
                // from QueryDictCount.
                return DatabaseFactory.GetCurrent().GetDataTable(sSqlText, oHashtable, StartIndex, MaxCount);
            }
        }

        // 查询字典详细表记录数量
        public LeopardReturn QueryDictItemCount(string DictCode, string DictItemKey, string DictItemValue)
        {
            if (LeopardConfigs.IsRemotingConnectMode == true)
            {
                LeopardRemotingRequest oRequest = new LeopardRemotingRequest(this);

                oRequest.AddNonRefRequestField("DictCode", DictCode);
                oRequest.AddNonRefRequestField("DictItemKey", DictItemKey);
                oRequest.AddNonRefRequestField("DictItemValue", DictItemValue);

                return oRequest.Call();
            }
            else
            {
                Hashtable oHashtable = new Hashtable();

                oHashtable["DomainID"] = LeopardFactory.GetDomainID();
                // DictCode is matched exactly, so it is not wrapped in % the way the item key and
                // value are.
                oHashtable["DictCode"] = DictCode;
                oHashtable["DictItemKey"] = "%" + DictItemKey + "%";
                oHashtable["DictItemValue"] = "%" + DictItemValue + "%";

                string sSqlText;

                string sWhere = " a.DomainID=@DomainID";

                // An empty DictCode counts items across all dictionaries of the domain.
                if (string.IsNullOrEmpty(DictCode) == false) sWhere += " and a.DictCode=@DictCode";
                if (string.IsNullOrEmpty(DictItemKey) == false) sWhere += " and a.DictItemKey like @DictItemKey";
                if (string.IsNullOrEmpty(DictItemValue) == false) sWhere += " and a.DictItemValue like @DictItemValue";

                sSqlText = "select count(*) from LPD_DictItem a where {0:S}";
                sSqlText = string.Format(sSqlText, sWhere);

                // Returns the count as the scalar of ExecuteScalar, using the same conditions as
                // QueryDictItemList.
                return DatabaseFactory.GetCurrent().ExecuteScalar(sSqlText, oHashtable);
            }
        }

        // 查询字典项记录
        public LeopardReturn QueryDictItemList(string DictCode, string DictItemKey, string DictItemValue, int StartIndex, int MaxCount)
        {
            if (LeopardConfigs.IsRemotingConnectMode == true)
            {
                LeopardRemotingRequest oRequest = new LeopardRemotingRequest(this);

                oRequest.AddNonRefRequestField("DictCode", DictCode);
                oRequest.AddNonRefRequestField("DictItemKey", DictItemKey);
                oRequest.AddNonRefRequestField("DictItemValue", DictItemValue);

                oRequest.AddNonRefRequestField("StartIndex", StartIndex);
                oRequest.AddNonRefRequestField("MaxCount", MaxCount);

                return oRequest.Call();
            }
            else
            {
                Hashtable oHashtable = new Hashtable();

                oHashtable["DomainID"] = LeopardFactory.GetDomainID();
                // DictCode is an exact match here as well, mirroring QueryDictItemCount so that
                // totals and pages agree.
                oHashtable["DictCode"] = DictCode;
                oHashtable["DictItemKey"] = "%" + DictItemKey + "%";
                oHashtable["DictItemValue"] = "%" + DictItemValue + "%";

                string sSqlText;

                string sWhere = " a.DomainID=@DomainID";

                if (string.IsNullOrEmpty(DictCode) == false) sWhere += " and a.DictCode=@DictCode";
                if (string.IsNullOrEmpty(DictItemKey) == false) sWhere += " and a.DictItemKey like @DictItemKey";
                if (string.IsNullOrEmpty(DictItemValue) == false) sWhere += " and a.DictItemValue like @DictItemValue";

                // The left join to LPD_Dict on both DomainID and DictCode adds the dictionary's
                // name and type. Items whose dictionary row is missing still appear, with those
                // joined columns null. Rows sort by DictItemOrder and then DictItemValue.
                sSqlText = "select a.*,b.DictName,b.DictCode,b.DictType from LPD_DictItem a " +
                " left join LPD_Dict b on a.DomainID=b.DomainID and a.DictCode=b.DictCode " +
                " where {0:S} order by a.DictItemOrder,a.DictItemValue";
                sSqlText = string.Format(sSqlText, sWhere);

                // Paged like QueryDictList; the total comes from QueryDictItemCount.
                return DatabaseFactory.GetCurrent().GetDataTable(sSqlText, oHashtable, StartIndex, MaxCount);
            }
        }
        #endregion

        #region 维护字典记录
        // 保存字典表记录
        public LeopardReturn SaveDict(int EditMode, LPD_Dict Dict)
        {
            // The whole Dict object is sent as a non-reference field.
            if (LeopardConfigs.IsRemotingConnectMode == true)
            {
                LeopardRemotingRequest oRequest = new LeopardRemotingRequest(this);

                oRequest.AddNonRefRequestField("EditMode", EditMode);
                oRequest.AddNonRefRequestField("Dict", Dict);

                return oRequest.Call();
            }

            // The lock test reads LockFlag from the object passed in, not from the stored row, so
            // the caller's copy decides. A locked dictionary is refused for both add and edit.
            if (Dict.LockFlag == 1)
            {
                return LeopardReturn.ReturnNewError("该字典已被锁定");
            }
            // EditMode is compared only with EEditMode.Add, so any other value takes the Update
            // path.
            if (EditMode == (int)EEditMode.Add)
            {
                return Dict.Insert();
            }

            return Dict.Update();
        }

        // 保存字典项记录
        public LeopardReturn SaveDictItem(int EditMode, LPD_DictItem DictItem)
        {
            if (LeopardConfigs.IsRemotingConnectMode == true)
            {
                LeopardRemotingRequest oRequest = new LeopardRemotingRequest(this);

                oRequest.AddNonRefRequestField("EditMode", EditMode);
                oRequest.AddNonRefRequestField("DictItem", DictItem);

                return oRequest.Call();
            }

            LeopardReturn r;
            LeopardReturn ret = new LeopardReturn();

            // The parent dictionary is loaded by its DictCode, so the lock check below uses the
            // stored LockFlag rather than anything on the item. A failed Select stops the save.
            LPD_Dict Dict = new LPD_Dict();
            Dict.DictCode = DictItem.DictCode;
            r = Dict.Select();
            if (r.IsUnSuccess())
            {
                return ret.ReturnError(r, "查询字典失败");
            }
            else
            {
                if (Dict.LockFlag == 1)
                {
                    return ret.ReturnError("该字典已被锁定");
                }
                // Same add-or-else rule as SaveDict: any EditMode other than Add updates the item.
                if (EditMode == (int)EEditMode.Add)
                {
                    return DictItem.Insert();
                }

                return DictItem.Update();
            }
        }

        // 删除字典表记录
        public LeopardReturn DeleteDict(string DictCode)
        {
            if (LeopardConfigs.IsRemotingConnectMode == true)
            {
                LeopardRemotingRequest oRequest = new LeopardRemotingRequest(this);

                oRequest.AddNonRefRequestField("DictCode", DictCode);

                return oRequest.Call();
            }

            string sSqlText;
            LeopardReturn r;
            LeopardReturn ret = new LeopardReturn();
            LPD_Dict Dict = new LPD_Dict();

            // The dictionary is loaded first, so a locked one is refused before any row is
            // deleted.
            Dict.DictCode = DictCode;
            r = Dict.Select();
            if (r.IsUnSuccess())
            {
                return ret.ReturnError(r, "查询字典失败");
            }
            if (Dict.LockFlag == 1)
            {
                return ret.ReturnError("该字典已被锁定");
            }

            // The transaction is attached to ret before it begins. This method calls neither
            // Commit nor Rollback, so how the transaction ends depends on how LeopardReturn
            // handles an attached TransactionWork in ReturnError and ReturnSuccess.
            TransactionWork oTransactionWork = DatabaseFactory.GetCurrent().GetTransactionWork();

            ret.SetTransactionWork(oTransactionWork);

            // 开启事务
            oTransactionWork.BeginTransition();
            // The header row goes first and then every item of that code, both inside the same
            // transaction. Both statements carry the current domain, and the code is escaped for
            // its quoted literal.
            sSqlText = string.Format("delete from LPD_Dict where DomainID={0:D} and DictCode='{1:S}'", LeopardFactory.GetDomainID(), EscapeSqlText(DictCode));
            r = oTransactionWork.ExecuteNonQuery(sSqlText);
            if (r.IsUnSuccess())
            {
                // This error message replaces the database error in r, which is not passed on.
                return ret.ReturnError("删除字典失败");
            }
            sSqlText = string.Format("delete from LPD_DictItem where DomainID={0:D} and DictCode='{1:S}'", LeopardFactory.GetDomainID(), EscapeSqlText(DictCode));
            r = oTransactionWork.ExecuteNonQuery(sSqlText);
            if (r.IsUnSuccess())
            {
                return ret.ReturnError("删除字典项失败");
            }
            // Reached only when both deletes reported success.
            return ret.ReturnSuccess();
        }

        // 删除字典项记录
        public LeopardReturn DeleteDictItem(string DictCode, string DictItemKey)
        {
            if (LeopardConfigs.IsRemotingConnectMode == true)
            {
                LeopardRemotingRequest oRequest = new LeopardRemotingRequest(this);

                oRequest.AddNonRefRequestField("DictCode", DictCode);
                oRequest.AddNonRefRequestField("DictItemKey", DictItemKey);

                return oRequest.Call();
            }

            LeopardReturn r;
            LeopardReturn ret = new LeopardReturn();
            LPD_Dict Dict = new LPD_Dict();

            // Same lock check as DeleteDict, but the single item delete below runs without a
            // transaction.
            Dict.DictCode = DictCode;
            r = Dict.Select();
            if (r.IsUnSuccess())
            {
                // The message puts the requested code in brackets, so the caller sees which code
                // failed.
                return ret.ReturnError(r, string.Format("字典代码[{0:S}]不存在", DictCode));
            }
            if (Dict.LockFlag == 1)
            {
                return LeopardReturn.ReturnNewError("该字典已被锁定");
            }

            // Only DictCode and DictItemKey are set; together they identify the row that Delete
            // removes.
            LPD_DictItem DictItem = new LPD_DictItem();
            DictItem.DictCode = DictCode;
            DictItem.DictItemKey = DictItemKey;

            return DictItem.Delete();
        }
        #endregion
        #endregion

        #region 标准树接口函数
        #region 查询标准树记录
        // 查询树记录数量
        public LeopardReturn QueryTreeCount(int TreeType, string TreeName)
        {
            if (LeopardConfigs.IsRemotingConnectMode == true)
            {
                LeopardRemotingRequest oRequest = new LeopardRemotingRequest(this);

                oRequest.AddNonRefRequestField("TreeType", TreeType);
                oRequest.AddNonRefRequestField("TreeName", TreeName);

                return oRequest.Call();
            }

            Hashtable oHashtable = new Hashtable();

            oHashtable["DomainID"] = LeopardFactory.GetDomainID();
            oHashtable["TreeType"] = TreeType;
            // The tree name is a contains-match through the surrounding %, while TreeType is
            // exact.
            oHashtable["TreeName"] = "%" + TreeName + "%";

            string sSqlText;

            string sWhere = " a.DomainID=@DomainID";

            // A TreeType of 0 or below means any type.
            if (TreeType > 0) sWhere += " and a.TreeType = @TreeType";
            if (string.IsNullOrEmpty(TreeName) == false) sWhere += " and a.TreeName like @TreeName";

            sSqlText = "select count(*) from LPD_Tree a where {0:S}";
            sSqlText = string.Format(sSqlText, sWhere);

            // Same conditions as QueryTreeList, so the total matches its pages.
            return DatabaseFactory.GetCurrent().ExecuteScalar(sSqlText, oHashtable);
        }

        // 查询树记录
        public LeopardReturn QueryTreeList(int TreeType, string TreeName, int StartIndex, int MaxCount)
        {
            if (LeopardConfigs.IsRemotingConnectMode == true)
            {
                LeopardRemotingRequest oRequest = new LeopardRemotingRequest(this);

                oRequest.AddNonRefRequestField("TreeType", TreeType);
                oRequest.AddNonRefRequestField("TreeName", TreeName);

                oRequest.AddNonRefRequestField("StartIndex", StartIndex);
                oRequest.AddNonRefRequestField("MaxCount", MaxCount);

                return oRequest.Call();
            }

            Hashtable oHashtable = new Hashtable();

            oHashtable["DomainID"] = LeopardFactory.GetDomainID();
            oHashtable["TreeType"] = TreeType;
            oHashtable["TreeName"] = "%" + TreeName + "%";

            string sSqlText;

            string sWhere = " a.DomainID=@DomainID";

            if (TreeType > 0) sWhere += " and a.TreeType = @TreeType";
            if (string.IsNullOrEmpty(TreeName) == false) sWhere += " and a.TreeName like @TreeName";

            // Sorted by TreeCode so that paging windows stay in a fixed order.
            sSqlText = "select a.* from LPD_Tree a where {0:S} order by TreeCode";
            sSqlText = string.Format(sSqlText, sWhere);

            return DatabaseFactory.GetCurrent().GetDataTable(sSqlText, oHashtable, StartIndex, MaxCount);
        }

        // 查询树字典项记录
        public LeopardReturn QueryTreeItemList(int TreeID, string TreeCode, int ParentID)
        {
            if (LeopardConfigs.IsRemotingConnectMode == true)
            {
                LeopardRemotingRequest oRequest = new LeopardRemotingRequest(this);

                // All three filters travel unchanged; the zero and empty cases are interpreted on
                // the local side.
                oRequest.AddNonRefRequestField("TreeID", TreeID);
                oRequest.AddNonRefRequestField("TreeCode", TreeCode);
                oRequest.AddNonRefRequestField("ParentID", ParentID);

                return oRequest.Call();
            }

            Hashtable oHashtable = new Hashtable();

            oHashtable["DomainID"] = LeopardFactory.GetDomainID();
            oHashtable["TreeID"] = TreeID;
            oHashtable["TreeCode"] = TreeCode;
            oHashtable["ParentID"] = ParentID;

            string sSqlText;

            string sWhere = " a.DomainID=@DomainID";

            // A zero TreeID, an empty TreeCode or a zero ParentID each drop their condition.
            // TreeCode filters the joined tree b, so items can be selected by the tree's code
            // instead of its ID. ParentID 0 means no parent filter at all, not items whose parent
            // is 0.
            if (TreeID != 0) sWhere += " and a.TreeID=@TreeID";
            if (string.IsNullOrEmpty(TreeCode) == false) sWhere += " and b.TreeCode=@TreeCode";
            if (ParentID != 0) sWhere += " and a.ParentID=@ParentID";

            // The left join on DomainID and TreeID brings in the tree's name, code and type for
            // each item. With a TreeCode filter, items whose tree row is missing drop out, because
            // b.TreeCode is then null.
            sSqlText = "select a.*,b.TreeName,b.TreeCode,b.TreeType from LPD_TreeItem a " +
                                " left join LPD_Tree b on a.DomainID=b.DomainID and a.TreeID=b.TreeID " +
                                " where {0:S} order by TreeItemOrder,TreeItemValue";
            sSqlText = string.Format(sSqlText, sWhere);

            // No paging here: the whole matching set is returned, ordered by TreeItemOrder and
            // then TreeItemValue.
            return DatabaseFactory.GetCurrent().GetDataTable(sSqlText, oHashtable);
        }
        #endregion

        #region 维护标准树记录
        // 保存树记录
        public LeopardReturn SaveTree(int EditMode, LPD_Tree Tree)
        {
            if (LeopardConfigs.IsRemotingConnectMode == true)
            {
                LeopardRemotingRequest oRequest = new LeopardRemotingRequest(this);

                oRequest.AddNonRefRequestField("EditMode", EditMode);
                oRequest.AddNonRefRequestField("Tree", Tree);

                return oRequest.Call();
            }

            LeopardReturn R;
            LeopardReturn ret = new LeopardReturn();

            // Adding takes three writes in one transaction: the tree row, its root item, and an
            // update that stores the root's ID in the tree. A failure at any step returns with the
            // transaction attached to ret.
            if (EditMode == (int)EEditMode.Add)
            {
                TransactionWork oTransactionWork = DatabaseFactory.GetCurrent().GetTransactionWork();
                ret.SetTransactionWork(oTransactionWork);

                oTransactionWork.BeginTransition();
                // Insert receives the open transaction, so it joins the same unit of work as the
                // later writes.
                R = Tree.Insert(oTransactionWork);
                if (R.IsUnSuccess())
                {
                    return ret.ReturnError(R, "新增树字典失败");
                }
                // Every new tree gets one root item with key root, order 1 and level 1. Its TreeID
                // is read from Tree after Tree.Insert has run.
                LPD_TreeItem Root = new LPD_TreeItem();
                Root.TreeID = Tree.TreeID;
                Root.TreeItemKey = "root";
                Root.TreeItemValue = "根节点";
                Root.TreeItemOrder = 1;
                Root.NodeLevel = 1;
                R = Root.Insert(oTransactionWork);
                if (R.IsUnSuccess())
                {
                    return ret.ReturnError(R, "新增树字典项失败");
                }
                // RootID is read from Root after its insert and written back through
                // UpdateByIdentity on the same transaction, linking the tree to its root.
                Tree.RootID = Root.TreeItemID;
                R = Tree.UpdateByIdentity(oTransactionWork);
                if (R.IsUnSuccess())
                {
                    return ret.ReturnError(R, "更新树字典失败");
                }
            }
            else
            {
                // Editing loads the stored tree by TreeID and copies over only TreeName, TreeType,
                // DataType, MaxLength, DecimalLength and Remark. Any other property set on the
                // passed Tree, RootID included, keeps its stored value.
                LPD_Tree OldTree = new LPD_Tree();

                OldTree.TreeID = Tree.TreeID;
                R = OldTree.SelectByIdentity();
                if (R.IsUnSuccess())
                {
                    return ret.ReturnError(R, "树字典不存在");
                }

                OldTree.TreeName = Tree.TreeName;
                OldTree.TreeType = Tree.TreeType;
                OldTree.DataType = Tree.DataType;
                OldTree.MaxLength = Tree.MaxLength;
                OldTree.DecimalLength = Tree.DecimalLength;
                OldTree.Remark = Tree.Remark;
                // The edit path is a single update with no transaction.
                R = OldTree.UpdateByIdentity();
                if (R.IsUnSuccess())
                {
                    return ret.ReturnError(R, "更新树字典失败");
                }
            }

            return ret.ReturnSuccess();
        }

        // 保存树项记录
        public LeopardReturn SaveTreeItem(int EditMode, LPD_TreeItem TreeItem)
        {
            if (LeopardConfigs.IsRemotingConnectMode == true)
            {
                LeopardRemotingRequest oRequest = new LeopardRemotingRequest(this);

                oRequest.AddNonRefRequestField("EditMode", EditMode);
                oRequest.AddNonRefRequestField("TreeItem", TreeItem);

                return oRequest.Call();
            }

            // Tree items have no lock check. Any EditMode other than Add updates by identity, that
            // is by TreeItemID.
            if (EditMode == (int)EEditMode.Add)
            {
                return TreeItem.Insert();
            }

            return TreeItem.UpdateByIdentity();
        }

        // 删除树记录
        public LeopardReturn DeleteTree(int TreeID)
        {
            if (LeopardConfigs.IsRemotingConnectMode == true)
            {
                LeopardRemotingRequest oRequest = new LeopardRemotingRequest(this);

                oRequest.AddNonRefRequestField("TreeID", TreeID);

                return oRequest.Call();
            }

            string sSqlText;
            LeopardReturn R;
            LeopardReturn ret = new LeopardReturn();
            // The transaction is attached to ret as in DeleteDict, with no explicit Commit or
            // Rollback in this method.
            TransactionWork oTransactionWork = DatabaseFactory.GetCurrent().GetTransactionWork();

            ret.SetTransactionWork(oTransactionWork);

            // 开启事务
            oTransactionWork.BeginTransition();
            // The tree row and then all of its items are deleted, both limited to the current
            // domain. TreeID is an int written with D, so it needs no escaping.
            sSqlText = string.Format("delete from LPD_Tree where DomainID={0:D} and TreeID={1:D}", LeopardFactory.GetDomainID(), TreeID);
            R = oTransactionWork.ExecuteNonQuery(sSqlText);
            if (R.IsUnSuccess())
            {
                return ret.ReturnError(R, "删除树字典失败");
            }
            sSqlText = string.Format("delete from LPD_TreeItem where DomainID={0:D} and TreeID={1:D}", LeopardFactory.GetDomainID(), TreeID);
            R = oTransactionWork.ExecuteNonQuery(sSqlText);
            if (R.IsUnSuccess())
            {
                // Failing here leaves the tree-row delete inside the same uncommitted transaction.
                return ret.ReturnError(R, "删除树字典项失败");
            }
            return ret.ReturnSuccess();
        }

        // 删除树字典项记录
        public LeopardReturn DeleteTreeItem(int TreeItemID)
        {
            if (LeopardConfigs.IsRemotingConnectMode == true)
            {
                LeopardRemotingRequest oRequest = new LeopardRemotingRequest(this);

                oRequest.AddNonRefRequestField("TreeItemID", TreeItemID);

                return oRequest.Call();
            }

            // Only TreeItemID is set, and DeleteByIdentity removes the row with that ID.
            LPD_TreeItem TreeItem = new LPD_TreeItem();

            TreeItem.TreeItemID = TreeItemID;

            return TreeItem.DeleteByIdentity();
        }

        // V5新增功能，批量删除树子对象 2015-03-22
        public LeopardReturn RemoveTreeItems(ArrayList TreeItemIdList)
        {
            if (LeopardConfigs.IsRemotingConnectMode == true)
            {
                LeopardRemotingRequest oRequest = new LeopardRemotingRequest(this);
                // The whole ArrayList is sent as one request field.
                oRequest.AddNonRefRequestField("TreeItemIdList", TreeItemIdList);
                return oRequest.Call();
            }

            string TreeItemIdText = string.Empty;
            LeopardReturn r;
            LeopardReturn ret = new LeopardReturn();

            // Builds a comma-separated list, so [5, 9, 12] becomes 5,9,12. Each element passes
            // through Convert.ToInt64, so only numbers reach the SQL, and a non-numeric element
            // throws before any delete runs.
            for (int i = 0; i < TreeItemIdList.Count; i++)
            {
                if (i != 0) TreeItemIdText += ",";

                TreeItemIdText += Convert.ToInt64(TreeItemIdList[i]).ToString();
            }

            // One statement removes every listed item of the current domain. IDs that are not in
            // the table match nothing. Being a single statement, it runs without a transaction.
            string sSqlText = "delete from LPD_TreeItem where DomainID={0:D} and TreeItemID in ({1:S})";
            sSqlText = string.Format(sSqlText, LeopardFactory.GetDomainID(), TreeItemIdText);
            r = DatabaseFactory.GetCurrent().ExecuteNonQuery(sSqlText);
            if (r.IsUnSuccess())
            {
                return ret.ReturnError(r, "删除树字典项失败");
            }

            return ret.ReturnSuccess();
        }
        #endregion
        #endregion

        #region 地区信息接口函数
        // 查询地区记录
        public LeopardReturn QueryAreaList(string AreaCode, string ParentCode, int AreaLevel)
        {
            if (LeopardConfigs.IsRemotingConnectMode == true)
            {
                LeopardRemotingRequest oRequest = new LeopardRemotingRequest(this);

                oRequest.AddNonRefRequestField("AreaCode", AreaCode);
                oRequest.AddNonRefRequestField("ParentCode", ParentCode);
                oRequest.AddNonRefRequestField("AreaLevel", AreaLevel);

                return oRequest.Call();
            }

            Hashtable oHashtable = new Hashtable();

            oHashtable["DomainID"] = LeopardFactory.GetDomainID();
            // AreaCode and ParentCode are exact matches, not LIKE patterns.
            oHashtable["AreaCode"] = AreaCode;
            oHashtable["ParentCode"] = ParentCode;
            oHashtable["AreaLevel"] = AreaLevel;

            string sSqlText;

            string sWhere = " DomainID=@DomainID";

            if (string.IsNullOrEmpty(AreaCode) == false) sWhere += " and AreaCode=@AreaCode";
            if (string.IsNullOrEmpty(ParentCode) == false) sWhere += " and ParentCode=@ParentCode";
            // An AreaLevel of 0 or below disables the level filter.
            if (AreaLevel > 0) sWhere += " and AreaLevel=@AreaLevel";

            // Sorted by level and then code, so higher levels come before the levels below them.
            // The full result is returned with no paging.
            sSqlText = "select * from LPD_AreaInfo where {0:S} order by AreaLevel,AreaCode";
            sSqlText = string.Format(sSqlText, sWhere);

            return DatabaseFactory.GetCurrent().GetDataTable(sSqlText, oHashtable);
        }
        #endregion

        #region 操作员管理
        #region 操作员记录维护
        // 保存操作员记录
        public LeopardReturn SaveOperator(int EditMode, LPD_Operator Operator)
        {
            if (LeopardConfigs.IsRemotingConnectMode == true)
            {
                LeopardRemotingRequest oRequest = new LeopardRemotingRequest(this);

                oRequest.AddNonRefRequestField("EditMode", EditMode);
                // Operator goes through AddRefRequestField, the variant also used for the Gateway
                // that MobileMessageQueryDefaultGateway fills in; most other entities here use
                // AddNonRefRequestField.
                oRequest.AddRefRequestField("Operator", Operator);

                return oRequest.Call();
            }

            if (EditMode == (int)EEditMode.Add)
            {
                // A new operator always starts with the MD5Util digest of a fixed initial
                // password, replacing any Password the caller set. ResetOperatorPassword writes
                // the same digest.
                Operator.Password = MD5Util.MD5Encrypt("123456");

                return Operator.Insert();
            }
            // Edits update by identity, that is by OperatorID, with the object as passed; no
            // password is set on this path.
            return Operator.UpdateByIdentity();
        }

        // 删除操作员记录
        public LeopardReturn DeleteOperator(int OperatorID)
        {
            if (LeopardConfigs.IsRemotingConnectMode == true)
            {
                LeopardRemotingRequest oRequest = new LeopardRemotingRequest(this);

                oRequest.AddNonRefRequestField("OperatorID", OperatorID);

                return oRequest.Call();
            }

            LeopardReturn r;
            LeopardReturn ret = new LeopardReturn();
            LPD_Operator Operator = new LPD_Operator();

            Operator.OperatorID = OperatorID;
            // The operator is loaded first so its OperatorNo can be checked. The operator numbered
            // admin is never deleted.
            r = Operator.SelectByIdentity();
            if (r.IsUnSuccess())
            {
                return ret.ReturnError(r, "查询操作员失败");
            }
            else if (Operator.OperatorNo == "admin")
            {
                return ret.ReturnError("管理员用户不能删除");
            }
            else
            {
                r = Operator.DeleteByIdentity();
                if (r.IsUnSuccess())
                {
                    // SetError carries the delete failure into ret, which is then returned as is.
                    ret.SetError(r);
                    return ret;
                }
            }

            return ret.ReturnSuccess();
        }

        // 重置操作员以及密码  OperatorID 与 OperatorNo 两者传递其中一个参数即可，如果传递 OperatorNo 时，操作员在针对公司编码进行查询
        public LeopardReturn ResetOperatorPassword(int OperatorID, string OperatorNo)
        {
            if (LeopardConfigs.IsRemotingConnectMode == true)
            {
                LeopardRemotingRequest oRequest = new LeopardRemotingRequest(this);

                oRequest.AddNonRefRequestField("OperatorID", OperatorID);
                oRequest.AddNonRefRequestField("OperatorNo", OperatorNo);

                return oRequest.Call();
            }

            LeopardReturn r;
            LeopardReturn ret = new LeopardReturn();
            LPD_Operator Operator = new LPD_Operator();

            // OperatorID takes priority when it is above 0; otherwise OperatorNo is used through
            // Select. With neither given, the call fails before any query runs.
            if (OperatorID > 0)
            {
                Operator.OperatorID = OperatorID;
                r = Operator.SelectByIdentity();
            }
            else if (string.IsNullOrEmpty(OperatorNo) == false)
            {
                Operator.OperatorNo = OperatorNo;
                r = Operator.Select();
            }
            else
            {
                return ret.ReturnError("请指定操作员条件");
            }
            // Either lookup path ends here, and any failed load is reported as operator not found.
            if (r.IsUnSuccess())
            {
                return ret.ReturnError(r, "操作员不存在");
            }

            // This is the digest of the same fixed initial password that SaveOperator gives new
            // operators.
            string NewPassword = MD5Util.MD5Encrypt("123456");
            // The placeholders are out of order on purpose: {2} is the password, while {0} and {1}
            // are the domain and OperatorID, matching the argument order on the next line. The
            // update targets the loaded OperatorID, so a lookup by OperatorNo still updates by ID.
            string sSqlText = "update LPD_Operator set Password='{2:S}' where DomainID={0:D} and OperatorID={1:D}";
            sSqlText = string.Format(sSqlText, LeopardFactory.GetDomainID(), Operator.OperatorID, NewPassword);
            r = DatabaseFactory.GetCurrent().ExecuteNonQuery(sSqlText);
            if (r.IsUnSuccess())
            {
                return ret.ReturnError(r, "更新操作员密码失败");
            }

            return ret.ReturnSuccess();
        }
        // 修改操作员密码  OperatorID 与 OperatorNo 两者传递其中一个参数即可，如果传递 OperatorNo 时，操作员在针对公司编码进行查询
        public LeopardReturn ChangeOperatorPassword(int OperatorID, string OperatorNo, string OldPassword, string NewPassword)
        {
            if (LeopardConfigs.IsRemotingConnectMode == true)
            {
                LeopardRemotingRequest oRequest = new LeopardRemotingRequest(this);

                oRequest.AddNonRefRequestField("OperatorID", OperatorID);
                oRequest.AddNonRefRequestField("OperatorNo", OperatorNo);
                oRequest.AddNonRefRequestField("OldPassword", OldPassword);
                oRequest.AddNonRefRequestField("NewPassword", NewPassword);

                return oRequest.Call();
            }

            LeopardReturn r;
            LeopardReturn ret = new LeopardReturn();

            // The plain texts are compared before any lookup, so an identical new password fails
            // even for an operator that does not exist.
            if (OldPassword == NewPassword)
            {
                return ret.ReturnError("新旧密码不能相同");
            }

            LPD_Operator Operator = new LPD_Operator();

            // Same selection rule as ResetOperatorPassword: OperatorID above 0 wins, then
            // OperatorNo, otherwise an error.
            if (OperatorID > 0)
            {
                Operator.OperatorID = OperatorID;
                r = Operator.SelectByIdentity();
            }
            else if (string.IsNullOrEmpty(OperatorNo) == false)
            {
                Operator.OperatorNo = OperatorNo;
                r = Operator.Select();

            }
            else
            {
                return ret.ReturnError("请指定操作员条件");
            }
            if (r.IsUnSuccess())
            {
                return ret.ReturnError(r, "操作员不存在");
            }

            // Stored passwords are MD5Util digests, so the old password is hashed before the
            // comparison. A mismatch stops before any update.
            string EnOldPassword = MD5Util.MD5Encrypt(OldPassword);
            if (Operator.Password != EnOldPassword)
            {
                return ret.ReturnError("原密码错误");
            }

            string EnNewPassword = MD5Util.MD5Encrypt(NewPassword);
            // Same placeholder order as in ResetOperatorPassword: {2} is the new digest.
            string sSqlText = "update LPD_Operator set Password='{2:S}' where DomainID={0:D} and OperatorID={1:D}";
            sSqlText = string.Format(sSqlText, LeopardFactory.GetDomainID(), Operator.OperatorID, EnNewPassword);
            r = DatabaseFactory.GetCurrent().ExecuteNonQuery(sSqlText);
            if (r.IsUnSuccess())
            {
                return ret.ReturnError(r, "更新操作员密码失败");
            }

            return ret.ReturnSuccess();
        }

        // 查询操作员记录数量
        public LeopardReturn QueryOperatorCount(string OperatorNo, string OperatorName)
        {
            if (LeopardConfigs.IsRemotingConnectMode == true)
            {
                LeopardRemotingRequest oRequest = new LeopardRemotingRequest(this);

                oRequest.AddNonRefRequestField("OperatorNo", OperatorNo);
                oRequest.AddNonRefRequestField("OperatorName", OperatorName);

                return oRequest.Call();
            }

            Hashtable oHashtable = new Hashtable();

            oHashtable["DomainID"] = LeopardFactory.GetDomainID();
            // Both filters are contains-matches wrapped in %, and each applies only when its input
            // is not empty.
            oHashtable["OperatorNo"] = "%" + OperatorNo + "%";
            oHashtable["OperatorName"] = "%" + OperatorName + "%";

            string sSqlText = string.Empty;

            // The SQL is built in one string ending with the domain condition, and optional
            // filters are appended after it.
            sSqlText = "select count(*) from LPD_Operator a where ";
            sSqlText += " a.DomainID=@DomainID";

            if (string.IsNullOrEmpty(OperatorNo) == false) sSqlText += " and a.OperatorNo like @OperatorNo";
            if (string.IsNullOrEmpty(OperatorName) == false) sSqlText += " and a.OperatorName like @OperatorName";

            // Same conditions as QueryOperatorList, so the count matches its pages.
            return DatabaseFactory.GetCurrent().ExecuteScalar(sSqlText, oHashtable);
        }

        // 查询操作员记录
        public LeopardReturn QueryOperatorList(string OperatorNo, string OperatorName, int StartIndex, int MaxCount)
        {
            if (LeopardConfigs.IsRemotingConnectMode == true)
            {
                LeopardRemotingRequest oRequest = new LeopardRemotingRequest(this);

                oRequest.AddNonRefRequestField("OperatorNo", OperatorNo);
                oRequest.AddNonRefRequestField("OperatorName", OperatorName);

                oRequest.AddNonRefRequestField("StartIndex", StartIndex);
                oRequest.AddNonRefRequestField("MaxCount", MaxCount);

                return oRequest.Call();
            }

            Hashtable oHashtable = new Hashtable();

            oHashtable["DomainID"] = LeopardFactory.GetDomainID();
            oHashtable["OperatorNo"] = "%" + OperatorNo + "%";
            oHashtable["OperatorName"] = "%" + OperatorName + "%";

            string sSqlText = string.Empty;

            // Left joins on DomainID plus each key add the role, warehouse and branch names.
            // Operators without a role, warehouse or branch still appear, with null names. There
            // is no ORDER BY, so page boundaries follow whatever row order the database returns.
            sSqlText = "select a.*,b.RoleName,c.WarehouseName,d.BranchName from LPD_Operator a " +
            " left join LPD_Role b on a.DomainID=b.DomainID and a.RoleCode=b.RoleCode " +
            " left join BSC_Warehouse c on a.DomainID=c.DomainID and a.WarehouseID=c.WarehouseID " +
            " left join BSC_Branch d on a.DomainID=d.DomainID and a.BranchID=d.BranchID " +
            " where ";
            sSqlText += " a.DomainID=@DomainID";

            if (string.IsNullOrEmpty(OperatorNo) == false) sSqlText += " and a.OperatorNo like @OperatorNo";
            if (string.IsNullOrEmpty(OperatorName) == false) sSqlText += " and a.OperatorName like @OperatorName";

            return DatabaseFactory.GetCurrent().GetDataTable(sSqlText, oHashtable, StartIndex, MaxCount);
        }
        #endregion
        #endregion

        #region 角色权限管理
        #region 角色权限维护

        // V6.1，修改时，一次性查询该角色的权限关系 2023-6-15
        // V6.1，支持远程客户端访问

        // 查询角色权限
        public LeopardReturn QueryRoleRights(string RoleCode)
        {
            if (LeopardConfigs.IsRemotingConnectMode == true)
            {
                LeopardRemotingRequest oRequest = new LeopardRemotingRequest(this);

                oRequest.AddNonRefRequestField("RoleCode", RoleCode);

                return oRequest.Call();
            }

            // Every right in LPD_Right is listed and left-joined to this role's rows in
            // LPD_RoleRight for the current domain. {0} is the null-replacement function name from
            // SqlKeyword.IsNull, so a right the role lacks gets a blank RoleCode instead of null,
            // while a granted right carries the role code. LPD_Right itself has no domain filter.
            string sSqlText = " select a.*,{0:S}(b.RoleCode,'') as RoleCode from LPD_Right a " +
                " left join (select * from LPD_RoleRight where DomainID={1:D} and RoleCode='{2:S}') b on a.RightCode=b.RightCode Order by OrderNo";
            sSqlText = string.Format(sSqlText, SqlKeyword.IsNull, LeopardFactory.GetDomainID(), EscapeSqlText(RoleCode));

            // Returned in OrderNo order, with no paging.
            return DatabaseFactory.GetCurrent().GetDataTable(sSqlText);
        }

        // V6.1，修改时，一次性保存该角色的权限关系 2023-6-15
        // V6.1，支持远程客户端访问

        // 更新该角色的权限记录
        public LeopardReturn UpdateRoleRights(string RoleCode, ArrayList RightCodeList)
        {
            if (LeopardConfigs.IsRemotingConnectMode == true)
            {
                LeopardRemotingRequest oRequest = new LeopardRemotingRequest(this);

                oRequest.AddNonRefRequestField("RoleCode", RoleCode);
                // The list of right codes is sent as one ArrayList field.
                oRequest.AddNonRefRequestField("RightCodeList", RightCodeList);
                return oRequest.Call();
            }

            string sSqlText;
            LeopardReturn r1, r2;
            LeopardReturn ret = new LeopardReturn();
            LPD_RoleRight oRight = new LPD_RoleRight();
            // This method does not attach the transaction to ret; it rolls back and commits
            // itself.
            TransactionWork oTransaction = DatabaseFactory.GetCurrent().GetTransactionWork();

            oTransaction.BeginTransition();

            // The whole set is replaced: every right of the role is deleted first, then one row is
            // inserted per listed code. An empty list leaves the role with no rights.
            sSqlText = string.Format("delete from LPD_RoleRight where DomainID={0:D} and RoleCode='{1:S}'", LeopardFactory.GetDomainID(), EscapeSqlText(RoleCode));
            r2 = oTransaction.ExecuteNonQuery(sSqlText);
            if (r2.IsUnSuccess())
            {
                oTransaction.Rollback();
                return ret.ReturnError("删除角色权限失败");
            }
            // One LPD_RoleRight object is reused and only RightCode changes each pass, so every
            // Insert writes the current code under the same RoleCode.
            oRight.RoleCode = RoleCode;
            // foreach casts each element to string, so a non-string element throws
            // InvalidCastException.
            foreach (string RightCode in RightCodeList)
            {
                oRight.RightCode = RightCode;

                r1 = oRight.Insert(oTransaction);
                if (r1.IsUnSuccess())
                {
                    // Rolling back here also undoes the earlier delete, so the role keeps its
                    // previous rights.
                    oTransaction.Rollback();
                    return ret.ReturnError("插入角色权限失败");
                }
            }
            // Commit runs only after every insert has succeeded.
            oTransaction.Commit();
            return ret.ReturnSuccess();
        }

        // 查询角色记录数量
        public LeopardReturn QueryRoleCount(string RoleName)
        {
            if (LeopardConfigs.IsRemotingConnectMode == true)
            {
                LeopardRemotingRequest oRequest = new LeopardRemotingRequest(this);

                oRequest.AddNonRefRequestField("RoleName", RoleName);

                return oRequest.Call();
            }

            Hashtable oHashtable = new Hashtable();
            oHashtable["DomainID"] = LeopardFactory.GetDomainID();
            // The name filter is a contains-match and is skipped when RoleName is empty.
            oHashtable["RoleName"] = "%" + RoleName + "%";

            string sSqlText = "select count(*) from LPD_Role where ";
            sSqlText += " DomainID=@DomainID";

            if (string.IsNullOrEmpty(RoleName) == false) sSqlText += " and RoleName like @RoleName";

            return DatabaseFactory.GetCurrent().ExecuteScalar(sSqlText, oHashtable);
        }

        // 查询角色记录
        public LeopardReturn QueryRoleList(string RoleName, int StartIndex, int MaxCount)
        {
            if (LeopardConfigs.IsRemotingConnectMode == true)
            {
                LeopardRemotingRequest oRequest = new LeopardRemotingRequest(this);

                oRequest.AddNonRefRequestField("RoleName", RoleName);

                oRequest.AddNonRefRequestField("StartIndex", StartIndex);
                oRequest.AddNonRefRequestField("MaxCount", MaxCount);

                return oRequest.Call();
            }

            Hashtable oHashtable = new Hashtable();
            oHashtable["DomainID"] = LeopardFactory.GetDomainID();
            oHashtable["RoleName"] = "%" + RoleName + "%";

            string sSqlText = "select * from LPD_Role where ";
            sSqlText += " DomainID=@DomainID";

            if (string.IsNullOrEmpty(RoleName) == false) sSqlText += " and RoleName like @RoleName";

            // No ORDER BY, so paging follows the database's row order; the total comes from
            // QueryRoleCount.
            return DatabaseFactory.GetCurrent().GetDataTable(sSqlText, oHashtable, StartIndex, MaxCount);
        }
        #endregion

        #region 角色记录维护
        // 保存角色记录
        public LeopardReturn SaveRole(int EditMode, LPD_Role Role)
        {
            if (LeopardConfigs.IsRemotingConnectMode == true)
            {
                LeopardRemotingRequest oRequest = new LeopardRemotingRequest(this);

                oRequest.AddNonRefRequestField("EditMode", EditMode);
                oRequest.AddNonRefRequestField("Role", Role);

                return oRequest.Call();
            }

            // Any EditMode other than Add updates the role.
            if (EditMode == (int)EEditMode.Add)
            {
                return Role.Insert();
            }
            return Role.Update();
        }

        // 删除角色记录
        public LeopardReturn DeleteRole(string RoleCode)
        {
            if (LeopardConfigs.IsRemotingConnectMode == true)
            {
                LeopardRemotingRequest oRequest = new LeopardRemotingRequest(this);

                oRequest.AddNonRefRequestField("RoleCode", RoleCode);

                return oRequest.Call();
            }

            string sSqlText;
            LeopardReturn R;
            LeopardReturn ret = new LeopardReturn();

            // The role coded admin can never be deleted.
            if (RoleCode == "admin")
            {
                return ret.ReturnError("管理员角色不能删除");
            }

            // The detector checks LPD_Operator.RoleCode for rows that point at this role. A failed
            // Run stops the delete before any transaction opens.
            ConjunctionDetector oConjunctionDetector = new ConjunctionDetector();
            oConjunctionDetector.AddSourceField("RoleCode", RoleCode);
            oConjunctionDetector.AddTargetItem("LPD_Operator", "RoleCode");
            R = oConjunctionDetector.Run();
            if (R.IsUnSuccess())
            {
                return ret.ReturnError(R, "检查数据关联性失败");
            }

            // The role's rights go first and then the role row, in one transaction that rolls back
            // explicitly on either failure and commits at the end.
            TransactionWork oTransactionWork = DatabaseFactory.GetCurrent().GetTransactionWork();
            oTransactionWork.BeginTransition();
            sSqlText = string.Format("delete from LPD_RoleRight where DomainID={0:D} and RoleCode='{1:S}'", LeopardFactory.GetDomainID(), EscapeSqlText(RoleCode));
            R = oTransactionWork.ExecuteNonQuery(sSqlText);
            if (R.IsUnSuccess())
            {
                oTransactionWork.Rollback();
                return ret.ReturnError(R, "删除角色权限记录失败");
            }
            sSqlText = string.Format("delete from LPD_Role where DomainID={0:D} and RoleCode='{1:S}'", LeopardFactory.GetDomainID(), EscapeSqlText(RoleCode));
            R = oTransactionWork.ExecuteNonQuery(sSqlText);
            if (R.IsUnSuccess())
            {
                oTransactionWork.Rollback();
                return ret.ReturnError(R, "删除角色记录失败");
            }
            oTransactionWork.Commit();
            return ret.ReturnSuccess();
        }
        #endregion
        #endregion

        #region V5.3. 凭证设置功能
        #region 自动凭证程序集管理

        // V5，查询自动凭证程序集列表 2013-10-14
        // V6.1,支持远程客户端调用 2023-6-15

        // 查询自动凭证程序集类
        public LeopardReturn QueryAssemblyClasses()
        {
            if (LeopardConfigs.IsRemotingConnectMode == true)
            {
                LeopardRemotingRequest oRequest = new LeopardRemotingRequest(this);

                return oRequest.Call();
            }

            string sSqlText = string.Empty;

            // No domain filter: every registered assembly class is returned with its namespace and
            // DLL name.
            sSqlText = "select AssemblyClassName,NameSpace,DllName from LPD_AssemblyClass";

            return DatabaseFactory.GetCurrent().GetDataTable(sSqlText);
        }
        #endregion

        #region 凭证编号设置管理

        // V5，新建修改的程序，与以前的完全不工作

        // V5.3,对抛出异常的语句直接调用数据库
        // V6.1,支持远程客户端调用 2023-6-15

        // 保存凭证编号记录
        public LeopardReturn SaveVoucherNumber(int EditMode, LPD_VoucherNumber VoucherNumber)
        {
            if (LeopardConfigs.IsRemotingConnectMode == true)
            {
                LeopardRemotingRequest oRequest = new LeopardRemotingRequest(this);
                oRequest.AddNonRefRequestField("EditMode", EditMode);
                // EditMode and the entity go out as two fields.
                oRequest.AddNonRefRequestField("VoucherNumber", VoucherNumber);
                return oRequest.Call();
            }

            // Same add-or-else rule as the other Save methods.
            if (EditMode == (int)EEditMode.Add)
            {
                return VoucherNumber.Insert();
            }
            else
            {
                return VoucherNumber.Update();
            }
        }

        // V5，新建修改的程序，与以前的完全不工作

        // V5.3,对抛出异常的语句直接调用数据库
        // V6.1,支持远程客户端调用 2023-6-15

        // 查询凭证编号记录数量
        public LeopardReturn QueryVoucherNumberCount(string VoucherNumberCode, string VoucherNumberName)
        {
            if (LeopardConfigs.IsRemotingConnectMode == true)
            {
                LeopardRemotingRequest oRequest = new LeopardRemotingRequest(this);
                oRequest.AddNonRefRequestField("VoucherNumberCode", VoucherNumberCode);
                oRequest.AddNonRefRequestField("VoucherNumberName", VoucherNumberName);
                return oRequest.Call();
            }

            Hashtable oHashtable = new Hashtable();

            oHashtable["DomainID"] = LeopardFactory.GetDomainID();
            // VoucherNumberCode is an exact match, while the name is a contains-match.
            oHashtable["VoucherNumberCode"] = VoucherNumberCode;
            oHashtable["VoucherNumberName"] = "%" + VoucherNumberName + "%";

            string sSqlText;
            string sWhere = "";

            // The SELECT text ends with where, and the assembled conditions are appended below.
            sSqlText = "select count(*) from LPD_VoucherNumber where ";
            sWhere = " DomainID=@DomainID";

            if (string.IsNullOrEmpty(VoucherNumberCode) == false) sWhere += " and VoucherNumberCode = @VoucherNumberCode";
            if (string.IsNullOrEmpty(VoucherNumberName) == false) sWhere += " and VoucherNumberName like @VoucherNumberName";

            sSqlText += sWhere;
            // Same conditions as QueryVoucherNumberList, so the count agrees with its pages.
            return DatabaseFactory.GetCurrent().ExecuteScalar(sSqlText, oHashtable);
        }

        // V5，新建修改的程序，与以前的完全不工作

        // V5.3,对抛出异常的语句直接调用数据库
        // V6.1,支持远程客户端调用 2023-6-15

        // 查询凭证编号记录
        public LeopardReturn QueryVoucherNumberList(string VoucherNumberCode, string VoucherNumberName, int StartIndex, int MaxCount)
        {
            if (LeopardConfigs.IsRemotingConnectMode == true)
            {
                LeopardRemotingRequest oRequest = new LeopardRemotingRequest(this);

                oRequest.AddNonRefRequestField("VoucherNumberCode", VoucherNumberCode);
                oRequest.AddNonRefRequestField("VoucherNumberName", VoucherNumberName);
                oRequest.AddNonRefRequestField("StartIndex", StartIndex);
                oRequest.AddNonRefRequestField("MaxCount", MaxCount);

                return oRequest.Call();
            }

            Hashtable oHashtable = new Hashtable();

            oHashtable["DomainID"] = LeopardFactory.GetDomainID();
            oHashtable["VoucherNumberCode"] = VoucherNumberCode;
            // Same parameter set and filters as QueryVoucherNumberCount.
            oHashtable["VoucherNumberName"] = "%" + VoucherNumberName + "%";

            string sSqlText;
            string sWhere = "";

            sSqlText = "select * from LPD_VoucherNumber where ";
            sWhere = " DomainID=@DomainID";

            if (string.IsNullOrEmpty(VoucherNumberCode) == false) sWhere += " and VoucherNumberCode = @VoucherNumberCode";
            if (string.IsNullOrEmpty(VoucherNumberName) == false) sWhere += " and VoucherNumberName like @VoucherNumberName";

            sSqlText += sWhere;

            // Paged with no ORDER BY, so page order follows the database's row order.
            return DatabaseFactory.GetCurrent().GetDataTable(sSqlText, oHashtable, StartIndex, MaxCount);
        }

        // V5，新建删除的程序，与以前的完全不工作

        // 删除凭证编号记录
        public LeopardReturn DeleteVoucherNumber(string VoucherNumberCode)
        {
            if (LeopardConfigs.IsRemotingConnectMode == true)
            {
                LeopardRemotingRequest oRequest = new LeopardRemotingRequest(this);

                oRequest.AddNonRefRequestField("VoucherNumberCode", VoucherNumberCode);

                return oRequest.Call();
            }

            string sSqlText;
            LeopardReturn r;
            LeopardReturn ret = new LeopardReturn();
            // The transaction is attached to ret, with no explicit Commit or Rollback, as in
            // DeleteDict.
            TransactionWork oTransactionWork = DatabaseFactory.GetCurrent().GetTransactionWork();

            ret.SetTransactionWork(oTransactionWork);

            // 开启事务
            oTransactionWork.BeginTransition();
            // The header and every item of this code are deleted in the same transaction, header
            // first. The code is escaped for its quoted literal.
            sSqlText = string.Format("delete from LPD_VoucherNumber where DomainID={0:D} and VoucherNumberCode='{1:S}'", LeopardFactory.GetDomainID(), EscapeSqlText(VoucherNumberCode));
            r = oTransactionWork.ExecuteNonQuery(sSqlText);
            if (r.IsUnSuccess())
            {
                // This message replaces the database error in r.
                return ret.ReturnError("删除凭证编号失败");
            }
            sSqlText = string.Format("delete from LPD_VoucherNumberItem where DomainID={0:D} and VoucherNumberCode='{1:S}'", LeopardFactory.GetDomainID(), EscapeSqlText(VoucherNumberCode));
            r = oTransactionWork.ExecuteNonQuery(sSqlText);
            if (r.IsUnSuccess())
            {
                return ret.ReturnError("删除凭证编号项失败");
            }
            return ret.ReturnSuccess();
        }
        #endregion

        #region 凭证编号项设置管理

        // V5，新建修改的程序，与以前的完全不工作

        // V5.3,对抛出异常的语句直接调用数据库
        // V6.1,支持远程客户端调用 2023-6-15

        // 保存凭证编号项记录
        public LeopardReturn SaveVoucherNumberItem(int EditMode, LPD_VoucherNumberItem VoucherNumberItem)
        {
            if (LeopardConfigs.IsRemotingConnectMode == true)
            {
                LeopardRemotingRequest oRequest = new LeopardRemotingRequest(this);
                oRequest.AddNonRefRequestField("EditMode", EditMode);
                oRequest.AddNonRefRequestField("VoucherNumberItem", VoucherNumberItem);
                return oRequest.Call();
            }

            // Any EditMode other than Add updates the item.
            if (EditMode == (int)EEditMode.Add)
            {
                return VoucherNumberItem.Insert();
            }
            else
            {
                return VoucherNumberItem.Update();
            }
        }

        // V5，新建删除的程序，与以前的完全不工作

        // V6.1,支持远程客户端调用 2023-6-15

        // 删除凭证编号项记录
        public LeopardReturn DeleteVoucherNumberItem(string VoucherNumberCode, string VoucherNumberItemCode)
        {
            if (LeopardConfigs.IsRemotingConnectMode == true)
            {
                LeopardRemotingRequest oRequest = new LeopardRemotingRequest(this);

                oRequest.AddNonRefRequestField("VoucherNumberCode", VoucherNumberCode);
                oRequest.AddNonRefRequestField("VoucherNumberItemCode", VoucherNumberItemCode);

                return oRequest.Call();
            }

            LPD_VoucherNumberItem VoucherNumberItem = new LPD_VoucherNumberItem();

            // The voucher number code and the item code together identify the row that Delete
            // removes.
            VoucherNumberItem.VoucherNumberCode = VoucherNumberCode;
            VoucherNumberItem.VoucherNumberItemCode = VoucherNumberItemCode;

            return VoucherNumberItem.Delete();
        }

        // V5，新建修改的程序，与以前的完全不工作

        // V5.3,对抛出异常的语句直接调用数据库
        // V6.1,支持远程客户端调用 2023-6-15

        // 查询凭证编号项记录数量
        public LeopardReturn QueryVoucherNumberItemCount(string VoucherNumberCode, string VoucherNumberItemName)
        {
            if (LeopardConfigs.IsRemotingConnectMode == true)
            {
                LeopardRemotingRequest oRequest = new LeopardRemotingRequest(this);

                oRequest.AddNonRefRequestField("VoucherNumberCode", VoucherNumberCode);
                oRequest.AddNonRefRequestField("VoucherNumberItemName", VoucherNumberItemName);

                return oRequest.Call();
            }

            Hashtable oHashtable = new Hashtable();

            oHashtable["DomainID"] = LeopardFactory.GetDomainID();
            // The voucher number code is exact and the item name is a contains-match, as in the
            // list query.
            oHashtable["VoucherNumberCode"] = VoucherNumberCode;
            oHashtable["VoucherNumberItemName"] = "%" + VoucherNumberItemName + "%";

            string sSqlText = string.Empty;
            string sWhere = string.Empty;

            sWhere = " a.DomainID=@DomainID";
            if (string.IsNullOrEmpty(VoucherNumberCode) == false) sWhere += " and a.VoucherNumberCode = @VoucherNumberCode";
            if (string.IsNullOrEmpty(VoucherNumberItemName) == false) sWhere += " and a.VoucherNumberItemName like @VoucherNumberItemName";

            // Same conditions as QueryVoucherNumberItemList.
            sSqlText = "select count(*) from LPD_VoucherNumberItem a where " + sWhere;

            return DatabaseFactory.GetCurrent().ExecuteScalar(sSqlText, oHashtable);
        }

        // V5，新建修改的程序，与以前的完全不工作

        // V5.3,对抛出异常的语句直接调用数据库
        // V6.1,支持远程客户端调用 2023-6-15

        // 查询凭证编号项记录
        public LeopardReturn QueryVoucherNumberItemList(string VoucherNumberCode, string VoucherNumberItemName, int StartIndex, int MaxCount)
        {
            if (LeopardConfigs.IsRemotingConnectMode == true)
            {
                LeopardRemotingRequest oRequest = new LeopardRemotingRequest(this);

                oRequest.AddNonRefRequestField("VoucherNumberCode", VoucherNumberCode);
                oRequest.AddNonRefRequestField("VoucherNumberItemName", VoucherNumberItemName);
                oRequest.AddNonRefRequestField("StartIndex", StartIndex);
                oRequest.AddNonRefRequestField("MaxCount", MaxCount);

                return oRequest.Call();
            }

            Hashtable oHashtable = new Hashtable();

            oHashtable["DomainID"] = LeopardFactory.GetDomainID();
            oHashtable["VoucherNumberCode"] = VoucherNumberCode;
            oHashtable["VoucherNumberItemName"] = "%" + VoucherNumberItemName + "%";

            string sSqlText = string.Empty;
            string sWhere = string.Empty;

            sWhere = " a.DomainID=@DomainID";
            if (string.IsNullOrEmpty(VoucherNumberCode) == false) sWhere += " and a.VoucherNumberCode = @VoucherNumberCode";
            if (string.IsNullOrEmpty(VoucherNumberItemName) == false) sWhere += " and a.VoucherNumberItemName like @VoucherNumberItemName";

            // Left joins add the voucher number's name and the linked sequence's name, both
            // matched within the same domain. Rows sort by VoucherNumberCode and then OrderNo.
            sSqlText = "select a.*,b.VoucherNumberName,c.SequenceName from LPD_VoucherNumberItem a " +
                            " left join LPD_VoucherNumber b on a.DomainID=b.DomainID and a.VoucherNumberCode=b.VoucherNumberCode " +
                            " left join LPD_Sequence c on a.DomainID=c.DomainID and a.SequenceCode=c.SequenceCode " +
                            " where " + sWhere + " order by VoucherNumberCode,OrderNo";

            return DatabaseFactory.GetCurrent().GetDataTable(sSqlText, oHashtable, StartIndex, MaxCount);
        }
        #endregion
        #endregion

        #region 自增序列管理

        // V5，查询自增序列列表 2013-10-14
        // V6.1,支持远程客户端调用 2023-6-15

        // 查询自动增长序列
        public LeopardReturn QuerySequences(string SequenceCode, string SequenceName)
        {
            if (LeopardConfigs.IsRemotingConnectMode == true)
            {
                LeopardRemotingRequest oRequest = new LeopardRemotingRequest(this);

                oRequest.AddNonRefRequestField("SequenceCode", SequenceCode);
                oRequest.AddNonRefRequestField("SequenceName", SequenceName);

                return oRequest.Call();
            }

            Hashtable oHashtable = new Hashtable();

            oHashtable["DomainID"] = LeopardFactory.GetDomainID();
            // Both code and name are contains-matches here, unlike voucher numbers, where the code
            // is exact.
            oHashtable["SequenceCode"] = "%" + SequenceCode +"%";
            oHashtable["SequenceName"] = "%" + SequenceName + "%";

            string sSqlText;
            string sWhere = "";

            sSqlText = "select * from LPD_Sequence where ";
            sWhere = " DomainID=@DomainID";

            if (string.IsNullOrEmpty(SequenceCode) == false) sWhere += " and SequenceCode like @SequenceCode";
            if (string.IsNullOrEmpty(SequenceName) == false) sWhere += " and SequenceName like @SequenceName";

            sSqlText += sWhere;

            // All matching sequences are returned, with no paging or ordering.
            return DatabaseFactory.GetCurrent().GetDataTable(sSqlText, oHashtable);
        }

        // V5，保存/修改自增序列记录 2013-10-14
        // V6.1,支持远程客户端调用 2023-6-15

        // 保存自动增量记录
        public LeopardReturn SaveSequence(int EditMode, LPD_Sequence Sequence)
        {
            if (LeopardConfigs.IsRemotingConnectMode == true)
            {
                LeopardRemotingRequest oRequest = new LeopardRemotingRequest(this);

                oRequest.AddNonRefRequestField("EditMode", EditMode);
                oRequest.AddNonRefRequestField("Sequence", Sequence);

                return oRequest.Call();
            }

            // Any EditMode other than Add updates the sequence.
            if (EditMode == (int)EEditMode.Add)
            {
                return Sequence.Insert();
            }
            else
            {
                return Sequence.Update();
            }
        }

        // V5，作废且删除的功能 2013-10-14
        // V6.1,支持远程客户端调用 2023-6-15

        // 删除自动增长序列
        public LeopardReturn DeleteSequence(string SequenceCode)
        {
            if (LeopardConfigs.IsRemotingConnectMode == true)
            {
                LeopardRemotingRequest oRequest = new LeopardRemotingRequest(this);

                oRequest.AddNonRefRequestField("SequenceCode", SequenceCode);

                return oRequest.Call();
            }

            LeopardReturn r;
            LeopardReturn ret = new LeopardReturn();
            ConjunctionDetector oConjunctionDetector = new ConjunctionDetector();

            // Looks for LPD_VoucherNumberItem rows whose SequenceCode uses this sequence. A failed
            // Run is returned with its own message before anything is deleted.
            oConjunctionDetector.AddSourceField("SequenceCode", SequenceCode);
            oConjunctionDetector.AddTargetItem("LPD_VoucherNumberItem", "SequenceCode");

            r = oConjunctionDetector.Run();
            if (r.IsUnSuccess())
            {
                return ret.ReturnError(r);
            }

            LPD_Sequence Sequence = new LPD_Sequence();
            Sequence.SequenceCode = SequenceCode;

            // Only SequenceCode is set, and Delete removes the matching row.
            r = Sequence.Delete();
            if (r.IsUnSuccess())
            {
                return ret.ReturnError(r, "删除自增序列失败");
            }
            return ret.ReturnSuccess();
        }
        #endregion

        #region 自增值序列相关
        // V5，批量修改自动增长序列当前值 2013-12-30

        // 批量修改自动增长序列当前值
        public LeopardReturn FixTableSequenceCurrentValue(int DomainID)
        {
            if (LeopardConfigs.IsRemotingConnectMode == true)
            {
                LeopardRemotingRequest oRequest = new LeopardRemotingRequest(this);
                // The explicit DomainID is sent, so the remote side receives the caller's choice,
                // including 0.
                oRequest.AddNonRefRequestField("DomainID", DomainID);
                return oRequest.Call();
            }

            string sSqlText;
            LeopardReturn r;
            LeopardReturn ret = new LeopardReturn();

            // V5.2. 传参数，适合于服务端在域DomainID下修复表对应的序列 2014-10-02
            if (DomainID == 0)
            {
                // 0 stands for the caller's current domain; any other value repairs the sequences
                // of that domain.
                DomainID = LeopardFactory.GetDomainID();
            }

            // Walks every table configuration in EntityConfigCache and skips tables that have no
            // identity field.
            foreach (TableConfig oConfig in EntityConfigCache.Current.TableConfigs)
            {
                if (oConfig.IdentityFieldConfig != null)
                {
                    // Reads the largest identity value; IsNull turns an empty table's null into 0.
                    // Domain-enabled tables are limited to the target domain, and the others are
                    // scanned whole.
                    sSqlText = string.Format("select {0:S}(max({2:S}),0) from {1:S}", SqlKeyword.IsNull, oConfig.TableName, oConfig.IdentityFieldConfig.FieldName);
                    if (oConfig.DomainEnabled == true)
                        sSqlText += string.Format(" where DomainID={0:D} ", DomainID);

                    r = DatabaseFactory.GetCurrent().ExecuteScalar(sSqlText);
                    if (r.IsUnSuccess())
                    {
                        string sErrorMsg = string.Format("查询表[{0:S}]的字段[{1:S}]的最大值失败", oConfig.TableName, oConfig.IdentityFieldConfig.FieldName);
                        return ret.ReturnError(sErrorMsg);
                    }
                    // The sequence is set one past the maximum, so a maximum of 41 gives
                    // CurrentValue 42, and an empty table gives 1.
                    int value = r.GetIntValue() + 1;

                    string SequenceCode;
                    // The configured SequenceCode is used when set; otherwise the identity field's
                    // name serves as the sequence code.
                    if (string.IsNullOrEmpty(oConfig.IdentityFieldConfig.SequenceCode) == false)
                    {
                        SequenceCode = oConfig.IdentityFieldConfig.SequenceCode;
                    }
                    else
                    {
                        SequenceCode = oConfig.IdentityFieldConfig.FieldName;
                    }

                    sSqlText = string.Format("update LPD_Sequence set CurrentValue={1:D} where SequenceCode='{0:S}'", EscapeSqlText(SequenceCode), value);
                    // Domain-enabled tables update the sequence row of the target domain, while
                    // other tables always update the row with DomainID 1.
                    if (oConfig.DomainEnabled == true)
                    {
                        sSqlText += string.Format(" and DomainID={0:D} ", DomainID);
                    }
                    else
                    {
                        sSqlText += " and DomainID=1 ";
                    }
                    // Each table's update runs on its own with no transaction, so a failure stops
                    // the loop but keeps the updates already made for earlier tables. RowCount is
                    // not checked, so a missing sequence row is not reported.
                    r = DatabaseFactory.GetCurrent().ExecuteNonQuery(sSqlText);
                    if (r.IsUnSuccess())
                    {
                        string sErrorMsg = string.Format("更新自增序列[{0:S}]的当前值[{1:D}]失败", SequenceCode, value);
                        return ret.ReturnError(r, sErrorMsg);
                    }
                }
            }

            return ret.ReturnSuccess();
        }

        // V5，取得指定自增序列的当前值

        // V5.3,对抛出异常的代码直接返回

        // 取得指定自增序列的当前值
        public LeopardReturn PickCurrentValue(TransactionWork transactionWork, string SequenceCode)
        {
            if (LeopardConfigs.IsRemotingConnectMode == true)
            {
                LeopardRemotingRequest oRequest = new LeopardRemotingRequest(this);
                // Only SequenceCode is sent; the transactionWork argument does not travel in
                // remoting mode.
                oRequest.AddNonRefRequestField("SequenceCode", SequenceCode);
                return oRequest.Call();
            }

            LeopardReturn ret = new LeopardReturn();

            // Delegates to the sequence cache and passes the caller's transaction along. A
            // negative result is treated as failure, while 0 and above count as success.
            ret.ReturnValue = LeopardFactory.GetSequenceCache().PickCurrentValue(transactionWork, SequenceCode);
            if (ret.GetIntValue() < 0)
                return ret.ReturnError(string.Format("取自增序列[{0:S}]的值失败", SequenceCode));

            return ret.ReturnSuccess();
        }

        // V5，取得指定自增序列的当前值

        // V5.3,对抛出异常的代码直接返回
        // V6.1,支持远程客户端调用 2023-6-15

        // 取得指定自增序列的当前值
        public LeopardReturn GetCurrentValue(string SequenceCode)
        {
            if (LeopardConfigs.IsRemotingConnectMode == true)
            {
                LeopardRemotingRequest oRequest = new LeopardRemotingRequest(this);
                oRequest.AddNonRefRequestField("SequenceCode", SequenceCode);
                return oRequest.Call();
            }

            LeopardReturn ret = new LeopardReturn();

            // No sign check here, unlike PickCurrentValue; whatever the cache returns is passed
            // on.
            ret.ReturnValue = LeopardFactory.GetSequenceCache().GetCurrentValue(SequenceCode);

            return ret.ReturnSuccess();
        }
        #endregion

        #region 汉字关键词拼音缩写取得及处理

        // V5.0 
        // V5.2 从数据库读取词组 2014-07-10

        // V6.1,支持远程客户端调用 2023-6-15


        // 查询词库
        public LeopardReturn QueryWordKeyes()
        {
            if (LeopardConfigs.IsRemotingConnectMode == true)
            {
                LeopardRemotingRequest oRequest = new LeopardRemotingRequest(this);

                return oRequest.Call();
            }

            // No domain filter: the whole word list is returned, each word with its head letters
            // and transliteration.
            string sSqlText = "select Word,HeadLetter,Transliterate from LPD_WordKey";

            return DatabaseFactory.GetCurrent().GetDataTable(sSqlText);
        }
        #endregion

        #region 表达力引擎授权管理

        // V5.2 查询授权文件 2014-10-09
        // V6.1,支持远程客户端调用 2023-6-15

        // 查询授权文件
        public LeopardReturn QueryLicense()
        {
            if (LeopardConfigs.IsRemotingConnectMode == true)
            {
                LeopardRemotingRequest oRequest = new LeopardRemotingRequest(this);

                return oRequest.Call();
            }

            Hashtable oHashtable = new Hashtable();
            oHashtable["DomainID"] = LeopardFactory.GetDomainID();

            // Only the domain condition applies, so every licence row of the current domain comes
            // back.
            string sSqlText = "select * from LPD_License where ";

            sSqlText += " DomainID=@DomainID";

            return DatabaseFactory.GetCurrent().GetDataTable(sSqlText, oHashtable);
        }


        // V5.2 保存授权文件 2014-10-09
        // V6.1,支持远程客户端调用 2023-6-15

        // 保存授权文件
        public LeopardReturn SaveLicense(LPD_License License)
        {
            if (LeopardConfigs.IsRemotingConnectMode == true)
            {
                LeopardRemotingRequest oRequest = new LeopardRemotingRequest(this);

                oRequest.AddNonRefRequestField("License", License);

                return oRequest.Call();
            }

            // Only Update is called; there is no insert path here.
            return License.Update();
        }
        #endregion

        #region 操作日志
        // V5.3 保存操作日志  2015-07-15
        // V6.1,支持远程客户端调用 2023-6-15

        // 保存操作日志
        public LeopardReturn SaveOperationLog(LPD_OperationLog OperationLog)
        {
            if (LeopardConfigs.IsRemotingConnectMode == true)
            {
                LeopardRemotingRequest oRequest = new LeopardRemotingRequest(this);

                oRequest.AddNonRefRequestField("OperationLog", OperationLog);

                return oRequest.Call();
            }

            // The local clock of the machine running this branch overrides any LogDateTime set by
            // the caller.
            OperationLog.LogDateTime = DateTime.Now;


            return OperationLog.Insert();
        }

        // 删除操作日志记录  2015-07-15
        // V6.1,支持远程客户端调用 2023-6-15

        // 删除操作日志记录
        public LeopardReturn DeleteOperationLog(string OperationCode, int OperatorID, string FromDate, string ToDate)
        {
            if (LeopardConfigs.IsRemotingConnectMode == true)
            {
                LeopardRemotingRequest oRequest = new LeopardRemotingRequest(this);

                oRequest.AddNonRefRequestField("OperationCode", OperationCode);
                oRequest.AddNonRefRequestField("OperatorID", OperatorID);
                oRequest.AddNonRefRequestField("FromDate", FromDate);
                oRequest.AddNonRefRequestField("ToDate", ToDate);

                return oRequest.Call();
            }

            LeopardReturn r;
            LeopardReturn ret = new LeopardReturn();

            Hashtable oHashtable = new Hashtable();

            oHashtable["DomainID"] = LeopardFactory.GetDomainID();
            oHashtable["OperationCode"] = OperationCode;
            oHashtable["OperatorID"] = OperatorID;
            // Both dates are converted even when empty, though the conditions below use them only
            // when given. ToDate moves forward one day, so for a ToDate naming day D the bound
            // becomes midnight at the start of day D+1, and entries from any time on day D pass
            // the <= test.
            oHashtable["FromDate"] = DateTimeUtil.ConvertStringToDateTime(FromDate);
            oHashtable["ToDate"] = DateTimeUtil.ConvertStringToDateTime(ToDate).AddDays(1);

            string sSqlText = string.Empty;
            string sWhere = string.Empty;

            // DomainID always applies, so with every other filter empty the call deletes all log
            // entries of the current domain.
            sWhere = " DomainID=@DomainID";
            if (string.IsNullOrEmpty(FromDate) == false) sWhere += " and LogDateTime >= @FromDate";
            if (string.IsNullOrEmpty(ToDate) == false) sWhere += " and LogDateTime <= @ToDate";

            if (string.IsNullOrEmpty(OperationCode) == false) sWhere += " and OperationCode = @OperationCode";
            // An OperatorID of 0 means any operator.
            if (OperatorID != 0) sWhere += " and OperatorID = @OperatorID";

            sSqlText = "delete from LPD_OperationLog where {0:S}";
            sSqlText = string.Format(sSqlText, sWhere);
            // One parameterised delete with no transaction.
            r = DatabaseFactory.GetCurrent().ExecuteNonQuery(sSqlText, oHashtable);
            if (r.IsUnSuccess())
            {
                return ret.ReturnError(r, "删除操作日志失败");
            }

            return ret.ReturnSuccess();
        }
        // 查询操作日志记录数量  2015-07-15
        // V6.1,支持远程客户端调用 2023-6-15

        // 查询操作日志记录数量
        public LeopardReturn QueryOperationLogCount(string OperationCode, int OperatorID, string FromDate, string ToDate)
        {
            if (LeopardConfigs.IsRemotingConnectMode == true)
            {
                LeopardRemotingRequest oRequest = new LeopardRemotingRequest(this);

                oRequest.AddNonRefRequestField("OperationCode", OperationCode);
                oRequest.AddNonRefRequestField("OperatorID", OperatorID);
                oRequest.AddNonRefRequestField("FromDate", FromDate);
                oRequest.AddNonRefRequestField("ToDate", ToDate);

                return oRequest.Call();
            }

            Hashtable oHashtable = new Hashtable();

            oHashtable["DomainID"] = LeopardFactory.GetDomainID();
            oHashtable["OperationCode"] = OperationCode;
            oHashtable["OperatorID"] = OperatorID;
            oHashtable["FromDate"] = DateTimeUtil.ConvertStringToDateTime(FromDate);
            // Same one-day extension of ToDate as in DeleteOperationLog.
            oHashtable["ToDate"] = DateTimeUtil.ConvertStringToDateTime(ToDate).AddDays(1);

            string sSqlText;
            string sWhere = string.Empty;

             // The alias a appears only on DomainID; the other columns need none, because this
             // count joins no table.
             sWhere = " a.DomainID=@DomainID";
            if (string.IsNullOrEmpty(FromDate) == false) sWhere += " and LogDateTime >= @FromDate";
            if (string.IsNullOrEmpty(ToDate) == false) sWhere += " and LogDateTime <= @ToDate";

            if (string.IsNullOrEmpty(OperationCode) == false) sWhere += " and OperationCode = @OperationCode";
            if (OperatorID != 0) sWhere += " and OperatorID = @OperatorID";

            sSqlText = "select count(*) from LPD_OperationLog a where {0:S}";
            sSqlText = string.Format(sSqlText, sWhere);

            // Same filters as QueryOperationLogList, so the count matches its pages.
            return DatabaseFactory.GetCurrent().ExecuteScalar(sSqlText, oHashtable);
        }

        // 查询操作日志记录  2015-07-15
        // V6.1,支持远程客户端调用 2023-6-15

        // 查询操作日志记录
        public LeopardReturn QueryOperationLogList(string OperationCode, int OperatorID, string FromDate, string ToDate, int StartIndex, int MaxCount)
        {
            if (LeopardConfigs.IsRemotingConnectMode == true)
            {
                LeopardRemotingRequest oRequest = new LeopardRemotingRequest(this);

                oRequest.AddNonRefRequestField("OperationCode", OperationCode);
                oRequest.AddNonRefRequestField("OperatorID", OperatorID);
                oRequest.AddNonRefRequestField("FromDate", FromDate);
                oRequest.AddNonRefRequestField("ToDate", ToDate);
                oRequest.AddNonRefRequestField("StartIndex", StartIndex);
                oRequest.AddNonRefRequestField("MaxCount", MaxCount);

                return oRequest.Call();
            }

            Hashtable oHashtable = new Hashtable();

            oHashtable["DomainID"] = LeopardFactory.GetDomainID();
            oHashtable["OperationCode"] = OperationCode;
            oHashtable["OperatorID"] = OperatorID;
            oHashtable["FromDate"] = DateTimeUtil.ConvertStringToDateTime(FromDate);
            // Same date conversion and one-day extension as the count query.
            oHashtable["ToDate"] = DateTimeUtil.ConvertStringToDateTime(ToDate).AddDays(1);

            string sSqlText = string.Empty;
            string sWhere = string.Empty;

            sWhere = " a.DomainID=@DomainID";
            if (string.IsNullOrEmpty(FromDate) == false) sWhere += " and LogDateTime >= @FromDate";
            if (string.IsNullOrEmpty(ToDate) == false) sWhere += " and LogDateTime <= @ToDate";

            if (string.IsNullOrEmpty(OperationCode) == false) sWhere += " and OperationCode = @OperationCode";
            // OperatorID is qualified with a because the joined LPD_Operator also has that column.
            if (OperatorID != 0) sWhere += " and a.OperatorID = @OperatorID";

            // The left join adds the operator's name, and entries whose operator row is gone keep
            // a null name. Newest entries come first.
            sSqlText = "select a.*,b.OperatorName from LPD_OperationLog a" +
                " left join LPD_Operator b on a.DomainID=b.DomainID and a.OperatorID=b.OperatorID" +
                " where {0:S} order by a.LogDateTime desc";
            sSqlText = string.Format(sSqlText, sWhere);

            return DatabaseFactory.GetCurrent().GetDataTable(sSqlText, oHashtable, StartIndex, MaxCount);
        }
        #endregion

        #region 短信发送  2017-09-07   V6.1,支持远程客户端调用 2023-6-15

        // 登陆短信账户
        public LeopardReturn MobileMessageLoginAccount(string GatewayCode, string AccountName, string Password)
        {
            if (LeopardConfigs.IsRemotingConnectMode == true)
            {
                LeopardRemotingRequest oRequest = new LeopardRemotingRequest(this);

                oRequest.AddNonRefRequestField("GatewayCode", GatewayCode);
                oRequest.AddNonRefRequestField("AccountName", AccountName);
                oRequest.AddNonRefRequestField("Password", Password);

                return oRequest.Call();
            }

            LeopardReturn r;
            LeopardReturn ret = new LeopardReturn();
            // The gateway row is loaded only for its GatewayAddress; the account name and password
            // come from the arguments.
            LPD_MobileMessageGateway Gateway = new LPD_MobileMessageGateway();

            Gateway.GatewayCode = GatewayCode;
            r = Gateway.Select();
            if (r.IsUnSuccess())
            {
                return ret.ReturnError(r, "查询短信发送网关记录失败");
            }

            Hashtable oBillingInfo = new Hashtable();

            // Sent as form fields: TransCode names the gateway transaction, and acc and pwd carry
            // the credentials, posted as UTF-8.
            oBillingInfo["TransCode"] = "AccountLogin";
            oBillingInfo["acc"] = AccountName;
            oBillingInfo["pwd"] = Password;

            string ResponseText = string.Empty;
            r = HttpUtil.PostHttpRequest(Gateway.GatewayAddress, oBillingInfo, string.Empty, Encoding.UTF8, null, out ResponseText);
            if (r.IsUnSuccess())
            {
                return ret.ReturnError(r, "发送短信网关失败");
            }

            // The reply text is parsed as a LeopardReturn XML document. A parse failure and a
            // failure reported inside the reply get different messages.
            LeopardReturn RTS = new LeopardReturn();
            r = RTS.ImportXml(ResponseText);
            if (r.IsUnSuccess())
            {
                return ret.ReturnError(r, "读取响应包失败");
            }
            if (RTS.IsUnSuccess())
            {
                return ret.ReturnError(RTS, "短信网关返回失败");
            }

            // On success the values from the gateway's reply are copied into the result for the
            // caller.
            ret.CopyValues(RTS);

            return ret.ReturnSuccess();
        }

        // 变更短信账户密码
        public LeopardReturn MobileMessageChangeAccountPassword(string GatewayCode, string AccountName, string OldPassword, string NewPassword)
        {
            if (LeopardConfigs.IsRemotingConnectMode == true)
            {
                LeopardRemotingRequest oRequest = new LeopardRemotingRequest(this);

                oRequest.AddNonRefRequestField("GatewayCode", GatewayCode);
                oRequest.AddNonRefRequestField("AccountName", AccountName);
                oRequest.AddNonRefRequestField("OldPassword", OldPassword);
                oRequest.AddNonRefRequestField("NewPassword", NewPassword);

                return oRequest.Call();
            }

            LeopardReturn r;
            LeopardReturn ret = new LeopardReturn();
            LPD_MobileMessageGateway Gateway = new LPD_MobileMessageGateway();

            Gateway.GatewayCode = GatewayCode;
            r = Gateway.Select();
            if (r.IsUnSuccess())
            {
                return ret.ReturnError(r, "查询短信发送网关记录失败");
            }

            Hashtable oBillingInfo = new Hashtable();

            // The old and new passwords go in the oldpwd and newpwd fields.
            oBillingInfo["TransCode"] = "ChangeAccountPassword";
            oBillingInfo["acc"] = AccountName;
            oBillingInfo["oldpwd"] = OldPassword;
            oBillingInfo["newpwd"] = NewPassword;

            string ResponseText = string.Empty;
            r = HttpUtil.PostHttpRequest(Gateway.GatewayAddress, oBillingInfo, string.Empty, Encoding.UTF8, null, out ResponseText);
            if (r.IsUnSuccess())
            {
                return ret.ReturnError(r, "发送短信网关失败");
            }

            LeopardReturn RTS = new LeopardReturn();
            r = RTS.ImportXml(ResponseText);
            if (r.IsUnSuccess())
            {
                return ret.ReturnError(r, "读取响应包失败");
            }
            if (RTS.IsUnSuccess())
            {
                return ret.ReturnError(RTS, "短信网关返回失败");
            }

            // Only success or failure is reported; nothing from the reply is copied.
            return ret.ReturnSuccess();
        }

        // 查询短信账户余额
        public LeopardReturn MobileMessageQueryAccountBalance(string GatewayCode, string AccountName, string Password)
        {
            if (LeopardConfigs.IsRemotingConnectMode == true)
            {
                LeopardRemotingRequest oRequest = new LeopardRemotingRequest(this);

                oRequest.AddNonRefRequestField("GatewayCode", GatewayCode);
                oRequest.AddNonRefRequestField("AccountName", AccountName);
                oRequest.AddNonRefRequestField("Password", Password);

                return oRequest.Call();
            }

            LeopardReturn r;
            LeopardReturn ret = new LeopardReturn();
            LPD_MobileMessageGateway Gateway = new LPD_MobileMessageGateway();

            Gateway.GatewayCode = GatewayCode;
            r = Gateway.Select();
            if (r.IsUnSuccess())
            {
                return ret.ReturnError(r, "查询短信发送网关记录失败");
            }

            Hashtable oBillingInfo = new Hashtable();

            // Same request shape as the login call, with a different TransCode.
            oBillingInfo["TransCode"] = "QueryAccountBalance";
            oBillingInfo["acc"] = AccountName;
            oBillingInfo["pwd"] = Password;

            string ResponseText = string.Empty;
            r = HttpUtil.PostHttpRequest(Gateway.GatewayAddress, oBillingInfo, string.Empty, Encoding.UTF8, null, out ResponseText);
            if (r.IsUnSuccess())
            {
                return ret.ReturnError(r, "发送短信网关失败");
            }

            LeopardReturn RTS = new LeopardReturn();
            r = RTS.ImportXml(ResponseText);
            if (r.IsUnSuccess())
            {
                return ret.ReturnError(r, "读取响应包失败");
            }
            if (RTS.IsUnSuccess())
            {
                return ret.ReturnError(RTS, "短信网关返回失败");
            }

            // The reply's values are copied into the result, as in MobileMessageLoginAccount.
            ret.CopyValues(RTS);

            return ret.ReturnSuccess();
        }

        // 发送短信
        public LeopardReturn SendMobileMessage(LPD_MobileMessageSendRequest SendRequest)
        {
            if (LeopardConfigs.IsRemotingConnectMode == true)
            {
                LeopardRemotingRequest oRequest = new LeopardRemotingRequest(this);

                oRequest.AddNonRefRequestField("SendRequest", SendRequest);
                return oRequest.Call();
            }

            LeopardReturn r;
            LeopardReturn ret = new LeopardReturn();
            LPD_MobileMessageGateway Gateway = new LPD_MobileMessageGateway();

            // The gateway must exist before anything is stored.
            Gateway.GatewayCode = SendRequest.GatewayCode;
            r = Gateway.Select();
            if (r.IsUnSuccess())
            {
                return ret.ReturnError(r, "查询短信发送网关记录失败");
            }

            // The request row is stored before sending, so it exists whatever happens at the
            // gateway; the later Update writes the outcome onto the same row.
            r = SendRequest.Insert();
            if (r.IsUnSuccess())
            {
                return ret.ReturnError(r, "插入短信发送请求记录失败");
            }

            // Status is set to 4 before the post and becomes 1 only after a reply that parses and
            // reports success. Each failure leaves it at 4 and fills ErrorInfo instead.
            SendRequest.Status = 4;
            // The content is URL-encoded as UTF-8 before it goes into its form field.
            string MailContent = System.Web.HttpUtility.UrlEncode(SendRequest.MobileMessageContent, Encoding.UTF8);

            Hashtable oBillingInfo = new Hashtable();

            oBillingInfo["TransCode"] = "SendMessage";
            oBillingInfo["MobileMessageID"] = SendRequest.MobileMessageNo;
            // The gateway account's name and password come from the stored gateway row, not from
            // the request.
            oBillingInfo["AccountNo"] = Gateway.AccountName;
            oBillingInfo["AccountPassword"] = Gateway.AccountPassword;
            oBillingInfo["MobilePhoneList"] = SendRequest.MobilePhoneList;
            oBillingInfo["MobileMessageContent"] = MailContent;

            string ResponseText = string.Empty;
            r = HttpUtil.PostHttpRequest(Gateway.GatewayAddress, oBillingInfo, string.Empty, Encoding.UTF8, null, out ResponseText);
            // Failures here do not return early, so the Update below always runs.
            if (r.IsUnSuccess())
            {
                SendRequest.ErrorInfo = "发送短信网关失败";
            }
            else
            {
                LeopardReturn RTS = new LeopardReturn();
                r = RTS.ImportXml(ResponseText);
                if (r.IsUnSuccess())
                {
                    SendRequest.ErrorInfo = "读取响应包失败";
                }
                else
                {
                    if (RTS.IsUnSuccess())
                    {
                        SendRequest.ErrorInfo = "短信网关返回失败";
                    }
                    else
                    {
                        SendRequest.Status = 1;
                    }
                }
            }
            // A failed status update is only logged, and the outcome still follows Status.
            r = SendRequest.Update();
            if (r.IsUnSuccess())
            {
                LeopardLog.Error("更新成功发送短信状态失败");
            }

            // Any Status other than 1 counts as failure. The caller gets a generic error, while
            // ErrorInfo on the stored row records which step failed.
            if (SendRequest.Status != 1)
            {
                return ret.ReturnError("发送短信网关失败");
            }

            return ret.ReturnSuccess();
        }

        // 查询短信发送请求记录表
        public LeopardReturn QueryMobileMessageSendRequestList(string GatewayCode, string MobilePhone, string MobileMessageContent, string FromDate, string ToDate, int StartIndex, int MaxCount)
        {
            if (LeopardConfigs.IsRemotingConnectMode == true)
            {
                LeopardRemotingRequest oRequest = new LeopardRemotingRequest(this);

                oRequest.AddNonRefRequestField("GatewayCode", GatewayCode);
                oRequest.AddNonRefRequestField("MobilePhone", MobilePhone);
                oRequest.AddNonRefRequestField("MobileMessageContent", MobileMessageContent);
                oRequest.AddNonRefRequestField("FromDate", FromDate);
                oRequest.AddNonRefRequestField("ToDate", ToDate);
                oRequest.AddNonRefRequestField("StartIndex", StartIndex);
                oRequest.AddNonRefRequestField("MaxCount", MaxCount);

                return oRequest.Call();
            }
            LeopardReturn r = new LeopardReturn();

            Hashtable oHashtable = new Hashtable();
            oHashtable["DomainID"] = LeopardFactory.GetDomainID();
            oHashtable["GatewayCode"] = GatewayCode;
            // The phone filter is a LIKE on MobilePhoneList, so a number matches any request whose
            // list contains it, including as part of a longer number.
            oHashtable["MobilePhone"] = "%" + MobilePhone + "%";
            oHashtable["MobileMessageContent"] = "%" + MobileMessageContent + "%";
            oHashtable["FromDate"] = DateTimeUtil.ConvertStringToDateTime(FromDate);
            // Same one-day extension on ToDate as the operation log queries, applied here to
            // SendTime.
            oHashtable["ToDate"] = DateTimeUtil.ConvertStringToDateTime(ToDate).AddDays(1);

            string sSqlText;
            string sWhere = " a.DomainID=@DomainID";

            if (string.IsNullOrEmpty(GatewayCode) == false) sWhere += " and a.GatewayCode=@GatewayCode";
            if (string.IsNullOrEmpty(MobilePhone) == false) sWhere += " and a.MobilePhoneList like @MobilePhone";
            if (string.IsNullOrEmpty(MobileMessageContent) == false) sWhere += " and a.MobileMessageContent like @MobileMessageContent";
            if (string.IsNullOrEmpty(FromDate) == false) sWhere += " and a.SendTime>=@FromDate";
            if (string.IsNullOrEmpty(ToDate) == false) sWhere += " and a.SendTime<=@ToDate";

            // The left join adds the gateway's name. There is no ORDER BY, so paging follows the
            // database's row order.
            sSqlText = "select a.*,b.GatewayName from LPD_MobileMessageSendRequest a" +
                                    " left join LPD_MobileMessageGateway b on a.DomainID=b.DomainID and a.GatewayCode=b.GatewayCode" +
                                    " where {0:S}";
            sSqlText = string.Format(sSqlText, sWhere);

            return DatabaseFactory.GetCurrent().GetDataTable(sSqlText, oHashtable, StartIndex, MaxCount);
        }

        // 保存短信发送网关
        public LeopardReturn MobileMessageSaveGateway(LPD_MobileMessageGateway Gateway)
        {
            if (LeopardConfigs.IsRemotingConnectMode == true)
            {
                LeopardRemotingRequest oRequest = new LeopardRemotingRequest(this);
                oRequest.AddNonRefRequestField("Gateway", Gateway);
                return oRequest.Call();
            }

            // Exist decides the branch: a matching row is updated, otherwise a new one is
            // inserted, so one method serves both add and edit without an EditMode.
            if  (Gateway.Exist() == true)
            {
                return Gateway.Update();
            }

            return Gateway.Insert();
        }

        // 删除短信发送网关 
        public LeopardReturn MobileMessageDeleteGateway(string GatewayCode)
        {
            if (LeopardConfigs.IsRemotingConnectMode == true)
            {
                LeopardRemotingRequest oRequest = new LeopardRemotingRequest(this);

                oRequest.AddNonRefRequestField("GatewayCode", GatewayCode);

                return oRequest.Call();
            }

            LPD_MobileMessageGateway Gateway = new LPD_MobileMessageGateway();

            // Only GatewayCode is set, and Delete removes the matching row.
            Gateway.GatewayCode = GatewayCode;

            return Gateway.Delete();
        }

        // 设定短信发送网关
        public LeopardReturn MobileMessageSetDefaultGateway(string GatewayCode)
        {
            if (LeopardConfigs.IsRemotingConnectMode == true)
            {
                LeopardRemotingRequest oRequest = new LeopardRemotingRequest(this);

                oRequest.AddNonRefRequestField("GatewayCode", GatewayCode);

                return oRequest.Call();
            }

            string sSqlText;
            LeopardReturn R;
            LeopardReturn ret = new LeopardReturn();
            TransactionWork oTransactionWork = DatabaseFactory.GetCurrent().GetTransactionWork();

            // The transaction is attached to ret, with no explicit Commit or Rollback, as in
            // DeleteDict.
            ret.SetTransactionWork(oTransactionWork);
            oTransactionWork.BeginTransition();

            // First clears DefaultFlag on every gateway of the domain that had it set, then sets
            // it on the requested one, both in the same transaction. When both succeed, at most
            // one default remains.
            sSqlText = "update LPD_MobileMessageGateway set DefaultFlag={1:D} where DomainID={0:D} and DefaultFlag={2:D}";
            sSqlText = string.Format(sSqlText, LeopardFactory.GetDomainID(), 0, 1);
            R = oTransactionWork.ExecuteNonQuery(sSqlText);
            if (R.IsUnSuccess())
                return ret.ReturnError(R, "更新短信网关默认标志失败");

            sSqlText = "update LPD_MobileMessageGateway set DefaultFlag={1:D} where DomainID={0:D} and GatewayCode='{2:S}'";
            sSqlText = string.Format(sSqlText, LeopardFactory.GetDomainID(), 1, EscapeSqlText(GatewayCode));
            R = oTransactionWork.ExecuteNonQuery(sSqlText);
            if (R.IsUnSuccess())
                return ret.ReturnError(R, "更新短信网关默认标志失败");

            // A RowCount of 1 confirms that the code matched exactly one gateway. An unknown code
            // fails here after the clearing update has already run in the same transaction.
            if (R.RowCount != 1)
                return ret.ReturnError("更新短信网关默认标志失败");

            return ret.ReturnSuccess();
        }

        // 查询短信发送网关
        public LeopardReturn MobileMessageQueryDefaultGateway(LPD_MobileMessageGateway Gateway)
        {
            if (LeopardConfigs.IsRemotingConnectMode == true)
            {
                LeopardRemotingRequest oRequest = new LeopardRemotingRequest(this);

                // Gateway is sent as a reference field because it is the method's output.
                oRequest.AddRefRequestField("Gateway", Gateway);

                return oRequest.Call();
            }

            LeopardReturn ret = new LeopardReturn();
            EntityQueryer oQueryer = new EntityQueryer("LPD_MobileMessageGateway");

            // Looks up gateways with DefaultFlag 1 through EntityQueryer.
            oQueryer.AddFilter("DefaultFlag", 1);
            LeopardReturn R = oQueryer.Query();
            if (R.IsUnSuccess())
            {
                return ret.ReturnError(R,"查询短信网关失败");
            }
            // Zero matches and more than one both end as missing default.
            if (oQueryer.EntityCount != 1)
            {
                return ret.ReturnError("默认网关不存在");
            }

            // The single match is copied into the caller's object; this is how the result is
            // returned.
            Gateway.CopyFrom(oQueryer.GetEntity(0));

            return ret.ReturnSuccess();
        }
        #endregion

        #region V6.0 系统初始化及业务流程相关方法

        // 检查数据库连通性
        public LeopardReturn CheckDatabase(IThreadObserver Observer)
        {
            // No remoting branch: this always runs on the local machine and may show Windows Forms
            // message boxes.
            string sSqlText;
            LeopardReturn r;
            LeopardReturn ret = new LeopardReturn();

            // Only SQL Server gets the existence check and can be created here; any other DBMS is
            // just connection-tested.
            if (LeopardConfigs.DBMS == EDBMS.SqlServer)
            {
                // Counts databases with the configured name through the master connection, because
                // the target database may not exist yet.
                sSqlText = string.Format("select count(*) from master..sysdatabases where name='{0:S}'", EscapeSqlText(LeopardConfigs.SqlServerDatabaseName));

                r = DatabaseFactory.GetMaster().ExecuteScalar(sSqlText);
                if (r.IsUnSuccess())
                {
                    return ret.ReturnError(r, "连接数据库失败");
                }
                // ReturnValue is compared with a boxed int 0 through Equals, which holds only when
                // the scalar comes back as Int32; SQL Server's count(*) returns int.
                if (r.ReturnValue.Equals(0))
                {
                    // The user has to confirm creation, and any answer other than OK ends with an
                    // error.
                    DialogResult Result = MessageBox.Show("数据库不存在,是否现在创建？", "询问", MessageBoxButtons.OKCancel);
                    if (Result != DialogResult.OK)
                    {
                        return ret.ReturnError("数据库不存在");
                    }
                    r = InitSqlServerDatabase(Observer);
                    if (r.IsUnSuccess())
                    {
                        return ret.ReturnError(r, "创建数据库失败");
                    }

                    // After a successful creation the observer receives control code 101 before
                    // the success box is shown.
                    Observer.InvokeSendThreadControl(101, null);
                    MessageBox.Show("创建数据库成功！");
                }
            }
            else
            {
                r = DatabaseFactory.GetCurrent().ConnectTest();
                if (r.IsUnSuccess())
                {
                    return ret.ReturnError(r, "连接数据库失败");
                }
            }

            return ret.ReturnSuccess();
        }

        // 初始化 SqlServer 数据库
        private LeopardReturn InitSqlServerDatabase(IThreadObserver Observer)
        {
            LeopardReturn r;
            LeopardReturn ret = new LeopardReturn();

            // Each step posts its description with true and then its result with false to the
            // observer.
            Observer.InvokeSendThreadNotify("检查数据库备份文件...", true);

            string sDatabaseName = LeopardConfigs.SqlServerDatabaseName;
            // The empty backup is looked for under Database as the database name plus _Empty.bak,
            // resolved through GetAbsolutePath, so a database named Shop needs
            // Database\Shop_Empty.bak.
            string sBackupFilePath = LeopardConfigs.GetAbsolutePath(@"Database\" + sDatabaseName + "_Empty.bak");

            // A missing backup file stops the process before any database is created.
            if (File.Exists(sBackupFilePath) == false)
            {
                r = ret.ReturnError("数据库备份文件不存在");
                return r;
            }
            Observer.InvokeSendThreadNotify("通过", false);

            Observer.InvokeSendThreadNotify("新建数据库...", true);
            // The database files are created first, and the empty backup is then restored over
            // that database.
            r = this.CreateDatabase(sDatabaseName, LeopardConfigs.DatabaseFileFolder);
            if (r.IsUnSuccess())
            {
                return ret.ReturnError(r, "新建数据库失败");
            }
            Observer.InvokeSendThreadNotify("完成", false);

            Observer.InvokeSendThreadNotify("恢复数据库...", true);
            r = this.RestoreDatabase(sDatabaseName, sBackupFilePath);
            if (r.IsUnSuccess())
            {
                return ret.ReturnError(r, "恢复数据库失败");
            }

            Observer.InvokeSendThreadNotify("完成", false);

            return ret.ReturnSuccess();
        }

        // V6.0 创建数据库 2023-3-10

        // 创建数据库
        public LeopardReturn CreateDatabase(string DatabaseName, string DatabaseFileFolder)
        {
            string sSqlText;
            LeopardReturn r;
            LeopardReturn ret = new LeopardReturn();

            // https://learn.microsoft.com/zh-cn/sql/t-sql/statements/create-database-transact-sql?view=sql-server-ver15&tabs=sqlpool

            sSqlText = "create database {0:S} " +
                "on primary " +
                " ( name='{0:S}',fileName='{1:S}{0:S}.mdf',size=10MB, filegrowth=10% ) " +
                " log on " +
                " ( name='{0:S}_log', fileName='{1:S}{0:S}_log.ldf',size=1MB, maxsize=20MB, filegrowth=10% ) ";
            // {0} is the database name, used for the database itself, its logical file names and
            // its file names. {1} is the folder, joined without a separator, so folder D:\Db\ with
            // name Shop gives D:\Db\Shop.mdf and D:\Db\Shop_log.ldf. The data file starts at 10MB
            // and grows by 10%; the log starts at 1MB, grows by 10% and is capped at 20MB.
            sSqlText = string.Format(sSqlText, DatabaseName, DatabaseFileFolder);

            // Runs on the master instance because the new database does not exist yet.
            DatabaseManager oDatabaseManager = DatabaseFactory.GetSqlServerInstance("master");
            r = oDatabaseManager.ExecuteNonQuery(sSqlText);
            if (r.IsUnSuccess())
            {
                return ret.ReturnError(r, "创建数据库失败");
            }

            return ret.ReturnSuccess();
        }

        // 备份数据库
        public LeopardReturn BackupDatabase(string DatabaseName, string BackupFilePath)
        {
            string sSqlText;
            LeopardReturn r;
            LeopardReturn ret = new LeopardReturn();
            // Uses the SQL Server instance returned by GetSqlServerInstance with no database
            // argument.
            DatabaseManager oDatabaseManager = DatabaseFactory.GetSqlServerInstance();

            // The path sits in a quoted literal and is escaped. The lowercase :s is ignored just
            // like :S, since strings take no format.
            sSqlText = string.Format("backup database {0:S} to DISK = '{1:s}'", DatabaseName, EscapeSqlText(BackupFilePath));
            r = oDatabaseManager.ExecuteNonQuery(sSqlText);
            if (r.IsUnSuccess())
            {
                return ret.ReturnError(r, "备份数据库失败");
            }

            return ret.ReturnSuccess();
        }

        // V6.0. 还原数据库 2023-02-18
        public LeopardReturn RestoreDatabase(string DatabaseName, string BackupFilePath)
        {
            string sSqlText;
            DataTable oDataTable;
            LeopardReturn r;
            LeopardReturn ret = new LeopardReturn();
            // Two connections: the default one reads the current database's file list, and master
            // runs RESTORE, which cannot replace a database from a session that is using it.
            DatabaseManager oDatabaseManager = DatabaseFactory.GetSqlServerInstance();
            DatabaseManager oDatabaseMaster = DatabaseFactory.GetSqlServerInstance("master");

            // sys.database_files describes the files of the database the default connection is on.
            // Exactly two rows are required; the code takes row 0 as the data file and row 1 as
            // the log file.
            sSqlText = string.Format("select * from sys.database_files");
            r = oDatabaseManager.GetDataTable(sSqlText, out oDataTable);
            if (r.IsUnSuccess())
            {
                return ret.ReturnError("0001", "查询数据库文件信息失败");
            }
            if (oDataTable.Rows.Count != 2)
            {
                return ret.ReturnError("0002", "查询数据库文件信息错误");
            }

            string sSrcDatabaseName = oDataTable.Rows[0]["name"].ToString();
            string sSrcPysicalFileName = oDataTable.Rows[0]["physical_name"].ToString();
            string sSrcTransFileName = oDataTable.Rows[1]["name"].ToString();
            string sSrcTransPysicalFileName = oDataTable.Rows[1]["physical_name"].ToString();

            // The logical names read above are replaced by fixed names, and only the two physical
            // paths from the query are kept as MOVE targets, so the restored files land where the
            // current files are.
            sSrcDatabaseName = "SolroTia";
            sSrcTransFileName = "SolroTia_log";

            // Every other session on the target database is killed first, so RESTORE with REPLACE
            // can take the database over.
            r = this.CloseDatabaseAllConnection(DatabaseName);
            if (r.IsUnSuccess())
            {
                return ret.ReturnError(r, "关闭数据库所有连接失败");
            }

            sSqlText = "RESTORE DATABASE [{0:S}] FROM " +
                " DISK = '{1:S}' WITH  FILE = 1,  MOVE " +
                " '{2:S}' TO '{3:S}',  MOVE " +
                " '{4:S}' TO '{5:S}',  NOUNLOAD,  REPLACE,  STATS = 10";
            // {0} is the target name inside brackets, {1} the escaped backup path, and {2} to {5}
            // the logical-to-physical pairs for the data and log files.
            sSqlText = string.Format(sSqlText, DatabaseName, EscapeSqlText(BackupFilePath), sSrcDatabaseName, sSrcPysicalFileName, sSrcTransFileName, sSrcTransPysicalFileName);

            // Runs on master. After it succeeds, the client connection pools are cleared, because
            // pooled connections whose sessions were killed would fail on their next use.
            r = oDatabaseMaster.ExecuteNonQuery(sSqlText);
            if (r.IsUnSuccess())
            {
                return ret.ReturnError(r, "还原数据库失败");
            }

            // 释放所以连接池，
            System.Data.SqlClient.SqlConnection.ClearAllPools();

            return ret.ReturnSuccess();
        }

        // V6.0. 关闭数据库所有连接 2023-02-18

        // 关闭数据库所有连接
        public LeopardReturn CloseDatabaseAllConnection(string DatabaseName)
        {
            string sSqlText;
            LeopardReturn r;
            LeopardReturn ret = new LeopardReturn();
            // Every statement runs on master, where the helper procedure is created.
            DatabaseManager oDatabaseMaster = DatabaseFactory.GetSqlServerInstance("master");

            // Any existing p_killspid is dropped first, so the create below always installs this
            // definition.
            sSqlText = "IF EXISTS (SELECT * FROM dbo.sysobjects WHERE id = object_id(N'[dbo].[p_killspid]') and OBJECTPROPERTY(id, N'IsProcedure') = 1) \n" +
                        " DROP PROCEDURE [dbo].[p_killspid];";

            r = oDatabaseMaster.ExecuteNonQuery(sSqlText);
            if (r.IsUnSuccess())
            {
                return ret.ReturnError(r, "删除清除连接进场的存储过程失败");
            }

            // The procedure walks master..sysprocesses for sessions on db_id(@dbname) and issues
            // KILL for each, skipping its own @@SPID so the calling connection survives.
            sSqlText = "create proc p_killspid \n " +
                " @dbname varchar(200) \n" +
                " as \n" +
                " declare @programName nvarchar(200), \n" +
                " @spid nvarchar(20) \n " +
                " declare cDblogin cursor for \n" +
                " select cast(spid as varchar(20)) AS spid " +
                " from master..sysprocesses where dbid=db_id(@dbname) \n" +
                " open cDblogin \n" +
                " fetch next from cDblogin into @spid \n " +
                " while @@fetch_status=0 \n " +
                " begin \n" +
                " IF @spid <> @@SPID \n" +
                " exec( 'kill '+@spid) \n" +
                " fetch next from cDblogin into @spid \n" +
                " end \n" +
                " close cDblogin \n" +
                " deallocate cDblogin;";

            r = oDatabaseMaster.ExecuteNonQuery(sSqlText);
            if (r.IsUnSuccess())
            {
                return ret.ReturnError(r, "创建清除连接进场的存储过程失败");
            }

            // The database name is passed as a quoted, escaped argument. For an unknown name db_id
            // returns null, which matches no session, so nothing is killed. The procedure stays in
            // master after the call.
            sSqlText = string.Format("exec p_killspid '{0:S}'", EscapeSqlText(DatabaseName));
            r = oDatabaseMaster.ExecuteNonQuery(sSqlText);
            if (r.IsUnSuccess())
            {
                return ret.ReturnError(r, "执行清除连接进场的存储过程失败");
            }

            return ret.ReturnSuccess();
        }
        #endregion
    }
}
