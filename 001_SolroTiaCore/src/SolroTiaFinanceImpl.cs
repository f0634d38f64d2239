/*
 * Provides the finance operations: finance accounts and their balance changes, accounting
 * subjects, bank accounts, profit/loss entries, fixed-asset changes and summary reports. Each
 * service method other than the Submit/Cancel helpers first checks
 * LeopardConfigs.IsRemotingConnectMode. When that is set, the method packs its arguments into a
 * LeopardRemotingRequest for this service and returns the remote result. Otherwise it runs SQL
 * scoped to LeopardFactory.GetDomainID(), or works through entity objects. The Submit/Cancel
 * helpers take a TransactionWork from the caller and never begin, commit or roll it back;
 * SaveFinanceAccountChange and SaveProfitLossChange open the transaction, call them, and roll back
 * on any error they return. Balances are kept by read-modify-write: the row is loaded, its Balance
 * is adjusted in memory, and it is written back in the same transaction.
 */
using System;
using System.Collections;
using System.Data;
using System.Windows.Forms;
using Leopard.Util;
using Leopard.Data;
using Leopard.Remoting;
using Leopard.Cache;

namespace SolroTia.Core
{
    // 皓盟财务管理信息实现
    public class SolroTiaFinanceImpl : LeopardRemotingService
    {
        // 构造函数
        public SolroTiaFinanceImpl()
        {
        }

        // 查询财务账户记录数
        public LeopardReturn QueryFinanceAccountCount(
            string FinanceAccountName)
        {
            // In remoting mode the method only forwards its argument and returns whatever the
            // remote side reports; none of the local SQL below runs in this process.
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                LeopardRemotingRequest rr = new LeopardRemotingRequest(this);
                rr.AddNonRefRequestField("FinanceAccountName", FinanceAccountName);
                return rr.Call();
            } else {
                // 准备查询参数
                Hashtable parms = new Hashtable();
                // Every query is limited to the current domain, so only rows carrying this
                // DomainID are counted.
                parms["DomainID"] = LeopardFactory.GetDomainID();
                // Wrapping the name in % makes the LIKE a contains match, so "Cash" becomes
                // "%Cash%". The parameter is bound even when the name is null or empty, giving
                // "%%", but the SQL only refers to it when the name is non-empty.
                parms["FinanceAccountName"] = "%" + FinanceAccountName + "%";

                // 准备查询SQL语句
                string sql = "select count(*) from FNC_FinanceAccount a where ";
                // 查询本企业的
                sql += " a.DomainID=@DomainID";
                // 查询财务账户名称
                if (!string.IsNullOrEmpty(FinanceAccountName))
                    sql += " and a.FinanceAccountName like @FinanceAccountName";

                // 查询
                return DatabaseFactory.GetCurrent().ExecuteScalar(sql, parms);
            }
        }

        // 查询财务账户列表
        public LeopardReturn QueryFinanceAccountList(
            string FinanceAccountName,
            int StartIndex,
            int MaxCount)
        {
            // Paging arguments are forwarded alongside the filter so the remote side can apply the
            // same window.
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                LeopardRemotingRequest rr = new LeopardRemotingRequest(this);
                rr.AddNonRefRequestField("FinanceAccountName", FinanceAccountName);
                rr.AddNonRefRequestField("StartIndex", StartIndex);
                rr.AddNonRefRequestField("MaxCount", MaxCount);
                return rr.Call();
            }
            else
            {
                // 准备查询参数
                Hashtable parms = new Hashtable();
                // The domain filter is always applied; the name filter below is added only for a
                // non-empty name.
                parms["DomainID"] = LeopardFactory.GetDomainID();
                parms["FinanceAccountName"] = "%" + FinanceAccountName + "%";

                // 准备查询SQL语句
                string sql = "select a.*,b.BankAccountNo,b.Province,b.City,b.OpenBranch from FNC_FinanceAccount a ";
                // The left join keeps finance accounts that have no linked bank account; for those
                // rows BankAccountNo, Province, City and OpenBranch come back null.
                sql += " left join FNC_BankAccount b on a.DomainID=b.DomainID and a.BankAccountID=b.BankAccountID ";
                sql += " where ";
                // 查询本企业的
                sql += " a.DomainID=@DomainID";
                // 查询财务账户名称
                if (!string.IsNullOrEmpty(FinanceAccountName))
                    sql += " and a.FinanceAccountName like @FinanceAccountName";

                // 查询
                return DatabaseFactory.GetCurrent().GetDataTable(sql, parms, StartIndex, MaxCount);
            }
        }

        // 保存财务账户
        public LeopardReturn SaveFinanceAccount(
            FNC_FinanceAccount FinanceAccount)
        {
            // The entity is sent with AddRefRequestField, while scalar arguments elsewhere use
            // AddNonRefRequestField.
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                LeopardRemotingRequest rr = new LeopardRemotingRequest(this);
                rr.AddRefRequestField("FinanceAccount", FinanceAccount);
                return rr.Call();
            }
            else
            {
                // lr is only used to build the not-found error below; the insert and update paths
                // return the entity call's own result.
                LeopardReturn lr = new LeopardReturn();

                // 设置科目编号
                FinanceAccount.SubjectNo = FinanceAccount.FinanceAccountCategory == 1 ? ESubjectNo.Cash : ESubjectNo.BankDeposit;

                // 插入
                if (FinanceAccount.FinanceAccountID <= 0)
                {
                    // SubjectNo has already been set before this branch, so new accounts carry it
                    // too. Category 1 maps to ESubjectNo.Cash, and every other category, for
                    // example 2, maps to ESubjectNo.BankDeposit. An ID of zero or below is treated
                    // as a new account.
                    return FinanceAccount.x.Insert();
                }

                // 原财务账户
                FNC_FinanceAccount OriFinanceAccount = new FNC_FinanceAccount();
                // For an existing account the stored row is loaded first and only the four fields
                // below are copied onto it. Every other column, such as Balance, keeps its
                // database value instead of being overwritten from the incoming object.
                OriFinanceAccount.FinanceAccountID = FinanceAccount.FinanceAccountID;
                // Any failure of this load, not only a missing row, is reported with the same
                // not-found message.
                LeopardReturn lret = OriFinanceAccount.x.SelectByIdentity();
                if (!lret.IsSuccess())
                {
                    return lr.ReturnError("财务账户不存在");
                }

                // 仅更新以下字段
                OriFinanceAccount.FinanceAccountName = FinanceAccount.FinanceAccountName;
                OriFinanceAccount.FinanceAccountCategory = FinanceAccount.FinanceAccountCategory;
                OriFinanceAccount.SubjectNo = FinanceAccount.SubjectNo;
                // The bank account link is copied as given, so a different BankAccountID relinks
                // the account.
                OriFinanceAccount.BankAccountID = FinanceAccount.BankAccountID;

                // 更新
                return OriFinanceAccount.x.Update();
            }
        }

        // 删除财务账户
        public LeopardReturn DeleteFinanceAccount(
            int FinanceAccountID)
        {
            // Deletion forwards only the ID in remoting mode.
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                LeopardRemotingRequest rr = new LeopardRemotingRequest(this);
                rr.AddNonRefRequestField("FinanceAccountID", FinanceAccountID);
                return rr.Call();
            }
            else
            {
                // Only the identity is set on a fresh entity before the delete call; no other
                // field is needed.
                FNC_FinanceAccount FinanceAccount = new FNC_FinanceAccount();
                FinanceAccount.FinanceAccountID = FinanceAccountID;
                return FinanceAccount.x.DeleteByIdentity();
            }
        }

        // 查询财务账户变动
        public LeopardReturn QueryFinanceAccountChanges(
            int FinanceAccountID,
            string FromDate,
            string ToDate)
        {
            // All three filter values are forwarded, including a zero ID or empty dates.
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                LeopardRemotingRequest rr = new LeopardRemotingRequest(this);
                rr.AddNonRefRequestField("FinanceAccountID", FinanceAccountID);
                rr.AddNonRefRequestField("FromDate", FromDate);
                rr.AddNonRefRequestField("ToDate", ToDate);
                return rr.Call();
            }
            else
            {
                // 准备查询参数
                Hashtable parms = new Hashtable();
                // All four parameters are always bound. @FinanceAccountID, @FromDate and @ToDate
                // are referenced only when their filter is appended below.
                parms["DomainID"] = LeopardFactory.GetDomainID();
                parms["FinanceAccountID"] = FinanceAccountID;
                parms["FromDate"] = FromDate;
                parms["ToDate"] = ToDate;

                // 准备查询SQL语句
                string sWhere = "a.DomainID=@DomainID";
                // An ID of zero or below returns changes for every account in the domain.
                if (FinanceAccountID > 0)
                    sWhere += " and a.FinanceAccountID = @FinanceAccountID";
                // A null or empty bound leaves that side of the range open; both bounds are
                // inclusive.
                if (!string.IsNullOrEmpty(FromDate))
                    sWhere += " and a.ChangeDate >= @FromDate";
                if (!string.IsNullOrEmpty(ToDate))
                    sWhere += " and a.ChangeDate <= @ToDate";
                // Left joins keep each change row even when its account, employee or operator row
                // is absent; those name columns are then null.
                string sql = "select a.*,b.FinanceAccountName,d.EmployeeName,e.OperatorName from FNC_FinanceAccountChange a ";
                sql += " left join FNC_FinanceAccount b on a.DomainID=b.DomainID and a.FinanceAccountID=b.FinanceAccountID ";
                sql += " left join BSC_Employee d on a.DomainID=d.DomainID and a.EmployeeID=d.EmployeeID ";
                sql += " left join LPD_Operator e on a.DomainID=e.DomainID and a.OperatorID=e.OperatorID ";
                // The assembled filter replaces the placeholder through string.Format. The filter
                // holds only fixed text and @-parameter names, so the values themselves still
                // travel as parameters. Newest dates come first, and a higher change ID breaks
                // ties within a date.
                sql += " where {0:S} order by a.ChangeDate desc,a.FinanceAccountChangeID desc";
                sql = string.Format(sql, sWhere);

                // 执行查询
                return DatabaseFactory.GetCurrent().GetDataTable(sql, parms);
            }
        }

        // 保存财务账户变动
        public LeopardReturn SaveFinanceAccountChange(
            FNC_FinanceAccountChange FinanceAccountChange)
        {
            // The change entity is forwarded by reference in remoting mode.
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                LeopardRemotingRequest rr = new LeopardRemotingRequest(this);
                rr.AddRefRequestField("FinanceAccountChange", FinanceAccountChange);
                return rr.Call();
            }
            else
            {
                LeopardReturn lr = new LeopardReturn();

                // 开始事务
                TransactionWork transaction = DatabaseFactory.GetCurrent().GetTransactionWork();
                // This method owns the transaction. SubmitFinanceAccountChange only uses it, so
                // the rollback and commit below are the only places where it is closed.
                transaction.BeginTransition();

                // 保存
                LeopardReturn lret = SubmitFinanceAccountChange(transaction, FinanceAccountChange);
                // On failure, the rollback undoes whatever the helper already did, such as the
                // inserted change row, before the error is passed on.
                if (!lret.IsSuccess())
                {
                    transaction.Rollback();
                    return lr.ReturnError(lret);
                }

                // 提交事物
                transaction.Commit();

                // A fresh success result is returned after commit.
                return lr.ReturnSuccess();
            }
        }

        // 提交财务账户变动，增加转账记录
        public LeopardReturn SubmitFinanceAccountChange(
            TransactionWork transactionWork,
            FNC_FinanceAccountChange FinanceAccountChange)
        {
            // Expects an open transaction from the caller and does three steps on it in order. It
            // loads the target account, inserts the change row stamped with today's date and
            // Status 1, then applies the signed amount to the account's Balance. It returns at the
            // first failing step and leaves rollback to the transaction's owner.
            LeopardReturn lret;
            LeopardReturn lr = new LeopardReturn();

            // 查询财务账户
            FNC_FinanceAccount FinanceAccount = new FNC_FinanceAccount();
            FinanceAccount.FinanceAccountID = FinanceAccountChange.FinanceAccountID;
            // Loading the account first means a change that refers to an unknown account fails
            // before anything is inserted.
            lret = FinanceAccount.x.SelectByIdentity(transactionWork);
            if (!lret.IsSuccess())
            {
                return lr.ReturnError(lret, "查询财务账户失败");
            }

            // 插入财务账户变动
            FinanceAccountChange.ChangeDate = DateTimeUtil.GetDateString();
            // Any ChangeDate the caller set is replaced by the current date string. Status 1 is
            // the value CancelFinanceAccountChange later searches for.
            FinanceAccountChange.Status = 1;
            lret = FinanceAccountChange.x.Insert(transactionWork);
            if (!lret.IsSuccess())
            {
                return lr.ReturnError(lret, "插入财务账户变动记录失败");
            }

            // 科目变动金额
            double ChangeAmount = FinanceAccountChange.ChangeType == 1 ? Math.Abs(FinanceAccountChange.ChangeAmount) : -Math.Abs(FinanceAccountChange.ChangeAmount);

            // 更新财务账户余额
            FinanceAccount.Balance += ChangeAmount;
            // ChangeType 1 adds the absolute amount and any other type subtracts it, so the sign
            // the caller gives ChangeAmount does not matter. An amount of -30 with type 1 raises
            // Balance by 30, and 30 with type 2 lowers it by 30. The inserted row keeps
            // ChangeAmount as given.
            lret = FinanceAccount.x.UpdateByIdentity(transactionWork);
            if (!lret.IsSuccess()) {
                return lr.ReturnError(lret, "更新财务账户余额失败");
            }

            return lr.ReturnSuccess();
        }

        // 取消财务账户变动
        public LeopardReturn CancelFinanceAccountChange(
            TransactionWork transactionWork,
            int AssoVoucherType,
            string AssoVoucherNo)
        {
            // Reverses an active account change found by its voucher type and number. Inside the
            // caller's transaction it marks the change as Status 2 and moves the account Balance
            // back by the same absolute amount. It does not close the transaction.
            LeopardReturn lret;
            LeopardReturn lr = new LeopardReturn();

            // 查询生效的财务账户变动
            EntityQueryer eq = new EntityQueryer("FNC_FinanceAccountChange");
            eq.AddFilter("AssoVoucherType", AssoVoucherType);
            eq.AddFilter("AssoVoucherNo", AssoVoucherNo);
            // Only active rows (Status 1) are considered, so reversed changes are skipped.
            eq.AddFilter("Status", 1); // 1-生效
            lret = eq.Query(transactionWork);
            if (!lret.IsSuccess())
            {
                return lr.ReturnError(lret, "查询财务账户变动失败");
            }
            // Exactly one active change must match. No match, or several matches, both produce the
            // same no-record error that names the voucher.
            if (eq.EntityCount != 1)
            {
                return lr.ReturnError(string.Format("查询财务账户变动无记录[凭单类型:{0:D},凭单号:{1:S}]", AssoVoucherType, AssoVoucherNo));
            }
            // The single match is cast back to the change entity to read its account and amount.
            FNC_FinanceAccountChange FinanceAccountChange = (FNC_FinanceAccountChange)eq.GetEntity(0);

            // 查询财务账户
            FNC_FinanceAccount FinanceAccount = new FNC_FinanceAccount();
            FinanceAccount.FinanceAccountID = FinanceAccountChange.FinanceAccountID;
            // The account is loaded inside the same transaction, so its Balance reflects any
            // earlier writes in it.
            lret = FinanceAccount.x.SelectByIdentity(transactionWork);
            if (!lret.IsSuccess())
            {
                return lr.ReturnError(lret, "查询财务账户记录失败");
            }

            // 更新财务账户变动状态为撤销
            FinanceAccountChange.Status = 2;
            // Status 2 marks the row as reversed. A second cancel for the same voucher then finds
            // no active row and fails at the count check above.
            lret = FinanceAccountChange.x.UpdateByIdentity(transactionWork);
            if (!lret.IsSuccess())
            {
                return lr.ReturnError(lret, "更新财务账户变动状态失败");
            }

            // 科目变动金额
            double ChangeAmount = FinanceAccountChange.ChangeType == 2 ? Math.Abs(FinanceAccountChange.ChangeAmount) : -Math.Abs(FinanceAccountChange.ChangeAmount);

            // 更新财务账户余额
            FinanceAccount.Balance += ChangeAmount;
            // This mirrors the submit side: ChangeType 2 adds the absolute amount and any other
            // type subtracts it. A type-1 change of 30 that raised Balance by 30 is undone here by
            // subtracting 30; a type-2 change of 30 that lowered it is undone by adding 30.
            lret = FinanceAccount.x.UpdateByIdentity(transactionWork);
            if (!lret.IsSuccess())
            {
                return lr.ReturnError(lret, "更新财务账户记录失败");
            }

            // Success is returned only after both the status update and the balance update.
            return lr.ReturnSuccess();
        }

        // 查询会计科目
        public LeopardReturn QuerySubjects(
            string SubjectNo,
            string SubjectName,
            int SubjectCategory,
            string ParentSubjects)
        {
            // All four filters are forwarded, including empty strings and a zero category.
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                LeopardRemotingRequest rr = new LeopardRemotingRequest(this);
                rr.AddNonRefRequestField("SubjectNo", SubjectNo);
                rr.AddNonRefRequestField("SubjectName", SubjectName);
                rr.AddNonRefRequestField("SubjectCategory", SubjectCategory);
                rr.AddNonRefRequestField("ParentSubjects", ParentSubjects);
                return rr.Call();
            }
            else
            {
                // 准备查询参数
                Hashtable parms = new Hashtable();
                parms["DomainID"] = LeopardFactory.GetDomainID();
                parms["SubjectNo"] = "%" + SubjectNo + "%";
                parms["SubjectName"] = "%" + SubjectName + "%";
                // A SubjectCategory of zero or below is still bound but not filtered on, so all
                // categories are returned.
                parms["SubjectCategory"] = SubjectCategory;
                parms["ParentSubjects"] = ParentSubjects;

                // 准备查询语句
                string sQuery = "select a.*,b.SubjectName as ParentName from FNC_Subject a ";
                // The self-join fetches the parent's name by ParentNo; subjects with no matching
                // parent get a null ParentName.
                sQuery += " left join FNC_Subject b on a.DomainID=b.DomainID and a.ParentNo=b.SubjectNo ";
                // SubjectLevel above zero leaves level-0 rows out of every result.
                sQuery += " where a.SubjectLevel>0 ";
                // 查询本企业
                sQuery += " and a.DomainID=@DomainID";
                // 查询编号
                if (!string.IsNullOrEmpty(SubjectNo))
                    sQuery += " and a.SubjectNo like @SubjectNo";
                // 查询名称
                if (!string.IsNullOrEmpty(SubjectName))
                    sQuery += " and a.SubjectName like @SubjectName";
                // ParentSubjects is a comma-separated list of parent numbers written into an IN
                // list. Single quotes and spaces are removed, and each comma becomes ','. For
                // example, "101, 102" becomes ('101','102').
                if (!string.IsNullOrEmpty(ParentSubjects))
                    sQuery += " and a.ParentNo in ('" + ParentSubjects.Replace("'", "").Replace(" ", "").Replace(",", "','") + "')";
                // 查询类型
                if (SubjectCategory > 0)
                    sQuery += " and a.SubjectCategory = @SubjectCategory";

                // 执行查询语句
                return DatabaseFactory.GetCurrent().GetDataTable(sQuery, parms);
            }
        }

        // 保存会计科目
        public LeopardReturn SaveSubject(
            int EditMode,
            FNC_Subject Subject)
        {
            // The edit mode travels with the subject so the remote side can choose insert or
            // update.
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                LeopardRemotingRequest rr = new LeopardRemotingRequest(this);
                rr.AddNonRefRequestField("EditMode", EditMode);
                rr.AddRefRequestField("Subject", Subject);
                return rr.Call();
            }
            else
            {
                // 增加
                if (EditMode == (int)EEditMode.Add)
                {
                    // Add inserts the subject exactly as given; no field is filled in here.
                    return Subject.x.Insert();
                }

                // 修改
                else
                {
                    // Any EditMode other than EEditMode.Add takes this update branch, not only an
                    // explicit edit value.
                    return Subject.x.Update();
                }
            }
        }

        // 删除会计科目
        public LeopardReturn DeleteSubject(
            string SubjectNo)
        {
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                LeopardRemotingRequest rr = new LeopardRemotingRequest(this);
                rr.AddNonRefRequestField("SubjectNo", SubjectNo);
                return rr.Call();
            }
            else
            {
                // Only SubjectNo is set before Delete; SubmitSubjectChange also loads subjects by
                // SubjectNo alone.
                FNC_Subject Subject = new FNC_Subject();
                Subject.SubjectNo = SubjectNo;
                return Subject.x.Delete();
            }
        }

        // 提交科目变动
        public LeopardReturn SubmitSubjectChange(
            TransactionWork transactionWork,
            FNC_SubjectChange SubjectChange,
            ArrayList SubjectChangeDetails)
        {
            // Records a subject change header and its detail lines in the caller's transaction,
            // and applies each line to its subject's Balance. The header is inserted first so its
            // SubjectChangeID can be copied into every detail. The loop stops at the first failure
            // and leaves rollback to the caller.
            LeopardReturn lret;
            LeopardReturn lr = new LeopardReturn();

            // 插入科目变动记录
            SubjectChange.ChangeType = (int)ESubjectChangeType.OK; // 成功变动
            // ChangeType is forced to ESubjectChangeType.OK whatever the caller set;
            // CancelSubjectChange later filters on that value.
            lret = SubjectChange.x.Insert(transactionWork);
            if (!lret.IsSuccess())
            {
                return lr.ReturnError(lret, "插入科目变动记录失败");
            }

            // 循环每条科目变动记录
            foreach (FNC_SubjectChangeDetail SubjectChangeDetail in SubjectChangeDetails)
            {
                // 填充科目变动ID
                SubjectChangeDetail.SubjectChangeID = SubjectChange.SubjectChangeID;

                // 插入科目变动明变
                lret = SubjectChangeDetail.x.Insert(transactionWork);
                // A failed detail insert stops the loop, so earlier lines are already posted until
                // the owner rolls back.
                if (!lret.IsSuccess())
                {
                    return lr.ReturnError(lret, "插入科目变动明细记录失败");
                }

                // 查询科目
                FNC_Subject Subject = new FNC_Subject();
                Subject.SubjectNo = SubjectChangeDetail.SubjectNo;
                // The subject is reloaded on every iteration inside the transaction, so it sees
                // balances written by earlier lines.
                lret = Subject.x.Select(transactionWork);
                if (!lret.IsSuccess())
                {
                    return lr.ReturnError(lret, "查询科目记录失败");
                }

                // 更新科目余额
                if (SubjectChangeDetail.DCFlag == Subject.IncreaseDCFlag)
                {
                    // A line whose DCFlag equals the subject's IncreaseDCFlag raises Balance; any
                    // other flag lowers it. For a debit-increasing subject, a debit line of 100
                    // adds 100 and a credit line of 100 subtracts 100.
                    Subject.Balance += SubjectChangeDetail.ChangeAmount;
                }
                else
                {
                    Subject.Balance -= SubjectChangeDetail.ChangeAmount;
                }
                // Each subject is written back before the next line is read. Two lines on the same
                // subject therefore both take effect: the second reloads the balance the first
                // wrote.
                lret = Subject.x.Update(transactionWork);
                if (!lret.IsSuccess())
                {
                    return lr.ReturnError(lret, "更新科目余额失败");
                }
            }

            // 返回OK
            return lr.ReturnSuccess();
        }

        // 按凭单撤销科目变动
        public LeopardReturn CancelSubjectChange(
            TransactionWork Transaction,
            int AssoVoucherType,
            string AssoVoucherNo)
        {
            // Reverses a subject change by voucher. It finds the single OK header, loads its
            // details, inserts the header again as the reversal with ChangeType 2 and today's
            // date, and re-inserts each detail with its amount negated. Each negated line is
            // applied to the subject's Balance by the same DCFlag rule as SubmitSubjectChange. It
            // works inside the caller's transaction and does not close it.
            LeopardReturn lret;

            // 全值查询科目变动
            Hashtable htFilter = new Hashtable();
            // alSubjectChanges is reused: it first holds the matching headers and later the detail
            // rows.
            ArrayList alSubjectChanges;
            htFilter.Clear();
            htFilter["AssoVoucherType"] = AssoVoucherType;
            htFilter["AssoVoucherNo"] = AssoVoucherNo;
            // Only headers recorded with the OK change type are candidates for reversal.
            htFilter["ChangeType"] = ESubjectChangeType.OK;
            lret = BaseEntityEx.MSelect(Transaction, "FNC_SubjectChange", htFilter, out alSubjectChanges);
            // Exactly one OK header must match; no match, or several, returns code 9999.
            if (alSubjectChanges.Count != 1)
            {
                LeopardReturn lr = new LeopardReturn();
                lr.ReturnCode = "9999";
                lr.ReturnMessage = string.Format("找不到科目变动记录！");
                return lr;
            }
            // The single header is cast back to its entity so its ID can select the details.
            FNC_SubjectChange SubjectChange = (FNC_SubjectChange)alSubjectChanges[0];

            // 查询科目变动明细
            htFilter.Clear();
            // The header ID from the lookup selects all of its detail lines.
            htFilter["SubjectChangeID"] = SubjectChange.SubjectChangeID;
            lret = BaseEntityEx.MSelect(Transaction, "FNC_SubjectChangeDetail", htFilter, out alSubjectChanges);
            // A header with no details is refused with code 9999 instead of posting an empty
            // reversal.
            if (alSubjectChanges.Count == 0)
            {
                LeopardReturn lr = new LeopardReturn();
                lr.ReturnCode = "9999";
                lr.ReturnMessage = string.Format("找不到科目变动明细记录！");
                return lr;
            }

            // 插入科目变动记录
            SubjectChange.ChangeDate = DateTimeUtil.GetDateString();
            // The loaded header keeps its voucher type, number and other fields; only ChangeDate
            // and ChangeType are replaced before it is inserted as the reversal record.
            SubjectChange.ChangeType = 2; // 冲销

            lret = SubjectChange.x.Insert(Transaction);
            if (!lret.IsSuccess())
            {
                LeopardReturn lr = new LeopardReturn();
                // Errors here are copied with SetError into a new result, without the extra
                // message that SubmitSubjectChange adds.
                lr.SetError(lret);
                return lr;
            }

            // 循环每条科目变动明细
            foreach (FNC_SubjectChangeDetail SubjectChangeDetail in alSubjectChanges)
            {
                // 填充科目变动ID
                SubjectChangeDetail.SubjectChangeID = SubjectChange.SubjectChangeID;
                // Negating the amount and then applying the same DCFlag rule undoes the original
                // effect. A debit line of 100 on a debit-increasing subject added 100; here it
                // becomes -100, and Balance += -100 takes it back off.
                SubjectChangeDetail.ChangeAmount = -SubjectChangeDetail.ChangeAmount;

                // 插入科目变动明变
                lret = SubjectChangeDetail.x.Insert(Transaction);
                // A failed insert returns at once, with some details possibly already posted
                // within the transaction.
                if (!lret.IsSuccess())
                {
                    LeopardReturn lr = new LeopardReturn();
                    lr.SetError(lret);
                    return lr;
                }

                // 查询科目
                FNC_Subject Subject = new FNC_Subject();
                Subject.SubjectNo = SubjectChangeDetail.SubjectNo;
                // The subject is loaded fresh for each line so repeated subjects see the previous
                // line's balance.
                lret = Subject.x.Select(Transaction);
                if (!lret.IsSuccess())
                {
                    LeopardReturn lr = new LeopardReturn();
                    lr.SetError(lret);
                    return lr;
                }

                // 更新科目余额
                if (SubjectChangeDetail.DCFlag == Subject.IncreaseDCFlag)
                {
                    // Same rule as SubmitSubjectChange: matching side adds the (now negated)
                    // amount, the other side subtracts it.
                    Subject.Balance += SubjectChangeDetail.ChangeAmount;
                }
                else
                {
                    Subject.Balance -= SubjectChangeDetail.ChangeAmount;
                }
                // Each subject is written back before the next detail is processed.
                lret = Subject.x.Update(Transaction);
                if (!lret.IsSuccess())
                {
                    LeopardReturn lr = new LeopardReturn();
                    lr.SetError(lret);
                    return lr;
                }
            }

            // 返回OK
            return (new LeopardReturn()).ReturnSuccess();
        }

        // 查询银行账户
        public LeopardReturn QueryBankAccounts(
            string BankAccountNo,
            string BankAccountName)
        {
            // Both filters are forwarded even when empty.
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                LeopardRemotingRequest rr = new LeopardRemotingRequest(this);
                rr.AddNonRefRequestField("BankAccountNo", BankAccountNo);
                rr.AddNonRefRequestField("BankAccountName", BankAccountName);
                return rr.Call();
            }
            else
            {
                // 准备查询参数
                Hashtable parms = new Hashtable();
                // Number and name are wrapped in % for contains matching; each is only used in the
                // SQL when non-empty.
                parms["DomainID"] = LeopardFactory.GetDomainID();
                parms["BankAccountNo"] = "%" + BankAccountNo + "%";
                parms["BankAccountName"] = "%" + BankAccountName + "%";

                // 准备查询SQL语句
                string sql = "select * from FNC_BankAccount where ";
                // 查询本企业的
                sql += " DomainID=@DomainID ";
                // 查询银行账户编号
                if (!string.IsNullOrEmpty(BankAccountNo))
                    sql += " and BankAccountNo like @BankAccountNo";
                // 查询银行账户名称
                if (!string.IsNullOrEmpty(BankAccountName))
                    sql += " and BankAccountName like @BankAccountName";

                // 查询
                return DatabaseFactory.GetCurrent().GetDataTable(sql, parms);
            }
        }

        // 保存银行账户
        public LeopardReturn SaveBankAccount(
            int EditMode,
            FNC_BankAccount BankAccount)
        {
            // The edit mode travels with the entity so the remote side can choose insert or
            // update.
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                LeopardRemotingRequest rr = new LeopardRemotingRequest(this);
                rr.AddNonRefRequestField("EditMode", EditMode);
                rr.AddRefRequestField("BankAccount", BankAccount);
                return rr.Call();
            }
            else
            {
                // 填充其他字段
                BankAccount.WordKey = LeopardFactory.GetWordKeyCache().GetWordKeyDigest(BankAccount.BankAccountName);

                // 增加
                if (EditMode == (int)EEditMode.Add)
                {
                    // WordKey is recomputed from BankAccountName through GetWordKeyDigest before
                    // this branch. Both insert and update therefore store a key that follows the
                    // current name.
                    return BankAccount.x.Insert();
                }

                // 修改
                else
                {
                    // Any mode other than EEditMode.Add updates.
                    return BankAccount.x.Update();
                }
            }
        }

        // 删除银行账户
        public LeopardReturn DeleteBankAccount(
            int BankAccountID)
        {
            // Only the ID is forwarded in remoting mode.
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                LeopardRemotingRequest rr = new LeopardRemotingRequest(this);
                rr.AddNonRefRequestField("BankAccountID", BankAccountID);
                return rr.Call();
            }
            else
            {
                // This delete runs a plain SQL statement scoped to the current domain rather than
                // an entity call. Both integers are formatted into the text with {0:D} and {1:D},
                // and no parameters are bound.
                string sql = string.Format("delete from FNC_BankAccount where DomainID={0:D} and BankAccountID={1:D}",
                    LeopardFactory.GetDomainID(), BankAccountID);
                return DatabaseFactory.GetCurrent().ExecuteNonQuery(sql);
            }
        }

        // 查询损益经费变更
        public LeopardReturn QueryProfitLossChanges(
            string SubjectNo,
            string FromDate,
            string ToDate)
        {
            // Subject and date bounds are forwarded as given.
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                LeopardRemotingRequest rr = new LeopardRemotingRequest(this);
                rr.AddNonRefRequestField("SubjectNo", SubjectNo);
                rr.AddNonRefRequestField("FromDate", FromDate);
                rr.AddNonRefRequestField("ToDate", ToDate);
                return rr.Call();
            }
            else
            {
                // 准备查询参数
                Hashtable parms = new Hashtable();
                // SubjectNo is bound without % wildcards because it is matched with = below, not
                // LIKE.
                parms["DomainID"] = LeopardFactory.GetDomainID();
                parms["SubjectNo"] = SubjectNo;
                parms["FromDate"] = FromDate;
                parms["ToDate"] = ToDate;

                // 准备查询语句
                string sql = "select a.*,b.ChangeDate,c.SubjectName,d.EmployeeName,e.OperatorName from FNC_SubjectChangeDetail a ";
                // Each detail row is joined to its header for ChangeDate, employee and operator,
                // and to its subject for name and category.
                sql += " left join FNC_SubjectChange b on a.DomainID=b.DomainID and a.SubjectChangeID=b.SubjectChangeID ";
                sql += " left join FNC_Subject c on a.DomainID=c.DomainID and a.SubjectNo=c.SubjectNo ";
                sql += " left join BSC_Employee d on a.DomainID=d.DomainID and b.EmployeeID=d.EmployeeID ";
                sql += " left join LPD_Operator e on a.DomainID=e.DomainID and b.OperatorID=e.OperatorID ";
                // Only subject categories 6 and 7 are returned. Because this filter is on the
                // joined subject c, details whose subject row is missing drop out even though the
                // join is a left join.
                sql += " where c.SubjectCategory in ('6','7') ";
                // 查询本企业
                sql += " and a.DomainID=@DomainID";
                // 查询科目
                if (!string.IsNullOrEmpty(SubjectNo))
                    sql += " and a.SubjectNo = @SubjectNo";
                // 查询起始日期
                if (!string.IsNullOrEmpty(FromDate))
                    sql += " and b.ChangeDate >= @FromDate";
                // 查询截止日期
                if (!string.IsNullOrEmpty(ToDate))
                    sql += " and b.ChangeDate <= @ToDate";

                // 执行查询语句
                return DatabaseFactory.GetCurrent().GetDataTable(sql, parms);
            }
        }

        // 查询损益经费值
        public LeopardReturn QueryProfitLosses(
            string FromDate,
            string ToDate)
        {
            // Only the date bounds are forwarded.
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                LeopardRemotingRequest rr = new LeopardRemotingRequest(this);
                rr.AddNonRefRequestField("FromDate", FromDate);
                rr.AddNonRefRequestField("ToDate", ToDate);
                return rr.Call();
            }
            else
            {
                // 准备查询参数
                Hashtable parms = new Hashtable();
                // The date parameters are bound always but referenced only when the bound is
                // non-empty.
                parms["DomainID"] = LeopardFactory.GetDomainID();
                parms["FromDate"] = FromDate;
                parms["ToDate"] = ToDate;

                // 准备查询语句
                string sWhere = "a.DomainID=@DomainID";
                // The category filter is on the joined subject, limiting the sums to categories 6
                // and 7.
                sWhere += " and c.SubjectCategory in('6','7') ";
                if (!string.IsNullOrEmpty(FromDate))
                    sWhere += " and b.ChangeDate >= @FromDate";
                if (!string.IsNullOrEmpty(ToDate))
                    sWhere += " and b.ChangeDate <= @ToDate";
                // The inner query sums ChangeAmount per SubjectNo over the filtered details, and
                // the outer left join adds that subject's own columns. For example, detail amounts
                // of 100 and -40 on one subject give a TotalAmount of 60. The outer join uses the
                // domain ID formatted in as {0:D}, while the inner filter uses @DomainID; both
                // come from GetDomainID.
                string sql = "select d.*,c.TotalAmount from " +
                    "    (select a.SubjectNo,sum(a.ChangeAmount) as TotalAmount from FNC_SubjectChangeDetail a " +
                    "     left join FNC_SubjectChange b on a.DomainID=b.DomainID and a.SubjectChangeID=b.SubjectChangeID " +
                    "     left join FNC_Subject c on a.DomainID=c.DomainID and a.SubjectNo=c.SubjectNo " +
                    "     where " + sWhere +
                    "    group by a.SubjectNo) c " +
                    " left join FNC_Subject d on d.DomainID={0:D} and c.SubjectNo=d.SubjectNo";
                // string.Format only fills {0:D}. sWhere contains no braces, so concatenating it
                // before formatting leaves the placeholder intact.
                sql = string.Format(sql, LeopardFactory.GetDomainID());

                // 执行查询语句
                return DatabaseFactory.GetCurrent().GetDataTable(sql, parms);
            }
        }

        // 保存损益经费变动
        public LeopardReturn SaveProfitLossChange(
            int EditMode,
            FNC_ProfitLossChange ProfitLossChange)
        {
            // The edit mode and entity are forwarded by reference.
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                LeopardRemotingRequest rr = new LeopardRemotingRequest(this);
                rr.AddNonRefRequestField("EditMode", EditMode);
                rr.AddRefRequestField("ProfitLossChange", ProfitLossChange);
                return rr.Call();
            }
            else
            {
                // 返回值
                LeopardReturn lret;
                // Posts a profit/loss entry. It loads the finance account and the subject outside
                // the transaction. Then, inside one transaction, it inserts the entry, adjusts the
                // account Balance, and records a two-line subject change through
                // SubmitSubjectChange, rolling back on any failure.
                LeopardReturn lr = new LeopardReturn();
                // 准备事务
                TransactionWork transaction = DatabaseFactory.GetCurrent().GetTransactionWork();
                // 查询财务账户
                FNC_FinanceAccount FinanceAccount = new FNC_FinanceAccount();
                FinanceAccount.FinanceAccountID = ProfitLossChange.FinanceAccountID;
                // A failure here returns before BeginTransition is called, so there is nothing to
                // roll back.
                lret = FinanceAccount.x.SelectByIdentity();
                if (!lret.IsSuccess())
                {
                    lr.SetError(lret);
                    return lr;
                }
                // 查询科目
                FNC_Subject Subject = new FNC_Subject();
                Subject.SubjectNo = ProfitLossChange.SubjectNo;
                // The subject supplies IncreaseDCFlag, which decides both the balance sign and the
                // detail sides below.
                lret = Subject.x.Select();
                if (!lret.IsSuccess())
                {
                    lr.SetError(lret);
                    return lr;
                }
                // 开始事务
                transaction.BeginTransition();

                // 插入损益经费变动
                lret = ProfitLossChange.x.Insert(transaction);
                // From here on, every failure rolls back before returning.
                if (!lret.IsSuccess())
                {
                    transaction.Rollback();
                    lr.SetError(lret);
                    return lr;
                }

                // 更新账户余额
                FinanceAccount.Balance += Subject.IncreaseDCFlag == EDCFlag.Credit ? ProfitLossChange.ChangeAmount : -ProfitLossChange.ChangeAmount;
                // If the subject increases on the credit side, the account Balance rises by
                // ChangeAmount; otherwise it falls. A credit-increasing subject with ChangeAmount
                // 200 adds 200, and a debit-increasing one subtracts 200.
                lret = FinanceAccount.x.UpdateByIdentity(transaction);
                if (!lret.IsSuccess())
                {
                    transaction.Rollback();
                    lr.SetError(lret);
                    return lr;
                }

                // 插入科目变动
                FNC_SubjectChange SubjectChange = new FNC_SubjectChange();
                SubjectChange.ChangeDate = DateTimeUtil.GetDateString();
                SubjectChange.AssoVoucherType = 37;
                // Employee, operator and remark are copied from the entry so the change report can
                // show them.
                SubjectChange.EmployeeID = ProfitLossChange.EmployeeID;
                SubjectChange.OperatorID = ProfitLossChange.OperatorID;
                SubjectChange.Remark = ProfitLossChange.Remark;

                // 插入明细行
                ArrayList details = new ArrayList();
                FNC_SubjectChangeDetail SubjectChangeDetail;
                // 资产类科目
                SubjectChangeDetail = new FNC_SubjectChangeDetail();
                // The first line posts to the finance account's subject on the side opposite the
                // profit/loss subject's increase side. The two lines therefore carry the same
                // amount on opposite sides.
                SubjectChangeDetail.SubjectNo = FinanceAccount.SubjectNo;
                SubjectChangeDetail.DCFlag = (Subject.IncreaseDCFlag == EDCFlag.Debit) ? EDCFlag.Credit : EDCFlag.Debit;
                SubjectChangeDetail.ChangeAmount = ProfitLossChange.ChangeAmount;
                details.Add(SubjectChangeDetail);
                // 损益类科目
                SubjectChangeDetail = new FNC_SubjectChangeDetail();
                SubjectChangeDetail.SubjectNo = ProfitLossChange.SubjectNo;
                SubjectChangeDetail.DCFlag = Subject.IncreaseDCFlag;
                SubjectChangeDetail.ChangeAmount = ProfitLossChange.ChangeAmount;
                // This line's DCFlag equals the subject's IncreaseDCFlag, so SubmitSubjectChange
                // always raises this subject's Balance by ChangeAmount.
                details.Add(SubjectChangeDetail);

                // 更新科目账户余额
                lret = SubmitSubjectChange(transaction, SubjectChange, details);
                // SubmitSubjectChange sets the header's ChangeType to OK and assigns each detail's
                // SubjectChangeID before inserting.
                if (!lret.IsSuccess())
                {
                    transaction.Rollback();
                    lr.SetError(lret);
                    return lr;
                }

                // 提交事物
                transaction.Commit();
                // Commit happens only after all three writes succeed.
                return lr.ReturnSuccess();
            }
        }

        // 删除损益经费变更
        public LeopardReturn DeleteProfitLossChange(
            int ProfitLossChangeID)
        {
            // Only the ID is forwarded in remoting mode.
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                LeopardRemotingRequest rr = new LeopardRemotingRequest(this);
                rr.AddNonRefRequestField("ProfitLossChangeID", ProfitLossChangeID);
                return rr.Call();
            }
            else
            {
                FNC_ProfitLossChange ProfitLossChange = new FNC_ProfitLossChange();
                ProfitLossChange.ProfitLossChangeID = ProfitLossChangeID;
                // The delete acts on this entity by ID alone.
                return ProfitLossChange.x.DeleteByIdentity();
            }
        }

        // 查询固定资金变动
        public LeopardReturn QueryFixedAssetsChanges(
            string FromDate,
            string ToDate)
        {
            // Only the date bounds are forwarded.
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                LeopardRemotingRequest rr = new LeopardRemotingRequest(this);
                rr.AddNonRefRequestField("FromDate", FromDate);
                rr.AddNonRefRequestField("ToDate", ToDate);
                return rr.Call();
            }
            else
            {
                // 准备查询参数
                Hashtable parms = new Hashtable();
                // Date parameters are bound always but used only for non-empty bounds.
                parms["DomainID"] = LeopardFactory.GetDomainID();
                parms["FromDate"] = FromDate;
                parms["ToDate"] = ToDate;

                // 准备查询语句
                string sql = "select a.*,d.EmployeeName,e.OperatorName from FNC_FixedAssetsChange a ";
                // Left joins keep change rows that have no matching employee or operator; those
                // names are then null.
                sql += " left join BSC_Employee d on a.DomainID=d.DomainID and a.EmployeeID=d.EmployeeID ";
                sql += " left join LPD_Operator e on a.DomainID=e.DomainID and a.OperatorID=e.OperatorID ";
                sql += " where a.DomainID=@DomainID";
                // 查询起始日期
                if (!string.IsNullOrEmpty(FromDate))
                    sql += " and a.ChangeDate >= @FromDate";
                // 查询截止日期
                if (!string.IsNullOrEmpty(ToDate))
                    sql += " and a.ChangeDate <= @ToDate";

                // 执行查询语句
                return DatabaseFactory.GetCurrent().GetDataTable(sql, parms);
            }
        }

        // 保存固定资金变动
        public LeopardReturn SaveFixedAssetsChange(
            FNC_FixedAssetsChange FixedAssetsChange)
        {
            // With remoting off, control falls through to the block below. There, ChangeType 1
            // keeps ChangeAmount as given and any other type negates it: type 2 with 500 is stored
            // as -500. No Math.Abs is applied, so type 2 with -500 is stored as +500.
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                LeopardRemotingRequest rr = new LeopardRemotingRequest(this);
                rr.AddRefRequestField("FixedAssetsChange", FixedAssetsChange);
                return rr.Call();
            }

            {
                // 计算变动金额
                FixedAssetsChange.ChangeAmount = FixedAssetsChange.ChangeType == 1 ? FixedAssetsChange.ChangeAmount : -FixedAssetsChange.ChangeAmount;

                // 插入
                return FixedAssetsChange.x.Insert();
            }
        }

        // 删除固定资金变动
        public LeopardReturn DeleteFixedAssetsChange(
            int FixedAssetsChangeID)
        {
            // Only the ID is forwarded in remoting mode.
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                LeopardRemotingRequest rr = new LeopardRemotingRequest(this);
                rr.AddNonRefRequestField("FixedAssetsChangeID", FixedAssetsChangeID);
                return rr.Call();
            }
            else
            {
                FNC_FixedAssetsChange FixedAssetsChange = new FNC_FixedAssetsChange();
                FixedAssetsChange.FixedAssetsChangeID = FixedAssetsChangeID;
                // The delete acts on this entity by ID alone.
                return FixedAssetsChange.x.DeleteByIdentity();
            }
        }

        // 查询 营业余额
        public LeopardReturn QueryOperationStatements(
            string FromDate,
            string ToDate)
        {
            // Only the date bounds are forwarded.
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                LeopardRemotingRequest rr = new LeopardRemotingRequest(this);
                rr.AddNonRefRequestField("FromDate", FromDate);
                rr.AddNonRefRequestField("ToDate", ToDate);
                return rr.Call();
            }
            else
            {
                // 准备查询参数
                Hashtable parms = new Hashtable();
                // Date parameters are bound always but used only for non-empty bounds.
                parms["DomainID"] = LeopardFactory.GetDomainID();
                parms["FromDate"] = FromDate;
                parms["ToDate"] = ToDate;

                // 准备查询语句
                string sWhere = "c.SubjectCategory = '6' ";
                // The inner sums cover only category-6 subjects of this domain.
                sWhere += " and a.DomainID=@DomainID";
                if (!string.IsNullOrEmpty(FromDate))
                    sWhere += " and b.ChangeDate >= @FromDate";
                if (!string.IsNullOrEmpty(ToDate))
                    sWhere += " and b.ChangeDate <= @ToDate";
                // The outer query lists every category-6 subject of the domain and left joins the
                // per-subject sums, so subjects with no change in the range still appear. The
                // function name held by SqlKeyword.IsNull fills {0:S}, so their TotalChangeAmount
                // reads 0 instead of null.
                string sql = "select d.*,{0:S}(e.TotalChangeAmount,0) as TotalChangeAmount from FNC_Subject d left join " +
                    "( " +
                    "select a.DomainID,a.SubjectNo,sum(a.ChangeAmount) as TotalChangeAmount from FNC_SubjectChangeDetail a " +
                    "  left join FNC_SubjectChange b on a.DomainID=b.DomainID and a.SubjectChangeID=b.SubjectChangeID " +
                    "  left join FNC_Subject c on a.DomainID=c.DomainID and a.SubjectNo=c.SubjectNo " +
                    " where " + sWhere + " " +
                    " group by a.DomainID,a.SubjectNo" +
                    ") e on d.DomainID=e.DomainID and d.SubjectNo=e.SubjectNo where d.DomainID=@DomainID and d.SubjectCategory = '6'";

                // sWhere contains no braces, so the only placeholder filled here is the function
                // name.
                sql = string.Format(sql, SqlKeyword.IsNull);

                // 执行查询语句
                return DatabaseFactory.GetCurrent().GetDataTable(sql, parms);
            }
        }


        // 产生收支平衡表
        public LeopardReturn QueryBalanceSheets(
            out DataTable BalanceSheets)
        {
            // The out parameter is cleared first, so it has a value on every path, including a
            // failing remote call.
            BalanceSheets = null;
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                LeopardRemotingRequest rr = new LeopardRemotingRequest(this);
                // No arguments are forwarded. The table comes back as the BalanceSheets response
                // field, and the as-cast leaves it null if that field is missing or is not a
                // DataTable.
                LeopardReturn lr = rr.Call();
                BalanceSheets = rr.GetResponseFieldValue("BalanceSheets") as DataTable;
                return lr;
            }
            // Returns the full subject rows for categories 1 and 2; the domain ID is formatted
            // into the text rather than bound as a parameter.
            string sql = "select * from FNC_Subject where SubjectCategory in ('1','2')";
            sql += string.Format(" and DomainID={0:D}", LeopardFactory.GetDomainID());
            // This overload fills BalanceSheets through its out argument and returns the query's
            // status.
            return DatabaseFactory.GetCurrent().GetDataTable(sql, out BalanceSheets);
        }
    }
}
