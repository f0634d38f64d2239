/*
 * Implements stock transfers between warehouses and stock counts as methods of the inventory
 * service, each writing entity rows and SQL through the data factory. Outside the transfer save,
 * every public method first checks the remoting mode and, when it is on, forwards its arguments as
 * a remote request instead of running locally. Saving or cancelling a transfer and applying count
 * results post stock changes through SubmitProductStockChange or CancelProductStockChange inside
 * one transaction. A stock count moves through states in a fixed order: it is saved while New,
 * started (which flags its warehouse as counting), then closed by applying the profit and loss
 * lines. The list and count queries build the same optional filters, and the combine summary uses
 * the same pattern.
 */
using System;
using System.Collections;
using Leopard.Cache;
using Leopard.Data;
using Leopard.Remoting;
using Leopard.Util;
using SolroTia.Core;

namespace SolroTia.PSIF.Core
{
    /// <summary>
    /// 库存服务实现类。
    /// </summary>
    public partial class InventoryImpl : LeopardRemotingService
    {
        /// <summary>
        /// 保存商品移库单。
        /// </summary>
        /// <param name="InsertFlag">是否新增</param>
        /// <param name="StockShift">移库单实体</param>
        /// <param name="StockShiftItemList">移库单明细集合</param>
        public LeopardReturn FinishStockShift(bool InsertFlag, IVT_StockShift StockShift, ArrayList StockShiftItemList)
        {
            string strSql;
            LeopardReturn rt;

            // Every later write goes through this one transaction, and the return object is bound
            // to it at construction, so an early ReturnError leaves it to the return object to end
            // the transaction.
            TransactionWork tw = DatabaseFactory.GetCurrent().GetTransactionWork();
            LeopardReturn lrt = new LeopardReturn(tw);           
            tw.BeginTransition();

            // On insert, any transfer held with status 1 that matches this ID or number is removed
            // first, so the header and its items are written fresh instead of being duplicated.
            if (InsertFlag)
            {
                #region 删除暂存的记录

                // Single quotes in the number are doubled before it goes inside the SQL literal,
                // so O'1 becomes O''1, and a null number becomes an empty string; the null check
                // maps a null ID to 0.
                strSql = string.Format("select {0:S}(StockShiftID,0) from IVT_StockShift where DomainID={1:D} and (StockShiftID={2:D} or StockShiftNo='{3:S}') and Status={4:D}",
                    SqlKeyword.IsNull, LeopardFactory.GetDomainID(), StockShift.StockShiftID, (StockShift.StockShiftNo ?? string.Empty).Replace("'", "''"), 1);
                rt = tw.ExecuteScalar(strSql);
                if (rt.IsUnSuccess())
                {
                    return lrt.ReturnError(rt, "查询暂存状态的销售单记录失败");
                }
                int StockShiftID = rt.GetIntValue();
                // A result of 0 or less means no matching held record exists, so nothing is
                // deleted and the insert goes ahead.
                if (StockShiftID > 0)
                {
                    // The header and its items are deleted by the same domain and ID inside the
                    // transaction, so a later failure cannot leave only half of the held record
                    // removed.
                    strSql = string.Format("delete from IVT_StockShift where DomainID={0:D} and StockShiftID={1:D}",
                        LeopardFactory.GetDomainID(), StockShiftID);
                    rt = tw.ExecuteNonQuery(strSql);
                    if (rt.IsUnSuccess())
                    {
                        return lrt.ReturnError(rt, "删除暂存销售出库单失败");
                    }

                    strSql = string.Format("delete from IVT_StockShiftItem where DomainID={0:D} and StockShiftID={1:D}",
                        LeopardFactory.GetDomainID(), StockShiftID);
                    rt = tw.ExecuteNonQuery(strSql);
                    if (rt.IsUnSuccess())
                    {
                        return lrt.ReturnError(rt, "删除暂存销售出库单明细失败");
                    }
                }

                #endregion

                // A BranchID of 0 takes the branch of the current user context before the header
                // insert.
                if (StockShift.BranchID == 0) StockShift.BranchID = SolroTiaFactory.GetSolroTiaUserContext().Branch.BranchID;
                // The header insert runs before the items, because each item copies
                // StockShift.StockShiftID from the header in the loop below.
                rt = StockShift.x.Insert(tw);
                if (rt.IsUnSuccess())
                {
                    return lrt.ReturnError(rt, "插入商品移库单记录失败");
                }

                foreach (IVT_StockShiftItem StockShiftItem in StockShiftItemList)
                {
                    StockShiftItem.StockShiftID = StockShift.StockShiftID;
                    rt = StockShiftItem.x.Insert(tw);
                    if (rt.IsUnSuccess())
                    {
                        return lrt.ReturnError(rt, "插入商品移库记录失败");
                    }
                }
            }
            else
            {
                // On update only the header is rewritten, and the items are not inserted again, so
                // each item must already carry the StockShiftItemID that the stock-change loop
                // below uses as its voucher key.
                rt = StockShift.x.UpdateByIdentity(tw);
                if (rt.IsUnSuccess())
                {
                    return lrt.ReturnError(rt, "更新商品移库单失败");
                }
            }

            // This loop runs for both insert and update, and posts two changes per item: an
            // outflow from WarehouseOutID and then an inflow to WarehouseInID, each at the item's
            // price and quantity.
            foreach (IVT_StockShiftItem StockShiftItem in StockShiftItemList)
            {
                #region 提交移仓仓库库存变动

                // The voucher type, the transfer number and the item ID recorded here are the keys
                // CancelStockShift later passes to CancelProductStockChange to undo this change.
                IVT_ProductStockChangeRequest PSCR = new IVT_ProductStockChangeRequest();
                PSCR.ProductSpecID = StockShiftItem.ProductSpecID;
                PSCR.WarehouseID = StockShift.WarehouseOutID;
                PSCR.ChangeType = (int)EProductStockChangeType.StockOut;
                PSCR.ChangePrice = StockShiftItem.Price;
                PSCR.ChangeQuantity = StockShiftItem.Quantity;
                PSCR.ChangeReason = string.Empty;
                PSCR.AssoVoucherType = (int)VoucherType.StockShift;
                PSCR.AssoVoucherNo = StockShift.StockShiftNo;
                PSCR.AssoVoucherID = StockShiftItem.StockShiftItemID;
                PSCR.OperatorID = StockShift.OperatorID;
                rt = PSIFFactory.GetInventoryImpl().SubmitProductStockChange(tw, PSCR);
                if (rt.IsUnSuccess())
                {
                    return lrt.ReturnError(rt, "提交移出库存变动失败");
                }

                // The same request object is reused for the inflow, so only the change type and
                // the warehouse are switched; product, price, quantity and voucher keys stay the
                // same as in the outflow.
                PSCR.ChangeType = (int)EProductStockChangeType.StockIn;
                PSCR.WarehouseID = StockShift.WarehouseInID;
                rt = PSIFFactory.GetInventoryImpl().SubmitProductStockChange(tw, PSCR);
                if (rt.IsUnSuccess())
                {
                    return lrt.ReturnError(rt, "提交移入库存变动失败");
                }

                #endregion
            }

            // Success is reported only after every item has posted both its outflow and its
            // inflow.
            return lrt.ReturnSuccess();
        }

        /// <summary>
        /// 撤销商品移库单。
        /// </summary>
        /// <param name="StockShiftID">移库单ID</param>
        public LeopardReturn CancelStockShift(int StockShiftID)
        {
            // In remoting connect mode the ID is sent to the remote service and its result is
            // returned unchanged, so none of the local code below runs.
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                LeopardRemotingRequest lrr = new LeopardRemotingRequest(this);
                lrr.AddNonRefRequestField("StockShiftID", StockShiftID);
                return lrr.Call();
            }

            LeopardReturn rt;
            LeopardReturn lrt = new LeopardReturn();

            // The header and its items are read before the transaction begins, so a missing header
            // or an empty item list returns an error before any write.
            TransactionWork tw = DatabaseFactory.GetCurrent().GetTransactionWork();

            IVT_StockShift StockShift = new IVT_StockShift();
            StockShift.StockShiftID = StockShiftID;
            // The header is loaded because its StockShiftNo is one of the keys needed to cancel
            // each item's stock changes.
            rt = StockShift.x.SelectByIdentity();
            if (rt.IsUnSuccess())
            {
                return lrt.ReturnError("查询商品移库失败");
            }

            EntityQueryer EQ = new EntityQueryer(typeof(IVT_StockShiftItem).Name);
            EQ.AddFilter("StockShiftID", StockShiftID);
            rt = EQ.Query();
            if (rt.IsUnSuccess())
            {
                return lrt.ReturnError(rt, "查询商品移库明细失败");
            }
            // A transfer with no items is an error here, not a no-op, so a header alone cannot be
            // marked cancelled.
            if (EQ.EntityCount == 0)
            {
                return lrt.ReturnError("查询商品移库明细无记录");
            }
           
            // The transaction starts, and is bound to the return object, only once the reads have
            // passed, so every error return after this point goes through that bound return
            // object.
            tw.BeginTransition();
            lrt.SetTransactionWork(tw);
            
            foreach (IVT_StockShiftItem StockShiftItem in EQ.EntityList)
            {
                // Passes the same voucher type, transfer number and item ID that FinishStockShift
                // used when it submitted the stock changes, so the changes for this item are
                // reversed.
                rt = PSIFFactory.GetInventoryImpl().CancelProductStockChange(tw, (int)VoucherType.StockShift,
                    StockShift.StockShiftNo, StockShiftItem.StockShiftItemID);
                if (rt.IsUnSuccess())
                {
                    return lrt.ReturnError(rt, "撤销商品库存变动失败");
                }

                // Each item is marked cancelled right after its stock changes are reversed, all in
                // the same transaction.
                StockShiftItem.Status = (int)StockShiftItemStatus.Canceled;
                rt = StockShiftItem.x.UpdateByIdentity(tw);
                if (rt.IsUnSuccess())
                {
                    return lrt.ReturnError("更新商品移库单明细状态失败");
                }
            }

            // The header is marked cancelled last, after every item has been reversed and updated.
            StockShift.Status = (int)StockShiftStatus.Canceled;
            rt = StockShift.x.UpdateByIdentity(tw);
            if (rt.IsUnSuccess())
            {
                return lrt.ReturnError("更新商品移库单状态失败");
            }

            return lrt.ReturnSuccess();
        }

        /// <summary>
        /// 保存库存盘点。
        /// </summary>
        public LeopardReturn SaveStockCheck(IVT_StockCheck StockCheck)
        {
            // Forwards the whole entity in remoting mode; locally it is written with no
            // transaction, as a single insert or update.
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                LeopardRemotingRequest lrr = new LeopardRemotingRequest(this);
                lrr.AddNonRefRequestField("StockCheck", StockCheck);
                return lrr.Call();
            }

            LeopardReturn lrt = new LeopardReturn();

            // A missing user context is rejected first, because a new count may need its branch.
            SolroTiaUserContext guc = SolroTiaFactory.GetSolroTiaUserContext();
            if (guc == null)
            {
                return lrt.ReturnError("用户上下文不存在");
            }

            // An empty count date is filled with the current date string from DateTimeUtil before
            // saving.
            if (string.IsNullOrEmpty(StockCheck.StockCheckDate))
            {
                StockCheck.StockCheckDate = DateTimeUtil.GetDateString();
            }

            // A StockCheckID of 0 marks a new record, which is inserted, with its branch taken
            // from the user context when BranchID is 0; any other ID updates the row with that ID.
            if (StockCheck.StockCheckID == 0)
            {
                if (StockCheck.BranchID == 0)
                    StockCheck.BranchID = guc.Branch.BranchID;
                return StockCheck.x.Insert();
            }
            else
            {
                return StockCheck.x.UpdateByIdentity();
            }
        }

        /// <summary>
        /// 删除库存盘点。
        /// </summary>
        /// <param name="StockCheckID">库存盘点ID</param>
        public LeopardReturn DeleteStockCheck(int StockCheckID)
        {
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                LeopardRemotingRequest lrr = new LeopardRemotingRequest(this);
                lrr.AddNonRefRequestField("StockCheckID", StockCheckID);
                return lrr.Call();
            }

            LeopardReturn rt;
            LeopardReturn lrt = new LeopardReturn();

            IVT_StockCheck StockCheck = new IVT_StockCheck();
            StockCheck.StockCheckID = StockCheckID;
            // The stored row is loaded so its status can be checked, and a failed load is reported
            // as no record found.
            rt = StockCheck.x.SelectByIdentity();
            if (rt.IsUnSuccess())
            {
                return lrt.ReturnError("查询库存盘点单无记录");
            }
            // Only a count still in the New state can be deleted; once started or finished it is
            // refused.
            if (StockCheck.Status != (int)StockCheckStatus.New)
            {
                return lrt.ReturnError("该库存盘点状态不能删除");
            }

            // Only the header row is deleted, and the result of that delete is returned as it is.
            return StockCheck.x.DeleteByIdentity();
        }

        /// <summary>
        /// 获取库存盘点记录数。
        /// </summary>
        /// <param name="StockCheckID">库存盘点ID,0表示不过滤</param>
        /// <param name="StockCheckNo">单号,空表示不过滤</param>
        /// <param name="BranchID">店铺ID,0表示不过滤</param>
        /// <param name="WarehouseID">仓库ID,0表示不过滤</param>
        /// <param name="FromDate">开始日期,空表示不过滤</param>
        /// <param name="ToDate">结束日期,空表示不过滤</param>
        /// <param name="Status">状态,0表示不过滤</param>
        public LeopardReturn QueryStockCheckCount(int StockCheckID, string StockCheckNo, int BranchID, int WarehouseID,
            string FromDate, string ToDate, int Status)
        {
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                LeopardRemotingRequest lrr = new LeopardRemotingRequest(this);
                lrr.AddNonRefRequestField("StockCheckID", StockCheckID);
                lrr.AddNonRefRequestField("StockCheckNo", StockCheckNo);
                lrr.AddNonRefRequestField("BranchID", BranchID);
                lrr.AddNonRefRequestField("WarehouseID", WarehouseID);
                lrr.AddNonRefRequestField("FromDate", FromDate);
                lrr.AddNonRefRequestField("ToDate", ToDate);
                lrr.AddNonRefRequestField("Status", Status);
                return lrr.Call();
            }

            // The table holds every parameter, but the filter below names only those whose values
            // take part, so unused entries are not referenced by the SQL.
            Hashtable ht = new Hashtable();
            ht["DomainID"] = LeopardFactory.GetDomainID();
            ht["StockCheckID"] = StockCheckID;
            ht["StockCheckNo"] = StockCheckNo;
            ht["BranchID"] = BranchID;
            ht["WarehouseID"] = WarehouseID;
            ht["FromDate"] = FromDate;
            ht["ToDate"] = ToDate;
            ht["Status"] = Status;

            // The user context may be null here, and a null context simply adds no branch
            // restriction.
            SolroTiaUserContext guc = SolroTiaFactory.GetSolroTiaUserContext();

            // Each clause is added only when its value means filtering: non-zero IDs, non-empty
            // strings, and for Status and BranchID only values above 0. For example, StockCheckNo
            // "SC1" with Status 2 gives the domain clause plus the StockCheckNo and Status
            // clauses.
            string filter = " a.DomainID=@DomainID ";
            if (StockCheckID != 0) filter += " and a.StockCheckID=@StockCheckID";
            if (!string.IsNullOrEmpty(StockCheckNo)) filter += " and a.StockCheckNo=@StockCheckNo";
            if (WarehouseID != 0) filter += " and a.WarehouseID=@WarehouseID";
            if (!string.IsNullOrEmpty(FromDate)) filter += " and a.StockCheckDate>=@FromDate";
            if (!string.IsNullOrEmpty(ToDate)) filter += " and a.StockCheckDate<=@ToDate";
            if (Status > 0) filter += " and a.Status=@Status";
            if (BranchID > 0) filter += " and a.BranchID=@BranchID ";
            // The branch cache fragment is appended as it is, using alias h, which must match the
            // BSC_Branch join in the SQL; it has to start with its own connector for the where
            // clause to stay valid.
            if (guc != null) filter += SolroTiaFactory.GetBranchCache().GetFilterSql(guc.Branch.BranchID, "h");

            // The branch table is joined only so that the branch fragment can use alias h; the
            // count itself comes from IVT_StockCheck rows.
            string sql = @"select count(*) from IVT_StockCheck a
  left join BSC_Branch h on a.DomainID=h.DomainID and a.BranchID=h.BranchID
  where " + filter;

            // The count is taken with the same filters as QueryStockCheckList, so paging totals
            // agree with the list as long as the two filters are kept in step.
            return DatabaseFactory.GetCurrent().ExecuteScalar(sql, ht);
        }

        /// <summary>
        /// 查询库存盘点记录集合。
        /// </summary>
        /// <param name="StockCheckID">库存盘点ID,0表示不过滤</param>
        /// <param name="StockCheckNo">单号,空表示不过滤</param>
        /// <param name="BranchID">店铺ID,0表示不过滤</param>
        /// <param name="WarehouseID">仓库ID,0表示不过滤</param>
        /// <param name="FromDate">开始日期,空表示不过滤</param>
        /// <param name="ToDate">结束日期,空表示不过滤</param>
        /// <param name="Status">状态,0表示不过滤</param>
        public LeopardReturn QueryStockCheckList(int StockCheckID, string StockCheckNo, int BranchID, int WarehouseID, 
            string FromDate, string ToDate, int Status, int StartIndex, int MaxCount)
        {
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                LeopardRemotingRequest lrr = new LeopardRemotingRequest(this);
                lrr.AddNonRefRequestField("StockCheckID", StockCheckID);
                lrr.AddNonRefRequestField("StockCheckNo", StockCheckNo);
                lrr.AddNonRefRequestField("BranchID", BranchID);
                lrr.AddNonRefRequestField("WarehouseID", WarehouseID);
                lrr.AddNonRefRequestField("FromDate", FromDate);
                lrr.AddNonRefRequestField("ToDate", ToDate);
                lrr.AddNonRefRequestField("Status", Status);
                lrr.AddNonRefRequestField("StartIndex", StartIndex);
                lrr.AddNonRefRequestField("MaxCount", MaxCount);
                return lrr.Call();
            }

            Hashtable ht = new Hashtable();
            ht["DomainID"] = LeopardFactory.GetDomainID();
            ht["StockCheckID"] = StockCheckID;
            ht["StockCheckNo"] = StockCheckNo;
            ht["BranchID"] = BranchID;
            ht["WarehouseID"] = WarehouseID;
            ht["FromDate"] = FromDate;
            ht["ToDate"] = ToDate;
            ht["Status"] = Status;

            SolroTiaUserContext guc = SolroTiaFactory.GetSolroTiaUserContext();

            // Builds the same filter as QueryStockCheckCount, and any change to one should be made
            // to the other so counts and pages stay consistent.
            string filter = " a.DomainID=@DomainID";
            if (StockCheckID != 0) filter += " and a.StockCheckID=@StockCheckID";
            if (!string.IsNullOrEmpty(StockCheckNo)) filter += " and a.StockCheckNo=@StockCheckNo";
            if (WarehouseID != 0) filter += " and a.WarehouseID=@WarehouseID";
            if (!string.IsNullOrEmpty(FromDate)) filter += " and a.StockCheckDate>=@FromDate";
            if (!string.IsNullOrEmpty(ToDate)) filter += " and a.StockCheckDate<=@ToDate";
            if (Status > 0) filter += " and a.Status=@Status";
            if (BranchID > 0) filter += " and a.BranchID=@BranchID ";
            if (guc != null) filter += SolroTiaFactory.GetBranchCache().GetFilterSql(guc.Branch.BranchID, "h");

            // Left joins add warehouse, operator and branch names without dropping counts whose
            // related row is missing; those names come back null.
            string sql = @"select a.*,b.WarehouseName,c.OperatorName,h.BranchName from IVT_StockCheck a
  left join BSC_Warehouse b on a.DomainID=b.DomainID and a.WarehouseID=b.WarehouseID
  left join LPD_Operator c on a.DomainID=c.DomainID and a.OperatorID=c.OperatorID
  left join BSC_Branch h on a.DomainID=h.DomainID and a.BranchID=h.BranchID
  where " + filter;

            // StartIndex and MaxCount are passed to GetDataTable, which returns one page of the
            // filtered rows.
            return DatabaseFactory.GetCurrent().GetDataTable(sql, ht, StartIndex, MaxCount);
        }

        /// <summary>
        /// 保存库存盘点明细集合。
        /// </summary>
        /// <param name="StockCheck">库存盘点实体对象</param>
        /// <param name="StockCheckItemList">库存盘点明细集合</param>
        public LeopardReturn SaveStockCheckItemList(IVT_StockCheck StockCheck, ArrayList StockCheckItemList)
        {
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                LeopardRemotingRequest lrr = new LeopardRemotingRequest(this);
                lrr.AddNonRefRequestField("StockCheck", StockCheck);
                lrr.AddNonRefRequestField("StockCheckItemList", StockCheckItemList);
                return lrr.Call();
            }

            LeopardReturn rt;
            LeopardReturn lrt = new LeopardReturn();

            // The delete and the re-inserts share one transaction, so the old item rows and the
            // new list are replaced together.
            TransactionWork tw = DatabaseFactory.GetCurrent().GetTransactionWork();
            lrt.SetTransactionWork(tw);
            tw.BeginTransition();

            // All existing items of the count are removed first, so the list passed in replaces
            // the whole set; an empty list leaves the count with no items.
            string strSql = string.Format("delete from IVT_StockCheckItem where DomainID={0:D} and StockCheckID={1:D}",
                LeopardFactory.GetDomainID(), StockCheck.StockCheckID);
            rt = tw.ExecuteNonQuery(strSql);
            if (rt.IsUnSuccess())
            {
                return lrt.ReturnError(rt, "删除盘点单明细失败");
            }

            // Each item takes the header's StockCheckID before insert, so the IDs already on the
            // items do not decide which count they belong to.
            foreach (IVT_StockCheckItem StockCheckItem in StockCheckItemList)
            {
                StockCheckItem.StockCheckID = StockCheck.StockCheckID;
                rt = StockCheckItem.x.Insert(tw);
                if (rt.IsUnSuccess())
                {
                    return lrt.ReturnError(rt, "保存盘点单明细失败");
                }
            }

            return lrt.ReturnSuccess();
        }

        /// <summary>
        /// 查询库存盘点明细。
        /// </summary>
        /// <param name="StockCheckID">库存盘点ID</param>
        public LeopardReturn QueryStockCheckItems(int StockCheckID)
        {
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                LeopardRemotingRequest lrr = new LeopardRemotingRequest(this);
                lrr.AddNonRefRequestField("StockCheckID", StockCheckID);
                return lrr.Call();
            }

            // The header is joined only to show its WarehouseID on each item, and product and spec
            // names are added through left joins; the two IDs are formatted as integers into the
            // text.
            string sql = @"select a.*,b.WarehouseID,c.ProductNo,c.ProductName,c.ProductUnit,d.ProductSpecText from IVT_StockCheckItem a
  left join IVT_StockCheck b on a.DomainID=b.DomainID and a.StockCheckID=b.StockCheckID
  left join BSC_Product c on a.DomainID=c.DomainID and a.ProductID=c.ProductID
  left join BSC_ProductSpec d on a.DomainID=d.DomainID and a.ProductSpecID=d.ProductSpecID
  where a.DomainID={0:D} and a.StockCheckID={1:D}";
            sql = string.Format(sql, LeopardFactory.GetDomainID(), StockCheckID);
            return DatabaseFactory.GetCurrent().GetDataTable(sql);
        }

        /// <summary>
        /// 查询库存盘点盈亏明细。
        /// </summary>
        /// <param name="StockCheckID">库存盘点ID</param>
        public LeopardReturn QueryStockCheckProfitLossItems(int StockCheckID)
        {
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                LeopardRemotingRequest lrr = new LeopardRemotingRequest(this);
                lrr.AddNonRefRequestField("StockCheckID", StockCheckID);
                return lrr.Call();
            }

            // Returns only lines where the counted quantity differs from the stock quantity, and
            // CurrentProfitLossQuantity is counted minus stock: counted 8 against stock 10 gives
            // -2.
            string sql = @"select a.*,(a.CheckQuantity-a.StockQuantity) as CurrentProfitLossQuantity,b.WarehouseID,c.ProductNo,c.ProductName,c.ProductUnit,d.ProductSpecText from IVT_StockCheckItem a
  left join IVT_StockCheck b on a.DomainID=b.DomainID and a.StockCheckID=b.StockCheckID
  left join BSC_Product c on a.DomainID=c.DomainID and a.ProductID=c.ProductID
  left join BSC_ProductSpec d on a.DomainID=d.DomainID and a.ProductSpecID=d.ProductSpecID
  where a.StockQuantity<>a.CheckQuantity and a.DomainID={0:D} and a.StockCheckID={1:D}";
            sql = string.Format(sql, LeopardFactory.GetDomainID(), StockCheckID);
            return DatabaseFactory.GetCurrent().GetDataTable(sql);
        }

        /// <summary>
        /// 开始库存盘点。
        /// </summary>
        /// <param name="StockCheckID">库存盘点ID</param>
        public LeopardReturn StartStockCheck(int StockCheckID)
        {
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                LeopardRemotingRequest lrr = new LeopardRemotingRequest(this);
                lrr.AddNonRefRequestField("StockCheckID", StockCheckID);
                return lrr.Call();
            }

            IVT_StockCheck StockCheck;
            LeopardReturn rt;
            LeopardReturn lrt = new LeopardReturn();

            StockCheck = new IVT_StockCheck();
            StockCheck.StockCheckID = StockCheckID;
            // Starting needs an existing count in the New state; anything else returns an error
            // before any write.
            rt = StockCheck.x.SelectByIdentity();
            if (rt.IsUnSuccess())
            {
                return lrt.ReturnError(rt, string.Format("库存盘点[{0:D}]记录不存在", StockCheckID));
            }
            if (StockCheck.Status != (int)StockCheckStatus.New)
            {
                return lrt.ReturnError(string.Format("库存盘点[{0:D}]记录不是新建状态", StockCheckID));
            }

            // Any stock check row already in the counting state, as found by this filter, blocks a
            // new start, so only one count can be running at a time.
            EntityQueryer EQ = new EntityQueryer(typeof(IVT_StockCheck).Name);
            EQ.AddFilter("Status", (int)StockCheckStatus.StockChecking);
            rt = EQ.Query();
            if (rt.IsUnSuccess())
            {
                return lrt.ReturnError(rt, "查询正在进行的库存盘点记录失败");
            }
            if (EQ.EntityCount > 0)
            {
                return lrt.ReturnError("已经存在正在进行的库存盘点");
            }

            // The count's warehouse must exist and be in the Normal state before it can be moved
            // into counting.
            BSC_Warehouse Warehouse = new BSC_Warehouse();
            Warehouse.WarehouseID = StockCheck.WarehouseID;
            rt = Warehouse.x.SelectByIdentity();
            if (rt.IsUnSuccess())
            {
                return lrt.ReturnError(rt, "仓库记录不存在");
            }
            if (Warehouse.Status != (int)WarehouseStatus.Normal)
            {
                return lrt.ReturnError(string.Format("仓库[{0:S}]不是正常状态", Warehouse.WarehouseName));
            }

            // This method ends its transaction itself, rolling back on each failure and committing
            // at the end, so the count and the warehouse change state together or not at all.
            TransactionWork tw = DatabaseFactory.GetCurrent().GetTransactionWork();
            tw.BeginTransition();

            // The count moves to the counting state first and its warehouse second, and both
            // writes run in the one transaction.
            StockCheck.Status = (int)StockCheckStatus.StockChecking;
            rt = StockCheck.x.UpdateByIdentity(tw);
            if (rt.IsUnSuccess())
            {
                tw.Rollback();
                return lrt.ReturnError(rt, string.Format("更新库存盘点[{0:D}]记录状态失败", StockCheckID));
            }

            // While the warehouse is in the counting state, UpdateStockCheckProfitLossItemList
            // accepts results for it; that method later returns the warehouse to Normal.
            Warehouse.Status = (int)WarehouseStatus.StockChecking;
            rt = Warehouse.x.UpdateByIdentity(tw);
            if (rt.IsUnSuccess())
            {
                tw.Rollback();
                return lrt.ReturnError(rt, string.Format("更新仓库[{0:S}]记录状态失败", Warehouse.WarehouseName));
            }

            // Commit is reached only when both status updates succeeded.
            tw.Commit();
            return lrt.ReturnSuccess();
        }

        /// <summary>
        /// 更新库存盘点点盈亏明细集合。
        /// </summary>
        /// <param name="StockCheck">库存盘点实体对象</param>
        /// <param name="ProfitLossItemList">库存盘点盈亏明细集合</param>
        public LeopardReturn UpdateStockCheckProfitLossItemList(IVT_StockCheck StockCheck, ArrayList ProfitLossItemList)
        {
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                LeopardRemotingRequest lrr = new LeopardRemotingRequest(this);
                lrr.AddNonRefRequestField("StockCheck", StockCheck);
                lrr.AddNonRefRequestField("ProfitLossItemList", ProfitLossItemList);
                return lrr.Call();
            }

            LeopardReturn rt;
            LeopardReturn lrt = new LeopardReturn();

            // Results can be applied only while the count's warehouse is in the counting state set
            // by StartStockCheck; otherwise the call is refused before any write.
            BSC_Warehouse Warehouse = new BSC_Warehouse();
            Warehouse.WarehouseID = StockCheck.WarehouseID;
            rt = Warehouse.x.SelectByIdentity();
            if (rt.IsUnSuccess())
            {
                return lrt.ReturnError(rt, "仓库记录不存在");
            }
            if (Warehouse.Status != (int)WarehouseStatus.StockChecking)
            {
                return lrt.ReturnError(string.Format("仓库[{0:S}]不是库存盘点状态", Warehouse.WarehouseName));
            }

            TransactionWork tw = DatabaseFactory.GetCurrent().GetTransactionWork();
            tw.BeginTransition();

            // Each line is updated and then posts its stock change, and a failure at any line
            // rolls back every earlier line in the same transaction.
            foreach (IVT_StockCheckItem StockCheckItem in ProfitLossItemList)
            {
                // Each line passed in is given status 2 before its stock change is submitted.
                StockCheckItem.Status = 2;
                rt = StockCheckItem.x.UpdateByIdentity(tw);
                if (rt.IsUnSuccess())
                {
                    tw.Rollback();
                    return lrt.ReturnError(rt, "更新盘点单明细状态失败");
                }

                #region 提交库存变动

                // One stock change is built per line for the count's warehouse, recorded with the
                // stock check voucher type and the count number.
                IVT_ProductStockChangeRequest PSCR = new IVT_ProductStockChangeRequest();
                PSCR.ProductSpecID = StockCheckItem.ProductSpecID;
                PSCR.WarehouseID = StockCheck.WarehouseID;
                // The sign of ProfitLossQuantity picks the direction and its absolute value is the
                // quantity: 5 posts an inflow of 5, -3 posts an outflow of 3, and 0 posts an
                // outflow of 0.
                PSCR.ChangeType = StockCheckItem.ProfitLossQuantity > 0 ? (int)EProductStockChangeType.StockIn : (int)EProductStockChangeType.StockOut;
                PSCR.ChangeQuantity = Math.Abs(StockCheckItem.ProfitLossQuantity);
                PSCR.ChangeReason = string.Empty;
                PSCR.AssoVoucherType = (int)VoucherType.StockCheck;
                PSCR.AssoVoucherNo = StockCheck.StockCheckNo;
                PSCR.AssoVoucherID = StockCheckItem.StockCheckID;
                PSCR.OperatorID = StockCheck.OperatorID;
                rt = PSIFFactory.GetInventoryImpl().SubmitProductStockChange(tw, PSCR);
                if (rt.IsUnSuccess())
                {
                    tw.Rollback();
                    return lrt.ReturnError(rt, "提交盈亏库存变动失败");
                }

                #endregion
            }

            // After all lines are posted, the count is marked Finish and the warehouse returns to
            // Normal, which ends the cycle StartStockCheck began.
            StockCheck.Status = (int)EStockCheckStatus.Finish;
            rt = StockCheck.x.UpdateByIdentity(tw);
            if (rt.IsUnSuccess())
            {
                tw.Rollback();
                return lrt.ReturnError(rt, "更新盘点记录状态失败");
            }

            Warehouse.Status = (int)WarehouseStatus.Normal;
            rt = Warehouse.x.UpdateByIdentity(tw);
            if (rt.IsUnSuccess())
            {
                tw.Rollback();
                return lrt.ReturnError(rt, string.Format("更新仓库[{0:S}]记录状态失败", Warehouse.WarehouseName));
            }

            // The commit is reached only when every line, the count status and the warehouse
            // status have all been written.
            tw.Commit();
            return lrt.ReturnSuccess();
        }

        /// <summary>
        /// 查询商品拆装统计记录数。
        /// </summary>
        /// <param name="ProductID">商品ID,0表示不过滤</param>
        /// <param name="ProductCombineID">商品拆装ID,0表示不过滤</param>
        /// <param name="ProductCombineNo">单号,空表示不过滤</param>
        /// <param name="BranchID">店铺ID,0表示不过滤</param>
        /// <param name="WarehouseID">仓库ID,0表示不过滤</param>
        /// <param name="FromDate">开始日期,空表示不过滤</param>
        /// <param name="ToDate">结束日期,空表示不过滤</param>
        /// <param name="Status">状态,0表示不过滤</param>
        public LeopardReturn QueryProductCombineSummary(int ProductCombineID, string ProductCombineNo,
            int BranchID, int WarehouseID, int ProductID, string FromDate, string ToDate, int Status)
        {
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                LeopardRemotingRequest lrr = new LeopardRemotingRequest(this);
                lrr.AddNonRefRequestField("ProductCombineID", ProductCombineID);
                lrr.AddNonRefRequestField("ProductCombineNo", ProductCombineNo);
                lrr.AddNonRefRequestField("BranchID", BranchID);
                lrr.AddNonRefRequestField("WarehouseID", WarehouseID);
                lrr.AddNonRefRequestField("ProductID", ProductID);
                lrr.AddNonRefRequestField("FromDate", FromDate);
                lrr.AddNonRefRequestField("ToDate", ToDate);
                lrr.AddNonRefRequestField("Status", Status);
                return lrr.Call();
            }

            Hashtable ht = new Hashtable();
            ht["DomainID"] = LeopardFactory.GetDomainID();
            ht["ProductCombineID"] = ProductCombineID;
            ht["ProductCombineNo"] = ProductCombineNo;
            ht["BranchID"] = BranchID;
            ht["WarehouseID"] = WarehouseID;
            ht["ProductID"] = ProductID;
            ht["FromDate"] = FromDate;
            ht["ToDate"] = ToDate;
            ht["Status"] = Status;

            SolroTiaUserContext guc = SolroTiaFactory.GetSolroTiaUserContext();

            // Same optional filter pattern as the stock count queries, with ProductID and the
            // combine date added; ProductCombineID filters only when above 0.
            string filter = " a.DomainID=@DomainID ";
            if (ProductCombineID > 0) filter += " and a.ProductCombineID=@ProductCombineID";
            if (!string.IsNullOrEmpty(ProductCombineNo)) filter += " and a.ProductCombineNo=@ProductCombineNo";
            if (WarehouseID != 0) filter += " and a.WarehouseID=@WarehouseID";
            if (ProductID != 0) filter += " and a.ProductID=@ProductID";
            if (!string.IsNullOrEmpty(FromDate)) filter += " and a.ProductCombineDate>=@FromDate";
            if (!string.IsNullOrEmpty(ToDate)) filter += " and a.ProductCombineDate<=@ToDate";
            if (Status > 0) filter += " and a.Status=@Status";
            if (BranchID > 0) filter += " and a.BranchID=@BranchID ";
            if (guc != null) filter += SolroTiaFactory.GetBranchCache().GetFilterSql(guc.Branch.BranchID, "h");

            // The count is named TotalCount and read through ExecuteMultiScalar, so the caller
            // gets that value by its column name.
            string sql = @"select count(*) as TotalCount from IVT_ProductCombine a
  left join BSC_Branch h on a.DomainID=h.DomainID and a.BranchID=h.BranchID
  where " + filter;

            return DatabaseFactory.GetCurrent().ExecuteMultiScalar(sql, ht);
        }
    }
}
