/*
 * Integration tests for the inventory service. Each test builds its own warehouse, branch and
 * operator in the constructor and creates products through the basic service. It then drives stock
 * documents through submit, save, audit and cancel, reading back stock quantities, values and
 * batches after each step. Helpers wrap the repeated steps: NewSpec makes a product with a chosen
 * cost price mode, StockIn posts an immediate inbound, and Stock, Value and Batches read the
 * results. Most tests find a document again by its number through a list query before auditing or
 * cancelling it. Every stock assertion depends on the exact sequence of calls before it.
 */
using System;
using System.Collections;
using System.Data;
using System.Linq;
using System.Reflection;
using Leopard.Data;
using SolroTia.Core;
using SolroTia.PSIF.Core;
using Xunit;

namespace SolroTia.Tests
{
    /// <summary>
    /// 库存作业：其他入库/出库、移库、盘点、报损报溢、组装与拆分、库存变动、库存查询与报表
    /// </summary>
    public class InventoryJobTests
    {
        /// <summary>
        /// Shared service instance that every test calls for inventory documents and queries.
        /// </summary>
        readonly InventoryImpl impl = PSIFFactory.GetInventoryImpl();
        /// <summary>
        /// Operator that is logged in by the constructor and stamped on submitted documents.
        /// </summary>
        readonly int operatorID;
        /// <summary>
        /// Warehouse created for this test instance. xUnit builds a new instance per test, so each
        /// test starts with an empty warehouse and paging checks can count on seeing only its own
        /// documents.
        /// </summary>
        readonly int wh;
        /// <summary>
        /// Branch created by the constructor. The stock shift test expects a directly submitted
        /// shift to be filed under it.
        /// </summary>
        readonly int branchID;

        public InventoryJobTests()
        {
            // The server connection must exist before any save call below.
            TestServer.Connect();
            // The warehouse is created first so the new branch can use it as its warehouse.
            wh = NewWarehouse();
            BSC_Branch branch = new BSC_Branch { BranchName = NewCode("库店"), ParentID = CoreJobs.RootBranch().BranchID, WarehouseID = wh };
            Check(SolroTiaFactory.GetSolroTiaBasicImpl().SaveBranch(branch));
            // SaveBranch fills BranchID on the passed entity, and the operator is then created in
            // that branch.
            branchID = branch.BranchID;
            // Logging the new operator in is what makes operatorID usable for the submit and audit
            // calls.
            operatorID = CoreJobs.Login(CoreJobs.NewOperator(branch.BranchID)).OperatorID;
        }

        /// <summary>
        /// Passes the result through CoreJobs.Check and hands it back, so calls can be wrapped and
        /// then chained to ReturnValue or ReturnTable.
        /// </summary>
        static LeopardReturn Check(LeopardReturn ret) { return CoreJobs.Check(ret); }
        static string NewCode(string prefix) { return TestServer.NewCode(prefix); }
        /// <summary>
        /// The inventory service takes item lists as ArrayList, so this packs typed items into one.
        /// </summary>
        static ArrayList List(params object[] items) { return new ArrayList(items); }

        /// <summary>
        /// Creates a warehouse and returns the ID that SaveWarehouse filled in. Tests call it when
        /// they need a second, empty warehouse.
        /// </summary>
        static int NewWarehouse()
        {
            BSC_Warehouse warehouse = new BSC_Warehouse { WarehouseNo = NewCode("W"), WarehouseName = NewCode("仓"), Status = 1 };
            Check(SolroTiaFactory.GetSolroTiaBasicImpl().SaveWarehouse(warehouse));
            return warehouse.WarehouseID;
        }

        /// <summary>新商品(默认规格)</summary>
        static BSC_ProductSpec NewSpec(int costPriceMode = 0)
        {
            // Purchase price 10 is fixed here. costPriceMode selects how stock value is kept: the
            // tests use 3 for moving average, 5 for batch-by-batch deduction in order and 4 for a
            // mode that needs a batch on outbound.
            BSC_Product product = new BSC_Product { ProductNo = NewCode("P"), ProductName = NewCode("品"), PurchasePrice = 10, CostPriceMode = costPriceMode };
            BSC_ProductSpec spec = new BSC_ProductSpec();
            // SaveProduct fills both the product and the spec IDs. The null argument means no SKU
            // information, unlike the size/color test.
            Check(PSIFFactory.GetBasicImpl().SaveProduct(product, spec, null));
            return spec;
        }

        double Stock(int warehouseID, int specID)
        {
            // Passing warehouse 0 returns the total over all warehouses. In the shift test, 2 in
            // one warehouse plus 3 in another reads back as 5.
            return Convert.ToDouble(Check(impl.QueryProductStockQuantity(warehouseID, 0, specID)).ReturnValue);
        }

        /// <summary>其他入库直接生效</summary>
        void StockIn(int warehouseID, int specID, double quantity)
        {
            // A submitted stock-in takes effect at once, so stock rises by quantity before this
            // returns. Price is fixed at 5.
            Check(impl.SubmitStockIn(new IVT_StockIn { StockInNo = NewCode("SI"), WarehouseID = warehouseID, OperatorID = operatorID },
                List(new IVT_StockInItem { ProductSpecID = specID, Price = 5, Quantity = quantity })));
        }

        static int Int(DataRow row, string column) { return CoreJobs.Int(row[column]); }
        /// <summary>
        /// Counts the rows of a query, after Check has run on the result.
        /// </summary>
        static int Rows(LeopardReturn ret) { return Check(ret).ReturnTable.Rows.Count; }

        [Fact]
        public void StockInIsSubmittedSavedAuditedQueriedAndCancelled()
        {
            // Two products, so cancelling can be checked to restore every item and not only the
            // first.
            BSC_ProductSpec a = NewSpec(), b = NewSpec();
            string no = NewCode("SI"), today = DateTime.Today.ToString("yyyy-MM-dd");
            // A direct submit with items of 4 and 2 at price 5. The header totals of 6 and 30 are
            // what the summary query later reports.
            Check(impl.SubmitStockIn(new IVT_StockIn { StockInNo = no, StockInDate = today, WarehouseID = wh, OperatorID = operatorID, TotalQuantity = 6, TotalAmount = 30, CreateTime = DateTime.Now },
                List(new IVT_StockInItem { ProductID = a.ProductID, ProductSpecID = a.ProductSpecID, Price = 5, Quantity = 4 },
                     new IVT_StockInItem { ProductID = b.ProductID, ProductSpecID = b.ProductSpecID, Price = 5, Quantity = 2 })));
            Assert.Equal(4, Stock(wh, a.ProductSpecID));
            Assert.Equal(2, Stock(wh, b.ProductSpecID));
            // The status argument is 0 here, and the row is picked out by its document number.
            DataRow row = CoreJobs.Row(impl.QueryStockInList(0, no, wh, 0, 0, today, today, 0, 0, 10), "StockInNo", no);
            // A directly submitted document reads back with status 6, and the audit-free path has
            // already moved stock.
            Assert.Equal(6, Int(row, "Status"));
            int id = Int(row, "StockInID");
            // 明细带商品(编号、名称由商品关联得来)；入库日期过滤与汇总合计
            DataTable items = Check(impl.QueryStockInItemList(id)).ReturnTable;
            // Product IDs are sorted so the comparison does not depend on the order of the item
            // rows.
            Assert.Equal(new[] { a.ProductID, b.ProductID }, items.Rows.Cast<DataRow>().Select(r => Int(r, "ProductID")).OrderBy(i => i));
            // ProductNo is not set on the items, so a value here comes from the product lookup.
            // NewSpec passed prefix P when making the product number.
            Assert.All(items.Rows.Cast<DataRow>(), r => Assert.StartsWith("P", (string)r["ProductNo"]));
            // The summary uses the same filters as the list, with 6 as the status argument. It
            // reports one document and its header total amount.
            LeopardReturn summary = Check(impl.QueryStockInSummary(0, no, wh, 0, 0, today, today, 6));
            Assert.Equal(1, summary.GetIntValue("TotalCount"));
            Assert.Equal(30, summary.GetDoubleValue("TotalAmount"));
            // A start date of tomorrow excludes today's document, so the date filter yields no
            // rows.
            Assert.Equal(0, Rows(impl.QueryStockInList(0, no, 0, 0, 0, DateTime.Today.AddDays(1).ToString("yyyy-MM-dd"), null, 0, 0, 10)));

            // 待审核的单据不动库存，审核通过才入库
            string saved = NewCode("SI");
            // Saved with status 3, the document waits for audit and leaves stock at 4.
            Check(impl.SaveStockIn(new IVT_StockIn { StockInNo = saved, WarehouseID = wh, Status = 3 },
                List(new IVT_StockInItem { ProductSpecID = a.ProductSpecID, Price = 5, Quantity = 1 })));
            Assert.Equal(4, Stock(wh, a.ProductSpecID));
            int savedID = Int(CoreJobs.Row(impl.QueryStockInList(0, saved, 0, 0, 0, null, null, 3, 0, 10), "StockInNo", saved), "StockInID");
            // Approving the audit applies the pending quantity of 1, taking a from 4 to 5.
            Check(impl.AuditStockIn(savedID, operatorID, true));
            Assert.Equal(5, Stock(wh, a.ProductSpecID));

            // 作废恢复各明细的库存
            Check(impl.CancelStockIn(id));
            Assert.Equal(1, Stock(wh, a.ProductSpecID));
            Assert.Equal(0, Stock(wh, b.ProductSpecID));
            // The cancelled document reads back with status 2.
            Assert.Equal(2, Int(CoreJobs.Row(impl.QueryStockInList(id, null, 0, 0, 0, null, null, 0, 0, 10), "StockInID", id), "Status"));
        }

        [Fact]
        public void StockOutIsSubmittedSavedRefusedQueriedAndCancelled()
        {
            BSC_ProductSpec a = NewSpec();
            // Stock 5 must be in place first, because the outbound below would fail if it exceeded
            // stock.
            StockIn(wh, a.ProductSpecID, 5);
            string no = NewCode("SO");
            Check(impl.SubmitStockOut(new IVT_StockOut { StockOutNo = no, WarehouseID = wh, OperatorID = operatorID },
                List(new IVT_StockOutItem { ProductSpecID = a.ProductSpecID, Price = 5, Quantity = 3 })));
            // 5 minus 3 leaves 2.
            Assert.Equal(2, Stock(wh, a.ProductSpecID));
            int id = Int(CoreJobs.Row(impl.QueryStockOutList(0, no, wh, 0, 0, null, null, 6, 0, 10), "StockOutNo", no), "StockOutID");
            Assert.Equal(1, Rows(impl.QueryStockOutItemList(id)));
            Assert.Equal(1, Check(impl.QueryStockOutSummary(0, no, wh, 0, 0, null, null, 0)).GetIntValue("TotalCount"));

            // 审核不通过退回暂存，库存不变
            string saved = NewCode("SO");
            // The pending outbound carries no price and only quantity 1.
            Check(impl.SaveStockOut(new IVT_StockOut { StockOutNo = saved, WarehouseID = wh, Status = 3 },
                List(new IVT_StockOutItem { ProductSpecID = a.ProductSpecID, Quantity = 1 })));
            int savedID = Int(CoreJobs.Row(impl.QueryStockOutList(0, saved, 0, 0, 0, null, null, 0, 0, 10), "StockOutNo", saved), "StockOutID");
            // A rejected audit (false) sets the document back to status 1 and does not touch
            // stock.
            Check(impl.AuditStockOut(savedID, operatorID, false));
            Assert.Equal(1, Int(CoreJobs.Row(impl.QueryStockOutList(savedID, null, 0, 0, 0, null, null, 0, 0, 10), "StockOutID", savedID), "Status"));
            Assert.Equal(2, Stock(wh, a.ProductSpecID));

            // Cancelling the submitted outbound returns its 3, taking stock from 2 back to 5.
            Check(impl.CancelStockOut(id));
            Assert.Equal(5, Stock(wh, a.ProductSpecID));
        }

        [Fact]
        public void StockShiftMovesQuantityBetweenWarehousesAndCancelRestoresBoth()
        {
            BSC_ProductSpec a = NewSpec();
            int target = NewWarehouse();
            StockIn(wh, a.ProductSpecID, 5);
            string no = NewCode("SS");
            // BranchID is 0 on input, yet the list query below finds the shift under the
            // operator's branch.
            Check(impl.SubmitStockShift(new IVT_StockShift { StockShiftNo = no, BranchID = 0, WarehouseOutID = wh, WarehouseInID = target, OperatorID = operatorID },
                List(new IVT_StockShiftItem { ProductSpecID = a.ProductSpecID, Price = 5, Quantity = 3 })));
            Assert.Equal(2, Stock(wh, a.ProductSpecID));
            Assert.Equal(3, Stock(target, a.ProductSpecID));
            // Warehouse 0 sums both warehouses: 2 + 3 = 5, so a shift never changes the total.
            Assert.Equal(5, Stock(0, a.ProductSpecID));
            // 直接提交的移库单记在操作员的机构下
            int id = Int(CoreJobs.Row(impl.QueryStockShiftList(0, no, branchID, target, wh, null, null, 6, 0, 10), "StockShiftNo", no), "StockShiftID");
            Assert.Equal(1, Rows(impl.QueryStockShiftItemList(id)));
            Assert.Equal(1, Check(impl.QueryStockShiftSummary(0, no, 0, target, 0, null, null, 0)).GetIntValue("TotalCount"));

            // 待审核移库单计入进销存概况，审核后移库
            int waiting = Check(impl.QueryInventorySummary()).GetIntValue("WaitAuditStockShiftCount");
            string saved = NewCode("SS");
            Check(impl.SaveStockShift(new IVT_StockShift { StockShiftNo = saved, WarehouseOutID = wh, WarehouseInID = target, Status = 3 },
                List(new IVT_StockShiftItem { ProductSpecID = a.ProductSpecID, Quantity = 2 })));
            Assert.Equal(waiting + 1, Check(impl.QueryInventorySummary()).GetIntValue("WaitAuditStockShiftCount"));
            int savedID = Int(CoreJobs.Row(impl.QueryStockShiftList(0, saved, 0, 0, 0, null, null, 3, 0, 10), "StockShiftNo", saved), "StockShiftID");
            // Approval moves the pending 2, leaving the source at 2 − 2 = 0 and the target at 3 +
            // 2 = 5.
            Check(impl.AuditStockShift(savedID, operatorID, true));
            // 分页：两张移库单，每页一张
            Assert.Equal(1, Rows(impl.QueryStockShiftList(0, null, 0, target, 0, null, null, 0, 1, 1)));
            // These stock checks follow the paging query but verify the audit above.
            Assert.Equal(0, Stock(wh, a.ProductSpecID));
            Assert.Equal(5, Stock(target, a.ProductSpecID));

            // Cancelling the first shift reverses its 3 in both warehouses: the source goes 0 → 3
            // and the target 5 → 2.
            Check(impl.CancelStockShift(id));
            Assert.Equal(3, Stock(wh, a.ProductSpecID));
            Assert.Equal(2, Stock(target, a.ProductSpecID));
        }

        [Fact]
        public void StockCheckLocksWarehouseAndPostsProfitLoss()
        {
            BSC_ProductSpec a = NewSpec(), b = NewSpec();
            // A separate warehouse is used so that locking it does not touch wh, which the other
            // check in this test uses.
            int w = NewWarehouse();
            StockIn(w, a.ProductSpecID, 5);
            StockIn(w, b.ProductSpecID, 5);
            string no = NewCode("SC");
            // A saved check starts with status 0 and does not lock the warehouse until
            // StartStockCheck.
            Check(impl.SaveStockCheck(new IVT_StockCheck { StockCheckNo = no, WarehouseID = w, OperatorID = operatorID }));
            Assert.Equal(1, CoreJobs.Count(impl.QueryStockCheckCount(0, no, 0, w, null, null, 0)));
            IVT_StockCheck check = new IVT_StockCheck();
            // The check entity is filled from its list row, so later calls carry the saved
            // StockCheckID and status.
            check.x.CopyFrom(CoreJobs.Row(impl.QueryStockCheckList(0, no, 0, 0, null, null, 0, 0, 10), "StockCheckNo", no));
            Assert.Equal(0, check.Status);

            // Item a is counted 3 against a book figure of 5, so its difference is −2. Item b
            // matches its book figure and carries no difference.
            Check(impl.SaveStockCheckItemList(check, List(
                new IVT_StockCheckItem { ProductSpecID = a.ProductSpecID, StockQuantity = 5, CheckQuantity = 3, ProfitLossQuantity = -2 },
                new IVT_StockCheckItem { ProductSpecID = b.ProductSpecID, StockQuantity = 5, CheckQuantity = 5 })));
            Assert.Equal(2, Rows(impl.QueryStockCheckItems(check.StockCheckID)));

            // 盘点中的仓库不能出入库，也不能再开始另一个盘点
            Check(impl.StartStockCheck(check.StockCheckID));
            // Once started, the check makes any stock-in to its warehouse fail.
            Assert.True(impl.SubmitStockIn(new IVT_StockIn { StockInNo = NewCode("SI"), WarehouseID = w },
                List(new IVT_StockInItem { ProductSpecID = a.ProductSpecID, Quantity = 1 })).IsUnSuccess());
            string other = NewCode("SC");
            Check(impl.SaveStockCheck(new IVT_StockCheck { StockCheckNo = other, WarehouseID = wh }));
            int otherID = Int(CoreJobs.Row(impl.QueryStockCheckList(0, other, 0, 0, null, null, 0, 0, 10), "StockCheckNo", other), "StockCheckID");
            // Starting a second check is refused while the first one is running.
            Assert.True(impl.StartStockCheck(otherID).IsUnSuccess());
            // A started check cannot be deleted. Only a new one can, as shown at the end of the
            // test.
            Assert.True(impl.DeleteStockCheck(check.StockCheckID).IsUnSuccess());

            // Only items with a difference come back, so b (5 against 5) is absent and the single
            // row is a.
            DataTable profitLoss = Check(impl.QueryStockCheckProfitLossItems(check.StockCheckID)).ReturnTable;
            Assert.Equal(a.ProductSpecID, Int(profitLoss.Rows.Cast<DataRow>().Single(), "ProductSpecID"));
            // The rows are turned back into check items because the update call takes entities,
            // not rows.
            ArrayList items = new ArrayList();
            foreach (DataRow row in profitLoss.Rows)
            {
                IVT_StockCheckItem item = new IVT_StockCheckItem();
                item.x.CopyFrom(row);
                items.Add(item);
            }
            // Posting the differences sets a to its counted 3 and leaves b at 5.
            Check(impl.UpdateStockCheckProfitLossItemList(check, items));
            Assert.Equal(3, Stock(w, a.ProductSpecID));
            Assert.Equal(5, Stock(w, b.ProductSpecID));
            // This stock-in succeeds where the earlier one failed, so posting the result releases
            // the warehouse lock: 3 + 1 = 4.
            StockIn(w, a.ProductSpecID, 1);
            Assert.Equal(4, Stock(w, a.ProductSpecID));

            // 新建的盘点可以删除
            Check(impl.DeleteStockCheck(otherID));
            Assert.Equal(0, CoreJobs.Count(impl.QueryStockCheckCount(otherID, null, 0, 0, null, null, 0)));
        }

        [Fact]
        public void StockProfitLossChangesStockByTypeAndCancelRestores()
        {
            BSC_ProductSpec a = NewSpec();
            StockIn(wh, a.ProductSpecID, 5);
            string loss = NewCode("PL");
            // Type 2 takes stock out: 5 − 2 = 3.
            Check(impl.SubmitStockProfitLoss(new IVT_StockProfitLoss { StockProfitLossNo = loss, StockProfitLossType = 2, WarehouseID = wh, OperatorID = operatorID },
                List(new IVT_StockProfitLossItem { ProductSpecID = a.ProductSpecID, Quantity = 2 })));
            Assert.Equal(3, Stock(wh, a.ProductSpecID));
            int lossID = Int(CoreJobs.Row(impl.QueryStockProfitLossList(0, loss, 2, 0, wh, null, null, 6, 0, 10), "StockProfitLossNo", loss), "StockProfitLossID");
            Assert.Equal(1, Rows(impl.QueryStockProfitLossItemList(lossID)));
            Assert.Equal(1, Check(impl.QueryStockProfitLossSummary(0, loss, 0, 0, wh, null, null, 0)).GetIntValue("TotalCount"));

            // 报溢审核通过后入库
            string profit = NewCode("PL");
            // Type 1 adds stock, but only after audit, because the document is saved with status
            // 3.
            Check(impl.SaveStockProfitLoss(new IVT_StockProfitLoss { StockProfitLossNo = profit, StockProfitLossType = 1, WarehouseID = wh, Status = 3 },
                List(new IVT_StockProfitLossItem { ProductSpecID = a.ProductSpecID, Quantity = 4 })));
            int profitID = Int(CoreJobs.Row(impl.QueryStockProfitLossList(0, profit, 0, 0, 0, null, null, 3, 0, 10), "StockProfitLossNo", profit), "StockProfitLossID");
            // Approval adds the 4, taking stock from 3 to 7.
            Check(impl.AuditStockProfitLoss(profitID, operatorID, true));
            // Page 1 at size 1 holds one document, because this warehouse has exactly two
            // profit/loss documents.
            Assert.Equal(1, Rows(impl.QueryStockProfitLossList(0, null, 0, 0, wh, null, null, 0, 1, 1)));
            Assert.Equal(7, Stock(wh, a.ProductSpecID));

            // Cancelling the type 2 document returns its 2: 7 + 2 = 9.
            Check(impl.CancelStockProfitLoss(lossID));
            Assert.Equal(9, Stock(wh, a.ProductSpecID));
        }

        [Fact]
        public void ProductCombineAndSplitMoveTargetAgainstItemsAndCancelRestoresAll()
        {
            BSC_ProductSpec target = NewSpec(), a = NewSpec(), b = NewSpec();
            StockIn(wh, a.ProductSpecID, 5);
            StockIn(wh, b.ProductSpecID, 5);
            string no = NewCode("PC");
            // Assembling 1 target consumes the item quantities, 2 of a and 1 of b, from the same
            // warehouse.
            Check(impl.SubmitProductCombine(new IVT_ProductCombine { ProductCombineNo = no, WarehouseID = wh, ProductSpecID = target.ProductSpecID, Quantity = 1, OperatorID = operatorID },
                List(new IVT_ProductCombineItem { ProductSpecID = a.ProductSpecID, Quantity = 2 },
                     new IVT_ProductCombineItem { ProductSpecID = b.ProductSpecID, Quantity = 1 })));
            // The target goes 0 → 1, a goes 5 → 3 and b goes 5 → 4.
            Assert.Equal(new[] { 1.0, 3, 4 }, new[] { target, a, b }.Select(s => Stock(wh, s.ProductSpecID)));
            int id = Int(CoreJobs.Row(impl.QueryProductCombineList(0, no, 0, wh, 0, null, null, 6, 0, 10), "ProductCombineNo", no), "ProductCombineID");
            Assert.Equal(2, Rows(impl.QueryProductCombineItemList(id)));
            Assert.Equal(1, Check(impl.QueryProductCombineSummary(0, no, 0, wh, 0, null, null, 0)).GetIntValue("TotalCount"));

            // 拆分单审核后与组装相反：单据商品出库，明细商品入库
            string split = NewCode("PS");
            Check(impl.SaveProductSplit(new IVT_ProductSplit { ProductSplitNo = split, WarehouseID = wh, ProductSpecID = target.ProductSpecID, Quantity = 1, Status = 3 },
                List(new IVT_ProductSplitItem { ProductSpecID = a.ProductSpecID, Quantity = 2 },
                     new IVT_ProductSplitItem { ProductSpecID = b.ProductSpecID, Quantity = 1 })));
            int splitID = Int(CoreJobs.Row(impl.QueryProductSplitList(0, split, 0, wh, 0, null, null, 3, 0, 10), "ProductSplitNo", split), "ProductSplitID");
            Assert.Equal(2, Rows(impl.QueryProductSplitItemList(splitID)));
            Assert.Equal(1, Check(impl.QueryProductSplitSummary(0, split, 0, 0, 0, null, null, 3)).GetIntValue("TotalCount"));
            // 分页：仓库里各只一张，第二页为空
            Assert.Equal(0, Rows(impl.QueryProductCombineList(0, null, 0, wh, 0, null, null, 0, 1, 1)));
            Assert.Equal(0, Rows(impl.QueryProductSplitList(0, null, 0, wh, 0, null, null, 0, 1, 1)));
            // The split is audited only after the queries, since it is saved with status 3 and
            // moves no stock until approved.
            Check(impl.AuditProductSplit(splitID, operatorID, true));
            // The split takes 1 target out and puts back 2 of a and 1 of b, giving 0/5/5.
            Assert.Equal(new[] { 0.0, 5, 5 }, new[] { target, a, b }.Select(s => Stock(wh, s.ProductSpecID)));
            // Cancelling the split reverses it, back to the state after assembly.
            Check(impl.CancelProductSplit(splitID));
            Assert.Equal(new[] { 1.0, 3, 4 }, new[] { target, a, b }.Select(s => Stock(wh, s.ProductSpecID)));
            // Cancelling the assembly too returns all three to their starting stock.
            Check(impl.CancelProductCombine(id));
            Assert.Equal(new[] { 0.0, 5, 5 }, new[] { target, a, b }.Select(s => Stock(wh, s.ProductSpecID)));
        }

        [Fact]
        public void ProductStockChangeIsSubmittedQueriedAndCancelled()
        {
            BSC_ProductSpec a = NewSpec();
            string no = NewCode("CH");
            // Change type 2 adds quantity, taking stock from 0 to 4. AssoVoucherType,
            // AssoVoucherNo and AssoVoucherID together identify the change for cancelling later.
            IVT_ProductStockChangeRequest request = new IVT_ProductStockChangeRequest
            {
                ProductSpecID = a.ProductSpecID, WarehouseID = wh, ChangeType = 2, ChangePrice = 5, ChangeQuantity = 4,
                AssoVoucherType = 31, AssoVoucherNo = no, AssoVoucherID = 1, OperatorID = operatorID,
            };
            Check(impl.SubmitProductStockChange(request));
            // The same request object is reused and only its type, quantity and voucher ID change.
            // Type 3 removes 1, giving 4 → 3.
            request.ChangeType = 3;
            request.ChangeQuantity = 1;
            request.AssoVoucherID = 2;
            // This second change goes through the overload that takes the extra first argument,
            // run via CoreJobs.Direct.
            Check(CoreJobs.Direct(tw => impl.SubmitProductStockChange(tw, request)));
            Assert.Equal(3, Stock(wh, a.ProductSpecID));
            DataTable changes = Check(impl.QueryProductStockChangeList(wh, a.ProductID, 0, null, null, 0, 0, 10)).ReturnTable;
            // Each change records stock before and after it. Sorting by the before-quantity makes
            // the expected order fixed: 0→4, then 4→3.
            Assert.Equal(new[] { "0-4", "4-3" }, changes.Rows.Cast<DataRow>().OrderBy(r => Convert.ToDouble(r["BeforeQuantity"]))
                .Select(r => r["BeforeQuantity"] + "-" + r["AfterQuantity"]));
            // Filtering by change type 3 counts only the second change and its quantity of 1.
            LeopardReturn summary = Check(impl.QueryProductStockChangeSummary(wh, a.ProductID, 3, null, null, 1));
            Assert.Equal(1, summary.GetIntValue("TotalCount"));
            Assert.Equal(1, summary.GetDoubleValue("TotalQuantity"));

            // 只撤销指定的那一笔变动
            Check(impl.CancelProductStockChange(31, no, 2));
            Assert.Equal(4, Stock(wh, a.ProductSpecID));
            Assert.Equal(0, Check(impl.QueryProductStockChangeSummary(wh, a.ProductID, 3, null, null, 1)).GetIntValue("TotalCount"));
        }

        /// <summary>库存数量、金额与移动平均价</summary>
        string Value(int productID)
        {
            // Expects exactly one stock row for the product in wh, and fails if there are none or
            // several.
            DataRow row = Check(impl.QueryProductStockList(wh, productID, 0, 10)).ReturnTable.Rows.Cast<DataRow>().Single();
            // Formats the row as quantity/cost amount/moving average price. For example, 6 units
            // worth 48 reads "6/48/8".
            return string.Join("/", new[] { "Quantity", "CostAmount", "ShiftAverageCostPrice" }.Select(c => Convert.ToDouble(row[c])));
        }

        /// <summary>有剩余数量的批次(数量@进价)</summary>
        string Batches(int productID)
        {
            // Batches with no quantity left are dropped. The remaining ones are ordered by detail
            // ID, which matches the order they were created in the test.
            return string.Join(",", Check(impl.QueryProductStockDetailList(wh, productID, 0, null, null, 0, 100)).ReturnTable.Rows.Cast<DataRow>()
                .Where(r => Convert.ToDouble(r["Quantity"]) > 0).OrderBy(r => Int(r, "ProductStockDetailID")).Select(r => r["Quantity"] + "@" + r["CostPrice"]));
        }

        [Fact]
        public void CancelRestoresStockValueAndFifoBatches()
        {
            // Both products receive identical inbound and outbound documents, so any difference in
            // the results comes from the cost price mode alone.
            BSC_ProductSpec average = NewSpec(3), fifo = NewSpec(5);
            // Each call posts one stock-in of the same price and quantity for both products and
            // returns its number, so it can be cancelled later.
            Func<double, double, string> stockIn = (price, quantity) =>
            {
                string code = NewCode("SI");
                Check(impl.SubmitStockIn(new IVT_StockIn { StockInNo = code, WarehouseID = wh, OperatorID = operatorID },
                    List(new IVT_StockInItem { ProductSpecID = average.ProductSpecID, Price = price, Quantity = quantity },
                         new IVT_StockInItem { ProductSpecID = fifo.ProductSpecID, Price = price, Quantity = quantity })));
                return code;
            };
            // Looks up the stock-in by number to get its ID, then cancels it.
            Action<string> cancelStockIn = code => Check(impl.CancelStockIn(Int(CoreJobs.Row(impl.QueryStockInList(0, code, 0, 0, 0, null, null, 0, 0, 10), "StockInNo", code), "StockInID")));

            // 零库存时入库后作废：回到零
            cancelStockIn(stockIn(10, 6));
            Assert.Equal("0/0/0", Value(average.ProductID));
            Assert.Equal("0/0/0", Value(fifo.ProductID));
            stockIn(7, 4);
            stockIn(10, 2);
            // For moving average, 4@7 + 2@10 gives 6 units and 28 + 20 = 48, so the average is 48
            // / 6 = 8.
            Assert.Equal("6/48/8", Value(average.ProductID));
            // The same totals hold for the batch product, but its moving average field stays 0.
            Assert.Equal("6/48/0", Value(fifo.ProductID));
            Assert.Equal("4@7,2@10", Batches(fifo.ProductID));

            // 入库6@10后作废
            string no = stockIn(10, 6);
            // A further 6@10 makes 12 units and 48 + 60 = 108, so the average is 108 / 12 = 9.
            Assert.Equal("12/108/9", Value(average.ProductID));
            Assert.Equal("4@7,2@10,6@10", Batches(fifo.ProductID));
            // Cancelling must restore the earlier 48 and 8, and remove the third batch entirely.
            cancelStockIn(no);
            Assert.Equal("6/48/8", Value(average.ProductID));
            Assert.Equal("6/48/0", Value(fifo.ProductID));
            Assert.Equal("4@7,2@10", Batches(fifo.ProductID));

            // 出库5(先进先出跨两个批次)后作废
            no = NewCode("SO");
            Check(impl.SubmitStockOut(new IVT_StockOut { StockOutNo = no, WarehouseID = wh, OperatorID = operatorID },
                List(new IVT_StockOutItem { ProductSpecID = average.ProductSpecID, Quantity = 5 },
                     new IVT_StockOutItem { ProductSpecID = fifo.ProductSpecID, Quantity = 5 })));
            // For moving average, 5 out at 8 removes 40, leaving 1 unit worth 48 − 40 = 8.
            Assert.Equal("1/8/8", Value(average.ProductID));
            // The batch product takes all of 4@7 and 1 of 2@10, which is 28 + 10 = 38 out. That
            // leaves 1 unit worth 10.
            Assert.Equal("1/10/0", Value(fifo.ProductID));
            Assert.Equal("1@10", Batches(fifo.ProductID));
            // Cancelling must refill both consumed batches at their own prices, not add a new
            // batch.
            Check(impl.CancelStockOut(Int(CoreJobs.Row(impl.QueryStockOutList(0, no, 0, 0, 0, null, null, 0, 0, 10), "StockOutNo", no), "StockOutID")));
            Assert.Equal("6/48/8", Value(average.ProductID));
            Assert.Equal("6/48/0", Value(fifo.ProductID));
            Assert.Equal("4@7,2@10", Batches(fifo.ProductID));

            // 个别定价法：入库不需批次，出库须指定批次
            BSC_ProductSpec specific = NewSpec(4);
            // With cost price mode 4, a plain stock-in with no batch still succeeds.
            StockIn(wh, specific.ProductSpecID, 6);
            // An outbound naming no batch fails for this mode, and stock stays at 6.
            Assert.True(impl.SubmitStockOut(new IVT_StockOut { StockOutNo = NewCode("SO"), WarehouseID = wh, OperatorID = operatorID },
                List(new IVT_StockOutItem { ProductSpecID = specific.ProductSpecID, Quantity = 1 })).IsUnSuccess());
            Assert.Equal(6, Stock(wh, specific.ProductSpecID));
        }

        [Fact]
        public void StockQueriesAndReportsAnswerPerWarehouse()
        {
            BSC_ProductSpec a = NewSpec(5);
            int other = NewWarehouse();
            StockIn(wh, a.ProductSpecID, 6);
            StockIn(other, a.ProductSpecID, 1);
            // This outbound sets no OperatorID and still succeeds, taking wh from 6 to 4.
            Check(impl.SubmitStockOut(new IVT_StockOut { StockOutNo = NewCode("SO"), WarehouseID = wh },
                List(new IVT_StockOutItem { ProductSpecID = a.ProductSpecID, Quantity = 2 })));

            DataRow row = Check(impl.QueryProductStockList(wh, a.ProductID, 0, 10)).ReturnTable.Rows.Cast<DataRow>().Single();
            Assert.Equal(4, Convert.ToDouble(row["Quantity"]));
            // The stock row reports the cost price mode the product was created with.
            Assert.Equal(5, Int(row, "ValidCostPriceMode"));
            LeopardReturn summary = Check(impl.QueryProductStockSummary(0, a.ProductID));
            // Across all warehouses there are 2 stock rows, one per warehouse, totalling 4 + 1 =
            // 5.
            Assert.Equal(2, summary.GetIntValue("TotalCount"));
            Assert.Equal(5, summary.GetDoubleValue("TotalQuantity"));
            Assert.Equal(5, Stock(0, a.ProductSpecID));
            // 先进先出的批次：出库从批次中扣减
            DataRow batch = Check(impl.QueryProductStockDetailList(wh, a.ProductID, 0, null, null, 0, 10)).ReturnTable.Rows.Cast<DataRow>().Single();
            // The outbound of 2 came out of the single batch of 6, leaving 4.
            Assert.Equal(4, Convert.ToDouble(batch["Quantity"]));

            // In/out rows are counted per warehouse: 2 over all warehouses, and 1 for wh alone.
            Assert.Equal(2, CoreJobs.Count(impl.QueryStockInOutCount(0, a.ProductID, null, null)));
            Assert.Equal(1, CoreJobs.Count(impl.QueryStockInOutCount(wh, a.ProductID, null, null)));
            DataRow report = Check(impl.QueryStockInOutReport(wh, a.ProductID, null, null, 0, 10)).ReturnTable.Rows.Cast<DataRow>().Single();
            // For wh, 6 in and 2 out leave 4 in stock.
            Assert.Equal(new[] { 6.0, 2, 4 }, new[] { "StockInQuantity", "StockOutQuantity", "StockQuantity" }.Select(c => Convert.ToDouble(report[c])));

            // 库存预警按全部仓库合计与规格上下限比较
            a.StockLowerLimit = 10;
            Check(PSIFFactory.GetBasicImpl().SaveProductSpec(a));
            Assert.Equal(1, CoreJobs.Count(impl.QueryStockAlarmCount(0, a.ProductID, 1)));
            // With 3 as the last argument, the count of alarms for this product is 0.
            Assert.Equal(0, CoreJobs.Count(impl.QueryStockAlarmCount(0, a.ProductID, 3)));
            DataRow alarm = Check(impl.QueryStockAlarmReport(0, a.ProductID, 0, 0, 10)).ReturnTable.Rows.Cast<DataRow>().Single();
            // The alarm quantity equals the total over all warehouses, 5, not the 4 held in wh.
            Assert.Equal(5, Convert.ToDouble(alarm["StockAlarmQuantity"]));
        }

        /// <summary>尺码/颜色SKU配置(按编码取，没有时建立)</summary>
        static BSC_ProductSkuConfigEx SkuConfig(string code)
        {
            ProductSkuConfigCache cache = PSIFFactory.GetProductSkuConfigCache();
            // The cache is loaded before the lookup so that a config saved by another test is
            // found.
            Check(cache.LoadCache());
            if (cache.GetProductSkuConfigEx(code) == null)
            {
                Check(PSIFFactory.GetBasicImpl().SaveProductSkuConfig(new BSC_ProductSkuConfig { ProductSkuCode = code, ProductSkuName = code }));
                // The cache is reloaded after saving, otherwise the lookup below would still
                // return null.
                Check(cache.LoadCache());
            }
            return cache.GetProductSkuConfigEx(code);
        }

        static int SkuValue(BSC_ProductSkuConfigEx config)
        {
            // Each call adds a new value under the given config, named with a new code, and
            // returns its ID.
            BSC_ProductSkuValueConfig value = new BSC_ProductSkuValueConfig { ProductSkuID = config.ProductSkuConfig.ProductSkuID, ProductSkuValueName = NewCode("V") };
            Check(PSIFFactory.GetBasicImpl().SaveProductSkuValueConfig(value));
            return value.ProductSkuValueID;
        }

        [Fact]
        public void SizeColorMatrixHoldsStockOfEachSpec()
        {
            BSC_ProductSkuConfigEx size = SkuConfig("Size"), color = SkuConfig("Color");
            int s1 = SkuValue(size), s2 = SkuValue(size), red = SkuValue(color);
            // 多规格商品随商品保存其尺码、颜色SKU信息
            BSC_Product main = new BSC_Product { ProductNo = NewCode("P"), ProductName = NewCode("品"), PurchasePrice = 10, MultiSpecFlag = 1 };
            Check(PSIFFactory.GetBasicImpl().SaveProduct(main, new BSC_ProductSpec(), List(
                new BSC_ProductSkuInfo { ProductSkuID = size.ProductSkuConfig.ProductSkuID, ProductSkuValueList = s1 + "," + s2 },
                new BSC_ProductSkuInfo { ProductSkuID = color.ProductSkuConfig.ProductSkuID, ProductSkuValueList = red.ToString() })));
            // Builds one spec per size, each paired with the single color. Its ProductSkuPairValue
            // has the form "sizeConfigID:sizeValue;colorConfigID:colorValue".
            int[] specs = new[] { s1, s2 }.Select(s =>
            {
                BSC_ProductSpec spec = new BSC_ProductSpec { ProductID = main.ProductID,
                    ProductSkuPairValue = string.Format("{0}:{1};{2}:{3}", size.ProductSkuConfig.ProductSkuID, s, color.ProductSkuConfig.ProductSkuID, red) };
                Check(PSIFFactory.GetBasicImpl().SaveProductSpec(spec));
                return spec.ProductSpecID;
            }).ToArray();
            // Different quantities per spec, so each matrix cell can be told apart.
            StockIn(wh, specs[0], 3);
            StockIn(wh, specs[1], 7);

            // 矩阵查询没有远程入口：按服务端方式直连
            ProductSizeColorMatrix matrix = null;
            Check(CoreJobs.Direct(tw => impl.QueryProductSizeColorMatrixStock(wh, main.ProductID, 0, out matrix)));
            // The matrix exposes no reader for its cells, so the private field m_Values is read by
            // reflection. Renaming that field breaks this test.
            Hashtable values = (Hashtable)typeof(ProductSizeColorMatrix).GetField("m_Values", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(matrix);
            // Cells are keyed as "sizeValue_colorValue" and hold decimal quantities, hence the 3m
            // and 7m literals.
            Assert.Equal(3m, values[s1 + "_" + red]);
            Assert.Equal(7m, values[s2 + "_" + red]);
        }

        [Fact]
        public void StockIsNeverChangedTwiceAndNotBelowZero()
        {
            BSC_ProductSpec a = NewSpec();
            StockIn(wh, a.ProductSpecID, 2);

            // 出库超过库存：整张单据回滚
            string no = NewCode("SO");
            // The two lines for the same spec add up to 3 against stock of 2. The whole document
            // fails, including the first line of 1 that would have fit.
            Assert.True(impl.SubmitStockOut(new IVT_StockOut { StockOutNo = no, WarehouseID = wh },
                List(new IVT_StockOutItem { ProductSpecID = a.ProductSpecID, Quantity = 1 },
                     new IVT_StockOutItem { ProductSpecID = a.ProductSpecID, Quantity = 2 })).IsUnSuccess());
            Assert.Equal(2, Stock(wh, a.ProductSpecID));
            // No document row is left behind by the failed submit.
            Assert.Equal(0, Rows(impl.QueryStockOutList(0, no, 0, 0, 0, null, null, 0, 0, 10)));

            // 已生效的单据不能再审核；作废过的单据不能再作废
            string saved = NewCode("SI");
            // Two lines for the same spec, 3 + 1, both apply on approval: 2 + 4 = 6.
            Check(impl.SaveStockIn(new IVT_StockIn { StockInNo = saved, WarehouseID = wh, Status = 3 },
                List(new IVT_StockInItem { ProductSpecID = a.ProductSpecID, Quantity = 3 },
                     new IVT_StockInItem { ProductSpecID = a.ProductSpecID, Quantity = 1 })));
            int id = Int(CoreJobs.Row(impl.QueryStockInList(0, saved, 0, 0, 0, null, null, 0, 0, 10), "StockInNo", saved), "StockInID");
            Check(impl.AuditStockIn(id, operatorID, true));
            // A second approval fails and does not add the 4 again.
            Assert.True(impl.AuditStockIn(id, operatorID, true).IsUnSuccess());
            Assert.Equal(6, Stock(wh, a.ProductSpecID));
            Check(impl.CancelStockIn(id));
            Assert.Equal(2, Stock(wh, a.ProductSpecID));
            // A second cancel fails, and stock stays at 2 instead of dropping further.
            Assert.True(impl.CancelStockIn(id).IsUnSuccess());
            Assert.Equal(2, Stock(wh, a.ProductSpecID));

            // 暂存单据以同一单号提交时被替换
            string draft = NewCode("PL");
            // Saved with status 1, the profit document of 9 moves no stock.
            Check(impl.SaveStockProfitLoss(new IVT_StockProfitLoss { StockProfitLossNo = draft, StockProfitLossType = 1, WarehouseID = wh, Status = 1 },
                List(new IVT_StockProfitLossItem { ProductSpecID = a.ProductSpecID, Quantity = 9 })));
            int draftID = Int(CoreJobs.Row(impl.QueryStockProfitLossList(0, draft, 0, 0, 0, null, null, 0, 0, 10), "StockProfitLossNo", draft), "StockProfitLossID");
            // Submitting with the same number replaces the draft, so only this document's 1
            // applies: 2 + 1 = 3, never 2 + 9.
            Check(impl.SubmitStockProfitLoss(new IVT_StockProfitLoss { StockProfitLossNo = draft, StockProfitLossType = 1, WarehouseID = wh },
                List(new IVT_StockProfitLossItem { ProductSpecID = a.ProductSpecID, Quantity = 1 })));
            Assert.Equal(3, Stock(wh, a.ProductSpecID));
            Assert.Equal(6, Int(CoreJobs.Row(impl.QueryStockProfitLossList(0, draft, 0, 0, 0, null, null, 0, 0, 10), "StockProfitLossNo", draft), "Status"));
            // The draft's old ID keeps no items after the replacement.
            Assert.Equal(0, Rows(impl.QueryStockProfitLossItemList(draftID)));
        }
    }
}
