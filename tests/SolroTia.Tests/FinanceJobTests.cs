/*
 * xUnit tests of the finance service's receipts, payments and customer and provider reports, run
 * against a connected test server. The constructor builds a new branch, a logged-in operator, a
 * cash finance account, a warehouse and a product, and buys 100 units in. Helpers create one-line
 * sales and purchase bills, either submitted as effective or only saved, and build receipts and
 * payments whose type and balance follow from their item lists. Each test drives submit, save,
 * audit or cancel, then checks bill remain amounts, account receivable or payable balances, the
 * cash balance and the query rows.
 */
using System;
using System.Collections;
using System.Data;
using System.Linq;
using Leopard.Data;
using Leopard.Util;
using SolroTia.Core;
using SolroTia.PSIF.Core;
using Xunit;

namespace SolroTia.Tests
{
    /// <summary>
    /// PSIF 财务作业：收款单、付款单(提交/保存/审核/撤销/查询)与往来报表。
    /// 销售单、采购单经销售、采购作业提交(状态6有效)或暂存
    /// </summary>
    public class FinanceJobTests
    {
        /// <summary>
        /// xUnit creates a new instance of this class for every test, so these fields and the
        /// constructor's setup are fresh each time.
        /// </summary>
        readonly FinanceImpl impl = PSIFFactory.GetFinanceImpl();
        /// <summary>
        /// Today is used as the bill and receipt date and as both ends of the date range in the
        /// queries.
        /// </summary>
        static readonly string Today = DateTimeUtil.GetDateString();
        /// <summary>
        /// A fixed creation time of 09:00 today, which the tests compare with the CreateTime read
        /// back from the list rows.
        /// </summary>
        static readonly DateTime Created = DateTime.Today.AddHours(9);
        readonly LPD_Operator op;
        readonly FNC_FinanceAccount cash;
        readonly BSC_Warehouse warehouse;
        readonly BSC_Product product;
        readonly BSC_ProductSpec spec;

        public FinanceJobTests()
        {
            // Every test gets a new branch under the root branch, a new operator logged in on it,
            // and a new cash account. The cash balance checks therefore start from an untouched
            // account.
            TestServer.Connect();
            BSC_Branch branch = new BSC_Branch { BranchName = NewCode("财务店"), ParentID = CoreJobs.RootBranch().BranchID };
            Check(SolroTiaFactory.GetSolroTiaBasicImpl().SaveBranch(branch));
            op = CoreJobs.Login(CoreJobs.NewOperator(branch.BranchID));
            cash = new FNC_FinanceAccount { FinanceAccountName = NewCode("现金"), FinanceAccountCategory = 1 };
            Check(SolroTiaFactory.GetSolroTiaFinanceImpl().SaveFinanceAccount(cash));
            // 单据的仓库与商品，先进货以供销售出库
            warehouse = new BSC_Warehouse { WarehouseNo = NewCode("W"), WarehouseName = NewCode("仓"), Status = (int)EWarehouseStatus.Normal };
            Check(SolroTiaFactory.GetSolroTiaBasicImpl().SaveWarehouse(warehouse));
            product = new BSC_Product { ProductNo = NewCode("P"), ProductName = NewCode("商品") };
            spec = new BSC_ProductSpec();
            Check(PSIFFactory.GetBasicImpl().SaveProduct(product, spec, null));
            // Buying 100 units at price 1 stocks the warehouse for the one-unit sales bills the
            // tests create. This purchase sets no AccountID, so it belongs to none of the
            // providers the report tests make.
            Check(PSIFFactory.GetPurchaseImpl().SubmitBill(new PCS_Bill { BillNo = NewCode("CG"), BillType = 2, BillDate = Today, WarehouseID = warehouse.WarehouseID, OperatorID = op.OperatorID, TotalQuantity = 100 },
                new ArrayList { new PCS_BillItem { ProductID = product.ProductID, ProductSpecID = spec.ProductSpecID, Quantity = 100, Price = 1, Amount = 100 } }));
        }

        /// <summary>
        /// The checked return is passed back, so calls can chain on it to read TotalCount, GetValue
        /// or ReturnTable.
        /// </summary>
        static LeopardReturn Check(LeopardReturn ret) { return CoreJobs.Check(ret); }
        static string NewCode(string prefix) { return TestServer.NewCode(prefix); }

        /// <summary>
        /// Creates a customer or provider account in add mode through the CRM service, with a
        /// number and name from NewCode.
        /// </summary>
        static CRM_Account NewAccount(bool provider)
        {
            CRM_Account account = new CRM_Account { AccountNo = NewCode("A"), AccountName = NewCode(provider ? "供应商" : "客户") };
            if (provider)
                Check(SolroTiaFactory.GetCRMImpl().SaveProvider((int)EEditMode.Add, account, new CRM_Provider()));
            else
                Check(SolroTiaFactory.GetCRMImpl().SaveCustomer((int)EEditMode.Add, account, new CRM_Customer()));
            return account;
        }

        /// <summary>
        /// Rereads the account by ID, so its balances show what the server wrote.
        /// </summary>
        static CRM_Account ReadAccount(int accountID)
        {
            CRM_Account account = new CRM_Account { AccountID = accountID };
            Check(account.x.SelectByIdentity());
            return account;
        }

        /// <summary>
        /// Rereads a finance account's balance. Receipts raise it and payments lower it, so paying
        /// 80 from a new account leaves -80.
        /// </summary>
        static double FinanceBalance(int financeAccountID)
        {
            FNC_FinanceAccount account = new FNC_FinanceAccount { FinanceAccountID = financeAccountID };
            Check(account.x.SelectByIdentity());
            return account.Balance;
        }

        /// <summary>销售出库单(一行明细)，金额 amount，未收 amount：提交生效(应收款记入客户)或暂存；可用一张预收款单作定金</summary>
        SLS_Bill NewSalesBill(int customerID, double amount, int status = LeopardConstant.BILL_STATUS_EFFECTIVE, FNC_Receipt deposit = null)
        {
            // Every amount field, RemainClearAmount included, equals amount, so the whole bill is
            // owed. With a deposit, ImprestAmount and ImprestBillNo point at that receipt, which
            // the deposit test expects to drop to balance 0 once the bill is submitted.
            SLS_Bill bill = new SLS_Bill { BillNo = NewCode("XS"), BillType = 3, BillDate = Today, WarehouseID = warehouse.WarehouseID, AccountID = customerID, OperatorID = op.OperatorID, StockDirection = "StockOut",
                TotalQuantity = 1, TotalAmount = amount, TotalActualAmount = amount, BillAmount = amount, RemainClearAmount = amount, ClearExpireDate = Today, Status = status,
                ImprestAmount = deposit == null ? 0 : deposit.Amount, ImprestBillNo = deposit == null ? null : deposit.ReceiptNo };
            ArrayList items = new ArrayList { new SLS_BillItem { ProductID = product.ProductID, ProductSpecID = spec.ProductSpecID, Quantity = 1, SalesPrice = amount, ActualPrice = amount, Amount = amount } };
            // An effective status goes through SubmitBill and any other status through SaveBill.
            // The bill is then read back by its number.
            Check(status == LeopardConstant.BILL_STATUS_EFFECTIVE ? PSIFFactory.GetSalesImpl().SubmitBill(bill, items) : PSIFFactory.GetSalesImpl().SaveBill(bill, items));
            return ReadSalesBill(bill.BillNo);
        }

        /// <summary>采购入库单(一行明细)，金额 amount，未付 amount：提交生效(应付款记入供应商)或暂存</summary>
        PCS_Bill NewPurchaseBill(int providerID, double amount, int status = LeopardConstant.BILL_STATUS_EFFECTIVE)
        {
            PCS_Bill bill = new PCS_Bill { BillNo = NewCode("CG"), BillType = 2, BillDate = Today, WarehouseID = warehouse.WarehouseID, AccountID = providerID, OperatorID = op.OperatorID,
                TotalQuantity = 1, TotalAmount = amount, TotalActualAmount = amount, BillAmount = amount, RemainClearAmount = amount, Status = status };
            ArrayList items = new ArrayList { new PCS_BillItem { ProductID = product.ProductID, ProductSpecID = spec.ProductSpecID, Quantity = 1, Price = amount, Amount = amount } };
            Check(status == LeopardConstant.BILL_STATUS_EFFECTIVE ? PSIFFactory.GetPurchaseImpl().SubmitBill(bill, items) : PSIFFactory.GetPurchaseImpl().SaveBill(bill, items));
            return ReadPurchaseBill(bill.BillNo);
        }

        /// <summary>
        /// Reads by ID. Tests use this after later calls to see the bill's updated amounts and
        /// status.
        /// </summary>
        static SLS_Bill ReadSalesBill(int billID)
        {
            SLS_Bill bill = new SLS_Bill { BillID = billID };
            Check(bill.x.SelectByIdentity());
            return bill;
        }

        /// <summary>经服务端保存的单据取不回标识：按单号查回</summary>
        static SLS_Bill ReadSalesBill(string billNo)
        {
            // Returns entity 0 of the rows with that bill number.
            EntityQueryer queryer = new EntityQueryer("SLS_Bill");
            queryer.AddFilter("BillNo", billNo);
            Check(queryer.Query());
            return (SLS_Bill)queryer.GetEntity(0);
        }

        static PCS_Bill ReadPurchaseBill(int billID)
        {
            PCS_Bill bill = new PCS_Bill { BillID = billID };
            Check(bill.x.SelectByIdentity());
            return bill;
        }

        static PCS_Bill ReadPurchaseBill(string billNo)
        {
            EntityQueryer queryer = new EntityQueryer("PCS_Bill");
            queryer.AddFilter("BillNo", billNo);
            Check(queryer.Query());
            return (PCS_Bill)queryer.GetEntity(0);
        }

        /// <summary>收款单：有明细时为按单收款(类型3)，否则预收(类型1)，余额为未分到单据的金额</summary>
        FNC_Receipt NewReceipt(CRM_Account customer, double amount, ArrayList items, int status = 0)
        {
            // assigned is the sum of the item amounts. With items, the receipt is type 3 and
            // Balance is what is left over, so 100 with one item of 100 gives Balance 0. With no
            // items, it is type 1 and Balance equals amount.
            double assigned = items.Cast<FNC_ReceiptItem>().Sum(i => i.Amount);
            return new FNC_Receipt { ReceiptNo = NewCode("SK"), ReceiptDate = Today, ReceiptType = items.Count > 0 ? 3 : 1, AccountID = customer.AccountID, FinanceAccountID = cash.FinanceAccountID, Amount = amount, Balance = amount - assigned, OperatorID = op.OperatorID, Status = status, CreateTime = Created };
        }

        /// <summary>
        /// Call sites build this list twice: once for NewReceipt to work out Balance, and once as
        /// the item argument to SubmitReceipt or SaveReceipt.
        /// </summary>
        static ArrayList ReceiptItems(SLS_Bill bill, double amount)
        {
            return new ArrayList { new FNC_ReceiptItem { BillID = bill.BillID, Amount = amount } };
        }

        FNC_Payment NewPayment(CRM_Account provider, double amount, ArrayList items, int status = 0)
        {
            // Same type and Balance rule as NewReceipt. For example, 80 with one item of 80 gives
            // type 3 and Balance 0.
            double assigned = items.Cast<FNC_PaymentItem>().Sum(i => i.Amount);
            return new FNC_Payment { PaymentNo = NewCode("FK"), PaymentDate = Today, PaymentType = items.Count > 0 ? 3 : 1, AccountID = provider.AccountID, FinanceAccountID = cash.FinanceAccountID, Amount = amount, Balance = amount - assigned, OperatorID = op.OperatorID, Status = status, CreateTime = Created };
        }

        static ArrayList PaymentItems(PCS_Bill bill, double amount)
        {
            return new ArrayList { new FNC_PaymentItem { BillID = bill.BillID, Amount = amount } };
        }

        /// <summary>按单号查出的收款单行(服务端插入的标识不回传)</summary>
        DataRow ReceiptRow(string receiptNo)
        {
            // Queries the receipt list by number alone, with every other argument 0 or null, and
            // picks the row whose ReceiptNo matches.
            return CoreJobs.Row(impl.QueryReceiptList(0, receiptNo, 0, 0, 0, 0, null, null, 0, 0, 0), "ReceiptNo", receiptNo);
        }

        DataRow PaymentRow(string paymentNo)
        {
            return CoreJobs.Row(impl.QueryPaymentList(0, paymentNo, 0, 0, 0, 0, null, null, 0, 0, 0), "PaymentNo", paymentNo);
        }

        /// <summary>
        /// Reads one named count from the finance summary, such as WaitAuditReceiptCount. Tests
        /// note it first and compare against it, so rows left by other tests do not affect the
        /// result.
        /// </summary>
        int WaitAudit(string name)
        {
            return CoreJobs.Int(Check(impl.QueryFinanceSummary()).GetValue(name));
        }

        /// <summary>
        /// A receipt of 100, fully assigned to a 100 bill and submitted directly, shows as
        /// effective with the joined account, finance account and operator names. Its item shows
        /// PayedAmount 100. The bill goes from remain 100 to 0, with OtherClearAmount 100 and
        /// status FULLEND. Receivable falls to 0 and cash rises to 100.
        /// </summary>
        [Fact]
        public void SubmitReceiptSettlesSalesBillAndQueriesShowIt()
        {
            CRM_Account customer = NewAccount(false);
            SLS_Bill bill = NewSalesBill(customer.AccountID, 100);
            FNC_Receipt receipt = NewReceipt(customer, 100, ReceiptItems(bill, 100));
            Check(impl.SubmitReceipt(receipt, ReceiptItems(bill, 100)));

            DataRow row = ReceiptRow(receipt.ReceiptNo);
            int receiptID = CoreJobs.Int(row["ReceiptID"]);
            Assert.Equal(LeopardConstant.BILL_STATUS_EFFECTIVE, CoreJobs.Int(row["Status"]));
            Assert.Equal(customer.AccountName, row["AccountName"]);
            Assert.Equal(cash.FinanceAccountName, row["FinanceAccountName"]);
            Assert.Equal(op.OperatorName, row["OperatorName"]);
            Assert.Equal(Created, Convert.ToDateTime(row["CreateTime"]));
            // A summary with every filter set, including Today to Today and the effective status,
            // still counts exactly this receipt.
            Assert.Equal(1, Check(impl.QueryReceiptSummary(0, receipt.ReceiptNo, 0, customer.AccountID, cash.FinanceAccountID, 0, Today, Today, LeopardConstant.BILL_STATUS_EFFECTIVE)).GetIntValue("TotalCount"));
            DataRow item = Check(impl.QueryReceiptItemList(receiptID)).ReturnTable.Rows.Cast<DataRow>().Single();
            Assert.Equal(bill.BillNo, item["BillNo"]);
            Assert.Equal(100.0, Convert.ToDouble(item["PayedAmount"]));

            SLS_Bill settled = ReadSalesBill(bill.BillID);
            Assert.Equal(0.0, settled.RemainClearAmount);
            Assert.Equal(100.0, settled.OtherClearAmount);
            Assert.Equal(LeopardConstant.BILL_STATUS_FULLEND, settled.Status);
            Assert.Equal(0.0, ReadAccount(customer.AccountID).AccountReceivableBalance);
            Assert.Equal(100.0, FinanceBalance(cash.FinanceAccountID));
        }

        /// <summary>
        /// Cancelling returns the receipt, bill, receivable and cash to their state before the
        /// submit, and a second cancel is refused.
        /// </summary>
        [Fact]
        public void CancelReceiptRestoresBillAccountsAndOnlyOnce()
        {
            CRM_Account customer = NewAccount(false);
            SLS_Bill bill = NewSalesBill(customer.AccountID, 100);
            FNC_Receipt receipt = NewReceipt(customer, 100, ReceiptItems(bill, 100));
            Check(impl.SubmitReceipt(receipt, ReceiptItems(bill, 100)));
            int receiptID = CoreJobs.Int(ReceiptRow(receipt.ReceiptNo)["ReceiptID"]);

            Check(impl.CancelReceipt(receiptID));
            Assert.Equal(LeopardConstant.BILL_STATUS_CANCEL, CoreJobs.Int(ReceiptRow(receipt.ReceiptNo)["Status"]));
            SLS_Bill restored = ReadSalesBill(bill.BillID);
            // After cancel, remain is back to 100 and other-cleared back to 0, and the status
            // drops from FULLEND to EFFECTIVE.
            Assert.Equal(new[] { 100.0, 0.0 }, new[] { restored.RemainClearAmount, restored.OtherClearAmount });
            Assert.Equal(LeopardConstant.BILL_STATUS_EFFECTIVE, restored.Status);
            Assert.Equal(100.0, ReadAccount(customer.AccountID).AccountReceivableBalance);
            Assert.Equal(0.0, FinanceBalance(cash.FinanceAccountID));

            // 再撤销：账户变动已撤销，整单回滚，单据不再加回
            Assert.True(impl.CancelReceipt(receiptID).IsUnSuccess());
            Assert.Equal(100.0, ReadSalesBill(bill.BillID).RemainClearAmount);
        }

        /// <summary>
        /// A 30 deposit has no items, so it is type 1 with Balance 30. A bill that uses it takes
        /// all 30, leaving Balance 0 and one item on the deposit. Cancelling the bill restores
        /// Balance 30 and removes that item.
        /// </summary>
        [Fact]
        public void CancelledSalesBillGivesBackTheDepositItUsed()
        {
            CRM_Account customer = NewAccount(false);
            FNC_Receipt deposit = NewReceipt(customer, 30, new ArrayList());
            Check(impl.SubmitReceipt(deposit, new ArrayList()));
            int depositID = CoreJobs.Int(ReceiptRow(deposit.ReceiptNo)["ReceiptID"]);
            SLS_Bill bill = NewSalesBill(customer.AccountID, 100, LeopardConstant.BILL_STATUS_EFFECTIVE, deposit);
            Assert.Equal(0.0, Convert.ToDouble(ReceiptRow(deposit.ReceiptNo)["Balance"]));
            Assert.Equal(1, Check(impl.QueryReceiptItemList(depositID)).ReturnTable.Rows.Count);

            Check(PSIFFactory.GetSalesImpl().CancelBill(bill.BillID));
            Assert.Equal(30.0, Convert.ToDouble(ReceiptRow(deposit.ReceiptNo)["Balance"]));
            Assert.Equal(0, Check(impl.QueryReceiptItemList(depositID)).ReturnTable.Rows.Count);
        }

        [Fact]
        public void SaveAndAuditReceiptFollowStatusOrder()
        {
            CRM_Account customer = NewAccount(false);
            SLS_Bill bill = NewSalesBill(customer.AccountID, 100);
            // The pending-audit count is taken before the test's receipts, so only this test's
            // change is compared.
            int waiting = WaitAudit("WaitAuditReceiptCount");

            // 暂存单不能审核；以同一单号再保存为待审核时替换暂存单
            FNC_Receipt receipt = NewReceipt(customer, 60, ReceiptItems(bill, 60), LeopardConstant.BILL_STATUS_INITIAL);
            Check(impl.SaveReceipt(receipt, ReceiptItems(bill, 60)));
            Assert.True(impl.AuditReceipt(CoreJobs.Int(ReceiptRow(receipt.ReceiptNo)["ReceiptID"]), op.OperatorID, true).IsUnSuccess());
            // Resaving with CONFIRM status under the same number must leave a single receipt, as
            // the TotalCount of 1 shows, and one item.
            receipt.Status = LeopardConstant.BILL_STATUS_CONFIRM;
            Check(impl.SaveReceipt(receipt, ReceiptItems(bill, 60)));
            Assert.Equal(1, Check(impl.QueryReceiptSummary(0, receipt.ReceiptNo, 0, 0, 0, 0, null, null, 0)).GetIntValue("TotalCount"));
            int receiptID = CoreJobs.Int(ReceiptRow(receipt.ReceiptNo)["ReceiptID"]);
            Assert.Equal(1, Check(impl.QueryReceiptItemList(receiptID)).ReturnTable.Rows.Count);
            // The pending count rises by one while the bill is still untouched at 100.
            Assert.Equal(waiting + 1, WaitAudit("WaitAuditReceiptCount"));
            Assert.Equal(100.0, ReadSalesBill(bill.BillID).RemainClearAmount);

            // 审核不通过退回暂存，不动单据
            Check(impl.AuditReceipt(receiptID, op.OperatorID, false));
            Assert.Equal(LeopardConstant.BILL_STATUS_INITIAL, CoreJobs.Int(ReceiptRow(receipt.ReceiptNo)["Status"]));
            Assert.Equal(100.0, ReadSalesBill(bill.BillID).RemainClearAmount);

            // The receipt object still carries CONFIRM, so this save puts the rejected receipt
            // back in the queue. Its ID is then looked up again by number before the approval.
            Check(impl.SaveReceipt(receipt, ReceiptItems(bill, 60)));
            receiptID = CoreJobs.Int(ReceiptRow(receipt.ReceiptNo)["ReceiptID"]);
            Check(impl.AuditReceipt(receiptID, op.OperatorID, true));
            DataRow row = ReceiptRow(receipt.ReceiptNo);
            Assert.Equal(LeopardConstant.BILL_STATUS_EFFECTIVE, CoreJobs.Int(row["Status"]));
            Assert.Equal(op.OperatorID, CoreJobs.Int(row["AuditorID"]));
            Assert.Equal(waiting, WaitAudit("WaitAuditReceiptCount"));
            // Approving 60 of a 100 bill leaves remain 40 and other-cleared 60, so the bill stays
            // EFFECTIVE rather than FULLEND. Receivable is 40, and a second approval fails.
            SLS_Bill partly = ReadSalesBill(bill.BillID);
            Assert.Equal(new[] { 40.0, 60.0 }, new[] { partly.RemainClearAmount, partly.OtherClearAmount });
            Assert.Equal(LeopardConstant.BILL_STATUS_EFFECTIVE, partly.Status);
            Assert.Equal(40.0, ReadAccount(customer.AccountID).AccountReceivableBalance);
            Assert.True(impl.AuditReceipt(receiptID, op.OperatorID, true).IsUnSuccess());
        }

        /// <summary>
        /// Two refusals: a type-3 receipt with no items, and 80 assigned against a bill owing 50.
        /// The refused submit stores no receipt and leaves the bill, the receivable and cash
        /// unchanged.
        /// </summary>
        [Fact]
        public void ReceiptRefusedWithoutItemsOrAboveWhatBillOwes()
        {
            CRM_Account customer = NewAccount(false);
            SLS_Bill bill = NewSalesBill(customer.AccountID, 50);
            FNC_Receipt noItems = NewReceipt(customer, 50, new ArrayList());
            // The type is forced to 3 because NewReceipt gives an item-less receipt type 1.
            noItems.ReceiptType = 3;
            Assert.True(impl.SaveReceipt(noItems, new ArrayList()).IsUnSuccess());

            FNC_Receipt tooMuch = NewReceipt(customer, 80, ReceiptItems(bill, 80));
            Assert.True(impl.SubmitReceipt(tooMuch, ReceiptItems(bill, 80)).IsUnSuccess());
            Assert.Equal(0, Check(impl.QueryReceiptSummary(0, tooMuch.ReceiptNo, 0, 0, 0, 0, null, null, 0)).GetIntValue("TotalCount"));
            Assert.Equal(50.0, ReadSalesBill(bill.BillID).RemainClearAmount);
            Assert.Equal(50.0, ReadAccount(customer.AccountID).AccountReceivableBalance);
            Assert.Equal(0.0, FinanceBalance(cash.FinanceAccountID));
        }

        /// <summary>
        /// The payment side of the receipt tests. Paying 80 on an 80 purchase clears it to FULLEND,
        /// zeroes payable and takes cash to -80. Cancelling restores 80, EFFECTIVE and cash 0, and
        /// a second cancel fails without adding the amount back again.
        /// </summary>
        [Fact]
        public void SubmitAndCancelPaymentSettleAndRestorePurchaseBill()
        {
            CRM_Account provider = NewAccount(true);
            PCS_Bill bill = NewPurchaseBill(provider.AccountID, 80);
            FNC_Payment payment = NewPayment(provider, 80, PaymentItems(bill, 80));
            Check(impl.SubmitPayment(payment, PaymentItems(bill, 80)));

            DataRow row = PaymentRow(payment.PaymentNo);
            int paymentID = CoreJobs.Int(row["PaymentID"]);
            Assert.Equal(provider.AccountName, row["AccountName"]);
            Assert.Equal(LeopardConstant.BILL_STATUS_EFFECTIVE, CoreJobs.Int(row["Status"]));
            Assert.Equal(Created, Convert.ToDateTime(row["CreateTime"]));
            Assert.Equal(1, Check(impl.QueryPaymentSummary(0, payment.PaymentNo, 0, provider.AccountID, cash.FinanceAccountID, 0, Today, Today, LeopardConstant.BILL_STATUS_EFFECTIVE)).GetIntValue("TotalCount"));
            Assert.Equal(bill.BillNo, Check(impl.QueryPaymentItemList(paymentID)).ReturnTable.Rows.Cast<DataRow>().Single()["BillNo"]);
            PCS_Bill settled = ReadPurchaseBill(bill.BillID);
            Assert.Equal(new[] { 0.0, 80.0 }, new[] { settled.RemainClearAmount, settled.OtherClearAmount });
            Assert.Equal(LeopardConstant.BILL_STATUS_FULLEND, settled.Status);
            Assert.Equal(0.0, ReadAccount(provider.AccountID).AccountPayableBalance);
            Assert.Equal(-80.0, FinanceBalance(cash.FinanceAccountID));

            Check(impl.CancelPayment(paymentID));
            Assert.Equal(LeopardConstant.BILL_STATUS_CANCEL, CoreJobs.Int(PaymentRow(payment.PaymentNo)["Status"]));
            PCS_Bill restored = ReadPurchaseBill(bill.BillID);
            Assert.Equal(new[] { 80.0, 0.0 }, new[] { restored.RemainClearAmount, restored.OtherClearAmount });
            Assert.Equal(LeopardConstant.BILL_STATUS_EFFECTIVE, restored.Status);
            Assert.Equal(80.0, ReadAccount(provider.AccountID).AccountPayableBalance);
            Assert.Equal(0.0, FinanceBalance(cash.FinanceAccountID));
            Assert.True(impl.CancelPayment(paymentID).IsUnSuccess());
            Assert.Equal(80.0, ReadPurchaseBill(bill.BillID).RemainClearAmount);
        }

        /// <summary>
        /// Covers the refusals and the save, reject, resave and approve cycle for payments. Paying
        /// 30 of 80 leaves both the bill's remain and the provider's payable at 50.
        /// </summary>
        [Fact]
        public void SaveAndAuditPaymentFollowStatusOrderAndRefuseOverpaying()
        {
            CRM_Account provider = NewAccount(true);
            PCS_Bill bill = NewPurchaseBill(provider.AccountID, 80);
            int waiting = WaitAudit("WaitAuditPaymentCount");

            FNC_Payment noItems = NewPayment(provider, 80, new ArrayList());
            noItems.PaymentType = 3;
            Assert.True(impl.SavePayment(noItems, new ArrayList()).IsUnSuccess());
            FNC_Payment tooMuch = NewPayment(provider, 90, PaymentItems(bill, 90));
            Assert.True(impl.SubmitPayment(tooMuch, PaymentItems(bill, 90)).IsUnSuccess());
            Assert.Equal(0, Check(impl.QueryPaymentSummary(0, tooMuch.PaymentNo, 0, 0, 0, 0, null, null, 0)).GetIntValue("TotalCount"));

            FNC_Payment payment = NewPayment(provider, 30, PaymentItems(bill, 30), LeopardConstant.BILL_STATUS_INITIAL);
            Check(impl.SavePayment(payment, PaymentItems(bill, 30)));
            Assert.True(impl.AuditPayment(CoreJobs.Int(PaymentRow(payment.PaymentNo)["PaymentID"]), op.OperatorID, true).IsUnSuccess());
            payment.Status = LeopardConstant.BILL_STATUS_CONFIRM;
            Check(impl.SavePayment(payment, PaymentItems(bill, 30)));
            int paymentID = CoreJobs.Int(PaymentRow(payment.PaymentNo)["PaymentID"]);
            Assert.Equal(waiting + 1, WaitAudit("WaitAuditPaymentCount"));

            Check(impl.AuditPayment(paymentID, op.OperatorID, false));
            Assert.Equal(LeopardConstant.BILL_STATUS_INITIAL, CoreJobs.Int(PaymentRow(payment.PaymentNo)["Status"]));
            Assert.Equal(80.0, ReadPurchaseBill(bill.BillID).RemainClearAmount);

            Check(impl.SavePayment(payment, PaymentItems(bill, 30)));
            paymentID = CoreJobs.Int(PaymentRow(payment.PaymentNo)["PaymentID"]);
            Check(impl.AuditPayment(paymentID, op.OperatorID, true));
            Assert.Equal(LeopardConstant.BILL_STATUS_EFFECTIVE, CoreJobs.Int(PaymentRow(payment.PaymentNo)["Status"]));
            Assert.Equal(waiting, WaitAudit("WaitAuditPaymentCount"));
            Assert.Equal(50.0, ReadPurchaseBill(bill.BillID).RemainClearAmount);
            Assert.Equal(50.0, ReadAccount(provider.AccountID).AccountPayableBalance);
        }

        /// <summary>
        /// Check reports list only the effective bill. The saved 40 sales bill and 25 purchase bill
        /// are left out, so each count is 1.
        /// </summary>
        [Fact]
        public void CheckReportsListItemsOfEffectiveBillsOnly()
        {
            CRM_Account customer = NewAccount(false);
            SLS_Bill sold = NewSalesBill(customer.AccountID, 30);
            NewSalesBill(customer.AccountID, 40, LeopardConstant.BILL_STATUS_INITIAL);
            Assert.Equal(1, CoreJobs.Count(impl.QueryCustomerCheckCount(customer.AccountID, Today, Today)));
            DataRow row = Check(impl.QueryCustomerCheckReport(customer.AccountID, Today, Today, 0, 0)).ReturnTable.Rows.Cast<DataRow>().Single();
            Assert.Equal(sold.BillNo, row["BillNo"]);
            Assert.Equal(30.0, Convert.ToDouble(row["Amount"]));

            CRM_Account provider = NewAccount(true);
            PCS_Bill bought = NewPurchaseBill(provider.AccountID, 20);
            NewPurchaseBill(provider.AccountID, 25, LeopardConstant.BILL_STATUS_INITIAL);
            Assert.Equal(1, CoreJobs.Count(impl.QueryProviderCheckCount(provider.AccountID, Today, Today)));
            row = Check(impl.QueryProviderCheckReport(provider.AccountID, Today, Today, 0, 0)).ReturnTable.Rows.Cast<DataRow>().Single();
            Assert.Equal(bought.BillNo, row["BillNo"]);
        }

        /// <summary>
        /// Worked totals: effective bills 100+100+50 = 250. Receipts are 50 on the paid bill plus
        /// two 40 prepayments, 130 in all, with the cancelled 10 not counted. That leaves 120
        /// remaining, equal to the receivable balance. The six dealing rows fit three bills plus
        /// three receipts.
        /// </summary>
        [Fact]
        public void ReceivableReportAndDealingsAddUpBillsAndReceipts()
        {
            CRM_Account customer = NewAccount(false);
            // 两张相同的未收单据、一张按单收清的单据、两笔相同的预收，暂存单据与撤销的预收不计
            NewSalesBill(customer.AccountID, 100);
            NewSalesBill(customer.AccountID, 100);
            SLS_Bill paid = NewSalesBill(customer.AccountID, 50);
            NewSalesBill(customer.AccountID, 70, LeopardConstant.BILL_STATUS_INITIAL);
            Check(impl.SubmitReceipt(NewReceipt(customer, 50, ReceiptItems(paid, 50)), ReceiptItems(paid, 50)));
            Check(impl.SubmitReceipt(NewReceipt(customer, 40, new ArrayList()), new ArrayList()));
            Check(impl.SubmitReceipt(NewReceipt(customer, 40, new ArrayList()), new ArrayList()));
            FNC_Receipt cancelled = NewReceipt(customer, 10, new ArrayList());
            Check(impl.SubmitReceipt(cancelled, new ArrayList()));
            Check(impl.CancelReceipt(CoreJobs.Int(ReceiptRow(cancelled.ReceiptNo)["ReceiptID"])));

            Assert.Equal(1, CoreJobs.Count(impl.QueryReceivableAccountCount(customer.AccountID, Today, Today)));
            DataRow row = CoreJobs.Row(impl.QueryReceivableAccountReport(customer.AccountID, Today, Today, 0, 0), "CustomerID", customer.AccountID);
            Assert.Equal(customer.AccountName, row["CustomerName"]);
            Assert.Equal(250.0, Convert.ToDouble(row["TotalBillAmount"]));
            Assert.Equal(130.0, Convert.ToDouble(row["TotalRecvAmount"]));
            Assert.Equal(120.0, Convert.ToDouble(row["TotalRemainClearAmount"]));
            Assert.Equal(120.0, ReadAccount(customer.AccountID).AccountReceivableBalance);

            Assert.Equal(6, CoreJobs.Count(impl.QueryCustomerAccountDealingCount(customer.AccountID, Today, Today)));
            DataTable dealings = Check(impl.QueryCustomerAccountDealingList(customer.AccountID, Today, Today, 0, 0)).ReturnTable;
            Assert.Equal(6, dealings.Rows.Count);
            // The rows with BillType 客户收款 add up to 130, which leaves out the cancelled 10
            // receipt. BillAmount adds up to 250, which leaves out the 70 bill that was only
            // saved.
            Assert.Equal(130.0, dealings.Rows.Cast<DataRow>().Where(r => r["BillType"].ToString() == "客户收款").Sum(r => Convert.ToDouble(r["RecvAmount"])));
            Assert.Equal(250.0, dealings.Rows.Cast<DataRow>().Sum(r => Convert.ToDouble(r["BillAmount"])));
            Assert.Equal(customer.AccountName, dealings.Rows[0]["CustomerName"]);
        }

        /// <summary>
        /// The same arithmetic for providers: bills 250, payments 50+40+40 = 130 with the cancelled
        /// 10 left out, and 120 remaining to match the payable balance. Payment rows are summed
        /// from the RecvAmount column.
        /// </summary>
        [Fact]
        public void PayableReportAndDealingsAddUpBillsAndPayments()
        {
            CRM_Account provider = NewAccount(true);
            NewPurchaseBill(provider.AccountID, 100);
            NewPurchaseBill(provider.AccountID, 100);
            PCS_Bill paid = NewPurchaseBill(provider.AccountID, 50);
            NewPurchaseBill(provider.AccountID, 70, LeopardConstant.BILL_STATUS_INITIAL);
            Check(impl.SubmitPayment(NewPayment(provider, 50, PaymentItems(paid, 50)), PaymentItems(paid, 50)));
            Check(impl.SubmitPayment(NewPayment(provider, 40, new ArrayList()), new ArrayList()));
            Check(impl.SubmitPayment(NewPayment(provider, 40, new ArrayList()), new ArrayList()));
            FNC_Payment cancelled = NewPayment(provider, 10, new ArrayList());
            Check(impl.SubmitPayment(cancelled, new ArrayList()));
            Check(impl.CancelPayment(CoreJobs.Int(PaymentRow(cancelled.PaymentNo)["PaymentID"])));

            Assert.Equal(1, CoreJobs.Count(impl.QueryPayableAccountCount(provider.AccountID, Today, Today)));
            DataRow row = CoreJobs.Row(impl.QueryPayableAccountReport(provider.AccountID, Today, Today, 0, 0), "ProviderID", provider.AccountID);
            Assert.Equal(provider.AccountName, row["ProviderName"]);
            Assert.Equal(250.0, Convert.ToDouble(row["TotalBillAmount"]));
            Assert.Equal(130.0, Convert.ToDouble(row["TotalPayedAmount"]));
            Assert.Equal(120.0, Convert.ToDouble(row["TotalRemainClearAmount"]));
            Assert.Equal(120.0, ReadAccount(provider.AccountID).AccountPayableBalance);

            Assert.Equal(6, CoreJobs.Count(impl.QueryProviderAccountDealingCount(provider.AccountID, Today, Today)));
            DataTable dealings = Check(impl.QueryProviderAccountDealingList(provider.AccountID, Today, Today, 0, 0)).ReturnTable;
            Assert.Equal(6, dealings.Rows.Count);
            Assert.Equal(130.0, dealings.Rows.Cast<DataRow>().Where(r => r["BillType"].ToString() == "供应商付款").Sum(r => Convert.ToDouble(r["RecvAmount"])));
            Assert.Equal(provider.AccountName, dealings.Rows[0]["ProviderName"]);
        }
    }
}
