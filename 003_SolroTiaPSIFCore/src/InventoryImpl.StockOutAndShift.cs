/*
 * Handles other-stock-out and stock-shift bills in the inventory service: submit, save and audit
 * for both, finish and cancel for stock-outs, and count, list and item queries for shifts. Each
 * public method except FinishStockOut first checks remoting connect mode and, when it is set,
 * forwards its arguments as a remote request and returns that result instead of touching the
 * database. Submit reads EnableBillAuditMode: with it on, the bill is saved at status 3 to wait
 * for Audit; with it off, it is finished at once at status 6. Save, and Finish when inserting,
 * first delete a matching status-1 bill with its items. Finish then posts one stock change per
 * item, and Cancel reverses those changes.
 */
namespace SolroTia.PSIF.Core {
    using System;
    using System.Collections;
    using Leopard.Cache;
    using Leopard.Data;
    using Leopard.Remoting;
    using SolroTia.Core;

    public partial class InventoryImpl : LeopardRemotingService {
        //其他出库的操作
        public LeopardReturn SubmitStockOut(IVT_StockOut StockOut, ArrayList StockOutItemList) {
            // In remoting connect mode the call is packed with its arguments and run remotely, so
            // the database code below runs only where that mode is off.
            if (LeopardConfigs.IsRemotingConnectMode) {
                LeopardRemotingRequest _Request = new LeopardRemotingRequest(this);
                _Request.AddNonRefRequestField("StockOut", StockOut);
                _Request.AddNonRefRequestField("StockOutItemList", StockOutItemList);
                return _Request.Call();
            }

            LeopardReturn _Return = new LeopardReturn();

            // EnableBillAuditMode picks the path. When it is true, the bill is only stored and
            // waits for AuditStockOut. When it is false, stock is deducted now. The Status set
            // here is the one written, because both callees insert the StockOut object as given.
            bool _EnableAudit = LeopardFactory.GetParameterCache().GetParameterBooleanValue("System", "EnableBillAuditMode");
            if (_EnableAudit) {
                StockOut.Status = 3; // 待审核
                return this.SaveStockOut(StockOut, StockOutItemList);
            } else {
                StockOut.Status = 6; // 已完成
                // InsertFlag true makes FinishStockOut insert the header and items itself rather
                // than update an existing header.
                return this.FinishStockOut(true, StockOut, StockOutItemList);
            }
        }

        /// <summary>
        /// Stores a bill and its items without changing stock. A row with the same StockOutNo and
        /// status 1 is deleted with its items first, so resaving a staged bill under its number
        /// replaces it instead of adding a second copy. Bills with that number in any other status
        /// are left alone.
        /// </summary>
        public LeopardReturn SaveStockOut(IVT_StockOut StockOut, ArrayList StockOutItemList) {
            if (LeopardConfigs.IsRemotingConnectMode) {
                LeopardRemotingRequest _Request = new LeopardRemotingRequest(this);
                _Request.AddNonRefRequestField("StockOut", StockOut);
                _Request.AddNonRefRequestField("StockOutItemList", StockOutItemList);
                return _Request.Call();
            }

            LeopardReturn _Return = new LeopardReturn();
            // A missing user context aborts before a transaction is opened. The context also
            // supplies the default branch further down.
            SolroTiaUserContext _UserContext = SolroTia.Core.SolroTiaFactory.GetSolroTiaUserContext();
            if (_UserContext == null) {
                return _Return.ReturnError("用户上下文不存在");
            }

            // The work is handed to _Return through SetTransactionWork, and this method never
            // calls Commit or Rollback itself. Ending the transaction is therefore left to the
            // returned object on every exit path below.
            TransactionWork work = DatabaseFactory.GetCurrent().GetTransactionWork();
            _Return.SetTransactionWork(work);
            work.BeginTransition();

            // The number is inlined into the SQL with each single quote doubled, so a number A'B
            // is matched as 'A''B'. A null number is matched as the empty string. Only status 1
            // rows are looked up here.
            string _SqlRtn = string.Format(@"select StockOutID from IVT_StockOut where DomainID={0:D} and StockOutNo='{1:S}' and Status={2:D}",
                                           LeopardFactory.GetDomainID(), (StockOut.StockOutNo ?? string.Empty).Replace("'", "''"), 1);

            LeopardReturn _Rtn = work.ExecuteScalar(_SqlRtn);
            if (_Rtn.IsUnSuccess()) {
                return _Return.ReturnError(_Rtn, "查询保存状态其他出库单失败");
            }

            // Only a positive ID leads to deletion. Any other value is taken to mean there is no
            // staged bill to replace.
            int _StockOutID = _Rtn.GetIntValue();
            if (_StockOutID > 0) {
                // Both the header and its items of the found bill are deleted, so none of the
                // replaced bill's items stay under the old ID.
                _SqlRtn = string.Format(@"delete from IVT_StockOut where DomainID={0:D} and StockOutID={1:D}", LeopardFactory.GetDomainID(), _StockOutID);
                _Rtn = work.ExecuteNonQuery(_SqlRtn);
                if (_Rtn.IsUnSuccess()) {
                    return _Return.ReturnError(_Rtn, "删除暂存其他出库单失败");
                }

                _SqlRtn = string.Format(@"delete from IVT_StockOutItem where DomainID={0:D} and StockOutID={1:D}", LeopardFactory.GetDomainID(), _StockOutID);
                _Rtn = work.ExecuteNonQuery(_SqlRtn);
                if (_Rtn.IsUnSuccess()) {
                    return _Return.ReturnError(_Rtn, "删除暂存其他出库明细失败");
                }
            }

            // A BranchID of 0 counts as unset and is filled from the current user's branch before
            // insert.
            if (StockOut.BranchID == 0) StockOut.BranchID = _UserContext.Branch.BranchID;

            // The items read StockOut.StockOutID after this insert, so the header has to be
            // written before them for the items to link to the new row.
            _Rtn = StockOut.x.Insert(work);
            if (_Rtn.IsUnSuccess()) {
                return _Return.ReturnError(_Rtn, "插入其他出库记录失败");
            }

            // A failing item stops the loop and returns at once. Items before it were already
            // inserted in the still-open transaction.
            foreach (IVT_StockOutItem _Item in StockOutItemList) {
                _Item.StockOutID = StockOut.StockOutID;
                _Rtn = _Item.x.Insert(work);
                if (_Rtn.IsUnSuccess()) {
                    return _Return.ReturnError(_Rtn, "插入其他出库明细记录失败");
                }
            }

            return _Return.ReturnSuccess();
        }

        /// <summary>
        /// Approves or rejects a bill that must be at status 3. Any other stored status is refused
        /// with an error and nothing is written.
        /// </summary>
        public LeopardReturn AuditStockOut(int StockOutID, int AuditorID, bool AuditResult) {
            if (LeopardConfigs.IsRemotingConnectMode) {
                LeopardRemotingRequest _Request = new LeopardRemotingRequest(this);
                _Request.AddNonRefRequestField("StockOutID", StockOutID);
                _Request.AddNonRefRequestField("AuditorID", AuditorID);
                _Request.AddNonRefRequestField("AuditResult", AuditResult);
                return _Request.Call();
            }

            LeopardReturn _Return = new LeopardReturn();

            // The header is loaded by its ID alone, outside any transaction.
            IVT_StockOut _StockOut = new IVT_StockOut();
            _StockOut.StockOutID = StockOutID;
            LeopardReturn _Rtn = _StockOut.x.SelectByIdentity();
            if (_Rtn.IsUnSuccess()) {
                return _Return.ReturnError(_Rtn, "查询其他出库失败");
            }

            if (_StockOut.Status != 3) {
                return _Return.ReturnError("其他出库单不是待审核状态");
            }

            // Auditor and audit time are set before the branch, so both the approve write and the
            // reject write carry them.
            _StockOut.AuditorID = AuditorID;
            _StockOut.AuditTime = DateTime.Now;

            // Approval sets status 6 and passes the stored items to FinishStockOut with InsertFlag
            // false. That updates the header in place and then posts a stock change for every
            // item, all in one transaction.
            if (AuditResult) {
                _StockOut.Status = 6;

                // Items are loaded from the database rather than taken from a caller, so approval
                // finishes exactly the items that were saved.
                EntityQueryer _Queryer = new EntityQueryer("IVT_StockOutItem");
                _Queryer.AddFilter("StockOutID", StockOutID);
                _Rtn = _Queryer.Query();
                if (_Rtn.IsUnSuccess()) {
                    return _Return.ReturnError(_Rtn, "查询其他出库明细失败");
                }

                _Rtn = this.FinishStockOut(false, _StockOut, _Queryer.EntityList);
                if (_Rtn.IsUnSuccess()) {
                    return _Return.ReturnError(_Rtn, "提交其他出库单失败");
                }
            } else {
                // Rejection returns the bill to status 1 and touches no stock. SaveStockOut can
                // then replace it under the same number.
                _StockOut.Status = 1;
                _Rtn = _StockOut.x.UpdateByIdentity();
                if (_Rtn.IsUnSuccess()) {
                    return _Rtn.ReturnError(_Rtn, "更新其他出库状态失败");
                }
            }

            return _Return.ReturnSuccess();
        }

        /// <summary>
        /// Writes a finished bill and deducts its stock in one transaction. It has no remoting
        /// guard of its own. With InsertFlag true, the bill is inserted after removing a status-1
        /// bill that matches either its ID or its number. With InsertFlag false, the existing
        /// header is updated by identity. In both cases every item then yields one stock change
        /// request.
        /// </summary>
        public LeopardReturn FinishStockOut(bool InsertFlag, IVT_StockOut StockOut, ArrayList StockOutItemList) {
            LeopardReturn _Return = new LeopardReturn();
            SolroTiaUserContext _UserContext = SolroTia.Core.SolroTiaFactory.GetSolroTiaUserContext();
            if (_UserContext == null) {
                return _Return.ReturnError("用户上下文不存在");
            }

            TransactionWork work = DatabaseFactory.GetCurrent().GetTransactionWork();
            _Return.SetTransactionWork(work);
            work.BeginTransition();

            string _SqlRtn;
            LeopardReturn _Rtn;
            if (InsertFlag) {
                // Unlike SaveStockOut, this lookup matches on StockOutID or StockOutNo and wraps
                // the column in SqlKeyword.IsNull with default 0. For example, an object with
                // StockOutID 0 and number X still finds a staged row numbered X. Quotes in the
                // number are doubled as before.
                _SqlRtn = string.Format(@"select {0:S}(StockOutID,0) from IVT_StockOut where DomainID={1:D} and (StockOutID={2:D} or StockOutNo='{3:S}') and Status={4:D}",
                                       SqlKeyword.IsNull, LeopardFactory.GetDomainID(), StockOut.StockOutID, (StockOut.StockOutNo ?? string.Empty).Replace("'", "''"), 1);
                _Rtn = work.ExecuteScalar(_SqlRtn);
                if (_Rtn.IsUnSuccess()) {
                    return _Return.ReturnError(_Rtn, "查询暂存状态的销售单记录失败");
                }

                int _StockOutID = _Rtn.GetIntValue();
                // As in SaveStockOut, the header and the items of the found bill are both deleted
                // before the new rows are inserted.
                if (_StockOutID > 0) {
                    _SqlRtn = string.Format(@"delete from IVT_StockOut where DomainID={0:D} and StockOutID={1:D}", LeopardFactory.GetDomainID(), _StockOutID);
                    _Rtn = work.ExecuteNonQuery(_SqlRtn);
                    if (_Rtn.IsUnSuccess()) {
                        return _Return.ReturnError(_Rtn, "删除暂存销售出库单失败");
                    }

                    _SqlRtn = string.Format(@"delete from IVT_StockOutItem where DomainID={0:D} and StockOutID={1:D}", LeopardFactory.GetDomainID(), _StockOutID);
                    _Rtn = work.ExecuteNonQuery(_SqlRtn);
                    if (_Rtn.IsUnSuccess()) {
                        return _Return.ReturnError(_Rtn, "删除暂存销售出库单明细失败");
                    }
                }

                // The insert path repeats SaveStockOut: branch default, header first, then items
                // that take the new header ID.
                if (StockOut.BranchID == 0) StockOut.BranchID = _UserContext.Branch.BranchID;
                _Rtn = StockOut.x.Insert(work);
                if (_Rtn.IsUnSuccess()) {
                    return _Return.ReturnError(_Rtn, "插入其他出库单记录失败");
                }

                foreach (IVT_StockOutItem _Item in StockOutItemList) {
                    _Item.StockOutID = StockOut.StockOutID;
                    _Rtn = _Item.x.Insert(work);
                    if (_Rtn.IsUnSuccess()) {
                        return _Return.ReturnError(_Rtn, "插入其他出库记录失败");
                    }
                }
            } else {
                // The update uses work, so the status change shares one transaction with the stock
                // changes that follow.
                _Rtn = StockOut.x.UpdateByIdentity(work);
                if (_Rtn.IsUnSuccess()) {
                    return _Return.ReturnError(_Rtn, "更新其他出库单失败");
                }
            }

            //处理商品库存变动
            foreach (IVT_StockOutItem _Item in StockOutItemList) {
                // Each item becomes one request against the bill's single warehouse, using the
                // item's price and quantity. The voucher link is type OtherStockOut, the bill
                // number and the item's own StockOutItemID. CancelStockOut later passes that same
                // triple to CancelProductStockChange.
                IVT_ProductStockChangeRequest _ChangeRequest = new IVT_ProductStockChangeRequest();
                _ChangeRequest.ProductSpecID = _Item.ProductSpecID;
                _ChangeRequest.WarehouseID = StockOut.WarehouseID;
                _ChangeRequest.ChangeType = (int)EProductStockChangeType.StockOut;
                _ChangeRequest.ChangePrice = _Item.Price;
                _ChangeRequest.ChangeQuantity = _Item.Quantity;
                _ChangeRequest.ChangeReason = string.Empty;
                _ChangeRequest.AssoVoucherType = (int)EVoucherType.OtherStockOut;
                _ChangeRequest.AssoVoucherNo = StockOut.StockOutNo;
                _ChangeRequest.AssoVoucherID = _Item.StockOutItemID;
                _ChangeRequest.OperatorID = StockOut.OperatorID;

                // The change is made through PSIFFactory and passed work, so it joins this
                // transaction. The first failure returns, and the remaining items are not posted.
                _Rtn = PSIFFactory.GetInventoryImpl().SubmitProductStockChange(work, _ChangeRequest);
                if (_Rtn.IsUnSuccess()) {
                    return _Return.ReturnError(_Rtn, "提交商品库存变动失败");
                }
            }

            return _Return.ReturnSuccess();
        }

        /// <summary>
        /// Reverses a bill's stock changes and marks the bill and every item with status 2, all in
        /// one transaction.
        /// </summary>
        public LeopardReturn CancelStockOut(int StockOutID) {
            if (LeopardConfigs.IsRemotingConnectMode) {
                LeopardRemotingRequest _Request = new LeopardRemotingRequest(this);
                _Request.AddNonRefRequestField("StockOutID", StockOutID);
                return _Request.Call();
            }

            LeopardReturn _Return = new LeopardReturn();
            // Unlike the other writing methods here, this one commits or rolls back the work
            // itself rather than handing it to _Return.
            TransactionWork _Work = DatabaseFactory.GetCurrent().GetTransactionWork();

            IVT_StockOut _StockOut = new IVT_StockOut();
            _StockOut.StockOutID = StockOutID;
            // The header and the items are both read before the transaction begins. A bill with no
            // items is refused, so no transaction is started for it.
            LeopardReturn _Rtn = _StockOut.x.SelectByIdentity();
            if (_Rtn.IsUnSuccess()) {
                return _Return.ReturnError(_Rtn, "查询其他出库失败");
            }

            EntityQueryer _Queryer = new EntityQueryer("IVT_StockOutItem");
            _Queryer.AddFilter("StockOutID", StockOutID);
            _Rtn = _Queryer.Query();
            if (_Rtn.IsUnSuccess()) {
                return _Return.ReturnError(_Rtn, "查询其他出库明细失败");
            }

            if (_Queryer.EntityCount == 0) {
                return _Return.ReturnError("查询其他出库明细无记录");
            }

            // The transaction starts only after both reads succeed, so the early returns above
            // need no rollback.
            _Work.BeginTransition();

            foreach (IVT_StockOutItem _Item in _Queryer.EntityList) {
                // The stock change is located by voucher type, bill number and item ID, the same
                // values FinishStockOut recorded.
                _Rtn = PSIFFactory.GetInventoryImpl().CancelProductStockChange(_Work, (int)EVoucherType.OtherStockOut, _StockOut.StockOutNo, _Item.StockOutItemID);
                if (_Rtn.IsUnSuccess()) {
                    _Work.Rollback();
                    return _Return.ReturnError(_Rtn, "撤销商品库存变动失败");
                }

                // An item is marked only after its stock change is reversed. Any failure rolls
                // back every reversal and update made so far in the loop.
                _Item.Status = 2;
                _Rtn = _Item.x.UpdateByIdentity(_Work);
                if (_Rtn.IsUnSuccess()) {
                    _Work.Rollback();
                    return _Return.ReturnError(_Rtn, "更新其他出库项状态失败");
                }
            }

            // The header is marked last, so it reaches status 2 only when every item was reversed
            // and updated.
            _StockOut.Status = 2;
            _Rtn = _StockOut.x.UpdateByIdentity(_Work);
            if (_Rtn.IsUnSuccess()) {
                _Work.Rollback();
                return _Return.ReturnError(_Rtn, "更新其他出库状态失败");
            }

            _Work.Commit();
            return _Return.ReturnSuccess();
        }

        //商品移库的操作
        public LeopardReturn QueryStockShiftSummary(int StockShiftID, string StockShiftNo, int BranchID, int WarehouseInID, int WarehouseOutID, string FromDate, string ToDate, int Status) {
            if (LeopardConfigs.IsRemotingConnectMode) {
                LeopardRemotingRequest _Request = new LeopardRemotingRequest(this);
                _Request.AddNonRefRequestField("StockShiftID", StockShiftID);
                _Request.AddNonRefRequestField("StockShiftNo", StockShiftNo);
                _Request.AddNonRefRequestField("BranchID", BranchID);
                _Request.AddNonRefRequestField("WarehouseInID", WarehouseInID);
                _Request.AddNonRefRequestField("WarehouseOutID", WarehouseOutID);
                _Request.AddNonRefRequestField("FromDate", FromDate);
                _Request.AddNonRefRequestField("ToDate", ToDate);
                _Request.AddNonRefRequestField("Status", Status);
                return _Request.Call();
            }

            // Every filter value is bound as a named parameter, but only filters that are set are
            // added to the WHERE clause. Shift ID, Status and BranchID must be above 0, warehouse
            // IDs nonzero, and number and dates non-empty. For example, number S1 with everything
            // else 0 or empty filters on DomainID and StockShiftNo only.
            Hashtable _Params = new Hashtable();
            _Params["DomainID"] = LeopardFactory.GetDomainID();
            _Params["StockShiftID"] = StockShiftID;
            _Params["StockShiftNo"] = StockShiftNo;
            _Params["BranchID"] = BranchID;
            _Params["WarehouseInID"] = WarehouseInID;
            _Params["WarehouseOutID"] = WarehouseOutID;
            _Params["FromDate"] = FromDate;
            _Params["ToDate"] = ToDate;
            _Params["Status"] = Status;

            string _SqlCount;
            string _CondWhere = " a.DomainID=@DomainID ";

            SolroTiaUserContext _UserContext = SolroTia.Core.SolroTiaFactory.GetSolroTiaUserContext();

            if (StockShiftID > 0) _CondWhere += " and a.StockShiftID=@StockShiftID";
            if (string.IsNullOrEmpty(StockShiftNo) == false) _CondWhere += " and a.StockShiftNo=@StockShiftNo";
            if (WarehouseInID != 0) _CondWhere += " and a.WarehouseInID=@WarehouseInID";
            if (WarehouseOutID != 0) _CondWhere += " and a.WarehouseOutID=@WarehouseOutID";
            // Dates are compared inclusively at both ends, so an equal FromDate and ToDate select
            // that single day.
            if (string.IsNullOrEmpty(FromDate) == false) _CondWhere += " and a.StockShiftDate>=@FromDate";
            if (string.IsNullOrEmpty(ToDate) == false) _CondWhere += " and a.StockShiftDate<=@ToDate";
            if (Status > 0) _CondWhere += " and a.Status=@Status";
            if (BranchID > 0) _CondWhere += " and a.BranchID=@BranchID ";
            // With a user context, the branch cache appends a filter built for alias h, the
            // left-joined BSC_Branch row. With no context, no branch filter is added.
            if (_UserContext != null) _CondWhere += SolroTia.Core.SolroTiaFactory.GetBranchCache().GetFilterSql(_UserContext.Branch.BranchID, "h");

            _SqlCount = @"select count(*) as TotalCount from IVT_StockShift a left join BSC_Branch h on a.DomainID=h.DomainID and a.BranchID=h.BranchID " +
                                    " where " + _CondWhere;

            // The count comes back through ExecuteMultiScalar under the alias TotalCount.
            return DatabaseFactory.GetCurrent().ExecuteMultiScalar(_SqlCount, _Params);
        }

        public LeopardReturn QueryStockShiftList(int StockShiftID, string StockShiftNo, int BranchID, int WarehouseInID, int WarehouseOutID, string FromDate, string ToDate, int Status,
                                                     int StartIndex, int MaxCount) {
            if (LeopardConfigs.IsRemotingConnectMode) {
                LeopardRemotingRequest _Request = new LeopardRemotingRequest(this);
                _Request.AddNonRefRequestField("StockShiftID", StockShiftID);
                _Request.AddNonRefRequestField("StockShiftNo", StockShiftNo);
                _Request.AddNonRefRequestField("BranchID", BranchID);
                _Request.AddNonRefRequestField("WarehouseInID", WarehouseInID);
                _Request.AddNonRefRequestField("WarehouseOutID", WarehouseOutID);
                _Request.AddNonRefRequestField("FromDate", FromDate);
                _Request.AddNonRefRequestField("ToDate", ToDate);
                _Request.AddNonRefRequestField("Status", Status);
                _Request.AddNonRefRequestField("StartIndex", StartIndex);
                _Request.AddNonRefRequestField("MaxCount", MaxCount);
                return _Request.Call();
            }
            // The filters are built the same way as in QueryStockShiftSummary, so the same
            // arguments give a page that agrees with that count.
            Hashtable _Params = new Hashtable();
            _Params["DomainID"] = LeopardFactory.GetDomainID();
            _Params["StockShiftID"] = StockShiftID;
            _Params["StockShiftNo"] = StockShiftNo;
            _Params["BranchID"] = BranchID;
            _Params["WarehouseInID"] = WarehouseInID;
            _Params["WarehouseOutID"] = WarehouseOutID;
            _Params["FromDate"] = FromDate;
            _Params["ToDate"] = ToDate;
            _Params["Status"] = Status;

            string _SqlList;
            string _CondWhere = " a.DomainID=@DomainID";

            if (StockShiftID > 0) _CondWhere += " and a.StockShiftID=@StockShiftID";
            if (string.IsNullOrEmpty(StockShiftNo) == false) _CondWhere += " and a.StockShiftNo=@StockShiftNo";
            if (WarehouseInID != 0) _CondWhere += " and a.WarehouseInID=@WarehouseInID";
            if (WarehouseOutID != 0) _CondWhere += " and a.WarehouseOutID=@WarehouseOutID";
            if (string.IsNullOrEmpty(FromDate) == false) _CondWhere += " and a.StockShiftDate>=@FromDate";
            if (string.IsNullOrEmpty(ToDate) == false) _CondWhere += " and a.StockShiftDate<=@ToDate";
            if (Status > 0) _CondWhere += " and a.Status=@Status";
            if (BranchID > 0) _CondWhere += " and a.BranchID=@BranchID ";

            SolroTiaUserContext _UserContext = SolroTia.Core.SolroTiaFactory.GetSolroTiaUserContext();
            if (_UserContext != null) _CondWhere += SolroTia.Core.SolroTiaFactory.GetBranchCache().GetFilterSql(_UserContext.Branch.BranchID, "h");
            // BSC_Warehouse is joined twice, as b for the in side and c for the out side, so each
            // name gets its own column. Every join is a left join, so a shift still appears when a
            // warehouse, operator or branch row is missing.
            _SqlList = @"select a.*,b.WarehouseName as WarehouseInName,c.WarehouseName as WarehouseOutName,d.OperatorName,h.BranchName
                               from IVT_StockShift a left join BSC_Warehouse b on a.DomainID=b.DomainID and a.WarehouseInID=b.WarehouseID
					           left join BSC_Warehouse c on a.DomainID=c.DomainID and a.WarehouseOutID=c.WarehouseID
					           left join LPD_Operator d on a.DomainID=d.DomainID and a.OperatorID=d.OperatorID
					           left join BSC_Branch h on a.DomainID=h.DomainID and a.BranchID=h.BranchID
							   where " + _CondWhere;
            // StartIndex and MaxCount are passed to GetDataTable to select the page.
            return DatabaseFactory.GetCurrent().GetDataTable(_SqlList, _Params, StartIndex, MaxCount);
        }

        public LeopardReturn QueryStockShiftItemList(int StockShiftID) {
            if (LeopardConfigs.IsRemotingConnectMode) {
                LeopardRemotingRequest _Request = new LeopardRemotingRequest(this);
                _Request.AddNonRefRequestField("StockShiftID", StockShiftID);
                return _Request.Call();
            } else {
                // Items come with product number, name, unit, prices and spec text through left
                // joins. An item without a matching product or spec still appears, with those
                // columns null. The two IDs are formatted into the SQL as integers.
                string _Sql = @"select a.*,b.ProductNo,b.ProductName,b.ProductUnit,b.SalesPrice,b.PurchasePrice,c.ProductSpecText
                                from IVT_StockShiftItem a left join BSC_Product b on a.DomainID=b.DomainID and a.ProductID=b.ProductID
                                 left join BSC_ProductSpec c on a.DomainID=c.DomainID and a.ProductSpecID=c.ProductSpecID 
                                 where a.DomainID={0:D} and a.StockShiftID={1:D}";
                _Sql = string.Format(_Sql, LeopardFactory.GetDomainID(), StockShiftID);
                return DatabaseFactory.GetCurrent().GetDataTable(_Sql);
            }
        }

        /// <summary>
        /// Same routing as SubmitStockOut. EnableBillAuditMode chooses between saving at status 3
        /// and finishing at status 6 through FinishStockShift with InsertFlag true.
        /// </summary>
        public LeopardReturn SubmitStockShift(IVT_StockShift StockShift, ArrayList StockShiftItemList) {
            if (LeopardConfigs.IsRemotingConnectMode) {
                LeopardRemotingRequest _Request = new LeopardRemotingRequest(this);
                _Request.AddNonRefRequestField("StockShift", StockShift);
                _Request.AddNonRefRequestField("StockShiftItemList", StockShiftItemList);
                return _Request.Call();
            }

            LeopardReturn _Return = new LeopardReturn();

            bool _EnableAudit = LeopardFactory.GetParameterCache().GetParameterBooleanValue("System", "EnableBillAuditMode");
            if (_EnableAudit) {
                StockShift.Status = 3; // 待审核
                return this.SaveStockShift(StockShift, StockShiftItemList);
            } else {
                StockShift.Status = 6; // 已完成
                return this.FinishStockShift(true, StockShift, StockShiftItemList);
            }
        }

        /// <summary>
        /// Mirrors SaveStockOut for IVT_StockShift and IVT_StockShiftItem. It removes a status-1
        /// shift with the same number together with its items, then inserts the header and items in
        /// one transaction whose end is left to _Return.
        /// </summary>
        public LeopardReturn SaveStockShift(IVT_StockShift StockShift, ArrayList StockShiftItemList) {
            if (LeopardConfigs.IsRemotingConnectMode) {
                LeopardRemotingRequest _Request = new LeopardRemotingRequest(this);
                _Request.AddNonRefRequestField("StockShift", StockShift);
                _Request.AddNonRefRequestField("StockShiftItemList", StockShiftItemList);
                return _Request.Call();
            }

            LeopardReturn _Return = new LeopardReturn();
            SolroTiaUserContext _UserContext = SolroTia.Core.SolroTiaFactory.GetSolroTiaUserContext();
            if (_UserContext == null) {
                return _Return.ReturnError("用户上下文不存在");
            }

            TransactionWork work = DatabaseFactory.GetCurrent().GetTransactionWork();
            _Return.SetTransactionWork(work);
            work.BeginTransition();

            // Quotes in StockShiftNo are doubled before being inlined, and a null number is
            // matched as empty.
            string _SqlRtn = string.Format(@"select StockShiftID from IVT_StockShift where DomainID={0:D} and StockShiftNo='{1:S}' and Status={2:D}",
                                           LeopardFactory.GetDomainID(), (StockShift.StockShiftNo ?? string.Empty).Replace("'", "''"), 1);

            LeopardReturn _Rtn = work.ExecuteScalar(_SqlRtn);
            if (_Rtn.IsUnSuccess()) {
                return _Return.ReturnError(_Rtn, "查询保存状态商品移库单失败");
            }

            int _StockShiftID = _Rtn.GetIntValue();
            if (_StockShiftID > 0) {
                _SqlRtn = string.Format(@"delete from IVT_StockShift where DomainID={0:D} and StockShiftID={1:D}", LeopardFactory.GetDomainID(), _StockShiftID);
                _Rtn = work.ExecuteNonQuery(_SqlRtn);
                if (_Rtn.IsUnSuccess()) {
                    return _Return.ReturnError(_Rtn, "删除暂存商品移库单失败");
                }

                _SqlRtn = string.Format(@"delete from IVT_StockShiftItem where DomainID={0:D} and StockShiftID={1:D}", LeopardFactory.GetDomainID(), _StockShiftID);
                _Rtn = work.ExecuteNonQuery(_SqlRtn);
                if (_Rtn.IsUnSuccess()) {
                    return _Return.ReturnError(_Rtn, "删除暂存商品移库明细失败");
                }
            }

            // A BranchID of 0 is filled from the user's branch, as for stock-outs.
            if (StockShift.BranchID == 0) StockShift.BranchID = _UserContext.Branch.BranchID;

            _Rtn = StockShift.x.Insert(work);
            if (_Rtn.IsUnSuccess()) {
                return _Return.ReturnError(_Rtn, "插入商品移库记录失败");
            }

            // Items take the header's StockShiftID after its insert, so the header must be written
            // first.
            foreach (IVT_StockShiftItem _Item in StockShiftItemList) {
                _Item.StockShiftID = StockShift.StockShiftID;
                _Rtn = _Item.x.Insert(work);
                if (_Rtn.IsUnSuccess()) {
                    return _Return.ReturnError(_Rtn, "插入商品移库明细记录失败");
                }
            }

            return _Return.ReturnSuccess();
        }

        /// <summary>
        /// Mirrors AuditStockOut. Only status 3 may be audited. Approval passes the stored items to
        /// FinishStockShift with InsertFlag false, and rejection writes status 1 back.
        /// </summary>
        public LeopardReturn AuditStockShift(int StockShiftID, int AuditorID, bool AuditResult) {
            if (LeopardConfigs.IsRemotingConnectMode) {
                LeopardRemotingRequest _Request = new LeopardRemotingRequest(this);
                _Request.AddNonRefRequestField("StockShiftID", StockShiftID);
                _Request.AddNonRefRequestField("AuditorID", AuditorID);
                _Request.AddNonRefRequestField("AuditResult", AuditResult);
                return _Request.Call();
            }

            LeopardReturn _Return = new LeopardReturn();

            IVT_StockShift _StockShift = new IVT_StockShift();
            _StockShift.StockShiftID = StockShiftID;
            LeopardReturn _Rtn = _StockShift.x.SelectByIdentity();
            if (_Rtn.IsUnSuccess()) {
                return _Return.ReturnError(_Rtn, "查询商品移库失败");
            }

            if (_StockShift.Status != 3) {
                return _Return.ReturnError("商品移库单不是待审核状态");
            }

            _StockShift.AuditorID = AuditorID;
            _StockShift.AuditTime = DateTime.Now;

            if (AuditResult) {
                _StockShift.Status = 6;

                // Items are read from the database by StockShiftID, so approval finishes the lines
                // that were saved.
                EntityQueryer _Queryer = new EntityQueryer("IVT_StockShiftItem");
                _Queryer.AddFilter("StockShiftID", StockShiftID);
                _Rtn = _Queryer.Query();
                if (_Rtn.IsUnSuccess()) {
                    return _Return.ReturnError(_Rtn, "查询商品移库明细失败");
                }

                _Rtn = this.FinishStockShift(false, _StockShift, _Queryer.EntityList);
                if (_Rtn.IsUnSuccess()) {
                    return _Return.ReturnError(_Rtn, "提交商品移库单失败");
                }
            } else {
                // Rejection changes no stock. The shift returns to status 1, where SaveStockShift
                // can replace it by number.
                _StockShift.Status = 1;
                _Rtn = _StockShift.x.UpdateByIdentity();
                if (_Rtn.IsUnSuccess()) {
                    return _Rtn.ReturnError(_Rtn, "更新商品移库状态失败");
                }
            }

            return _Return.ReturnSuccess();
        }

    }
}
