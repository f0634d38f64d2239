/*
 * Drives the CRM and finance implementations through their public methods against a test server,
 * each test creating its own records with unique codes, changing them, and checking the stored
 * balances and query results before deleting them. The constructor connects and logs in a fresh
 * operator under the root branch before any test body runs. CoreJobs supplies the shared helpers:
 * Check passes each LeopardReturn through TestDatabase.Check, Row and Count pull single values out
 * of query results, and Direct runs work in one database transaction for methods that can only be
 * called on the server side.
 */
using System;
using System.Collections;
using System.Data;
using System.Linq;
using Leopard.Cache;
using Leopard.Data;
using Leopard.Remoting;
using Leopard.Util;
using SolroTia.Core;
using SolroTia.PSIF.Core;
using Xunit;

namespace SolroTia.Tests
{
    /// <summary>
    /// CRM 与 SolroTia 财务作业：客户、供应商、会员、会员级别与积分、账户及其变动；
    /// 财务账户及其变动、科目及其变动、银行账户、损益、固定资产、营业报表与资产负债表
    /// </summary>
    public class CrmFinanceJobTests
    {
        /// <summary>
        /// Both implementations come from SolroTiaFactory, so each call goes wherever the factory
        /// is configured to send it.
        /// </summary>
        readonly CRMImpl crm = SolroTiaFactory.GetCRMImpl();
        readonly SolroTiaFinanceImpl finance = SolroTiaFactory.GetSolroTiaFinanceImpl();
        /// <summary>
        /// Today is taken once for the whole class, so records dated Today and queries over Today
        /// to Today agree even within a long run.
        /// </summary>
        static readonly string Today = DateTimeUtil.GetDateString();

        /// <summary>登录的操作员(会员积分变动记入用户上下文的操作员)</summary>
        readonly LPD_Operator m_Operator;

        /// <summary>
        /// xUnit builds a new instance for each test, so each test connects and logs in its own new
        /// operator; connecting comes first because creating and logging in the operator already
        /// call the server.
        /// </summary>
        public CrmFinanceJobTests()
        {
            TestServer.Connect();
            // The logged-in operator's name is what the member point test later expects in
            // OperatorName.
            m_Operator = CoreJobs.Login(CoreJobs.NewOperator(CoreJobs.RootBranch().BranchID));
        }

        /// <summary>
        /// Returns the same LeopardReturn it receives, so calls can be wrapped inline and their
        /// result still read.
        /// </summary>
        static LeopardReturn Check(LeopardReturn ret) { return CoreJobs.Check(ret); }
        static string NewCode(string prefix) { return TestServer.NewCode(prefix); }

        /// <summary>
        /// Reloads the account by identity so assertions see the stored values, not the in-memory
        /// object that was saved.
        /// </summary>
        static CRM_Account ReadAccount(int accountID)
        {
            CRM_Account account = new CRM_Account { AccountID = accountID };
            // A failed load surfaces through Check instead of returning an empty account.
            Check(account.x.SelectByIdentity());
            return account;
        }

        static double MemberPoints(int memberID)
        {
            // Reads the member with Select on MemberID rather than SelectByIdentity, as the other
            // helpers do.
            CRM_Member member = new CRM_Member { MemberID = memberID };
            Check(member.x.Select());
            return member.PointValue;
        }

        CRM_Member NewMember(double points, int categoryID = 0)
        {
            // The birthday is set to Today so each new member adds one to the birthday count, and
            // the account number reuses the member number.
            CRM_Member member = new CRM_Member { MemberNo = NewCode("M"), PointValue = points, MemberCategoryID = categoryID, Birthday = Today, AddDate = Today };
            // Saving in Add mode fills in MemberID on the member object, which callers then use
            // for every later call.
            Check(crm.SaveMember((int)EEditMode.Add, new CRM_Account { AccountNo = member.MemberNo, AccountName = NewCode("会员") }, member));
            return member;
        }

        static double Balance(string subjectNo)
        {
            // Looks the subject up by its number, so a subject with that number in another domain
            // must not be picked up.
            FNC_Subject subject = new FNC_Subject { SubjectNo = subjectNo };
            Check(subject.x.Select());
            return subject.Balance;
        }

        FNC_Subject NewSubject(string parentNo, int category, string increaseFlag)
        {
            // New subjects are level 2 with a number starting with 6; category 6 is the one the
            // profit and loss tests use.
            FNC_Subject subject = new FNC_Subject { SubjectNo = NewCode("6"), SubjectName = NewCode("科目"), ParentNo = parentNo, SubjectLevel = 2, SubjectCategory = category, IncreaseDCFlag = increaseFlag };
            // Mode 1 adds the subject; mode 2 is used below for edits.
            Check(finance.SaveSubject(1, subject));
            return subject;
        }

        /// <summary>现金科目(财务账户类型1所记的科目)：没有时建立</summary>
        void MakesureCashSubject()
        {
            // Only adds the cash subject when it is missing, so tests that share a database can
            // call this repeatedly.
            if (!new FNC_Subject { SubjectNo = ESubjectNo.Cash }.x.Exist())
                Check(finance.SaveSubject(1, new FNC_Subject { SubjectNo = ESubjectNo.Cash, SubjectName = "库存现金", SubjectLevel = 1, SubjectCategory = 1, IncreaseDCFlag = EDCFlag.Debit }));
        }

        static double FinanceBalance(int financeAccountID)
        {
            // Reloads the finance account by identity so the stored balance, not a local copy, is
            // checked.
            FNC_FinanceAccount account = new FNC_FinanceAccount { FinanceAccountID = financeAccountID };
            Check(account.x.SelectByIdentity());
            return account.Balance;
        }

        [Fact]
        public void CustomerAndProviderSaveQueryDelete()
        {
            CRM_Account account = new CRM_Account { AccountNo = NewCode("C"), AccountName = NewCode("客户") };
            CRM_Customer customer = new CRM_Customer { CustomerCategory = "批发", CustomerLevel = "A" };
            Check(crm.SaveCustomer((int)EEditMode.Add, account, customer));
            // The customer's ID equals the account's ID, so customer and account share one key.
            Assert.Equal(account.AccountID, customer.CustomerID);
            // Saving a customer sets CustomerFlag on its account to 1.
            Assert.Equal(1, ReadAccount(account.AccountID).CustomerFlag);
            account.AccountName += "改";
            customer.CustomerLevel = "B";
            Check(crm.SaveCustomer((int)EEditMode.Edit, account, customer));
            // After the edit, the count query finds the customer by number, category "批发" and the
            // new level "B".
            Assert.Equal(1, CoreJobs.Count(crm.QueryCustomerCount(0, account.AccountNo, null, null, "批发", "B", -1, 1)));
            // Row uses Single, so this also asserts that exactly one row carries this CustomerID.
            DataRow row = CoreJobs.Row(crm.QueryCustomerList(0, null, account.AccountName, null, null, null, -1, 0, 0, 10), "CustomerID", customer.CustomerID);
            Assert.Equal("B", row["CustomerLevel"]);

            CRM_Account providerAccount = new CRM_Account { AccountNo = NewCode("P"), AccountName = NewCode("供应商") };
            CRM_Provider provider = new CRM_Provider { ProviderCategory = "厂家" };
            Check(crm.SaveProvider((int)EEditMode.Add, providerAccount, provider));
            // Saving a provider sets ProviderFlag on its account, read back through the provider's
            // ID as the account ID.
            Assert.Equal(1, ReadAccount(provider.ProviderID).ProviderFlag);
            provider.ProviderLevel = "A";
            Check(crm.SaveProvider((int)EEditMode.Edit, providerAccount, provider));
            Assert.Equal(1, CoreJobs.Count(crm.QueryProviderCount(provider.ProviderID, null, null, null, "厂家", "A", -1, 0)));
            row = CoreJobs.Row(crm.QueryProviderList(0, providerAccount.AccountNo, null, null, null, null, -1, 0, 0, 10), "ProviderID", provider.ProviderID);
            Assert.Equal(providerAccount.AccountName, row["AccountName"]);

            Check(crm.DeleteCustomer(customer.CustomerID));
            Check(crm.DeleteProvider(provider.ProviderID));
            Assert.Equal(0, CoreJobs.Count(crm.QueryCustomerCount(customer.CustomerID, null, null, null, null, null, -1, 0)));
            Assert.Equal(0, CoreJobs.Count(crm.QueryProviderCount(provider.ProviderID, null, null, null, null, null, -1, 0)));
            // After both deletes no account with the customer's ID remains, so deleting the
            // customer also removed the shared account.
            Assert.Equal(0, Check(crm.QueryAccountTotal(customer.CustomerID, null, null, null)).GetIntValue("TotalCount"));
        }

        [Fact]
        public void MemberSaveQueryStatusBirthdayAndDelete()
        {
            // The baseline is read first because other members in the database may already have
            // birthdays in range.
            int birthdays = Convert.ToInt32(Check(crm.QueryMemberSummary()).GetValue("MemberBirthdayCount"));
            CRM_MemberCategory category = new CRM_MemberCategory { MemberCategoryName = NewCode("金卡") };
            Check(crm.SaveMemberCategory((int)EEditMode.Add, category));
            CRM_Member member = NewMember(10, category.MemberCategoryID);
            CRM_Account account = ReadAccount(member.MemberID);
            // A member's account is flagged as member and customer but not as provider, and a
            // matching customer record is created.
            Assert.Equal(new[] { 1, 1, 0 }, new[] { account.MemberFlag, account.CustomerFlag, account.ProviderFlag });
            Assert.True(new CRM_Customer { CustomerID = member.MemberID }.x.Exist());
            // The new member born Today raises the birthday count by exactly one.
            Assert.Equal(birthdays + 1, Convert.ToInt32(Check(crm.QueryMemberSummary()).GetValue("MemberBirthdayCount")));
            CRM_Member older = NewMember(0);
            // A birthday 28 years back on today's month and day still raises the count, so the
            // summary matches the day regardless of year.
            older.Birthday = DateTime.Today.AddYears(-28).ToString("yyyy-MM-dd");
            Check(crm.SaveMember((int)EEditMode.Edit, ReadAccount(older.MemberID), older));
            Assert.Equal(birthdays + 2, Convert.ToInt32(Check(crm.QueryMemberSummary()).GetValue("MemberBirthdayCount")));
            Check(crm.DeleteMember(older.MemberID));

            member.MobilePhone = "13800000000";
            Check(crm.SaveMember((int)EEditMode.Edit, account, member));
            // The filter matches on the phone prefix "138", the category, and birthday and status
            // arguments together.
            Assert.Equal(1, CoreJobs.Count(crm.QueryMemberCount(0, member.MemberNo, null, null, category.MemberCategoryID, null, "138", Today, Today, 1, 1)));
            DataRow row = CoreJobs.Row(crm.QueryMemberList(member.MemberID, null, null, null, 0, null, null, null, null, -1, 0, 0, 10), "MemberID", member.MemberID);
            Assert.Equal(category.MemberCategoryName, row["MemberCategoryName"]);
            Assert.Equal(account.AccountName, row["AccountName"]);
            row = CoreJobs.Row(crm.QueryMemberBirthdayList(Today, Today, 0, 0), "MemberNo", member.MemberNo);
            Assert.Equal("13800000000", row["MobilePhone"]);

            // Status 2 is the disabled state; the second identical call is refused with the
            // message asserted below.
            Check(crm.ChangeMemberStatus(member.MemberID, 2));
            Assert.Equal("该会员状态已经是停用状态", crm.ChangeMemberStatus(member.MemberID, 2).ReturnMessage);
            Assert.Equal(1, CoreJobs.Count(crm.QueryMemberCount(member.MemberID, null, null, null, 0, null, null, null, null, -1, 2)));

            Check(crm.DeleteMember(member.MemberID));
            Assert.Equal(0, CoreJobs.Count(crm.QueryMemberCount(member.MemberID, null, null, null, 0, null, null, null, null, -1, 0)));
            // Deleting the member also deletes its account, so loading that account by identity
            // fails.
            Assert.False(new CRM_Account { AccountID = member.MemberID }.x.SelectByIdentity().IsSuccess());
        }

        [Fact]
        public void MemberCategorySaveQueryAndCategoryInUseCannotBeDeleted()
        {
            int count = CoreJobs.Count(crm.QueryMemberCategoryCount());
            CRM_MemberCategory category = new CRM_MemberCategory { MemberCategoryName = NewCode("银卡") };
            Check(crm.SaveMemberCategory((int)EEditMode.Add, category));
            category.MemberCategoryName += "改";
            Check(crm.SaveMemberCategory((int)EEditMode.Edit, category));
            Assert.Equal(count + 1, CoreJobs.Count(crm.QueryMemberCategoryCount()));
            // The edited name, ending in "改", is what the list returns for this category.
            DataRow row = CoreJobs.Row(crm.QueryMemberCategoryList(0, 0), "MemberCategoryID", category.MemberCategoryID);
            Assert.Equal(category.MemberCategoryName, row["MemberCategoryName"]);

            CRM_Member member = NewMember(0, category.MemberCategoryID);
            // A category still used by a member cannot be deleted; once the member is deleted, the
            // same call succeeds.
            Assert.Contains("不能删除", crm.DeleteMemberCategory(category.MemberCategoryID).ReturnMessage);
            Check(crm.DeleteMember(member.MemberID));
            Check(crm.DeleteMemberCategory(category.MemberCategoryID));
            Assert.Equal(count, CoreJobs.Count(crm.QueryMemberCategoryCount()));
        }

        [Fact]
        public void MemberPointsSubmitKeepBalanceNonNegativeAndCancelRestores()
        {
            // The member starts at 10 points; the steps below trace 10 + 5 = 15, a refused -20,
            // then 15 - 3 = 12.
            CRM_Member member = NewMember(10);
            string voucher = NewCode("V");
            // Every change uses voucher type 9 and the same voucher number; only the last
            // argument, AssoVoucherID, tells the changes apart for later cancellation.
            Func<int, double, int, LeopardReturn> submit = (type, points, id) => crm.SubmitMemberPointChange(new MemberPointChangeRequestParameter
            { MemberID = member.MemberID, ChangeType = type, ChangePointValue = points, AssoVoucherType = 9, AssoVoucherNo = voucher, AssoVoucherID = id });

            Check(submit((int)ECRMChangeType.CRMChangeType_Increase, 5, 1));
            // Taking 20 from 15 would leave -5, so the change is refused and the balance stays at
            // 15.
            Assert.Contains("不能小于零", submit((int)ECRMChangeType.CRMChangeType_Decrease, 20, 2).ReturnMessage);
            Check(submit((int)ECRMChangeType.CRMChangeType_Decrease, 3, 3));
            Assert.Equal(12, MemberPoints(member.MemberID));

            // Lists this member's changes dated Today, first page of up to 10 rows.
            DataTable changes = Check(crm.QueryMemberPointChangeList(member.MemberID, 0, Today, Today, 0, 0, 10)).ReturnTable;
            Assert.Equal(3, changes.Rows.Count);
            DataRow row = changes.Rows.Cast<DataRow>().Single(r => CoreJobs.Int(r["AssoVoucherID"]) == 3);
            // The row for AssoVoucherID 3 records the balance after the change (12), the logged-in
            // operator's name and the member number.
            Assert.Equal(new object[] { 12.0, m_Operator.OperatorName, member.MemberNo }, new[] { Convert.ToDouble(row["AfterPointValue"]), row["OperatorName"], row["MemberNo"] });
            // Filtering on the decrease type with status 1 finds only the -3 change.
            Assert.Equal(1, Check(crm.QueryMemberPointChangeList(member.MemberID, (int)ECRMChangeType.CRMChangeType_Decrease, null, null, 1, 0, 10)).ReturnTable.Rows.Count);

            // 撤销按凭单找到那一笔积分变动，恢复积分
            Check(crm.CancelMemberPointChange(member.MemberID, 9, voucher, 1));
            // Cancelling change 1 undoes the +5: 12 - 5 = 7.
            Assert.Equal(7, MemberPoints(member.MemberID));
            Check(crm.CancelMemberPointChange(member.MemberID, 9, voucher, 3));
            // Cancelling change 3 gives back the 3 points: 7 + 3 = 10.
            Assert.Equal(10, MemberPoints(member.MemberID));
            // A change already cancelled cannot be cancelled again, and the balance does not move.
            Assert.True(crm.CancelMemberPointChange(member.MemberID, 9, voucher, 3).IsUnSuccess());
            Assert.Equal(10, MemberPoints(member.MemberID));
            // Both cancelled changes are still listed, now with the cancelled status.
            Assert.Equal(2, Check(crm.QueryMemberPointChangeList(member.MemberID, 0, null, null, (int)ERecordStatus.Status_Cancel, 0, 10)).ReturnTable.Rows.Count);
            // AssoVoucherID 99 matches no change under this voucher, so the cancel fails.
            Assert.True(crm.CancelMemberPointChange(member.MemberID, 9, voucher, 99).IsUnSuccess());
        }

        [Fact]
        public void AccountsQueryStatusChangesAndCancelRestoresBalance()
        {
            CRM_Account account = new CRM_Account { AccountNo = NewCode("C"), AccountName = NewCode("往来") };
            Check(crm.SaveCustomer((int)EEditMode.Add, account, new CRM_Customer()));
            BSC_Employee employee = new BSC_Employee { EmployeeNo = NewCode("E"), EmployeeName = NewCode("业务员") };
            Check(SolroTiaFactory.GetSolroTiaBasicImpl().SaveEmployee(employee));
            // QueryAccountTotal takes its status filter as a string, here "1".
            Assert.Equal(1, Check(crm.QueryAccountTotal(account.AccountID, account.AccountName, null, "1")).GetIntValue("TotalCount"));
            Check(crm.ChangeAccountStatus(account.AccountID, 2));
            // Disabling an already disabled account returns this message instead of succeeding.
            Assert.Equal("该账户状态已经是停用状态", crm.ChangeAccountStatus(account.AccountID, 2).ReturnMessage);
            Assert.Equal(1, Check(crm.QueryAccounts(account.AccountID, null, null, 0, 0, 2, 0, 0)).ReturnTable.Rows.Count);

            // 账户变动只在服务端的单据事务中提交、撤销(收款、付款、销售、采购)
            string receivable = NewCode("R"), payable = NewCode("P");
            // Changes go through Direct because SubmitAccountChange takes a TransactionWork; each
            // call commits on success and rolls back on failure.
            Func<int, int, double, string, LeopardReturn> submit = (category, type, amount, voucher) => CoreJobs.Direct(tw => crm.SubmitAccountChange(tw, new CRM_AccountChange
            { AccountID = account.AccountID, ChangeCategory = category, ChangeType = type, ChangeAmount = amount, AssoVoucherType = 5, AssoVoucherNo = voucher, EmployeeID = employee.EmployeeID }));
            Check(submit(1, 1, 100, receivable));
            Check(submit(2, 2, 30, payable));
            CRM_Account read = ReadAccount(account.AccountID);
            // Category 1 type 1 for 100 raises the receivable balance to 100; category 2 type 2
            // for 30 moves the payable balance to -30.
            Assert.Equal(new[] { 100.0, -30.0 }, new[] { read.AccountReceivableBalance, read.AccountPayableBalance });
            // The result is not stored; Row alone asserts that exactly one row for this account is
            // returned.
            CoreJobs.Row(crm.QueryAccounts(0, account.AccountName, null, 1, 0, 0, 0, 0), "AccountID", account.AccountID);
            DataTable changes = Check(crm.QueryAccountChanges(account.AccountID, 0, 0, Today, Today, 0, 0)).ReturnTable;
            Assert.Equal(2, changes.Rows.Count);
            Assert.Equal(employee.EmployeeName, changes.Rows[0]["EmployeeName"]);
            Assert.Equal(1, Check(crm.QueryAccountChanges(account.AccountID, 2, 0, null, null, 0, 0)).ReturnTable.Rows.Count);

            // Each change is cancelled by voucher type 5 and its voucher number, bringing both
            // balances back to 0.
            Check(CoreJobs.Direct(tw => crm.CancelAccountChange(tw, 5, receivable)));
            Check(CoreJobs.Direct(tw => crm.CancelAccountChange(tw, 5, payable)));
            read = ReadAccount(account.AccountID);
            Assert.Equal(new[] { 0.0, 0.0 }, new[] { read.AccountReceivableBalance, read.AccountPayableBalance });
            // Cancelling the receivable change a second time fails.
            Assert.True(CoreJobs.Direct(tw => crm.CancelAccountChange(tw, 5, receivable)).IsUnSuccess());

            // With its changes cancelled, the account can then be deleted.
            Check(crm.TryDeleteAccount(account.AccountID));
            Assert.Equal(0, Check(crm.QueryAccounts(account.AccountID, null, null, 0, 0, 0, 0, 0)).ReturnTable.Rows.Count);
        }

        [Fact]
        public void BankAndFinanceAccountsWithChangesKeepBalance()
        {
            FNC_BankAccount bank = new FNC_BankAccount { BankAccountNo = NewCode("6222"), BankAccountName = NewCode("工行"), City = "杭州" };
            // Mode 1 adds the bank account and mode 2 saves the edit to OpenBranch.
            Check(finance.SaveBankAccount(1, bank));
            bank.OpenBranch = "西湖支行";
            Check(finance.SaveBankAccount(2, bank));
            Assert.Equal("西湖支行", CoreJobs.Row(finance.QueryBankAccounts(bank.BankAccountNo, null), "BankAccountID", bank.BankAccountID)["OpenBranch"]);

            FNC_FinanceAccount account = new FNC_FinanceAccount { FinanceAccountName = NewCode("基本户"), FinanceAccountCategory = 2, BankAccountID = bank.BankAccountID };
            Check(finance.SaveFinanceAccount(account));
            // A category 2 finance account is given the bank deposit subject on save.
            Assert.Equal(ESubjectNo.BankDeposit, account.SubjectNo);
            account.FinanceAccountName += "改";
            account.FinanceAccountCategory = 1;
            Check(finance.SaveFinanceAccount(account));
            Assert.Equal(1, CoreJobs.Count(finance.QueryFinanceAccountCount(account.FinanceAccountName)));
            DataRow saved = CoreJobs.Row(finance.QueryFinanceAccountList(account.FinanceAccountName, 0, 10), "FinanceAccountID", account.FinanceAccountID);
            // After changing to category 1 the subject becomes Cash, while the bank link stays.
            Assert.Equal(new object[] { bank.BankAccountNo, ESubjectNo.Cash }, new[] { saved["BankAccountNo"], saved["SubjectNo"] });
            FNC_FinanceAccount other = new FNC_FinanceAccount { FinanceAccountName = account.FinanceAccountName + "乙", FinanceAccountCategory = 1 };
            Check(finance.SaveFinanceAccount(other));
            // With two accounts whose names begin with the first name, arguments 1 and 1 return a
            // single row.
            Assert.Equal(1, Check(finance.QueryFinanceAccountList(account.FinanceAccountName, 1, 1)).ReturnTable.Rows.Count);

            string income = NewCode("V"), expense = NewCode("V");
            Check(finance.SaveFinanceAccountChange(new FNC_FinanceAccountChange { FinanceAccountID = account.FinanceAccountID, ChangeType = 1, ChangeAmount = 100, AssoVoucherType = 5, AssoVoucherNo = income }));
            Check(finance.SaveFinanceAccountChange(new FNC_FinanceAccountChange { FinanceAccountID = account.FinanceAccountID, ChangeType = 2, ChangeAmount = 40, AssoVoucherType = 5, AssoVoucherNo = expense }));
            // Change type 1 adds 100 and type 2 takes 40: 100 - 40 = 60.
            Assert.Equal(60, FinanceBalance(account.FinanceAccountID));
            DataTable changes = Check(finance.QueryFinanceAccountChanges(account.FinanceAccountID, Today, Today)).ReturnTable;
            Assert.Equal(2, changes.Rows.Count);
            Assert.Equal(account.FinanceAccountName, changes.Rows[0]["FinanceAccountName"]);

            // 财务账户变动只在服务端的单据事务中撤销
            Check(CoreJobs.Direct(tw => finance.CancelFinanceAccountChange(tw, 5, expense)));
            Assert.Equal(100, FinanceBalance(account.FinanceAccountID));
            Assert.True(CoreJobs.Direct(tw => finance.CancelFinanceAccountChange(tw, 5, expense)).IsUnSuccess());

            // The finance accounts are deleted before the bank account they refer to.
            Check(finance.DeleteFinanceAccount(account.FinanceAccountID));
            Check(finance.DeleteFinanceAccount(other.FinanceAccountID));
            Check(finance.DeleteBankAccount(bank.BankAccountID));
            Assert.Equal(0, CoreJobs.Count(finance.QueryFinanceAccountCount(account.FinanceAccountName)));
            Assert.Equal(0, Check(finance.QueryBankAccounts(bank.BankAccountNo, null)).ReturnTable.Rows.Count);
        }

        [Fact]
        public void SubjectsSaveQueryDelete()
        {
            string parentA = NewCode("P"), parentB = NewCode("P");
            // The two subjects sit under different parents and increase on opposite sides.
            FNC_Subject a = NewSubject(parentA, 6, EDCFlag.Credit), b = NewSubject(parentB, 6, EDCFlag.Debit);
            a.SubjectName += "改";
            Check(finance.SaveSubject(2, a));
            Assert.Equal(a.SubjectName, CoreJobs.Row(finance.QuerySubjects(a.SubjectNo, null, 6, null), "SubjectNo", a.SubjectNo)["SubjectName"]);
            // The parent filter takes a comma-separated list of parent numbers and returns the
            // children of both.
            DataTable children = Check(finance.QuerySubjects(null, null, 0, parentA + "," + parentB)).ReturnTable;
            // Both sides are sorted, so only the set of subject numbers is compared, not the query
            // order.
            Assert.Equal(new[] { a.SubjectNo, b.SubjectNo }.OrderBy(s => s), children.Rows.Cast<DataRow>().Select(r => r["SubjectNo"].ToString()).OrderBy(s => s));

            Check(finance.DeleteSubject(b.SubjectNo));
            // After the delete, a query by that subject number returns no rows.
            Assert.Equal(0, Check(finance.QuerySubjects(b.SubjectNo, null, 0, null)).ReturnTable.Rows.Count);
        }

        [Fact]
        public void ProfitLossChangesMoveBalancesAndStatementsSumThem()
        {
            MakesureCashSubject();
            // The income subject increases on the credit side and the cost subject on the debit
            // side.
            FNC_Subject income = NewSubject("", 6, EDCFlag.Credit), cost = NewSubject("", 6, EDCFlag.Debit);
            // 另一数据域的同号科目不影响本域报表
            CoreJobs.Sql("insert into FNC_Subject(DomainID,SubjectNo,SubjectCategory) values({0},'{1}',6)", LeopardFactory.GetDomainID() + 1, income.SubjectNo);
            FNC_FinanceAccount cash = new FNC_FinanceAccount { FinanceAccountName = NewCode("现金"), FinanceAccountCategory = 1 };
            Check(finance.SaveFinanceAccount(cash));
            DataTable sheets;
            Check(finance.QueryBalanceSheets(out sheets));
            // The cash balance is taken before any change, since earlier tests may already have
            // moved it.
            double cashBefore = Convert.ToDouble(sheets.Rows.Cast<DataRow>().Single(r => r["SubjectNo"].ToString() == ESubjectNo.Cash)["Balance"]);

            FNC_ProfitLossChange earned = new FNC_ProfitLossChange { FinanceAccountID = cash.FinanceAccountID, SubjectNo = income.SubjectNo, ChangeAmount = 200, Remark = "收入" };
            Check(finance.SaveProfitLossChange(1, earned));
            Check(finance.SaveProfitLossChange(1, new FNC_ProfitLossChange { FinanceAccountID = cash.FinanceAccountID, SubjectNo = cost.SubjectNo, ChangeAmount = 50 }));
            // Income adds 200 and cost takes 50 from the cash account: 200 - 50 = 150.
            Assert.Equal(150, FinanceBalance(cash.FinanceAccountID));
            // Each subject balance grows by its own amount (200 and 50), while cash rises by the
            // net 150.
            Assert.Equal(new[] { 200.0, 50.0, cashBefore + 150 }, new[] { Balance(income.SubjectNo), Balance(cost.SubjectNo), Balance(ESubjectNo.Cash) });

            DataRow row = Check(finance.QueryProfitLossChanges(income.SubjectNo, Today, Today)).ReturnTable.Rows.Cast<DataRow>().Single();
            Assert.Equal(income.SubjectName, row["SubjectName"]);
            LeopardReturn losses = finance.QueryProfitLosses(Today, Today);
            // The profit and loss totals for Today give 200 for income and 50 for cost.
            Assert.Equal(new[] { 200.0, 50.0 }, new[] { income, cost }.Select(s => Convert.ToDouble(CoreJobs.Row(losses, "SubjectNo", s.SubjectNo)["TotalAmount"])));
            Assert.Equal(200, Convert.ToDouble(CoreJobs.Row(finance.QueryOperationStatements(Today, Today), "SubjectNo", income.SubjectNo)["TotalChangeAmount"]));
            string unused = NewSubject("", 6, EDCFlag.Credit).SubjectNo;
            // A subject with no changes still appears in the operation statement, with a total of
            // 0.
            Assert.Equal(0, Convert.ToDouble(CoreJobs.Row(finance.QueryOperationStatements(Today, Today), "SubjectNo", unused)["TotalChangeAmount"]));
            Check(finance.QueryBalanceSheets(out sheets));
            // The balance sheet shows the same cash as the subject balance, cashBefore + 150.
            Assert.Equal(cashBefore + 150, Convert.ToDouble(sheets.Rows.Cast<DataRow>().Single(r => r["SubjectNo"].ToString() == ESubjectNo.Cash)["Balance"]));

            Check(finance.DeleteProfitLossChange(earned.ProfitLossChangeID));
            // Once deleted, the profit and loss change can no longer be loaded by its ID.
            Assert.False(new FNC_ProfitLossChange { ProfitLossChangeID = earned.ProfitLossChangeID }.x.SelectByIdentity().IsSuccess());
        }

        [Fact]
        public void SubjectChangeWithDetailsIsCancelledByVoucher()
        {
            MakesureCashSubject();
            FNC_Subject income = NewSubject("", 6, EDCFlag.Credit);
            // The cash baseline is read before the change, because other tests change the same
            // subject.
            double cashBefore = Balance(ESubjectNo.Cash);
            string voucher = NewCode("V");
            // 科目变动只在服务端的事务中提交、撤销
            Check(CoreJobs.Direct(tw => finance.SubmitSubjectChange(tw,
                new FNC_SubjectChange { ChangeDate = Today, AssoVoucherType = 8, AssoVoucherNo = voucher },
                new ArrayList
                {
                    new FNC_SubjectChangeDetail { SubjectNo = ESubjectNo.Cash, DCFlag = EDCFlag.Debit, ChangeAmount = 30 },
                    new FNC_SubjectChangeDetail { SubjectNo = income.SubjectNo, DCFlag = EDCFlag.Credit, ChangeAmount = 30 },
                })));
            // The debit of 30 to cash and credit of 30 to income raise both balances by 30.
            Assert.Equal(new[] { cashBefore + 30, 30 }, new[] { Balance(ESubjectNo.Cash), Balance(income.SubjectNo) });
            Assert.Equal(30, Convert.ToDouble(CoreJobs.Row(finance.QueryOperationStatements(Today, Today), "SubjectNo", income.SubjectNo)["TotalChangeAmount"]));

            // Cancelling by voucher type 8 and number reverses both sides, so the balances return
            // to their earlier values.
            Check(CoreJobs.Direct(tw => finance.CancelSubjectChange(tw, 8, voucher)));
            Assert.Equal(new[] { cashBefore, 0 }, new[] { Balance(ESubjectNo.Cash), Balance(income.SubjectNo) });
            DataTable details = Check(finance.QueryProfitLossChanges(income.SubjectNo, Today, Today)).ReturnTable;
            // The cancel adds a -30 entry rather than removing the +30 one, so both amounts are
            // listed.
            Assert.Equal(new[] { -30.0, 30.0 }, details.Rows.Cast<DataRow>().Select(r => Convert.ToDouble(r["ChangeAmount"])).OrderBy(v => v));
            // The two entries cancel out, leaving a total of 0 for Today.
            Assert.Equal(0, Convert.ToDouble(CoreJobs.Row(finance.QueryOperationStatements(Today, Today), "SubjectNo", income.SubjectNo)["TotalChangeAmount"]));
        }

        [Fact]
        public void FixedAssetsChangesSaveQueryDelete()
        {
            FNC_FixedAssetsChange bought = new FNC_FixedAssetsChange { ChangeDate = Today, ChangeType = 1, ChangeAmount = 100 };
            FNC_FixedAssetsChange sold = new FNC_FixedAssetsChange { ChangeDate = Today, ChangeType = 2, ChangeAmount = 30 };
            Check(finance.SaveFixedAssetsChange(bought));
            Check(finance.SaveFixedAssetsChange(sold));
            DataTable changes = Check(finance.QueryFixedAssetsChanges(Today, Today)).ReturnTable;
            Func<int, double> amount = id => Convert.ToDouble(changes.Rows.Cast<DataRow>().Single(r => CoreJobs.Int(r["FixedAssetsChangeID"]) == id)["ChangeAmount"]);
            // Type 1 keeps its amount as +100, while type 2 is stored with a negative sign as -30.
            Assert.Equal(new[] { 100.0, -30.0 }, new[] { amount(bought.FixedAssetsChangeID), amount(sold.FixedAssetsChangeID) });

            Check(finance.DeleteFixedAssetsChange(sold.FixedAssetsChangeID));
            changes = Check(finance.QueryFixedAssetsChanges(Today, Today)).ReturnTable;
            // After the delete the sold change is gone from the query while the bought one stays.
            Assert.DoesNotContain(changes.Rows.Cast<DataRow>(), r => CoreJobs.Int(r["FixedAssetsChangeID"]) == sold.FixedAssetsChangeID);
        }
    }

    /// <summary>
    /// SolroTia.Core 作业测试共用：根机构、登录、直连数据库
    /// </summary>
    internal static class CoreJobs
    {
        public static LeopardReturn Check(LeopardReturn ret)
        {
            // Every helper here routes its results through this single checkpoint.
            return TestDatabase.Check(ret);
        }

        /// <summary>根机构(只能有一个)：建表脚本建立的总部</summary>
        public static BSC_Branch RootBranch()
        {
            BSC_Branch root = new BSC_Branch();
            // Fills the given branch object with the root branch.
            Check(SolroTiaFactory.GetSolroTiaBasicImpl().QueryRootBranch(root));
            return root;
        }

        /// <summary>新操作员(初始口令123456)</summary>
        public static LPD_Operator NewOperator(int branchID)
        {
            // Both the number and the name come from NewCode, so repeated runs do not clash.
            LPD_Operator op = new LPD_Operator { OperatorNo = TestServer.NewCode("O"), OperatorName = TestServer.NewCode("员"), BranchID = branchID };
            Check(LeopardFactory.GetLeopardImpl().SaveOperator((int)EEditMode.Add, op));
            return op;
        }

        public static SolroTiaLoginParameter LoginParameter(LPD_Operator op, string password)
        {
            // The login uses the current domain, with the operator number as the login name.
            return new SolroTiaLoginParameter { DomainID = LeopardFactory.GetDomainID(), LoginName = op.OperatorNo, LoginPassword = password };
        }

        /// <summary>如 PSIF 客户端以 BasicImpl.Login 登录(可在某终端；服务端另载入域缓存：字典等)；经服务端时以返回的会话标识继续调用</summary>
        public static LPD_Operator Login(LPD_Operator op, string terminalCode = null)
        {
            // The password is sent as the MD5 hash of the initial password, not as plain text.
            SolroTiaLoginParameter parameter = LoginParameter(op, MD5Util.MD5Encrypt("123456"));
            if (terminalCode != null) parameter.TerminalCode = terminalCode;
            LeopardReturn ret = Check(PSIFFactory.GetBasicImpl().Login(parameter));
            // In remoting mode the returned SessionID is kept on the default remoting server so
            // that later calls run as this operator.
            if (LeopardConfigs.IsRemotingConnectMode)
                LeopardRemotingServer.GetDefaultInstance().SessionID = ret.GetValue("SessionID").ToString();
            return op;
        }

        /// <summary>
        /// 直连服务端所用的同一数据库，在一个事务中执行：
        /// 用于只在服务端事务中调用的方法(没有远程入口)和写入别的部分(PSIF)的表的测试数据
        /// </summary>
        public static LeopardReturn Direct(Func<TransactionWork, LeopardReturn> work)
        {
            // The current connect mode is saved and switched to a direct database connection, then
            // restored in finally even if work throws.
            EDataConnectMode mode = LeopardConfigs.DataConnectMode;
            LeopardConfigs.DataConnectMode = EDataConnectMode.Database;
            try
            {
                Check(DatabaseFactory.RegisterDatabaseManager());
                TransactionWork tw = DatabaseFactory.GetCurrent().GetTransactionWork();
                tw.BeginTransition();
                LeopardReturn ret = work(tw);
                // The transaction is committed only when work reports success; otherwise it is
                // rolled back.
                if (ret.IsSuccess()) tw.Commit(); else tw.Rollback();
                return ret;
            }
            finally
            {
                LeopardConfigs.DataConnectMode = mode;
            }
        }

        /// <summary>直连执行一条SQL</summary>
        public static LeopardReturn Sql(string sql, params object[] args)
        {
            // The arguments are put into the SQL text with string.Format, so callers must pass
            // values already in SQL form, such as quoted strings.
            return Check(Direct(tw => tw.ExecuteNonQuery(string.Format(sql, args))));
        }

        /// <summary>结果表中某列等于某值的行</summary>
        public static DataRow Row(LeopardReturn ret, string column, object value)
        {
            // Values are compared as strings, so an int ID matches a numeric column; Single throws
            // unless exactly one row matches.
            return Check(ret).ReturnTable.Rows.Cast<DataRow>().Single(r => r[column].ToString() == value.ToString());
        }

        public static int Count(LeopardReturn ret)
        {
            // Count queries return their number in ReturnValue rather than in a table.
            return Convert.ToInt32(Check(ret).ReturnValue);
        }

        public static int Int(object value)
        {
            return Convert.ToInt32(value);
        }
    }
}
