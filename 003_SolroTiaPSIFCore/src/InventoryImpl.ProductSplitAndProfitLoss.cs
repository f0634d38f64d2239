/*
 * Implements the product split and stock profit/loss voucher operations of the inventory service.
 * Each public method except FinishProductSplit first checks LeopardConfigs.IsRemotingConnectMode:
 * when set, it packs its arguments by name into a LeopardRemotingRequest and returns the remote
 * result; otherwise it works on the database directly. Both voucher kinds share one life cycle:
 * Save replaces a Draft with the same number and inserts header and items; Audit accepts only a
 * Saved voucher and either commits it through a Finish method or sends it back to Draft.
 * FinishProductSplit writes the split and posts its stock changes in one transaction, and
 * CancelProductSplit reverses them. The profit/loss query methods build filter SQL with named
 * parameters, and SubmitStockProfitLoss picks between saving for audit and committing at once.
 */
using System;
using System.Collections;
using System.Linq;
using Leopard.Data;
using Leopard.Cache;
using Leopard.Remoting;
using SolroTia.Core;

namespace SolroTia.PSIF.Core
{
    /// <summary>
    /// 进销存模块实现类
    /// </summary>
    public partial class InventoryImpl : LeopardRemotingService
    {
        /// <summary>
        /// Stores a split voucher and its items in one transaction without posting any stock
        /// change. The status is whatever the caller set on ProductSplit. A Draft carrying the same
        /// number is deleted first, so saving a draft again replaces it instead of adding a second
        /// copy. Every failed step returns at once through lrReturn.
        /// </summary>
        public LeopardReturn SaveProductSplit(IVT_ProductSplit ProductSplit, ArrayList ProductSplitItemList)
        {
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                // Remote mode: the arguments are sent under their parameter names, and the remote
                // LeopardReturn is returned unchanged.
                LeopardRemotingRequest request = new LeopardRemotingRequest(this);
                request.AddNonRefRequestField("ProductSplit", ProductSplit);
                request.AddNonRefRequestField("ProductSplitItemList", ProductSplitItemList);
                return request.Call();
            }
            else
            {

                LeopardReturn lrReturn = new LeopardReturn();
                LeopardReturn lReturn;

                SolroTiaUserContext ctx = SolroTiaFactory.GetSolroTiaUserContext();
                if (ctx == null)
                {
                    // Checked before the transaction is created, so a missing context leaves
                    // nothing open.
                    return lrReturn.ReturnError("用户上下文不存在");
                }

                //新建事务
                Leopard.Data.TransactionWork work = DatabaseFactory.GetCurrent().GetTransactionWork();
                // Attached before BeginTransition, so every later return through lrReturn carries
                // this transaction.
                lrReturn.SetTransactionWork(work);
                work.BeginTransition();


                // 先查询是否存在已保存未提交的同编号
                string sqlQueryProductSplitID = string.Format("select ProductSplitID from IVT_ProductSplit where DomainID={0:D} and ProductSplitNo='{1:S}' and Status={2:D}"
                    , LeopardFactory.GetDomainID(), (ProductSplit.ProductSplitNo ?? string.Empty).Replace("'", "''"), (int)ProductSplitStatus.Draft);
                // The number is embedded with single quotes doubled, and a null number becomes an
                // empty string. Only Draft rows are matched, so Saved or Committed vouchers with
                // the same number are left alone.
                lReturn = work.ExecuteScalar(sqlQueryProductSplitID);
                if (lReturn.IsUnSuccess())
                {
                    return lrReturn.ReturnError(lReturn, "查询保存状态商品拆分单失败");
                }

                int iProductSplitID = lReturn.GetIntValue();
                // A positive ID means a Draft exists; its header and then its items are deleted by
                // that ID within the same transaction.
                if (iProductSplitID > 0)
                {
                    // 先删除原有的暂存数据
                    string sqlDeleteProductSplit = string.Format("delete from IVT_ProductSplit where DomainID={0:D} and ProductSplitID={1:D}"
                        , LeopardFactory.GetDomainID(), iProductSplitID);
                    lReturn = work.ExecuteNonQuery(sqlDeleteProductSplit);
                    if (lReturn.IsUnSuccess())
                    {
                        return lrReturn.ReturnError(lReturn, "删除暂存商品拆分单失败");
                    }

                    string sqlDeleteProductSplitItem = string.Format("delete from IVT_ProductSplitItem where DomainID={0:D} and ProductSplitID={1:D}"
                        , LeopardFactory.GetDomainID(), iProductSplitID);
                    lReturn = work.ExecuteNonQuery(sqlDeleteProductSplitItem);
                    if (lReturn.IsUnSuccess())
                    {
                        return lrReturn.ReturnError(lReturn, "删除暂存商品拆分明细失败");
                    }
                }

                // A BranchID of 0 is treated as unset and replaced by the current user's branch.
                if (ProductSplit.BranchID == 0) ProductSplit.BranchID = ctx.Branch.BranchID;

                // 保存单据
                lReturn = ProductSplit.x.Insert(work);
                if (lReturn.IsUnSuccess())
                {
                    return lrReturn.ReturnError(lReturn, "插入商品拆分记录失败");
                }

                // 保存单据明细
                foreach (IVT_ProductSplitItem entity in ProductSplitItemList)
                {
                    // Each item takes the header ID read from ProductSplit after the header
                    // insert, so the header must be inserted before the loop.
                    entity.ProductSplitID = ProductSplit.ProductSplitID;
                    lReturn = entity.x.Insert(work);
                    if (lReturn.IsUnSuccess())
                    {
                        return lrReturn.ReturnError(lReturn, "插入商品拆分明细记录失败");
                    }
                }

                return lrReturn.ReturnSuccess();
            }
        }

        /// <summary>
        /// Audits a Saved split voucher and refuses any other status. Auditor and audit time are
        /// set on both paths. Approval sets Committed and passes the voucher with its stored items
        /// to FinishProductSplit, which updates the header and posts the stock changes; rejection
        /// writes the voucher back as Draft.
        /// </summary>
        public LeopardReturn AuditProductSplit(int ProductSplitID, int AuditorID, bool AuditResult)
        {
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                LeopardRemotingRequest request = new LeopardRemotingRequest(this);
                request.AddNonRefRequestField("ProductSplitID", ProductSplitID);
                request.AddNonRefRequestField("AuditorID", AuditorID);
                request.AddNonRefRequestField("AuditResult", AuditResult);
                return request.Call();
            }
            else
            {

                LeopardReturn lrReturn = new LeopardReturn();
                LeopardReturn lReturn;

                // 查询状态
                IVT_ProductSplit productSplit = new IVT_ProductSplit();
                productSplit.ProductSplitID = ProductSplitID;
                // The header is loaded by ID outside any transaction, and the status test below
                // uses this loaded value.
                lReturn = productSplit.x.SelectByIdentity();
                if (lReturn.IsUnSuccess())
                {
                    return lrReturn.ReturnError(lReturn, "查询商品拆分失败");
                }
                if (productSplit.Status != (int)ProductSplitStatus.Saved)
                {
                    return lrReturn.ReturnError("商品拆分单不是待审核状态");
                }

                // 更新审核信息
                productSplit.AuditorID = AuditorID;
                // The audit time is the local clock of the machine running this branch.
                productSplit.AuditTime = System.DateTime.Now;

                if (AuditResult)
                {
                    // Set before FinishProductSplit, because with InsertFlag false that method
                    // writes the header as it is through UpdateByIdentity.
                    productSplit.Status = (int)ProductSplitStatus.Committed;

                    // 查询出明细记录
                    EntityQueryer eq = new EntityQueryer("IVT_ProductSplitItem");
                    // Items are loaded by ProductSplitID alone; they drive the per-item stock
                    // changes in FinishProductSplit.
                    eq.AddFilter("ProductSplitID", ProductSplitID);

                    lReturn = eq.Query();
                    if (lReturn.IsUnSuccess())
                    {
                        return lrReturn.ReturnError(lReturn, "查询商品拆分明细失败");
                    }

                    // 设置为已提交并完成
                    lReturn = FinishProductSplit(false, productSplit, eq.EntityList);
                    // false makes FinishProductSplit update the existing header instead of
                    // inserting it, and it leaves the item rows untouched.
                    if (lReturn.IsUnSuccess())
                    {
                        return lrReturn.ReturnError(lReturn, "提交商品拆分单失败");
                    }
                }
                else
                {
                    productSplit.Status = (int)ProductSplitStatus.Draft;

                    // Rejection saves status, auditor and time without a transaction and posts no
                    // stock change.
                    lReturn = productSplit.x.UpdateByIdentity();
                    if (lReturn.IsUnSuccess())
                    {
                        return lReturn.ReturnError(lReturn, "更新商品拆分状态失败");
                    }
                }

                return lrReturn.ReturnSuccess();
            }
        }

        /// <summary>
        /// Commits a split voucher and posts its stock changes inside one transaction. With
        /// InsertFlag true, a Draft matching the voucher's ID or number is deleted, and the header
        /// and items are inserted fresh; with false, only the header is updated, as
        /// AuditProductSplit does after approval. Then one SplitTarget change is posted for the
        /// target spec, followed by one SplitSource change per item, all linked to this voucher.
        /// </summary>
        public LeopardReturn FinishProductSplit(bool InsertFlag, IVT_ProductSplit ProductSplit, ArrayList ProductSplitItemList)
        {
            string sql;
            LeopardReturn lReturn;

            //新建事务
            Leopard.Data.TransactionWork work = DatabaseFactory.GetCurrent().GetTransactionWork();
            // The transaction is passed into the return object, so every return below carries it.
            LeopardReturn lrReturn = new LeopardReturn(work);

            SolroTiaUserContext ctx = SolroTiaFactory.GetSolroTiaUserContext();
            if (ctx == null)
            {
                return lrReturn.ReturnError("用户上下文不存在");
            }

            // Started only after the user context check, so a missing context returns before
            // anything has begun.
            work.BeginTransition();

            if (InsertFlag)
            {
                #region -- 插入单据记录 --

                // 先检察是否有对应的暂存单据记录，存在则先物理删除
                sql = "select {0:S}(ProductSplitID,0) from IVT_ProductSplit where DomainID={1:D} and (ProductSplitID={2:D} or ProductSplitNo='{3:S}') and Status={4:D}";
                // Unlike SaveProductSplit, the Draft is matched by ID or by number, so a draft
                // whose number was edited is still found through its ID.
                sql = string.Format(sql, SqlKeyword.IsNull, LeopardFactory.GetDomainID(), ProductSplit.ProductSplitID, (ProductSplit.ProductSplitNo ?? string.Empty).Replace("'", "''"), (int)ProductSplitStatus.Draft);
                lReturn = work.ExecuteScalar(sql);
                if (lReturn.IsUnSuccess())
                {
                    return lrReturn.ReturnError(lReturn, "查询暂存状态的销售单记录失败");
                }
                int iProductSplitID = lReturn.GetIntValue();
                // A positive ID means a matching Draft exists; its header and items are deleted
                // inside this transaction before the new rows go in.
                if (iProductSplitID > 0)
                {
                    sql = string.Format("delete from IVT_ProductSplit where DomainID={0:D} and ProductSplitID={1:D}", LeopardFactory.GetDomainID(), iProductSplitID);
                    lReturn = work.ExecuteNonQuery(sql);
                    if (lReturn.IsUnSuccess())
                    {
                        return lrReturn.ReturnError(lReturn, "删除暂存销售出库单失败");
                    }

                    sql = string.Format("delete from IVT_ProductSplitItem where DomainID={0:D} and ProductSplitID={1:D}", LeopardFactory.GetDomainID(), iProductSplitID);
                    lReturn = work.ExecuteNonQuery(sql);
                    if (lReturn.IsUnSuccess())
                    {
                        return lrReturn.ReturnError(lReturn, "删除暂存销售出库单明细失败");
                    }
                }

                // A BranchID of 0 falls back to the current user's branch, as in SaveProductSplit.
                if (ProductSplit.BranchID == 0) ProductSplit.BranchID = ctx.Branch.BranchID;

                // 保存单据
                lReturn = ProductSplit.x.Insert(work);
                if (lReturn.IsUnSuccess())
                {
                    return lrReturn.ReturnError(lReturn, "插入商品拆分单记录失败");
                }

                // 保存单据明细
                foreach (IVT_ProductSplitItem entity in ProductSplitItemList)
                {
                    // The header ID is read after the header insert and copied into each item
                    // before that item is inserted.
                    entity.ProductSplitID = ProductSplit.ProductSplitID;
                    lReturn = entity.x.Insert(work);
                    if (lReturn.IsUnSuccess())
                    {
                        return lrReturn.ReturnError(lReturn, "插入商品拆分记录失败");
                    }
                }
                #endregion
            }
            else
            {
                #region --更新单据记录--
                // 保存单据
                lReturn = ProductSplit.x.UpdateByIdentity(work);
                // The update path writes only the header; item rows stay as stored, and
                // ProductSplitItemList is used just for the stock changes below.
                if (lReturn.IsUnSuccess())
                {
                    return lrReturn.ReturnError(lReturn, "更新商品拆分单失败");
                }
                #endregion
            }

            // A single request object is reused: it is filled for the target line first, and then
            // every field is reassigned before each item is submitted.
            IVT_ProductStockChangeRequest request = new IVT_ProductStockChangeRequest();
            request.ProductSpecID = ProductSplit.ProductSpecID;
            request.WarehouseID = ProductSplit.WarehouseID;
            // The target spec receives the voucher's Quantity as a SplitTarget change in the
            // voucher's warehouse.
            request.ChangeType = (int)ProductSplitChangeType.SplitTarget;
            request.ChangeQuantity = ProductSplit.Quantity;
            request.ChangeReason = string.Empty;
            request.AssoVoucherType = (int)ProductSplitVoucherType.ProductSplit;
            request.AssoVoucherNo = ProductSplit.ProductSplitNo;
            request.AssoVoucherID = ProductSplit.ProductSplitID;
            request.OperatorID = ProductSplit.OperatorID;
            // Passing work runs the stock change inside the same transaction as the voucher
            // writes.
            lReturn = PSIFFactory.GetInventoryImpl().SubmitProductStockChange(work, request);
            if (lReturn.IsUnSuccess())
            {
                return lrReturn.ReturnError(lReturn, "提交拆分目标商品的库存变动失败");
            }

            // 父级
            foreach (IVT_ProductSplitItem entityItem in ProductSplitItemList)
            {
                // Each item becomes a SplitSource change with its own spec and quantity, always in
                // the voucher's warehouse.
                request.ProductSpecID = entityItem.ProductSpecID;
                request.WarehouseID = ProductSplit.WarehouseID;
                request.ChangeType = (int)ProductSplitChangeType.SplitSource;
                request.ChangeQuantity = entityItem.Quantity;
                request.ChangeReason = string.Empty;
                request.AssoVoucherType = (int)ProductSplitVoucherType.ProductSplit;
                request.AssoVoucherNo = ProductSplit.ProductSplitNo;
                // This is the item's ProductSplitID, which equals the header ID after the insert
                // loop above or after loading by that ID in AuditProductSplit.
                request.AssoVoucherID = entityItem.ProductSplitID;
                request.OperatorID = ProductSplit.OperatorID;
                lReturn = PSIFFactory.GetInventoryImpl().SubmitProductStockChange(work, request);
                if (lReturn.IsUnSuccess())
                {
                    return lrReturn.ReturnError(lReturn, "提交拆分来源商品的库存变动失败");
                }
            }
            return lrReturn.ReturnSuccess();
        }

        /// <summary>
        /// Reverses a split. It loads the header and items, cancels every stock change booked under
        /// the voucher's type, number and ID, then marks each item and then the header as
        /// Cancelled, all in one transaction.
        /// </summary>
        public LeopardReturn CancelProductSplit(int ProductSplitID)
        {
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                LeopardRemotingRequest request = new LeopardRemotingRequest(this);
                request.AddNonRefRequestField("ProductSplitID", ProductSplitID);
                return request.Call();
            }
            else
            {

                LeopardReturn lrReturn = new LeopardReturn();
                LeopardReturn lReturn;

                //新建事务
                Leopard.Data.TransactionWork work = DatabaseFactory.GetCurrent().GetTransactionWork();

                IVT_ProductSplit productSplit = new IVT_ProductSplit();
                productSplit.ProductSplitID = ProductSplitID;
                // Header and items are read before the transaction is started.
                lReturn = productSplit.x.SelectByIdentity();
                if (lReturn.IsUnSuccess())
                {
                    return lrReturn.ReturnError("查询商品拆分失败");
                }

                // 查询出所有单据明细
                EntityQueryer eq = new EntityQueryer("IVT_ProductSplitItem");
                eq.AddFilter("ProductSplitID", ProductSplitID);
                lReturn = eq.Query();
                if (lReturn.IsUnSuccess())
                {
                    return lrReturn.ReturnError(lReturn, "查询商品拆分明细失败");
                }
                // A voucher with no item rows is refused before any change is made.
                if (eq.EntityCount == 0)
                {
                    return lrReturn.ReturnError("查询商品拆分明细无记录");
                }


                work.BeginTransition();
                // The transaction begins only after both reads succeed, so the early returns above
                // leave nothing open.
                lrReturn.SetTransactionWork(work);

                //单据的库存变动(目标商品与明细商品)都以单据ID关联，一并撤销
                lReturn = PSIFFactory.GetInventoryImpl().CancelProductStockChange(work, (int)ProductSplitVoucherType.ProductSplit, productSplit.ProductSplitNo, productSplit.ProductSplitID);
                if (lReturn.IsUnSuccess())
                {
                    return lrReturn.ReturnError(lReturn, "撤销商品库存变动失败");
                }
                // Items are marked Cancelled before the header, and both updates run in the same
                // transaction.
                foreach (IVT_ProductSplitItem entity in eq.EntityList)
                {
                    // 处理明细单据的状态
                    entity.Status = (int)ProductSplitStatus.Cancelled;
                    lReturn = entity.x.UpdateByIdentity(work);
                    if (lReturn.IsUnSuccess())
                    {
                        return lrReturn.ReturnError("更新商品拆分单明细状态失败");
                    }
                }

                // 处理单据的状态
                productSplit.Status = (int)ProductSplitStatus.Cancelled;
                lReturn = productSplit.x.UpdateByIdentity(work);
                if (lReturn.IsUnSuccess())
                {
                    return lrReturn.ReturnError("更新商品拆分单状态失败");
                }
                return lrReturn.ReturnSuccess();
            }
        }
    }



    /// <summary>
    /// 商品报损报溢实现类
    /// </summary>
    public partial class InventoryImpl : LeopardRemotingService
    {

        /// <summary>
        /// Counts the profit/loss vouchers that match the optional filters. It uses the same filter
        /// rules as QueryStockProfitLossList, so the count describes the rows that list pages
        /// through. Every argument is put into the parameter table, but a condition is added only
        /// when its value is set.
        /// </summary>
        public LeopardReturn QueryStockProfitLossSummary(int StockProfitLossID, string StockProfitLossNo, int StockProfitLossType, int BranchID, int WarehouseID, string FromDate, string ToDate, int Status)
        {
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                LeopardRemotingRequest request = new LeopardRemotingRequest(this);
                request.AddNonRefRequestField("StockProfitLossID", StockProfitLossID);
                request.AddNonRefRequestField("StockProfitLossNo", StockProfitLossNo);
                request.AddNonRefRequestField("StockProfitLossType", StockProfitLossType);
                request.AddNonRefRequestField("BranchID", BranchID);
                request.AddNonRefRequestField("WarehouseID", WarehouseID);
                request.AddNonRefRequestField("FromDate", FromDate);
                request.AddNonRefRequestField("ToDate", ToDate);
                request.AddNonRefRequestField("Status", Status);
                return request.Call();
            }
            else
            {

                Hashtable ht = new Hashtable();
                ht["DomainID"] = LeopardFactory.GetDomainID();
                ht["StockProfitLossID"] = StockProfitLossID;
                ht["StockProfitLossNo"] = StockProfitLossNo;
                ht["StockProfitLossType"] = StockProfitLossType;
                ht["BranchID"] = BranchID;
                ht["WarehouseID"] = WarehouseID;
                ht["FromDate"] = FromDate;
                ht["ToDate"] = ToDate;
                ht["Status"] = Status;

                SolroTiaUserContext ctx = SolroTiaFactory.GetSolroTiaUserContext();
                // DomainID is always applied, and the other conditions are appended with "and".
                // For example, ID 0, Status 2 and BranchID 5 give " a.DomainID=@DomainID and
                // a.Status=@Status and a.BranchID=@BranchID ".
                string filterInfo = " a.DomainID=@DomainID";
                if (StockProfitLossID > 0) filterInfo += " and a.StockProfitLossID=@StockProfitLossID";
                if (!string.IsNullOrEmpty(StockProfitLossNo)) filterInfo += " and a.StockProfitLossNo=@StockProfitLossNo";
                // Type and warehouse filter whenever they are non-zero, negative values included,
                // while ID, status and branch need a value above 0.
                if (StockProfitLossType != 0) filterInfo += " and a.StockProfitLossType=@StockProfitLossType";
                if (WarehouseID != 0) filterInfo += " and a.WarehouseID=@WarehouseID";
                // Dates are compared as given, inclusive on both ends.
                if (!string.IsNullOrEmpty(FromDate)) filterInfo += " and a.StockProfitLossDate>=@FromDate";
                if (!string.IsNullOrEmpty(ToDate)) filterInfo += " and a.StockProfitLossDate<=@ToDate";
                if (Status > 0) filterInfo += " and a.Status=@Status";
                if (BranchID > 0) filterInfo += " and a.BranchID=@BranchID ";
                // With a user context, the branch cache appends a condition on the alias h for the
                // user's branch, so the BSC_Branch join must keep that alias.
                if (ctx != null) filterInfo += SolroTiaFactory.GetBranchCache().GetFilterSql(ctx.Branch.BranchID, "h");


                string sql = "select count(*) as TotalCount from IVT_StockProfitLoss a " +
                    "left join BSC_Branch h on a.DomainID=h.DomainID and a.BranchID=h.BranchID " +
                    " where " + filterInfo;

                // The count comes back as the single column TotalCount.
                return DatabaseFactory.GetCurrent().ExecuteMultiScalar(sql, ht);
            }
        }

        /// <summary>
        /// Returns one page of vouchers with warehouse, operator and branch names joined in. The
        /// filters match QueryStockProfitLossSummary, and StartIndex and MaxCount are passed to
        /// GetDataTable for paging.
        /// </summary>
        public LeopardReturn QueryStockProfitLossList(int StockProfitLossID, string StockProfitLossNo, int StockProfitLossType, int BranchID, int WarehouseID, string FromDate, string ToDate, int Status, int StartIndex, int MaxCount)
        {
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                LeopardRemotingRequest request = new LeopardRemotingRequest(this);
                request.AddNonRefRequestField("StockProfitLossID", StockProfitLossID);
                request.AddNonRefRequestField("StockProfitLossNo", StockProfitLossNo);
                request.AddNonRefRequestField("StockProfitLossType", StockProfitLossType);
                request.AddNonRefRequestField("BranchID", BranchID);
                request.AddNonRefRequestField("WarehouseID", WarehouseID);
                request.AddNonRefRequestField("FromDate", FromDate);
                request.AddNonRefRequestField("ToDate", ToDate);
                request.AddNonRefRequestField("Status", Status);
                request.AddNonRefRequestField("StartIndex", StartIndex);
                request.AddNonRefRequestField("MaxCount", MaxCount);
                return request.Call();
            }
            else
            {

                Hashtable ht = new Hashtable();
                ht["DomainID"] = LeopardFactory.GetDomainID();
                ht["StockProfitLossID"] = StockProfitLossID;
                ht["StockProfitLossNo"] = StockProfitLossNo;
                ht["StockProfitLossType"] = StockProfitLossType;
                ht["BranchID"] = BranchID;
                ht["WarehouseID"] = WarehouseID;
                ht["FromDate"] = FromDate;
                ht["ToDate"] = ToDate;
                ht["Status"] = Status;

                SolroTiaUserContext ctx = SolroTiaFactory.GetSolroTiaUserContext();
                string filterInfo = " a.DomainID=@DomainID";
                if (StockProfitLossID > 0) filterInfo += " and a.StockProfitLossID=@StockProfitLossID";
                if (!string.IsNullOrEmpty(StockProfitLossNo)) filterInfo += " and a.StockProfitLossNo=@StockProfitLossNo";
                if (StockProfitLossType != 0) filterInfo += " and a.StockProfitLossType=@StockProfitLossType";
                if (WarehouseID != 0) filterInfo += " and a.WarehouseID=@WarehouseID";
                if (!string.IsNullOrEmpty(FromDate)) filterInfo += " and a.StockProfitLossDate>=@FromDate";
                if (!string.IsNullOrEmpty(ToDate)) filterInfo += " and a.StockProfitLossDate<=@ToDate";
                if (Status > 0) filterInfo += " and a.Status=@Status";
                if (BranchID > 0) filterInfo += " and a.BranchID=@BranchID ";
                // Same branch restriction on the alias h as in the summary query.
                if (ctx != null) filterInfo += SolroTiaFactory.GetBranchCache().GetFilterSql(ctx.Branch.BranchID, "h");


                // Left joins keep vouchers whose warehouse, operator or branch row is missing; the
                // joined name columns are then null.
                string sql = "select a.*,b.WarehouseName,d.OperatorName,h.BranchName from IVT_StockProfitLoss a " +
                    "left join BSC_Warehouse b on a.DomainID=b.DomainID and a.WarehouseID=b.WarehouseID " +
                    " left join LPD_Operator d on a.DomainID=d.DomainID and a.OperatorID=d.OperatorID " +
                    " left join BSC_Branch h on a.DomainID=h.DomainID and a.BranchID=h.BranchID " +
                    " where " + filterInfo;

                return DatabaseFactory.GetCurrent().GetDataTable(sql, ht, StartIndex, MaxCount);
            }
        }

        public LeopardReturn QueryStockProfitLossItemList(int StockProfitLossID)
        {
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                LeopardRemotingRequest request = new LeopardRemotingRequest(this);
                request.AddNonRefRequestField("StockProfitLossID", StockProfitLossID);
                return request.Call();
            }
            else
            {

                // Left joins keep items whose product or spec row is missing, with null product
                // columns.
                string sql = "select a.*,b.ProductNo,b.ProductName,b.ProductUnit,b.SalesPrice,b.PurchasePrice,c.ProductSpecText"
                    + " from IVT_StockProfitLossItem a"
                    + " left join BSC_Product b on a.DomainID=b.DomainID and a.ProductID=b.ProductID "
                    + " left join BSC_ProductSpec c on a.DomainID=c.DomainID and a.ProductSpecID=c.ProductSpecID "
                    + " where a.DomainID={0:D} and a.StockProfitLossID={1:D}";
                // Both values are integers formatted into the SQL text, so no parameter table is
                // needed here.
                sql = string.Format(sql, LeopardFactory.GetDomainID(), StockProfitLossID);
                return DatabaseFactory.GetCurrent().GetDataTable(sql);
            }
        }

        /// <summary>
        /// 提交商品报损报溢单
        /// </summary>
        /// <param name="StockProfitLoss"></param>
        /// <param name="StockProfitLossItemList"></param>
        /// <returns></returns>
        public LeopardReturn SubmitStockProfitLoss(IVT_StockProfitLoss StockProfitLoss, ArrayList StockProfitLossItemList)
        {
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                LeopardRemotingRequest request = new LeopardRemotingRequest(this);
                request.AddNonRefRequestField("StockProfitLoss", StockProfitLoss);
                request.AddNonRefRequestField("StockProfitLossItemList", StockProfitLossItemList);
                return request.Call();
            }
            else
            {

                LeopardReturn lRet = new LeopardReturn();
                // With the EnableBillAuditMode system parameter on, the voucher is saved as Saved
                // to await AuditStockProfitLoss. Otherwise it is marked Committed and finished
                // with InsertFlag true, so header, items and stock changes are written in one
                // step.
                bool enableBillAudit = LeopardFactory.GetParameterCache().GetParameterBooleanValue("System", "EnableBillAuditMode");
                if (enableBillAudit)
                {
                    StockProfitLoss.Status = (int)StockProfitLossStatus.Saved;
                    return SaveStockProfitLoss(StockProfitLoss, StockProfitLossItemList);
                }
                else
                {
                    StockProfitLoss.Status = (int)StockProfitLossStatus.Committed;
                    return FinishStockProfitLoss(true, StockProfitLoss, StockProfitLossItemList);
                }
            }
        }

        /// <summary>
        /// 保存商品报损报溢单
        /// </summary>
        /// <param name="StockProfitLoss"></param>
        /// <param name="StockProfitLossItemList"></param>
        /// <returns></returns>
        public LeopardReturn SaveStockProfitLoss(IVT_StockProfitLoss StockProfitLoss, ArrayList StockProfitLossItemList)
        {
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                LeopardRemotingRequest request = new LeopardRemotingRequest(this);
                request.AddNonRefRequestField("StockProfitLoss", StockProfitLoss);
                request.AddNonRefRequestField("StockProfitLossItemList", StockProfitLossItemList);
                return request.Call();
            }
            else
            {


                // Same steps as SaveProductSplit: the caller's status is kept, a Draft with the
                // same number is replaced, and header and items are inserted in one transaction.
                LeopardReturn lrReturn = new LeopardReturn();
                LeopardReturn lReturn;

                SolroTiaUserContext ctx = SolroTiaFactory.GetSolroTiaUserContext();
                if (ctx == null)
                {
                    return lrReturn.ReturnError("用户上下文不存在");
                }

                //新建事务
                Leopard.Data.TransactionWork work = DatabaseFactory.GetCurrent().GetTransactionWork();
                lrReturn.SetTransactionWork(work);
                work.BeginTransition();


                // 先查询是否存在已保存未提交的同编号
                string sqlQueryStockProfitLossID = string.Format("select StockProfitLossID from IVT_StockProfitLoss where DomainID={0:D} and StockProfitLossNo='{1:S}' and Status={2:D}"
                    , LeopardFactory.GetDomainID(), (StockProfitLoss.StockProfitLossNo ?? string.Empty).Replace("'", "''"), (int)StockProfitLossStatus.Draft);
                // The number is embedded with quotes doubled, a null number becomes empty, and
                // only Draft rows match.
                lReturn = work.ExecuteScalar(sqlQueryStockProfitLossID);
                if (lReturn.IsUnSuccess())
                {
                    return lrReturn.ReturnError(lReturn, "查询保存状态商品报损报溢单失败");
                }

                int iStockProfitLossID = lReturn.GetIntValue();
                // A positive ID means a Draft exists; its header and items are removed before the
                // new rows go in.
                if (iStockProfitLossID > 0)
                {
                    // 先删除原有的暂存数据
                    string sqlDeleteStockProfitLoss = string.Format("delete from IVT_StockProfitLoss where DomainID={0:D} and StockProfitLossID={1:D}"
                        , LeopardFactory.GetDomainID(), iStockProfitLossID);
                    lReturn = work.ExecuteNonQuery(sqlDeleteStockProfitLoss);
                    if (lReturn.IsUnSuccess())
                    {
                        return lrReturn.ReturnError(lReturn, "删除暂存商品报损报溢单失败");
                    }

                    string sqlDeleteStockProfitLossItem = string.Format("delete from IVT_StockProfitLossItem where DomainID={0:D} and StockProfitLossID={1:D}"
                        , LeopardFactory.GetDomainID(), iStockProfitLossID);
                    lReturn = work.ExecuteNonQuery(sqlDeleteStockProfitLossItem);
                    if (lReturn.IsUnSuccess())
                    {
                        return lrReturn.ReturnError(lReturn, "删除暂存商品报损报溢明细失败");
                    }

                }

                // A BranchID of 0 falls back to the current user's branch.
                if (StockProfitLoss.BranchID == 0) StockProfitLoss.BranchID = ctx.Branch.BranchID;

                // 保存单据
                lReturn = StockProfitLoss.x.Insert(work);
                if (lReturn.IsUnSuccess())
                {
                    return lrReturn.ReturnError(lReturn, "插入商品报损报溢记录失败");
                }

                // 保存单据明细
                foreach (IVT_StockProfitLossItem entity in StockProfitLossItemList)
                {
                    // Items take the header ID read after the header insert, so the header insert
                    // must come first.
                    entity.StockProfitLossID = StockProfitLoss.StockProfitLossID;
                    lReturn = entity.x.Insert(work);
                    if (lReturn.IsUnSuccess())
                    {
                        return lrReturn.ReturnError(lReturn, "插入商品报损报溢明细记录失败");
                    }
                }

                return lrReturn.ReturnSuccess();
            }
        }

        /// <summary>
        /// 审核商品报损报溢单
        /// </summary>
        /// <param name="StockProfitLossID"></param>
        /// <param name="AuditorID"></param>
        /// <param name="AuditResult"></param>
        /// <returns></returns>
        public LeopardReturn AuditStockProfitLoss(int StockProfitLossID, int AuditorID, bool AuditResult)
        {
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                LeopardRemotingRequest request = new LeopardRemotingRequest(this);
                request.AddNonRefRequestField("StockProfitLossID", StockProfitLossID);
                request.AddNonRefRequestField("AuditorID", AuditorID);
                request.AddNonRefRequestField("AuditResult", AuditResult);
                return request.Call();
            }
            else
            {

                // Same flow as AuditProductSplit: only a Saved voucher is accepted, auditor and
                // time are set on both paths, and approval passes the stored items on to
                // FinishStockProfitLoss.
                LeopardReturn lrReturn = new LeopardReturn();
                LeopardReturn lReturn;

                // 查询状态
                IVT_StockProfitLoss StockProfitLoss = new IVT_StockProfitLoss();
                StockProfitLoss.StockProfitLossID = StockProfitLossID;
                lReturn = StockProfitLoss.x.SelectByIdentity();
                if (lReturn.IsUnSuccess())
                {
                    return lrReturn.ReturnError(lReturn, "查询商品报损报溢失败");
                }
                if (StockProfitLoss.Status != (int)StockProfitLossStatus.Saved)
                {
                    return lrReturn.ReturnError("商品报损报溢单不是待审核状态");
                }

                // 更新审核信息
                StockProfitLoss.AuditorID = AuditorID;
                StockProfitLoss.AuditTime = System.DateTime.Now;

                if (AuditResult)
                {
                    // Set before FinishStockProfitLoss is called with false, so the Committed
                    // status is part of the header it writes.
                    StockProfitLoss.Status = (int)StockProfitLossStatus.Committed;

                    // 查询出明细记录
                    EntityQueryer eq = new EntityQueryer("IVT_StockProfitLossItem");
                    eq.AddFilter("StockProfitLossID", StockProfitLossID);

                    lReturn = eq.Query();
                    if (lReturn.IsUnSuccess())
                    {
                        return lrReturn.ReturnError(lReturn, "查询商品报损报溢明细失败");
                    }

                    // 设置为已提交并完成
                    lReturn = FinishStockProfitLoss(false, StockProfitLoss, eq.EntityList);
                    if (lReturn.IsUnSuccess())
                    {
                        return lrReturn.ReturnError(lReturn, "提交商品报损报溢单失败");
                    }
                }
                else
                {
                    StockProfitLoss.Status = (int)StockProfitLossStatus.Draft;

                    // Rejection writes Draft status, auditor and time without a transaction and
                    // posts no stock change.
                    lReturn = StockProfitLoss.x.UpdateByIdentity();
                    if (lReturn.IsUnSuccess())
                    {
                        return lReturn.ReturnError(lReturn, "更新商品报损报溢状态失败");
                    }
                }

                return lrReturn.ReturnSuccess();
            }
        }
    }
}
