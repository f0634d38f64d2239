/*
 * Queries and maintains "other stock-in" vouchers (a header row in IVT_StockIn and line rows in
 * IVT_StockInItem), and queries "other stock-out" vouchers. Every public method except
 * FinishStockIn first checks LeopardConfigs.IsRemotingConnectMode. When it is set, the method
 * forwards its arguments by name through a LeopardRemotingRequest and does not touch the database.
 * Locally, the query methods build a WHERE clause from whichever filters are set, plus a branch
 * filter taken from the current user context, and the maintenance methods group their writes in
 * one TransactionWork. A stock-in voucher goes either SubmitStockIn → SaveStockIn (status 3) →
 * AuditStockIn → FinishStockIn, or straight from SubmitStockIn to FinishStockIn when audit mode is
 * off. FinishStockIn posts one stock change per line, and CancelStockIn later reverses each change
 * by the same voucher number and line ID.
 */
using System;
using System.Collections;
using Leopard.Remoting;
using Leopard.Data;
using Leopard.Cache;
using SolroTia.Core;

namespace SolroTia.PSIF.Core
{
    /// <summary>
    /// 简易进销存管理系统库存管理服务组件
    /// </summary>
    public partial class InventoryImpl : LeopardRemotingService
    {
        public InventoryImpl()
        {
        }

        #region 其他入库查询

        /// <summary>
        /// 汇总查询其他入库
        /// </summary>
        public LeopardReturn QueryStockInSummary(int StockInID, string StockInNo, int WarehouseID, int BranchID, int BuyerID, string FromDate, string ToDate, int Status)
        {
            // In remoting mode each argument is sent under a field name equal to its parameter
            // name, and the call's result is returned as is; none of the local query below runs.
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                LeopardRemotingRequest request = new LeopardRemotingRequest(this);
                request.AddNonRefRequestField("StockInID", StockInID);
                request.AddNonRefRequestField("StockInNo", StockInNo);
                request.AddNonRefRequestField("WarehouseID", WarehouseID);
                request.AddNonRefRequestField("BranchID", BranchID);
                request.AddNonRefRequestField("BuyerID", BuyerID);
                request.AddNonRefRequestField("FromDate", FromDate);
                request.AddNonRefRequestField("ToDate", ToDate);
                request.AddNonRefRequestField("Status", Status);
                return request.Call();
            }
            // Every filter value goes into the parameter table even when its filter is unused.
            // Only the conditions appended below decide which parameters the SQL actually
            // references.
            Hashtable htParameter = new Hashtable();
            htParameter["DomainID"] = LeopardFactory.GetDomainID();
            htParameter["StockInID"] = StockInID;
            // Wrapped for a contains-match: StockInNo "A12" becomes "%A12%". When StockInNo is
            // null or empty the value is "%%", but the like condition is then not added at all.
            htParameter["StockInNo"] = "%" + StockInNo + "%";
            htParameter["WarehouseID"] = WarehouseID;
            htParameter["BranchID"] = BranchID;
            htParameter["BuyerID"] = BuyerID;
            htParameter["FromDate"] = FromDate;
            htParameter["ToDate"] = ToDate;
            htParameter["Status"] = Status;

            SolroTiaUserContext context = SolroTiaFactory.GetSolroTiaUserContext();

            // Filters are opt-in. StockInID, Status and BranchID filter only when positive;
            // WarehouseID and BuyerID filter whenever non-zero; the number and dates filter only
            // when non-empty. FromDate and ToDate are inclusive bounds on StockInDate.
            string strCondition = " a.DomainID=@DomainID";
            if (StockInID > 0) strCondition += " and a.StockInID=@StockInID";
            if (!string.IsNullOrEmpty(StockInNo)) strCondition += " and a.StockInNo like @StockInNo";
            if (WarehouseID != 0) strCondition += " and a.WarehouseID=@WarehouseID";
            if (BuyerID != 0) strCondition += " and a.BuyerID=@BuyerID";
            if (!string.IsNullOrEmpty(FromDate)) strCondition += " and a.StockInDate>=@FromDate";
            if (!string.IsNullOrEmpty(ToDate)) strCondition += " and a.StockInDate<=@ToDate";
            if (Status > 0) strCondition += " and a.Status=@Status";
            if (BranchID > 0) strCondition += " and a.BranchID=@BranchID ";
            // With a user context, the branch cache supplies extra SQL for the caller's branch,
            // written against alias h. That is why the BSC_Branch join is needed even though no
            // branch column is selected. Without a context no branch restriction is added.
            if (context != null) strCondition += SolroTiaFactory.GetBranchCache().GetFilterSql(context.Branch.BranchID, "h");

            // {0:S} receives SqlKeyword.IsNull, so each sum falls back to 0. With no matching rows
            // the result reads TotalCount 0, TotalQuantity 0 and TotalAmount 0 rather than null
            // sums.
            string strSql = "select count(*) as TotalCount,{0:S}(sum(a.TotalQuantity),0) as TotalQuantity, {0:S}(sum(a.TotalAmount),0) as TotalAmount from IVT_StockIn a " +
                " left join BSC_Branch h on a.DomainID=h.DomainID and a.BranchID=h.BranchID " +
                " where " + strCondition;
            strSql = string.Format(strSql,SqlKeyword.IsNull);
            // The result is one row of three aggregates computed over exactly the rows
            // QueryStockInList pages through for the same filters.
            return DatabaseFactory.GetCurrent().ExecuteMultiScalar(strSql, htParameter);
        }

        /// <summary>
        /// 查询其他入库列表
        /// </summary>
        public LeopardReturn QueryStockInList(int StockInID, string StockInNo, int WarehouseID, int BranchID, int BuyerID, string FromDate, string ToDate, int Status, int StartIndex, int MaxCount)
        {
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                LeopardRemotingRequest request = new LeopardRemotingRequest(this);
                request.AddNonRefRequestField("StockInID", StockInID);
                request.AddNonRefRequestField("StockInNo", StockInNo);
                request.AddNonRefRequestField("WarehouseID", WarehouseID);
                request.AddNonRefRequestField("BranchID", BranchID);
                request.AddNonRefRequestField("BuyerID", BuyerID);
                request.AddNonRefRequestField("FromDate", FromDate);
                request.AddNonRefRequestField("ToDate", ToDate);
                request.AddNonRefRequestField("Status", Status);
                request.AddNonRefRequestField("StartIndex", StartIndex);
                request.AddNonRefRequestField("MaxCount", MaxCount);
                return request.Call();
            }
            // Parameter and condition building repeat QueryStockInSummary line for line. The two
            // must be changed together so that the totals describe the same rows as the list.
            Hashtable htParameter = new Hashtable();
            htParameter["DomainID"] = LeopardFactory.GetDomainID();
            htParameter["StockInID"] = StockInID;
            htParameter["StockInNo"] = "%" + StockInNo + "%";
            htParameter["WarehouseID"] = WarehouseID;
            htParameter["BranchID"] = BranchID;
            htParameter["BuyerID"] = BuyerID;
            htParameter["FromDate"] = FromDate;
            htParameter["ToDate"] = ToDate;
            htParameter["Status"] = Status;

            string strCondition = string.Empty;
            string strSql = string.Empty;
            SolroTiaUserContext context = SolroTiaFactory.GetSolroTiaUserContext();

            strCondition = " a.DomainID=@DomainID ";
            if (StockInID > 0) strCondition += " and a.StockInID=@StockInID";
            if (!string.IsNullOrEmpty(StockInNo)) strCondition += " and a.StockInNo like @StockInNo";
            if (WarehouseID != 0) strCondition += " and a.WarehouseID=@WarehouseID";
            if (BuyerID != 0) strCondition += " and a.BuyerID=@BuyerID";
            if (!string.IsNullOrEmpty(FromDate)) strCondition += " and a.StockInDate>=@FromDate";
            if (!string.IsNullOrEmpty(ToDate)) strCondition += " and a.StockInDate<=@ToDate";
            if (Status > 0) strCondition += " and a.Status=@Status";
            if (BranchID > 0) strCondition += " and a.BranchID=@BranchID ";
            if (context != null) strCondition += SolroTiaFactory.GetBranchCache().GetFilterSql(context.Branch.BranchID, "h");

            // Left joins keep vouchers whose warehouse, account, operator or branch row is
            // missing, leaving those name columns null. ProviderName comes from CRM_Account
            // matched on ProviderID, not on BuyerID.
            strSql = "select a.*,b.WarehouseName,c.AccountName as ProviderName,d.OperatorName,h.BranchName from IVT_StockIn a" + 
                " left join BSC_Warehouse b on a.DomainID=b.DomainID and a.WarehouseID=b.WarehouseID " + 
                " left join CRM_Account c on a.DomainID=c.DomainID and a.ProviderID=c.AccountID " + 
                " left join LPD_Operator d on a.DomainID=d.DomainID and a.OperatorID=d.OperatorID " + 
                " left join BSC_Branch h on a.DomainID=h.DomainID and a.BranchID=h.BranchID " + 
                " where " + strCondition + " order by CreateTime desc";
            // Rows are ordered newest first by CreateTime, and StartIndex and MaxCount select a
            // page from that order.
            return DatabaseFactory.GetCurrent().GetDataTable(strSql, htParameter, StartIndex, MaxCount);
        }

        /// <summary>
        /// 查询其他入库项列表
        /// </summary>
        public LeopardReturn QueryStockInItemList(int StockInID)
        {
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                LeopardRemotingRequest request = new LeopardRemotingRequest(this);
                request.AddNonRefRequestField("StockInID", StockInID);
                return request.Call();
            }
            // Lines are returned with product number, name, spec text and unit, looked up by
            // ProductID and ProductSpecID within the same DomainID. Left joins keep lines whose
            // product or spec row is absent.
            string strSql = "select a.*,b.ProductNo,b.ProductName,c.ProductSpecText,c.ProductUnit from IVT_StockInItem a" +
                " left join BSC_Product b on a.DomainID=b.DomainID and a.ProductID=b.ProductID " +
                " left join BSC_ProductSpec c on a.DomainID=c.DomainID and a.ProductSpecID=c.ProductSpecID " +
                " where a.DomainID={0:D} and a.StockInID={1:D}";
            // Both values are ints formatted with D, so only digits (and a leading minus for a
            // negative ID) enter the SQL text.
            strSql = string.Format(strSql, LeopardFactory.GetDomainID(), StockInID);
            return DatabaseFactory.GetCurrent().GetDataTable(strSql);
        }
        #endregion

        #region 其他入库维护

        /// <summary>
        /// 提交其他入库单
        /// </summary>
        public LeopardReturn SubmitStockIn(IVT_StockIn StockIn, ArrayList StockInItemList)
        {
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                LeopardRemotingRequest request = new LeopardRemotingRequest(this);
                request.AddNonRefRequestField("StockIn", StockIn);
                request.AddNonRefRequestField("StockInItemList", StockInItemList);
                return request.Call();
            }
            LeopardReturn qtReturn = new LeopardReturn();

            // The System parameter EnableBillAuditMode picks the path. When it is on, the voucher
            // is saved with status 3 and waits for AuditStockIn. When it is off, the voucher gets
            // status 6 and FinishStockIn inserts it and posts its stock changes at once.
            bool blEnableBillAuditMode = LeopardFactory.GetParameterCache().GetParameterBooleanValue("System", "EnableBillAuditMode");
            if (blEnableBillAuditMode == true)
            {
                StockIn.Status = 3;
                return SaveStockIn(StockIn, StockInItemList);
            }
            else
            {
                StockIn.Status = 6;
                // InsertFlag true makes FinishStockIn insert the header and lines instead of
                // updating an existing header.
                return FinishStockIn(true, StockIn, StockInItemList);
            }
        }

        /// <summary>
        /// 保存其他入库单
        /// </summary>
        public LeopardReturn SaveStockIn(IVT_StockIn StockIn, ArrayList StockInItemList)
        {
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                LeopardRemotingRequest request = new LeopardRemotingRequest(this);
                request.AddNonRefRequestField("StockIn", StockIn);
                request.AddNonRefRequestField("StockInItemList", StockInItemList);
                return request.Call();
            }
            LeopardReturn qaReturn = new LeopardReturn();

            SolroTiaUserContext context = SolroTiaFactory.GetSolroTiaUserContext();
            // A user context is required because a BranchID of 0 is filled in from the caller's
            // branch further down.
            if (context == null)
            {
                return qaReturn.ReturnError("用户上下文不存在");
            }

            // The lookup, the deletions and the inserts below all run on tw. Attaching tw to
            // qaReturn before BeginTransition means every early error return carries the same
            // transaction work.
            TransactionWork tw = DatabaseFactory.GetCurrent().GetTransactionWork();
            qaReturn.SetTransactionWork(tw);
            tw.BeginTransition();

            // Looks for an earlier voucher with the same StockInNo in status 1, the status
            // AuditStockIn gives a rejected voucher. Single quotes are doubled so a number such as
            // O'1 stays one literal, and a null number is searched as an empty string.
            string strSQL = string.Format("select StockInID from IVT_StockIn where DomainID={0:D} and StockInNo='{1:S}' and Status={2:D}", 
                LeopardFactory.GetDomainID(), (StockIn.StockInNo ?? string.Empty).Replace("'", "''"), 1);
            LeopardReturn qtReturn = tw.ExecuteScalar(strSQL);
            if (qtReturn.IsUnSuccess())
            {
                return qaReturn.ReturnError(qtReturn, "查询保存状态其他入库单失败");
            }
            int iStockInID = qtReturn.GetIntValue();
            // A matching voucher is replaced, not kept: its header and its lines are deleted
            // before the new rows are inserted. Resaving a rejected number therefore leaves a
            // single voucher under it.
            if (iStockInID > 0)
            {
                strSQL = string.Format("delete from IVT_StockIn where DomainID={0:D} and StockInID={1:D}", LeopardFactory.GetDomainID(), iStockInID);
                qtReturn = tw.ExecuteNonQuery(strSQL);
                if (qtReturn.IsUnSuccess())
                {
                    return qaReturn.ReturnError(qtReturn, "删除暂存其他入库单失败");
                }
                strSQL = string.Format("delete from IVT_StockInItem where DomainID={0:D} and StockInID={1:D}", LeopardFactory.GetDomainID(), iStockInID);
                qtReturn = tw.ExecuteNonQuery(strSQL);
                if (qtReturn.IsUnSuccess())
                {
                    return qaReturn.ReturnError(qtReturn, "删除暂存其他入库明细失败");
                }
            }

            // A BranchID of 0 counts as unset and takes the caller's branch.
            if (StockIn.BranchID == 0)
                StockIn.BranchID = context.Branch.BranchID;

            qtReturn = StockIn.x.Insert(tw);
            if (qtReturn.IsUnSuccess())
            {
                return qaReturn.ReturnError(qtReturn, "插入其他入库记录失败");
            }

            // Each line is linked to the header through StockInID and written on the same tw. The
            // first failed line stops the loop and returns an error; the lines after it are not
            // written.
            foreach (IVT_StockInItem StockInItem in StockInItemList)
            {
                StockInItem.StockInID = StockIn.StockInID;
                qtReturn = StockInItem.x.Insert(tw);
                if (qtReturn.IsUnSuccess())
                {
                    return qaReturn.ReturnError(qtReturn, "插入其他入库明细记录失败");
                }
            }
            return qaReturn.ReturnSuccess();
        }

        /// <summary>
        /// 审核其他入库单
        /// </summary>
        public LeopardReturn AuditStockIn(int StockInID, int AuditorID, bool AuditResult)
        {
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                LeopardRemotingRequest request = new LeopardRemotingRequest(this);
                request.AddNonRefRequestField("StockInID", StockInID);
                request.AddNonRefRequestField("AuditorID", AuditorID);
                request.AddNonRefRequestField("AuditResult", AuditResult);
                return request.Call();
            }
            LeopardReturn qtReturn = new LeopardReturn();
            LeopardReturn qaReturn = new LeopardReturn();
            
            // The voucher is loaded by StockInID and must be in status 3, the status SubmitStockIn
            // sets in audit mode. Any other status is refused before anything is written.
            IVT_StockIn StockIn = new IVT_StockIn();
            StockIn.StockInID = StockInID;
            qtReturn = StockIn.x.SelectByIdentity();
            if (qtReturn.IsUnSuccess())
            {
                return qaReturn.ReturnError(qtReturn, "查询其他入库失败");
            }
            if (StockIn.Status != 3)
            {
                return qaReturn.ReturnError("其他入库单不是待审核状态");
            }
            // Auditor and audit time are set before the branch, so both approval and rejection
            // record them.
            StockIn.AuditorID = AuditorID;
            StockIn.AuditTime = DateTime.Now;
            // Approval sets status 6 and reloads the stored lines by StockInID. FinishStockIn,
            // with InsertFlag false, then updates the header and posts one stock change per line.
            if (AuditResult)
            {
                StockIn.Status = 6;//审核通过
                EntityQueryer detailDQ = new EntityQueryer("IVT_StockInItem");
                detailDQ.AddFilter("StockInID", StockInID);
                qtReturn = detailDQ.Query();
                if (qtReturn.IsUnSuccess())
                {
                    return qaReturn.ReturnError(qtReturn, "查询其他入库明细失败");
                }
                qtReturn = FinishStockIn(false, StockIn, detailDQ.EntityList);
                if (qtReturn.IsUnSuccess())
                {
                    return qaReturn.ReturnError(qtReturn, "提交其他入库单失败");
                }

            }
            else
            {
                // Rejection writes status 1 outside any transaction and touches no stock. A later
                // SaveStockIn or FinishStockIn with the same StockInNo deletes and replaces this
                // voucher.
                StockIn.Status = 1;//审核不通过
                qtReturn = StockIn.x.UpdateByIdentity();
                if (qtReturn.IsUnSuccess())
                {
                    return qtReturn.ReturnError(qtReturn, "更新其他入库状态失败");
                }
            }
            return qaReturn.ReturnSuccess();
        }

        /// <summary>
        /// 完成其他入库单
        /// </summary>
        public LeopardReturn FinishStockIn(bool InsertFlag, IVT_StockIn StockIn, ArrayList StockInItemList)
        {
            // This method has no remoting branch. It is reached from SubmitStockIn and
            // AuditStockIn, which do their own remoting check before calling it.
            string strSql = null;
            LeopardReturn qtReturn = null;
            LeopardReturn qaReturn = new LeopardReturn();
            SolroTiaUserContext context = SolroTiaFactory.GetSolroTiaUserContext();

            if (context == null)
            {
                return qaReturn.ReturnError("用户上下文不存在");
            }

            // The header write and every stock change below share tw, so the voucher and its stock
            // postings sit in one transaction.
            TransactionWork tw = DatabaseFactory.GetCurrent().GetTransactionWork();
            qaReturn.SetTransactionWork(tw);
            tw.BeginTransition();

            if (InsertFlag)
            {
                // Unlike SaveStockIn, the status-1 voucher to replace is matched by StockInID or
                // by StockInNo, with the same quote doubling and null-to-empty handling. {0:S}
                // again takes SqlKeyword.IsNull.
                strSql = string.Format("select {0:S}(StockInID,0) from IVT_StockIn where DomainID={1:D} and (StockInID={2:D} or StockInNo='{3:S}') and Status={4:D}", SqlKeyword.IsNull,
                   LeopardFactory.GetDomainID(), StockIn.StockInID, (StockIn.StockInNo ?? string.Empty).Replace("'", "''"), 1);
                qtReturn = tw.ExecuteScalar(strSql);
                if (qtReturn.IsUnSuccess())
                {
                    return qaReturn.ReturnError(qtReturn, "查询暂存状态的销售单记录失败");
                }
                int iStockInID = qtReturn.GetIntValue();
                if (iStockInID > 0)
                {
                    strSql = string.Format("delete from IVT_StockIn where DomainID={0:D} and StockInID={1:D}", LeopardFactory.GetDomainID(), iStockInID);
                    qtReturn = tw.ExecuteNonQuery(strSql);
                    if (qtReturn.IsUnSuccess())
                    {
                        return qaReturn.ReturnError(qtReturn, "删除暂存销售出库单失败");
                    }

                    strSql = string.Format("delete from IVT_StockInItem where DomainID={0:D} and StockInID={1:D}", LeopardFactory.GetDomainID(), iStockInID);
                    qtReturn = tw.ExecuteNonQuery(strSql);
                    if (qtReturn.IsUnSuccess())
                    {
                        return qaReturn.ReturnError(qtReturn, "删除暂存销售出库单明细失败");
                    }
                }

                // As in SaveStockIn, a BranchID of 0 takes the caller's branch before the insert.
                if (StockIn.BranchID == 0)
                    StockIn.BranchID = context.Branch.BranchID;

                qtReturn = StockIn.x.Insert(tw);
                if (qtReturn.IsUnSuccess())
                {
                    return qaReturn.ReturnError(qtReturn, "插入其他入库单记录失败");
                }

                // Each line is linked to the header and inserted on tw. These same list entries
                // are then used below to build the stock changes.
                foreach (IVT_StockInItem StockInItem in StockInItemList)
                {
                    StockInItem.StockInID = StockIn.StockInID;
                    qtReturn = StockInItem.x.Insert(tw);
                    if (qtReturn.IsUnSuccess())
                    {
                        return qaReturn.ReturnError(qtReturn, "插入其他入库记录失败");
                    }
                }
            }
            else
            {
                // On the update path the header already exists (AuditStockIn loaded it), so only
                // its changed status and audit fields need writing.
                qtReturn = StockIn.x.UpdateByIdentity(tw);
                if (qtReturn.IsUnSuccess())
                {
                    return qaReturn.ReturnError(qtReturn, "更新其他入库单失败");
                }

            }

            // This loop runs on both paths. Each line becomes one stock change of type StockIn for
            // the voucher's warehouse, at the line's price and quantity. A voucher with two lines,
            // for example, produces two changes.
            foreach (IVT_StockInItem StockInItem in StockInItemList)
            {
                IVT_ProductStockChangeRequest pscr = new IVT_ProductStockChangeRequest();
                pscr.ProductSpecID = StockInItem.ProductSpecID;
                pscr.WarehouseID = StockIn.WarehouseID;
                pscr.ChangeType = (int)EProductStockChangeType.StockIn;
                pscr.ChangePrice = StockInItem.Price;
                pscr.ChangeQuantity = StockInItem.Quantity;
                pscr.ChangeReason = string.Empty;
                // Voucher type OtherStockIn, the StockInNo and the StockInItemID together identify
                // this change. CancelStockIn passes the same three values to
                // CancelProductStockChange to reverse it.
                pscr.AssoVoucherType = (int)EVoucherType.OtherStockIn;
                pscr.AssoVoucherNo = StockIn.StockInNo;
                pscr.AssoVoucherID = StockInItem.StockInItemID;
                pscr.OperatorID = StockIn.OperatorID;
                // The change goes through the factory's InventoryImpl on tw, and a failure on any
                // line returns an error carrying that transaction work.
                qtReturn = PSIFFactory.GetInventoryImpl().SubmitProductStockChange(tw, pscr);

                if (qtReturn.IsUnSuccess())
                {
                    return qaReturn.ReturnError(qtReturn, "提交商品库存变动失败");
                }
            }
            return qaReturn.ReturnSuccess();
        }

        /// <summary>
        /// 作废其他入库单
        /// </summary>
        public LeopardReturn CancelStockIn(int StockInID)
        {
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                LeopardRemotingRequest request = new LeopardRemotingRequest(this);
                request.AddNonRefRequestField("StockInID", StockInID);
                return request.Call();
            }

            LeopardReturn qtReturn = null;
            LeopardReturn qaReturn = new LeopardReturn();
            // tw is created here but begun only after the header and lines have been read outside
            // it. When the voucher has no lines, the method returns an error before any write.
            TransactionWork tw = DatabaseFactory.GetCurrent().GetTransactionWork();

            IVT_StockIn StockIn = new IVT_StockIn();
            StockIn.StockInID = StockInID;
            qtReturn = StockIn.x.SelectByIdentity();
            if (qtReturn.IsUnSuccess())
            {
                return qaReturn.ReturnError("查询其他入库失败");
            }

            EntityQueryer detailDQ = new EntityQueryer("IVT_StockInItem");
            detailDQ.AddFilter("StockInID", StockInID);
            qtReturn = detailDQ.Query();
            if (qtReturn.IsUnSuccess())
            {
                return qaReturn.ReturnError(qtReturn, "查询其他入库明细失败");
            }
            if (detailDQ.EntityCount == 0)
            {
                return qaReturn.ReturnError("查询其他入库明细无记录");
            }
            tw.BeginTransition();
            qaReturn.SetTransactionWork(tw);
            // For each line, the stock posting that FinishStockIn made is reversed first, and only
            // then is the line marked status 2. The header gets status 2 only after every line has
            // succeeded.
            foreach (IVT_StockInItem detail in detailDQ.EntityList)
            {
                //退回商品库存
                qtReturn = PSIFFactory.GetInventoryImpl().CancelProductStockChange(tw, (int)EVoucherType.OtherStockIn, StockIn.StockInNo, detail.StockInItemID);
                if (qtReturn.IsUnSuccess())
                {
                    return qaReturn.ReturnError(qtReturn, "撤销商品库存变动失败");
                }

                detail.Status = 2;//作废状态
                qtReturn = detail.x.UpdateByIdentity(tw);
                if (qtReturn.IsUnSuccess())
                {
                    return qaReturn.ReturnError("更新其他入库项状态失败");
                }
            }

            StockIn.Status = 2;//已作废
            qtReturn = StockIn.x.UpdateByIdentity(tw);
            if (qtReturn.IsUnSuccess())
            {
                return qaReturn.ReturnError("更新其他入库状态失败");
            }

            return qaReturn.ReturnSuccess();
        }
        #endregion

        #region 其他出库查询

        /// <summary>
        /// 汇总查询其他出库
        /// </summary>
        public LeopardReturn QueryStockOutSummary(int StockOutID, string StockOutNo, int WarehouseID, int BranchID, int SalesmanID, string FromDate, string ToDate, int Status)
        {
            // Mirrors QueryStockInSummary on IVT_StockOut, with SalesmanID in place of BuyerID and
            // StockOutDate as the date column.
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                LeopardRemotingRequest request = new LeopardRemotingRequest(this);
                request.AddNonRefRequestField("StockOutID", StockOutID);
                request.AddNonRefRequestField("StockOutNo", StockOutNo);
                request.AddNonRefRequestField("WarehouseID", WarehouseID);
                request.AddNonRefRequestField("BranchID", BranchID);
                request.AddNonRefRequestField("SalesmanID", SalesmanID);
                request.AddNonRefRequestField("FromDate", FromDate);
                request.AddNonRefRequestField("ToDate", ToDate);
                request.AddNonRefRequestField("Status", Status);
                return request.Call();
            }
            Hashtable htParameter = new Hashtable();
            htParameter["DomainID"] = LeopardFactory.GetDomainID();
            htParameter["StockOutID"] = StockOutID;
            // Contains-match pattern: StockOutNo "B7" becomes "%B7%". The like condition is added
            // only when StockOutNo is non-empty.
            htParameter["StockOutNo"] = "%" + StockOutNo + "%";
            htParameter["WarehouseID"] = WarehouseID;
            htParameter["BranchID"] = BranchID;
            htParameter["SalesmanID"] = SalesmanID;
            htParameter["FromDate"] = FromDate;
            htParameter["ToDate"] = ToDate;
            htParameter["Status"] = Status;

            SolroTiaUserContext context = SolroTiaFactory.GetSolroTiaUserContext();

            string strCondition = " a.DomainID=@DomainID";
            if (StockOutID > 0) strCondition += " and a.StockOutID=@StockOutID";
            if (!string.IsNullOrEmpty(StockOutNo)) strCondition += " and a.StockOutNo like @StockOutNo";
            if (WarehouseID != 0) strCondition += " and a.WarehouseID=@WarehouseID";
            if (SalesmanID != 0) strCondition += " and a.SalesmanID=@SalesmanID";
            if (!string.IsNullOrEmpty(FromDate)) strCondition += " and a.StockOutDate>=@FromDate";
            if (!string.IsNullOrEmpty(ToDate)) strCondition += " and a.StockOutDate<=@ToDate";
            if (Status > 0) strCondition += " and a.Status=@Status";
            if (BranchID > 0) strCondition += " and a.BranchID=@BranchID ";
            
            // Branch restriction on alias h, added only when a user context exists; it is why
            // BSC_Branch is joined for the summary.
            if(context != null) strCondition += SolroTiaFactory.GetBranchCache().GetFilterSql(context.Branch.BranchID, "h");

            // IsNull around each sum returns 0 totals instead of null when no stock-out rows
            // match.
            string strSql = "select count(*) as TotalCount,{0:S}(sum(a.TotalQuantity),0) as TotalQuantity, {0:S}(sum(a.TotalAmount),0) as TotalAmount from IVT_StockOut a" + 
                " left join BSC_Branch h on a.DomainID=h.DomainID and a.BranchID=h.BranchID " + 
                " where " + strCondition;
            strSql = string.Format(strSql, SqlKeyword.IsNull);
            return DatabaseFactory.GetCurrent().ExecuteMultiScalar(strSql, htParameter);
        }

        /// <summary>
        /// 查询其他出库列表
        /// </summary>
        public LeopardReturn QueryStockOutList(int StockOutID, string StockOutNo, int WarehouseID, int BranchID, int SalesmanID, string FromDate, string ToDate, int Status, int StartIndex, int MaxCount)
        {
            // In remoting mode the paging values are forwarded along with the filters.
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                LeopardRemotingRequest request = new LeopardRemotingRequest(this);
                request.AddNonRefRequestField("StockOutID", StockOutID);
                request.AddNonRefRequestField("StockOutNo", StockOutNo);
                request.AddNonRefRequestField("WarehouseID", WarehouseID);
                request.AddNonRefRequestField("BranchID", BranchID);
                request.AddNonRefRequestField("SalesmanID", SalesmanID);
                request.AddNonRefRequestField("FromDate", FromDate);
                request.AddNonRefRequestField("ToDate", ToDate);
                request.AddNonRefRequestField("Status", Status);
                request.AddNonRefRequestField("StartIndex", StartIndex);
                request.AddNonRefRequestField("MaxCount", MaxCount);
                return request.Call();
            }

            // Parameters and conditions repeat QueryStockOutSummary so that the totals and the
            // list stay consistent.
            Hashtable htParameter = new Hashtable();
            htParameter["DomainID"] = LeopardFactory.GetDomainID();
            htParameter["StockOutID"] = StockOutID;
            htParameter["StockOutNo"] = "%" + StockOutNo + "%";
            htParameter["WarehouseID"] = WarehouseID;
            htParameter["BranchID"] = BranchID;
            htParameter["SalesmanID"] = SalesmanID;
            htParameter["FromDate"] = FromDate;
            htParameter["ToDate"] = ToDate;
            htParameter["Status"] = Status;

            string strCondition = string.Empty;
            string strSql = string.Empty;
            SolroTiaUserContext context = SolroTiaFactory.GetSolroTiaUserContext();  

            strCondition = " a.DomainID=@DomainID ";
            if (StockOutID > 0) strCondition += " and a.StockOutID=@StockOutID";
            if (!string.IsNullOrEmpty(StockOutNo)) strCondition += " and a.StockOutNo like @StockOutNo";
            if (WarehouseID != 0) strCondition += " and a.WarehouseID=@WarehouseID";
            if (SalesmanID != 0) strCondition += " and a.SalesmanID=@SalesmanID";
            if (!string.IsNullOrEmpty(FromDate)) strCondition += " and a.StockOutDate>=@FromDate";
            if (!string.IsNullOrEmpty(ToDate)) strCondition += " and a.StockOutDate<=@ToDate";
            if (Status > 0) strCondition += " and a.Status=@Status";
            if (BranchID > 0) strCondition += " and a.BranchID=@BranchID ";
            if (context != null) strCondition += SolroTiaFactory.GetBranchCache().GetFilterSql(context.Branch.BranchID, "h");

            // Unlike the stock-in list there is no account join, so no provider name is returned.
            // The other names come from left joins and may be null.
            strSql = "select a.*,b.WarehouseName,d.OperatorName,h.BranchName from IVT_StockOut a" + 
                " left join BSC_Warehouse b on a.DomainID=b.DomainID and a.WarehouseID=b.WarehouseID " + 
                " left join LPD_Operator d on a.DomainID=d.DomainID and a.OperatorID=d.OperatorID " + 
                " left join BSC_Branch h on a.DomainID=h.DomainID and a.BranchID=h.BranchID " + 
                " where " + strCondition + " order by CreateTime desc";
            // Newest first by CreateTime, paged by StartIndex and MaxCount.
            return DatabaseFactory.GetCurrent().GetDataTable(strSql, htParameter, StartIndex, MaxCount);
        }

        /// <summary>
        /// 查询其他出库项列表
        /// </summary>
        public LeopardReturn QueryStockOutItemList(int StockOutID)
        {
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                LeopardRemotingRequest request = new LeopardRemotingRequest(this);
                request.AddNonRefRequestField("StockOutID", StockOutID);
                return request.Call();
            }
            string strSql = "select a.*,b.ProductNo,b.ProductName,c.ProductSpecText,c.ProductUnit from IVT_StockOutItem a" +
                " left join BSC_Product b on a.DomainID=b.DomainID and a.ProductID=b.ProductID " +
                " left join BSC_ProductSpec c on a.DomainID=c.DomainID and a.ProductSpecID=c.ProductSpecID " +
                " where a.DomainID={0:D} and a.StockOutID={1:D}";
            // Same int-only formatting as QueryStockInItemList, applied to the stock-out lines
            // with their product and spec details.
            strSql = string.Format(strSql, LeopardFactory.GetDomainID(), StockOutID);
            return DatabaseFactory.GetCurrent().GetDataTable(strSql);
        }
        #endregion
    }
}
