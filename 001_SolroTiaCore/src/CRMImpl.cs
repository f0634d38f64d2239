/*
 * Serves the CRM side of the program: customer, provider and member accounts, their receivable and
 * payable balance changes, member categories, member points, and a birthday count. Every public
 * method except the constructor and the TransactionWork overloads first checks
 * LeopardConfigs.IsRemotingConnectMode. If it is set, the method sends its arguments by name in a
 * LeopardRemotingRequest and returns that call's result. Otherwise it runs against
 * DatabaseFactory.GetCurrent(), building a WHERE clause that starts from the current domain ID and
 * gains one condition per filter that is set. Customer, provider and member rows share their ID
 * with a CRM_Account row inserted before them. The TransactionWork overloads run in the caller's
 * transaction and return at the first failed step without rolling back.
 */
using System;
using System.Collections;
using Leopard;
using Leopard.Cache;
using Leopard.Data;
using Leopard.Remoting;
using Leopard.Util;

namespace SolroTia.Core
{
    /// <summary>
    /// Each forwarding branch below passes this instance to the LeopardRemotingRequest it builds.
    /// Every local branch reads the domain from LeopardFactory.GetDomainID(), so results never
    /// cross domains.
    /// </summary>
    public class CRMImpl : LeopardRemotingService
    {
        public CRMImpl()
        { }

        #region 账户管理与账户变动

		/// <summary>
        /// 查询账户总数
        /// </summary>
		/// <param name="AccountID"></param>
		/// <param name="AccountName"></param>
		/// <param name="WordKey"></param>
		/// <param name="Status"></param>
        /// <returns></returns>
        public LeopardReturn QueryAccountTotal(
                int AccountID,
                string AccountName,
                string WordKey,
				string Status)
        {
            // In remoting mode the four filters are sent under their parameter names and the
            // remote result is returned unchanged. Nothing below this block runs locally in that
            // mode.
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                LeopardRemotingRequest rr = new LeopardRemotingRequest(this);
                rr.AddNonRefRequestField("AccountID", AccountID);
                rr.AddNonRefRequestField("AccountName", AccountName);
                rr.AddNonRefRequestField("WordKey", WordKey);
                rr.AddNonRefRequestField("Status", Status);
                return rr.Call();
            }

            string sql = string.Empty;
            Hashtable arguments = new Hashtable();
            // Every argument goes into the table even when its condition is left out of the SQL.
            // The LIKE values are wrapped in % on both sides, and C# concatenates a null string as
            // empty, so a null AccountName becomes "%%". That is why the conditions below test the
            // raw parameters for emptiness, not the table entries.
            arguments["DomainID"] = LeopardFactory.GetDomainID();
            arguments["AccountID"] = AccountID;
            arguments["AccountName"] = "%"+AccountName+"%";
            arguments["WordKey"] = "%"+WordKey+"%";
            arguments["Status"] = Status;

            // AccountID 0 means any account, and an empty AccountName, WordKey or Status means no
            // condition. For example, AccountID 0 and AccountName "abc" with the rest empty yields
            // "where DomainID=@DomainID and AccountName like @AccountName" with @AccountName set
            // to "%abc%".
            sql = "select count(*) as TotalCount from CRM_Account where DomainID=@DomainID";
            if (AccountID != 0)
                sql += " and AccountID=@AccountID";
            if (!string.IsNullOrEmpty(AccountName))
                sql += " and AccountName like @AccountName";
            if (!string.IsNullOrEmpty(WordKey))
                sql += " and WordKey like @WordKey";
            if (!string.IsNullOrEmpty(Status))
                sql += " and Status=@Status";
            // The count is read through ExecuteMultiScalar under the TotalCount alias. The
            // customer, provider, member and category counts use ExecuteScalar on an unnamed
            // count(*).
            return DatabaseFactory.GetCurrent().ExecuteMultiScalar(sql, arguments);
        }

		/// <summary>
        /// 查询账户
        /// </summary>
		/// <param name="AccountID"></param>
		/// <param name="AccountName"></param>
		/// <param name="WordKey"></param>
		/// <param name="ReceivableBalanceFlag"></param>
		/// <param name="PayableBalanceFlag"></param>
		/// <param name="Status"></param>
        /// <returns></returns>
        public LeopardReturn QueryAccounts(
                int AccountID,
                string AccountName,
                string WordKey,
				int ReceivableBalanceFlag,
				int PayableBalanceFlag,
				int Status,
                int PageSize,
                int CurrentIndex)
        {
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                LeopardRemotingRequest rr = new LeopardRemotingRequest(this);
                rr.AddNonRefRequestField("AccountID", AccountID);
                rr.AddNonRefRequestField("AccountName", AccountName);
                rr.AddNonRefRequestField("WordKey", WordKey);
                rr.AddNonRefRequestField("ReceivableBalanceFlag", ReceivableBalanceFlag);
                rr.AddNonRefRequestField("PayableBalanceFlag", PayableBalanceFlag);
                rr.AddNonRefRequestField("Status", Status);
                rr.AddNonRefRequestField("PageSize", PageSize);
                rr.AddNonRefRequestField("CurrentIndex", CurrentIndex);
                return rr.Call();
            }

            // Same argument setup as QueryAccountTotal, but Status is an int here, so 0 rather
            // than an empty string means any status.
            Hashtable arguments = new Hashtable();
            arguments["DomainID"] = LeopardFactory.GetDomainID();
            arguments["AccountID"] = AccountID;
            arguments["AccountName"] = "%"+AccountName+"%";
            arguments["WordKey"] = "%"+WordKey+"%";
            arguments["Status"] = Status;

            string sql = string.Empty;
            sql = "select * from CRM_Account where DomainID=@DomainID";
            if (AccountID != 0)
                sql += " and AccountID=@AccountID";
            if (!string.IsNullOrEmpty(AccountName))
                sql += " and AccountName like @AccountName";
            if (!string.IsNullOrEmpty(WordKey))
                sql += " and WordKey like @WordKey";
            // The balance flags count only when they equal 1; any other value, 0 included, adds no
            // condition. When set, a flag keeps only rows whose balance is strictly above zero, so
            // an account with a balance of exactly 0 is excluded.
            if (ReceivableBalanceFlag == 1)
                sql += " and AccountReceivableBalance>0";
            if (PayableBalanceFlag == 1)
                sql += " and AccountPayableBalance>0";
            if (Status != 0)
                sql += " and Status=@Status";
            // Returns every CRM_Account column for the matching rows as one table, in the
            // database's default row order.
            return DatabaseFactory.GetCurrent().GetDataTable(sql, arguments);
        }


        /// <summary>
        /// 改变账户状态
        /// </summary>
        /// <param name="AccountID"></param>
        /// <param name="Status"></param>
        /// <returns></returns>
        public LeopardReturn ChangeAccountStatus(int AccountID, int Status)
        {
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                LeopardRemotingRequest rr = new LeopardRemotingRequest(this);
                rr.AddNonRefRequestField("AccountID", AccountID);
                rr.AddNonRefRequestField("Status", Status);
                return rr.Call();
            }

            // The account is loaded by identity before anything changes. A failed load is reported
            // as a missing account, with the underlying result attached, and nothing is written.
            LeopardReturn lr;
            LeopardReturn oLeopardReturn = new LeopardReturn();
            CRM_Account a = new CRM_Account();
            a.AccountID = AccountID;
            lr = a.x.SelectByIdentity();
            if (lr.IsUnSuccess()) { return oLeopardReturn.ReturnError(lr, "账户不存在"); }
            // Asking for the status the account already has is refused rather than written again.
            // The message embeds the EAccountStatus dictionary text looked up with the requested
            // value.
            if (a.Status == Status)
            {
                string s = string.Format("该账户状态已经是{0:S}状态", LeopardFactory.GetDictCache().GetDictItemValue("EAccountStatus", Status));
                return oLeopardReturn.ReturnError(s);
            }

            // Only Status is changed on the entity just loaded, and it is written back by
            // identity. There is no explicit transaction, so the read and the write are separate
            // database calls.
            a.Status = Status;
            lr = a.x.UpdateByIdentity();
            if (lr.IsUnSuccess()) { return oLeopardReturn.ReturnError(lr, "更新账户状态失败"); }
            return oLeopardReturn.ReturnSuccess();
        }


        /// <summary>
        /// 试图删除账户纪录
        /// </summary>
        /// <param name="AccountID"></param>
        /// <returns></returns>
        public LeopardReturn TryDeleteAccount(int AccountID)
        {
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                LeopardRemotingRequest rr = new LeopardRemotingRequest(this);
                rr.AddNonRefRequestField("AccountID", AccountID);
                return rr.Call();
            }
            LeopardReturn oLeopardReturn = new LeopardReturn();
            // Deletes the CRM_Account row by identity and returns that result as is.
            // DeleteCustomer, DeleteProvider and DeleteMember call this after deleting their own
            // row and ignore its failure.
            CRM_Account account = new CRM_Account();
            account.AccountID = AccountID;
            return account.x.DeleteByIdentity();
        }

        /// <summary>
        /// 查询账户变动纪录
        /// </summary>
        /// <param name="AccountID"></param>
        /// <param name="ChangeCategory"></param>
        /// <param name="ChangeType"></param>
        /// <param name="FromDate"></param>
        /// <param name="ToDate"></param>
        /// <param name="PageSize"></param>
        /// <param name="CurrentIndex"></param>
        /// <returns></returns>
        public LeopardReturn QueryAccountChanges(
                int AccountID,
                int ChangeCategory,
                int ChangeType,
                string FromDate,
                string ToDate,
                int PageSize,
                int CurrentIndex)
        {
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                LeopardRemotingRequest rr = new LeopardRemotingRequest(this);
                rr.AddNonRefRequestField("AccountID", AccountID);
                rr.AddNonRefRequestField("ChangeCategory", ChangeCategory);
                rr.AddNonRefRequestField("ChangeType", ChangeType);
                rr.AddNonRefRequestField("FromDate", FromDate);
                rr.AddNonRefRequestField("ToDate", ToDate);
                rr.AddNonRefRequestField("PageSize", PageSize);
                rr.AddNonRefRequestField("CurrentIndex", CurrentIndex);
                return rr.Call();
            }

            // FromDate and ToDate are passed as strings and compared directly with ChangeDate
            // below. Both bounds are inclusive, and an empty bound adds no condition.
            Hashtable arguments = new Hashtable();
            arguments["DomainID"] = LeopardFactory.GetDomainID();
            arguments["AccountID"] = AccountID;
            arguments["ChangeCategory"] = ChangeCategory;
            arguments["ChangeType"] = ChangeType;
            arguments["FromDate"] = FromDate;
            arguments["ToDate"] = ToDate;

            string sql = string.Empty;
            // ChangeCategory and ChangeType use 0 for "any". Every condition is qualified with the
            // a alias because the joined tables also have a DomainID column.
            string sqlWhere = "a.DomainID=@DomainID";
            if (AccountID != 0)
                sqlWhere += " and a.AccountID=@AccountID";
            if (ChangeCategory != 0)
                sqlWhere += " and a.ChangeCategory=@ChangeCategory";
            if (ChangeType != 0)
                sqlWhere += " and a.ChangeType=@ChangeType";
            if (!string.IsNullOrEmpty(FromDate))
                sqlWhere += " and a.ChangeDate>=@FromDate";
            if (!string.IsNullOrEmpty(ToDate))
                sqlWhere += " and a.ChangeDate<=@ToDate";

            // Left joins keep each change row even when its account, employee or operator row is
            // missing; the joined columns then come back null. Sorting by ChangeDate and then
            // AccountChangeID, both descending, puts the newest first and orders changes made on
            // the same date by ID.
            sql = "select a.*,b.CustomerFlag,b.ProviderFlag,b.MemberFlag,b.AccountName,c.EmployeeName,d.OperatorName"
                + " from CRM_AccountChange a"
                + "  left join CRM_Account b on a.DomainID=b.DomainID and a.AccountID=b.AccountID"
                + "  left join BSC_Employee c on a.DomainID=c.DomainID and a.EmployeeID=c.EmployeeID"
                + "  left join LPD_Operator d on a.DomainID=d.DomainID and a.OperatorID=d.OperatorID"
                + "  where " + sqlWhere + " order by a.ChangeDate desc,a.AccountChangeID desc";
            return DatabaseFactory.GetCurrent().GetDataTable(sql, arguments);
        }


        /// <summary>
        /// 提交款项变动
        /// </summary>
        /// <param name="transactionWork"></param>
        /// <param name="AccountChange"></param>
        /// <returns></returns>
		public LeopardReturn SubmitAccountChange(TransactionWork transactionWork,CRM_AccountChange AccountChange)
        {
            // No remoting branch and no transaction of its own: this runs in the caller's
            // transactionWork and returns at the first failed step, leaving earlier writes for the
            // caller to roll back. The account is read inside that transaction so its balances are
            // current before they are adjusted.
            LeopardReturn lr;
            LeopardReturn oLeopardReturn = new LeopardReturn();
            CRM_Account Account = new CRM_Account();
            Account.AccountID = AccountChange.AccountID;
            lr = Account.x.SelectByIdentity(transactionWork);
            if (lr.IsUnSuccess()) { return oLeopardReturn.ReturnError(lr, "查询账户纪录失败"); }

            // The sign comes from ChangeType, and whatever sign the caller gave is ignored. For
            // AccountChange_Add an amount of -50 becomes 50; for any other type an amount of 50
            // becomes -50. The signed amount is stored on the change row and is what
            // CancelAccountChange later reverses.
            AccountChange.ChangeAmount = (AccountChange.ChangeType == (int)EAccountChangeType.AccountChange_Add ? Math.Abs(AccountChange.ChangeAmount) : -Math.Abs(AccountChange.ChangeAmount));
            // ChangeDate is always replaced with the current date string, and Status is forced to
            // Normal. CancelAccountChange only finds rows in the Normal status.
            AccountChange.ChangeDate = DateTimeUtil.GetDateString();
            AccountChange.Status = (int)EAccountChangeStatus.AccountChangeStatus_Normal;
            lr = AccountChange.x.Insert(transactionWork);
            if (lr.IsUnSuccess()) { return oLeopardReturn.ReturnError(lr, "插入账户变动纪录失败"); }

            // The signed amount goes to the receivable balance only for the Receivable category;
            // every other category value goes to the payable balance. Example: a receivable
            // balance of 200 and a non-Add change of 50 gives 200 + (-50) = 150.
            if (AccountChange.ChangeCategory == (int)EAccountChangeCategory.AccountChangeCategory_Receivable)
            {
                Account.AccountReceivableBalance += AccountChange.ChangeAmount;
            }
            else
            {
                Account.AccountPayableBalance += AccountChange.ChangeAmount;
            }
            // The change row is inserted before this balance update. If the update fails, the
            // caller's transaction still holds the inserted change, so it has to roll back to keep
            // the balance and the history in step.
            lr = Account.x.UpdateByIdentity(transactionWork);
            if (lr.IsUnSuccess()) { return oLeopardReturn.ReturnError(lr, "更新账户纪录失败"); }
            return oLeopardReturn.ReturnSuccess();
        }

		/// <summary>
        /// 撤消账户款项变动
        /// </summary>
        /// <param name="transactionWork"></param>
        /// <param name="AssoVoucherType"></param>
        /// <param name="AssoVoucherNo"></param>
        /// <returns></returns>
		public LeopardReturn CancelAccountChange(TransactionWork transactionWork, int AssoVoucherType,string AssoVoucherNo)
        {
            LeopardReturn lr;
            LeopardReturn oLeopardReturn = new LeopardReturn();
            // The change is found by associated voucher type and number, among Normal rows only,
            // so a change that was already cancelled is not found again.
            EntityQueryer qy = new EntityQueryer("CRM_AccountChange");
            qy.AddFilter("AssoVoucherType", AssoVoucherType);
            qy.AddFilter("AssoVoucherNo", AssoVoucherNo);
            qy.AddFilter("Status", (int)EAccountChangeStatus.AccountChangeStatus_Normal);
            lr = qy.Query(transactionWork);
            if (lr.IsUnSuccess()) { return oLeopardReturn.ReturnError(lr, "查询账户变动纪录失败"); }
            // Exactly one match is required. Zero matches (nothing posted, or already cancelled)
            // or several matches return an error carrying the count, and nothing is written.
            if (qy.EntityCount != 1) { return oLeopardReturn.ReturnError(string.Format("共查询到账户变动纪录{0:D}条",qy.EntityCount)); }

            CRM_AccountChange AccountChange = (CRM_AccountChange)qy.GetEntity(0);
            CRM_Account Account = new CRM_Account();
            Account.AccountID = AccountChange.AccountID;
            lr = Account.x.SelectByIdentity(transactionWork);
            if (lr.IsUnSuccess()) { return oLeopardReturn.ReturnError(lr, "查询账户纪录失败"); }

            // The change row is marked Cancel before the balance is reversed. Both writes use the
            // caller's transaction, so a later failure needs the caller's rollback to undo the
            // status change.
            AccountChange.Status = (int)EAccountChangeStatus.AccountChangeStatus_Cancel;
            lr = AccountChange.x.UpdateByIdentity(transactionWork);
            if (lr.IsUnSuccess()) { return oLeopardReturn.ReturnError(lr, "更新账户变动状态失败"); }

            // The reversal is recomputed from ChangeType and the absolute amount, not by negating
            // the stored value: an Add change of 50 gives -50, and any other type gives +50.
            // Because SubmitAccountChange stored +|amount| for Add and -|amount| otherwise, this
            // undoes it exactly. For example, payable 300 becomes 250 after a non-Add change of 50
            // and returns to 300 on cancel.
            double sAccountChange = (AccountChange.ChangeType == (int)EAccountChangeType.AccountChange_Add ? -Math.Abs(AccountChange.ChangeAmount) : Math.Abs(AccountChange.ChangeAmount));
            if (AccountChange.ChangeCategory == (int)EAccountChangeCategory.AccountChangeCategory_Receivable)
            {
                Account.AccountReceivableBalance += sAccountChange;
            }
            else
            {
                Account.AccountPayableBalance += sAccountChange;
            }

            lr = Account.x.UpdateByIdentity(transactionWork);
            if (lr.IsUnSuccess()) { return oLeopardReturn.ReturnError(lr, "更新账户纪录失败"); }
            return oLeopardReturn.ReturnSuccess();
        }




        #endregion

        #region 客户管理

        /// <summary>
        /// 保存客户纪录
        /// </summary>
        /// <param name="EditMode"></param>
        /// <param name="Account"></param>
        /// <param name="Customer"></param>
        /// <returns></returns>
		public LeopardReturn SaveCustomer(int EditMode,CRM_Account Account,CRM_Customer Customer)
        {
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                LeopardRemotingRequest rr = new LeopardRemotingRequest(this);
                rr.AddNonRefRequestField("EditMode", EditMode);
                // EditMode is sent as a non-ref field, while the Account and Customer entities go
                // with AddRefRequestField.
                rr.AddRefRequestField("Account", Account);
                rr.AddRefRequestField("Customer", Customer);
                return rr.Call();
            }
            
            LeopardReturn lr;
            LeopardReturn oLeopardReturn = new LeopardReturn();
            TransactionWork transactionWork = DatabaseFactory.GetCurrent().GetTransactionWork();
            // WordKey is recomputed from AccountName on every save, add or edit, using the
            // word-key cache, so any WordKey the caller set is replaced. The WordKey filters in
            // the queries match against this digest.
            Account.WordKey = LeopardFactory.GetWordKeyCache().GetWordKeyDigest(Account.AccountName);
            // The transaction is attached to oLeopardReturn before it is begun. This method never
            // calls Commit or Rollback itself, so each exit goes through ReturnSuccess or
            // ReturnError on the object that holds the transaction.
            oLeopardReturn.SetTransactionWork(transactionWork);
            transactionWork.BeginTransition();
            // Any EditMode other than EEditMode.Add is handled as an edit. A new account is
            // flagged as customer only, enabled, status 1, and stamped with the current time.
            if (EditMode == (int)EEditMode.Add)
            {
                Account.CustomerFlag = 1;
                Account.ProviderFlag = 0;
                Account.MemberFlag = 0;
                Account.CreateTime = DateTimeUtil.GetDateTime();
                Account.EnabledFlag = 1;
                Account.Status = 1;
                lr = Account.x.Insert(transactionWork);
                if (lr.IsUnSuccess()) { return oLeopardReturn.ReturnError(lr, "新增账户失败"); }

                // The customer row takes the new account's ID as its own, so the account must be
                // inserted first. This relies on Account.AccountID holding the new key once Insert
                // succeeds.
                Customer.CustomerID = Account.AccountID;
                Customer.CustomerStatus = 1;
                lr = Customer.x.Insert(transactionWork);
                if (lr.IsUnSuccess()) { return oLeopardReturn.ReturnError(lr, "新增客户失败"); }
            }
            else
            {
                // Edit mode writes the caller's Account by identity and the Customer with Update.
                // The add-time flags, CreateTime and status are not reset here, so they keep
                // whatever values the caller's objects carry.
                lr = Account.x.UpdateByIdentity(transactionWork);
                if (lr.IsUnSuccess()) { return oLeopardReturn.ReturnError(lr, "更新账户失败"); }

                lr = Customer.x.Update(transactionWork);
                if (lr.IsUnSuccess()) { return oLeopardReturn.ReturnError(lr, "更新客户失败"); }
            }
            return oLeopardReturn.ReturnSuccess();
        }


        /// <summary>
        /// 删除客户纪录
        /// </summary>
        /// <param name="CustomerID"></param>
        /// <returns></returns>
		public LeopardReturn DeleteCustomer(int CustomerID)
        {
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                LeopardRemotingRequest rr = new LeopardRemotingRequest(this);
                rr.AddNonRefRequestField("CustomerID", CustomerID);
                return rr.Call();
            }
            
            LeopardReturn lr;
            LeopardReturn oLeopardReturn = new LeopardReturn();
            CRM_Customer Customer = new CRM_Customer();
            Customer.CustomerID = CustomerID;
            // The customer row is deleted outside any transaction, and only then is the account
            // with the same ID tried.
            lr = Customer.x.Delete();
            if (lr.IsUnSuccess()) { return oLeopardReturn.ReturnError(lr, "删除客户记录失败"); }
            // A failed account delete is deliberately ignored and success is still returned, so
            // the customer delete stands even if the CRM_Account row remains.
            lr = TryDeleteAccount(CustomerID);
            if (lr.IsUnSuccess())
            {
                //什么也不做
            }
            return oLeopardReturn.ReturnSuccess();
        }

		/// <summary>
        /// 查询客户总数
        /// </summary>
		/// <param name="CustomerID"></param>
		/// <param name="AccountNo"></param>
		/// <param name="AccountName"></param>
		/// <param name="WordKey"></param>
		/// <param name="CustomerCategory"></param>
		/// <param name="CustomerLevel"></param>
		/// <param name="DefaultFlag"></param>
		/// <param name="AccountStatus"></param>
        /// <returns></returns>
        public LeopardReturn QueryCustomerCount(
                int CustomerID,
                string AccountNo,
                string AccountName,
                string WordKey,
                string CustomerCategory,
                string CustomerLevel,
				int DefaultFlag,
				int AccountStatus)
        {
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                LeopardRemotingRequest rr = new LeopardRemotingRequest(this);
                rr.AddNonRefRequestField("CustomerID", CustomerID);
                rr.AddNonRefRequestField("AccountNo", AccountNo);
                rr.AddNonRefRequestField("AccountName", AccountName);
                rr.AddNonRefRequestField("WordKey", WordKey);
                rr.AddNonRefRequestField("CustomerCategory", CustomerCategory);
                rr.AddNonRefRequestField("CustomerLevel", CustomerLevel);
                rr.AddNonRefRequestField("DefaultFlag", DefaultFlag);
                rr.AddNonRefRequestField("AccountStatus", AccountStatus);
                return rr.Call();
            }

            // Category and level are compared for equality, while AccountNo, AccountName and
            // WordKey are wrapped for substring matching. An empty value in any of them adds no
            // condition.
            Hashtable arguments = new Hashtable();
            arguments["DomainID"] = LeopardFactory.GetDomainID();
            arguments["CustomerID"] = CustomerID;
            arguments["AccountNo"] = "%" + AccountNo + "%";
            arguments["AccountName"] = "%" + AccountName + "%";
            arguments["WordKey"] = "%" + WordKey + "%";
            arguments["CustomerCategory"] = CustomerCategory;
            arguments["CustomerLevel"] = CustomerLevel;
            arguments["DefaultFlag"] = DefaultFlag;
            arguments["AccountStatus"] = AccountStatus;

            // Filters on a come from the customer row, and filters on b from the joined account.
            // Because b conditions sit in the WHERE clause, a customer with no account row is
            // dropped as soon as any b filter is used; with only a filters, the left join keeps
            // it.
            string sqlWhere = "a.DomainID=@DomainID";
            if (CustomerID != 0)
                sqlWhere += " and a.CustomerID=@CustomerID";
            if (!string.IsNullOrEmpty(CustomerCategory))
                sqlWhere += " and a.CustomerCategory=@CustomerCategory";
            if (!string.IsNullOrEmpty(CustomerLevel))
                sqlWhere += " and a.CustomerLevel=@CustomerLevel";
            if (!string.IsNullOrEmpty(AccountNo))
                sqlWhere += " and b.AccountNo like @AccountNo";
            if (!string.IsNullOrEmpty(AccountName))
                sqlWhere += " and b.AccountName like @AccountName";
            if (!string.IsNullOrEmpty(WordKey))
                sqlWhere += " and b.WordKey like @WordKey";
            // AccountStatus filters only when it is above zero, while DefaultFlag uses -1 for
            // "any". So DefaultFlag 0 with AccountStatus 0 adds just "b.DefaultFlag=@DefaultFlag"
            // with the value 0.
            if (AccountStatus > 0)
                sqlWhere += " and b.Status=@AccountStatus";
            if (DefaultFlag != -1)
                sqlWhere += " and b.DefaultFlag=@DefaultFlag";

            // The WHERE clause is built exactly as in QueryCustomerList, so this count matches the
            // number of rows that list can page through.
            string sql = "select count(*) from CRM_Customer a"
                + "  left join CRM_Account b on a.DomainID=b.DomainID and a.CustomerID=b.AccountID"
                + "  where " + sqlWhere;
            return DatabaseFactory.GetCurrent().ExecuteScalar(sql, arguments);
        }

		/// <summary>
        /// 查询客户列表
        /// </summary>
		/// <param name="CustomerID"></param>
		/// <param name="AccountNo"></param>
		/// <param name="AccountName"></param>
		/// <param name="WordKey"></param>
		/// <param name="CustomerCategory"></param>
		/// <param name="CustomerLevel"></param>
		/// <param name="DefaultFlag"></param>
		/// <param name="AccountStatus"></param>
        /// <param name="StartIndex"></param>
        /// <param name="MaxCount"></param>
        /// <returns></returns>
        public LeopardReturn QueryCustomerList(
                int CustomerID,
                string AccountNo,
                string AccountName,
                string WordKey,
                string CustomerCategory,
                string CustomerLevel,
				int DefaultFlag,
				int AccountStatus,
				int StartIndex,
				int MaxCount)
        {
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                LeopardRemotingRequest rr = new LeopardRemotingRequest(this);
                rr.AddNonRefRequestField("CustomerID", CustomerID);
                rr.AddNonRefRequestField("AccountNo", AccountNo);
                rr.AddNonRefRequestField("AccountName", AccountName);
                rr.AddNonRefRequestField("WordKey", WordKey);
                rr.AddNonRefRequestField("CustomerCategory", CustomerCategory);
                rr.AddNonRefRequestField("CustomerLevel", CustomerLevel);
                rr.AddNonRefRequestField("DefaultFlag", DefaultFlag);
                rr.AddNonRefRequestField("AccountStatus", AccountStatus);
                rr.AddNonRefRequestField("StartIndex", StartIndex);
                rr.AddNonRefRequestField("MaxCount", MaxCount);
				return rr.Call();
            }

            // Same filter rules as QueryCustomerCount. StartIndex and MaxCount are used only for
            // paging at the end.
            Hashtable arguments = new Hashtable();
            arguments["DomainID"] = LeopardFactory.GetDomainID();
            arguments["CustomerID"] = CustomerID;
            arguments["AccountNo"] = "%" + AccountNo + "%";
            arguments["AccountName"] = "%" + AccountName + "%";
            arguments["WordKey"] = "%" + WordKey + "%";
            arguments["CustomerCategory"] = CustomerCategory;
            arguments["CustomerLevel"] = CustomerLevel;
            arguments["DefaultFlag"] = DefaultFlag;
            arguments["AccountStatus"] = AccountStatus;

            string sqlWhere = "a.DomainID=@DomainID";
            if (CustomerID != 0)
                sqlWhere += " and a.CustomerID=@CustomerID";
            if (!string.IsNullOrEmpty(CustomerCategory))
                sqlWhere += " and a.CustomerCategory=@CustomerCategory";
            if (!string.IsNullOrEmpty(CustomerLevel))
                sqlWhere += " and a.CustomerLevel=@CustomerLevel";
            if (!string.IsNullOrEmpty(AccountNo))
                sqlWhere += " and b.AccountNo like @AccountNo";
            if (!string.IsNullOrEmpty(AccountName))
                sqlWhere += " and b.AccountName like @AccountName";
            if (!string.IsNullOrEmpty(WordKey))
                sqlWhere += " and b.WordKey like @WordKey";
            if (AccountStatus > 0)
                sqlWhere += " and b.Status=@AccountStatus";
            if (DefaultFlag != -1)
                sqlWhere += " and b.DefaultFlag=@DefaultFlag";

            // a.* and b.* are both selected, so columns present in both tables, such as DomainID,
            // appear twice in the result. The page is cut by GetDataTable from StartIndex and
            // MaxCount, and no ORDER BY is given.
            string sql = "select a.*,b.* from CRM_Customer a"
            + "  left join CRM_Account b on a.DomainID=b.DomainID and a.CustomerID=b.AccountID"
            + "  where " + sqlWhere;
            return DatabaseFactory.GetCurrent().GetDataTable(sql, arguments, StartIndex, MaxCount);
        }

        #endregion

        #region 供应商管理

        /// <summary>
        /// 保存供应商纪录
        /// </summary>
        /// <param name="EditMode"></param>
        /// <param name="Account"></param>
        /// <param name="Provider"></param>
        /// <returns></returns>
		public LeopardReturn SaveProvider(int EditMode,CRM_Account Account,CRM_Provider Provider)
        {
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                LeopardRemotingRequest rr = new LeopardRemotingRequest(this);
                rr.AddNonRefRequestField("EditMode", EditMode);
                rr.AddRefRequestField("Account", Account);
                rr.AddRefRequestField("Provider", Provider);
                return rr.Call();
            }
            
            LeopardReturn lr;
            LeopardReturn oLeopardReturn = new LeopardReturn();
            TransactionWork transactionWork = DatabaseFactory.GetCurrent().GetTransactionWork();
            // As in SaveCustomer, the transaction is held by oLeopardReturn, WordKey is
            // regenerated from AccountName, and no explicit Commit or Rollback appears in this
            // method.
            Account.WordKey = LeopardFactory.GetWordKeyCache().GetWordKeyDigest(Account.AccountName);
            oLeopardReturn.SetTransactionWork(transactionWork);
            transactionWork.BeginTransition();
            if (EditMode == (int)EEditMode.Add)
            {
                // Same add path as SaveCustomer, but the new account is flagged as provider only.
                // The provider row is keyed by the new AccountID and gets ProviderStatus 1.
                Account.CustomerFlag = 0;
                Account.ProviderFlag = 1;
                Account.MemberFlag = 0;
                Account.CreateTime = DateTimeUtil.GetDateTime();
                Account.EnabledFlag = 1;
                Account.Status = 1;
                lr = Account.x.Insert(transactionWork);
                if (lr.IsUnSuccess()) { return oLeopardReturn.ReturnError(lr, "新增账户失败"); }

                Provider.ProviderID = Account.AccountID;
                Provider.ProviderStatus = 1;
                lr = Provider.x.Insert(transactionWork);
                if (lr.IsUnSuccess()) { return oLeopardReturn.ReturnError(lr, "新增供应商失败"); }
            }
            else
            {
                // Edit mode updates the account by identity and the provider with Update, carrying
                // the caller's values. The first failure returns an error naming which of the two
                // writes failed.
                lr = Account.x.UpdateByIdentity(transactionWork);
                if (lr.IsUnSuccess()) { return oLeopardReturn.ReturnError(lr, "更新账户失败"); }

                lr = Provider.x.Update(transactionWork);
                if (lr.IsUnSuccess()) { return oLeopardReturn.ReturnError(lr, "更新供应商失败"); }
            }
            return oLeopardReturn.ReturnSuccess();
        }


        /// <summary>
        /// 删除供应商纪录
        /// </summary>
        /// <param name="ProviderID"></param>
        /// <returns></returns>
		public LeopardReturn DeleteProvider(int ProviderID)
        {
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                LeopardRemotingRequest rr = new LeopardRemotingRequest(this);
                rr.AddNonRefRequestField("ProviderID", ProviderID);
                return rr.Call();
            }
            
            LeopardReturn lr;
            LeopardReturn oLeopardReturn = new LeopardReturn();
            CRM_Provider Provider = new CRM_Provider();
            Provider.ProviderID = ProviderID;
            // The provider row is deleted first, with no transaction around this pair of deletes.
            lr = Provider.x.Delete();
            if (lr.IsUnSuccess()) { return oLeopardReturn.ReturnError(lr, "删除供应商失败"); }

            // As with customers, the account delete's result is deliberately ignored, and the
            // provider delete is reported as a success regardless.
            lr = TryDeleteAccount(ProviderID);
            if (lr.IsUnSuccess())
            {
                //什么也不做
            }
            return oLeopardReturn.ReturnSuccess();
        }

		/// <summary>
        /// 查询供应商总数
        /// </summary>
		/// <param name="ProviderID"></param>
		/// <param name="AccountNo"></param>
		/// <param name="AccountName"></param>
		/// <param name="WordKey"></param>
		/// <param name="ProviderCategory"></param>
		/// <param name="ProviderLevel"></param>
		/// <param name="DefaultFlag"></param>
		/// <param name="AccountStatus"></param>
        /// <returns></returns>
        public LeopardReturn QueryProviderCount(
                int ProviderID,
                string AccountNo,
                string AccountName,
                string WordKey,
                string ProviderCategory,
                string ProviderLevel,
				int DefaultFlag,
				int AccountStatus)
        {
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                LeopardRemotingRequest rr = new LeopardRemotingRequest(this);
                rr.AddNonRefRequestField("ProviderID", ProviderID);
                rr.AddNonRefRequestField("AccountNo", AccountNo);
                rr.AddNonRefRequestField("AccountName", AccountName);
                rr.AddNonRefRequestField("WordKey", WordKey);
                rr.AddNonRefRequestField("ProviderCategory", ProviderCategory);
                rr.AddNonRefRequestField("ProviderLevel", ProviderLevel);
                rr.AddNonRefRequestField("AccountStatus", AccountStatus);
                rr.AddNonRefRequestField("DefaultFlag", DefaultFlag);
                return rr.Call();
            }

            // ProviderCategory and ProviderLevel are exact matches, while AccountNo, AccountName
            // and WordKey are substring matches. AccountStatus and DefaultFlag follow the same
            // "above zero" and "not -1" rules as the customer queries.
            Hashtable arguments = new Hashtable();
            arguments["DomainID"] = LeopardFactory.GetDomainID();
            arguments["ProviderID"] = ProviderID;
            arguments["AccountNo"] = "%" + AccountNo + "%";
            arguments["AccountName"] = "%" + AccountName + "%";
            arguments["WordKey"] =  "%" + WordKey + "%";
            arguments["ProviderCategory"] = ProviderCategory;
            arguments["ProviderLevel"] = ProviderLevel;
            arguments["DefaultFlag"] = DefaultFlag;
            arguments["AccountStatus"] = AccountStatus;

            string sqlWhere = "a.DomainID=@DomainID";
            // Provider filters use a and account filters use b. As with customers, any b condition
            // drops providers that have no joined account row.
            if (ProviderID != 0)
                sqlWhere +=" and a.ProviderID=@ProviderID";
            if (!string.IsNullOrEmpty(ProviderCategory))
                sqlWhere += " and a.ProviderCategory=@ProviderCategory";
            if (!string.IsNullOrEmpty(ProviderLevel))
                sqlWhere +=" and a.ProviderLevel=@ProviderLevel";
            if (!string.IsNullOrEmpty(AccountNo))
                sqlWhere += " and b.AccountNo like @AccountNo";
            if (!string.IsNullOrEmpty(AccountName))
                sqlWhere +=" and b.AccountName like @AccountName";
            if (!string.IsNullOrEmpty(WordKey))
                sqlWhere +=" and b.WordKey like @WordKey";
            if (AccountStatus > 0)
                sqlWhere +=" and b.Status=@AccountStatus";
            if (DefaultFlag != -1)
                sqlWhere +=" and b.DefaultFlag=@DefaultFlag";

            // The WHERE clause is built the same way as QueryProviderList's, so this count matches
            // the rows that list pages through.
            string sql = "select count(*) from CRM_Provider a"
                + "  left join CRM_Account b on a.DomainID=b.DomainID and a.ProviderID=b.AccountID"
                + "  where "+sqlWhere;
            return DatabaseFactory.GetCurrent().ExecuteScalar(sql, arguments);
        }

		/// <summary>
        /// 查询供应商列表
        /// </summary>
		/// <param name="ProviderID"></param>
		/// <param name="AccountNo"></param>
		/// <param name="AccountName"></param>
		/// <param name="WordKey"></param>
		/// <param name="ProviderCategory"></param>
		/// <param name="ProviderLevel"></param>
		/// <param name="DefaultFlag"></param>
		/// <param name="AccountStatus"></param>
        /// <param name="StartIndex"></param>
        /// <param name="MaxCount"></param>
        /// <returns></returns>
        public LeopardReturn QueryProviderList(
                int ProviderID,
                string AccountNo,
                string AccountName,
                string WordKey,
                string ProviderCategory,
                string ProviderLevel,
				int DefaultFlag,
				int AccountStatus,
				int StartIndex,
				int MaxCount)
        {
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                LeopardRemotingRequest rr = new LeopardRemotingRequest(this);
                rr.AddNonRefRequestField("ProviderID", ProviderID);
                rr.AddNonRefRequestField("AccountNo", AccountNo);
                rr.AddNonRefRequestField("AccountName", AccountName);
                rr.AddNonRefRequestField("WordKey", WordKey);
                rr.AddNonRefRequestField("ProviderCategory", ProviderCategory);
                rr.AddNonRefRequestField("ProviderLevel", ProviderLevel);
                rr.AddNonRefRequestField("AccountStatus", AccountStatus);
                rr.AddNonRefRequestField("DefaultFlag", DefaultFlag);
                rr.AddNonRefRequestField("StartIndex", StartIndex);
                rr.AddNonRefRequestField("MaxCount", MaxCount);
				return rr.Call();
            }

            // Argument setup and filters match QueryProviderCount. StartIndex and MaxCount are
            // used only for paging.
            Hashtable arguments = new Hashtable();
            arguments["DomainID"] = LeopardFactory.GetDomainID();
            arguments["ProviderID"] = ProviderID;
            arguments["AccountNo"] = "%" + AccountNo + "%";
            arguments["AccountName"] = "%" + AccountName + "%";
            arguments["WordKey"] = "%" + WordKey + "%";
            arguments["ProviderCategory"] = ProviderCategory;
            arguments["ProviderLevel"] = ProviderLevel;
            arguments["DefaultFlag"] = DefaultFlag;
            arguments["AccountStatus"] = AccountStatus;

            string sqlWhere = "a.DomainID=@DomainID";
            if (ProviderID != 0)
                sqlWhere += " and a.ProviderID=@ProviderID";
            if (!string.IsNullOrEmpty(ProviderCategory))
                sqlWhere += " and a.ProviderCategory=@ProviderCategory";
            if (!string.IsNullOrEmpty(ProviderLevel))
                sqlWhere += " and a.ProviderLevel=@ProviderLevel";
            if (!string.IsNullOrEmpty(AccountNo))
                sqlWhere += " and b.AccountNo like @AccountNo";
            if (!string.IsNullOrEmpty(AccountName))
                sqlWhere += " and b.AccountName like @AccountName";
            if (!string.IsNullOrEmpty(WordKey))
                sqlWhere += " and b.WordKey like @WordKey";
            if (AccountStatus > 0)
                sqlWhere += " and b.Status=@AccountStatus";
            if (DefaultFlag != -1)
                sqlWhere += " and b.DefaultFlag=@DefaultFlag";

            // Returns provider and account columns side by side. Duplicated column names such as
            // DomainID appear twice, and paging is left to GetDataTable.
            string sql = "select a.*,b.* from CRM_Provider a"
                + "  left join CRM_Account b on a.DomainID=b.DomainID and a.ProviderID=b.AccountID"
                + "  where " + sqlWhere;
            return DatabaseFactory.GetCurrent().GetDataTable(sql, arguments, StartIndex, MaxCount);
        }


        #endregion

        #region 会员管理

        /// <summary>
        /// 保存会员纪录
        /// </summary>
        /// <param name="EditMode"></param>
        /// <param name="Account"></param>
        /// <param name="Member"></param>
        /// <returns></returns>
		public LeopardReturn SaveMember(int EditMode,CRM_Account Account,CRM_Member Member)
        {
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                LeopardRemotingRequest rr = new LeopardRemotingRequest(this);
                rr.AddNonRefRequestField("EditMode", EditMode);
                rr.AddRefRequestField("Account", Account);
                rr.AddRefRequestField("Member", Member);
                return rr.Call();
            }
            
            LeopardReturn lr;
            LeopardReturn oLeopardReturn = new LeopardReturn();
            TransactionWork transactionWork = DatabaseFactory.GetCurrent().GetTransactionWork();
            // As in SaveCustomer, the transaction is held by oLeopardReturn, WordKey is
            // regenerated from AccountName, and the method itself never commits or rolls back.
            Account.WordKey = LeopardFactory.GetWordKeyCache().GetWordKeyDigest(Account.AccountName);
            oLeopardReturn.SetTransactionWork(transactionWork);
            transactionWork.BeginTransition();
            if (EditMode == (int)EEditMode.Add)
            {
                // A new member's account gets both CustomerFlag and MemberFlag set to 1, and a
                // CRM_Customer row with status 1 is inserted below under the same ID, so every
                // member added here is also a customer.
                Account.ProviderFlag = 0;
                Account.CustomerFlag = 1;
                Account.MemberFlag = 1;
                Account.CreateTime = DateTimeUtil.GetDateTime();
                Account.EnabledFlag = 1;
                Account.Status = 1;
                lr = Account.x.Insert(transactionWork);
                if (lr.IsUnSuccess()) { return oLeopardReturn.ReturnError(lr, "新增账户失败"); }

                CRM_Customer Customer = new CRM_Customer();
                Customer.CustomerID = Account.AccountID;
                Customer.CustomerStatus = 1;
                lr = Customer.x.Insert(transactionWork);
                if (lr.IsUnSuccess()) { return oLeopardReturn.ReturnError(lr, "新增客户失败"); }

                // The member row takes the same account ID and is stored enabled with status 1;
                // any PointValue the caller set is kept as the starting balance.
                Member.MemberID = Account.AccountID;
                Member.EnabledFlag = 1;
                Member.MemberStatus = 1;
                lr = Member.x.Insert(transactionWork);
                if (lr.IsUnSuccess()) { return oLeopardReturn.ReturnError(lr, "新增会员失败"); }

                // An opening point-change row is written as an Increase whose change value and
                // after value both equal the starting PointValue, so the point history begins at
                // the initial balance. It carries no voucher link (type 0, empty number, ID 0) and
                // records the current operator and time.
                CRM_MemberPointChange mc = new CRM_MemberPointChange();
                mc.MemberID = Member.MemberID;
                mc.ChangeDate = DateTimeUtil.GetDateString();
                mc.ChangeType = (int)ECRMChangeType.CRMChangeType_Increase;
                mc.ChangePointValue = Member.PointValue;
                mc.AfterPointValue = Member.PointValue;
                mc.ChangeReason = string.Empty;
                mc.AssoVoucherType = 0;
                mc.AssoVoucherNo = string.Empty;
                mc.AssoVoucherID = 0;
                mc.OperatorID = SolroTiaFactory.GetSolroTiaUserContext().Operator.OperatorID;
                mc.CreateTime = DateTime.Now;
                mc.Status = (int)ERecordStatus.Status_Normal;
                lr = mc.x.Insert(transactionWork);
                if (lr.IsUnSuccess()) { return oLeopardReturn.ReturnError(lr, "插入会员积分变动记录失败"); }
            }
            else
            {
                // Edit mode writes only the account and member rows; the customer row created at
                // add time is not touched. An unsuccessful account update whose ReturnCode is
                // "0001" is let through, so the member update still runs; any other failure ends
                // the save.
                lr = Account.x.UpdateByIdentity(transactionWork);
                if (lr.IsUnSuccess() && lr.ReturnCode != "0001") { return oLeopardReturn.ReturnError(lr, "更新账户失败"); }

                lr = Member.x.Update(transactionWork);
                if (lr.IsUnSuccess()) { return oLeopardReturn.ReturnError(lr, "更新会员失败"); }
            }
            return oLeopardReturn.ReturnSuccess();
        }


        /// <summary>
        /// 删除会员纪录
        /// </summary>
        /// <param name="MemberID"></param>
        /// <returns></returns>
		public LeopardReturn DeleteMember(int MemberID)
        {
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                LeopardRemotingRequest rr = new LeopardRemotingRequest(this);
                rr.AddNonRefRequestField("MemberID", MemberID);
                return rr.Call();
            }
            
            LeopardReturn lr;
            LeopardReturn oLeopardReturn = new LeopardReturn();
            CRM_Member Member = new CRM_Member();
            Member.MemberID = MemberID;
            // The member row is deleted first, outside any transaction.
            lr = Member.x.Delete();
            if (lr.IsUnSuccess()) { return oLeopardReturn.ReturnError(lr, "删除会员失败"); }
            // The account delete's failure is ignored, as in DeleteCustomer, so success is
            // returned once the member row is gone.
            lr = TryDeleteAccount(MemberID);
            if (lr.IsUnSuccess())
            {
                //什么也不做
            }
            return oLeopardReturn.ReturnSuccess();
        }



        /// <summary>
        /// 改变会员状态
        /// </summary>
        /// <param name="MemberID"></param>
        /// <param name="MemberStatus"></param>
        /// <returns></returns>
        public LeopardReturn ChangeMemberStatus(int MemberID, int MemberStatus)
        {
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                LeopardRemotingRequest rr = new LeopardRemotingRequest(this);
                rr.AddNonRefRequestField("MemberID", MemberID);
                rr.AddNonRefRequestField("MemberStatus", MemberStatus);
                return rr.Call();
            }

            LeopardReturn lr;
            LeopardReturn oLeopardReturn = new LeopardReturn();
            CRM_Member a = new CRM_Member();
            a.MemberID = MemberID;
            // Uses Select and Update with only MemberID set, rather than the ByIdentity calls used
            // for accounts. Otherwise it mirrors ChangeAccountStatus: a failed load reads as
            // "member not found", and a same-status request is refused with the EMemberStatus
            // dictionary text.
            lr = a.x.Select();
            if (lr.IsUnSuccess()) { return oLeopardReturn.ReturnError(lr, "会员不存在"); }
            if (a.MemberStatus == MemberStatus)
            {
                string s = string.Format("该会员状态已经是{0:S}状态", LeopardFactory.GetDictCache().GetDictItemValue("EMemberStatus", MemberStatus));
                return oLeopardReturn.ReturnError(s);
            }
            a.MemberStatus = MemberStatus;
            lr = a.x.Update();
            if (lr.IsUnSuccess()) { return oLeopardReturn.ReturnError(lr, "更新会员状态失败"); }
            return oLeopardReturn.ReturnSuccess();
        }

		/// <summary>
        /// 查询会员总数
        /// </summary>
		/// <param name="MemberID"></param>
		/// <param name="MemberNo"></param>
		/// <param name="AccountName"></param>
		/// <param name="WordKey"></param>
		/// <param name="MemberCategoryID"></param>
		/// <param name="Telphone"></param>
		/// <param name="MobilePhone"></param>
		/// <param name="FromDate"></param>
		/// <param name="ToDate"></param>
		/// <param name="EnabledFlag"></param>
		/// <param name="MemberStatus"></param>
        /// <returns></returns>
        public LeopardReturn QueryMemberCount(
                int MemberID,
                string MemberNo,
                string AccountName,
                string WordKey,
                int MemberCategoryID,
                string Telphone,
                string MobilePhone,
                string FromDate,
                string ToDate,
				int EnabledFlag,
				int MemberStatus)
        {
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                LeopardRemotingRequest rr = new LeopardRemotingRequest(this);
                rr.AddNonRefRequestField("MemberID", MemberID);
                rr.AddNonRefRequestField("MemberNo", MemberNo);
                rr.AddNonRefRequestField("AccountName", AccountName);
                rr.AddNonRefRequestField("WordKey", WordKey);
                rr.AddNonRefRequestField("MemberCategoryID", MemberCategoryID);
                rr.AddNonRefRequestField("Telphone", Telphone);
                rr.AddNonRefRequestField("MobilePhone", MobilePhone);
                rr.AddNonRefRequestField("FromDate", FromDate);
                rr.AddNonRefRequestField("ToDate", ToDate);
                rr.AddNonRefRequestField("MemberStatus", MemberStatus);
                rr.AddNonRefRequestField("EnabledFlag", EnabledFlag);
                return rr.Call();
            }

            // MemberNo, Telphone and MobilePhone are wrapped for substring matching, so a number
            // fragment matches any stored number that contains it. MemberCategoryID 0 means any
            // category.
            Hashtable arguments = new Hashtable();
            arguments["DomainID"] = LeopardFactory.GetDomainID();
            arguments["MemberID"] = MemberID;
            arguments["MemberNo"] = "%" + MemberNo + "%";
            arguments["AccountName"] = "%" + AccountName + "%";
            arguments["WordKey"] = "%" + WordKey + "%";
            arguments["MemberCategoryID"] = MemberCategoryID;
            arguments["Telphone"] = "%" + Telphone + "%";
            arguments["MobilePhone"] = "%" + MobilePhone + "%";
            arguments["FromDate"] = FromDate;
            arguments["ToDate"] = ToDate;
            arguments["MemberStatus"] = MemberStatus;
            arguments["EnabledFlag"] = EnabledFlag;

            string sqlWhere = "a.DomainID=@DomainID";
            if (MemberID != 0)
                sqlWhere += " and a.MemberID=@MemberID";
            if (!string.IsNullOrEmpty(MemberNo))
                sqlWhere += " and a.MemberNo like @MemberNo";
            if (!string.IsNullOrEmpty(AccountName))
                sqlWhere += " and b.AccountName like @AccountName";
            if (!string.IsNullOrEmpty(WordKey))
                sqlWhere += " and b.WordKey like @WordKey";
            if (MemberCategoryID != 0)
                sqlWhere += " and a.MemberCategoryID=@MemberCategoryID";
            if (!string.IsNullOrEmpty(Telphone))
                sqlWhere += " and a.Telphone like @Telphone";
            if (!string.IsNullOrEmpty(MobilePhone))
                sqlWhere += " and a.MobilePhone like @MobilePhone";            

            // AddDate is bounded by the FromDate and ToDate strings inclusively; an empty bound is
            // skipped.
            if (!string.IsNullOrEmpty(FromDate))
                sqlWhere += " and a.AddDate>=@FromDate";
            if (!string.IsNullOrEmpty(ToDate))
                sqlWhere += " and a.AddDate<=@ToDate";
            
            // MemberStatus filters only when it is above zero, and EnabledFlag uses -1 for "any".
            // So EnabledFlag 0 keeps only rows whose EnabledFlag is 0.
            if (MemberStatus > 0)
                sqlWhere += " and a.MemberStatus=@MemberStatus";
            if (EnabledFlag!=-1)
                sqlWhere+=" and a.EnabledFlag=@EnabledFlag";

            // The account join is needed only for the AccountName and WordKey filters. When either
            // is used, members without an account row drop out of the count.
            string sql = "select count(*) from CRM_Member a"
                + "  left join CRM_Account b on a.DomainID=b.DomainID and a.MemberID=b.AccountID"
                + "  where " + sqlWhere;
            return DatabaseFactory.GetCurrent().ExecuteScalar(sql, arguments);
        }

		/// <summary>
        /// 查询会员列表
        /// </summary>
		/// <param name="MemberID"></param>
		/// <param name="MemberNo"></param>
		/// <param name="AccountName"></param>
		/// <param name="WordKey"></param>
		/// <param name="MemberCategoryID"></param>
		/// <param name="Telphone"></param>
		/// <param name="MobilePhone"></param>
		/// <param name="FromDate"></param>
		/// <param name="ToDate"></param>
		/// <param name="EnabledFlag"></param>
		/// <param name="MemberStatus"></param>
		/// <param name="StartIndex"></param>
		/// <param name="MaxCount"></param>
        /// <returns></returns>
        public LeopardReturn QueryMemberList(
                int MemberID,
                string MemberNo,
                string AccountName,
                string WordKey,
                int MemberCategoryID,
                string Telphone,
                string MobilePhone,
                string FromDate,
                string ToDate,
				int EnabledFlag,
				int MemberStatus,
				int StartIndex,
				int MaxCount)
        {
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                LeopardRemotingRequest rr = new LeopardRemotingRequest(this);
                rr.AddNonRefRequestField("MemberID", MemberID);
                rr.AddNonRefRequestField("MemberNo", MemberNo);
                rr.AddNonRefRequestField("AccountName", AccountName);
                rr.AddNonRefRequestField("WordKey", WordKey);
                rr.AddNonRefRequestField("MemberCategoryID", MemberCategoryID);
                rr.AddNonRefRequestField("Telphone", Telphone);
                rr.AddNonRefRequestField("MobilePhone", MobilePhone);
                rr.AddNonRefRequestField("FromDate", FromDate);
                rr.AddNonRefRequestField("ToDate", ToDate);
                rr.AddNonRefRequestField("EnabledFlag", EnabledFlag);
                rr.AddNonRefRequestField("MemberStatus", MemberStatus);
                rr.AddNonRefRequestField("StartIndex", StartIndex);
                rr.AddNonRefRequestField("MaxCount", MaxCount);
                return rr.Call();
            }

            Hashtable arguments = new Hashtable();
            arguments["DomainID"] = LeopardFactory.GetDomainID();
            arguments["MemberID"] = MemberID;
            arguments["MemberNo"] = "%" + MemberNo + "%";
            arguments["AccountName"] = "%" + AccountName + "%";
            arguments["WordKey"] = "%" + WordKey + "%";
            arguments["MemberCategoryID"] = MemberCategoryID;
            arguments["Telphone"] = "%" + Telphone + "%";
            arguments["MobilePhone"] = "%" + MobilePhone + "%";
            arguments["FromDate"] = FromDate;
            arguments["ToDate"] = ToDate;
            arguments["MemberStatus"] = MemberStatus;
            arguments["EnabledFlag"] = EnabledFlag;

            // The WHERE clause is built the same way as QueryMemberCount's, so the count and the
            // paged list agree.
            string sqlWhere = "a.DomainID=@DomainID";
            if (MemberID != 0)
                sqlWhere += " and a.MemberID=@MemberID";
            if (!string.IsNullOrEmpty(MemberNo))
                sqlWhere += " and a.MemberNo like @MemberNo";
            if (!string.IsNullOrEmpty(AccountName))
                sqlWhere += " and b.AccountName like @AccountName";
            if (!string.IsNullOrEmpty(WordKey))
                sqlWhere += " and b.WordKey like @WordKey";
            if (MemberCategoryID != 0)
                sqlWhere += " and a.MemberCategoryID=@MemberCategoryID";
            if (!string.IsNullOrEmpty(Telphone))
                sqlWhere += " and a.Telphone like @Telphone";
            if (!string.IsNullOrEmpty(MobilePhone))
                sqlWhere += " and a.MobilePhone like @MobilePhone";

            if (!string.IsNullOrEmpty(FromDate))
                sqlWhere += " and a.AddDate>=@FromDate";
            if (!string.IsNullOrEmpty(ToDate))
                sqlWhere += " and a.AddDate<=@ToDate";

            if (MemberStatus > 0)
                sqlWhere += " and a.MemberStatus=@MemberStatus";
            if (EnabledFlag != -1)
                sqlWhere += " and a.EnabledFlag=@EnabledFlag";

            // Only three account columns and the category name are added to the member columns.
            // The category join is left, so a member whose MemberCategoryID has no matching
            // category still appears, with a null MemberCategoryName.
            string sql = "select a.*,b.AccountID,b.AccountNo,b.AccountName"
                + ",c.MemberCategoryName"
                + " from CRM_Member a"
                + "  left join CRM_Account b on a.DomainID=b.DomainID and a.MemberID=b.AccountID"
                + "  left join CRM_MemberCategory c on a.DomainID=c.DomainID and a.MemberCategoryID=c.MemberCategoryID"
                + "  where " + sqlWhere;
            return DatabaseFactory.GetCurrent().GetDataTable(sql, arguments, StartIndex, MaxCount);
        }


        /// <summary>
        /// 查询会员生日列表，统计查询
        /// </summary>
        /// <param name="FromDate"></param>
        /// <param name="ToDate"></param>
        /// <param name="StartIndex"></param>
        /// <param name="MaxCount"></param>
        /// <returns></returns>
        public LeopardReturn QueryMemberBirthdayList( string FromDate, string ToDate, int StartIndex, int MaxCount)
        {
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                LeopardRemotingRequest rr = new LeopardRemotingRequest(this);
                rr.AddNonRefRequestField("FromDate", FromDate);
                rr.AddNonRefRequestField("ToDate", ToDate);
                rr.AddNonRefRequestField("StartIndex", StartIndex);
                rr.AddNonRefRequestField("MaxCount", MaxCount);
                return rr.Call();
            }

            Hashtable arguments = new Hashtable();
            arguments["DomainID"] = LeopardFactory.GetDomainID();
            arguments["FromDate"] = FromDate;
            arguments["ToDate"] = ToDate;

            // Birthday is compared with FromDate and ToDate as whole values, with inclusive
            // bounds. QueryMemberSummary, by contrast, matches only the end of the Birthday text.
            string sqlWhere = "a.DomainID=@DomainID";
            if (!string.IsNullOrEmpty(FromDate))
                sqlWhere += " and a.Birthday>=@FromDate";
            if (!string.IsNullOrEmpty(ToDate))
                sqlWhere += " and a.Birthday<=@ToDate";

            // Returns only the member number, birthday and mobile phone, with the account name and
            // category name joined in; paging is by StartIndex and MaxCount.
            string sql = "select a.MemberNo,a.Birthday,a.MobilePhone"
                + ",b.AccountName"
                + ",c.MemberCategoryName"
                + " from CRM_Member a"
                + "  left join CRM_Account b on a.DomainID=b.DomainID and a.MemberID=b.AccountID"
                + "  left join CRM_MemberCategory c on a.DomainID=c.DomainID and a.MemberCategoryID=c.MemberCategoryID"
                + "  where " + sqlWhere;
            return DatabaseFactory.GetCurrent().GetDataTable(sql, arguments, StartIndex, MaxCount);
        }

        #endregion

        #region 会员级别管理

        /// <summary>
        /// 保存会员级别纪录
        /// </summary>
        /// <param name="EditMode"></param>
        /// <param name="MemberCategory"></param>
        /// <returns></returns>
		public LeopardReturn SaveMemberCategory(int EditMode,CRM_MemberCategory MemberCategory)
        {
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                LeopardRemotingRequest rr = new LeopardRemotingRequest(this);
                rr.AddNonRefRequestField("EditMode", EditMode);
                rr.AddRefRequestField("MemberCategory", MemberCategory);
                return rr.Call();
            }
            
            // No transaction and no defaults are filled in: Add inserts, any other EditMode
            // updates by identity, and the entity layer's result is returned as is.
            if (EditMode == (int)EEditMode.Add)
            {
                return MemberCategory.x.Insert();
            }
            return MemberCategory.x.UpdateByIdentity();
        }


        /// <summary>
        /// 删除会员级别纪录
        /// </summary>
        /// <param name="MemberCategoryID"></param>
        /// <returns></returns>
		public LeopardReturn DeleteMemberCategory(int MemberCategoryID)
        {
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                LeopardRemotingRequest rr = new LeopardRemotingRequest(this);
                rr.AddNonRefRequestField("MemberCategoryID", MemberCategoryID);
                return rr.Call();
            }
            
            LeopardReturn lr;
            LeopardReturn oLeopardReturn = new LeopardReturn();
            TransactionWork dw = DatabaseFactory.GetCurrent().GetTransactionWork();

            // Before deleting, ConjunctionDetector is given the category ID as the source and
            // CRM_Member.MemberCategoryID as the target. If it reports unsuccess, its error is
            // copied into the return and the category is kept; only member rows are checked this
            // way.
            ConjunctionDetector cd = new ConjunctionDetector();
            cd.AddSourceField("MemberCategoryID", MemberCategoryID);
            cd.AddTargetItem("CRM_Member","MemberCategoryID");
            lr = cd.Run();
            if (lr.IsUnSuccess()) { oLeopardReturn.SetError(lr);return oLeopardReturn; }

            CRM_MemberCategory MemberCategory = new CRM_MemberCategory();
            MemberCategory.MemberCategoryID = MemberCategoryID;
            // The delete runs only after the reference check passes, and its result is returned
            // directly.
            return MemberCategory.x.DeleteByIdentity();
        }

        /// <summary>
        /// 查询会员级别总数
        /// </summary>
        /// <returns></returns>
        public LeopardReturn QueryMemberCategoryCount()
        {
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                LeopardRemotingRequest rr = new LeopardRemotingRequest(this);
                return rr.Call();
            }
            
            string sql = string.Empty;
            // The domain ID is concatenated into the SQL text rather than passed as a parameter,
            // so ExecuteScalar gets no argument table. The domain is the only filter.
            sql = "select count(*) from CRM_MemberCategory a"
                + "  where a.DomainID=" + LeopardFactory.GetDomainID().ToString();
            return DatabaseFactory.GetCurrent().ExecuteScalar(sql);
        }


        /// <summary>
        /// 查询会员级别列表
        /// </summary>
        /// <param name="StartIndex"></param>
        /// <param name="MaxCount"></param>
        /// <returns></returns>
        public LeopardReturn QueryMemberCategoryList(int StartIndex, int MaxCount)
        {
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                LeopardRemotingRequest rr = new LeopardRemotingRequest(this);
                rr.AddNonRefRequestField("StartIndex", StartIndex);
                rr.AddNonRefRequestField("MaxCount", MaxCount);
                return rr.Call();
            }
            
            string sql = string.Empty;
            // The price concession group is left-joined for its name, so categories without a
            // group still appear, with a null PriceConcessionGroupName. Paging uses the overload
            // without arguments.
            sql = "select a.*,b.PriceConcessionGroupName"
                + " from CRM_MemberCategory a"
                + "  left join BSC_PriceConcessionGroup b on a.DomainID=b.DomainID and a.PriceConcessionGroupID=b.PriceConcessionGroupID"
                + "  where a.DomainID=" + LeopardFactory.GetDomainID().ToString();
            return DatabaseFactory.GetCurrent().GetDataTable(sql, StartIndex, MaxCount);
        }

        #endregion

        #region 会员积分管理

        /// <summary>
        /// 查询会员积分记录
        /// </summary>
        /// <param name="MemberID"></param>
        /// <param name="ChangeType"></param>
        /// <param name="FromDate"></param>
        /// <param name="ToDate"></param>
        /// <param name="Status"></param>
        /// <param name="StartIndex"></param>
        /// <param name="MaxCount"></param>
        /// <returns></returns>
        public LeopardReturn QueryMemberPointChangeList(int MemberID, int ChangeType, string FromDate, string ToDate, int Status, int StartIndex, int MaxCount)
        {
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                LeopardRemotingRequest rr = new LeopardRemotingRequest(this);
                rr.AddNonRefRequestField("MemberID", MemberID);
                rr.AddNonRefRequestField("ChangeType", ChangeType);
                rr.AddNonRefRequestField("FromDate", FromDate);
                rr.AddNonRefRequestField("ToDate", ToDate);
                rr.AddNonRefRequestField("Status", Status);
                rr.AddNonRefRequestField("StartIndex", StartIndex);
                rr.AddNonRefRequestField("MaxCount", MaxCount);
                return rr.Call();
            }

            Hashtable arguments = new Hashtable();
            arguments["DomainID"] = LeopardFactory.GetDomainID();
            arguments["MemberID"] = MemberID;
            arguments["ChangeType"] = ChangeType;
            arguments["FromDate"] = FromDate;
            arguments["ToDate"] = ToDate;
            arguments["Status"] = Status;

            string sql = string.Empty;
            string sWhere = string.Empty;
            // MemberID, ChangeType and Status use 0 for "any", and the date bounds compare
            // ChangeDate inclusively as strings.
            sWhere = " a.DomainID= @DomainID";
            if (MemberID != 0)
                sWhere += " and a.MemberID=@MemberID";
            if (ChangeType != 0)
                sWhere += " and a.ChangeType=@ChangeType";
            if (!string.IsNullOrEmpty(FromDate))
                sWhere += " and a.ChangeDate>=@FromDate";
            if (!string.IsNullOrEmpty(ToDate))
                sWhere += " and a.ChangeDate<=@ToDate";
            if (Status != 0)
                sWhere += " and a.Status=@Status";

            // The account join runs through the member row (c.AccountID=b.MemberID), so MemberName
            // is filled only when both the member and account rows exist. Rows are ordered newest
            // CreateTime first.
            sql = "select a.*,b.MemberNo,c.AccountName as MemberName,d.OperatorName"
                + " from CRM_MemberPointChange a"
                + " left join CRM_Member b on a.DomainID=b.DomainID and b.MemberID=a.MemberID"
                + "  left join CRM_Account c on a.DomainID=c.DomainID and c.AccountID=b.MemberID"
                + "  left join LPD_Operator d on a.DomainID=d.DomainID and d.OperatorID=a.OperatorID"
                + "  where " + sWhere + " order by a.CreateTime desc";
            return DatabaseFactory.GetCurrent().GetDataTable(sql, arguments, StartIndex, MaxCount);
        }


        /// <summary>
        /// 提交会员积分变动纪录
        /// </summary>
        /// <param name="RequestParameter"></param>
        /// <returns></returns>
        public LeopardReturn SubmitMemberPointChange(MemberPointChangeRequestParameter RequestParameter)
        {
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                LeopardRemotingRequest rr = new LeopardRemotingRequest(this);
                // The whole RequestParameter object is sent as one non-ref field, whereas the Save
                // methods send entities with AddRefRequestField.
                rr.AddNonRefRequestField("RequestParameter", RequestParameter);
                return rr.Call();
            }

            LeopardReturn lr;
            LeopardReturn oLeopardReturn = new LeopardReturn();
            // Wraps the transactional overload in a transaction of its own: begin, run, roll back
            // and return the error on failure, otherwise commit. Callers that already hold a
            // transaction call the overload directly, so the points change commits or rolls back
            // with their other writes.
            TransactionWork tw = DatabaseFactory.GetCurrent().GetTransactionWork();
            tw.BeginTransition();
            lr = SubmitMemberPointChange(tw, RequestParameter);
            if (lr.IsUnSuccess()) { tw.Rollback(); return oLeopardReturn.ReturnError(lr); }
            tw.Commit();
            return oLeopardReturn.ReturnSuccess();
        }

        /// <summary>
        /// 提交会员积分变动纪录
        /// </summary>
        /// <param name="transactionWork"></param>
        /// <param name="RequestParameter"></param>
        /// <returns></returns>
        public LeopardReturn SubmitMemberPointChange(TransactionWork transactionWork, MemberPointChangeRequestParameter RequestParameter)
        {
            LeopardReturn lr;
            LeopardReturn oLeopardReturn = new LeopardReturn();
            CRM_Member Member = new CRM_Member();
            Member.MemberID = RequestParameter.MemberID;

            // The member is read inside the given transaction so the new total starts from its
            // current PointValue. Any failure is reported as a missing member, and the underlying
            // result is not attached.
            lr = Member.x.Select(transactionWork);
            if (lr.IsUnSuccess()) { return oLeopardReturn.ReturnError(string.Format("会员记录[{0:D}]不存在",RequestParameter.MemberID)); }

            // Only CRMChangeType_Decrease subtracts; every other ChangeType adds. ChangePointValue
            // is used with its sign as given.
            if (RequestParameter.ChangeType == (int)ECRMChangeType.CRMChangeType_Decrease)
                Member.PointValue -= RequestParameter.ChangePointValue;
            else
                Member.PointValue += RequestParameter.ChangePointValue;
            // The non-negative rule is checked on the new total before anything is written. For
            // example, 30 points with a Decrease of 50 gives -20, and the call fails with nothing
            // inserted or updated.
            if (Member.PointValue < 0)
            {
                return oLeopardReturn.ReturnError("会员积分不能小于零");
            }
            CRM_MemberPointChange mc = new CRM_MemberPointChange();
            mc.MemberID = Member.MemberID;
            // An empty ChangeDate falls back to today's date string. AfterPointValue stores the
            // new total, so each history row shows the balance after it.
            mc.ChangeDate = (string.IsNullOrEmpty(RequestParameter.ChangeDate)?DateTimeUtil.GetDateString():RequestParameter.ChangeDate);
            mc.ChangeType = RequestParameter.ChangeType;
            mc.ChangePointValue = RequestParameter.ChangePointValue;
            mc.AfterPointValue = Member.PointValue;
            mc.ChangeReason = RequestParameter.ChangeReason;
            mc.AssoVoucherType = RequestParameter.AssoVoucherType;
            mc.AssoVoucherNo = RequestParameter.AssoVoucherNo;
            mc.AssoVoucherID = RequestParameter.AssoVoucherID;
            mc.OperatorID = SolroTiaFactory.GetSolroTiaUserContext().Operator.OperatorID;
            mc.CreateTime = DateTime.Now;
            mc.Status = (int)ERecordStatus.Status_Normal;
            // The history row is inserted before the member's PointValue is saved. If the update
            // fails, the insert is still in the caller's transaction until it is rolled back.
            lr = mc.x.Insert(transactionWork);
            if (lr.IsUnSuccess()) { return oLeopardReturn.ReturnError(lr, "插入会员积分变动记录失败"); }
            lr = Member.x.Update(transactionWork);
            if (lr.IsUnSuccess()) { return oLeopardReturn.ReturnError(lr, "更新会员积分值失败"); }
            return oLeopardReturn.ReturnSuccess();
        }

        /// <summary>
        /// 取消会员积分变动纪录
        /// </summary>
        /// <param name="MemberID"></param>
        /// <param name="AssoVoucherType"></param>
        /// <param name="AssoVoucherNo"></param>
        /// <param name="AssociateID"></param>
        /// <returns></returns>
        public LeopardReturn CancelMemberPointChange(int MemberID, int AssoVoucherType, string AssoVoucherNo, int AssociateID)
        {
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                LeopardRemotingRequest rr = new LeopardRemotingRequest(this);
                rr.AddNonRefRequestField("MemberID", MemberID);
                rr.AddNonRefRequestField("AssoVoucherType", AssoVoucherType);
                rr.AddNonRefRequestField("AssoVoucherNo", AssoVoucherNo);
                rr.AddNonRefRequestField("AssociateID", AssociateID);
                return rr.Call();
            }

            LeopardReturn lr;
            LeopardReturn oLeopardReturn = new LeopardReturn();
            // Same begin, rollback-on-failure, commit wrapper as the one-argument
            // SubmitMemberPointChange, around the transactional cancel.
            TransactionWork tw = DatabaseFactory.GetCurrent().GetTransactionWork();
            tw.BeginTransition();
            lr = CancelMemberPointChange(tw, MemberID, AssoVoucherType, AssoVoucherNo, AssociateID);
            if (lr.IsUnSuccess()) { tw.Rollback(); return oLeopardReturn.ReturnError(lr); }
            tw.Commit();
            return oLeopardReturn.ReturnSuccess();
        }


        /// <summary>
        /// 取消会员积分变动纪录
        /// </summary>
        /// <param name="transactionWork"></param>
        /// <param name="MemberID"></param>
        /// <param name="AssoVoucherType"></param>
        /// <param name="AssoVoucherNo"></param>
        /// <param name="AssociateID"></param>
        /// <returns></returns>
        public LeopardReturn CancelMemberPointChange(TransactionWork transactionWork, int MemberID, int AssoVoucherType, string AssoVoucherNo, int AssociateID)
        {
            LeopardReturn lr;
            LeopardReturn oLeopardReturn = new LeopardReturn();
            CRM_Member Member = new CRM_Member();
            Member.MemberID = MemberID;

            // The member is loaded first so its current PointValue is the base for the reversal. A
            // failed load returns "no record" without the underlying result.
            lr = Member.x.Select(transactionWork);
            if (lr.IsUnSuccess()) { return oLeopardReturn.ReturnError(string.Format("查询会员[{0:D}]无记录", MemberID)); }

            // The change is found by voucher type, voucher number and AssoVoucherID among Normal
            // rows. Exactly one must match, which also means a second cancel of the same change
            // fails instead of reversing it twice.
            EntityQueryer qy = new EntityQueryer("CRM_MemberPointChange");
            qy.AddFilter("AssoVoucherType", AssoVoucherType);
            qy.AddFilter("AssoVoucherNo", AssoVoucherNo);
            qy.AddFilter("AssoVoucherID", AssociateID);
            qy.AddFilter("Status", (int)ERecordStatus.Status_Normal);
            lr = qy.Query(transactionWork);
            if (lr.IsUnSuccess()) { return oLeopardReturn.ReturnError(lr, "查询会员积分变动失败"); }
            if (qy.EntityCount != 1) { return oLeopardReturn.ReturnError("查询会员积分变动无记录"); }

            CRM_MemberPointChange mc = (CRM_MemberPointChange)qy.GetEntity(0);
            // The history row is marked Cancel before the member's points are adjusted; both
            // writes share the caller's transaction.
            mc.Status = (int)ERecordStatus.Status_Cancel;
            lr = mc.x.UpdateByIdentity(transactionWork);
            if (lr.IsUnSuccess()) { return oLeopardReturn.ReturnError(lr, "更新会员积分变动状态失败"); }

            // The reversal undoes the original direction: a Decrease of 20 adds 20 back, and any
            // other type subtracts its value, so 100 points after an Increase of 30 become 70.
            // Unlike the submit path, the resulting total is not checked for falling below zero.
            Member.PointValue += (mc.ChangeType == (int)ECRMChangeType.CRMChangeType_Decrease ? mc.ChangePointValue : -mc.ChangePointValue);
            lr = Member.x.Update(transactionWork);
            if (lr.IsUnSuccess()) { return oLeopardReturn.ReturnError(lr, "更新会员积分值失败"); }
            return oLeopardReturn.ReturnSuccess();
        }


        #endregion

        #region CRM汇总统计

        /// <summary>
        /// 查询客户关系管理汇总数据
        /// </summary>
        /// <returns></returns>
        public LeopardReturn QueryMemberSummary()
        {
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                LeopardRemotingRequest rr = new LeopardRemotingRequest(this);
                return rr.Call();
            }

            string sql;
            LeopardReturn lr;
            LeopardReturn oLeopardReturn = new LeopardReturn();
            // Counts members whose Birthday text ends with today's date string minus its first
            // four characters, using like '%…'. If those first four characters are the year, every
            // member with today's month and day matches whatever their birth year. The domain ID
            // and date are formatted straight into the SQL.
            sql = string.Format("select count(*) from CRM_Member where DomainID={0:D} and Birthday like '%{1:S}'",LeopardFactory.GetDomainID(),DateTimeUtil.GetDateString().Substring(4));
            lr = DatabaseFactory.GetCurrent().ExecuteScalar(sql);
            if (lr.IsUnSuccess()) { return oLeopardReturn.ReturnError(lr, "查询会员今日过生日数量失败"); }
            // The count is placed on a fresh return under the MemberBirthdayCount key before
            // success is returned; a failed query returns an error instead and sets no value.
            oLeopardReturn.SetValue("MemberBirthdayCount", lr.ReturnValue);
            return oLeopardReturn.ReturnSuccess();
        }

        #endregion


    }


}
