/*
 * Records and reverses stock movements and answers two stock queries. SubmitProductStockChange
 * runs inside a transaction the caller supplies. It moves one stock row's quantity and
 * recalculates cost under the chosen costing mode, adding batch and change-detail rows where
 * batches are tracked. CancelProductStockChange finds every normal change tied to an associated
 * voucher and undoes its quantity, batch and cost effects, using the costing mode saved on each
 * change. One overload of it opens and commits its own transaction, or forwards the call in
 * remoting mode. The other two methods build a size-by-colour quantity matrix for a product and
 * count stock rows that have movements within a date range.
 */
using System;
using System.Collections;
using System.Web;
using System.Web.UI;
using System.Data;
using System.Data.SqlClient;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Leopard;
using Leopard.Cache;
using Leopard.Remoting;
using Leopard.Data;
using Leopard.Util;
using SolroTia.Core;

namespace SolroTia.PSIF.Core
{
	/*
	 库存管理功能实现
	 */


	public partial class InventoryImpl : LeopardRemotingService
	{

		//提交库存变动记录
        public LeopardReturn SubmitProductStockChange(TransactionWork transactionWork, IVT_ProductStockChangeRequest ProductStockChangeRequest)
        {
            // Builds the change record from the request. It checks the warehouse, spec and
            // product, makes sure a stock row exists, picks a costing mode, inserts the change,
            // applies quantity and cost, then updates the change and stock rows. It never commits
            // or rolls back. Every error returns at once, so undoing earlier inserts and updates
            // is left to whoever owns transactionWork.
            LeopardReturn Return = new LeopardReturn();
            IVT_ProductStockChange StockChange = new IVT_ProductStockChange();
            StockChange.ChangeType = ProductStockChangeRequest.ChangeType;
            StockChange.ChangePrice = ProductStockChangeRequest.ChangePrice;
            StockChange.ChangeQuantity = ProductStockChangeRequest.ChangeQuantity;
            StockChange.ChangeReason = ProductStockChangeRequest.ChangeReason;
            StockChange.AssoVoucherType = ProductStockChangeRequest.AssoVoucherType;
            StockChange.AssoVoucherNo = ProductStockChangeRequest.AssoVoucherNo;
            StockChange.AssoVoucherID = ProductStockChangeRequest.AssoVoucherID;
            StockChange.OperatorID = ProductStockChangeRequest.OperatorID;
            StockChange.ProductStockDetailID = ProductStockChangeRequest.ProductStockDetailID;

            BSC_Warehouse Warehouse = new BSC_Warehouse();
            Warehouse.WarehouseID = ProductStockChangeRequest.WarehouseID;
            // The warehouse must exist for every change type. Its Status is read below only for
            // non-adjustment vouchers.
            LeopardReturn ret = Warehouse.x.SelectByIdentity(transactionWork);
            if (ret.IsUnSuccess())
            {
                return Return.ReturnError(ret, "查询仓库无记录");
            }
	        // 单据类型非36调整单,需要判断仓库是否是正常的
            if (StockChange.AssoVoucherType != (int)EAssoVoucherType.StockAdjustVoucher)
            {
                // Stock-adjustment vouchers skip this check, so they can change stock in a
                // warehouse that is not in normal status. Every other voucher type is refused
                // there.
                if (Warehouse.Status != (int)EWarehouseStatus.Normal)
                {
                    return Return.ReturnError("当前仓库不是正常状态");
                }
            }

            //查询商品规格记录
            BSC_ProductSpec ProductSpec = new BSC_ProductSpec();
            ProductSpec.ProductSpecID = ProductStockChangeRequest.ProductSpecID;
            // The spec is loaded mainly for its ProductID, which is used to find the product and
            // to fill a new stock row.
            ret = ProductSpec.x.SelectByIdentity(transactionWork);
            if (ret.IsUnSuccess())
            {
                return Return.ReturnError(ret);
            }


            //查询商品记录
            BSC_Product Product = new BSC_Product();
            Product.ProductID = ProductSpec.ProductID;
            ret = Product.x.SelectByIdentity(transactionWork);
            if (ret.IsUnSuccess())
            {
                return Return.ReturnError(ret, "查询商品失败");
            }

            //查询商品库存信息
            IVT_ProductStock ProductStock = new IVT_ProductStock();
            ProductStock.ProductSpecID = ProductStockChangeRequest.ProductSpecID;
            ProductStock.WarehouseID = ProductStockChangeRequest.WarehouseID;
            // The stock row is looked up by the spec and warehouse pair. When none is found, a
            // zero-quantity row is inserted, so a first movement into a warehouse still has a
            // stock row to attach to.
            ret = ProductStock.x.Select(transactionWork);
            if (ret.IsUnSuccess())
            {
                //不存在商品库存信息时,则先生成商品库存
                ProductStock.ProductID = ProductSpec.ProductID;
                ProductStock.ProductSpecID = ProductStockChangeRequest.ProductSpecID;
                ProductStock.WarehouseID = ProductStockChangeRequest.WarehouseID;
                ProductStock.Quantity = 0;
                ProductStock.FrozenQuantity = 0;
                ret = ProductStock.x.Insert(transactionWork);
                if (ret.IsUnSuccess())
                {
                    return Return.ReturnError(ret, "查询商品库存记录不存在");
                }
            }

            //获取商品计价方法
            int CostPriceMode = 0;
            // The costing mode is chosen in order: stock row first, then product, then the
            // system-wide parameter. A value of 0 or less means "not set". Example: stock 0 and
            // product 2 give mode 2.
            if (ProductStock.CostPriceMode > 0)
            {
                CostPriceMode = ProductStock.CostPriceMode;
            }
            else if (Product.CostPriceMode > 0)
            {
                CostPriceMode = Product.CostPriceMode;
            }
            else
            {
                CostPriceMode = PSIFParameter.CostPriceMode;
            }
	        // Specific identification cannot work without a named batch. A stock-out must carry a
	        // ProductStockDetailID other than 0, and a cost-price correction must carry a
	        // NewBatchNo that is not the empty string.
	        if (CostPriceMode == (int)ECostPriceMode.SpecificIdentification
                && (
                (StockChange.ChangeType == (int)EProductStockChangeType.StockOut && StockChange.ProductStockDetailID == 0)
                    || (StockChange.ChangeType == (int)EProductStockChangeType.CostPriceCorrect && ProductStockChangeRequest.NewBatchNo == string.Empty)))
            {
                return Return.ReturnError("个别定价法需要指定库存批次信息");
            }

	        //增加商品库存变动记录
            StockChange.ProductStockID = ProductStock.ProductStockID;
            StockChange.CostPriceMode = CostPriceMode;
            // ChangeDate falls back to today's date string only when it is empty.
            if (StockChange.ChangeDate == string.Empty)
            {
                StockChange.ChangeDate = DateTimeUtil.GetDateString();
            }
            StockChange.CreateTime = DateTime.Now;
            StockChange.Status = (int)EProductStockChangeStatus.Normal;

            double StockQuantity;
            // Only stock-out subtracts; every other change type adds. Example: stock 10 and a
            // stock-out of 3 record Before 10 and After 7.
            if (StockChange.ChangeType == (int)EProductStockChangeType.StockOut)
            {
                StockQuantity = -StockChange.ChangeQuantity;
            }
            else
            {
                StockQuantity = StockChange.ChangeQuantity;
            }
            StockChange.BeforeQuantity = ProductStock.Quantity;
            ProductStock.Quantity += StockQuantity;
            StockChange.AfterQuantity = ProductStock.Quantity;
            // The change is inserted before its cost is known, so that detail rows below can
            // reference its ProductStockChangeID. CostPrice and CostAmount are written later by
            // UpdateByIdentity.
            ret = StockChange.x.Insert(transactionWork);
            if (ret.IsUnSuccess())
            {
                return Return.ReturnError(ret);
            }

            //判断系统参数，是否允许0以下库存（暂时只供销售计价）
            int AllowSaleUnderZeroStock = LeopardFactory.GetParameterCache().GetParameterIntValue("Sales", "AllowSaleUnderZeroStock");
            // The negative check runs after the change row is already inserted. A parameter value
            // of 0 forbids a negative result; any other value allows it.
            if (AllowSaleUnderZeroStock == 0 && ProductStock.Quantity < 0)
            {
                return Return.ReturnError("商品库存小于零");
            }

            //更新商品总价（根据计算方式）
            double CostAmountAdd = 0;
            // Stock-out cost: batch-tracked modes take cost from the batches consumed, and the
            // other modes price the quantity at a single unit cost.
            if (StockChange.ChangeType == (int)EProductStockChangeType.StockOut)
            {
                if (CostPriceMode == (int)ECostPriceMode.SpecificIdentification)
                {
                    // Specific identification takes the whole quantity from the one batch the
                    // request named. The batch must belong to this stock row.
                    IVT_ProductStockDetail ProductStockDetail = new IVT_ProductStockDetail();
                    ProductStockDetail.ProductStockDetailID = StockChange.ProductStockDetailID;
                    ret = ProductStockDetail.x.SelectByIdentity(transactionWork);
                    if (ret.IsUnSuccess())
                    {
                        return Return.ReturnError(ret, "查询库存明细信息不存在");
                    }
                    if (ProductStockDetail.ProductStockID != ProductStock.ProductStockID)
                    {
                        string ErrorMsg = string.Format("库存批次[{0:S}]不属于库存", ProductStockDetail.BatchNo);
                        return Return.ReturnError(ErrorMsg);
                    }
                    IVT_ProductStockChangeDetail ProductStockChangeDetail = new IVT_ProductStockChangeDetail();
                    ProductStockChangeDetail.ProductStockDetailID = ProductStockDetail.ProductStockDetailID;
                    ProductStockChangeDetail.ProductStockChangeID = StockChange.ProductStockChangeID;
                    ProductStockChangeDetail.ChangeQuantity = StockChange.ChangeQuantity;
                    ProductStockChangeDetail.Status = StockChange.Status;

                    ProductStockChangeDetail.BeforeQuantity = ProductStockDetail.Quantity;
                    ProductStockDetail.Quantity += StockQuantity;
                    ProductStockChangeDetail.AfterQuantity = ProductStockDetail.Quantity;
                    // The batch may not go below zero. Example: a batch of 5 hit by a stock-out of
                    // 7 would leave -2, so the call fails.
                    if (ProductStockDetail.Quantity < 0)
                    {
                        string ErrorMsg = string.Format("库存批次[{0:S}]剩余数量不足", ProductStockDetail.BatchNo);
                        return Return.ReturnError(ErrorMsg);
                    }
                    ret = ProductStockDetail.x.UpdateByIdentity(transactionWork);
                    if (ret.IsUnSuccess())
                    {
                        return Return.ReturnError(ret, "更新商品库存明细失败");
                    }
                    ret = ProductStockChangeDetail.x.Insert(transactionWork);
                    if (ret.IsUnSuccess())
                    {
                        return Return.ReturnError(ret, "插入商品库存变动明细失败");
                    }
                    // The outgoing cost is the named batch's cost price times the full change
                    // quantity.
                    CostAmountAdd = ProductStockDetail.CostPrice * ProductStockChangeDetail.ChangeQuantity;
                }
                else if (CostPriceMode == (int)ECostPriceMode.FirstInFirstOut)
                {
                    DataTable DataTable = null;
                    // First in, first out reads this stock row's batches that still have quantity,
                    // oldest ID first. The ID used in the text is an integer formatted with {0:D}.
                    string sql = "select * from IVT_ProductStockDetail where ProductStockID={0:D} and Quantity>0 order by ProductStockDetailID ASC";
                    sql = string.Format(sql, ProductStock.ProductStockID);
                    ret = transactionWork.GetDataTable(sql, out DataTable);
                    if (ret.IsUnSuccess())
                    {
                        return Return.ReturnError(ret, "查询商品库存明细列表失败");
                    }
                    // With no batch rows, CostAmountAdd stays 0.
                    if (DataTable.Rows.Count > 0)
                    {
                        double Quantity = 0;
                        double QuantityLeft = StockChange.ChangeQuantity;
                        foreach (DataRow DataRow in DataTable.Rows)
                        {
                            IVT_ProductStockDetail ProductStockDetail = new IVT_ProductStockDetail();
                            ProductStockDetail.x.CopyFrom(DataRow);
                            // Each batch gives up the smaller of what it holds and what is still
                            // needed. Example: a need of 7 with batches of 5 and 4 takes 5, then
                            // 2, and leaves the second batch at 2. Batches after that give 0.
                            Quantity = ProductStockDetail.Quantity > QuantityLeft ? QuantityLeft : ProductStockDetail.Quantity;
                            QuantityLeft -= Quantity;
                            IVT_ProductStockChangeDetail ProductStockChangeDetail = new IVT_ProductStockChangeDetail();
                            ProductStockChangeDetail.ProductStockDetailID = ProductStockDetail.ProductStockDetailID;
                            ProductStockChangeDetail.ProductStockChangeID = StockChange.ProductStockChangeID;
                            ProductStockChangeDetail.ChangeQuantity = Quantity;
                            ProductStockChangeDetail.Status = StockChange.Status;

                            ProductStockChangeDetail.BeforeQuantity = ProductStockDetail.Quantity;
                            ProductStockDetail.Quantity -= Quantity;
                            ProductStockChangeDetail.AfterQuantity = ProductStockDetail.Quantity;
                            // The batch's cost amount is recomputed from its price and remaining
                            // quantity, not reduced by a delta.
                            ProductStockDetail.CostAmount = ProductStockDetail.CostPrice * ProductStockDetail.Quantity;
                            ret = ProductStockDetail.x.UpdateByIdentity(transactionWork);
                            if (ret.IsUnSuccess())
                            {
                                return Return.ReturnError(ret, "更新商品库存明细失败");
                            }
                            ret = ProductStockChangeDetail.x.Insert(transactionWork);
                            if (ret.IsUnSuccess())
                            {
                                return Return.ReturnError(ret, "插入商品库存变动明细失败");
                            }
                            // The total cost sums each batch's price times the quantity taken from
                            // it. Example: 5 at 10 plus 2 at 12 gives 74.
                            CostAmountAdd += ProductStockDetail.CostPrice * ProductStockChangeDetail.ChangeQuantity;
                        }
                    }
                }
                if (CostPriceMode == (int)ECostPriceMode.SpecificIdentification || CostPriceMode == (int)ECostPriceMode.FirstInFirstOut)
                {
                    //先进先出，个别定价 更新库存总价
                    StockChange.CostAmount = CostAmountAdd;
                    // The unit cost is the batch total divided by the quantity, cut to price
                    // precision. Example: 74 / 7 is about 10.571 before cutting.
                    StockChange.CostPrice = PSIFUtil.CutToPrice(StockChange.CostAmount / StockChange.ChangeQuantity);
                    // The stock row's value drops by exactly the batch cost removed, keeping it
                    // equal to the sum over its batches.
                    ProductStock.CostAmount -= StockChange.CostAmount;
                }
                else
                {
                    //全期平均，固定计价，最近进价 更新库存总价
                    double CostPrice = 0;
                    // Single-price modes take a stock-level price when it is positive, else the
                    // product-level one. The stock row's value is then reset to that price times
                    // the new quantity, instead of being reduced.
                    if (CostPriceMode == (int)ECostPriceMode.FixedCostPrice)
                    {
                        CostPrice = ProductStock.FixedCostPrice > 0 ? ProductStock.FixedCostPrice : Product.FixedCostPrice;
                    }
                    else if (CostPriceMode == (int)ECostPriceMode.LastPurchasePrice)
                    {
                        CostPrice = ProductStock.LastCostPrice > 0 ? ProductStock.LastCostPrice : Product.LastCostPrice;
                    }
                    else if (CostPriceMode == (int)ECostPriceMode.ShiftAverageCostPrice)
                    {
                        CostPrice = ProductStock.ShiftAverageCostPrice > 0 ? ProductStock.ShiftAverageCostPrice : Product.ShiftAverageCostPrice;
                    }
                    StockChange.CostPrice = CostPrice;
                    StockChange.CostAmount = PSIFUtil.CutToAmount(StockChange.CostPrice * StockChange.ChangeQuantity);
                    ProductStock.CostAmount = CostPrice * ProductStock.Quantity;
                }
            }
            else
            {
                // Every non-stock-out change updates the last cost price, whatever the costing
                // mode.
                ProductStock.LastCostPrice = StockChange.ChangePrice;
                if (CostPriceMode == (int)ECostPriceMode.FirstInFirstOut || CostPriceMode == (int)ECostPriceMode.SpecificIdentification)
                {
                    // Batch-tracked modes turn each inbound change into a new batch. It has the
                    // request's NewBatchNo and ChangePrice, and its initial and current quantity
                    // both equal the change quantity.
                    IVT_ProductStockDetail ProductStockDetail = new IVT_ProductStockDetail();
                    ProductStockDetail.ProductStockID = ProductStock.ProductStockID;
                    ProductStockDetail.DetailDate = DateTimeUtil.GetDateString();
                    ProductStockDetail.InitQuantity = StockChange.ChangeQuantity;
                    ProductStockDetail.Quantity = StockChange.ChangeQuantity;
                    ProductStockDetail.BatchNo = ProductStockChangeRequest.NewBatchNo;
                    ProductStockDetail.CostPrice = ProductStockChangeRequest.ChangePrice;
                    ProductStockDetail.CostAmount = ProductStockDetail.CostPrice * ProductStockDetail.Quantity;
                    ProductStockDetail.LastUpdateDate = DateTimeUtil.GetDateString();
                    ProductStockDetail.CreateTime = DateTime.Now;
                    ProductStockDetail.Status = ProductStock.Status;
                    IVT_ProductStockChangeDetail ProductStockChangeDetail = new IVT_ProductStockChangeDetail();
                    ProductStockChangeDetail.ProductStockChangeID = StockChange.ProductStockChangeID;
                    ProductStockChangeDetail.ChangeQuantity = ProductStockDetail.Quantity;
                    ProductStockChangeDetail.BeforeQuantity = 0;
                    ProductStockChangeDetail.AfterQuantity = ProductStockDetail.Quantity;
                    ProductStockChangeDetail.Status = StockChange.Status;
                    // The batch is inserted before the change detail, because the detail's
                    // ProductStockDetailID is read from the batch after this insert.
                    ret = ProductStockDetail.x.Insert(transactionWork);
                    if (ret.IsUnSuccess())
                    {
                        return Return.ReturnError(ret, "插入商品库存明细失败");
                    }
                    ProductStockChangeDetail.ProductStockDetailID = ProductStockDetail.ProductStockDetailID;
                    ret = ProductStockChangeDetail.x.Insert(transactionWork);
                    if (ret.IsUnSuccess())
                    {
                        return Return.ReturnError(ret, "插入商品库存变动明细失败");
                    }
                    // The inbound cost is the batch price times quantity, cut to amount precision,
                    // and it is added to the stock row's value.
                    CostAmountAdd = PSIFUtil.CutToAmount(ProductStockDetail.CostPrice * ProductStockChangeDetail.ChangeQuantity);
                    StockChange.CostPrice = StockChange.ChangePrice;
                    StockChange.CostAmount = CostAmountAdd;
                    ProductStock.CostAmount += CostAmountAdd;
                }
                else if (CostPriceMode == (int)ECostPriceMode.ShiftAverageCostPrice)
                {
                    // Moving average adds the inbound cost, then divides the total value by the
                    // new quantity. Example: 10 units worth 50 plus 10 at 8 (80) gives 130 / 20 =
                    // 6.5. A quantity of 0 sets the average to 0.
                    CostAmountAdd = StockChange.ChangePrice * StockChange.ChangeQuantity;
                    StockChange.CostPrice = StockChange.ChangePrice;
                    StockChange.CostAmount = CostAmountAdd;
                    ProductStock.CostAmount += CostAmountAdd;
                    if (ProductStock.Quantity == 0)
                    {
                        ProductStock.ShiftAverageCostPrice = 0;
                    }
                    else
                    {
                        ProductStock.ShiftAverageCostPrice = PSIFUtil.CutToAmount(ProductStock.CostAmount / ProductStock.Quantity);
                    }
                }
                else if (CostPriceMode == (int)ECostPriceMode.LastPurchasePrice)
                {
                    // Last-purchase mode revalues the whole stock row at the price just received.
                    ProductStock.CostAmount = PSIFUtil.CutToAmount(ProductStock.LastCostPrice * ProductStock.Quantity);
                }
                else if (CostPriceMode == (int)ECostPriceMode.FixedCostPrice)
                {
                    // Fixed-price mode revalues the whole stock row at the fixed price, preferring
                    // the stock-level value when it is positive.
                    double CostPrice = ProductStock.FixedCostPrice > 0 ? ProductStock.FixedCostPrice : Product.FixedCostPrice;
                    ProductStock.CostAmount = PSIFUtil.CutToAmount(CostPrice * ProductStock.Quantity);
                }
            }
            // This second write of the change row stores the CostPrice and CostAmount worked out
            // above.
            ret = StockChange.x.UpdateByIdentity(transactionWork);
            if (ret.IsUnSuccess())
            {
                return Return.ReturnError(ret, "更新商品库存变动记录失败");
            }
	        //更新商品库存记录
            ProductStock.LastUpdateDate = DateTimeUtil.GetDateString();
            // The stock row is written last, with its new quantity, cost amount and any updated
            // price fields.
            ret = ProductStock.x.UpdateByIdentity(transactionWork);
            if (ret.IsUnSuccess())
            {
                return Return.ReturnError(ret, "更新商品库存记录失败");
            }

            //修正库存设置计算出来的成本价
            ProductStockChangeRequest.CostPrice = StockChange.CostPrice;
            ProductStockChangeRequest.CostAmount = StockChange.CostAmount;
            return Return.ReturnSuccess();
        }

        //取消商品库存变动记录,计算成本,明细数据已经正常
        public LeopardReturn CancelProductStockChange(int AssoVoucherType, string AssoVoucherNo, int AssociateID)
        {
            // In remoting mode, the three arguments are sent to the remote service and its result
            // is returned unchanged.
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                LeopardRemotingRequest Request = new LeopardRemotingRequest(this);
                Request.AddNonRefRequestField("AssoVoucherType", AssoVoucherType);
                Request.AddNonRefRequestField("AssoVoucherNo", AssoVoucherNo);
                Request.AddNonRefRequestField("AssociateID", AssociateID);
                return Request.Call();
            }
            LeopardReturn ret;
            LeopardReturn Return = new LeopardReturn();
            // Otherwise this overload owns the transaction. It rolls back if any change fails to
            // reverse and commits only when all of them succeed.
            TransactionWork transactionWork = DatabaseFactory.GetCurrent().GetTransactionWork();
            transactionWork.BeginTransition();
            ret = CancelProductStockChange(transactionWork, AssoVoucherType, AssoVoucherNo, AssociateID);
            if (ret.IsUnSuccess())
            {
                transactionWork.Rollback();
                return Return.ReturnError(ret);
            }
            transactionWork.Commit();
            return Return.ReturnSuccess();
        }

        //取消商品库存变动记录,计算成本,明细数据已经正常
        public LeopardReturn CancelProductStockChange(TransactionWork transactionWork, int AssoVoucherType, string AssoVoucherNo, int AssociateID)
        {
            LeopardReturn ret;
            LeopardReturn Return = new LeopardReturn();
            // Both a positive voucher type and a non-empty voucher number are required. The
            // voucher ID is optional.
            if (!(AssoVoucherType > 0 && !string.IsNullOrEmpty(AssoVoucherNo)))
            {
                return Return.ReturnError("关联凭单类型或者编号为空");
            }
            // Only changes still in normal status match. After a successful cancel they are marked
            // cancelled, so a second cancel of the same voucher finds nothing and fails.
            EntityQueryer ChangeQueryer = new EntityQueryer("IVT_ProductStockChange");
            ChangeQueryer.AddFilter("AssoVoucherType", AssoVoucherType);
            ChangeQueryer.AddFilter("AssoVoucherNo", AssoVoucherNo);
            // An AssociateID of 0 or less leaves AssoVoucherID unfiltered, so every matching
            // change of the voucher is cancelled.
            if (AssociateID > 0)
                ChangeQueryer.AddFilter("AssoVoucherID", AssociateID);
            ChangeQueryer.AddFilter("Status", (int)EProductStockChangeStatus.Normal);
            ret = ChangeQueryer.Query(transactionWork);
            if (ret.IsUnSuccess())
            {
                return Return.ReturnError(ret, "查询商品库存变动失败");
            }
            if (ChangeQueryer.EntityCount == 0)
            {
                return Return.ReturnError("查询商品库存变动无记录");
            }
            // Each matching change is reversed on its own stock row. A failure partway returns an
            // error after earlier changes were already updated in the transaction.
            foreach (IVT_ProductStockChange StockChange in ChangeQueryer.EntityList)
            {
                IVT_ProductStock ProductStock = new IVT_ProductStock();
                ProductStock.ProductStockID = StockChange.ProductStockID;
                ret = ProductStock.x.SelectByIdentity(transactionWork);
                if (ret.IsUnSuccess())
                {
                    return Return.ReturnError("查询商品库存无记录");
                }
                BSC_Product Product = new BSC_Product();
                Product.ProductID = ProductStock.ProductID;
                // The product is loaded for its fallback FixedCostPrice and LastCostPrice, which
                // are used when the stock-level price is 0 or less.
                ret = Product.x.SelectByIdentity();
                if (ret.IsUnSuccess())
                {
                    return Return.ReturnError(ret, "查询商品记录失败");
                }
                //更新库存变动记录
                StockChange.Status = (int)EProductStockChangeStatus.Cancelled;
                ret = StockChange.x.UpdateByIdentity(transactionWork);
                if (ret.IsUnSuccess())
                {
                    return Return.ReturnError("更新商品库存变动状态失败");
                }
                //更新库存
                double StockAddQuantity = StockChange.ChangeType == (int)EProductStockChangeType.StockOut ? StockChange.ChangeQuantity : -StockChange.ChangeQuantity;
                ProductStock.Quantity += StockAddQuantity;

                // The mode comes from the change record saved at submission, not from the current
                // stock or product settings.
                int CostPriceMode = StockChange.CostPriceMode;
                ArrayList ChangeDetailList = null;
                //先进先出 个别定价 更新
                if (CostPriceMode == (int)ECostPriceMode.FirstInFirstOut || CostPriceMode == (int)ECostPriceMode.SpecificIdentification)
                {
                    EntityQueryer ChangeDetailQueryer = new EntityQueryer("IVT_ProductStockChangeDetail");
                    ChangeDetailQueryer.AddFilter("ProductStockChangeID", StockChange.ProductStockChangeID);
                    ret = ChangeDetailQueryer.Query(transactionWork);
                    if (ret.IsUnSuccess())
                    {
                        return Return.ReturnError(ret, "查询商品库存变动明细列表失败");
                    }
                    ChangeDetailList = ChangeDetailQueryer.EntityList;
                    // A specific-identification change must have exactly one detail row, matching
                    // the single batch it used.
                    if (CostPriceMode == (int)ECostPriceMode.SpecificIdentification)
                    {
                        if (ChangeDetailList == null || ChangeDetailList.Count != 1)
                        {
                            return Return.ReturnError("商品库存变动明细查询无记录或者存在多笔");
                        }
                    }
                    //更新库存变动明细
                    if (ChangeDetailList != null && ChangeDetailList.Count > 0)
                    {
                        foreach (IVT_ProductStockChangeDetail ChangeDetail in ChangeDetailList)
                        {
                            IVT_ProductStockDetail ProductStockDetail = new IVT_ProductStockDetail();
                            ProductStockDetail.ProductStockDetailID = ChangeDetail.ProductStockDetailID;
                            ret = ProductStockDetail.x.SelectByIdentity(transactionWork);
                            if (ret.IsUnSuccess())
                            {
                                return Return.ReturnError(ret, "查询库存明细信息不存在");
                            }
                            // Each batch is restored by its own detail quantity. A stock-out gives
                            // back, and a stock-in removes the batch quantity it created.
                            if (StockChange.ChangeType == (int)EProductStockChangeType.StockOut)
                            {
                                ProductStockDetail.Quantity += ChangeDetail.ChangeQuantity;
                            }
                            else
                            {
                                ProductStockDetail.Quantity -= ChangeDetail.ChangeQuantity;
                            }
                            // Example: an inbound batch of 10 that has since sold 6 holds 4.
                            // Removing 10 would leave -6, so the cancel fails.
                            if (ProductStockDetail.Quantity < 0)
                            {
                                string ErrorMsg = string.Format("库存批次[{0:S}]剩余数量不足", ProductStockDetail.BatchNo);
                                return Return.ReturnError(ErrorMsg);
                            }
                            // The batch value is recomputed from its price and restored quantity,
                            // the same way it was during submission.
                            ProductStockDetail.CostAmount = ProductStockDetail.CostPrice * ProductStockDetail.Quantity;
                            ret = ProductStockDetail.x.UpdateByIdentity(transactionWork);
                            if (ret.IsUnSuccess())
                            {
                                return Return.ReturnError(ret, "更新商品库存明细失败");
                            }
                            // The detail now carries the cancelled status copied from the change.
                            ChangeDetail.Status = StockChange.Status;
                            ret = ChangeDetail.x.UpdateByIdentity(transactionWork);
                            if (ret.IsUnSuccess())
                            {
                                return Return.ReturnError(ret, "更新商品库存变动明细失败");
                            }
                        }
                    }
                }
                if (StockChange.ChangeType == (int)EProductStockChangeType.StockOut)
                {
                    // Cancelling a stock-out in a batch-tracked mode adds back exactly the cost
                    // that was removed.
                    if (CostPriceMode == (int)ECostPriceMode.FirstInFirstOut || CostPriceMode == (int)ECostPriceMode.SpecificIdentification)
                    {
                        //先进先出，个别定价 更新库存总价
                        ProductStock.CostAmount += StockChange.CostAmount;

                    }
                    else if (CostPriceMode == (int)ECostPriceMode.ShiftAverageCostPrice)
                    {
                        //移动平均法
                        ProductStock.CostAmount += StockChange.CostAmount;
                        // Moving average adds the cost back, then recomputes the average over the
                        // restored quantity.
                        ProductStock.ShiftAverageCostPrice = PSIFUtil.CutToPrice(ProductStock.CostAmount / ProductStock.Quantity);
                    }
                    else
                    {
                        //全期平均，固定计价，最近进价 更新库存总价
                        double CostPrice = 0;
                        // Fixed and last-purchase modes revalue the whole stock row at the current
                        // price times the restored quantity.
                        if (CostPriceMode == (int)ECostPriceMode.FixedCostPrice)
                        {
                            CostPrice = ProductStock.FixedCostPrice > 0 ? ProductStock.FixedCostPrice : Product.FixedCostPrice;
                        }
                        else if (CostPriceMode == (int)ECostPriceMode.LastPurchasePrice)
                        {
                            CostPrice = ProductStock.LastCostPrice > 0 ? ProductStock.LastCostPrice : Product.LastCostPrice;
                        }
                        ProductStock.CostAmount = CostPrice * ProductStock.Quantity;
                    }
                }
                else
                {
                    // Cancelling an inbound change removes the cost it added.
                    if (CostPriceMode == (int)ECostPriceMode.FirstInFirstOut || CostPriceMode == (int)ECostPriceMode.SpecificIdentification)
                    {
                        //先进先出，个别定价 更新库存总价
                        ProductStock.CostAmount -= StockChange.CostAmount;

                    }
                    else if (CostPriceMode == (int)ECostPriceMode.ShiftAverageCostPrice)
                    {
                        //移动平均法
                        ProductStock.CostAmount -= StockChange.CostAmount;
                        // The average is 0 when the quantity returns to 0, so no division by zero
                        // occurs.
                        ProductStock.ShiftAverageCostPrice = ProductStock.Quantity == 0 ? 0 : PSIFUtil.CutToPrice(ProductStock.CostAmount / ProductStock.Quantity);
                    }
                    else
                    {
                        //全期平均，固定计价，最近进价 更新库存总价
                        double CostPrice = 0;
                        if (CostPriceMode == (int)ECostPriceMode.FixedCostPrice)
                        {
                            CostPrice = ProductStock.FixedCostPrice > 0 ? ProductStock.FixedCostPrice : Product.FixedCostPrice;
                        }
                        else if (CostPriceMode == (int)ECostPriceMode.LastPurchasePrice)
                        {
                            CostPrice = ProductStock.LastCostPrice > 0 ? ProductStock.LastCostPrice : Product.LastCostPrice;
                        }
                        // Single-price modes revalue the stock row at the chosen price times the
                        // reduced quantity.
                        ProductStock.CostAmount = CostPrice * ProductStock.Quantity;
                    }
                }
                // The stock row is saved once per change, after both quantity and cost are
                // adjusted.
                ret = ProductStock.x.UpdateByIdentity(transactionWork);
                if (ret.IsUnSuccess())
                {
                    return Return.ReturnError("更新商品库存数量失败");
                }
            }
            return Return.ReturnSuccess();
        }

        //查询指定颜色和尺码矩阵的商品库存数量
        public LeopardReturn QueryProductSizeColorMatrixStock(int WarehouseID, int ProductID, int ProductSpecID, out ProductSizeColorMatrix Matrix)
        {
            string sql;
	        string filter;
            LeopardReturn ret;
            LeopardReturn Return = new LeopardReturn();
            DataTable DataTable = null;

            // Matrix is assigned before any lookup, so the out value exists even when the method
            // returns an error.
            Matrix = new ProductSizeColorMatrix();
            Matrix.DataType = EDataType.Decimal;

            //获取商品定义
            BSC_Product Product = new BSC_Product();
            Product.ProductID = ProductID;
            ret = Product.x.SelectByIdentity();
            if (ret.IsUnSuccess())
            {
                return Return.ReturnError(ret, "查询商品无记录");
            }

            //获取颜色规格配置
            BSC_ProductSkuConfigEx ColorConfigEx = PSIFFactory.GetProductSkuConfigCache().GetProductSkuConfigEx("Color");
            if (ColorConfigEx == null)
            {
                return Return.ReturnError("颜色SKU配置不存在");
            }
            //获取商品颜色规格设置
            BSC_ProductSkuInfo ColorInfo = new BSC_ProductSkuInfo();
            ColorInfo.ProductID = Product.ProductID;
            ColorInfo.ProductSkuID = ColorConfigEx.ProductSkuConfig.ProductSkuID;
            ret = ColorInfo.x.Select();
            if (ret.IsUnSuccess())
            {
                return Return.ReturnError(ret, "查询商品SKU信息失败");
            }
            // The product's colour SKU values are stored as a comma-separated list. Each entry is
            // added as a matrix colour in list order.
            string[] ColorProductSkuValueIDArray = ColorInfo.ProductSkuValueList.Split(',');
            foreach (string ProductSkuValueID in ColorProductSkuValueIDArray)
            {
                Matrix.AddProductColor(ProductSkuValueID);
            }

            //获取尺码规格配置
            BSC_ProductSkuConfigEx SizeConfigEx = PSIFFactory.GetProductSkuConfigCache().GetProductSkuConfigEx("Size");
            if (SizeConfigEx == null)
            {
                return Return.ReturnError("尺码SKU配置不存在");
            }
            //获取商品尺码规格设置
            BSC_ProductSkuInfo SizeInfo = new BSC_ProductSkuInfo();
            SizeInfo.ProductID = Product.ProductID;
            SizeInfo.ProductSkuID = SizeConfigEx.ProductSkuConfig.ProductSkuID;
            ret = SizeInfo.x.Select();
            if (ret.IsUnSuccess())
            {
                return Return.ReturnError(ret, "查询商品SKU信息失败");
            }
            // Sizes are added the same way as colours, from the size SKU's comma-separated value
            // list.
            string[] SizeProductSkuValueIDArray = SizeInfo.ProductSkuValueList.Split(',');
            foreach (string ProductSkuValueID in SizeProductSkuValueIDArray)
            {
                Matrix.AddProductSize(ProductSkuValueID);
            }

            // All four parameters are always supplied, but a WarehouseID, ProductID or
            // ProductSpecID of 0 or less adds no filter. So 0 means "any" for that column.
            Hashtable HashParam = new Hashtable();
            HashParam["DomainID"] = LeopardFactory.GetDomainID();
            HashParam["WarehouseID"] = WarehouseID;
            HashParam["ProductID"] = ProductID;
            HashParam["ProductSpecID"] = ProductSpecID;
            filter = " a.DomainID=@DomainID";
            if (WarehouseID > 0)
                filter += " and a.WarehouseID=@WarehouseID";
            if (ProductID > 0)
                filter += " and a.ProductID=@ProductID";
            if (ProductSpecID > 0)
                filter += " and a.ProductSpecID=@ProductSpecID";
            // The left join takes each stock row's spec pair string, which holds that spec's size
            // and colour value IDs.
            sql = "select a.*,b.ProductSkuPairValue from IVT_ProductStock a " +
                " left join BSC_ProductSpec b on a.DomainID=b.DomainID and b.ProductSpecID=a.ProductSpecID " +
                " where " + filter;
            ret =  DatabaseFactory.GetCurrent().GetDataTable(sql, HashParam, out DataTable);
            //获取商品库存列表，一般都是从某个指定的库存点查询
            if (ret.IsUnSuccess())
            {
                return Return.ReturnError(ret, "查询商品库存扩展记录失败");
            }
            foreach (DataRow DataRow in DataTable.Rows)
            {

                string ProductSkuPairValue = DataRow["ProductSkuPairValue"].ToString();
                Hashtable ProductSkuPairValueHT = null;
                // The pair string is parsed into a hashtable keyed by SKU ID as a string. A
                // malformed string fails the whole query.
                ret = PairConvertUtil.ConvertPairStringToHashtable(ProductSkuPairValue, ref ProductSkuPairValueHT);
                //把SKU从字符串转换为HT
                if (ret.IsUnSuccess())
                {
                    return Return.ReturnError(ret, "商品SKU对组格式失败");
                }
                //然后找出颜色，尺码的值
                object SizeProductSkuValueIDObj = ProductSkuPairValueHT[SizeConfigEx.ProductSkuConfig.ProductSkuID.ToString()];
                if (SizeProductSkuValueIDObj == null)
                {
                    return Return.ReturnError("该商品规格没有尺码属性");
                }
                if (!ConvertUtil.SafeToInt32(SizeProductSkuValueIDObj, out int ProductSizeID))
                {
                    return Return.ReturnError("转换商品尺码ID失败");
                }

                // The colour value is found under the colour SKU's ID, with the same error
                // behaviour as size.
                object ColorProductSkuValueIDObj = ProductSkuPairValueHT[ColorConfigEx.ProductSkuConfig.ProductSkuID.ToString()];
                if (ColorProductSkuValueIDObj == null)
                {
                    return Return.ReturnError("该商品规格没有颜色属性");
                }
                if (!ConvertUtil.SafeToInt32(ColorProductSkuValueIDObj, out int ProductColorID))
                {
                    return Return.ReturnError("转换商品颜色ID失败");
                }
                //最后组合成KEY，使用库存对象创建
                string Key = string.Format("{0:D}_{1:D}", ProductSizeID, ProductColorID);
                Matrix.SetValue(Key, DataRow["Quantity"]);
            }
            return Return.ReturnSuccess();
        }

        //查询出入库数量
        public LeopardReturn QueryStockInOutCount(int WarehouseID, int ProductID, string FromDate, string ToDate)
        {
            string sql;
	        string filter;
            Hashtable HashParam = new Hashtable();
            // In remoting mode, the four arguments are sent to the remote service and its result
            // is returned as-is.
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                LeopardRemotingRequest Request = new LeopardRemotingRequest(this);
                Request.AddNonRefRequestField("WarehouseID", WarehouseID);
                Request.AddNonRefRequestField("ProductID", ProductID);
                Request.AddNonRefRequestField("FromDate", FromDate);
                Request.AddNonRefRequestField("ToDate", ToDate);
                return Request.Call();
            }
            HashParam = new Hashtable();
            HashParam["DomainID"] = LeopardFactory.GetDomainID();
            HashParam["WarehouseID"] = WarehouseID;
            HashParam["ProductID"] = ProductID;
            HashParam["FromDate"] = FromDate;
            HashParam["ToDate"] = ToDate;
            // Only change rows with status '1' are counted, within the current domain.
            filter = " a.DomainID=@DomainID ";
            filter += " and a.Status='1' ";
            // Warehouse and product filters are applied to the joined stock row. A value of 0 or
            // less means no filter.
            if (WarehouseID > 0)
                filter += " and b.WarehouseID=@WarehouseID";
            if (ProductID > 0)
                filter += " and b.ProductID=@ProductID";
            // Date bounds compare ChangeDate inclusively against the given strings, and an empty
            // bound is left open.
            if (!string.IsNullOrEmpty(FromDate))
                filter += " and a.ChangeDate>=@FromDate";
            if (!string.IsNullOrEmpty(ToDate))
                filter += " and a.ChangeDate<=@ToDate";
            // The inner query groups by stock row, warehouse, product and spec. The outer count
            // therefore returns how many distinct stock rows had at least one matching change, not
            // how many changes there were.
            sql = "select count(*) from " +
                " (select b.ProductStockID,b.WarehouseID,b.ProductID,b.ProductSpecID " +
                " from IVT_ProductStockChange a " +
                " left join IVT_ProductStock b on a.DomainID=b.DomainID and a.ProductStockID=b.ProductStockID " +
                "  where " + filter + 
                " group by b.ProductStockID,b.WarehouseID,b.ProductID,b.ProductSpecID) c ";
            return DatabaseFactory.GetCurrent().ExecuteScalar(sql, HashParam);
        }

    }
}
