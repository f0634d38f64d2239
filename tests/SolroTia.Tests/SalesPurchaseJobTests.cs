/*
 * Runs sales and purchase work end to end against a connected test server: orders, bills moving
 * through submit, audit, pay and cancel, refunds, and the reports built from them. Each test
 * checks the stock quantity of one product spec in one warehouse and the receivable or payable
 * balance on an account. The constructor creates a fresh operator, employee, warehouse, category,
 * product with spec, customer and provider for every test, so the stock and balances asserted
 * start from nothing. Bills are built by the New…Bill helpers with matching item lists, sent
 * through the impls, and then read back by bill number to get their IDs and statuses. Counts that
 * span all data, such as overdue sales and the business reports, are compared against values taken
 * before the test's own bills.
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
    /// 销售与采购作业：订单、单据(提交/审核/收付款/撤销)、退单、统计报表，
    /// 及其库存、往来账户的变动
    /// </summary>
    public class SalesPurchaseJobTests
    {
        /// <summary>
        /// xUnit creates a new instance per test, so each test gets its own impl objects along with
        /// the fixture data built in the constructor.
        /// </summary>
        readonly SalesImpl sales = PSIFFactory.GetSalesImpl();
        readonly PurchaseImpl purchase = PSIFFactory.GetPurchaseImpl();
        /// <summary>
        /// Tomorrow uses the yyyy-MM-dd form so it compares equal to the ClearExpireDate read back
        /// from the server. MonthRow takes the first seven characters of Today as the month.
        /// </summary>
        static readonly string Today = DateTimeUtil.GetDateString();
        static readonly string Tomorrow = DateTime.Today.AddDays(1).ToString("yyyy-MM-dd");

        // 每个测试各自的仓库、商品、客户、供应商
        readonly LPD_Operator op;
        /// <summary>
        /// The one employee is the salesman on sales bills and the buyer on purchase bills.
        /// </summary>
        readonly BSC_Employee salesman;
        readonly BSC_Warehouse warehouse;
        readonly BSC_ProductCategory category;
        readonly BSC_Product product;
        readonly BSC_ProductSpec spec;
        readonly CRM_Account customer;
        readonly CRM_Account provider;

        /// <summary>
        /// The save calls must fill the generated IDs back into these objects, because later steps
        /// read category.ProductCategoryID, spec.ProductSpecID, warehouse.WarehouseID,
        /// salesman.EmployeeID and both AccountIDs. The category is saved before the product for
        /// that reason, and the spec starts empty and is saved together with the product.
        /// </summary>
        public SalesPurchaseJobTests()
        {
            TestServer.Connect();
            // The logged-in operator's ID is stamped on every bill and passed to every audit.
            op = CoreJobs.Login(CoreJobs.NewOperator(CoreJobs.RootBranch().BranchID));
            // 业务员、采购员是员工(单据的账户变动记在员工名下)
            salesman = new BSC_Employee { EmployeeNo = NewCode("E"), EmployeeName = NewCode("业务员") };
            Check(SolroTiaFactory.GetSolroTiaBasicImpl().SaveEmployee(salesman));
            warehouse = new BSC_Warehouse { WarehouseNo = NewCode("W"), WarehouseName = NewCode("仓"), Status = (int)EWarehouseStatus.Normal };
            Check(SolroTiaFactory.GetSolroTiaBasicImpl().SaveWarehouse(warehouse));
            category = new BSC_ProductCategory { ProductCategoryName = NewCode("类") };
            Check(SolroTiaFactory.GetSolroTiaBasicImpl().SaveProductCategory(category, null));
            // PurchasePrice 5 and SalesPrice 10 match the prices the tests use. ProductUnit "件" is
            // asserted in the purchase bill report.
            product = new BSC_Product { ProductNo = NewCode("P"), ProductName = NewCode("商品"), ProductCategoryID = category.ProductCategoryID, PurchasePrice = 5, SalesPrice = 10, ProductUnit = "件" };
            spec = new BSC_ProductSpec();
            Check(PSIFFactory.GetBasicImpl().SaveProduct(product, spec, null));
            customer = new CRM_Account { AccountNo = NewCode("C"), AccountName = NewCode("客户") };
            Check(SolroTiaFactory.GetCRMImpl().SaveCustomer((int)EEditMode.Add, customer, new CRM_Customer()));
            provider = new CRM_Account { AccountNo = NewCode("V"), AccountName = NewCode("供应商") };
            Check(SolroTiaFactory.GetCRMImpl().SaveProvider((int)EEditMode.Add, provider, new CRM_Provider()));
        }

        static LeopardReturn Check(LeopardReturn ret) { return CoreJobs.Check(ret); }
        static string NewCode(string prefix) { return TestServer.NewCode(prefix); }
        /// <summary>
        /// Report cells come back boxed in whatever numeric type the query produced; converting to
        /// double lets them compare against double literals.
        /// </summary>
        static double D(object value) { return Convert.ToDouble(value); }

        /// <summary>
        /// Returns the quantity for this test's spec in this test's warehouse. No stock row counts
        /// as 0, which is what a test sees before any stock has come in.
        /// </summary>
        double Stock()
        {
            EntityQueryer queryer = new EntityQueryer("IVT_ProductStock");
            queryer.AddFilter("ProductSpecID", spec.ProductSpecID);
            queryer.AddFilter("WarehouseID", warehouse.WarehouseID);
            Check(queryer.Query());
            return queryer.EntityCount == 0 ? 0 : ((IVT_ProductStock)queryer.GetEntity(0)).Quantity;
        }

        /// <summary>
        /// Reloads the account by ID each time, so balances reflect what the bill operations
        /// changed on the server rather than the object built in the constructor.
        /// </summary>
        static CRM_Account Account(int accountID)
        {
            CRM_Account account = new CRM_Account { AccountID = accountID };
            Check(account.x.SelectByIdentity());
            return account;
        }

        #region 单据
        /// <summary>
        /// Amounts are quantity × price, so (10, 5) gives 50. The provider is both AccountID and
        /// ProviderID. Status is left unset; callers that need WaitAudit or Save set it themselves.
        /// </summary>
        PCS_Bill NewPurchaseBill(int billType, double quantity, double price)
        {
            return new PCS_Bill
            {
                BillNo = NewCode("PB"), BillType = billType, BillDate = Today, WarehouseID = warehouse.WarehouseID,
                AccountID = provider.AccountID, ProviderID = provider.AccountID, BuyerID = salesman.EmployeeID, OperatorID = op.OperatorID,
                TotalQuantity = quantity, TotalAmount = quantity * price, TotalActualAmount = quantity * price,
            };
        }

        ArrayList PurchaseItems(double quantity, double price)
        {
            return new ArrayList { new PCS_BillItem { ProductID = product.ProductID, ProductSpecID = spec.ProductSpecID, Price = price, Quantity = quantity, Amount = quantity * price } };
        }

        /// <summary>
        /// StockDirection is "StockIn" only for SalesRefund and "StockOut" otherwise. The full
        /// amount goes into CashPayAmount and BillAmount. ClearExpireDate is tomorrow, so a new
        /// bill does not count as overdue.
        /// </summary>
        SLS_Bill NewSalesBill(int billType, double quantity, double price)
        {
            return new SLS_Bill
            {
                BillNo = NewCode("SB"), BillType = billType, BillDate = Today, WarehouseID = warehouse.WarehouseID,
                AccountID = customer.AccountID, SalesmanID = salesman.EmployeeID, OperatorID = op.OperatorID, StockDirection = billType == (int)BillTypeDefine.SalesRefund ? "StockIn" : "StockOut",
                TotalQuantity = quantity, TotalAmount = quantity * price, TotalActualAmount = quantity * price, CashPayAmount = quantity * price,
                BillAmount = quantity * price, ClearExpireDate = Tomorrow,
            };
        }

        /// <summary>
        /// A single line with SalesPrice equal to ActualPrice, so Amount is quantity × price, for
        /// example 4 × 10 = 40.
        /// </summary>
        ArrayList SalesItems(double quantity, double price)
        {
            return new ArrayList { new SLS_BillItem { ProductID = product.ProductID, ProductSpecID = spec.ProductSpecID, Quantity = quantity, SalesPrice = price, ActualPrice = price, Amount = quantity * price } };
        }

        /// <summary>进货入库(采购单提交)</summary>
        PCS_Bill StockIn(double quantity, double price)
        {
            // Submitting a Buy bill puts stock in at once; the bill is then read back for its ID
            // and status.
            PCS_Bill bill = NewPurchaseBill((int)BillType.Buy, quantity, price);
            Check(purchase.SubmitBill(bill, PurchaseItems(quantity, price)));
            return ReadPurchaseBill(bill.BillNo);
        }

        /// <summary>销售出库单提交</summary>
        SLS_Bill SellOut(double quantity, double price)
        {
            // Submitting a SalesBatch bill takes stock out and charges the customer; it is read
            // back by number for its ID and status.
            SLS_Bill bill = NewSalesBill((int)BillTypeDefine.SalesBatch, quantity, price);
            Check(sales.SubmitBill(bill, SalesItems(quantity, price)));
            return ReadSalesBill(bill.BillNo);
        }

        /// <summary>作废的与审核不通过的销售出库单(报表都不计)</summary>
        void CancelledAndDeniedSales(double quantity, double price)
        {
            // Adds one cancelled bill and one denied bill of the given size. The report tests use
            // them to check that neither is counted.
            Check(sales.CancelBill(SellOut(quantity, price).BillID));
            SLS_Bill denied = NewSalesBill((int)BillTypeDefine.SalesBatch, quantity, price);
            denied.Status = (int)BillStatusDefine.WaitAudit;
            Check(sales.SaveBill(denied, SalesItems(quantity, price)));
            Check(sales.AuditBill(ReadSalesBill(denied.BillNo).BillID, op.OperatorID, false));
        }

        /// <summary>作废的与审核不通过的采购入库单，及一张采购退货单</summary>
        void CancelledDeniedAndRefundedPurchases(double quantity, double price)
        {
            // Adds a cancelled purchase, a denied purchase and a refund, each of the given size.
            // Only the cancelled bill's stock-in is taken back, and the refund removes quantity
            // from stock.
            Check(purchase.CancelBill(StockIn(quantity, price).BillID));
            PCS_Bill denied = NewPurchaseBill((int)BillType.Buy, quantity, price);
            denied.Status = (int)BillStatus.WaitAudit;
            Check(purchase.SaveBill(denied, PurchaseItems(quantity, price)));
            Check(purchase.AuditBill(ReadPurchaseBill(denied.BillNo).BillID, op.OperatorID, false));
            PCS_Bill refund = NewPurchaseBill((int)BillType.Refund, quantity, price);
            refund.Status = (int)BillStatus.Save;
            Check(purchase.SubmitRefundBill(refund, PurchaseItems(quantity, price)));
        }

        /// <summary>经服务端保存的单据取不回标识：按单号查回</summary>
        static SLS_Bill ReadSalesBill(string billNo)
        {
            // GetEntity(0) takes the first match. Saving again under the same number replaces the
            // earlier bill, as the audit tests rely on, so one row is expected.
            EntityQueryer queryer = new EntityQueryer("SLS_Bill");
            queryer.AddFilter("BillNo", billNo);
            Check(queryer.Query());
            return (SLS_Bill)queryer.GetEntity(0);
        }

        static PCS_Bill ReadPurchaseBill(string billNo)
        {
            EntityQueryer queryer = new EntityQueryer("PCS_Bill");
            queryer.AddFilter("BillNo", billNo);
            Check(queryer.Query());
            return (PCS_Bill)queryer.GetEntity(0);
        }
        #endregion

        [Fact]
        public void SalesOrderIsSavedQueriedReplacedAndDeleted()
        {
            SLS_Order order = new SLS_Order { OrderNo = NewCode("SO"), OrderDate = Today, AccountID = customer.AccountID, WarehouseID = warehouse.WarehouseID, OperatorID = op.OperatorID };
            ArrayList items = new ArrayList { new SLS_OrderItem { ProductID = product.ProductID, ProductSpecID = spec.ProductSpecID } };
            Check(sales.SaveOrder(order, items));

            // One order matches its own number together with this customer and today's dates.
            Assert.Equal(1, CoreJobs.Count(sales.QueryOrderCount(0, order.OrderNo, 0, customer.AccountID, 0, Today, Today, 1)));
            DataRow row = CoreJobs.Row(sales.QueryOrderList(0, order.OrderNo, 0, 0, 0, "", "", 0, 0, 10), "OrderNo", order.OrderNo);
            Assert.Equal(customer.AccountName, row["AccountName"]);
            int orderID = CoreJobs.Int(row["OrderID"]);
            // Both the list row and the item row come back joined with names, such as AccountName
            // and ProductNo.
            Assert.Equal(product.ProductNo, CoreJobs.Row(sales.QueryOrderItemList(orderID), "ProductID", product.ProductID)["ProductNo"]);

            // 再保存：替换明细
            order.OrderID = orderID;
            // Setting OrderID makes this save update the order. The two items replace the single
            // earlier one, so the item list holds 2 rows, not 3.
            Check(sales.SaveOrder(order, new ArrayList { new SLS_OrderItem { ProductID = product.ProductID, ProductSpecID = spec.ProductSpecID }, new SLS_OrderItem { ProductID = product.ProductID, ProductSpecID = spec.ProductSpecID } }));
            Assert.Equal(2, Check(sales.QueryOrderItemList(orderID)).ReturnTable.Rows.Count);

            Check(sales.DeleteOrder(orderID));
            // Once the order is deleted, its number no longer counts and its old ID has no items
            // left, so the items go with the order.
            Assert.Equal(0, CoreJobs.Count(sales.QueryOrderCount(0, order.OrderNo, 0, 0, 0, "", "", 0)));
            Assert.Empty(Check(sales.QueryOrderItemList(orderID)).ReturnTable.Rows.Cast<DataRow>());
        }

        [Fact]
        public void PurchaseOrderIsSavedQueriedReplacedAndDeleted()
        {
            PCS_Order order = new PCS_Order { OrderNo = NewCode("PO"), OrderDate = Today, AccountID = provider.AccountID, BuyerID = salesman.EmployeeID, WarehouseID = warehouse.WarehouseID, OperatorID = op.OperatorID, TotalQuantity = 3, TotalAmount = 15 };
            Check(purchase.SaveOrder(order, new ArrayList { new PCS_OrderItem { ProductID = product.ProductID, ProductSpecID = spec.ProductSpecID } }));

            // The order items carry no quantity or price, so TotalAmount 15 in the summary must
            // come from the order header's own TotalAmount.
            LeopardReturn summary = Check(purchase.QueryOrderSummary(0, order.OrderNo, 0, provider.AccountID, 0, Today, Today, 1));
            Assert.Equal(1, summary.GetIntValue("TotalCount"));
            Assert.Equal(15, summary.GetDoubleValue("TotalAmount"));
            int orderID = CoreJobs.Int(CoreJobs.Row(purchase.QueryOrderList(0, order.OrderNo, 0, 0, 0, "", "", 0, 0, 10), "OrderNo", order.OrderNo)["OrderID"]);
            Assert.Equal(category.ProductCategoryName, CoreJobs.Row(purchase.QueryOrderItemList(orderID), "ProductID", product.ProductID)["ProductCategoryName"]);

            order.OrderID = orderID;
            // Saving with an empty item list removes every existing item of the order.
            Check(purchase.SaveOrder(order, new ArrayList()));
            Assert.Empty(Check(purchase.QueryOrderItemList(orderID)).ReturnTable.Rows.Cast<DataRow>());

            Check(purchase.DeleteOrder(orderID));
            Assert.Equal(0, Check(purchase.QueryOrderSummary(0, order.OrderNo, 0, 0, 0, "", "", 0)).GetIntValue("TotalCount"));
        }

        [Fact]
        public void PurchaseBillSubmitBringsStockInAndOwesProvider()
        {
            // A submitted purchase of 10 at 5 leaves status Submit, stock 10 and a payable balance
            // of 10 × 5 = 50 to the provider.
            PCS_Bill bill = StockIn(10, 5);

            Assert.Equal((int)BillStatus.Submit, bill.Status);
            Assert.Equal(10, Stock());
            Assert.Equal(50, Account(provider.AccountID).AccountPayableBalance);

            LeopardReturn summary = Check(purchase.QueryBillSummary(0, bill.BillNo, warehouse.WarehouseID, 0, 0, 0, Today, Today, 0, 0));
            Assert.Equal(1, summary.GetIntValue("TotalCount"));
            CoreJobs.Row(purchase.QueryBillList(0, bill.BillNo, 0, 0, provider.AccountID, 0, "", "", (int)BillStatus.Submit, 0, 0, 10), "BillNo", bill.BillNo);
            Assert.Equal(10, D(CoreJobs.Row(purchase.QueryBillItemList(bill.BillID), "ProductID", product.ProductID)["Quantity"]));
            // The bill report row for the product carries the amount together with the provider's
            // name and the product unit.
            DataRow report = CoreJobs.Row(purchase.GetBillReport(provider.AccountID, 0, Today, Today), "ProductID", product.ProductID);
            Assert.Equal(50, D(report["Amount"]));
            Assert.Equal(new object[] { provider.AccountName, "件" }, new[] { report["ProviderName"], report["ProductUnit"] });
        }

        [Fact]
        public void SalesBillSubmitTakesStockOutAndChargesCustomer()
        {
            // The overdue count covers every bill on the server, so it is captured first and
            // compared as a difference.
            int overdue = Check(sales.QuerySalesSummary(0)).GetIntValue("ExpireClearSalesCount");
            StockIn(10, 5);
            SLS_Bill bill = SellOut(4, 10);

            // After 10 in and 4 out, stock is 6. The sale waits to be cleared with 4 × 10 = 40
            // owed by the customer.
            Assert.Equal((int)BillStatusDefine.WaitClear, bill.Status);
            Assert.Equal(40, bill.BillAmount);
            Assert.Equal(Tomorrow, bill.ClearExpireDate);
            Assert.Equal(6, Stock());
            Assert.Equal(40, Account(customer.AccountID).AccountReceivableBalance);

            LeopardReturn summary = Check(sales.QueryBillSummary(0, bill.BillNo, "", 0, customer.AccountID, warehouse.WarehouseID, 0, 0, Today, Today, 0, 0));
            Assert.Equal(1, summary.GetIntValue("TotalCount"));
            Assert.Equal(40, summary.GetDoubleValue("TotalActualAmount"));
            DataRow row = CoreJobs.Row(sales.QueryBillList(0, bill.BillNo, "", 0, 0, 0, 0, 0, "", "", 0, 0, 0, 10), "BillNo", bill.BillNo);
            Assert.Equal(customer.AccountName, row["AccountName"]);
            DataRow item = CoreJobs.Row(sales.QueryBillItemList(bill.BillID), "ProductID", product.ProductID);
            Assert.Equal(product.ProductNo, item["ProductNo"]);
            Assert.Equal(4, D(item["Quantity"]));
            // The extended item list also joins the warehouse name.
            Assert.Equal(warehouse.WarehouseName, CoreJobs.Row(sales.QueryBillItemListEx(bill.BillID), "ProductID", product.ProductID)["WarehouseName"]);

            // 结算到期日已过的待结算单才算逾期
            Assert.Equal(overdue, Check(sales.QuerySalesSummary(0)).GetIntValue("ExpireClearSalesCount"));
            SLS_Bill late = NewSalesBill((int)BillTypeDefine.SalesBatch, 1, 10);
            late.ClearExpireDate = DateTime.Today.AddDays(-1).ToString("yyyy-MM-dd");
            Check(sales.SubmitBill(late, SalesItems(1, 10)));
            Assert.Equal(overdue + 1, Check(sales.QuerySalesSummary(0)).GetIntValue("ExpireClearSalesCount"));
        }

        [Fact]
        public void SalesRefundOfPartOfBillReturnsStockAndIsCancelled()
        {
            // Refunding 1 of the 4 sold puts it back in stock: 10 − 4 + 1 = 7. The refund is
            // marked Payed straight away.
            StockIn(10, 5);
            SellOut(4, 10);
            SLS_Bill refund = NewSalesBill((int)BillTypeDefine.SalesRefund, 1, 10);
            Check(sales.SubmitRefundBill(refund, SalesItems(1, 10)));

            refund = ReadSalesBill(refund.BillNo);
            Assert.Equal((int)BillStatusDefine.Payed, refund.Status);
            Assert.Equal(7, Stock());
            Assert.Equal(1, CoreJobs.Count(sales.QueryRefundCount(0, refund.BillNo, 0, customer.AccountID, salesman.EmployeeID, Today, Today, 0)));
            CoreJobs.Row(sales.QueryRefundBillList(0, refund.BillNo, 0, 0, salesman.EmployeeID, "", "", 0, 0, 10), "BillNo", refund.BillNo);
            // 别的业务员名下没有这张退单
            BSC_Employee other = new BSC_Employee { EmployeeNo = NewCode("E"), EmployeeName = NewCode("业务员") };
            Check(SolroTiaFactory.GetSolroTiaBasicImpl().SaveEmployee(other));
            // The refund is filtered by salesman, so a new employee finds neither a count nor any
            // rows.
            Assert.Equal(0, CoreJobs.Count(sales.QueryRefundCount(0, refund.BillNo, 0, 0, other.EmployeeID, "", "", 0)));
            Assert.Empty(Check(sales.QueryRefundBillList(0, refund.BillNo, 0, 0, other.EmployeeID, "", "", 0, 0, 10)).ReturnTable.Rows.Cast<DataRow>());
            Assert.Equal(1, D(CoreJobs.Row(sales.QueryRefundBillItemList(refund.BillID), "ProductID", product.ProductID)["Quantity"]));
            // 退单不在销售单查询中
            Assert.Equal(0, Check(sales.QueryBillSummary(0, refund.BillNo, "", 0, 0, 0, 0, 0, "", "", 0, 0)).GetIntValue("TotalCount"));

            // Cancelling the refund takes its unit out again, so stock returns to 6.
            Check(sales.CancelRefundBill(refund.BillID));
            Assert.Equal((int)BillStatusDefine.Canceled, ReadSalesBill(refund.BillNo).Status);
            Assert.Equal(6, Stock());
        }

        [Fact]
        public void PurchaseRefundReturnsStockToProviderAndIsCancelled()
        {
            // Returning 3 of 10 to the provider gives stock 7 and payable 50 − 3 × 5 = 35.
            // Cancelling the refund restores 10 and 50.
            StockIn(10, 5);
            PCS_Bill refund = NewPurchaseBill((int)BillType.Refund, 3, 5);
            refund.Status = (int)BillStatus.Save;
            Check(purchase.SubmitRefundBill(refund, PurchaseItems(3, 5)));

            refund = ReadPurchaseBill(refund.BillNo);
            Assert.Equal((int)BillStatus.Pay, refund.Status);
            Assert.Equal(7, Stock());
            Assert.Equal(35, Account(provider.AccountID).AccountPayableBalance);
            Assert.Equal(1, Check(purchase.QueryRefundBillSummary(0, refund.BillNo, 0, 0, provider.AccountID, 0, Today, Today, 0)).GetIntValue("TotalCount"));
            CoreJobs.Row(purchase.QueryRefundBillList(0, refund.BillNo, 0, 0, 0, 0, "", "", 0, 0, 10), "BillNo", refund.BillNo);
            Assert.Equal(3, D(CoreJobs.Row(purchase.QueryRefundBillItemList(refund.BillID), "ProductID", product.ProductID)["Quantity"]));

            Check(purchase.CancelRefundBill(refund.BillID));
            Assert.Equal(10, Stock());
            Assert.Equal(50, Account(provider.AccountID).AccountPayableBalance);

            // 超出库存的退货整单不成且不留下事务：同表上的下一次作业(再暂存同号单据，删去前一张及其明细)照常完成
            PCS_Bill tooMany = NewPurchaseBill((int)BillType.Refund, 20, 5);
            tooMany.Status = (int)BillStatus.Save;
            // Returning 20 with only 10 in stock fails, and no refund bill under that number
            // remains.
            Assert.True(purchase.SubmitRefundBill(tooMany, PurchaseItems(20, 5)).IsUnSuccess());
            Assert.Equal(0, Check(purchase.QueryRefundBillSummary(0, tooMany.BillNo, 0, 0, 0, 0, "", "", 0)).GetIntValue("TotalCount"));
            PCS_Bill draft = NewPurchaseBill((int)BillType.Buy, 1, 5);
            draft.Status = (int)BillStatus.Save;
            // The draft has Save status, so neither save moves stock or the payable balance. These
            // stay at 10 and 50.
            Check(purchase.SaveBill(draft, PurchaseItems(1, 5)));
            Check(purchase.SaveBill(draft, PurchaseItems(1, 5)));
            Assert.Equal(10, Stock());
            Assert.Equal(50, Account(provider.AccountID).AccountPayableBalance);
        }

        [Fact]
        public void SalesReportsOfSaleAndRefundAddUp()
        {
            // The valid sales are 4 + 2 = 6 units at 10, that is 60. The refund of 1 and the
            // cancelled and denied bills of 3 are left out of every sales-side total below.
            StockIn(10, 5);
            SellOut(4, 10);
            SellOut(2, 10);
            SLS_Bill refund = NewSalesBill((int)BillTypeDefine.SalesRefund, 1, 10);
            Check(sales.SubmitRefundBill(refund, SalesItems(1, 10)));
            CancelledAndDeniedSales(3, 10);
            int p = product.ProductID, w = warehouse.WarehouseID;

            // 明细：两张有效出库单各一行
            LeopardReturn detail = Check(sales.QueryBillDetailSummary(0, 0, w, p, Today, Today));
            Assert.Equal(2, detail.GetIntValue("TotalCount"));
            Assert.Equal(60, detail.GetDoubleValue("TotalAmount"));
            Assert.Equal(60, Check(sales.QueryBillDetailList(0, 0, w, p, Today, Today, 0, 10)).ReturnTable.Rows.Cast<DataRow>().Sum(r => D(r["Amount"])));
            // 按商品汇总
            Assert.Equal(new[] { 6.0, 60.0 }, new[] { "TotalQuantity", "TotalAmount" }.Select(Check(sales.QueryBillSummarySummary(0, 0, w, p, Today, Today)).GetDoubleValue));
            Assert.Equal(60, D(CoreJobs.Row(sales.QueryBillSummaryList(0, 0, w, p, Today, Today, 0, 10), "ProductID", p)["TotalAmount"]));
            Assert.Equal(60, Check(sales.QueryProductDetailSummary(0, 0, w, p, Today, Today)).GetDoubleValue("TotalAmount"));
            Assert.Equal(2, Check(sales.QueryProductDetailReport(0, 0, w, p, Today, Today, 0, 10)).ReturnTable.Rows.Count);
            // 商品、商品类别统计：与明细一致，合计等于报表行
            double productTotal = Check(sales.QueryProductSummarySummary(0, 0, w, p, Today, Today)).GetDoubleValue("TotalAmount");
            Assert.Equal(60, productTotal);
            Assert.Equal(productTotal, D(CoreJobs.Row(sales.QueryProductSummaryReport(0, 0, w, p, Today, Today, 0, 10), "ProductID", p)["TotalAmount"]));
            Assert.Equal(productTotal, Check(sales.QueryProductCategorySummarySummary(0, 0, w, p, Today, Today)).GetDoubleValue("TotalAmount"));
            Assert.Equal(productTotal, D(CoreJobs.Row(sales.QueryProductCategorySummaryReport(0, 0, w, p, Today, Today, 0, 10), "ProductCategoryID", category.ProductCategoryID)["TotalAmount"]));
            // 营业员：销售与退货分列
            Assert.Equal(1, Check(sales.QuerySalesmanBusinessSummarySummary(0, salesman.EmployeeID, Today, Today)).GetIntValue("TotalCount"));
            // The salesman row keeps sales and refunds apart: 60 sold and 1 × 10 = 10 refunded.
            DataRow salesmanRow = CoreJobs.Row(sales.QuerySalesmanBusinessSummaryReport(0, salesman.EmployeeID, Today, Today, 0, 10), "SalesmanID", salesman.EmployeeID);
            Assert.Equal(60, D(salesmanRow["TotalAmount"]));
            Assert.Equal(10, D(salesmanRow["TotalRefundAmount"]));
        }

        [Fact]
        public void PurchaseReportsOfBillsAddUp()
        {
            // The two valid purchases total 10 + 4 = 14 units at 5, that is 70. The cancelled,
            // denied and refunded bills of 3 are excluded.
            StockIn(10, 5);
            StockIn(4, 5);
            CancelledDeniedAndRefundedPurchases(3, 5);
            int p = product.ProductID, w = warehouse.WarehouseID, v = provider.AccountID;

            LeopardReturn detail = Check(purchase.QueryBillDetailSummary(0, v, w, p, Today, Today));
            Assert.Equal(2, detail.GetIntValue("TotalCount"));
            Assert.Equal(70, detail.GetDoubleValue("TotalAmount"));
            Assert.Equal(70, Check(purchase.QueryBillDetailList(0, v, w, p, Today, Today, 0, 10)).ReturnTable.Rows.Cast<DataRow>().Sum(r => D(r["Amount"])));
            Assert.Equal(14, Check(purchase.QueryBillSummarySummary(0, v, w, p, Today, Today)).GetDoubleValue("TotalQuantity"));
            Assert.Equal(70, D(CoreJobs.Row(purchase.QueryBillSummaryList(0, v, w, p, Today, Today, 0, 10), "ProductID", p)["TotalAmount"]));
            Assert.Equal(70, Check(purchase.QueryProductDetailSummary(0, v, w, p, Today, Today)).GetDoubleValue("TotalAmount"));
            Assert.Equal(2, Check(purchase.QueryProductDetailReport(0, v, w, p, Today, Today, 0, 10)).ReturnTable.Rows.Count);
            Assert.Equal(70, Check(purchase.QueryProductSummarySummary(0, v, w, p, Today, Today)).GetDoubleValue("TotalAmount"));
            Assert.Equal(14, D(CoreJobs.Row(purchase.QueryProductSummaryReport(0, v, w, p, Today, Today, 0, 10), "ProductID", p)["TotalQuantity"]));
            Assert.Equal(70, Check(purchase.QueryProductCategorySummarySummary(0, v, w, p, Today, Today)).GetDoubleValue("TotalAmount"));
            Assert.Equal(70, D(CoreJobs.Row(purchase.QueryProductCategorySummaryReport(0, v, w, p, Today, Today, 0, 10), "ProductCategoryID", category.ProductCategoryID)["TotalAmount"]));
            Assert.Equal(70, D(CoreJobs.Row(purchase.GetBillReport(v, 0, Today, Today), "ProductID", p)["Amount"]));
        }

        [Fact]
        public void BusinessReportsCountSalesLessRefundsAndPurchases()
        {
            // Other tests add bills on the same day, so the report and the day and month rows are
            // taken beforehand. The day and month rows may be null if today has no data yet.
            LeopardReturn before = Check(sales.QueryBusinessDetailReport(0, Today, Today));
            DataRow dayBefore = DayRow(), monthBefore = MonthRow();
            StockIn(10, 5);
            SellOut(4, 10);
            Check(sales.SubmitRefundBill(NewSalesBill((int)BillTypeDefine.SalesRefund, 1, 10), SalesItems(1, 10)));
            CancelledAndDeniedSales(2, 10);
            CancelledDeniedAndRefundedPurchases(2, 5);

            // 销售减退货，进货减退货，作废与审核不通过的不计
            LeopardReturn after = Check(sales.QueryBusinessDetailReport(0, Today, Today));
            // Sales give 4 − 1 refunded = 3 units and 30. Purchases give 10 − 2 refunded = 8 units
            // and 40. The cancelled and denied bills add nothing.
            Assert.Equal(new[] { 3.0, 30.0 }, new[] { "SalesTotalQuantity", "SalesTotalAmount" }.Select(c => after.GetDoubleValue(c) - before.GetDoubleValue(c)));
            Assert.Equal(new[] { 8.0, 40.0 }, new[] { "PurchaseTotalQuantity", "PurchaseTotalAmount" }.Select(c => after.GetDoubleValue(c) - before.GetDoubleValue(c)));
            // 日、月统计：当日一行，与营业明细一致
            Assert.Equal(1, Check(sales.QueryBusinessDaySummarySummary(0, Today, Today)).GetIntValue("TotalCount"));
            Assert.Equal(1, Check(sales.QueryBusinessMonthSummarySummary(0, Today, Today)).GetIntValue("TotalCount"));
            string[] columns = { "SalesTotalQuantity", "SalesTotalAmount", "PurchaseTotalQuantity", "PurchaseTotalAmount" };
            double[] expected = { 3, 30, 8, 40 };
            DataRow day = DayRow(), month = MonthRow();
            // A missing earlier row counts as 0 in every column, so the day and month rows must
            // rise by exactly the same amounts as the detail report.
            Assert.Equal(expected, columns.Select(c => D(day[c]) - (dayBefore == null ? 0 : D(dayBefore[c]))));
            Assert.Equal(expected, columns.Select(c => D(month[c]) - (monthBefore == null ? 0 : D(monthBefore[c]))));

            LeopardReturn summary = Check(sales.QuerySalesSummary(0));
            // The sale of 4 is still waiting to be cleared, so at least one such bill exists.
            Assert.True(summary.GetIntValue("WaitClearSalesCount") >= 1);
        }

        /// <summary>当日的经营日报行(没有时为空)</summary>
        DataRow DayRow()
        {
            // The row is matched by comparing BusinessDate as a string with Today, so the report
            // must render the date in the same form.
            foreach (DataRow row in Check(sales.QueryBusinessDaySummaryReport(0, Today, Today, 0, 10)).ReturnTable.Rows)
                if (row["BusinessDate"].ToString() == Today) return row;
            return null;
        }

        /// <summary>当月(只含当日)的经营月报行(没有时为空)</summary>
        DataRow MonthRow()
        {
            foreach (DataRow row in Check(sales.QueryBusinessMonthSummaryReport(0, Today, Today, 0, 10)).ReturnTable.Rows)
                if (row["BusinessMonth"].ToString() == Today.Substring(0, 7)) return row;
            return null;
        }

        [Fact]
        public void SalesBillGoesThroughAuditPayAndCancelInOrder()
        {
            // Saving with WaitAudit status does not move stock; stock stays at the 10 just brought
            // in.
            StockIn(10, 5);
            // 审核模式下提交即保存为待审核：不动库存
            SLS_Bill bill = NewSalesBill((int)BillTypeDefine.SalesBatch, 4, 10);
            bill.Status = (int)BillStatusDefine.WaitAudit;
            Check(sales.SaveBill(bill, SalesItems(4, 10)));
            bill = ReadSalesBill(bill.BillNo);
            Assert.Equal(10, Stock());
            Assert.True(Check(sales.QuerySalesSummary(0)).GetIntValue("WaitAuditSalesCount") >= 1);

            // 审核不通过退回暂存，暂存的不能再审核，也不能撤销
            Check(sales.AuditBill(bill.BillID, op.OperatorID, false));
            Assert.Equal((int)BillStatusDefine.Saved, ReadSalesBill(bill.BillNo).Status);
            Assert.True(sales.AuditBill(bill.BillID, op.OperatorID, true).IsUnSuccess());
            Assert.True(sales.CancelBill(bill.BillID).IsUnSuccess());

            // 重新提交同号单据取代暂存单，审核通过才出库
            bill.Status = (int)BillStatusDefine.WaitAudit;
            // Saving again under the same number replaces the saved bill. Only the approving audit
            // takes stock out: 10 − 4 = 6, with 40 receivable.
            Check(sales.SaveBill(bill, SalesItems(4, 10)));
            SLS_Bill waiting = ReadSalesBill(bill.BillNo);
            Check(sales.AuditBill(waiting.BillID, op.OperatorID, true));
            Assert.Equal((int)BillStatusDefine.WaitClear, ReadSalesBill(bill.BillNo).Status);
            Assert.Equal(6, Stock());
            Assert.Equal(40, Account(customer.AccountID).AccountReceivableBalance);

            // 撤销：库存与应收款回退，作废的不能再撤销
            Check(sales.CancelBill(waiting.BillID));
            Assert.Equal((int)BillStatusDefine.Canceled, ReadSalesBill(bill.BillNo).Status);
            Assert.Equal(10, Stock());
            Assert.Equal(0, Account(customer.AccountID).AccountReceivableBalance);
            Assert.True(sales.CancelBill(waiting.BillID).IsUnSuccess());

            // 收款即结算；库存不足时整单不成
            SLS_Bill paid = NewSalesBill((int)BillTypeDefine.SalesBatch, 2, 10);
            // PayBill settles at once, giving status Payed and stock 10 − 2 = 8. Selling 9 with 8
            // in stock fails, leaving stock and bills unchanged.
            Check(sales.PayBill(paid, SalesItems(2, 10)));
            Assert.Equal((int)BillStatusDefine.Payed, ReadSalesBill(paid.BillNo).Status);
            Assert.Equal(8, Stock());
            SLS_Bill tooMany = NewSalesBill((int)BillTypeDefine.SalesBatch, 9, 10);
            Assert.True(sales.SubmitBill(tooMany, SalesItems(9, 10)).IsUnSuccess());
            Assert.Equal(8, Stock());
            Assert.Equal(0, Check(sales.QueryBillSummary(0, tooMany.BillNo, "", 0, 0, 0, 0, 0, "", "", 0, 0)).GetIntValue("TotalCount"));
        }

        [Fact]
        public void PurchaseBillGoesThroughAuditDenyPayAndCancel()
        {
            // A purchase saved as WaitAudit moves no stock, and the stock row does not exist yet,
            // so Stock reads 0.
            PCS_Bill bill = NewPurchaseBill((int)BillType.Buy, 10, 5);
            bill.Status = (int)BillStatus.WaitAudit;
            Check(purchase.SaveBill(bill, PurchaseItems(10, 5)));
            bill = ReadPurchaseBill(bill.BillNo);
            Assert.True(Check(purchase.QueryPurchaseSummary(0)).GetIntValue("WaitAuditPurchaseCount") >= 1);
            Assert.Equal(0, Stock());

            // 审核不通过，不能再审核
            Check(purchase.AuditBill(bill.BillID, op.OperatorID, false));
            Assert.Equal((int)BillStatus.Deny, ReadPurchaseBill(bill.BillNo).Status);
            Assert.True(purchase.AuditBill(bill.BillID, op.OperatorID, true).IsUnSuccess());

            PCS_Bill audited = NewPurchaseBill((int)BillType.Buy, 10, 5);
            audited.Status = (int)BillStatus.WaitAudit;
            Check(purchase.SaveBill(audited, PurchaseItems(10, 5)));
            // Approving a separate bill sets status Audit and brings its 10 units in.
            Check(purchase.AuditBill(ReadPurchaseBill(audited.BillNo).BillID, op.OperatorID, true));
            Assert.Equal((int)BillStatus.Audit, ReadPurchaseBill(audited.BillNo).Status);
            Assert.Equal(10, Stock());

            PCS_Bill paid = NewPurchaseBill((int)BillType.Buy, 2, 5);
            // PayBill adds 2 more, so stock is 12. The payable balance becomes 60, which is 10 × 5
            // from the approved bill plus 2 × 5 from the paid one.
            Check(purchase.PayBill(paid, PurchaseItems(2, 5)));
            paid = ReadPurchaseBill(paid.BillNo);
            Assert.Equal((int)BillStatus.Pay, paid.Status);
            Assert.Equal(12, Stock());
            Assert.Equal(60, Account(provider.AccountID).AccountPayableBalance);

            // Cancelling the paid bill takes back its 2 units and its 10 of payable; a second
            // cancel fails.
            Check(purchase.CancelBill(paid.BillID));
            Assert.Equal(10, Stock());
            Assert.Equal(50, Account(provider.AccountID).AccountPayableBalance);
            Assert.True(purchase.CancelBill(paid.BillID).IsUnSuccess());
        }
    }
}
