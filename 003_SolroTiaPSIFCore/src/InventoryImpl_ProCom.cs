/*
 * Runs the product-combine voucher workflow on InventoryImpl: searching vouchers, reading their
 * item lines, submitting, saving, auditing, finishing and cancelling them. Every public method
 * here except FinishProductCombine first checks LeopardConfigs.IsRemotingConnectMode. When it is
 * set, the method sends its arguments as named fields through a LeopardRemotingRequest and returns
 * that call's result without touching the database. Locally, SubmitProductCombine reads the
 * EnableBillAuditMode parameter and either saves the voucher at status 3 for a later
 * AuditProductCombine, or finishes it at once at status 6. Finishing records a stock-in for the
 * combined product and a stock-out for each item line, and CancelProductCombine reverses those
 * records and sets header and items to status 2.
 */
namespace SolroTia.PSIF.Core
{
    #region 引用命名空间
    using System;
    using System.Collections;
    using System.Windows.Forms;
    using System.Web;
    using System.Xml.XPath;
    using Leopard;
    using Leopard.Cache;
    using Leopard.Data;
    using Leopard.Remoting;
    using SolroTia.Core;
    #endregion


    #region 商品捆绑
    public partial class InventoryImpl
    {
        #region 查询单据列表
        public LeopardReturn QueryProductCombineList(int ProductCombineID, string ProductCombineNo, int BranchID, int WarehouseID, int ProductID,
            string FromDate, string ToDate, int Status, int StartIndex, int MaxCount)
        {
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                LeopardRemotingRequest MyRequest = new LeopardRemotingRequest(this);
                MyRequest.AddNonRefRequestField("ProductCombineID", ProductCombineID);
                MyRequest.AddNonRefRequestField("ProductCombineNo", ProductCombineNo);
                MyRequest.AddNonRefRequestField("BranchID", BranchID);
                MyRequest.AddNonRefRequestField("WarehouseID", WarehouseID);
                MyRequest.AddNonRefRequestField("ProductID", ProductID);
                MyRequest.AddNonRefRequestField("FromDate", FromDate);
                MyRequest.AddNonRefRequestField("ToDate", ToDate);
                MyRequest.AddNonRefRequestField("Status", Status);
                MyRequest.AddNonRefRequestField("StartIndex", StartIndex);
                MyRequest.AddNonRefRequestField("MaxCount", MaxCount);
                return MyRequest.Call();
            }
            else
            {
                // Every value is put in the table even when its condition is skipped, so the
                // filter below can add any condition without touching this list.
                Hashtable ParameterList = new Hashtable();
                ParameterList["DomainID"] = LeopardFactory.GetDomainID();
                ParameterList["ProductCombineID"] = ProductCombineID;
                ParameterList["ProductCombineNo"] = ProductCombineNo;
                ParameterList["BranchID"] = BranchID;
                ParameterList["WarehouseID"] = WarehouseID;
                ParameterList["ProductID"] = ProductID;
                ParameterList["FromDate"] = FromDate;
                ParameterList["ToDate"] = ToDate;
                ParameterList["Status"] = Status;

                SolroTiaUserContext userContext = SolroTiaFactory.GetSolroTiaUserContext();

                string filter = " a.DomainID=@DomainID ";
                if (ProductCombineID > 0) filter += " and a.ProductCombineID=@ProductCombineID";
                if (!string.IsNullOrEmpty(ProductCombineNo)) filter += " and a.ProductCombineNo=@ProductCombineNo";
                if (WarehouseID != 0) filter += " and a.WarehouseID=@WarehouseID";
                if (ProductID != 0) filter += " and a.ProductID=@ProductID";
                // The dates are compared as strings the caller supplies and are not parsed here;
                // both bounds are inclusive.
                if (!string.IsNullOrEmpty(FromDate)) filter += " and a.ProductCombineDate>=@FromDate";
                if (!string.IsNullOrEmpty(ToDate)) filter += " and a.ProductCombineDate<=@ToDate";
                if (Status > 0) filter += " and a.Status=@Status";
                if (BranchID > 0) filter += " and a.BranchID=@BranchID ";
                // The branch fragment uses alias "h", so the BSC_Branch join aliased h must stay
                // in the query. It is added only when a user context exists; without one, no
                // branch restriction applies.
                if (userContext != null) filter += SolroTiaFactory.GetBranchCache().GetFilterSql(userContext.Branch.BranchID, "h");

                // Left joins keep a voucher even when its warehouse, product, spec, operator or
                // branch row is missing; the joined name columns are then null.
                string comtext = "select a.*,b.WarehouseName,c.ProductNo,c.ProductName,c.ProductUnit,d.ProductSpecText,"
                        + "e.OperatorName,h.BranchName "
                        + "from IVT_ProductCombine a "
                        + "left join BSC_Warehouse b on a.DomainID=b.DomainID and a.WarehouseID=b.WarehouseID "
                        + " left join BSC_Product c on a.DomainID=c.DomainID and a.ProductID=c.ProductID "
                        + " left join BSC_ProductSpec d on a.DomainID=d.DomainID and a.ProductSpecID=d.ProductSpecID "
                        + " left join LPD_Operator e on a.DomainID=e.DomainID and a.OperatorID=e.OperatorID "
                        + " left join BSC_Branch h on a.DomainID=h.DomainID and a.BranchID=h.BranchID "
                        + " where " + filter;

                return DatabaseFactory.GetCurrent().GetDataTable(comtext, ParameterList, StartIndex, MaxCount);
            }
        }
        #endregion


        #region 查询商品捆绑单明细
        /// <summary>
        /// Lists the item lines of one combine voucher, together with product number, name, unit,
        /// prices and spec text.
        /// </summary>
        public LeopardReturn QueryProductCombineItemList(int ProductCombineID)
        {
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                LeopardRemotingRequest MyRequest = new LeopardRemotingRequest(this);
                MyRequest.AddNonRefRequestField("ProductCombineID", ProductCombineID);
                return MyRequest.Call();
            }
            else
            {
                string comtext = "select a.*,b.ProductNo,b.ProductName,b.ProductUnit,b.SalesPrice,b.PurchasePrice,c.ProductSpecText"
                        + " from IVT_ProductCombineItem a left join BSC_Product b on a.DomainID=b.DomainID and a.ProductID=b.ProductID "
                        + " left join BSC_ProductSpec c on a.DomainID=c.DomainID and a.ProductSpecID=c.ProductSpecID "
                        + " where a.DomainID={0:D} and a.ProductCombineID={1:D}";
                // Both values are integers formatted with "D", so nothing user-typed enters the
                // SQL text.
                comtext = string.Format(comtext, LeopardFactory.GetDomainID(), ProductCombineID);
                return DatabaseFactory.GetCurrent().GetDataTable(comtext);
            }
        }
        #endregion


        #region 保存提交商品捆绑单
        /// <summary>
        /// Chooses how a new combine voucher is stored. With EnableBillAuditMode on, the voucher is
        /// only saved, awaiting audit, and stock is not touched. With it off, FinishProductCombine
        /// inserts the voucher and posts its stock changes in the same call.
        /// </summary>
        public LeopardReturn SubmitProductCombine(IVT_ProductCombine ProductCombine, ArrayList ProductCombineItemList)
        {
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                LeopardRemotingRequest MyRequest = new LeopardRemotingRequest(this);
                MyRequest.AddNonRefRequestField("ProductCombine", ProductCombine);
                MyRequest.AddNonRefRequestField("ProductCombineItemList", ProductCombineItemList);
                return MyRequest.Call();
            }
            else
            {
                LeopardReturn ret = new LeopardReturn();

                bool EnableAudit = LeopardFactory.GetParameterCache().GetParameterBooleanValue("System", "EnableBillAuditMode");

                // Status 3 is the state AuditProductCombine requires. Status 6 is the state
                // written when a voucher is finished.
                if (EnableAudit)
                {
                    ProductCombine.Status = 3;
                    return this.SaveProductCombine(ProductCombine, ProductCombineItemList);
                }
                else
                {
                    ProductCombine.Status = 6;
                    return this.FinishProductCombine(true, ProductCombine, ProductCombineItemList);
                }
            }
        }
        #endregion


        #region 保存商品捆绑单
        /// <summary>
        /// Inserts a combine voucher and its item lines in one transaction, without any stock
        /// change. It first removes any draft (status 1) with the same ProductCombineNo, so saving
        /// a draft again replaces it instead of duplicating it. The caller sets Status; this method
        /// keeps whatever it is given.
        /// </summary>
        public LeopardReturn SaveProductCombine(IVT_ProductCombine ProductCombine, ArrayList ProductCombineItemList)
        {
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                LeopardRemotingRequest MyRequest = new LeopardRemotingRequest(this);
                MyRequest.AddNonRefRequestField("ProductCombine", ProductCombine);
                MyRequest.AddNonRefRequestField("ProductCombineItemList", ProductCombineItemList);
                return MyRequest.Call();
            }
            else
            {
                string comtext = null;
                LeopardReturn ret;
                LeopardReturn UpdateResult = new LeopardReturn();
                SolroTiaUserContext userContext = SolroTiaFactory.GetSolroTiaUserContext();
                // The user context is needed below, to fill in a missing BranchID.
                if (userContext == null)
                {
                    return UpdateResult.ReturnError("用户上下文不存在");
                }

                // The transaction is given to UpdateResult before it starts. No explicit commit or
                // rollback appears in this method; every exit after this point returns through
                // UpdateResult.
                TransactionWork MyTransaction = DatabaseFactory.GetCurrent().GetTransactionWork();
                UpdateResult.SetTransactionWork(MyTransaction);
                MyTransaction.BeginTransition();

                ////////////////////////////////////////////////////////////////////////////////////////////////////
                //处理暂存单据
                ////////////////////////////////////////////////////////////////////////////////////////////////////
                comtext = string.Format("select ProductCombineID from IVT_ProductCombine where DomainID={0:D} and ProductCombineNo='{1:S}' and Status={2:D}",
                        LeopardFactory.GetDomainID(), (ProductCombine.ProductCombineNo ?? string.Empty).Replace("'", "''"), 1);
                // Looks for a draft by number only, in status 1. The number has its single quotes
                // doubled because it is placed inside an SQL string literal, and a null number
                // becomes an empty string.
                ret = MyTransaction.ExecuteScalar(comtext);
                if (ret.IsUnSuccess())
                {
                    return UpdateResult.ReturnError(ret, "查询保存状态商品捆绑单失败");
                }

                int TempID = ret.GetIntValue();
                // The deletes run only when a positive ID came back. The header row is removed
                // first, then its item lines, both in the same transaction.
                if (TempID > 0)
                {
                    comtext = string.Format("delete from IVT_ProductCombine where DomainID={0:D} and ProductCombineID={1:D}",
                            LeopardFactory.GetDomainID(), TempID);
                    ret = MyTransaction.ExecuteNonQuery(comtext);
                    if (ret.IsUnSuccess())
                    {
                        return UpdateResult.ReturnError(ret, "删除暂存商品捆绑单失败");
                    }

                    comtext = string.Format("delete from IVT_ProductCombineItem where DomainID={0:D} and ProductCombineID={1:D}",
                            LeopardFactory.GetDomainID(), TempID);
                    ret = MyTransaction.ExecuteNonQuery(comtext);
                    if (ret.IsUnSuccess())
                    {
                        return UpdateResult.ReturnError(ret, "删除暂存商品捆绑明细失败");
                    }
                }

                
                ////////////////////////////////////////////////////////////////////////////////////////////////////
                //保存单据
                ////////////////////////////////////////////////////////////////////////////////////////////////////
                if (ProductCombine.BranchID == 0) ProductCombine.BranchID = userContext.Branch.BranchID;
                // A BranchID of 0 has just been replaced with the current user's branch. The item
                // loop then reads ProductCombine.ProductCombineID, so it depends on this insert
                // filling in the new ID.
                ret = ProductCombine.x.Insert(MyTransaction);
                if (ret.IsUnSuccess())
                {
                    return UpdateResult.ReturnError(ret, "插入商品捆绑记录失败");
                }

                // Each element is cast to IVT_ProductCombineItem, and an element of another type
                // throws. An empty list inserts the header alone.
                foreach (IVT_ProductCombineItem e in ProductCombineItemList)
                {
                    e.ProductCombineID = ProductCombine.ProductCombineID;

                    ret = e.x.Insert(MyTransaction);
                    if (ret.IsUnSuccess())
                    {
                        return UpdateResult.ReturnError(ret, "插入商品捆绑明细记录失败");
                    }
                }

                return UpdateResult.ReturnSuccess();
            }
        }
        #endregion


        #region 审核商品捆绑单
        /// <summary>
        /// Approves or rejects a voucher waiting at status 3; any other status returns an error
        /// without changes. The auditor and time are set before the branch, so both outcomes write
        /// them. Approval sets status 6 and hands the stored item lines to FinishProductCombine.
        /// That method updates the header and posts stock in its own transaction. Rejection puts
        /// the voucher back to status 1, where the next save or finish by the same number deletes
        /// and replaces it.
        /// </summary>
        public LeopardReturn AuditProductCombine(int ProductCombineID, int AuditorID, bool AuditResult)
        {
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                LeopardRemotingRequest MyRequest = new LeopardRemotingRequest(this);
                MyRequest.AddNonRefRequestField("ProductCombineID", ProductCombineID);
                MyRequest.AddNonRefRequestField("AuditorID", AuditorID);
                MyRequest.AddNonRefRequestField("AuditResult", AuditResult);
                return MyRequest.Call();
            }
            else
            {
                LeopardReturn ret;
                LeopardReturn UpdateResult = new LeopardReturn();

                IVT_ProductCombine o = new IVT_ProductCombine();
                o.ProductCombineID = ProductCombineID;
                // Fills o from the stored row found by ProductCombineID.
                ret = o.x.SelectByIdentity();
                if (ret.IsUnSuccess())
                {
                    return UpdateResult.ReturnError(ret, "查询商品捆绑失败");
                }
                if (o.Status != 3)
                {
                    return UpdateResult.ReturnError("商品捆绑单不是待审核状态");
                }
                o.AuditorID = AuditorID;
                o.AuditTime = DateTime.Now;                

                if (AuditResult)
                {
                    o.Status = 6;

                    // The item lines come from the database, not from the caller, so they already
                    // carry ProductCombineID for the stock records.
                    EntityQueryer eq = new EntityQueryer("IVT_ProductCombineItem");
                    eq.AddFilter("ProductCombineID", ProductCombineID);
                    ret = eq.Query();
                    if (ret.IsUnSuccess())
                    {
                        return UpdateResult.ReturnError(ret, "查询商品捆绑明细失败");
                    }

                    // With InsertFlag false, the header, including AuditorID, AuditTime and status
                    // 6, is written by UpdateByIdentity inside FinishProductCombine.
                    ret = this.FinishProductCombine(false, o, eq.EntityList);
                    if (ret.IsUnSuccess())
                    {
                        return UpdateResult.ReturnError(ret, "提交商品捆绑单失败");
                    }
                }
                else
                {
                    o.Status = 1;
                    // The rejection update runs without a transaction and touches only the header
                    // row.
                    ret = o.x.UpdateByIdentity();
                    if (ret.IsUnSuccess())
                    {
                        return ret.ReturnError(ret, "更新商品捆绑状态失败");
                    }
                }

                return UpdateResult.ReturnSuccess();
            }
        }
        #endregion        


        #region 提交商品捆绑单
        /// <summary>
        /// Writes a voucher in its final state and posts its stock changes, all in one transaction.
        /// It has no remoting branch and runs locally in either mode. With InsertFlag true it
        /// replaces any status-1 draft, then inserts the header and items. With InsertFlag false
        /// the items must already be stored, and only the header is updated. In both cases the
        /// target product is stocked in and every item is stocked out, all in the header's
        /// warehouse.
        /// </summary>
        public LeopardReturn FinishProductCombine(bool InsertFlag, IVT_ProductCombine ProductCombine, ArrayList ProductCombineItemList)
        {
            string sqlstr;
            LeopardReturn ret;
            TransactionWork MyTransaction = DatabaseFactory.GetCurrent().GetTransactionWork();
            LeopardReturn UpdateResult = new LeopardReturn(MyTransaction);

            SolroTiaUserContext userContext = SolroTiaFactory.GetSolroTiaUserContext();
            if (userContext == null)
            {
                return UpdateResult.ReturnError("用户上下文不存在");
            }

            ////////////////////////////////////////////////////////////////////////////////////////////////////
            //事务处理
            ////////////////////////////////////////////////////////////////////////////////////////////////////
            MyTransaction.BeginTransition();

            // Unlike SaveProductCombine, this draft lookup matches on either the voucher's ID or
            // its number.
            if (InsertFlag)
            {
                ////////////////////////////////////////////////////////////////////////////////////////////////////
                //处理暂存单据
                ////////////////////////////////////////////////////////////////////////////////////////////////////
                sqlstr = "select {0:S}(ProductCombineID,0) from IVT_ProductCombine where DomainID={1:D} and (ProductCombineID={2:D} or ProductCombineNo='{3:S}') and Status={4:D}";
                // SqlKeyword.IsNull supplies the database's null-replacement function name, so the
                // query text stays the same across database types.
                sqlstr = string.Format(sqlstr, SqlKeyword.IsNull, LeopardFactory.GetDomainID(),
                        ProductCombine.ProductCombineID, (ProductCombine.ProductCombineNo ?? string.Empty).Replace("'", "''"), 1);
                ret = MyTransaction.ExecuteScalar(sqlstr);
                if (ret.IsUnSuccess())
                {
                    return UpdateResult.ReturnError(ret, "查询暂存状态的销售单记录失败");
                }

                int TempID = ret.GetIntValue();
                if (TempID > 0)
                {
                    sqlstr = string.Format("delete from IVT_ProductCombine where DomainID={0:D} and ProductCombineID={1:D}",
                            LeopardFactory.GetDomainID(), TempID);
                    ret = MyTransaction.ExecuteNonQuery(sqlstr);
                    if (ret.IsUnSuccess())
                    {
                        return UpdateResult.ReturnError(ret, "删除暂存销售出库单失败");
                    }

                    sqlstr = string.Format("delete from IVT_ProductCombineItem where DomainID={0:D} and ProductCombineID={1:D}",
                            LeopardFactory.GetDomainID(), TempID);
                    ret = MyTransaction.ExecuteNonQuery(sqlstr);
                    if (ret.IsUnSuccess())
                    {
                        return UpdateResult.ReturnError(ret, "删除暂存销售出库单明细失败");
                    }
                }

                ////////////////////////////////////////////////////////////////////////////////////////////////////
                //保存商品捆绑单
                ////////////////////////////////////////////////////////////////////////////////////////////////////
                if (ProductCombine.BranchID == 0) ProductCombine.BranchID = userContext.Branch.BranchID;
                ret = ProductCombine.x.Insert(MyTransaction);
                if (ret.IsUnSuccess())
                {
                    return UpdateResult.ReturnError(ret, "插入商品捆绑单记录失败");
                }

                foreach (IVT_ProductCombineItem e in ProductCombineItemList)
                {
                    e.ProductCombineID = ProductCombine.ProductCombineID;

                    ret = e.x.Insert(MyTransaction);
                    if (ret.IsUnSuccess())
                    {
                        return UpdateResult.ReturnError(ret, "插入商品捆绑记录失败");
                    }
                }
            }
            else
            {
                // Update path, used by AuditProductCombine: the stored item rows are left as they
                // are.
                ret = ProductCombine.x.UpdateByIdentity(MyTransaction);
                if (ret.IsUnSuccess())
                {
                    return UpdateResult.ReturnError(ret, "更新商品捆绑单失败");
                }
            }


            ////////////////////////////////////////////////////////////////////////////////////////////////////
            //产生库存处理方式
            ////////////////////////////////////////////////////////////////////////////////////////////////////
            IVT_ProductStockChangeRequest req = new IVT_ProductStockChangeRequest();
            // One request object is reused for every stock change. This first use stocks in
            // ProductCombine.Quantity of the target spec.
            req.ProductSpecID = ProductCombine.ProductSpecID;
            req.WarehouseID = ProductCombine.WarehouseID;
            req.ChangeType = (int)EProductStockChangeType.StockIn;
            req.ChangeQuantity = ProductCombine.Quantity;
            req.ChangeReason = string.Empty;
            req.AssoVoucherType = (int)EVoucherType.ProductCombine;
            req.AssoVoucherNo = ProductCombine.ProductCombineNo;
            req.AssoVoucherID = ProductCombine.ProductCombineID;
            req.OperatorID = ProductCombine.OperatorID;
            ret = PSIFFactory.GetInventoryImpl().SubmitProductStockChange(MyTransaction, req);
            if (ret.IsUnSuccess())
            {
                return UpdateResult.ReturnError(ret, "提交捆绑目标商品的库存变动失败");
            }

            // Each item line stocks out its own Quantity as given; it is not multiplied by the
            // header Quantity. For example, a header Quantity of 10 with item quantities 20 and 10
            // gives +10 for the target, then -20 and -10.
            foreach (IVT_ProductCombineItem e in ProductCombineItemList)
            {
                req.ProductSpecID = e.ProductSpecID;
                req.WarehouseID = ProductCombine.WarehouseID;
                req.ChangeType = (int)EProductStockChangeType.StockOut;
                req.ChangeQuantity = e.Quantity;
                req.ChangeReason = string.Empty;
                req.AssoVoucherType = (int)EVoucherType.ProductCombine;
                req.AssoVoucherNo = ProductCombine.ProductCombineNo;
                // The item's ProductCombineID equals the header ID, set in the insert loop or read
                // from storage. So all the stock records share the voucher type, number and ID
                // that CancelProductCombine reverses by.
                req.AssoVoucherID = e.ProductCombineID;
                req.OperatorID = ProductCombine.OperatorID;
                ret = PSIFFactory.GetInventoryImpl().SubmitProductStockChange(MyTransaction, req);
                if (ret.IsUnSuccess())
                {
                    return UpdateResult.ReturnError(ret, "提交捆绑来源商品的库存变动失败");
                }
            }

            return UpdateResult.ReturnSuccess();
        }
        #endregion


        #region 撤销商品捆绑单
        /// <summary>
        /// Reverses a combine voucher. It loads the header and its item lines outside the
        /// transaction and does not check the header's status first. It then reverses every stock
        /// change tied to the voucher and sets the items and the header to status 2, in that order,
        /// inside one transaction.
        /// </summary>
        public LeopardReturn CancelProductCombine(int ProductCombineID)
        {
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                LeopardRemotingRequest MyRequest = new LeopardRemotingRequest(this);
                MyRequest.AddNonRefRequestField("ProductCombineID", ProductCombineID);
                return MyRequest.Call();
            }
            else
            {
                LeopardReturn ret;
                LeopardReturn UpdateResult = new LeopardReturn();
                TransactionWork MyTransaction = DatabaseFactory.GetCurrent().GetTransactionWork();

                IVT_ProductCombine o = new IVT_ProductCombine();
                o.ProductCombineID = ProductCombineID;
                ret = o.x.SelectByIdentity();
                if (ret.IsUnSuccess())
                {
                    return UpdateResult.ReturnError("查询商品捆绑失败");
                }

                EntityQueryer PackItemList = new EntityQueryer("IVT_ProductCombineItem");
                PackItemList.AddFilter("ProductCombineID", ProductCombineID);
                ret = PackItemList.Query();
                if (ret.IsUnSuccess())
                {
                    return UpdateResult.ReturnError(ret, "查询商品捆绑明细失败");
                }
                // A voucher with no item lines is refused before any change is made.
                if (PackItemList.EntityCount == 0)
                {
                    return UpdateResult.ReturnError("查询商品捆绑明细无记录");
                }

                MyTransaction.BeginTransition();
                UpdateResult.SetTransactionWork(MyTransaction);
                //单据的库存变动(目标商品与明细商品)都以单据ID关联，一并撤销
                ret = PSIFFactory.GetInventoryImpl().CancelProductStockChange(MyTransaction, (int)EVoucherType.ProductCombine, o.ProductCombineNo, o.ProductCombineID);
                if (ret.IsUnSuccess())
                {
                    return UpdateResult.ReturnError(ret, "撤销商品库存变动失败");
                }
                // Every item is updated before the header. A failure partway returns through
                // UpdateResult, which holds the transaction.
                foreach (IVT_ProductCombineItem e in PackItemList.EntityList)
                {
                    e.Status = 2;
                    ret = e.x.UpdateByIdentity(MyTransaction);
                    if (ret.IsUnSuccess())
                    {
                        return UpdateResult.ReturnError("更新商品捆绑单明细状态失败");
                    }
                }

                o.Status = 2;
                ret = o.x.UpdateByIdentity(MyTransaction);
                if (ret.IsUnSuccess())
                {
                    return UpdateResult.ReturnError("更新商品捆绑单状态失败");
                }

                return UpdateResult.ReturnSuccess();
            }
        }
        #endregion
    }
    #endregion
}
