/*
 * Records stock loss and overflow documents, undoes them, reads stock levels and change history,
 * and submits single stock changes. Finishing a document writes its header and items in one
 * transaction and raises one stock change per item, each tagged with the voucher type, document
 * number and item ID. Cancelling looks up each change by that same triple to undo it, so both
 * methods must build the triple the same way. Every method except FinishStockProfitLoss first
 * checks remoting mode and, if set, forwards its arguments to the remote service and returns that
 * result. The query methods add a filter only for arguments that are nonzero or non-empty, and
 * scope every query to the current DomainID.
 */
using System;
using System.Collections;
using System.Data;
using SolroTia.Core;
using Leopard.Data;
using Leopard.Cache;
using Leopard.Remoting;

namespace SolroTia.PSIF.Core
{
    /// <summary>
    /// 库存Impl（为远程调用除去Remoting标签）
    /// </summary>
    public partial class InventoryImpl : LeopardRemotingService
    {
        /// <summary>
        /// 完成商品报损报溢
        /// </summary>
        /// <param name="InsertFlag">是否为插入，true为插入，false为更新，如果为插入，直接插入返回，如果该商品损报溢单带有ID，则一并返回</param>
        /// <param name="StockProfitLoss">商品损报溢单</param>
        /// <param name="StockProfitLossItemList">商品损报溢单明细列表</param>
        /// <returns></returns>
        public LeopardReturn FinishStockProfitLoss(bool InsertFlag, IVT_StockProfitLoss StockProfitLoss, ArrayList StockProfitLossItemList)
        {
            // Text SQL and result holders are reused for each step, because each step is checked
            // before the next one runs.
            string dbCmd;
            LeopardReturn dbRtn;
            // The return object is built on this transaction work, so all header, item and stock
            // change writes below belong to one transaction.
            TransactionWork dbWork = DatabaseFactory.GetCurrent().GetTransactionWork();
            LeopardReturn psiRtn = new LeopardReturn(dbWork);
            SolroTiaUserContext userContext = SolroTiaFactory.GetSolroTiaUserContext();
            // A missing user context is checked before the transaction begins, so this early
            // return has no open transaction.
            if (userContext == null)
                return psiRtn.ReturnError("用户上下文不存在");

            //开始事务
            dbWork.BeginTransition();

            #region StockProfitLoss
            // On insert, any earlier draft of this document is removed first, so the new header
            // and items replace it rather than sit beside it.
            if (InsertFlag)
            {
                #region DELETE DRAFT
                // The document number is put straight into a quoted SQL literal, so each single
                // quote is doubled. Null becomes an empty string so Replace can run.
                string stockProfitLossNo = (StockProfitLoss.StockProfitLossNo ?? string.Empty).Replace("'", "''");
                // A draft is matched by ID or by number, so it is found even when the incoming
                // header has ID 0 but reuses a draft's number. Status 1 limits the match to
                // drafts, and SqlKeyword.IsNull supplies the database's null-replacing function.
                dbCmd = string.Format("select {0:S}(StockProfitLossID,0) from IVT_StockProfitLoss where DomainID={1:D} and (StockProfitLossID={2:D} or StockProfitLossNo='{3:S}') and Status={4:D}",
                    SqlKeyword.IsNull, LeopardFactory.GetDomainID(), StockProfitLoss.StockProfitLossID, stockProfitLossNo, 1);
                // Runs on dbWork, so the read sees the same transaction as the deletes that
                // follow.
                dbRtn = dbWork.ExecuteScalar(dbCmd);
                if (dbRtn.IsUnSuccess())
                    return psiRtn.ReturnError(dbRtn, "查询暂存状态的销售单记录失败");

                //删除暂存的报损报溢单
                int draftStockProfitLossID = dbRtn.GetIntValue();
                // Only a positive ID counts as a draft. With 0 nothing is deleted and the insert
                // goes ahead.
                if (draftStockProfitLossID > 0)
                {
                    // The draft header and its items are deleted by the same DomainID and ID, so
                    // no orphan items are left.
                    dbCmd = string.Format("delete from IVT_StockProfitLoss where DomainID={0:D} and StockProfitLossID={1:D}",
                        LeopardFactory.GetDomainID(), draftStockProfitLossID);
                    dbRtn = dbWork.ExecuteNonQuery(dbCmd);
                    if (dbRtn.IsUnSuccess())
                        return psiRtn.ReturnError(dbRtn, "删除暂存销售出库单失败");
                    // Item rows are keyed by the header's StockProfitLossID, so the draft's items
                    // are found by the ID just read.
                    dbCmd = string.Format("delete from IVT_StockProfitLossItem where DomainID={0:D} and StockProfitLossID={1:D}",
                        LeopardFactory.GetDomainID(), draftStockProfitLossID);
                    dbRtn = dbWork.ExecuteNonQuery(dbCmd);
                    if (dbRtn.IsUnSuccess())
                        return psiRtn.ReturnError(dbRtn, "删除暂存销售出库单明细失败");
                }
                #endregion

                //提交报损报溢数据
                if (StockProfitLoss.BranchID == 0) StockProfitLoss.BranchID = userContext.Branch.BranchID;
                // The header must be inserted before the items, because each item below copies
                // StockProfitLossID from the header after this call.
                dbRtn = StockProfitLoss.x.Insert(dbWork);
                if (dbRtn.IsUnSuccess())
                    return psiRtn.ReturnError(dbRtn, "插入商品报损报溢单记录失败");
                // Items are inserted in list order. The first failure returns at once and leaves
                // the rest unwritten.
                foreach (IVT_StockProfitLossItem stockProfitLossItem in StockProfitLossItemList)
                {
                    //插入商品报损报溢明细
                    stockProfitLossItem.StockProfitLossID = StockProfitLoss.StockProfitLossID; 
                    // The item insert comes before the stock change loop, which reads
                    // StockProfitLossItemID from each item as its voucher reference.
                    dbRtn = stockProfitLossItem.x.Insert(dbWork);
                    if (dbRtn.IsUnSuccess())
                        return psiRtn.ReturnError(dbRtn, "插入商品报损报溢记录失败");
                }
            }
            else
            {
                // On update only the header row is written. Items are neither inserted nor
                // updated, yet the loop below still raises a stock change for each item in the
                // list.
                dbRtn = StockProfitLoss.x.UpdateByIdentity(dbWork);
                if (dbRtn.IsUnSuccess())
                    return psiRtn.ReturnError(dbRtn, "更新商品报损报溢单失败");
            }
            #endregion

            #region 提交库存变动
            // Only StockLoss maps to StockOut. Every other type maps to StockIn. For example, a
            // loss document with an item of quantity 5 asks to take 5 out of the header's
            // warehouse.
            int changeType = (StockProfitLoss.StockProfitLossType == (int)EStockProfitLossType.StockLoss) ? (int)EProductStockChangeType.StockOut : (int)EProductStockChangeType.StockIn;
            // One change request is sent per item, using the header's warehouse and operator and
            // the item's spec and quantity.
            foreach (IVT_StockProfitLossItem stockProfitLossItem in StockProfitLossItemList)
            {
                IVT_ProductStockChangeRequest stockChangeReq = new IVT_ProductStockChangeRequest();
                stockChangeReq.ProductSpecID = stockProfitLossItem.ProductSpecID;
                stockChangeReq.WarehouseID = StockProfitLoss.WarehouseID;
                stockChangeReq.ChangeType = changeType;
                // The quantity is passed as given, and the direction comes only from ChangeType.
                // So a loss of 5 is sent as 5 with StockOut, not as -5.
                stockChangeReq.ChangeQuantity = stockProfitLossItem.Quantity;
                stockChangeReq.ChangeReason = string.Empty;
                stockChangeReq.AssoVoucherType = (int)EVoucherType.StockProfitLoss;
                stockChangeReq.AssoVoucherNo = StockProfitLoss.StockProfitLossNo;
                // The item ID, not the header ID, is the voucher ID. This gives each item its own
                // change record, which CancelStockProfitLoss later finds by voucher type, number
                // and item ID.
                stockChangeReq.AssoVoucherID = stockProfitLossItem.StockProfitLossItemID;
                stockChangeReq.OperatorID = StockProfitLoss.OperatorID;
                // The overload that takes dbWork is used, so each stock change joins this
                // document's transaction instead of opening its own.
                dbRtn = PSIFFactory.GetInventoryImpl().SubmitProductStockChange(dbWork, stockChangeReq);
                if (dbRtn.IsUnSuccess())
                    return psiRtn.ReturnError(dbRtn, "提交商品报损报溢库存变动失败");
            }
            #endregion

            // Success is reported on the return object that holds dbWork, and only after every
            // item's stock change has been submitted.
            return psiRtn.ReturnSuccess();
        }

        /// <summary>
        /// 撤销商品报损报溢
        /// </summary>
        /// <param name="StockProfitLossID">报损报溢标识ID</param>
        /// <returns></returns>
        public LeopardReturn CancelStockProfitLoss(int StockProfitLossID)
        {
            // In remoting mode only the ID is sent. The remote side runs the local branch below
            // and its result is returned unchanged.
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                LeopardRemotingRequest leoRR = new LeopardRemotingRequest(this);
                leoRR.AddNonRefRequestField("StockProfitLossID", StockProfitLossID);
                return leoRR.Call();
            }

            //验证该报损报溢是否存在
            LeopardReturn leoRtn;
            // Unlike FinishStockProfitLoss, this return object starts without a transaction. The
            // transaction is attached only once the checks below pass.
            LeopardReturn psiRtn = new LeopardReturn();
            TransactionWork dbWork = DatabaseFactory.GetCurrent().GetTransactionWork();
            IVT_StockProfitLoss stockProfitLoss = new IVT_StockProfitLoss();
            stockProfitLoss.StockProfitLossID = StockProfitLossID;
            // The header is read by its ID before any transaction begins. Its StockProfitLossNo is
            // needed to rebuild the voucher key for each stock change.
            leoRtn = stockProfitLoss.x.SelectByIdentity();
            if (leoRtn.IsUnSuccess())
                return psiRtn.ReturnError("查询报损报溢失败");

            //查询报损报溢明细
            EntityQueryer eq = new EntityQueryer("IVT_StockProfitLossItem");
            // Items are filtered only by StockProfitLossID.
            eq.AddFilter("StockProfitLossID", StockProfitLossID);
            leoRtn = eq.Query();
            if (leoRtn.IsUnSuccess())
                return psiRtn.ReturnError(leoRtn, "查询报损报溢明细失败");
            // A document with no items is rejected before the transaction starts, so nothing is
            // changed and no stock is undone.
            if (eq.EntityCount == 0)//记录数为0
                return psiRtn.ReturnError("查询报损报溢明细无记录");

            //开始事务
            dbWork.BeginTransition();
            // The transaction is attached only after BeginTransition, and every later error or
            // success return goes through this object.
            psiRtn.SetTransactionWork(dbWork);

            //遍历明细作库存撤销
            foreach (IVT_StockProfitLossItem currRow in eq.EntityList)
            {
                // This is the same key FinishStockProfitLoss wrote: the StockProfitLoss voucher
                // type, the header number and the item ID. Each item's own change is undone, on
                // dbWork so it shares this transaction.
                leoRtn = PSIFFactory.GetInventoryImpl().CancelProductStockChange(dbWork,
                    (int)EVoucherType.StockProfitLoss, stockProfitLoss.StockProfitLossNo, currRow.StockProfitLossItemID);
                if (leoRtn.IsUnSuccess())
                    return psiRtn.ReturnError(leoRtn, "撤销商品库存变动失败");

                // Each item gets Status 2 right after its stock change is undone, in the same pass
                // and transaction.
                currRow.Status = 2;
                leoRtn = currRow.x.UpdateByIdentity(dbWork);
                if (leoRtn.IsUnSuccess())
                    return psiRtn.ReturnError("更新报损报溢单明细状态失败");
            }

            //更新自己的状态
            stockProfitLoss.Status = 2;
            // The header is updated last, after every item's stock change and status have
            // succeeded. A failure on any item returns before this point.
            leoRtn = stockProfitLoss.x.UpdateByIdentity(dbWork);
            if (leoRtn.IsUnSuccess())
                return psiRtn.ReturnError("更新报损报溢单状态失败");
            // Success is reported on the return object that carries dbWork, only after all item
            // and header updates.
            return psiRtn.ReturnSuccess();
        }

        /// <summary>
        /// 查询商品库存单品库存
        /// </summary>
        /// <param name="WarehouseID">仓库ID，值为0表示忽略该过滤参数</param>
        /// <param name="ProductID">商品ID，值为0表示忽略该过滤参数</param>
        /// <param name="ProductSpecID">商品规格ID，值为0表示忽略该过滤参数</param>
        /// <returns></returns>
        public LeopardReturn QueryProductStockQuantity(int WarehouseID, int ProductID, int ProductSpecID)
        {
            // The three filter IDs are sent to the remote side as plain values.
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                LeopardRemotingRequest leoRR = new LeopardRemotingRequest(this);
                leoRR.AddNonRefRequestField("WarehouseID", WarehouseID);
                leoRR.AddNonRefRequestField("ProductID", ProductID);
                leoRR.AddNonRefRequestField("ProductSpecID", ProductSpecID);
                return leoRR.Call();
            }

            // All three IDs go into the parameter table even when zero. Only the ones used in the
            // WHERE clause are referenced.
            Hashtable htParms = new Hashtable();
            htParms["DomainID"] = LeopardFactory.GetDomainID();
            htParms["WarehouseID"] = WarehouseID;
            htParms["ProductID"] = ProductID;
            htParms["ProductSpecID"] = ProductSpecID;

            LeopardReturn psiRtn = new LeopardReturn();
            string dbCmd = string.Empty;
            string currCause = string.Empty;
            // Filters are added only for values above 0, so 0 or a negative ID drops that filter.
            // For example, WarehouseID=3 with the others 0 sums every stock row in warehouse 3 for
            // this domain.
            currCause = " where DomainID=@DomainID";
            if (WarehouseID > 0) currCause += " and WarehouseID=@WarehouseID";
            if (ProductID > 0) currCause += " and ProductID=@ProductID";
            if (ProductSpecID > 0) currCause += " and ProductSpecID=@ProductSpecID";
            // The SUM is wrapped in the null-replacing function, so no matching rows gives 0
            // instead of NULL.
            dbCmd = "select {0:S}(sum(Quantity),0) as Quantity from IVT_ProductStock" + currCause;
            // string.Format runs after the WHERE text is appended. That text has no braces, so
            // only the {0} placeholder changes.
            dbCmd = string.Format(dbCmd, SqlKeyword.IsNull);
            // This runs on the shared database outside any transaction, since it only reads.
            LeopardReturn dbRtn = DatabaseFactory.GetCurrent().ExecuteScalar(dbCmd, htParms);
            if (dbRtn.IsUnSuccess())
                return psiRtn.ReturnError(dbRtn, "查询商品库存数量失败");
            // The scalar total is copied onto a fresh return object, so callers read it from
            // ReturnValue.
            psiRtn.ReturnValue = dbRtn.ReturnValue;
            return psiRtn.ReturnSuccess();
        }

        /// <summary>
        /// 查询商品库存总汇
        /// </summary>
        /// <param name="WarehouseID">仓库ID，值为0表示忽略该过滤参数</param>
        /// <param name="ProductID">商品ID，值为0表示忽略该过滤参数</param>
        /// <returns>返回字段值为：TotalCount,TotalQuantity</returns>
        public LeopardReturn QueryProductStockSummary(int WarehouseID, int ProductID)
        {
            // Only the warehouse and product filters are sent to the remote side.
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                LeopardRemotingRequest leoRR = new LeopardRemotingRequest(this);
                leoRR.AddNonRefRequestField("WarehouseID", WarehouseID);
                leoRR.AddNonRefRequestField("ProductID", ProductID);
                return leoRR.Call();
            }

            // There is no spec filter here, so a product's total covers all its specs.
            Hashtable htParms = new Hashtable();
            htParms["DomainID"] = LeopardFactory.GetDomainID();
            htParms["WarehouseID"] = WarehouseID;
            htParms["ProductID"] = ProductID;

            string dbCmd = string.Empty;
            // A single row gives both the number of stock rows and their summed quantity. The sum
            // becomes 0 when nothing matches.
            dbCmd = "select count(*) as TotalCount,{0:S}(sum(a.Quantity),0) as TotalQuantity from IVT_ProductStock a";
            dbCmd += " where a.DomainID=@DomainID";
            // The test is != 0 here, unlike > 0 in QueryProductStockQuantity, so a negative ID is
            // applied as a filter.
            if (WarehouseID != 0) dbCmd += " and a.WarehouseID=@WarehouseID";
            if (ProductID != 0) dbCmd += " and a.ProductID=@ProductID";
            dbCmd = string.Format(dbCmd, SqlKeyword.IsNull);
            // The multi-scalar result goes straight back to the caller, with no error wrapping.
            return DatabaseFactory.GetCurrent().ExecuteMultiScalar(dbCmd, htParms);
        }

        /// <summary>
        /// 查询商品库存列表
        /// </summary>
        /// <param name="WarehouseID">仓库ID，值为0表示忽略该过滤参数</param>
        /// <param name="ProductID">商品ID，值为0表示忽略该过滤参数</param>
        /// <param name="StartIndex">起始索引值，从0开始</param>
        /// <param name="MaxCount">最大数量，值为0表示忽略该过滤参数</param>
        /// <returns>返回表值：ProductStockList</returns>
        public LeopardReturn QueryProductStockList(int WarehouseID, int ProductID, int StartIndex, int MaxCount)
        {
            // The paging values are sent to the remote side along with the filters.
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                LeopardRemotingRequest leoRR = new LeopardRemotingRequest(this);
                leoRR.AddNonRefRequestField("WarehouseID", WarehouseID);
                leoRR.AddNonRefRequestField("ProductID", ProductID);
                leoRR.AddNonRefRequestField("StartIndex", StartIndex);
                leoRR.AddNonRefRequestField("MaxCount", MaxCount);
                return leoRR.Call();
            }

            // Reads a page of stock rows, adds SKU text, then works out each row's cost price mode
            // and fixed cost price.
            LeopardReturn leoRtn;
            LeopardReturn psiRtn = new LeopardReturn();
            string dbCmd = string.Empty;
            DataTable currDataTable = null;
            // StartIndex and MaxCount are not SQL parameters. They go directly to GetDataTable for
            // paging.
            Hashtable htParms = new Hashtable();
            htParms["DomainID"] = LeopardFactory.GetDomainID();
            htParms["WarehouseID"] = WarehouseID;
            htParms["ProductID"] = ProductID;

            //读取列表
            dbCmd = @"select a.*,b.WarehouseName,c.ProductNo,c.ProductName,c.ProductUnit,c.ProductCategoryID,c.CostPriceMode as ProductCostPriceMode,c.FixedCostPrice as ProductFixedCostPrice,d.ProductCategoryName,
                      e.ProductSpecText,e.ProductSkuPairValue
                      from IVT_ProductStock a 
                      left join BSC_Warehouse b on a.DomainID=b.DomainID and a.WarehouseID=b.WarehouseID 
                      left join BSC_Product c on a.DomainID=c.DomainID and a.ProductID=c.ProductID 
                      left join BSC_ProductCategory d on c.DomainID=d.DomainID and c.ProductCategoryID=d.ProductCategoryID 
                      left join BSC_ProductSpec e on a.DomainID=e.DomainID and a.ProductSpecID=e.ProductSpecID ";
            // Left joins keep every stock row even when its warehouse, product, category or spec
            // row is missing, so the joined columns can be null. The product's cost columns are
            // aliased because a.* already has CostPriceMode and FixedCostPrice from the stock row.
            dbCmd += " where a.DomainID=@DomainID";
            if (WarehouseID != 0) dbCmd += " and a.WarehouseID=@WarehouseID";
            if (ProductID != 0) dbCmd += " and a.ProductID=@ProductID";
            // StartIndex counts from 0, and MaxCount 0 means no limit, as the doc comment states.
            leoRtn = DatabaseFactory.GetCurrent().GetDataTable(dbCmd, htParms, StartIndex, MaxCount, out currDataTable);
            if (leoRtn.IsUnSuccess())
                return psiRtn.ReturnError(leoRtn, "查询商品库存列表失败");

            //补充维度描述列
            leoRtn = PSIFFactory.GetProductSkuConfigCache().SupplyProductSkuPairTextToDataTable(currDataTable, false);
            // SKU pair text is filled into the table before the derived columns are added.
            if (leoRtn.IsUnSuccess())
                return psiRtn.ReturnError(leoRtn, "补充商品SKU对文本失败");

            // These two columns are added to the in-memory table only and are not written back to
            // the database.
            currDataTable.Columns.Add(new DataColumn("ValidCostPriceMode", typeof(int)));
            currDataTable.Columns.Add(new DataColumn("ValidFixedCostPrice", typeof(float)));
            // Each value is the stock row's own value if it is positive, otherwise the product's
            // if positive, otherwise 0.
            foreach (DataRow dr in currDataTable.Rows)
            {                
                //设置计算价格方式
                int validCostPriceMode = 0;
                // A null cell counts as 0, so it falls through to the product value.
                int stookCostPriceMode = dr.IsNull("CostPriceMode") ? 0 : Convert.ToInt32(dr["CostPriceMode"]);
                int productCostPriceMode = dr.IsNull("ProductCostPriceMode") ? 0 : Convert.ToInt32(dr["ProductCostPriceMode"]);
                // For example, stock mode 0 and product mode 2 gives 2, while stock mode 1 and
                // product mode 2 gives 1.
                if (stookCostPriceMode > 0) validCostPriceMode = stookCostPriceMode;
                else if (productCostPriceMode > 0) validCostPriceMode = productCostPriceMode;
                dr["ValidCostPriceMode"] = validCostPriceMode;
                //设置固定成本价
                double validFixedCostPrice = 0;
                // The fixed cost price uses the same rule. For example, stock 0 and product 12.5
                // gives 12.5, and both 0 gives 0.
                double stockFixedCostPrice = dr.IsNull("FixedCostPrice") ? 0 : Convert.ToDouble(dr["FixedCostPrice"]);
                double productFixedCostPrice = dr.IsNull("ProductFixedCostPrice") ? 0 : Convert.ToDouble(dr["ProductFixedCostPrice"]);
                if (stockFixedCostPrice > 0) validFixedCostPrice = stockFixedCostPrice;
                else if (productFixedCostPrice > 0) validFixedCostPrice = productFixedCostPrice;
                // A double is stored in a column declared as float.
                dr["ValidFixedCostPrice"] = validFixedCostPrice;
            }

            //返回数据
            psiRtn.ReturnTable = currDataTable;
            // The finished table is returned through ReturnTable.
            return psiRtn.ReturnSuccess();
        }

        /// <summary>
        /// 查询商品库存变动统计
        /// </summary>
        /// <param name="WarehouseID">仓库ID，值为0表示忽略该过滤参数</param>
        /// <param name="ProductID">商品ID，值为0表示忽略该过滤参数</param>
        /// <param name="ChangeType">商品库存变动类型，值为0表示忽略该过滤参数</param>
        /// <param name="FromChangeDate">商品库存起始日期，忽略时给出空值</param>
        /// <param name="ToChangeDate">商品库存终止日期，忽略时给出空值</param>
        /// <param name="Status">商品库存变动状态，值为0表示忽略该过滤参数</param>
        /// <returns>返回字段值为：TotalCount,TotalQuantity</returns>
        public LeopardReturn QueryProductStockChangeSummary(int WarehouseID, int ProductID, int ChangeType, string FromChangeDate, string ToChangeDate, int Status)
        {
            // All six filters are sent to the remote side, including the date strings as given.
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                LeopardRemotingRequest leoRR = new LeopardRemotingRequest(this);
                leoRR.AddNonRefRequestField("WarehouseID", WarehouseID);
                leoRR.AddNonRefRequestField("ProductID", ProductID);
                leoRR.AddNonRefRequestField("ChangeType", ChangeType);
                leoRR.AddNonRefRequestField("FromChangeDate", FromChangeDate);
                leoRR.AddNonRefRequestField("ToChangeDate", ToChangeDate);
                leoRR.AddNonRefRequestField("Status", Status);
                return leoRR.Call();
            }

            // The date strings are passed as parameters exactly as given, so the database compares
            // them with ChangeDate.
            Hashtable htParms = new Hashtable();
            htParms["DomainID"] = LeopardFactory.GetDomainID();
            htParms["WarehouseID"] = WarehouseID;
            htParms["ProductID"] = ProductID;
            htParms["ChangeType"] = ChangeType;
            htParms["FromChangeDate"] = FromChangeDate;
            htParms["ToChangeDate"] = ToChangeDate;
            htParms["Status"] = Status;

            // A change row has no warehouse or product of its own. Those filters act on the stock
            // row joined through ProductStockID.
            string dbCmd = string.Empty;
            dbCmd = "select count(*) as TotalCount,{0:S}(sum(a.ChangeQuantity),0) as TotalQuantity from IVT_ProductStockChange a " +
                " left join IVT_ProductStock b on a.DomainID=b.DomainID and a.ProductStockID=b.ProductStockID ";
            dbCmd += " where a.DomainID=@DomainID";
            // The left join combined with a WHERE on b drops change rows that have no matching
            // stock row whenever a warehouse or product filter is set.
            if (WarehouseID != 0) dbCmd += " and b.WarehouseID=@WarehouseID";
            if (ProductID != 0) dbCmd += " and b.ProductID=@ProductID";
            // ChangeType and Status use > 0 here, while QueryProductStockChangeList uses != 0.
            if (ChangeType > 0) dbCmd += " and a.ChangeType=@ChangeType";
            // Both date bounds are inclusive, and a null or empty string skips that bound.
            if (!string.IsNullOrEmpty(FromChangeDate)) dbCmd += " and a.ChangeDate>=@FromChangeDate";
            if (!string.IsNullOrEmpty(ToChangeDate)) dbCmd += " and a.ChangeDate<=@ToChangeDate";
            if (Status > 0) dbCmd += " and a.Status=@Status";
            // Returns TotalCount and the summed ChangeQuantity, with 0 in place of NULL.
            dbCmd = string.Format(dbCmd, SqlKeyword.IsNull);
            return DatabaseFactory.GetCurrent().ExecuteMultiScalar(dbCmd, htParms);
        }

        /// <summary>
        /// 查询商品库存变动列表
        /// </summary>
        /// <param name="WarehouseID">仓库ID，值为0表示忽略该过滤参数</param>
        /// <param name="ProductID">商品ID，值为0表示忽略该过滤参数</param>
        /// <param name="ChangeType">商品库存变动类型，值为0表示忽略该过滤参数</param>
        /// <param name="FromChangeDate">商品库存起始日期，忽略时给出空值</param>
        /// <param name="ToChangeDate">商品库存终止日期，忽略时给出空值</param>
        /// <param name="Status">商品库存变动状态，值为0表示忽略该过滤参数</param>
        /// <param name="StartIndex">起始索引值，从0开始</param>
        /// <param name="MaxCount">最大数量，值为0表示忽略该过滤参数</param>
        /// <returns>返回表值：ProductStockChangeList</returns>
        public LeopardReturn QueryProductStockChangeList(int WarehouseID, int ProductID, int ChangeType, string FromChangeDate, string ToChangeDate, int Status, int StartIndex, int MaxCount)
        {
            // All filters and paging values are sent to the remote side.
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                LeopardRemotingRequest leoRR = new LeopardRemotingRequest(this);
                leoRR.AddNonRefRequestField("WarehouseID", WarehouseID);
                leoRR.AddNonRefRequestField("ProductID", ProductID);
                leoRR.AddNonRefRequestField("ChangeType", ChangeType);
                leoRR.AddNonRefRequestField("FromChangeDate", FromChangeDate);
                leoRR.AddNonRefRequestField("ToChangeDate", ToChangeDate);
                leoRR.AddNonRefRequestField("Status", Status);
                leoRR.AddNonRefRequestField("StartIndex", StartIndex);
                leoRR.AddNonRefRequestField("MaxCount", MaxCount);
                return leoRR.Call();
            }

            // Reads a page of stock changes with warehouse, product, category, spec and operator
            // names attached, then adds SKU text.
            LeopardReturn leoRtn;
            LeopardReturn psiRtn = new LeopardReturn();
            string dbCmd = string.Empty;
            Hashtable htParms = new Hashtable();
            htParms["DomainID"] = LeopardFactory.GetDomainID();
            htParms["WarehouseID"] = WarehouseID;
            htParms["ProductID"] = ProductID;
            htParms["ChangeType"] = ChangeType;
            htParms["FromChangeDate"] = FromChangeDate;
            htParms["ToChangeDate"] = ToChangeDate;
            htParms["Status"] = Status;
            DataTable currDataTable = null;


            //读取列表
            string where = string.Empty;
            where = " a.DomainID=@DomainID ";
            // Warehouse is filtered on c, the joined warehouse row, and product on b, the stock
            // row. Change type, dates and status are filtered on the change row itself.
            if (WarehouseID != 0) where += " and c.WarehouseID=@WarehouseID";
            if (ProductID != 0) where += " and b.ProductID=@ProductID";
            if (ChangeType != 0) where += " and a.ChangeType=@ChangeType";
            if (!string.IsNullOrEmpty(FromChangeDate)) where += " and a.ChangeDate>=@FromChangeDate";
            if (!string.IsNullOrEmpty(ToChangeDate)) where += " and a.ChangeDate<=@ToChangeDate";
            if (Status != 0) where += " and a.Status=@Status";
            // Results are newest first by CreateTime, and paging is applied to that order.
            dbCmd = @"select a.*,c.WarehouseName,d.ProductNo,d.ProductName,d.ProductUnit,e.ProductCategoryName,
                      f.ProductSpecText,f.ProductSkuPairValue,g.OperatorName
                      from IVT_ProductStockChange a 
                      left join IVT_ProductStock b on a.DomainID=b.DomainID and a.ProductStockID=b.ProductStockID 
                      left join BSC_Warehouse c on b.DomainID=c.DomainID and b.WarehouseID=c.WarehouseID 
                      left join BSC_Product d on b.DomainID=d.DomainID and b.ProductID=d.ProductID 
                      left join BSC_ProductCategory e on d.DomainID=e.DomainID and d.ProductCategoryID=e.ProductCategoryID 
                      left join BSC_ProductSpec f on b.DomainID=f.DomainID and b.ProductSpecID=f.ProductSpecID 
                      left join LPD_Operator g on a.DomainID=g.DomainID and a.OperatorID=g.OperatorID 
                      where " + where + " order by a.CreateTime desc";
            // StartIndex and MaxCount are passed to GetDataTable for paging, not to the SQL text.
            leoRtn = DatabaseFactory.GetCurrent().GetDataTable(dbCmd, htParms, StartIndex, MaxCount, out currDataTable);
            if (leoRtn.IsUnSuccess())
                return psiRtn.ReturnError(leoRtn, "查询商品规格列表失败");

            //补充维度描述列
            leoRtn = PSIFFactory.GetProductSkuConfigCache().SupplyProductSkuPairTextToDataTable(currDataTable, false);
            // SKU pair text is added to the fetched page before it is returned.
            if (leoRtn.IsUnSuccess())
                return psiRtn.ReturnError(leoRtn, "补充商品SKU对文本失败");

            //返回数据
            psiRtn.ReturnTable = currDataTable;
            // The page is returned through ReturnTable.
            return psiRtn.ReturnSuccess();
        }

        /// <summary>
        /// 查询商品库存流水列表
        /// </summary>
        /// <param name="WarehouseID">仓库ID，值为0表示忽略该过滤参数</param>
        /// <param name="ProductID">商品ID，值为0表示忽略该过滤参数</param>
        /// <param name="ProductSpecID">商品规格ID，值为0表示忽略该过滤参数</param>
        /// <param name="FromDate">商品库存起始日期，忽略时给出空值</param>
        /// <param name="ToDate">商品库存终止日期，忽略时给出空值</param>
        /// <param name="StartIndex">起始索引值，从0开始</param>
        /// <param name="MaxCount">最大数量，值为0表示忽略该过滤参数</param>
        /// <returns>返回表值：ProductStockDetailList</returns>
        public LeopardReturn QueryProductStockDetailList(int WarehouseID, int ProductID, int ProductSpecID, string FromDate, string ToDate, int StartIndex, int MaxCount)
        {
            // All filters and paging values are sent to the remote side.
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                LeopardRemotingRequest leoRR = new LeopardRemotingRequest(this);
                leoRR.AddNonRefRequestField("WarehouseID", WarehouseID);
                leoRR.AddNonRefRequestField("ProductID", ProductID);
                leoRR.AddNonRefRequestField("ProductSpecID", ProductSpecID);
                leoRR.AddNonRefRequestField("FromDate", FromDate);
                leoRR.AddNonRefRequestField("ToDate", ToDate);
                leoRR.AddNonRefRequestField("StartIndex", StartIndex);
                leoRR.AddNonRefRequestField("MaxCount", MaxCount);
                return leoRR.Call();
            }

            // Reads a page of stock detail rows for the given filters, newest first, then adds SKU
            // text.
            LeopardReturn leoRtn;
            LeopardReturn psiRtn = new LeopardReturn();
            string dbCmd = string.Empty;
            Hashtable htParms = new Hashtable();
            htParms["DomainID"] = LeopardFactory.GetDomainID();
            htParms["WarehouseID"] = WarehouseID;
            htParms["ProductID"] = ProductID;
            htParms["ProductSpecID"] = ProductSpecID;
            htParms["FromDate"] = FromDate;
            htParms["ToDate"] = ToDate;
            DataTable currDataTable = null;


            //读取列表
            string where = string.Empty;
            where = " a.DomainID=@DomainID ";
            // Warehouse, product and spec filters all act on the joined stock row b. The date
            // range acts on the detail row's DetailDate, and both bounds are inclusive.
            if (WarehouseID != 0) where += " and b.WarehouseID=@WarehouseID";
            if (ProductID != 0) where += " and b.ProductID=@ProductID";
            if (ProductSpecID != 0) where += " and b.ProductSpecID=@ProductSpecID";
            if (!string.IsNullOrEmpty(FromDate)) where += " and a.DetailDate>=@FromDate";
            if (!string.IsNullOrEmpty(ToDate)) where += " and a.DetailDate<=@ToDate";
            // Unlike the change list, this query has no operator join, so the result has no
            // OperatorName column.
            dbCmd = @"select a.*,c.WarehouseName,d.ProductNo,d.ProductName,d.ProductUnit,e.ProductCategoryName,
                      f.ProductSpecText,f.ProductSkuPairValue
                      from IVT_ProductStockDetail a 
                      left join IVT_ProductStock b on a.DomainID=b.DomainID and a.ProductStockID=b.ProductStockID 
                      left join BSC_Warehouse c on b.DomainID=c.DomainID and b.WarehouseID=c.WarehouseID 
                      left join BSC_Product d on b.DomainID=d.DomainID and b.ProductID=d.ProductID 
                      left join BSC_ProductCategory e on d.DomainID=e.DomainID and d.ProductCategoryID=e.ProductCategoryID 
                      left join BSC_ProductSpec f on b.DomainID=f.DomainID and b.ProductSpecID=f.ProductSpecID 
                      where " + where + " order by a.CreateTime desc";
            // StartIndex and MaxCount go to GetDataTable for paging.
            leoRtn = DatabaseFactory.GetCurrent().GetDataTable(dbCmd, htParms, StartIndex, MaxCount, out currDataTable);
            if (leoRtn.IsUnSuccess())
                return psiRtn.ReturnError(leoRtn, "查询商品规格列表失败");

            //补充维度描述列
            leoRtn = PSIFFactory.GetProductSkuConfigCache().SupplyProductSkuPairTextToDataTable(currDataTable, false);
            // SKU pair text is added to the fetched page before it is returned.
            if (leoRtn.IsUnSuccess())
                return psiRtn.ReturnError(leoRtn, "补充商品SKU对文本失败");

            //返回数据
            psiRtn.ReturnTable = currDataTable;
            // The page is returned through ReturnTable.
            return psiRtn.ReturnSuccess();
        }

        /// <summary>
        /// 提交商品库存变动
        /// </summary>
        /// <param name="ProductStockChangeRequest"></param>
        /// <returns></returns>
        public LeopardReturn SubmitProductStockChange(IVT_ProductStockChangeRequest ProductStockChangeRequest)
        {
            // The request object is sent with AddRefRequestField, while the other methods send
            // plain values with AddNonRefRequestField.
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                LeopardRemotingRequest leoRR = new LeopardRemotingRequest(this);
                leoRR.AddRefRequestField("ProductStockChangeRequest", ProductStockChangeRequest);
                return leoRR.Call();
            }
            LeopardReturn leoRtn;
            LeopardReturn psiRtn = new LeopardReturn();
            // This entry point owns its transaction. FinishStockProfitLoss instead calls the
            // overload that takes dbWork, so its changes join that document's transaction.
            TransactionWork dbWork = DatabaseFactory.GetCurrent().GetTransactionWork();

            //提交库存变动
            dbWork.BeginTransition();
            // The work is done by the overload that takes a transaction, and this method only
            // starts, commits or rolls back around it.
            leoRtn = SubmitProductStockChange(dbWork, ProductStockChangeRequest);
            if (leoRtn.IsUnSuccess())
            {
                // On failure the transaction is rolled back here before the error is returned,
                // because psiRtn was built without it.
                dbWork.Rollback();
                return psiRtn.ReturnError(leoRtn);
            }
            // Commit happens only after the overload succeeds, so one change is applied completely
            // or not at all.
            dbWork.Commit();

            // Success carries no value, so callers learn only that the change was applied.
            return psiRtn.ReturnSuccess();
        }
    }
}
