using System;
using System.Data;
using System.Collections;
using Leopard.Data;
using Leopard.Cache;
using Leopard.Remoting;
using Leopard.Util;
using SolroTia.Core;

namespace SolroTia.PSIF.Core
{
    /// <summary>
    /// 销售实现类
    /// </summary>
    public class SalesImpl : LeopardRemotingService
    {
        /// <summary>
        /// 默认实例构造函数
        /// </summary>
        public SalesImpl()
        { }

        /// <summary>
        /// 查询订单记录数
        /// </summary>
        /// <param name="OrderID"></param>
        /// <param name="OrderNo"></param>
        /// <param name="BranchID"></param>
        /// <param name="AccountID"></param>
        /// <param name="SalesmanID"></param>
        /// <param name="FromDate"></param>
        /// <param name="ToDate"></param>
        /// <param name="Status"></param>
        public LeopardReturn QueryOrderCount(int OrderID, string OrderNo, int BranchID, int AccountID, int SalesmanID, string FromDate, string ToDate, int Status)
        {
            // In remote mode no SQL runs here: each argument is sent under its parameter name and
            // the remote result is returned as it is. In local mode the same arguments drive a
            // parameterised count query, so both branches must accept the same parameter set.
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                // The request is built around this instance; the fields added below are everything
                // the remote side receives, so a new parameter must be added here as well as to
                // the local query.
                LeopardRemotingRequest request = new LeopardRemotingRequest(this);
                request.AddNonRefRequestField("OrderID", OrderID);
                request.AddNonRefRequestField("OrderNo", OrderNo);
                request.AddNonRefRequestField("AccountID", AccountID);
                request.AddNonRefRequestField("BranchID", BranchID);
                request.AddNonRefRequestField("SalesmanID", SalesmanID);
                request.AddNonRefRequestField("FromDate", FromDate);
                request.AddNonRefRequestField("ToDate", ToDate);
                request.AddNonRefRequestField("Status", Status);
                // Whatever the remote call returns, success or error, goes straight back to the
                // caller without local checks.
                return request.Call();
            }
            else
            {
                //构建参数
                Hashtable parameters = new Hashtable();
                // DomainID is always bound and always filtered on, so a count never crosses
                // domains. The other values are bound even when their condition is not added
                // below; the SQL only refers to the names it actually uses.
                parameters["DomainID"] = LeopardFactory.GetDomainID();
                parameters["OrderID"] = OrderID;
                parameters["OrderNo"] = OrderNo;

                parameters["BranchID"] = BranchID;
                parameters["AccountID"] = AccountID;
                parameters["SalesmanID"] = SalesmanID;
                parameters["FromDate"] = FromDate;
                parameters["ToDate"] = ToDate;
                parameters["Status"] = Status;

                // gd may be null when there is no user context; then no branch filter is appended
                // and only the explicit BranchID condition limits which branches are counted.
                SolroTiaUserContext gd = SolroTiaFactory.GetSolroTiaUserContext();

                //构建SQL条件
                string wherestr = " a.DomainID=@DomainID ";
                // Each filter treats its zero or empty value as 'no filter': OrderID 0, an empty
                // OrderNo, AccountID 0, SalesmanID 0 and Status 0 add nothing, so calling with all
                // zeros and empty strings counts every order in the domain that the branch filter
                // allows.
                if (OrderID != 0)
                    wherestr += " and a.OrderID=@OrderID";
                // OrderNo is matched exactly here, unlike the bill queries, which wrap the bill
                // number in % for a LIKE match.
                if (!string.IsNullOrEmpty(OrderNo))
                    wherestr += " and a.OrderNo=@OrderNo";

                if (AccountID != 0)
                    wherestr += " and a.AccountID=@AccountID";

                if (SalesmanID != 0)
                    wherestr += " and a.SalesmanID=@SalesmanID";

                // Both date bounds are inclusive (>= FromDate and <= ToDate) and each is skipped
                // on its own when empty, so a single bound gives an open-ended range.
                if (!string.IsNullOrEmpty(FromDate))
                    wherestr += " and a.OrderDate>=@FromDate";

                if (!string.IsNullOrEmpty(ToDate))
                    wherestr += " and a.OrderDate<=@ToDate";

                if (Status != 0)
                    wherestr += " and a.Status=@Status";

                // BranchID filters only when positive, so a negative value behaves like 0, unlike
                // the != 0 tests above, where a negative ID would be filtered on.
                if (BranchID > 0)
                    wherestr += " and a.BranchID=@BranchID ";

                // GetFilterSql receives the user's own branch ID and the alias "h", and its text
                // is appended directly after the other conditions; "h" must match the BSC_Branch
                // join in the SQL below, which every query in this class names h.
                if (gd != null)
                    wherestr += SolroTiaFactory.GetBranchCache().GetFilterSql(gd.Branch.BranchID, "h");




                // The BSC_Branch join exists so the branch filter's alias resolves; the count
                // itself is over SLS_Order rows a. The conditions must stay identical to
                // QueryOrderList so the count matches the rows that list pages through.
                string sql = "select count(*) from SLS_Order a left join BSC_Branch h on a.DomainID=h.DomainID and a.BranchID=h.BranchID  where " + wherestr;
                //执行sql
                return DatabaseFactory.GetCurrent().ExecuteScalar(sql, parameters);
            }
        }

        /// <summary>
        /// 查询订单列表
        /// </summary>
        /// <param name="OrderID"></param>
        /// <param name="OrderNo"></param>
        /// <param name="BranchID"></param>
        /// <param name="AccountID"></param>
        /// <param name="SalesmanID"></param>
        /// <param name="FromDate"></param>
        /// <param name="ToDate"></param>
        /// <param name="Status"></param>
        /// <param name="StartIndex"></param>
        /// <param name="MaxCount"></param>
        public LeopardReturn QueryOrderList(int OrderID, string OrderNo, int BranchID, int AccountID, int SalesmanID, string FromDate, string ToDate, int Status, int StartIndex, int MaxCount)
        {
            // Same remote forwarding as QueryOrderCount, with StartIndex and MaxCount added so the
            // remote side can page the result.
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                // The remote request also carries the paging values, sent after the filter fields.
                LeopardRemotingRequest request = new LeopardRemotingRequest(this);
                request.AddNonRefRequestField("OrderID", OrderID);
                request.AddNonRefRequestField("OrderNo", OrderNo);
                request.AddNonRefRequestField("BranchID", BranchID);
                request.AddNonRefRequestField("AccountID", AccountID);
                request.AddNonRefRequestField("SalesmanID", SalesmanID);
                request.AddNonRefRequestField("FromDate", FromDate);
                request.AddNonRefRequestField("ToDate", ToDate);
                request.AddNonRefRequestField("Status", Status);
                request.AddNonRefRequestField("StartIndex", StartIndex);
                request.AddNonRefRequestField("MaxCount", MaxCount);
                return request.Call();
            }
            else
            {
                //构建参数
                Hashtable parameters = new Hashtable();
                // Parameter set identical to QueryOrderCount; the paging values are not bound but
                // passed to GetDataTable instead.
                parameters["DomainID"] = LeopardFactory.GetDomainID();
                parameters["OrderID"] = OrderID;
                parameters["OrderNo"] = OrderNo;

                parameters["BranchID"] = BranchID;
                parameters["AccountID"] = AccountID;
                parameters["SalesmanID"] = SalesmanID;
                parameters["FromDate"] = FromDate;
                parameters["ToDate"] = ToDate;
                parameters["Status"] = Status;

                SolroTiaUserContext gd = SolroTiaFactory.GetSolroTiaUserContext();

                //构建SQL条件
                string wherestr = " a.DomainID=@DomainID ";
                // These conditions repeat QueryOrderCount one for one; a change to one method's
                // filters must be made in the other or the page count and the pages stop agreeing.
                if (OrderID != 0)
                    wherestr += " and a.OrderID=@OrderID";
                if (!string.IsNullOrEmpty(OrderNo))
                    wherestr += " and a.OrderNo=@OrderNo";

                if (AccountID != 0)
                    wherestr += " and a.AccountID=@AccountID";

                if (SalesmanID != 0)
                    wherestr += " and a.SalesmanID=@SalesmanID";

                if (!string.IsNullOrEmpty(FromDate))
                    wherestr += " and a.OrderDate>=@FromDate";

                if (!string.IsNullOrEmpty(ToDate))
                    wherestr += " and a.OrderDate<=@ToDate";

                if (Status != 0)
                    wherestr += " and a.Status=@Status";

                // A positive BranchID narrows to that branch on top of whatever branch filter the
                // user context adds below.
                if (BranchID > 0)
                    wherestr += " and a.BranchID=@BranchID ";

                // Appended only when a user context exists, using alias h as in the count query.
                if (gd != null)
                    wherestr += SolroTiaFactory.GetBranchCache().GetFilterSql(gd.Branch.BranchID, "h");



                // Left joins add branch, account, salesman and operator names without dropping
                // orders whose referenced rows are missing; those columns then come back null. The
                // salesman name is aliased Salesman here, while the bill list uses SalesmanName.
                // No order by is given, so row order within and across pages is left to the
                // database.
                string sql = "select a.*,h.BranchName,b.AccountName,c.EmployeeName as Salesman,d.OperatorName"
                + " from SLS_Order a"
                + " left join BSC_Branch h on a.DomainID=h.DomainID and a.BranchID=h.BranchID "
                + " left join CRM_Account b on a.DomainID=b.DomainID and a.AccountID=b.AccountID "
                + " left join BSC_Employee c on a.DomainID=c.DomainID and a.SalesmanID=c.EmployeeID "
                + " left join LPD_Operator d on a.DomainID=d.DomainID and a.OperatorID=d.OperatorID "
                + " where " + wherestr;
                //执行sql
                return DatabaseFactory.GetCurrent().GetDataTable(sql, parameters, StartIndex, MaxCount);
            }
        }

        /// <summary>
        /// 查询订单明细列表
        /// </summary>
        /// <param name="OrderID"></param>
        public LeopardReturn QueryOrderItemList(int OrderID)
        {
            // Remote forwarding of the single OrderID filter.
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                LeopardRemotingRequest request = new LeopardRemotingRequest(this);
                request.AddNonRefRequestField("OrderID", OrderID);
                return request.Call();
            }
            else
            {
                // lr holds each step's own result and ret is the object returned, so a failing
                // step's detail is wrapped with a message via ReturnError.
                LeopardReturn lr;
                LeopardReturn ret = new LeopardReturn();

                // Filled by GetDataTable through its out parameter; it is only read after that
                // call succeeds.
                DataTable datatable = null;
                // Items are joined to product and spec rows for number, name, category, unit, spec
                // text and the raw ProductSkuPairValue, which the SKU cache step below turns into
                // readable text.
                string sql = "select a.*,b.ProductNo,b.ProductName,b.ProductCategoryID,b.ProductUnit,c.ProductSpecText,c.ProductSkuPairValue"
                + " from SLS_OrderItem a"
                + " left join BSC_Product b on a.DomainID=b.DomainID and a.ProductID=b.ProductID "
                + " left join BSC_ProductSpec c on a.DomainID=c.DomainID and a.ProductSpecID=c.ProductSpecID "
                + " where ";

                // All items of the order in this domain are returned, with no paging and no status
                // filter.
                sql += " a.DomainID=@DomainID";
                sql += " and a.OrderID=@OrderID";

                Hashtable ht = new Hashtable();
                ht["DomainID"] = LeopardFactory.GetDomainID();
                ht["OrderID"] = OrderID;

                // The overload with an out DataTable is used so the table can be post-processed
                // before being returned.
                lr = DatabaseFactory.GetCurrent().GetDataTable(sql, ht, out datatable);
                // On failure the method returns before datatable is touched, so a null table never
                // reaches the SKU step.
                if (lr.IsUnSuccess())
                {
                    return ret.ReturnError(lr, "查询商品规格列表失败");
                }

                // The fetched table goes to the product SKU config cache to add SKU pair text
                // before it is returned; the second argument is false here and in every other call
                // of this class.
                lr = PSIFFactory.GetProductSkuConfigCache().SupplyProductSkuPairTextToDataTable(datatable, false);
                if (lr.IsUnSuccess())
                {
                    return lr.ReturnError(lr, "补充商品SKU对文本失败");
                }

                // The table travels in ReturnTable, so callers read the rows from there rather
                // than from a return value.
                ret.ReturnTable = datatable;
                return ret.ReturnSuccess();
            }
        }

        /// <summary>
        /// 保存订单
        /// </summary>
        /// <param name="Order"></param>
        /// <param name="OrderItemList"></param>
        /// <returns></returns>
        public LeopardReturn SaveOrder(SLS_Order Order, ArrayList OrderItemList)
        {
            // Remote forwarding of the whole order entity and its item list.
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                LeopardRemotingRequest request = new LeopardRemotingRequest(this);
                request.AddNonRefRequestField("Order", Order);
                request.AddNonRefRequestField("OrderItemList", OrderItemList);
                return request.Call();
            }
            else
            {
                // lr collects each database step's result; ret is the single object handed back.
                LeopardReturn lr;
                LeopardReturn ret = new LeopardReturn();
                // One TransactionWork spans the order row, the removal of old items and the insert
                // of new ones, so a failure at any step rolls all of them back together.
                TransactionWork tw = DatabaseFactory.GetCurrent().GetTransactionWork();

                SolroTiaUserContext gd = SolroTiaFactory.GetSolroTiaUserContext();
                // The user context is checked before BeginTransition, so this early return leaves
                // no open transaction behind.
                if (gd == null)
                {
                    return ret.ReturnError("用户上下文不存在");
                }

                // From here on every error path calls tw.Rollback() itself before returning.
                tw.BeginTransition();

                //如果未指定分店，则使用默认分店
                if (Order.BranchID == 0) Order.BranchID = gd.Branch.BranchID;

                // Every save resets the order to the Save status, so saving an order that had
                // moved on to another status brings it back to Save.
                Order.Status = (int)ESalesOrderStatus.Save;
                // OrderID 0 marks a new order and is inserted; any other value updates the
                // existing row with that identity.
                if (Order.OrderID == 0)
                {
                    //插入订单
                    lr = Order.x.Insert(tw);
                }
                else
                {
                    //更新订单
                    lr = Order.x.UpdateByIdentity(tw);
                }

                // Header failure: roll back and report, so no item work happens for an order that
                // was not written.
                if (lr.IsUnSuccess())
                {
                    tw.Rollback();
                    return ret.ReturnError(lr, "保存订单记录失败");
                }

                // When OrderID is positive at this point, every stored item of the order is
                // deleted, so OrderItemList replaces the whole item set rather than merging with
                // it; an empty list leaves the order with no items.
                if (Order.OrderID > 0)
                {
                    // The delete is scoped by DomainID as well as OrderID.
                    string sql = "delete from SLS_OrderItem where DomainID=@DomainID and OrderID=@OrderID";
                    Hashtable parameters = new Hashtable();
                    parameters["DomainID"] = LeopardFactory.GetDomainID();
                    parameters["OrderID"] = Order.OrderID;

                    lr = tw.ExecuteNonQuery(sql, parameters);
                    if (lr.IsUnSuccess())
                    {
                        tw.Rollback();
                        return ret.ReturnError(lr, "删除订单明细失败");
                    }
                }

                // The foreach casts each element to SLS_OrderItem, so the list must hold only that
                // type or the loop throws an InvalidCastException.
                foreach (SLS_OrderItem oi in OrderItemList)
                {
                    // Each item is stamped with the order's ID before insert, tying it to this
                    // order whatever OrderID it arrived with.
                    oi.OrderID = Order.OrderID;

                    // Items are always inserted, never updated, which matches the full delete
                    // above.
                    lr = oi.x.Insert(tw);
                    if (lr.IsUnSuccess())
                    {
                        tw.Rollback();
                        return ret.ReturnError(lr, "保存订单明细失败");
                    }
                }
                // Commit happens only after the header and every item succeed.
                tw.Commit();
                return ret.ReturnSuccess();
            }
        }

        /// <summary>
        /// 删除订单
        /// </summary>
        /// <param name="OrderID"></param>
        public LeopardReturn DeleteOrder(int OrderID)
        {
            // Remote forwarding of the OrderID to delete.
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                LeopardRemotingRequest request = new LeopardRemotingRequest(this);
                request.AddNonRefRequestField("OrderID", OrderID);
                return request.Call();
            }
            else
            {
                LeopardReturn lr;
                LeopardReturn ret = new LeopardReturn();

                // Items and header are removed inside one transaction.
                TransactionWork tw = DatabaseFactory.GetCurrent().GetTransactionWork();
                // tw is attached to ret; this method calls neither Commit nor Rollback itself, so
                // every exit goes through ret.ReturnError or ret.ReturnSuccess with that
                // transaction attached.
                ret.SetTransactionWork(tw);

                tw.BeginTransition();


                // One parameter table serves both deletes below.
                Hashtable parameters = new Hashtable();
                parameters["DomainID"] = LeopardFactory.GetDomainID();
                parameters["OrderID"] = OrderID;

                // Items are deleted before the order row, both with the same DomainID and OrderID.
                string sql = "delete from SLS_OrderItem where DomainID=@DomainID and OrderID=@OrderID";
                lr = tw.ExecuteNonQuery(sql, parameters);
                if (lr.IsUnSuccess())
                {
                    return ret.ReturnError(lr, "删除订单明细失败");
                }

                // The same parameters now remove the order header.
                sql = "delete from SLS_Order where DomainID=@DomainID and OrderID=@OrderID";
                lr = tw.ExecuteNonQuery(sql, parameters);
                if (lr.IsUnSuccess())
                {
                    return ret.ReturnError(lr, "删除订单失败");
                }

                // Success is reported even when no rows matched, since neither delete checks an
                // affected-row count.
                return ret.ReturnSuccess();
            }
        }

        /// <summary>
        /// 查询销售出库单记录数
        /// </summary>
        /// <param name="BillID"></param>
        /// <param name="BillNo"></param>
        /// <param name="BranchID"></param>
        /// <param name="AccountID"></param>
        /// <param name="WarehouseID"></param>
        /// <param name="OperatorID"></param>
        /// <param name="SalesmanID"></param>
        /// <param name="FromDate"></param>
        /// <param name="ToDate"></param>
        /// <param name="Status"></param>
        /// <param name="IsClearExpire"></param>
        public LeopardReturn QueryBillSummary(int BillID, string BillNo, string BillType, int BranchID, int AccountID, int WarehouseID, int OperatorID, int SalesmanID, string FromDate, string ToDate, int Status, int IsClearExpire)
        {
            // Remote forwarding of all twelve filter values.
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                LeopardRemotingRequest request = new LeopardRemotingRequest(this);
                request.AddNonRefRequestField("BillID", BillID);
                request.AddNonRefRequestField("BillNo", BillNo);
                request.AddNonRefRequestField("BillType", BillType);
                request.AddNonRefRequestField("BranchID", BranchID);
                request.AddNonRefRequestField("AccountID", AccountID);
                request.AddNonRefRequestField("WarehouseID", WarehouseID);
                request.AddNonRefRequestField("OperatorID", OperatorID);
                request.AddNonRefRequestField("SalesmanID", SalesmanID);
                request.AddNonRefRequestField("FromDate", FromDate);
                request.AddNonRefRequestField("ToDate", ToDate);
                request.AddNonRefRequestField("Status", Status);
                request.AddNonRefRequestField("IsClearExpire", IsClearExpire);

                return request.Call();
            }
            else
            {
                //构建参数
                Hashtable parameters = new Hashtable();
                // DomainID scopes the query; the rest of the values are bound whether or not their
                // condition is added below.
                parameters["DomainID"] = LeopardFactory.GetDomainID();
                parameters["BillID"] = BillID;
                // BillNo is wrapped in % for a LIKE match, so a value of 12 matches any bill
                // number containing 12; when BillNo is empty the wrapped value is bound but
                // unused, because the like condition is skipped.
                parameters["BillNo"] = "%" + BillNo + "%";
                // BillType arrives as a string and is compared through a bound parameter.
                parameters["BillType"] = BillType;
                parameters["BranchID"] = BranchID;
                parameters["AccountID"] = AccountID;
                parameters["WarehouseID"] = WarehouseID;
                parameters["OperatorID"] = OperatorID;
                parameters["SalesmanID"] = SalesmanID;
                parameters["FromDate"] = FromDate;
                parameters["ToDate"] = ToDate;
                parameters["Status"] = Status;
                // ClearExpireDate is today's date string from DateTimeUtil; it is only referenced
                // when IsClearExpire is 1.
                parameters["ClearExpireDate"] = DateTimeUtil.GetDateString();

                SolroTiaUserContext gd = SolroTiaFactory.GetSolroTiaUserContext();

                //构建SQL条件
                string wherestr = " a.DomainID=@DomainID ";


                // Refund bills are always excluded from this summary; the refund type's integer
                // value is formatted into the SQL text rather than bound.
                wherestr += string.Format(" and a.BillType<>{0:D}", (int)BillTypeDefine.SalesRefund);


                if (BillID != 0)
                    wherestr += " and a.BillID=@BillID";
                // The like condition uses the %-wrapped value bound above.
                if (!string.IsNullOrEmpty(BillNo))
                    wherestr += " and a.BillNo like @BillNo";

                // An empty BillType adds no type filter, leaving every non-refund type in.
                if (!string.IsNullOrEmpty(BillType))
                    wherestr += " and a.BillType=@BillType";

                if (AccountID != 0)
                    wherestr += " and a.AccountID=@AccountID";

                if (WarehouseID != 0)
                    wherestr += " and a.WarehouseID=@WarehouseID";

                if (OperatorID != 0)
                    wherestr += " and a.OperatorID=@OperatorID";

                if (SalesmanID != 0)
                    wherestr += " and a.SalesmanID=@SalesmanID";

                if (!string.IsNullOrEmpty(FromDate))
                    wherestr += " and a.BillDate>=@FromDate";

                if (!string.IsNullOrEmpty(ToDate))
                    wherestr += " and a.BillDate<=@ToDate";

                if (Status != 0)
                    wherestr += " and a.Status=@Status";

                // IsClearExpire 1 keeps only bills whose ClearExpireDate is earlier than today;
                // any other value adds no date condition.
                if (IsClearExpire == 1)
                    wherestr += " and ClearExpireDate<@ClearExpireDate";

                // A positive BranchID narrows to one branch, on top of the user's branch filter
                // below.
                if (BranchID > 0)
                    wherestr += " and a.BranchID=@BranchID ";

                // Appended only when a user context exists; it relies on the BSC_Branch join
                // aliased h below.
                if (gd != null)
                    wherestr += SolroTiaFactory.GetBranchCache().GetFilterSql(gd.Branch.BranchID, "h");



                // Returns one row of three values: the bill count and the sums of TotalQuantity
                // and TotalActualAmount; {0:S} becomes SqlKeyword.IsNull so an empty match gives 0
                // instead of null sums. These are the totals for the pages QueryBillList returns
                // with the same filters.
                string sql = "select count(*) as TotalCount,{0:S}(sum(a.TotalQuantity),0) as TotalQuantity,{0:S}(sum(a.TotalActualAmount),0) as TotalActualAmount"
                + " from SLS_Bill a"
                + " left join BSC_Branch h on a.DomainID=h.DomainID and a.BranchID=h.BranchID "
                + " where " + wherestr;

                // Only the null-function name is formatted in; all filter values stay bound
                // parameters.
                sql = string.Format(sql, SqlKeyword.IsNull);
                //执行sql
                return DatabaseFactory.GetCurrent().ExecuteMultiScalar(sql, parameters);
            }
        }

        /// <summary>
        /// 查询销售出库单列表
        /// </summary>
        /// <param name="BillID"></param>
        /// <param name="BillNo"></param>
        /// <param name="BranchID"></param>
        /// <param name="AccountID"></param>
        /// <param name="WarehouseID"></param>
        /// <param name="OperatorID"></param>
        /// <param name="SalesmanID"></param>
        /// <param name="FromDate"></param>
        /// <param name="ToDate"></param>
        /// <param name="Status"></param>
        /// <param name="IsClearExpire"></param>
        /// <param name="StartIndex"></param>
        /// <param name="MaxCount"></param>
        public LeopardReturn QueryBillList(int BillID, string BillNo, string BillType, int BranchID, int AccountID, int WarehouseID, int OperatorID, int SalesmanID, string FromDate, string ToDate, int Status, int IsClearExpire, int StartIndex, int MaxCount)
        {
            // Remote forwarding of the filters plus StartIndex and MaxCount.
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                LeopardRemotingRequest request = new LeopardRemotingRequest(this);
                request.AddNonRefRequestField("BillID", BillID);
                request.AddNonRefRequestField("BillNo", BillNo);
                request.AddNonRefRequestField("BillType", BillType);
                request.AddNonRefRequestField("BranchID", BranchID);
                request.AddNonRefRequestField("AccountID", AccountID);
                request.AddNonRefRequestField("WarehouseID", WarehouseID);
                request.AddNonRefRequestField("OperatorID", OperatorID);
                request.AddNonRefRequestField("SalesmanID", SalesmanID);
                request.AddNonRefRequestField("FromDate", FromDate);
                request.AddNonRefRequestField("ToDate", ToDate);
                request.AddNonRefRequestField("Status", Status);
                request.AddNonRefRequestField("IsClearExpire", IsClearExpire);
                request.AddNonRefRequestField("StartIndex", StartIndex);
                request.AddNonRefRequestField("MaxCount", MaxCount);
                return request.Call();
            }
            else
            {
                //构建参数
                Hashtable parameters = new Hashtable();
                parameters["DomainID"] = LeopardFactory.GetDomainID();
                parameters["BillID"] = BillID;
                // Same %-wrapping as QueryBillSummary, so both methods apply the same LIKE rule to
                // BillNo.
                parameters["BillNo"] = "%" + BillNo + "%";
                parameters["BillType"] = BillType;
                parameters["BranchID"] = BranchID;
                parameters["AccountID"] = AccountID;
                parameters["WarehouseID"] = WarehouseID;
                parameters["OperatorID"] = OperatorID;
                parameters["SalesmanID"] = SalesmanID;
                parameters["FromDate"] = FromDate;
                parameters["ToDate"] = ToDate;
                parameters["Status"] = Status;
                parameters["ClearExpireDate"] = DateTimeUtil.GetDateString();

                SolroTiaUserContext gd = SolroTiaFactory.GetSolroTiaUserContext();

                //构建SQL条件
                string wherestr = " a.DomainID=@DomainID ";

                // Refunds are excluded exactly as in QueryBillSummary; the two where clauses must
                // stay identical so the summary's count matches this list.
                wherestr += string.Format(" and a.BillType<>{0:D}", (int)BillTypeDefine.SalesRefund);

                if (BillID != 0)
                    wherestr += " and a.BillID=@BillID";
                if (!string.IsNullOrEmpty(BillNo))
                    wherestr += " and a.BillNo like @BillNo";

                if (!string.IsNullOrEmpty(BillType))
                    wherestr += " and a.BillType=@BillType";

                if (AccountID != 0)
                    wherestr += " and a.AccountID=@AccountID";

                if (WarehouseID != 0)
                    wherestr += " and a.WarehouseID=@WarehouseID";

                if (OperatorID != 0)
                    wherestr += " and a.OperatorID=@OperatorID";

                if (SalesmanID != 0)
                    wherestr += " and a.SalesmanID=@SalesmanID";

                if (!string.IsNullOrEmpty(FromDate))
                    wherestr += " and a.BillDate>=@FromDate";

                if (!string.IsNullOrEmpty(ToDate))
                    wherestr += " and a.BillDate<=@ToDate";

                if (Status != 0)
                    wherestr += " and a.Status=@Status";

                // Overdue filter on ClearExpireDate against today's date string, as in the
                // summary.
                if (IsClearExpire == 1)
                    wherestr += " and ClearExpireDate<@ClearExpireDate";

                if (BranchID > 0)
                    wherestr += " and a.BranchID=@BranchID ";

                if (gd != null)
                    wherestr += SolroTiaFactory.GetBranchCache().GetFilterSql(gd.Branch.BranchID, "h");



                // Extra joins add branch, account, salesman (as SalesmanName), operator and
                // warehouse names; BSC_WorkTerm f is joined only to reach BSC_Terminal g, so
                // TerminalName comes from the bill's work term. Rows are ordered newest first by
                // BillDate, then BillTime.
                string sql = "select a.*,h.BranchName,b.AccountName,c.EmployeeName as SalesmanName,d.OperatorName,e.WarehouseName,g.TerminalName"
                + " from SLS_Bill a"
                + " left join BSC_Branch h on a.DomainID=h.DomainID and a.BranchID=h.BranchID "
                + " left join CRM_Account b on a.DomainID=b.DomainID and a.AccountID=b.AccountID "
                + " left join BSC_Employee c on a.DomainID=c.DomainID and a.SalesmanID=c.EmployeeID "
                + " left join LPD_Operator d on a.DomainID=d.DomainID and a.OperatorID=d.OperatorID "
                + " left join BSC_Warehouse e on a.DomainID=e.DomainID and a.WarehouseID=e.WarehouseID "
                + " left join BSC_WorkTerm f on a.DomainID=f.DomainID and a.WorkTermID=f.WorkTermID "
                + " left join BSC_Terminal g on f.DomainID=g.DomainID and f.TerminalID=g.TerminalID "
                + " where " + wherestr + " order by a.BillDate desc,a.BillTime desc";
                //执行sql
                return DatabaseFactory.GetCurrent().GetDataTable(sql, parameters, StartIndex, MaxCount);
            }
        }

        /// <summary>
        /// 查询销售出库单明细列表
        /// </summary>
        /// <param name="BillID"></param>
        public LeopardReturn QueryBillItemList(int BillID)
        {
            // Remote forwarding of the BillID.
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                LeopardRemotingRequest request = new LeopardRemotingRequest(this);
                request.AddNonRefRequestField("BillID", BillID);
                return request.Call();
            }
            else
            {
                LeopardReturn lr;
                LeopardReturn ret = new LeopardReturn();

                DataTable datatable = null;

                // Only DomainID and BillID are needed; there is no paging.
                Hashtable parameters = new Hashtable();
                parameters["DomainID"] = LeopardFactory.GetDomainID();
                parameters["BillID"] = BillID;

                #region 构建SQL条件表达式
                // All items of one bill, scoped by domain.
                string wherestr = " a.DomainID=@DomainID";
                wherestr += " and a.BillID=@BillID";
                #endregion

                #region 构建SQL
                // Besides product and spec columns, the item's stock detail row is joined to
                // expose its BatchNo as StockDetailBatchNo; items with no stock detail get null
                // there. Product purchase, last and average cost prices are included too.
                string sql = "select a.*,b.ProductNo,b.ProductName,b.ProductUnit,b.ProductCategoryID,b.PurchasePrice,b.LastCostPrice,b.AverageCostPrice, c.ProductSpecText,c.ProductSkuPairValue,d.BatchNo as StockDetailBatchNo "
                + " from SLS_BillItem a"
                + " left join BSC_Product b on a.DomainID=b.DomainID and a.ProductID=b.ProductID "
                + " left join BSC_ProductSpec c on a.DomainID=c.DomainID and a.ProductSpecID=c.ProductSpecID "
                + " left join IVT_ProductStockDetail d on a.DomainID=d.DomainID and a.ProductStockDetailID=d.ProductStockDetailID "
                + " where {0:S}";

                // {0:S} in the SQL is filled with the where clause built above.
                sql = string.Format(sql, wherestr);
                #endregion

                #region 执行SQL
                // The out-table overload is used so SKU text can be added before returning.
                lr = DatabaseFactory.GetCurrent().GetDataTable(sql, parameters, out datatable);
                if (lr.IsUnSuccess())
                {
                    return ret.ReturnError(lr, "查询商品规格列表失败");
                }
                #endregion

                // SKU pair text is added to the item rows the same way as for order items.
                lr = PSIFFactory.GetProductSkuConfigCache().SupplyProductSkuPairTextToDataTable(datatable, false);
                if (lr.IsUnSuccess())
                {
                    return lr.ReturnError(lr, "补充商品SKU对文本失败");
                }

                // Rows are returned in ReturnTable.
                ret.ReturnTable = datatable;
                return ret.ReturnSuccess();
            }
        }

        /// <summary>
        /// 查询销售出库单明细扩展列表
        /// </summary>
        /// <param name="BillID"></param>
        public LeopardReturn QueryBillItemListEx(int BillID)
        {
            // Remote forwarding of the BillID.
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                LeopardRemotingRequest request = new LeopardRemotingRequest(this);
                request.AddNonRefRequestField("BillID", BillID);
                return request.Call();
            }
            else
            {
                //构建参数
                Hashtable parameters = new Hashtable();
                // Only DomainID and BillID are bound.
                parameters["DomainID"] = LeopardFactory.GetDomainID();
                parameters["BillID"] = BillID;


                #region 构建SQL条件表达式
                // All items of one bill in this domain.
                string wherestr = " a.DomainID=@DomainID";

                wherestr += " and a.BillID=@BillID";


                #endregion
                //构建SQL
                string sql = "select a.*,b.BillNo,b.BillType,b.BillDate,b.BillTime,c.ProductNo,c.ProductName,c.ProductUnit,"
                + " d.ProductSpecText,e.WarehouseName,f.EmployeeName as SalesmanName,g.OperatorName,h.AccountName"
                + " from SLS_BillItem a"
                + " left join SLS_Bill b on a.DomainID=b.DomainID and b.BillID=a.BillID "
                + " left join BSC_Product c on a.DomainID=c.DomainID and c.ProductID=a.ProductID "
                + " left join BSC_ProductSpec d on a.DomainID=d.DomainID and d.ProductSpecID=a.ProductSpecID "
                + " left join BSC_Warehouse e on b.DomainID=e.DomainID and e.WarehouseID=b.WarehouseID "
                + " left join BSC_Employee f on b.DomainID=f.DomainID and f.EmployeeID=b.SalesmanID "
                + " left join LPD_Operator g on b.DomainID=g.DomainID and g.OperatorID=b.OperatorID "
                + " left join CRM_Account h on b.DomainID=h.DomainID and h.AccountID=b.AccountID "
                + " where {0:S}";
                // Each item is joined to its bill b, and warehouse, salesman, operator and account
                // names come from the bill's columns, not the item's. Unlike QueryBillItemList,
                // the result is returned as fetched, with no SKU text step.
                sql = string.Format(sql, wherestr);
                //执行sql
                return DatabaseFactory.GetCurrent().GetDataTable(sql, parameters);
            }
        }

        /// <summary>
        /// 保存销售出库单
        /// </summary>
        /// <param name="Bill"></param>
        /// <param name="BillItemList"></param>
        /// <returns></returns>
        public LeopardReturn SaveBill(SLS_Bill Bill, ArrayList BillItemList)
        {
            // Remote forwarding of the bill entity and its item list.
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                LeopardRemotingRequest request = new LeopardRemotingRequest(this);
                request.AddNonRefRequestField("Bill", Bill);
                request.AddNonRefRequestField("BillItemList", BillItemList);
                return request.Call();
            }
            else
            {
                LeopardReturn lr;
                LeopardReturn ret = new LeopardReturn();

                #region 检查软件上下文
                // The software context is required only for retail bills, because their TerminalID
                // is read from it below; other bill types go on even without it.
                SolroTiaSoftwareContext gs = SolroTiaFactory.GetSolroTiaSoftwareContext();
                if (Bill.BillType == (int)BillTypeDefine.SalesRetail && gs == null)
                {
                    return ret.ReturnError("软件上下文不存在");
                }
                #endregion

                #region 检查用户上下文
                // A user context is required for every bill type, since it supplies the default
                // branch.
                SolroTiaUserContext gd = SolroTiaFactory.GetSolroTiaUserContext();
                if (gd == null)
                {
                    return ret.ReturnError("用户上下文不存在");
                }
                #endregion



                // Duplicate removal, header insert and item inserts all share this transaction.
                TransactionWork tw = DatabaseFactory.GetCurrent().GetTransactionWork();
                // tw is attached to ret; no explicit Commit or Rollback appears in this method, so
                // every exit is a ret.ReturnError or ret.ReturnSuccess with tw attached.
                ret.SetTransactionWork(tw);

                // Both context checks run before this point, so their early returns happen before
                // anything is written.
                tw.BeginTransition();



                #region 重复单据检查
                // Duplicate check: a bill already stored in Saved status under the same BillNo in
                // this domain is looked up inside the transaction.
                Hashtable ht = new Hashtable();
                ht["DomainID"] = LeopardFactory.GetDomainID();
                ht["BillNo"] = Bill.BillNo;
                ht["Status"] = (int)BillStatusDefine.Saved;
                // Only Saved bills match; a bill with the same number in any other status is not
                // considered.
                string sql = "select BillID from SLS_Bill where DomainID=@DomainID and BillNo=@BillNo and Status=@Status";
                lr = tw.ExecuteScalar(sql, ht);
                if (lr.IsUnSuccess())
                {
                    return ret.ReturnError(lr, "查询保存状态销售出库单失败");
                }

                // A positive ID means such a Saved bill exists.
                int LocalBillID = lr.GetIntValue();
                // The found Saved bill and its items are deleted, so the incoming bill replaces it
                // under the same number rather than adding a second copy.
                if (LocalBillID > 0)
                {
                    //删除
                    ht = new Hashtable();
                    ht["DomainID"] = LeopardFactory.GetDomainID();
                    ht["BillID"] = LocalBillID;
                    // The header is deleted first, then the items, both by the found BillID.
                    sql = "delete from SLS_Bill where DomainID=@DomainID and BillID=@BillID";
                    lr = tw.ExecuteNonQuery(sql, ht);
                    if (lr.IsUnSuccess())
                    {
                        return ret.ReturnError(lr, "删除暂存销售出库单失败");
                    }

                    // The same ht, holding DomainID and the found BillID, removes the item rows.
                    sql = "delete from SLS_BillItem where DomainID=@DomainID and BillID=@BillID";
                    lr = tw.ExecuteNonQuery(sql, ht);
                    if (lr.IsUnSuccess())
                    {
                        return ret.ReturnError(lr, "删除暂存销售出库单明细失败");
                    }
                }
                #endregion

                //如果未指定分店，则使用默认分店
                if (Bill.BranchID == 0) Bill.BranchID = gd.Branch.BranchID;




                // Retail bills take the terminal from the software context, which was checked to
                // be non-null for this bill type above.
                if (Bill.BillType == (int)BillTypeDefine.SalesRetail)
                {
                    Bill.TerminalID = gs.Terminal.TerminalID;

                }


                #region 写入销售出库单主记录
                //写入销售出库单主记录
                lr = Bill.x.Insert(tw);
                // SaveBill always inserts the header, never updates it; re-saving relies on the
                // delete above having removed the earlier Saved copy.
                if (lr.IsUnSuccess())
                {
                    return ret.ReturnError(lr, "插入销售出库单记录失败");
                }
                #endregion


                #region 写入销售出库单明细
                // Items are inserted after the header, so they can take its BillID.
                foreach (SLS_BillItem bi in BillItemList)
                {
                    // Each item gets the bill's ID and branch, so items carry the branch resolved
                    // above, including the default from the user context; the statistics queries
                    // later filter on this item branch.
                    bi.BillID = Bill.BillID;
                    bi.BranchID = Bill.BranchID;
                    lr = bi.x.Insert(tw);
                    if (lr.IsUnSuccess())
                    {
                        return ret.ReturnError(lr, "插入销售出库单明细记录失败");
                    }
                }
                #endregion

                // Saving records no stock, cost or finance effects; those happen only in
                // ProcessBill.
                return ret.ReturnSuccess();
            }
        }


        /// <summary>
        /// 销售出库单收款
        /// </summary>
        /// <param name="Bill"></param>
        /// <param name="BillItemList"></param>
        /// <returns></returns>
        public LeopardReturn PayBill(SLS_Bill Bill, ArrayList BillItemList)
        {
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                LeopardRemotingRequest request = new LeopardRemotingRequest(this);
                request.AddNonRefRequestField("Bill", Bill);
                request.AddNonRefRequestField("BillItemList", BillItemList);
                return request.Call();
            }
            else
            {
                // Payment marks the bill Payed before processing; since that is not WaitAudit,
                // ProcessBill takes its insert path.
                Bill.Status = (int)BillStatusDefine.Payed;

                // ProcessBill does all the writing for the payment.
                return ProcessBill(Bill, BillItemList);
            }
        }
        /// <summary>
        /// 销售出库单结算
        /// </summary>
        /// <param name="Bill"></param>
        /// <param name="BillItemList"></param>
        public LeopardReturn SubmitBill(SLS_Bill Bill, ArrayList BillItemList)
        {
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                LeopardRemotingRequest request = new LeopardRemotingRequest(this);
                request.AddNonRefRequestField("Bill", Bill);
                request.AddNonRefRequestField("BillItemList", BillItemList);
                return request.Call();
            }
            else
            {
                LeopardReturn ret = new LeopardReturn();

                // The system parameter EnableBillAuditMode chooses the path: true parks the bill
                // as WaitAudit through SaveBill, with no stock or finance effects yet; false sets
                // WaitClear and posts it at once through ProcessBill.
                bool EnableAudit = LeopardFactory.GetParameterCache().GetParameterBooleanValue("System", "EnableBillAuditMode");
                if (EnableAudit)
                {
                    // A WaitAudit bill is later picked up by AuditBill, which checks for exactly
                    // this status.
                    Bill.Status = (int)BillStatusDefine.WaitAudit;
                    // SaveBill's duplicate removal matches Saved status only, so an earlier Saved
                    // draft with this BillNo is replaced by the WaitAudit bill.
                    return SaveBill(Bill, BillItemList);
                }

                // Without audit mode the bill is posted as WaitClear, one of the two statuses the
                // statistics and CancelBill treat as posted.
                Bill.Status = (int)BillStatusDefine.WaitClear;
                return ProcessBill(Bill, BillItemList);
            }
        }

        /// <summary>
        /// 审核销售出库单
        /// </summary>
        /// <param name="BillID"></param>
        /// <param name="AuditorID"></param>
        /// <param name="AuditResult"></param>
        public LeopardReturn AuditBill(int BillID, int AuditorID, bool AuditResult)
        {
            // Remote forwarding of the BillID, auditor and result.
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                LeopardRemotingRequest request = new LeopardRemotingRequest(this);
                request.AddNonRefRequestField("BillID", BillID);
                request.AddNonRefRequestField("AuditorID", AuditorID);
                request.AddNonRefRequestField("AuditResult", AuditResult);
                return request.Call();
            }
            else
            {
                LeopardReturn lr;
                LeopardReturn ret = new LeopardReturn();

                // The bill is reloaded from the database by ID, so only the stored status and
                // fields count, not anything the caller holds.
                SLS_Bill bill = new SLS_Bill();
                bill.BillID = BillID;

                // This read runs outside any transaction; ProcessBill opens its own afterwards.
                lr = bill.x.SelectByIdentity();
                if (lr.IsUnSuccess())
                {
                    return ret.ReturnError(lr, "查询销售出库单失败");
                }



                // Only WaitAudit bills can be audited; any other status is refused before anything
                // changes.
                if (bill.Status != (int)BillStatusDefine.WaitAudit)
                {
                    return ret.ReturnError("销售出库单不是待审核状态");
                }

                // Auditor and time are set for both outcomes; on approval they are saved by
                // ProcessBill's header updates.
                bill.AuditorID = AuditorID;
                bill.AuditTime = DateTime.Now;

                // A rejection returns the bill to Saved and updates only the header; items, stock
                // and finances are untouched.
                if (!AuditResult)
                {
                    // Saved lets the bill be edited and submitted again through SaveBill or
                    // SubmitBill.
                    bill.Status = (int)BillStatusDefine.Saved;
                    lr = bill.x.UpdateByIdentity();
                    if (lr.IsUnSuccess())
                    {
                        return lr.ReturnError(lr, "更新销售出库单状态失败");
                    }

                    return ret.ReturnSuccess();
                }


                // On approval the stored items of the bill are loaded.
                EntityQueryer eqBillItem = new EntityQueryer("SLS_BillItem");
                eqBillItem.AddFilter("BillID", BillID);

                // Items are read outside a transaction, like the header.
                lr = eqBillItem.Query();
                if (lr.IsUnSuccess())
                {
                    return ret.ReturnError(lr, "查询销售出库单明细失败");
                }

                // The bill goes to ProcessBill still in WaitAudit status, which makes ProcessBill
                // update the existing header and item rows instead of inserting new ones.
                return ProcessBill(bill, eqBillItem.EntityList);


            }
        }

        /// <summary>
        /// 处理销售出库单
        /// </summary>
        /// <param name="Bill"></param>
        /// <param name="BillItems"></param>
        protected LeopardReturn ProcessBill(SLS_Bill Bill, ArrayList BillItems)
        {
            // Shared by PayBill, SubmitBill and AuditBill; it writes the bill and all its side
            // effects in one transaction.
            LeopardReturn lr;
            // A fresh TransactionWork from the current database holds every write of the posting.
            TransactionWork tw = DatabaseFactory.GetCurrent().GetTransactionWork();
            // tw is given to ret at construction; ProcessBill never calls Commit or Rollback
            // itself, so every exit goes through ret.ReturnError or ret.ReturnSuccess with that
            // transaction attached.
            LeopardReturn ret = new LeopardReturn(tw);

            // Retail bills post as SalesRetailOut and every other type as SalesBatchOut; this
            // voucher type tags the stock, point and finance changes, and CancelBill computes it
            // the same way to reverse them.
            int AssoVoucherType = Bill.BillType == (int)BillTypeDefine.SalesRetail ? (int)VoucherTypeDefine.SalesRetailOut : (int)VoucherTypeDefine.SalesBatchOut;

            #region 检查软件上下文
            // Retail bills need the software context for the terminal ID and the terminal's
            // finance account.
            SolroTiaSoftwareContext gs = SolroTiaFactory.GetSolroTiaSoftwareContext();
            if (Bill.BillType == (int)BillTypeDefine.SalesRetail && gs == null)
            {
                return ret.ReturnError("软件上下文不存在");
            }
            #endregion

            #region 检查用户上下文
            // A user context is needed for the default branch.
            SolroTiaUserContext gd = SolroTiaFactory.GetSolroTiaUserContext();
            if (gd == null)
            {
                return ret.ReturnError("用户上下文不存在");
            }
            #endregion

            // The transaction starts only after both checks, so their early returns happen before
            // anything is written.
            tw.BeginTransition();


            #region 重复单据检查
            // Unlike SaveBill, this check matches a Saved bill by BillID or by BillNo, so a draft
            // stored under either key is removed before the bill is posted.
            Hashtable ht = new Hashtable();
            ht["DomainID"] = LeopardFactory.GetDomainID();
            ht["BillID"] = Bill.BillID;
            ht["BillNo"] = Bill.BillNo;
            ht["Status"] = (int)BillStatusDefine.Saved;
            // {0:S} becomes SqlKeyword.IsNull, wrapping BillID with a 0 default.
            string sql = string.Format("select {0:S}(BillID,0) from SLS_Bill where DomainID=@DomainID and (BillID=@BillID or BillNo=@BillNo) and Status=@Status", SqlKeyword.IsNull);
            lr = tw.ExecuteScalar(sql, ht);
            if (lr.IsUnSuccess())
            {
                return ret.ReturnError(lr, "查询暂存状态的销售单记录失败");
            }

            // A positive ID means a Saved draft exists and is removed with its items.
            int LocalBillID = lr.GetIntValue();
            if (LocalBillID > 0)
            {
                //删除
                ht = new Hashtable();
                ht["DomainID"] = LeopardFactory.GetDomainID();
                ht["BillID"] = LocalBillID;
                // The header of the Saved draft is deleted first.
                sql = "delete from SLS_Bill where DomainID=@DomainID and BillID=@BillID";
                lr = tw.ExecuteNonQuery(sql, ht);
                if (lr.IsUnSuccess())
                {
                    return ret.ReturnError(lr, "删除暂存销售出库单失败");
                }

                // Then its items, using the same DomainID and BillID parameters.
                sql = "delete from SLS_BillItem where DomainID=@DomainID and BillID=@BillID";
                lr = tw.ExecuteNonQuery(sql, ht);
                if (lr.IsUnSuccess())
                {
                    return ret.ReturnError(lr, "删除暂存销售出库单明细失败");
                }
            }
            #endregion




            // A WaitAudit bill comes from AuditBill and already exists with its items, so the
            // header and items are updated in place and the status becomes WaitClear. Within this
            // class any other incoming status (Payed from PayBill, WaitClear from SubmitBill)
            // takes the insert path.
            if (Bill.Status == (int)BillStatusDefine.WaitAudit)
            {
                // Approved bills become WaitClear, not Payed.
                Bill.Status = (int)BillStatusDefine.WaitClear;

                // The update also saves the auditor and audit time set by AuditBill.
                lr = Bill.x.UpdateByIdentity(tw);
                if (lr.IsUnSuccess())
                {
                    return ret.ReturnError(lr, "更新销售出库单记录失败");
                }


                // Items loaded by AuditBill are rewritten with the bill's ID and branch.
                foreach (SLS_BillItem bi in BillItems)
                {
                    bi.BillID = Bill.BillID;
                    bi.BranchID = Bill.BranchID;
                    lr = bi.x.UpdateByIdentity(tw);
                    if (lr.IsUnSuccess())
                    {
                        return ret.ReturnError(lr, "更新销售出库单明细记录失败");
                    }
                }
            }
            else
            {
                //如果未指定分店，则使用默认分店
                if (Bill.BranchID == 0) Bill.BranchID = gd.Branch.BranchID;




                // New bills: retail ones take the terminal ID from the software context.
                if (Bill.BillType == (int)BillTypeDefine.SalesRetail)
                {
                    Bill.TerminalID = gs.Terminal.TerminalID;

                }


                #region 写入销售出库单主记录
                //写入销售出库单主记录
                lr = Bill.x.Insert(tw);
                // A failed header insert stops before any items or stock changes.
                if (lr.IsUnSuccess())
                {
                    return ret.ReturnError(lr, "插入销售出库单记录失败");
                }
                #endregion


                #region 写入销售出库单明细
                // Items are inserted after the header so they carry its BillID and branch.
                foreach (SLS_BillItem bi in BillItems)
                {
                    bi.BillID = Bill.BillID;
                    bi.BranchID = Bill.BranchID;
                    lr = bi.x.Insert(tw);
                    if (lr.IsUnSuccess())
                    {
                        return ret.ReturnError(lr, "插入销售出库单明细记录失败");
                    }
                }
                #endregion
            }

            #region 销售出库单明细处理
            //销售出库单明细处理
            foreach (SLS_BillItem bi in BillItems)
            {
                //商品库存变动变更
                IVT_ProductStockChangeRequest psc = new IVT_ProductStockChangeRequest();
                // One stock-out request per item: the item's spec, the bill's warehouse, the
                // item's actual price and quantity, tagged with the voucher type, BillNo and the
                // item's ID.
                psc.ProductSpecID = bi.ProductSpecID;
                psc.WarehouseID = Bill.WarehouseID;
                psc.ChangeType = (int)StockChangeTypeDefine.SalesOut;
                // The actual selling price goes into ChangePrice.
                psc.ChangePrice = bi.ActualPrice;
                // Quantity is passed as stored, with no sign change, unlike the refund path.
                psc.ChangeQuantity = bi.Quantity;
                psc.ChangeReason = string.Empty;
                psc.AssoVoucherType = AssoVoucherType;
                psc.AssoVoucherNo = Bill.BillNo;
                // The item ID is the key CancelBill later uses, together with the voucher type and
                // BillNo, to reverse this change.
                psc.AssoVoucherID = bi.BillItemID;
                psc.OperatorID = Bill.OperatorID;
                // Passes on the item's chosen stock detail row, the same row QueryBillItemList
                // joins for its batch number.
                psc.ProductStockDetailID = bi.ProductStockDetailID;

                // SubmitProductStockChange runs in the same tw; on success psc carries back
                // CostPrice and CostAmount.
                lr = PSIFFactory.GetInventoryImpl().SubmitProductStockChange(tw, psc);
                if (lr.IsUnSuccess())
                {
                    return ret.ReturnError(lr, "提交商品库存变动失败");
                }

                // The inventory step's cost is copied onto the item before the profit pass below
                // reads it.
                bi.CostPrice = psc.CostPrice;
                bi.CostAmount = psc.CostAmount;
            }
            #endregion


            #region 根据进货成本更新单据明细和主表的成本和利润
            //根据进货成本更新单据明细和主表的成本和利润
            Bill.TotalCostAmount = 0;

            // Second pass over the items, after all stock changes, to set cost fallbacks, item
            // profit and the bill's cost total.
            foreach (SLS_BillItem bi in BillItems)
            {
                // CostAmount 0 means the inventory step gave no cost; the item's actual selling
                // price is then used as cost.
                if (bi.CostAmount == 0)
                {
                    // E.g. ActualPrice 12.5 and Quantity 4 set CostPrice 12.5 and CostAmount from
                    // 50, so such an item's profit is its Amount minus that cost.
                    bi.CostPrice = bi.ActualPrice;
                    bi.CostAmount = PSIFUtil.CutToAmount(bi.CostPrice * bi.Quantity);
                }

                // Profit is Amount minus CostAmount through PSIFUtil.CutToAmount; e.g. Amount 200
                // and CostAmount 150 give Profit 50.
                bi.Profit = PSIFUtil.CutToAmount(bi.Amount - bi.CostAmount);
                // ProfitRate is Profit/Amount rounded to 4 places and 0 when Amount is not
                // positive; the example above gives 0.25.
                bi.ProfitRate = bi.Amount > 0 ? System.Math.Round(bi.Profit / bi.Amount, 4) : 0;

                // Each item row is updated with its final cost and profit inside tw.
                lr = bi.x.UpdateByIdentity(tw);
                if (lr.IsUnSuccess())
                {
                    return ret.ReturnError(lr, "更新单据明细成本价格和成本金额失败");
                }

                // TotalCostAmount was reset to 0 before the loop, so it is rebuilt from the items'
                // final costs on every run.
                Bill.TotalCostAmount += bi.CostAmount;
            }

            // Header profit uses TotalActualAmount as given on the bill, not a sum of item
            // Amounts; e.g. TotalActualAmount 300 and TotalCostAmount 240 give TotalProfitAmount
            // 60.
            Bill.TotalProfitAmount = Bill.TotalActualAmount - Bill.TotalCostAmount;
            // Same 4-place rate rule as the items: 60/300 gives 0.2, and a non-positive
            // TotalActualAmount gives 0.
            Bill.ProfitRate = Bill.TotalActualAmount > 0 ? System.Math.Round(Bill.TotalProfitAmount / Bill.TotalActualAmount, 4) : 0;


            // The header is written again with its cost and profit figures.
            lr = Bill.x.UpdateByIdentity(tw);
            if (lr.IsUnSuccess())
            {
                return ret.ReturnError(lr, "更新单据成本和利润失败");
            }
            #endregion
            #region 预收款处理
            //预收款处理
            if (Bill.ImprestAmount > 0)
            {
                // A positive ImprestAmount means a deposit is applied to this bill; it is either
                // booked as a new Payed imprest receipt or taken from an existing one named by
                // ImprestBillNo, and in both cases a receipt item links the receipt to the bill.
                FNC_Receipt fr = new FNC_Receipt();
                // An empty ImprestBillNo creates a new receipt for the deposit.
                if (string.IsNullOrEmpty(Bill.ImprestBillNo))
                {
                    #region 按新单据处理

                    //生成单号
                    lr = LeopardFactory.GetVoucherNumberCache().GenerateVoucherNumber("ReceiptNo");
                    // The new receipt number comes from the voucher number cache under the
                    // "ReceiptNo" key; failure stops the posting.
                    if (lr.IsUnSuccess())
                    {
                        return ret.ReturnError(lr, "生成预收款单号失败");
                    }

                    // The receipt takes the generated number and the bill's date.
                    fr.ReceiptNo = lr.GetStringValue();
                    fr.ReceiptDate = Bill.BillDate;
                    // Typed as an imprest receipt, the type that the existing-receipt path and
                    // CancelBill both check for.
                    fr.ReceiptType = (int)ReceiptTypeDefine.Imprest;
                    fr.AccountID = Bill.AccountID;
                    fr.Amount = Bill.ImprestAmount;
                    // The receipt's finance account is the user's branch finance account, read
                    // again from the factory rather than from gd.
                    fr.FinanceAccountID = SolroTiaFactory.GetSolroTiaUserContext().Branch.FinanceAccountID;
                    // Balance is 0 from the start because the whole deposit is used by this bill
                    // at once.
                    fr.Balance = 0;
                    fr.ReceiptReason = "销售定金";
                    fr.OperatorID = Bill.OperatorID;
                    // Created directly in Payed status.
                    fr.Status = (int)ReceiptStatusDefine.Payed;

                    // Audit details are copied only when the bill carries an auditor, which
                    // happens for bills approved through AuditBill.
                    if (Bill.AuditorID > 0)
                    {
                        fr.AuditorID = Bill.AuditorID;
                        fr.AuditTime = DateTime.Now;
                        fr.AuditStatus = Bill.AuditStatus;
                    }

                    // The list passed to FinishReceipt is empty; the bill link is written
                    // separately below.
                    ArrayList al = new ArrayList();
                    // FinishReceipt runs in the same tw with its boolean argument set to true.
                    lr = PSIFFactory.GetFinanceImpl().FinishReceipt(tw, true, fr, al);
                    if (lr.IsUnSuccess())
                    {
                        return ret.ReturnError(lr, "新建预收款单失败");
                    }
                    #endregion
                }
                else
                {
                    #region 按已有单据处理

                    // Existing receipt path: the receipt is loaded by ReceiptNo inside tw.
                    fr.ReceiptNo = Bill.ImprestBillNo;
                    //查询收款单主记录
                    lr = fr.x.Select(tw);
                    // A missing or unreadable receipt stops the posting.
                    if (lr.IsUnSuccess())
                    {
                        return ret.ReturnError(lr, "查询预收款单失败");
                    }

                    // The receipt must be an imprest receipt.
                    if (fr.ReceiptType != (int)ReceiptTypeDefine.Imprest)
                    {
                        return ret.ReturnError("该收款单不是预收款单");
                    }

                    // It must be in Payed status.
                    if (fr.Status != (int)ReceiptStatusDefine.Payed)
                    {
                        return ret.ReturnError("预收款单状态不正常");
                    }

                    // Its Amount must equal the bill's ImprestAmount exactly.
                    if (fr.Amount != Bill.ImprestAmount)
                    {
                        return ret.ReturnError("预收款单余额与单据预收定金不一致");
                    }

                    // Its whole Amount must still be in Balance; e.g. a receipt of 100 with
                    // balance 100 can settle a bill with ImprestAmount 100, but a balance of 60 is
                    // refused.
                    if (fr.Balance != fr.Amount)
                    {
                        return ret.ReturnError("预收款单余额不足");
                    }

                    // The balance is zeroed because the whole deposit is used; CancelBill adds the
                    // linked amount back.
                    fr.Balance = 0;
                    lr = fr.x.UpdateByIdentity(tw);
                    if (lr.IsUnSuccess())
                    {
                        return ret.ReturnError(lr, "更新预收款单余额失败");
                    }

                    #endregion
                }

                //补充核销记录
                FNC_ReceiptItem fri = new FNC_ReceiptItem();
                // The receipt item ties ReceiptID to BillID; CancelBill finds these rows by BillID
                // to restore balances.
                fri.ReceiptID = fr.ReceiptID;
                fri.BillID = Bill.BillID;
                // The full receipt amount is linked, which equals ImprestAmount on the
                // existing-receipt path.
                fri.Amount = fr.Amount;
                lr = fri.x.Insert(tw);
                if (lr.IsUnSuccess())
                {
                    return ret.ReturnError(lr, "插入收款单明细失败");
                }
            }
            #endregion




            #region 会员积分变动处理
            //如果已绑定会员账户，并且有积分，则执行积分累积
            if (Bill.AccountID > 0)
            {
                // Points are added only for bills with an account and a positive TotalPointValue.
                if (Bill.TotalPointValue > 0)
                {
                    // The point change is tagged with the voucher type, BillNo and BillID, the
                    // keys CancelBill passes to CancelMemberPointChange.
                    SolroTia.Core.MemberPointChangeRequestParameter mpcp = new SolroTia.Core.MemberPointChangeRequestParameter();
                    mpcp.MemberID = Bill.AccountID;
                    // Change type Sales, as opposed to RetailReturn used for refunds.
                    mpcp.ChangeType = (int)MemberPointChangeTypeDefine.Sales;
                    mpcp.ChangePointValue = Bill.TotalPointValue;
                    mpcp.AssoVoucherType = AssoVoucherType;
                    mpcp.AssoVoucherNo = Bill.BillNo;
                    mpcp.AssoVoucherID = Bill.BillID;
                    // Submitted through the CRM implementation inside tw.
                    lr = SolroTia.Core.SolroTiaFactory.GetCRMImpl().SubmitMemberPointChange(tw, mpcp);
                    if (lr.IsUnSuccess())
                    {
                        return ret.ReturnError(lr, "提交会员积分变动失败");
                    }
                }

                #region 如果是批发销售，需要挂接到应收款
                // Batch sales with an account post the bill's TotalActualAmount as a receivable In
                // change on the customer account; retail sales skip this and book to a finance
                // account below.
                if (Bill.BillType == (int)BillTypeDefine.SalesBatch)
                {
                    //新建账户明细
                    SolroTia.Core.CRM_AccountChange ac = new SolroTia.Core.CRM_AccountChange();
                    // Tagged with voucher type and BillNo, the two keys CancelAccountChange
                    // receives in CancelBill.
                    ac.AssoVoucherType = AssoVoucherType;
                    ac.AssoVoucherNo = Bill.BillNo;

                    //写入客户
                    ac.AccountID = Bill.AccountID;
                    //写入应收类别
                    ac.ChangeCategory = (int)AccountChangeCategoryDefine.Receivable;
                    //写入支出
                    ac.ChangeType = (int)InOutChangeTypeDefine.In;
                    //写入交易金额
                    ac.ChangeAmount = Bill.TotalActualAmount;
                    //写入营业员
                    ac.EmployeeID = Bill.SalesmanID;
                    //写入操作员
                    ac.OperatorID = Bill.OperatorID;
                    //调用CRM模块实现类的应付款变动处理
                    lr = SolroTia.Core.SolroTiaFactory.GetCRMImpl().SubmitAccountChange(tw, ac);
                    // A failed receivable post stops the whole posting.
                    if (lr.IsUnSuccess())
                    {
                        return ret.ReturnError(lr, "应收款处理失败");
                    }
                }
                #endregion
            }



            #endregion
            #region 挂接财务账户
            //财务账户
            SolroTia.Core.FNC_FinanceAccount fa = new SolroTia.Core.FNC_FinanceAccount();
            // Only retail bills post to a finance account: the terminal's finance account from the
            // software context is loaded inside tw, then a change of Bill.CashPayAmount is
            // submitted, tagged with the voucher type and BillNo.
            if (Bill.BillType == (int)BillTypeDefine.SalesRetail)
            {
                #region 零售销售，挂接到终端财务账户
                // Inside this block the bill is always retail, so the terminal's finance account
                // is the one taken.
                if (Bill.BillType == (int)BillTypeDefine.SalesRetail)
                    fa.FinanceAccountID = gs.Terminal.FinanceAccountID; 
                else
                    fa.FinanceAccountID = gd.Branch.FinanceAccountID; 



                // The account row is read by identity to confirm it exists before posting.
                lr = fa.x.SelectByIdentity(tw);
                if (lr.IsUnSuccess())
                {
                    return ret.ReturnError(lr, "查询财务账户失败");
                }


                // The change is tagged with the voucher type and BillNo that
                // CancelFinanceAccountChange receives in CancelBill.
                SolroTia.Core.FNC_FinanceAccountChange fac = new SolroTia.Core.FNC_FinanceAccountChange();
                fac.AssoVoucherType = AssoVoucherType;
                fac.AssoVoucherNo = Bill.BillNo;

                // The ID comes from the loaded account row.
                fac.FinanceAccountID = fa.FinanceAccountID;
                fac.ChangeType = (int)InOutChangeTypeDefine.In;
                fac.ChangeType = (int)AccountChangeCategoryDefine.Receivable;
                // Only the cash part of the payment is posted, not TotalActualAmount.
                fac.ChangeAmount = Bill.CashPayAmount;
                fac.EmployeeID = Bill.SalesmanID;
                fac.OperatorID = Bill.OperatorID;
                // Submitted through the finance implementation inside tw.
                lr = SolroTia.Core.SolroTiaFactory.GetSolroTiaFinanceImpl().SubmitFinanceAccountChange(tw, fac);
                if (lr.IsUnSuccess())
                {
                    return ret.ReturnError(lr, "应收款处理失败");
                }
                #endregion
            }
            #endregion

            // Reached only when every step succeeded.
            return ret.ReturnSuccess();
        }






        /// <summary>
        /// 撤销销售出库单
        /// </summary>
        /// <param name="BillID"></param>
        public LeopardReturn CancelBill(int BillID)
        {
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                LeopardRemotingRequest request = new LeopardRemotingRequest(this);
                request.AddNonRefRequestField("BillID", BillID);
                return request.Call();
            }
            else
            {
                LeopardReturn lr;
                LeopardReturn ret = new LeopardReturn();

                // The transaction is created here but begun only after the bill and items have
                // been read and checked, so those early returns need no rollback.
                TransactionWork tw = DatabaseFactory.GetCurrent().GetTransactionWork();


                // The bill is loaded by ID from the database.
                SLS_Bill bill = new SLS_Bill();
                bill.BillID = BillID;
                // This read runs outside the transaction.
                lr = bill.x.SelectByIdentity();
                if (lr.IsUnSuccess())
                {
                    return ret.ReturnError(lr, string.Format("查询销售出库单[{0:D}]失败", BillID));
                }

                // Only posted bills (Payed or WaitClear) can be cancelled; Saved, WaitAudit and
                // already Canceled bills are refused.
                if (!(bill.Status == (int)BillStatusDefine.Payed || bill.Status == (int)BillStatusDefine.WaitClear))
                {
                    return ret.ReturnError("该销售出库单状态不能撤销");
                }
                // The voucher type is computed exactly as in ProcessBill, so the reversals find
                // the changes tagged with it.
                int AssoVoucherType = bill.BillType == (int)BillTypeDefine.SalesRetail ? (int)VoucherTypeDefine.SalesRetailOut : (int)VoucherTypeDefine.SalesBatchOut;

                // The stored items of the bill are loaded for per-item reversal.
                EntityQueryer eqBillItem = new EntityQueryer("SLS_BillItem");
                eqBillItem.AddFilter("BillID", BillID);

                lr = eqBillItem.Query();
                if (lr.IsUnSuccess())
                {
                    return ret.ReturnError(lr, string.Format("查询销售出库单[{0:D}]明细失败", BillID));
                }

                // A bill with no items is refused, so a cancel always reverses at least one stock
                // change.
                if (eqBillItem.EntityCount == 0)
                {
                    return ret.ReturnError(string.Format("销售出库单[{0:D}]无明细记录", BillID));
                }

                // From here every failure calls tw.Rollback() before returning.
                tw.BeginTransition();
                // Each item's stock change is reversed by voucher type, BillNo and BillItemID, the
                // keys ProcessBill tagged it with, and the item is marked Canceled; any failure
                // rolls back everything done so far.
                foreach (SLS_BillItem bi in eqBillItem.EntityList)
                {
                    // The reversal runs inside tw.
                    lr = PSIFFactory.GetInventoryImpl().CancelProductStockChange(tw, AssoVoucherType, bill.BillNo, bi.BillItemID);
                    if (lr.IsUnSuccess())
                    {
                        tw.Rollback();
                        return ret.ReturnError(lr, "撤销商品库存变动失败");
                    }

                    // Items keep their rows and are only marked Canceled.
                    bi.Status = (int)BillItemStatusDefine.Canceled;
                    lr = bi.x.UpdateByIdentity(tw);
                    if (lr.IsUnSuccess())
                    {
                        tw.Rollback();
                        return ret.ReturnError(lr, "更新销售出库单明细状态失败");
                    }
                }


                // The header is marked Canceled after all items are reversed.
                bill.Status = (int)BillStatusDefine.Canceled;
                lr = bill.x.UpdateByIdentity(tw);
                if (lr.IsUnSuccess())
                {
                    tw.Rollback();
                    return ret.ReturnError(lr, "更新销售出库单状态失败");
                }

                //预收款处理：退回预收款单余额，删除核销记录
                if (bill.ImprestAmount > 0)
                {
                    // Deposit reversal: every receipt item linked to this bill is loaded inside
                    // tw.
                    EntityQueryer eqReceiptItem = new EntityQueryer("FNC_ReceiptItem");
                    eqReceiptItem.AddFilter("BillID", BillID);
                    // This query runs inside tw, unlike the item read above.
                    lr = eqReceiptItem.Query(tw);
                    if (lr.IsUnSuccess())
                    {
                        tw.Rollback();
                        return ret.ReturnError(lr, "查询收款单明细失败");
                    }

                    // Each linked receipt is loaded to restore its balance and drop its link.
                    foreach (FNC_ReceiptItem fri in eqReceiptItem.EntityList)
                    {
                        FNC_Receipt fr = new FNC_Receipt();
                        fr.ReceiptID = fri.ReceiptID;
                        lr = fr.x.SelectByIdentity(tw);
                        if (lr.IsUnSuccess())
                        {
                            tw.Rollback();
                            return ret.ReturnError(lr, "查询预收款单失败");
                        }
                        // Receipts that are not imprest receipts are skipped, leaving them and
                        // their link rows untouched.
                        if (fr.ReceiptType != (int)ReceiptTypeDefine.Imprest) continue;

                        // The linked amount is added back; e.g. a balance of 0 with a link of 100
                        // returns to 100, which again meets the full-balance rule ProcessBill
                        // checks before reuse.
                        fr.Balance += fri.Amount;
                        lr = fr.x.UpdateByIdentity(tw);
                        if (lr.IsUnSuccess())
                        {
                            tw.Rollback();
                            return ret.ReturnError(lr, "更新预收款单余额失败");
                        }

                        // The delete is built with string.Format from three integers rather than
                        // bound parameters and removes only the link between this receipt and this
                        // bill.
                        string sql = string.Format("delete from FNC_ReceiptItem where DomainID={0:D} and ReceiptID={1:D} and BillID={2:D}", LeopardFactory.GetDomainID(), fr.ReceiptID, BillID);
                        lr = tw.ExecuteNonQuery(sql);
                        if (lr.IsUnSuccess())
                        {
                            tw.Rollback();
                            return ret.ReturnError(lr, "删除收款单明细失败");
                        }
                    }
                }

                // Points are reversed only under the same conditions ProcessBill used to add them:
                // an account set and a positive TotalPointValue.
                if (bill.AccountID > 0)
                {
                    if (bill.TotalPointValue > 0)
                    {
                        // Reversed by account, voucher type, BillNo and BillID.
                        lr = SolroTiaFactory.GetCRMImpl().CancelMemberPointChange(tw, bill.AccountID, AssoVoucherType, bill.BillNo, bill.BillID);
                        if (lr.IsUnSuccess())
                        {
                            tw.Rollback();
                            return ret.ReturnError(lr, "撤销会员积分变动失败");
                        }
                    }

                    // The receivable is reversed only for batch bills, matching the condition
                    // under which ProcessBill posted it.
                    if (bill.BillType == (int)BillTypeDefine.SalesBatch)
                    {
                        // Reversed by voucher type and BillNo.
                        lr = SolroTiaFactory.GetCRMImpl().CancelAccountChange(tw, AssoVoucherType, bill.BillNo);
                        if (lr.IsUnSuccess())
                        {
                            tw.Rollback();
                            return ret.ReturnError(lr, "撤销账户变动失败");
                        }
                    }
                }


                // The finance account change is reversed only for retail bills, matching the
                // posting side.
                if (bill.BillType == (int)BillTypeDefine.SalesRetail)
                {


                    // Reversed by voucher type and BillNo inside tw.
                    lr = SolroTiaFactory.GetSolroTiaFinanceImpl().CancelFinanceAccountChange(tw, AssoVoucherType, bill.BillNo);
                    if (lr.IsUnSuccess())
                    {
                        tw.Rollback();
                        return ret.ReturnError(lr, "撤销财务账户变动失败");
                    }
                }

                // Commit only after every reversal has succeeded.
                tw.Commit();
                return ret.ReturnSuccess();
            }
        }

        /// <summary>
        /// 查询销售退单记录数
        /// </summary>
        /// <param name="BillID"></param>
        /// <param name="BillNo"></param>
        /// <param name="BranchID"></param>
        /// <param name="AccountID"></param>
        /// <param name="SalesmanID"></param>
        /// <param name="FromDate"></param>
        /// <param name="ToDate"></param>
        /// <param name="Status"></param>
        public LeopardReturn QueryRefundCount(int BillID, string BillNo, int BranchID, int AccountID, int SalesmanID, string FromDate, string ToDate, int Status)
        {
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                LeopardRemotingRequest request = new LeopardRemotingRequest(this);
                request.AddNonRefRequestField("BillID", BillID);
                request.AddNonRefRequestField("BillNo", BillNo);
                request.AddNonRefRequestField("BranchID", BranchID);
                request.AddNonRefRequestField("AccountID", AccountID);
                request.AddNonRefRequestField("SalesmanID", SalesmanID);
                request.AddNonRefRequestField("FromDate", FromDate);
                request.AddNonRefRequestField("ToDate", ToDate);
                request.AddNonRefRequestField("Status", Status);

                return request.Call();
            }
            else
            {
                //构建参数
                Hashtable parameters = new Hashtable();
                // DomainID scopes the query; unused values are bound but ignored.
                parameters["DomainID"] = LeopardFactory.GetDomainID();
                parameters["BillID"] = BillID;
                // The bill number is wrapped in % for a LIKE match, as in the out-bill queries.
                parameters["BillNo"] = "%" + BillNo + "%";
                parameters["BranchID"] = BranchID;
                parameters["AccountID"] = AccountID;
                parameters["SalesmanID"] = SalesmanID;
                parameters["FromDate"] = FromDate;
                parameters["ToDate"] = ToDate;
                parameters["Status"] = Status;
                // The refund type is bound as a parameter here rather than formatted into the SQL.
                parameters["BillType"] = (int)BillTypeDefine.SalesRefund;

                SolroTiaUserContext gd = SolroTiaFactory.GetSolroTiaUserContext();

                //构建SQL条件
                string wherestr = " where a.DomainID=@DomainID and a.BillType=@BillType ";

                // Filters follow the same zero-or-empty-means-no-filter rule as the other queries.
                if (BillID != 0)
                    wherestr += " and a.BillID=@BillID";
                if (!string.IsNullOrEmpty(BillNo))
                    wherestr += " and a.BillNo like @BillNo";

                if (AccountID != 0)
                    wherestr += " and a.AccountID=@AccountID";

                if (SalesmanID != 0)
                    wherestr += " and a.SalesmanID=@SalesmanID";

                if (!string.IsNullOrEmpty(FromDate))
                    wherestr += " and a.BillDate>=@FromDate";

                if (!string.IsNullOrEmpty(ToDate))
                    wherestr += " and a.BillDate<=@ToDate";

                if (Status != 0)
                    wherestr += " and a.Status=@Status";

                if (BranchID > 0)
                    wherestr += " and a.BranchID=@BranchID ";

                // Appended only when a user context exists, using alias h.
                if (gd != null)
                    wherestr += SolroTiaFactory.GetBranchCache().GetFilterSql(gd.Branch.BranchID, "h");



                // In this method wherestr already begins with "where", so it is appended straight
                // after the join; the result is the row count that QueryRefundBillList pages over.
                string sql = "select count(*) from SLS_Bill a "
                            + " left join BSC_Branch h on a.DomainID=h.DomainID and a.BranchID=h.BranchID"
                            + wherestr;
                //执行sql
                return DatabaseFactory.GetCurrent().ExecuteScalar(sql, parameters);
            }
        }

        /// <summary>
        /// 查询销售退单列表
        /// </summary>
        /// <param name="BillID"></param>
        /// <param name="BillNo"></param>
        /// <param name="BranchID"></param>
        /// <param name="AccountID"></param>
        /// <param name="SalesmanID"></param>
        /// <param name="FromDate"></param>
        /// <param name="ToDate"></param>
        /// <param name="Status"></param>
        /// <param name="StartIndex"></param>
        /// <param name="MaxCount"></param>
        public LeopardReturn QueryRefundBillList(int BillID, string BillNo, int BranchID, int AccountID, int SalesmanID, string FromDate, string ToDate, int Status, int StartIndex, int MaxCount)
        {
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                LeopardRemotingRequest request = new LeopardRemotingRequest(this);
                request.AddNonRefRequestField("BillID", BillID);
                request.AddNonRefRequestField("BillNo", BillNo);
                request.AddNonRefRequestField("BranchID", BranchID);
                request.AddNonRefRequestField("AccountID", AccountID);
                request.AddNonRefRequestField("SalesmanID", SalesmanID);
                request.AddNonRefRequestField("FromDate", FromDate);
                request.AddNonRefRequestField("ToDate", ToDate);
                request.AddNonRefRequestField("Status", Status);
                request.AddNonRefRequestField("StartIndex", StartIndex);
                request.AddNonRefRequestField("MaxCount", MaxCount);
                return request.Call();
            }
            else
            {
                //构建参数
                Hashtable parameters = new Hashtable();
                // Parameter set matches QueryRefundCount, so the count and list use the same
                // values.
                parameters["DomainID"] = LeopardFactory.GetDomainID();
                parameters["BillID"] = BillID;
                parameters["BillNo"] = "%" + BillNo + "%";
                parameters["BranchID"] = BranchID;
                parameters["AccountID"] = AccountID;
                parameters["SalesmanID"] = SalesmanID;
                parameters["FromDate"] = FromDate;
                parameters["ToDate"] = ToDate;
                parameters["Status"] = Status;
                // Refunds only, bound by parameter.
                parameters["BillType"] = (int)BillTypeDefine.SalesRefund;

                SolroTiaUserContext gd = SolroTiaFactory.GetSolroTiaUserContext();

                //构建SQL条件
                string wherestr = " a.DomainID=@DomainID";
                // Unlike QueryRefundCount, this wherestr has no leading "where"; the SQL below
                // adds it.
                wherestr += " and a.BillType=@BillType";

                if (BillID != 0)
                    wherestr += " and a.BillID=@BillID";
                if (!string.IsNullOrEmpty(BillNo))
                    wherestr += " and a.BillNo like @BillNo";

                if (AccountID != 0)
                    wherestr += " and a.AccountID=@AccountID";

                if (SalesmanID != 0)
                    wherestr += " and a.SalesmanID=@SalesmanID";



                if (!string.IsNullOrEmpty(FromDate))
                    wherestr += " and a.BillDate>=@FromDate ";

                if (!string.IsNullOrEmpty(ToDate))
                    wherestr += " and a.BillDate<=@ToDate ";

                if (Status != 0)
                    wherestr += " and a.Status=@Status ";

                if (BranchID > 0)
                    wherestr += " and a.BranchID=@BranchID ";

                if (gd != null)
                    wherestr += SolroTiaFactory.GetBranchCache().GetFilterSql(gd.Branch.BranchID, "h");
                // Adds account, salesman (as Salesman), operator, warehouse and branch names; rows
                // are ordered newest first by BillDate, then BillTime.
                string sql = "select a.*,b.AccountName,c.EmployeeName as Salesman,d.OperatorName,e.WarehouseName,h.BranchName"
                + " from SLS_Bill a"
                + " left join CRM_Account b on a.DomainID=b.DomainID and a.AccountID=b.AccountID "
                + " left join BSC_Employee c on a.DomainID=c.DomainID and a.SalesmanID=c.EmployeeID "
                + " left join LPD_Operator d on a.DomainID=d.DomainID and a.OperatorID=d.OperatorID "
                + " left join BSC_Warehouse e on a.DomainID=e.DomainID and a.WarehouseID=e.WarehouseID "
                + " left join BSC_Branch h on a.DomainID=h.DomainID and a.BranchID=h.BranchID "
                + " where " + wherestr + " order by a.BillDate desc,a.BillTime desc";
                //执行sql
                return DatabaseFactory.GetCurrent().GetDataTable(sql, parameters, StartIndex, MaxCount);
            }
        }

        /// <summary>
        /// 查询销售退单明细列表
        /// </summary>
        /// <param name="BillID"></param>
        public LeopardReturn QueryRefundBillItemList(int BillID)
        {
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                LeopardRemotingRequest request = new LeopardRemotingRequest(this);
                request.AddNonRefRequestField("BillID", BillID);
                return request.Call();
            }
            else
            {
                //构建参数
                Hashtable parameters = new Hashtable();
                parameters["DomainID"] = LeopardFactory.GetDomainID();
                parameters["BillID"] = BillID;


                #region 构建SQL条件表达式
                // All items of one refund bill in this domain.
                string wherestr = " a.DomainID=@DomainID";

                // No status filter, so canceled items are returned as well.
                wherestr += " and a.BillID=@BillID";


                #endregion
                //构建SQL
                string sql = "select a.*,b.ProductNo,b.ProductName,b.ProductUnit,c.ProductSpecText"
                + " from SLS_BillItem a"
                + " left join BSC_Product b on a.DomainID=b.DomainID and a.ProductID=b.ProductID "
                + " left join BSC_ProductSpec c on a.DomainID=c.DomainID and a.ProductSpecID=c.ProductSpecID "
                + " where " +
                wherestr;
                //执行sql
                return DatabaseFactory.GetCurrent().GetDataTable(sql, parameters);
            }
        }

        /// <summary>
        /// 提交销售退单
        /// </summary>
        /// <param name="Bill"></param>
        /// <param name="BillItemList"></param>
        /// <returns></returns>
        public LeopardReturn SubmitRefundBill(SLS_Bill Bill, ArrayList BillItemList)
        {
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                LeopardRemotingRequest request = new LeopardRemotingRequest(this);
                request.AddNonRefRequestField("Bill", Bill);
                request.AddNonRefRequestField("BillItemList", BillItemList);
                return request.Call();
            }
            else
            {
                LeopardReturn lr;
                LeopardReturn ret = new LeopardReturn();

                // All refund writes share this transaction, with explicit rollbacks on each error.
                TransactionWork tw = DatabaseFactory.GetCurrent().GetTransactionWork();

                // The user context supplies the default branch.
                SolroTiaUserContext gd = SolroTiaFactory.GetSolroTiaUserContext();
                if (gd == null)
                {
                    return ret.ReturnError("用户上下文不存在");
                }

                // The status check below happens after the transaction has begun, which is why it
                // rolls back.
                tw.BeginTransition();

                // Only a new refund (status 0) or a Saved one can be submitted.
                if (!(Bill.Status == 0 || Bill.Status == (int)BillStatusDefine.Saved))
                {
                    tw.Rollback();
                    return ret.ReturnError("销售退单状态不能提交");
                }


                //如果未指定分店，则使用默认分店
                if (Bill.BranchID == 0) Bill.BranchID = gd.Branch.BranchID;


                //写入销售出库单主记录
                Bill.Status = (int)BillStatusDefine.Payed;
                // The refund is stored directly as Payed and always inserted as a new row.
                lr = Bill.x.Insert(tw);
                if (lr.IsUnSuccess())
                {
                    tw.Rollback();
                    return ret.ReturnError(lr, "插入销售退单记录失败");
                }

                //写入销售出库单明细
                foreach (SLS_BillItem bi in BillItemList)
                {
                    // Items take the refund's ID and branch before insert.
                    bi.BillID = Bill.BillID;
                    bi.BranchID = Bill.BranchID;
                    lr = bi.x.Insert(tw);
                    if (lr.IsUnSuccess())
                    {
                        tw.Rollback();
                        return ret.ReturnError(lr, "插入销售退单明细失败");
                    }
                }

                //销售出库单明细处理
                foreach (SLS_BillItem bi in BillItemList)
                {
                    //商品库存变动变更
                    IVT_ProductStockChangeRequest psc = new IVT_ProductStockChangeRequest();
                    // Each item returns stock into the refund's warehouse as change type
                    // SalesRefundedIn.
                    psc.ProductSpecID = bi.ProductSpecID;
                    psc.WarehouseID = Bill.WarehouseID;
                    psc.ChangeType = (int)StockChangeTypeDefine.SalesRefundedIn;
                    psc.ChangePrice = bi.ActualPrice;
                    // The absolute value is used, so an item stored with -3 or 3 adds 3 to stock
                    // either way.
                    psc.ChangeQuantity = System.Math.Abs(bi.Quantity);
                    psc.ChangeReason = string.Empty;
                    // Voucher type SalesRefundIn, which CancelRefundBill uses to find this change
                    // again.
                    psc.AssoVoucherType = (int)VoucherTypeDefine.SalesRefundIn;
                    psc.AssoVoucherNo = Bill.BillNo;
                    // The item ID is the per-item reversal key, with the voucher type and BillNo.
                    psc.AssoVoucherID = bi.BillItemID;
                    psc.OperatorID = Bill.OperatorID;

                    // The stock change runs inside tw.
                    lr = PSIFFactory.GetInventoryImpl().SubmitProductStockChange(tw, psc);
                    if (lr.IsUnSuccess())
                    {
                        tw.Rollback();
                        return ret.ReturnError(lr, "提交商品库存变动失败");
                    }

                    // Cost returned by the inventory step is copied onto the item.
                    bi.CostPrice = psc.CostPrice;
                    bi.CostAmount = psc.CostAmount;

                    // The item is saved with that cost now and saved again after the profit pass
                    // below.
                    lr = bi.x.UpdateByIdentity(tw);
                    if (lr.IsUnSuccess())
                    {
                        tw.Rollback();
                        return ret.ReturnError(lr, "更新单据明细成本价格和成本金额失败");
                    }
                }

                //根据进货成本更新单据明细和主表的成本和利润

                #region 根据进货成本更新单据明细和主表的成本和利润
                //根据进货成本更新单据明细和主表的成本和利润
                Bill.TotalCostAmount = 0;

                // Profit pass: cost fallback, item profit and the bill's cost total.
                foreach (SLS_BillItem bi in BillItemList)
                {
                    // Here a zero CostPrice, not CostAmount, triggers the price fallback.
                    if (bi.CostPrice == 0)
                    {
                        bi.CostPrice = bi.ActualPrice;
                        // Rounded with Math.Round to 2 places; e.g. ActualPrice 9.99 and Quantity
                        // 2 give CostAmount 19.98.
                        bi.CostAmount = System.Math.Round(bi.CostPrice * bi.Quantity, 2);
                    }

                    // Profit is Amount minus CostAmount, rounded to 2 places.
                    bi.Profit = System.Math.Round(bi.Amount - bi.CostAmount, 2);
                    // The rate is Profit/Amount rounded to 4 places, and 0 whenever Amount is not
                    // positive.
                    bi.ProfitRate = bi.Amount > 0 ? System.Math.Round(bi.Profit / bi.Amount, 4) : 0;

                    lr = bi.x.UpdateByIdentity(tw);
                    if (lr.IsUnSuccess())
                    {
                        tw.Rollback();
                        return ret.ReturnError(lr, "更新单据明细利润失败");
                    }

                    Bill.TotalCostAmount += bi.CostAmount;
                }

                // Header profit from TotalActualAmount minus the rebuilt TotalCostAmount, as in
                // ProcessBill.
                Bill.TotalProfitAmount = Bill.TotalActualAmount - Bill.TotalCostAmount;
                Bill.ProfitRate = Bill.TotalActualAmount > 0 ? System.Math.Round(Bill.TotalProfitAmount / Bill.TotalActualAmount, 4) : 0;


                // The header is written again with its cost and profit.
                lr = Bill.x.UpdateByIdentity(tw);
                if (lr.IsUnSuccess())
                {
                    tw.Rollback();
                    return ret.ReturnError(lr, "更新单据成本和利润失败");
                }
                #endregion
                //如果已绑定会员账户，并且有积分，则执行积分撤销
                if (Bill.AccountID > 0)
                {
                    // Points change only with an account and a positive TotalPointValue.
                    if (Bill.TotalPointValue > 0)
                    {

                        #region 会员积分变动
                        SolroTia.Core.MemberPointChangeRequestParameter mpcp = new SolroTia.Core.MemberPointChangeRequestParameter();
                        mpcp.MemberID = Bill.AccountID;
                        // Change type RetailReturn, tagged with SalesRefundIn, BillNo and BillID,
                        // the keys CancelRefundBill passes back.
                        mpcp.ChangeType = (int)MemberPointChangeTypeDefine.RetailReturn;
                        mpcp.ChangePointValue = Bill.TotalPointValue;
                        mpcp.AssoVoucherType = (int)VoucherTypeDefine.SalesRefundIn;
                        mpcp.AssoVoucherNo = Bill.BillNo;
                        mpcp.AssoVoucherID = Bill.BillID;


                        lr = SolroTia.Core.SolroTiaFactory.GetCRMImpl().SubmitMemberPointChange(tw, mpcp);
                        if (lr.IsUnSuccess())
                        {
                            tw.Rollback();
                            return ret.ReturnError(lr, "提交会员积分变动失败");
                        }
                        #endregion
                    }


                    #region 新建账户明细
                    // Every refund with an account posts a Returnable In change of
                    // TotalActualAmount, for retail and batch alike, unlike ProcessBill, which
                    // posts receivables only for batch bills.
                    SolroTia.Core.CRM_AccountChange ac = new SolroTia.Core.CRM_AccountChange();
                    ac.AssoVoucherType = (int)VoucherTypeDefine.SalesRefundIn;
                    ac.AssoVoucherNo = Bill.BillNo;

                    //写入客户
                    ac.AccountID = Bill.AccountID;
                    //写入应收类别
                    ac.ChangeCategory = (int)AccountChangeCategoryDefine.Returnable;
                    //写入支出
                    ac.ChangeType = (int)InOutChangeTypeDefine.In;
                    //写入交易金额
                    ac.ChangeAmount = Bill.TotalActualAmount;
                    //写入营业员
                    ac.EmployeeID = Bill.SalesmanID;
                    //写入操作员
                    ac.OperatorID = Bill.OperatorID;
                    //调用CRM模块实现类的应付款变动处理
                    lr = SolroTia.Core.SolroTiaFactory.GetCRMImpl().SubmitAccountChange(tw, ac);
                    // A failed account post rolls back the whole refund.
                    if (lr.IsUnSuccess())
                    {
                        tw.Rollback();
                        return ret.ReturnError(lr, "提交应收款处理失败");
                    }
                    #endregion
                }


                // Commit only after every step succeeded.
                tw.Commit();
                return ret.ReturnSuccess();
            }
        }

        /// <summary>
        /// 撤销销售退单
        /// </summary>
        /// <param name="BillID"></param>
        public LeopardReturn CancelRefundBill(int BillID)
        {
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                LeopardRemotingRequest request = new LeopardRemotingRequest(this);
                request.AddNonRefRequestField("BillID", BillID);
                return request.Call();
            }
            else
            {
                LeopardReturn lr;
                LeopardReturn ret = new LeopardReturn();

                // The refund is loaded by ID, outside any transaction.
                SLS_Bill bill = new SLS_Bill();
                bill.BillID = BillID;
                lr = bill.x.SelectByIdentity();
                if (lr.IsUnSuccess())
                {
                    return ret.ReturnError(lr, "查询销售退单失败");
                }

                // Only Payed refunds can be cancelled; SubmitRefundBill stores every refund as
                // Payed.
                if (bill.Status != (int)BillStatusDefine.Payed)
                {
                    return ret.ReturnError("该销售退单状态不能撤销");
                }

                // The refund's items are loaded for per-item reversal.
                EntityQueryer eqBillItem = new EntityQueryer("SLS_BillItem");
                eqBillItem.AddFilter("BillID", BillID);

                lr = eqBillItem.Query();
                if (lr.IsUnSuccess())
                {
                    return ret.ReturnError(lr, string.Format("查询销售退单[{0:D}]明细失败", BillID));
                }

                // A refund with no items is refused.
                if (eqBillItem.EntityCount == 0)
                {
                    return ret.ReturnError(string.Format("销售出库单[{0:D}]无明细记录", BillID));
                }

                // The transaction starts only after the reads and checks.
                TransactionWork tw = DatabaseFactory.GetCurrent().GetTransactionWork();
                tw.BeginTransition();

                foreach (SLS_BillItem bi in eqBillItem.EntityList)
                {
                    // Each item's stock change is reversed by SalesRefundIn, BillNo and the item
                    // ID.
                    lr = PSIFFactory.GetInventoryImpl().CancelProductStockChange(tw, (int)VoucherTypeDefine.SalesRefundIn, bill.BillNo, bi.BillItemID);
                    if (lr.IsUnSuccess())
                    {
                        tw.Rollback();
                        return ret.ReturnError(lr, "撤销商品库存变动失败");
                    }

                    // Items are marked Canceled rather than deleted.
                    bi.Status = (int)BillItemStatusDefine.Canceled;
                    lr = bi.x.UpdateByIdentity(tw);
                    if (lr.IsUnSuccess())
                    {
                        tw.Rollback();
                        return ret.ReturnError(lr, "更新销售退单项状态失败");
                    }
                }


                // The header is marked Canceled after all items.
                bill.Status = (int)BillStatusDefine.Canceled;
                lr = bill.x.UpdateByIdentity(tw);
                if (lr.IsUnSuccess())
                {
                    tw.Rollback();
                    return ret.ReturnError(lr, "更新销售退单状态失败");
                }

                // Reversals with an account mirror what SubmitRefundBill posted.
                if (bill.AccountID > 0)
                {
                    if (bill.TotalPointValue > 0)
                    {
                        // Points are reversed only when the refund carried a positive
                        // TotalPointValue.
                        lr = SolroTiaFactory.GetCRMImpl().CancelMemberPointChange(tw, bill.AccountID, (int)VoucherTypeDefine.SalesRefundIn, bill.BillNo, bill.BillID);
                        if (lr.IsUnSuccess())
                        {
                            tw.Rollback();
                            return ret.ReturnError(lr, "撤销会员积分变动失败");
                        }
                    }



                    // The account change is reversed whenever AccountID is positive, matching
                    // SubmitRefundBill, which posts it for every refund with an account.
                    lr = SolroTiaFactory.GetCRMImpl().CancelAccountChange(tw, (int)VoucherTypeDefine.SalesRefundIn, bill.BillNo);
                    if (lr.IsUnSuccess())
                    {
                        tw.Rollback();
                        return ret.ReturnError(lr, "撤销财务账户变动失败");
                    }
                }

                // Commit only after every reversal succeeded.
                tw.Commit();
                return ret.ReturnSuccess();
            }
        }

        #region 销售统计
        /// <summary>
        /// 查询单据明细记录数统计
        /// </summary>
        /// <param name="FromDate"></param>
        /// <param name="ToDate"></param>
        /// <param name="BranchID"></param>
        /// <param name="AccountID"></param>
        /// <param name="WarehouseID"></param>
        /// <param name="ProductID"></param>
        /// <returns></returns>
        public LeopardReturn QueryBillDetailSummary(int BranchID, int AccountID, int WarehouseID, int ProductID, string FromDate, string ToDate)
        {
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                LeopardRemotingRequest request = new LeopardRemotingRequest(this);
                request.AddNonRefRequestField("BranchID", BranchID);
                request.AddNonRefRequestField("AccountID", AccountID);
                request.AddNonRefRequestField("WarehouseID", WarehouseID);
                request.AddNonRefRequestField("ProductID", ProductID);
                request.AddNonRefRequestField("FromDate", FromDate);
                request.AddNonRefRequestField("ToDate", ToDate);
                return request.Call();
            }
            else
            {
                //构建参数
                Hashtable parameters = new Hashtable();
                // DomainID scopes the query; the other values are bound whether or not used.
                parameters["DomainID"] = LeopardFactory.GetDomainID();
                parameters["BranchID"] = BranchID;
                parameters["AccountID"] = AccountID;
                parameters["WarehouseID"] = WarehouseID;
                parameters["ProductID"] = ProductID;
                parameters["FromDate"] = FromDate;
                parameters["ToDate"] = ToDate;

                SolroTiaUserContext gd = SolroTiaFactory.GetSolroTiaUserContext();

                //构建SQL条件
                string wherestr = " where a.DomainID=@DomainID";
                // Only items of bills in Payed or WaitClear status whose StockDirection is the
                // literal 'StockOut' are counted; the two status values are formatted in as
                // integers.
                wherestr += string.Format(" and b.Status in ({0:D},{1:D}) and b.StockDirection='StockOut'", (int)BillStatusDefine.Payed, (int)BillStatusDefine.WaitClear);

                if (WarehouseID > 0)
                    wherestr += " and b.WarehouseID=@WarehouseID";

                if (AccountID > 0)
                    wherestr += " and b.AccountID=@AccountID";

                if (ProductID > 0)
                    wherestr += " and a.ProductID=@ProductID";

                if (!string.IsNullOrEmpty(FromDate))
                    wherestr += " and b.BillDate>=@FromDate";

                if (!string.IsNullOrEmpty(ToDate))
                    wherestr += " and b.BillDate<=@ToDate";

                // BranchID filters the item's own branch a.BranchID, which SaveBill and
                // ProcessBill copy from the bill.
                if (BranchID > 0)
                    wherestr += " and a.BranchID=@BranchID ";

                // The branch filter refers to alias h, joined on the item's branch in the SQL
                // below.
                if (gd != null)
                    wherestr += SolroTiaFactory.GetBranchCache().GetFilterSql(gd.Branch.BranchID, "h");


                // Returns the item count and the sums of Quantity and Amount, with
                // SqlKeyword.IsNull turning empty sums into 0; these are the totals for
                // QueryBillDetailList's pages.
                string sql = "select count(*) as TotalCount,{0:S}(sum(a.Quantity),0) as TotalQuantity,{0:S}(sum(a.Amount),0) as TotalAmount"
                        + " from SLS_BillItem a"
                        + " left join SLS_Bill b on a.DomainID=b.DomainID and a.BillID=b.BillID "
                        + " left join BSC_Branch h on a.DomainID=h.DomainID and a.BranchID=h.BranchID "
                        + wherestr;

                // Only the null-function name is formatted in.
                sql = string.Format(sql, SqlKeyword.IsNull);
                //执行sql
                return DatabaseFactory.GetCurrent().ExecuteMultiScalar(sql, parameters);
            }
        }

        /// <summary>
        /// 查询单据明细记录统计
        /// </summary>
        /// <param name="WarehouseID"></param>
        /// <param name="FromDate"></param>
        /// <param name="ToDate"></param>
        /// <param name="StartIndex"></param>
        /// <param name="MaxCount"></param>
        /// <returns></returns>
        public LeopardReturn QueryBillDetailList(int BranchID, int AccountID, int WarehouseID, int ProductID, string FromDate, string ToDate, int StartIndex, int MaxCount)
        {
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                LeopardRemotingRequest request = new LeopardRemotingRequest(this);
                request.AddNonRefRequestField("BranchID", BranchID);
                request.AddNonRefRequestField("AccountID", AccountID);
                request.AddNonRefRequestField("WarehouseID", WarehouseID);
                request.AddNonRefRequestField("ProductID", ProductID);
                request.AddNonRefRequestField("FromDate", FromDate);
                request.AddNonRefRequestField("ToDate", ToDate);
                request.AddNonRefRequestField("StartIndex", StartIndex);
                request.AddNonRefRequestField("MaxCount", MaxCount);
                return request.Call();
            }
            else
            {
                LeopardReturn lr;
                LeopardReturn ret = new LeopardReturn();

                //构建参数
                Hashtable parameters = new Hashtable();
                parameters["DomainID"] = LeopardFactory.GetDomainID();
                parameters["BranchID"] = BranchID;
                parameters["AccountID"] = AccountID;
                parameters["WarehouseID"] = WarehouseID;
                parameters["ProductID"] = ProductID;
                parameters["FromDate"] = FromDate;
                parameters["ToDate"] = ToDate;
                // Filled by the out-table overload below.
                DataTable datatable = null;

                SolroTiaUserContext gd = SolroTiaFactory.GetSolroTiaUserContext();

                //构建SQL条件
                string wherestr = " a.DomainID=@DomainID";
                // Same bill status and direction rule as QueryBillDetailSummary, so the count and
                // list agree.
                wherestr += string.Format(" and b.Status in ({0:D},{1:D}) and b.StockDirection='StockOut' ", (int)BillStatusDefine.Payed, (int)BillStatusDefine.WaitClear);


                if (WarehouseID > 0)
                    wherestr += " and b.WarehouseID=@WarehouseID";

                if (AccountID > 0)
                    wherestr += " and b.AccountID=@AccountID";

                if (ProductID > 0)
                    wherestr += " and a.ProductID=@ProductID";

                if (!string.IsNullOrEmpty(FromDate))
                    wherestr += " and b.BillDate>=@FromDate";

                if (!string.IsNullOrEmpty(ToDate))
                    wherestr += " and b.BillDate<=@ToDate";

                // Filters the item's branch, as in the summary.
                if (BranchID > 0)
                    wherestr += " and a.BranchID=@BranchID ";

                if (gd != null)
                    wherestr += SolroTiaFactory.GetBranchCache().GetFilterSql(gd.Branch.BranchID, "h");



                // Note that the BSC_Branch join here uses the bill's branch b.BranchID, while the
                // summary joins on the item's branch; rows are ordered newest first by bill date
                // and time.
                string sql = "select a.*,b.BillType,b.BillNo,b.BillDate,b.BillTime,b.AccountID,c.AccountName,d.WarehouseName,e.ProductNo,e.ProductName,e.ProductUnit,f.ProductSpecText,f.ProductSkuPairValue,h.BranchName"
                    + " from SLS_BillItem a"
                    + " left join SLS_Bill b on a.DomainID=b.DomainID and a.BillID=b.BillID "
                    + " left join CRM_Account c on a.DomainID=c.DomainID and b.AccountID=c.AccountID "
                    + " left join BSC_Warehouse d on b.DomainID=d.DomainID and b.WarehouseID=d.WarehouseID "
                    + " left join BSC_Product e on a.DomainID=e.DomainID and a.ProductID=e.ProductID "
                    + " left join BSC_ProductSpec f on a.DomainID=f.DomainID and a.ProductSpecID=f.ProductSpecID "
                    + " left join BSC_Branch h on b.DomainID=h.DomainID and b.BranchID=h.BranchID "
                    + " where {0:S} order by b.BillDate desc,b.BillTime desc";

                // {0:S} takes the whole where clause.
                sql = string.Format(sql, wherestr);
                //执行sql

                lr = DatabaseFactory.GetCurrent().GetDataTable(sql, parameters, StartIndex, MaxCount, out datatable);
                // On failure the table is not used.
                if (lr.IsUnSuccess())
                {
                    return ret.ReturnError(lr, "查询销售明细列表失败");
                }

                // SKU pair text is added to the page before returning.
                lr = PSIFFactory.GetProductSkuConfigCache().SupplyProductSkuPairTextToDataTable(datatable, false);
                if (lr.IsUnSuccess())
                {
                    return lr.ReturnError(lr, "补充商品SKU对文本失败");
                }

                // The page is returned in ReturnTable.
                ret.ReturnTable = datatable;
                return ret.ReturnSuccess();



            }
        }

        /// <summary>
        /// 查询单据统计数统计
        /// </summary>
        /// <param name="BranchID"></param>
        /// <param name="AccountID"></param>
        /// <param name="WarehouseID"></param>
        /// <param name="ProductID"></param>
        /// <param name="FromDate"></param>
        /// <param name="ToDate"></param>
        /// <returns></returns>
        public LeopardReturn QueryBillSummarySummary(int BranchID, int AccountID, int WarehouseID, int ProductID, string FromDate, string ToDate)
        {
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                LeopardRemotingRequest request = new LeopardRemotingRequest(this);
                request.AddNonRefRequestField("BranchID", BranchID);
                request.AddNonRefRequestField("AccountID", AccountID);
                request.AddNonRefRequestField("WarehouseID", WarehouseID);
                request.AddNonRefRequestField("ProductID", ProductID);
                request.AddNonRefRequestField("FromDate", FromDate);
                request.AddNonRefRequestField("ToDate", ToDate);
                return request.Call();
            }
            else
            {
                //构建参数
                Hashtable parameters = new Hashtable();
                parameters["DomainID"] = LeopardFactory.GetDomainID();
                parameters["BranchID"] = BranchID;
                parameters["AccountID"] = AccountID;
                parameters["WarehouseID"] = WarehouseID;
                parameters["ProductID"] = ProductID;
                parameters["FromDate"] = FromDate;
                parameters["ToDate"] = ToDate;

                SolroTiaUserContext gd = SolroTiaFactory.GetSolroTiaUserContext();

                //构建SQL条件
                string wherestr = " a.DomainID=@DomainID";
                // Same status and direction rule as the detail queries.
                wherestr += string.Format(" and b.Status in ({0:D},{1:D}) and b.StockDirection='StockOut'", (int)BillStatusDefine.Payed, (int)BillStatusDefine.WaitClear);

                if (WarehouseID > 0)
                    wherestr += " and b.WarehouseID=@WarehouseID";

                if (AccountID > 0)
                    wherestr += " and b.AccountID=@AccountID";

                if (ProductID > 0)
                    wherestr += " and a.ProductID=@ProductID";

                if (!string.IsNullOrEmpty(FromDate))
                    wherestr += " and b.BillDate>=@FromDate";

                if (!string.IsNullOrEmpty(ToDate))
                    wherestr += " and b.BillDate<=@ToDate";

                // Here BranchID filters the bill's branch b.BranchID.
                if (BranchID > 0)
                    wherestr += " and b.BranchID=@BranchID ";

                if (gd != null)
                    wherestr += SolroTiaFactory.GetBranchCache().GetFilterSql(gd.Branch.BranchID, "h");


                // TotalCount counts product and spec groups, not item rows, so it equals the
                // number of rows QueryBillSummaryList returns for the same filters; the totals add
                // up the group sums.
                string sql = "select count(*) as TotalCount,{0:S}(sum(c.TotalQuantity),0) as TotalQuantity,{0:S}(sum(c.TotalAmount),0) as TotalAmount "
                        + " from"
                        + " (select a.ProductID,a.ProductSpecID,sum(a.Quantity) as TotalQuantity,sum(a.Amount) as TotalAmount from SLS_BillItem a "
                        + " left join SLS_Bill b on a.DomainID=b.DomainID and a.BillID=b.BillID "
                        + " left join BSC_Branch h on b.DomainID=h.DomainID and b.BranchID=h.BranchID "
                        + " where " + wherestr
                        + " group by a.ProductID,a.ProductSpecID) c ";

                // Only the null-function name is formatted in.
                sql = string.Format(sql, SqlKeyword.IsNull);
                //执行sql
                return DatabaseFactory.GetCurrent().ExecuteMultiScalar(sql, parameters);
            }
        }

        /// <summary>
        /// 查询单据统计列表
        /// </summary>
        /// <param name="WarehouseID"></param>
        /// <param name="FromDate"></param>
        /// <param name="ToDate"></param>
        /// <param name="StartIndex"></param>
        /// <param name="MaxCount"></param>
        /// <returns></returns>
        public LeopardReturn QueryBillSummaryList(int BranchID, int AccountID, int WarehouseID, int ProductID, string FromDate, string ToDate, int StartIndex, int MaxCount)
        {
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                LeopardRemotingRequest request = new LeopardRemotingRequest(this);
                request.AddNonRefRequestField("BranchID", BranchID);
                request.AddNonRefRequestField("AccountID", AccountID);
                request.AddNonRefRequestField("WarehouseID", WarehouseID);
                request.AddNonRefRequestField("ProductID", ProductID);
                request.AddNonRefRequestField("FromDate", FromDate);
                request.AddNonRefRequestField("ToDate", ToDate);
                request.AddNonRefRequestField("StartIndex", StartIndex);
                request.AddNonRefRequestField("MaxCount", MaxCount);
                return request.Call();
            }
            else
            {
                //构建参数
                Hashtable parameters = new Hashtable();
                parameters["DomainID"] = LeopardFactory.GetDomainID();
                parameters["BranchID"] = BranchID;
                parameters["AccountID"] = AccountID;
                parameters["WarehouseID"] = WarehouseID;
                parameters["ProductID"] = ProductID;
                parameters["FromDate"] = FromDate;
                parameters["ToDate"] = ToDate;

                SolroTiaUserContext gd = SolroTiaFactory.GetSolroTiaUserContext();

                //构建SQL条件
                string wherestr = " a.DomainID=@DomainID";
                // Same conditions as QueryBillSummarySummary, so the count and list agree.
                wherestr += string.Format(" and b.Status in ({0:D},{1:D}) and b.StockDirection='StockOut'", (int)BillStatusDefine.Payed, (int)BillStatusDefine.WaitClear);

                if (WarehouseID > 0)
                    wherestr += " and b.WarehouseID=@WarehouseID";

                if (AccountID > 0)
                    wherestr += " and b.AccountID=@AccountID";

                if (ProductID > 0)
                    wherestr += " and a.ProductID=@ProductID";

                if (!string.IsNullOrEmpty(FromDate))
                    wherestr += " and b.BillDate>=@FromDate";

                if (!string.IsNullOrEmpty(ToDate))
                    wherestr += " and b.BillDate<=@ToDate";

                if (BranchID > 0)
                    wherestr += " and b.BranchID=@BranchID ";

                if (gd != null)
                    wherestr += SolroTiaFactory.GetBranchCache().GetFilterSql(gd.Branch.BranchID, "h");


                // Items are grouped by product and spec, then given product and spec names; the
                // outer joins match DomainID through the parameter because the grouped rows carry
                // no DomainID. Ordered by amount, then quantity, largest first.
                string sql = "select c.*,d.ProductNo,d.ProductName,d.ProductUnit,e.ProductSpecText from "
                        + "  (select a.ProductID,a.ProductSpecID,SUM(a.Quantity) as TotalQuantity,SUM(a.Amount) as TotalAmount from SLS_BillItem a "
                        + "   left join SLS_Bill b on a.DomainID=b.DomainID and a.BillID=b.BillID "
                        + "  left join BSC_Branch h on b.DomainID=h.DomainID and b.BranchID=h.BranchID "
                        + "  where " + wherestr
                        + "  group by ProductID,ProductSpecID) c"
                        + " left join BSC_Product d on d.DomainID=@DomainID and c.ProductID=d.ProductID "
                        + " left join BSC_ProductSpec e on e.DomainID=@DomainID and c.ProductSpecID=e.ProductSpecID "
                        + " order by c.TotalAmount desc,c.TotalQuantity desc";
                //执行sql
                return DatabaseFactory.GetCurrent().GetDataTable(sql, parameters, StartIndex, MaxCount);
            }

        }

        /// <summary>
        /// 查询商品明细统计
        /// </summary>
        /// <param name="BranchID"></param>
        /// <param name="AccountID"></param>
        /// <param name="WarehouseID"></param>
        /// <param name="ProductID"></param>
        /// <param name="FromDate"></param>
        /// <param name="ToDate"></param>
        /// <returns></returns>
        public LeopardReturn QueryProductDetailSummary(int BranchID, int AccountID, int WarehouseID, int ProductID, string FromDate, string ToDate)
        {
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                LeopardRemotingRequest request = new LeopardRemotingRequest(this);
                request.AddNonRefRequestField("BranchID", BranchID);
                request.AddNonRefRequestField("AccountID", AccountID);
                request.AddNonRefRequestField("WarehouseID", WarehouseID);
                request.AddNonRefRequestField("ProductID", ProductID);
                request.AddNonRefRequestField("FromDate", FromDate);
                request.AddNonRefRequestField("ToDate", ToDate);
                return request.Call();
            }
            else
            {
                //构建参数
                Hashtable parameters = new Hashtable();
                parameters["DomainID"] = LeopardFactory.GetDomainID();
                parameters["BranchID"] = BranchID;
                parameters["AccountID"] = AccountID;
                parameters["WarehouseID"] = WarehouseID;
                parameters["ProductID"] = ProductID;
                parameters["FromDate"] = FromDate;
                parameters["ToDate"] = ToDate;
                parameters["BranchID"] = BranchID;

                SolroTiaUserContext gd = SolroTiaFactory.GetSolroTiaUserContext();

                //构建SQL条件
                string wherestr = " where a.DomainID=@DomainID";
                // Posted stock-out bills only, as in the other item statistics.
                wherestr += string.Format(" and b.Status in ({0:D},{1:D}) and b.StockDirection='StockOut'", (int)BillStatusDefine.Payed, (int)BillStatusDefine.WaitClear);
                ;

                if (WarehouseID > 0)
                    wherestr += " and b.WarehouseID=@WarehouseID";

                if (AccountID > 0)
                    wherestr += " and b.AccountID=@AccountID";

                if (ProductID > 0)
                    wherestr += " and a.ProductID=@ProductID";

                if (!string.IsNullOrEmpty(FromDate))
                    wherestr += " and b.BillDate>=@FromDate";

                if (!string.IsNullOrEmpty(ToDate))
                    wherestr += " and b.BillDate<=@ToDate";

                // Filters the item's branch.
                if (BranchID > 0)
                    wherestr += " and a.BranchID=@BranchID ";

                if (gd != null)
                    wherestr += SolroTiaFactory.GetBranchCache().GetFilterSql(gd.Branch.BranchID, "h");

                // Four totals: item count, quantity, amount and profit, each defaulting to 0
                // through SqlKeyword.IsNull.
                string sql = "select count(*) as TotalCount, {0:S}(sum(a.Quantity),0) as TotalQuantity, {0:S}(sum(a.Amount),0) as TotalAmount, {0:S}(sum(a.Profit),0) as TotalProfit"
                        + " from SLS_BillItem a"
                        + " left join SLS_Bill b on a.DomainID=b.DomainID and a.BillID=b.BillID "
                        + " left join BSC_Branch h on b.DomainID=h.DomainID and b.BranchID=h.BranchID "
                        + wherestr;


                sql = string.Format(sql, SqlKeyword.IsNull);
                //执行sql
                return DatabaseFactory.GetCurrent().ExecuteMultiScalar(sql, parameters);
            }
        }

        /// <summary>
        /// 查询商品明细报表
        /// </summary>
        /// <param name="FromDate"></param>
        /// <param name="ToDate"></param>
        /// <param name="StartIndex"></param>
        /// <param name="MaxCount"></param>
        /// <returns></returns>
        public LeopardReturn QueryProductDetailReport(int BranchID, int AccountID, int WarehouseID, int ProductID, string FromDate, string ToDate, int StartIndex, int MaxCount)
        {
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                LeopardRemotingRequest request = new LeopardRemotingRequest(this);
                request.AddNonRefRequestField("BranchID", BranchID);
                request.AddNonRefRequestField("AccountID", AccountID);
                request.AddNonRefRequestField("WarehouseID", WarehouseID);
                request.AddNonRefRequestField("ProductID", ProductID);
                request.AddNonRefRequestField("FromDate", FromDate);
                request.AddNonRefRequestField("ToDate", ToDate);
                request.AddNonRefRequestField("StartIndex", StartIndex);
                request.AddNonRefRequestField("MaxCount", MaxCount);
                return request.Call();
            }
            else
            {
                LeopardReturn lr;
                LeopardReturn ret = new LeopardReturn();

                //构建参数
                Hashtable parameters = new Hashtable();
                parameters["DomainID"] = LeopardFactory.GetDomainID();
                parameters["BranchID"] = BranchID;
                parameters["AccountID"] = AccountID;
                parameters["WarehouseID"] = WarehouseID;
                parameters["ProductID"] = ProductID;
                parameters["FromDate"] = FromDate;
                parameters["ToDate"] = ToDate;
                string wherestr = string.Empty;
                DataTable datatable = null;

                SolroTiaUserContext gd = SolroTiaFactory.GetSolroTiaUserContext();

                //构建SQL条件
                wherestr = " a.DomainID=@DomainID";
                // Same conditions as QueryProductDetailSummary.
                wherestr += string.Format(" and b.Status in ({0:D},{1:D}) and b.StockDirection='StockOut'", (int)BillStatusDefine.Payed, (int)BillStatusDefine.WaitClear);
                ;

                if (WarehouseID > 0)
                    wherestr += " and b.WarehouseID=@WarehouseID";

                if (AccountID > 0)
                    wherestr += " and b.AccountID=@AccountID";

                if (ProductID > 0)
                    wherestr += " and a.ProductID=@ProductID";

                if (!string.IsNullOrEmpty(FromDate))
                    wherestr += " and b.BillDate>=@FromDate";

                if (!string.IsNullOrEmpty(ToDate))
                    wherestr += " and b.BillDate<=@ToDate";

                if (BranchID > 0)
                    wherestr += " and a.BranchID=@BranchID ";

                if (gd != null)
                    wherestr += SolroTiaFactory.GetBranchCache().GetFilterSql(gd.Branch.BranchID, "h");


                // Item rows with bill number and date, operator, account, warehouse, product
                // (including average cost), spec and branch names, newest first.
                string sql = "select a.*,b.BillNo,b.BillDate,c.OperatorName,d.AccountName,e.WarehouseName,f.ProductNo,f.ProductName,f.ProductUnit,f.AverageCostPrice,g.ProductSpecText,g.ProductSkuPairValue,h.BranchName"
                        + " from SLS_BillItem a"
                        + " left join SLS_Bill b on a.DomainID=b.DomainID and a.BillID=b.BillID "
                        + " left join BSC_Branch h on b.DomainID=h.DomainID and b.BranchID=h.BranchID "
                        + " left join LPD_Operator c on b.DomainID=c.DomainID and b.OperatorID=c.OperatorID "
                        + " left join CRM_Account d on b.DomainID=d.DomainID and b.AccountID=d.AccountID "
                        + " left join BSC_Warehouse e on b.DomainID=e.DomainID and b.WarehouseID=e.WarehouseID "
                        + " left join BSC_Product f on a.DomainID=f.DomainID and a.ProductID=f.ProductID "
                        + " left join BSC_ProductSpec g on a.DomainID=g.DomainID and a.ProductSpecID=g.ProductSpecID "
                        + " where " + wherestr + " order by b.BillDate desc,b.BillTime desc";

                // The page is fetched into datatable for the SKU step.
                lr = DatabaseFactory.GetCurrent().GetDataTable(sql, parameters, StartIndex, MaxCount, out datatable);
                if (lr.IsUnSuccess())
                {
                    return ret.ReturnError(lr, "查询商品销售明细列表失败");
                }

                // SKU pair text is added before returning.
                lr = PSIFFactory.GetProductSkuConfigCache().SupplyProductSkuPairTextToDataTable(datatable, false);
                if (lr.IsUnSuccess())
                {
                    return lr.ReturnError(lr, "补充商品SKU对文本失败");
                }

                ret.ReturnTable = datatable;
                return ret.ReturnSuccess();
            }
        }

        /// <summary>
        /// 查询商品统计统计
        /// </summary>
        /// <param name="BranchID"></param>
        /// <param name="AccountID"></param>
        /// <param name="WarehouseID"></param>
        /// <param name="ProductID"></param>
        /// <param name="FromDate"></param>
        /// <param name="ToDate"></param>
        /// <returns></returns>
        public LeopardReturn QueryProductSummarySummary(int BranchID, int AccountID, int WarehouseID, int ProductID, string FromDate, string ToDate)
        {
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                LeopardRemotingRequest request = new LeopardRemotingRequest(this);
                request.AddNonRefRequestField("BranchID", BranchID);
                request.AddNonRefRequestField("AccountID", AccountID);
                request.AddNonRefRequestField("WarehouseID", WarehouseID);
                request.AddNonRefRequestField("ProductID", ProductID);
                request.AddNonRefRequestField("FromDate", FromDate);
                request.AddNonRefRequestField("ToDate", ToDate);
                return request.Call();
            }
            else
            {
                //构建参数
                Hashtable parameters = new Hashtable();
                parameters["DomainID"] = LeopardFactory.GetDomainID();
                parameters["BranchID"] = BranchID;
                parameters["AccountID"] = AccountID;
                parameters["WarehouseID"] = WarehouseID;
                parameters["ProductID"] = ProductID;
                parameters["FromDate"] = FromDate;
                parameters["ToDate"] = ToDate;

                SolroTiaUserContext gd = SolroTiaFactory.GetSolroTiaUserContext();

                //构建SQL条件
                string wherestr = " where a.DomainID=@DomainID";
                // This wherestr starts with "where" because it is appended directly after the
                // joins inside the subquery.
                wherestr += string.Format(" and b.Status in ({0:D},{1:D}) and b.StockDirection='StockOut'", (int)BillStatusDefine.Payed, (int)BillStatusDefine.WaitClear);

                if (WarehouseID > 0)
                    wherestr += " and b.WarehouseID=@WarehouseID";

                if (AccountID > 0)
                    wherestr += " and b.AccountID=@AccountID";

                if (ProductID > 0)
                    wherestr += " and a.ProductID=@ProductID";

                if (!string.IsNullOrEmpty(FromDate))
                    wherestr += " and b.BillDate>=@FromDate";

                if (!string.IsNullOrEmpty(ToDate))
                    wherestr += " and b.BillDate<=@ToDate";

                if (BranchID > 0)
                    wherestr += " and a.BranchID=@BranchID ";

                if (gd != null)
                    wherestr += SolroTiaFactory.GetBranchCache().GetFilterSql(gd.Branch.BranchID, "h");


                // TotalCount counts product groups, matching the row count of
                // QueryProductSummaryReport.
                string sql = "select count(*) as TotalCount, {0:S}(sum(c.TotalQuantity),0) as TotalQuantity, {0:S}(sum(c.TotalAmount),0) as TotalAmount, {0:S}(sum(c.TotalProfit),0) as TotalProfit"
                        + " from "
                        + " (select a.ProductID, sum(a.Quantity) as TotalQuantity, sum(a.Amount) as TotalAmount, sum(a.Profit) as TotalProfit from SLS_BillItem a "
                        + "  left join SLS_Bill b on a.DomainID=b.DomainID and a.BillID=b.BillID "
                        + "  left join BSC_Branch h on b.DomainID=h.DomainID and b.BranchID=h.BranchID " + wherestr
                        + " group by a.ProductID) c";

                sql = string.Format(sql, SqlKeyword.IsNull);

                //执行sql
                return DatabaseFactory.GetCurrent().ExecuteMultiScalar(sql, parameters);
            }
        }

        /// <summary>
        /// 查询商品统计报表
        /// </summary>
        /// <param name="BranchID"></param>
        /// <param name="FromDate"></param>
        /// <param name="ToDate"></param>
        /// <param name="StartIndex"></param>
        /// <param name="MaxCount"></param>
        /// <returns></returns>
        public LeopardReturn QueryProductSummaryReport(int BranchID, int AccountID, int WarehouseID, int ProductID, string FromDate, string ToDate, int StartIndex, int MaxCount)
        {
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                LeopardRemotingRequest request = new LeopardRemotingRequest(this);
                request.AddNonRefRequestField("BranchID", BranchID);
                request.AddNonRefRequestField("AccountID", AccountID);
                request.AddNonRefRequestField("WarehouseID", WarehouseID);
                request.AddNonRefRequestField("ProductID", ProductID);
                request.AddNonRefRequestField("FromDate", FromDate);
                request.AddNonRefRequestField("ToDate", ToDate);
                request.AddNonRefRequestField("StartIndex", StartIndex);
                request.AddNonRefRequestField("MaxCount", MaxCount);
                return request.Call();
            }
            else
            {
                //构建参数
                Hashtable parameters = new Hashtable();
                parameters["DomainID"] = LeopardFactory.GetDomainID();
                parameters["BranchID"] = BranchID;
                parameters["AccountID"] = AccountID;
                parameters["WarehouseID"] = WarehouseID;
                parameters["ProductID"] = ProductID;
                parameters["FromDate"] = FromDate;
                parameters["ToDate"] = ToDate;
                string wherestr = string.Empty;

                SolroTiaUserContext gd = SolroTiaFactory.GetSolroTiaUserContext();

                //构建SQL条件
                wherestr = " where a.DomainID=@DomainID ";
                // Same conditions as QueryProductSummarySummary, with BranchID on the bill's
                // branch.
                wherestr += string.Format(" and b.Status in ({0:D},{1:D}) and b.StockDirection='StockOut'", (int)BillStatusDefine.Payed, (int)BillStatusDefine.WaitClear);

                if (WarehouseID > 0)
                    wherestr += " and b.WarehouseID=@WarehouseID";

                if (AccountID > 0)
                    wherestr += " and b.AccountID=@AccountID";

                if (ProductID > 0)
                    wherestr += " and a.ProductID=@ProductID";

                if (!string.IsNullOrEmpty(FromDate))
                    wherestr += " and b.BillDate>=@FromDate";

                if (!string.IsNullOrEmpty(ToDate))
                    wherestr += " and b.BillDate<=@ToDate";

                if (BranchID > 0)
                    wherestr += " and b.BranchID=@BranchID ";

                if (gd != null)
                    wherestr += SolroTiaFactory.GetBranchCache().GetFilterSql(gd.Branch.BranchID, "h");


                // Items are grouped by product, then given product number, name and unit.
                string sql = "select d.*,e.ProductNo,e.ProductName,e.ProductUnit from "
                        + "  (select a.ProductID,sum(a.Quantity) as TotalQuantity,sum(a.Amount) as TotalAmount,sum(a.Profit) as TotalProfit from SLS_BillItem a "
                        + "   left join SLS_Bill b on a.DomainID=b.DomainID and a.BillID=b.BillID "
                        + "   left join BSC_Branch h on b.DomainID=h.DomainID and b.BranchID=h.BranchID " + wherestr
                        + "   group by a.ProductID) d"
                        + "  left join BSC_Product e on e.DomainID=@DomainID and d.ProductID=e.ProductID ";

                // ProfitRate is worked out in SQL as TotalProfit/TotalAmount only when TotalAmount
                // is positive, e.g. 40/160 = 0.25; wrapping the query as z lets the rate sit
                // beside the grouped totals, ordered by quantity, largest first.
                sql = "select z.*,(case when z.TotalAmount>0 then z.TotalProfit/z.TotalAmount else 0 end) as ProfitRate from (" + sql + ") z order by z.TotalQuantity desc";
                //执行sql
                return DatabaseFactory.GetCurrent().GetDataTable(sql, parameters, StartIndex, MaxCount);
            }
        }

        /// <summary>
        /// 查询商品类别统计统计
        /// </summary>
        /// <param name="BranchID"></param>
        /// <param name="AccountID"></param>
        /// <param name="WarehouseID"></param>
        /// <param name="ProductID"></param>
        /// <param name="FromDate"></param>
        /// <param name="ToDate"></param>
        /// <returns></returns>
        public LeopardReturn QueryProductCategorySummarySummary(int BranchID, int AccountID, int WarehouseID, int ProductID, string FromDate, string ToDate)
        {
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                LeopardRemotingRequest request = new LeopardRemotingRequest(this);
                request.AddNonRefRequestField("BranchID", BranchID);
                request.AddNonRefRequestField("AccountID", AccountID);
                request.AddNonRefRequestField("WarehouseID", WarehouseID);
                request.AddNonRefRequestField("ProductID", ProductID);
                request.AddNonRefRequestField("FromDate", FromDate);
                request.AddNonRefRequestField("ToDate", ToDate);
                return request.Call();
            }
            else
            {
                //构建参数
                Hashtable parameters = new Hashtable();
                parameters["DomainID"] = LeopardFactory.GetDomainID();
                parameters["BranchID"] = BranchID;
                parameters["AccountID"] = AccountID;
                parameters["WarehouseID"] = WarehouseID;
                parameters["ProductID"] = ProductID;
                parameters["FromDate"] = FromDate;
                parameters["ToDate"] = ToDate;

                SolroTiaUserContext gd = SolroTiaFactory.GetSolroTiaUserContext();

                //构建SQL条件
                string wherestr = " where a.DomainID=@DomainID ";
                // Posted stock-out bills only.
                wherestr += string.Format(" and b.Status in ({0:D},{1:D}) and b.StockDirection='StockOut'", (int)BillStatusDefine.Payed, (int)BillStatusDefine.WaitClear);

                if (WarehouseID > 0)
                    wherestr += " and b.WarehouseID=@WarehouseID";

                if (AccountID > 0)
                    wherestr += " and b.AccountID=@AccountID";

                if (ProductID > 0)
                    wherestr += " and a.ProductID=@ProductID";

                if (!string.IsNullOrEmpty(FromDate))
                    wherestr += " and b.BillDate>=@FromDate";

                if (!string.IsNullOrEmpty(ToDate))
                    wherestr += " and b.BillDate<=@ToDate";

                if (BranchID > 0)
                    wherestr += " and b.BranchID=@BranchID ";

                if (gd != null)
                    wherestr += SolroTiaFactory.GetBranchCache().GetFilterSql(gd.Branch.BranchID, "h");


                // Items are grouped by their product's category; items whose product row is
                // missing fall into one null-category group. TotalCount is the number of category
                // groups.
                string sql = "select count(*) as TotalCount, {0:S}(sum(c.TotalQuantity),0) as TotalQuantity, {0:S}(sum(c.TotalAmount),0) as TotalAmount, {0:S}(sum(c.TotalProfit),0) as TotalProfit"
                        + " from (select d.ProductCategoryID, sum(a.Quantity) as TotalQuantity, sum(a.Amount) as TotalAmount, sum(a.Profit) as TotalProfit from SLS_BillItem a"
                        + " left join SLS_Bill b on a.DomainID=b.DomainID and a.BillID=b.BillID "
                        + " left join BSC_Product d on a.DomainID=d.DomainID and a.ProductID=d.ProductID "
                        + " left join BSC_Branch h on b.DomainID=h.DomainID and b.BranchID=h.BranchID " + wherestr
                        + " group by d.ProductCategoryID) c";
                // Only the null-function name is formatted in.
                sql = string.Format(sql, SqlKeyword.IsNull);
                //执行sql
                return DatabaseFactory.GetCurrent().ExecuteMultiScalar(sql, parameters);
            }
        }

        /// <summary>
        /// 查询商品类别统计报表
        /// </summary>
        /// <param name="BranchID"></param>
        /// <param name="FromDate"></param>
        /// <param name="ToDate"></param>
        /// <param name="StartIndex"></param>
        /// <param name="MaxCount"></param>
        /// <returns></returns>
        public LeopardReturn QueryProductCategorySummaryReport(int BranchID, int AccountID, int WarehouseID, int ProductID, string FromDate, string ToDate, int StartIndex, int MaxCount)
        {
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                LeopardRemotingRequest request = new LeopardRemotingRequest(this);
                request.AddNonRefRequestField("BranchID", BranchID);
                request.AddNonRefRequestField("AccountID", AccountID);
                request.AddNonRefRequestField("WarehouseID", WarehouseID);
                request.AddNonRefRequestField("ProductID", ProductID);
                request.AddNonRefRequestField("FromDate", FromDate);
                request.AddNonRefRequestField("ToDate", ToDate);
                request.AddNonRefRequestField("StartIndex", StartIndex);
                request.AddNonRefRequestField("MaxCount", MaxCount);
                return request.Call();
            }
            else
            {
                //构建参数
                Hashtable parameters = new Hashtable();
                parameters["DomainID"] = LeopardFactory.GetDomainID();
                parameters["BranchID"] = BranchID;
                parameters["AccountID"] = AccountID;
                parameters["WarehouseID"] = WarehouseID;
                parameters["ProductID"] = ProductID;
                parameters["FromDate"] = FromDate;
                parameters["ToDate"] = ToDate;

                SolroTiaUserContext gd = SolroTiaFactory.GetSolroTiaUserContext();

                //构建SQL条件
                string wherestr = " where a.DomainID=@DomainID ";
                // Same conditions as the category summary.
                wherestr += string.Format(" and b.Status in ({0:D},{1:D}) and b.StockDirection='StockOut'", (int)BillStatusDefine.Payed, (int)BillStatusDefine.WaitClear);

                if (WarehouseID > 0)
                    wherestr += " and b.WarehouseID=@WarehouseID";

                if (AccountID > 0)
                    wherestr += " and b.AccountID=@AccountID";

                if (ProductID > 0)
                    wherestr += " and a.ProductID=@ProductID";

                if (!string.IsNullOrEmpty(FromDate))
                    wherestr += " and b.BillDate>=@FromDate";

                if (!string.IsNullOrEmpty(ToDate))
                    wherestr += " and b.BillDate<=@ToDate";

                if (BranchID > 0)
                    wherestr += " and b.BranchID=@BranchID ";

                if (gd != null)
                    wherestr += SolroTiaFactory.GetBranchCache().GetFilterSql(gd.Branch.BranchID, "h");


                // Category totals get the category name and a ProfitRate that is 0 unless
                // TotalAmount is positive; ordered by quantity, largest first.
                string sql = "select x.*,y.ProductCategoryName,(case when x.TotalAmount>0 then x.TotalProfit/x.TotalAmount else 0 end) as ProfitRate from "
                        + "  (select c.ProductCategoryID,sum(a.Quantity) as TotalQuantity,sum(a.Amount) as TotalAmount,sum(a.Profit) as TotalProfit from SLS_BillItem a "
                        + "       left join SLS_Bill b on a.DomainID=b.DomainID and a.BillID=b.BillID "
                        + "       left join BSC_Product c on a.DomainID=c.DomainID and a.ProductID=c.ProductID "
                        + "       left join BSC_Branch h on b.DomainID=h.DomainID and b.BranchID=h.BranchID " + wherestr
                        + "      group by c.ProductCategoryID) x  "
                        + "  left join BSC_ProductCategory y on y.DomainID=@DomainID and x.ProductCategoryID=y.ProductCategoryID order by x.TotalQuantity desc";


                //执行sql
                return DatabaseFactory.GetCurrent().GetDataTable(sql, parameters, StartIndex, MaxCount);
            }
        }

        /// <summary>
        /// 查询营业明细统计
        /// </summary>
        /// <param name="BranchID"></param>
        /// <param name="FromDate"></param>
        /// <param name="ToDate"></param>
        public LeopardReturn QueryBusinessDetailReport(int BranchID, string FromDate, string ToDate)
        {
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                LeopardRemotingRequest request = new LeopardRemotingRequest(this);
                request.AddNonRefRequestField("BranchID", BranchID);
                request.AddNonRefRequestField("FromDate", FromDate);
                request.AddNonRefRequestField("ToDate", ToDate);
                return request.Call();
            }
            else
            {
                //构建参数
                Hashtable parameters = new Hashtable();
                parameters["DomainID"] = LeopardFactory.GetDomainID();
                parameters["BranchID"] = BranchID;
                parameters["FromDate"] = FromDate;
                parameters["ToDate"] = ToDate;
                LeopardReturn lr;
                LeopardReturn ret = new LeopardReturn();

                // Reused for the sales and then the purchase result.
                DataTable dt = null;

                SolroTiaUserContext gd = SolroTiaFactory.GetSolroTiaUserContext();

                //构建SQL条件
                string wherestr = " where a.DomainID=@DomainID";
                // Status filters the bill header, Payed or WaitClear.
                wherestr += string.Format(" and a.Status in ({0:D},{1:D}) ", (int)BillStatusDefine.Payed, (int)BillStatusDefine.WaitClear);

                if (!string.IsNullOrEmpty(FromDate))
                    wherestr += " and a.BillDate>=@FromDate";

                if (!string.IsNullOrEmpty(ToDate))
                    wherestr += " and a.BillDate<=@ToDate";


                if (BranchID > 0)
                    wherestr += " and a.BranchID=@BranchID ";

                if (gd != null)
                    wherestr += SolroTiaFactory.GetBranchCache().GetFilterSql(gd.Branch.BranchID, "h");


                // One row per sales BillType with the sums of TotalQuantity and TotalAmount.
                string sql = "select a.BillType,sum(a.TotalQuantity) as TotalQuantity,sum(a.TotalAmount) as TotalAmount from SLS_Bill a "
                        + " left join BSC_Branch h on a.DomainID=h.DomainID and a.BranchID=h.BranchID "
                        + wherestr
                        + " group by a.BillType";
                // Run with the out-table overload so the rows can be folded into named values.
                lr = DatabaseFactory.GetCurrent().GetDataTable(sql, parameters, out dt);
                if (lr.IsUnSuccess())
                {
                    return ret.ReturnError(lr, "查询营业销售数据失败");
                }

                // All six sales figures are preset to 0, so bill types with no rows still return
                // values.
                ret.SetValue("SalesRetailTotalQuantity", 0);
                ret.SetValue("SalesRetailTotalAmount", 0);
                ret.SetValue("SalesBatchTotalQuantity", 0);
                ret.SetValue("SalesBatchTotalAmount", 0);
                ret.SetValue("SalesRefundTotalQuantity", 0);
                ret.SetValue("SalesRefundTotalAmount", 0);
                // Each row sets the pair for its own type; rows of other bill types are ignored.
                foreach (DataRow dr in dt.Rows)
                {
                    // Values are converted with Convert, so a null sum in a row would throw here.
                    int BillType = Convert.ToInt32(dr["BillType"]);
                    double dTotalQuantity = Convert.ToDouble(dr["TotalQuantity"]);
                    double dTotalAmount = Convert.ToDouble(dr["TotalAmount"]);

                    if (BillType == (int)BillTypeDefine.SalesRetail)
                    {
                        ret.SetValue("SalesRetailTotalQuantity", dTotalQuantity);
                        ret.SetValue("SalesRetailTotalAmount", dTotalAmount);
                    }
                    else
                        if (BillType == (int)BillTypeDefine.SalesBatch)
                    {
                        ret.SetValue("SalesBatchTotalQuantity", dTotalQuantity);
                        ret.SetValue("SalesBatchTotalAmount", dTotalAmount);
                    }
                    else
                        if (BillType == (int)BillTypeDefine.SalesRefund)
                    {
                        ret.SetValue("SalesRefundTotalQuantity", dTotalQuantity);
                        ret.SetValue("SalesRefundTotalAmount", dTotalAmount);
                    }
                }

                // Net sales quantity = retail + batch − refund, e.g. 500 + 300 − 50 = 750.
                ret.SetValue("SalesTotalQuantity", ret.GetDoubleValue("SalesRetailTotalQuantity") + ret.GetDoubleValue("SalesBatchTotalQuantity") - ret.GetDoubleValue("SalesRefundTotalQuantity"));
                // The same net rule for amounts.
                ret.SetValue("SalesTotalAmount", ret.GetDoubleValue("SalesRetailTotalAmount") + ret.GetDoubleValue("SalesBatchTotalAmount") - ret.GetDoubleValue("SalesRefundTotalAmount"));
                //==========================================================================================
                //构建SQL条件
                wherestr = " where a.DomainID=@DomainID";
                // The conditions are rebuilt for the purchase query, which reuses the same
                // parameters.
                wherestr += string.Format(" and a.Status in ({0:D},{1:D}) ", (int)BillStatusDefine.Payed, (int)BillStatusDefine.WaitClear);

                if (!string.IsNullOrEmpty(FromDate))
                    wherestr += " and a.BillDate>=@FromDate";

                if (!string.IsNullOrEmpty(ToDate))
                    wherestr += " and a.BillDate<=@ToDate";


                if (BranchID > 0)
                    wherestr += " and a.BranchID=@BranchID ";

                if (gd != null)
                    wherestr += SolroTiaFactory.GetBranchCache().GetFilterSql(gd.Branch.BranchID, "h");

                // Purchase bills come from PCS_Bill with the same branch join and statuses; {0:S}
                // takes the whole where clause.
                sql = "select a.BillType,sum(a.TotalQuantity) as TotalQuantity,sum(a.TotalAmount) as TotalAmount from PCS_Bill a "
                        + " left join BSC_Branch h on a.DomainID=h.DomainID and a.BranchID=h.BranchID {0:S} "
                        + " group by a.BillType";

                sql = string.Format(sql, wherestr);

                lr = DatabaseFactory.GetCurrent().GetDataTable(sql, parameters, out dt);
                if (lr.IsUnSuccess())
                {
                    return ret.ReturnError(lr, "查询采购数据失败");
                }

                // Purchase figures are preset to 0 as well.
                ret.SetValue("PurchaseBatchTotalQuantity", 0);
                ret.SetValue("PurchaseBatchTotalAmount", 0);
                ret.SetValue("PurchaseRefundTotalQuantity", 0);
                ret.SetValue("PurchaseRefundTotalAmount", 0);
                // Only PurchaseIn and PurchaseRefund rows are kept.
                foreach (DataRow dr in dt.Rows)
                {
                    int BillType = Convert.ToInt32(dr["BillType"]);
                    double dTotalQuantity = Convert.ToDouble(dr["TotalQuantity"]);
                    double dTotalAmount = Convert.ToDouble(dr["TotalAmount"]);

                    if (BillType == (int)BillTypeDefine.PurchaseIn)
                    {
                        ret.SetValue("PurchaseBatchTotalQuantity", dTotalQuantity);
                        ret.SetValue("PurchaseBatchTotalAmount", dTotalAmount);
                    }
                    else
                        if (BillType == (int)BillTypeDefine.PurchaseRefund)
                    {
                        ret.SetValue("PurchaseRefundTotalQuantity", dTotalQuantity);
                        ret.SetValue("PurchaseRefundTotalAmount", dTotalAmount);
                    }
                }

                // Net purchase = in − refund, e.g. 400 − 25 = 375; the same for amounts below.
                ret.SetValue("PurchaseTotalQuantity", ret.GetDoubleValue("PurchaseBatchTotalQuantity") - ret.GetDoubleValue("PurchaseRefundTotalQuantity"));
                ret.SetValue("PurchaseTotalAmount", ret.GetDoubleValue("PurchaseBatchTotalAmount") - ret.GetDoubleValue("PurchaseRefundTotalAmount"));

                return ret.ReturnSuccess();
            }
        }

        /// <summary>
        /// 查询营业日统计统计
        /// </summary>
        /// <param name="BranchID"></param>
        /// <param name="FromDate"></param>
        /// <param name="ToDate"></param>
        /// <returns></returns>
        public LeopardReturn QueryBusinessDaySummarySummary(int BranchID, string FromDate, string ToDate)
        {
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                LeopardRemotingRequest request = new LeopardRemotingRequest(this);
                request.AddNonRefRequestField("BranchID", BranchID);
                request.AddNonRefRequestField("FromDate", FromDate);
                request.AddNonRefRequestField("ToDate", ToDate);
                return request.Call();
            }
            {
                //构建参数
                Hashtable parameters = new Hashtable();
                // DomainID scopes both the sales and purchase parts.
                parameters["DomainID"] = LeopardFactory.GetDomainID();
                parameters["BranchID"] = BranchID;
                parameters["FromDate"] = FromDate;
                parameters["ToDate"] = ToDate;

                SolroTiaUserContext gd = SolroTiaFactory.GetSolroTiaUserContext();

                //构建SQL条件
                string wherestr = " where a.DomainID=@DomainID";
                // The status filter on bill b applies to both the sales and purchase subqueries.
                wherestr += string.Format(" and b.Status in ({0:D},{1:D}) ", (int)BillStatusDefine.Payed, (int)BillStatusDefine.WaitClear);
                // sales_sign is a SQL CASE giving -1 for refund bills and 1 otherwise; multiplying
                // quantity, amount and profit by it makes refunds subtract, e.g. sales of 100 and
                // a refund of 30 on one day net to 70.
                string sales_sign = string.Format("(case when b.BillType={0:D} then -1 else 1 end)", (int)BillTypeDefine.SalesRefund);
                // The same sign rule for purchase refunds.
                string purchase_sign = string.Format("(case when b.BillType={0:D} then -1 else 1 end)", (int)BillTypeDefine.PurchaseRefund);
                if (!string.IsNullOrEmpty(FromDate))
                    wherestr += " and b.BillDate>=@FromDate";

                if (!string.IsNullOrEmpty(ToDate))
                    wherestr += " and b.BillDate<=@ToDate";


                if (BranchID > 0)
                    wherestr += " and b.BranchID=@BranchID ";

                if (gd != null)
                    wherestr += SolroTiaFactory.GetBranchCache().GetFilterSql(gd.Branch.BranchID, "h");


                // Daily sales totals from SLS items, grouped by bill date; both subqueries use
                // aliases a, b and h, so one wherestr serves both.
                string sql_sales = " select b.BillDate,sum(a.Quantity*" + sales_sign + ") as TotalQuantity,sum(a.Amount*" + sales_sign + ") as TotalAmount,sum(a.Profit*" + sales_sign + ") as TotalProfit from SLS_BillItem a"
                    + " left join SLS_Bill b on a.DomainID=b.DomainID and a.BillID=b.BillID "
                    + " left join BSC_Branch h on b.DomainID=h.DomainID and b.BranchID=h.BranchID "
                    + wherestr + " group by b.BillDate";

                // Daily purchase totals from PCS items, with no profit column.
                string sql_purchase = " select b.BillDate,sum(a.Quantity*" + purchase_sign + ") as TotalQuantity,sum(a.Amount*" + purchase_sign + ") as TotalAmount from PCS_BillItem a"
                    + " left join PCS_Bill b on a.DomainID=b.DomainID and a.BillID=b.BillID "
                    + " left join BSC_Branch h on b.DomainID=h.DomainID and b.BranchID=h.BranchID "
                    + wherestr + " group by b.BillDate";


                // The select list takes the date from whichever side has it and turns missing
                // totals into 0 through the null function.
                string sql_sp = " {0:S}(c.BillDate,d.BillDate) as BusinessDate,{0:S}(c.TotalQuantity,0) as SalesTotalQuantity,{0:S}(c.TotalAmount,0) as SalesTotalAmount, {0:S}(c.TotalProfit,0) as SalesTotalProfit,"
                    + "{0:S}(d.TotalQuantity,0) as PurchaseTotalQuantity,{0:S}(d.TotalAmount,0) as PurchaseTotalAmount ";

                string sql_spLeftField = string.Format(sql_sp, SqlKeyword.IsNull);

                // SQL Server gets a full join of the two daily sets; other databases rebuild it as
                // a left join plus a union all of the purchase-only dates (the reverse left join
                // where the sales date is null), so each date appears once.
                if (SqlKeyword.IsSqlServer)
                {
                    sql_sp = "select {0:S} from ({1:S}) c full join ({2:S}) d on c.BillDate=d.BillDate";
                }
                else
                {
                    sql_sp = " select {0:S} from ({1:S}) c left join ({2:S}) d on c.BillDate=d.BillDate  union all  select {0:S} from ({2:S}) d left join ({1:S}) c on c.BillDate=d.BillDate where c.BillDate is null";
                }



                // {0} is the select list, {1} the sales query and {2} the purchase query.
                string sql = string.Format(sql_sp, sql_spLeftField, sql_sales, sql_purchase);

                // Counts the business dates, which is the row count QueryBusinessDaySummaryReport
                // pages over.
                sql = "select count(*) as TotalCount  from (" + sql + ") z";
                //执行sql
                return DatabaseFactory.GetCurrent().ExecuteMultiScalar(sql, parameters);
            }
        }

        /// <summary>
        /// 查询营业日统计报表
        /// </summary>
        /// <param name="BranchID"></param>
        /// <param name="FromDate"></param>
        /// <param name="ToDate"></param>
        /// <param name="StartIndex"></param>
        /// <param name="MaxCount"></param>
        /// <returns></returns>
        public LeopardReturn QueryBusinessDaySummaryReport(int BranchID, string FromDate, string ToDate, int StartIndex, int MaxCount)
        {
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                LeopardRemotingRequest request = new LeopardRemotingRequest(this);
                request.AddNonRefRequestField("BranchID", BranchID);
                request.AddNonRefRequestField("FromDate", FromDate);
                request.AddNonRefRequestField("ToDate", ToDate);
                request.AddNonRefRequestField("StartIndex", StartIndex);
                request.AddNonRefRequestField("MaxCount", MaxCount);
                return request.Call();
            }
            else
            {
                //构建参数
                Hashtable parameters = new Hashtable();
                parameters["DomainID"] = LeopardFactory.GetDomainID();
                parameters["BranchID"] = BranchID;
                parameters["FromDate"] = FromDate;
                parameters["ToDate"] = ToDate;
                SolroTiaUserContext gd = SolroTiaFactory.GetSolroTiaUserContext();

                //构建SQL条件
                string wherestr = " where a.DomainID=@DomainID";
                wherestr += string.Format(" and b.Status in ({0:D},{1:D}) ", (int)BillStatusDefine.Payed, (int)BillStatusDefine.WaitClear);
                // The same signed sums as the daily count, so the count and report agree.
                string sales_sign = string.Format("(case when b.BillType={0:D} then -1 else 1 end)", (int)BillTypeDefine.SalesRefund);
                string purchase_sign = string.Format("(case when b.BillType={0:D} then -1 else 1 end)", (int)BillTypeDefine.PurchaseRefund);
                if (!string.IsNullOrEmpty(FromDate))
                    wherestr += " and b.BillDate>=@FromDate";

                if (!string.IsNullOrEmpty(ToDate))
                    wherestr += " and b.BillDate<=@ToDate";


                if (BranchID > 0)
                    wherestr += " and b.BranchID=@BranchID ";

                if (gd != null)
                    wherestr += SolroTiaFactory.GetBranchCache().GetFilterSql(gd.Branch.BranchID, "h");


                string sql_sales = " select b.BillDate,sum(a.Quantity*" + sales_sign + ") as TotalQuantity,sum(a.Amount*" + sales_sign + ") as TotalAmount,sum(a.Profit*" + sales_sign + ") as TotalProfit from SLS_BillItem a"
                    + " left join SLS_Bill b on a.DomainID=b.DomainID and a.BillID=b.BillID "
                    + " left join BSC_Branch h on b.DomainID=h.DomainID and b.BranchID=h.BranchID "
                    + wherestr + " group by b.BillDate";

                string sql_purchase = " select b.BillDate,sum(a.Quantity*" + purchase_sign + ") as TotalQuantity,sum(a.Amount*" + purchase_sign + ") as TotalAmount from PCS_BillItem a"
                    + " left join PCS_Bill b on a.DomainID=b.DomainID and a.BillID=b.BillID "
                    + " left join BSC_Branch h on b.DomainID=h.DomainID and b.BranchID=h.BranchID "
                    + wherestr + " group by b.BillDate";


                string sql_sp = " {0:S}(c.BillDate,d.BillDate) as BusinessDate,{0:S}(c.TotalQuantity,0) as SalesTotalQuantity,{0:S}(c.TotalAmount,0) as SalesTotalAmount, {0:S}(c.TotalProfit,0) as SalesTotalProfit,"
                    + "{0:S}(d.TotalQuantity,0) as PurchaseTotalQuantity,{0:S}(d.TotalAmount,0) as PurchaseTotalAmount ";

                string sql_spLeftField = string.Format(sql_sp, SqlKeyword.IsNull);


                // The same full-join choice by database as in the daily count.
                if (SqlKeyword.IsSqlServer)
                {
                    sql_sp = "select {0:S} from ({1:S}) c full join ({2:S}) d on c.BillDate=d.BillDate";
                }
                else
                {
                    sql_sp = " select {0:S} from ({1:S}) c left join ({2:S}) d on c.BillDate=d.BillDate  union all  select {0:S} from ({2:S}) d left join ({1:S}) c on c.BillDate=d.BillDate where c.BillDate is null";
                }

                // {0} select list, {1} sales, {2} purchase.
                string sql = string.Format(sql_sp, sql_spLeftField, sql_sales, sql_purchase);

                // SalesProfitRate is SalesTotalProfit/SalesTotalAmount when the amount is
                // positive, otherwise 0; ordered by date, newest first.
                sql = "select z.*,(case when z.SalesTotalAmount>0 then z.SalesTotalProfit/z.SalesTotalAmount else 0 end) as SalesProfitRate "
                    + " from (" + sql + ") z order by z.BusinessDate desc";
                //执行sql
                return DatabaseFactory.GetCurrent().GetDataTable(sql, parameters, StartIndex, MaxCount);
            }
        }

        /// <summary>
        /// 查询营业月统计统计
        /// </summary>
        /// <param name="BranchID"></param>
        /// <param name="FromDate"></param>
        /// <param name="ToDate"></param>
        /// <returns></returns>
        public LeopardReturn QueryBusinessMonthSummarySummary(int BranchID, string FromDate, string ToDate)
        {
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                LeopardRemotingRequest request = new LeopardRemotingRequest(this);
                request.AddNonRefRequestField("BranchID", BranchID);
                request.AddNonRefRequestField("FromDate", FromDate);
                request.AddNonRefRequestField("ToDate", ToDate);
                return request.Call();
            }
            else
            {
                //构建参数
                Hashtable parameters = new Hashtable();
                parameters["DomainID"] = LeopardFactory.GetDomainID();
                parameters["BranchID"] = BranchID;
                parameters["FromDate"] = FromDate;
                parameters["ToDate"] = ToDate;

                SolroTiaUserContext gd = SolroTiaFactory.GetSolroTiaUserContext();

                //构建SQL条件
                string wherestr = " a.DomainID=@DomainID";
                // No leading "where" here, because the inner queries add it around {1:S}.
                wherestr += string.Format(" and b.Status in ({0:D},{1:D}) ", (int)BillStatusDefine.Payed, (int)BillStatusDefine.WaitClear);
                string sales_sign = string.Format("(case when b.BillType={0:D} then -1 else 1 end)", (int)BillTypeDefine.SalesRefund);
                string purchase_sign = string.Format("(case when b.BillType={0:D} then -1 else 1 end)", (int)BillTypeDefine.PurchaseRefund);
                if (!string.IsNullOrEmpty(FromDate))
                    wherestr += " and b.BillDate>=@FromDate";

                if (!string.IsNullOrEmpty(ToDate))
                    wherestr += " and b.BillDate<=@ToDate";


                if (BranchID > 0)
                    wherestr += " and b.BranchID=@BranchID ";

                if (gd != null)
                    wherestr += SolroTiaFactory.GetBranchCache().GetFilterSql(gd.Branch.BranchID, "h");


                // BillMonth is the first seven characters of BillDate, taken through
                // SqlKeyword.SubString; the signed values are computed per item, then summed per
                // month.
                string sql_sales = " select c.BillMonth,sum(c.Quantity) as TotalQuantity,sum(c.Amount) as TotalAmount,sum(c.Profit) as TotalProfit"
                    + " from (select {0:S}(b.BillDate,1,7) as BillMonth,a.Quantity*" + sales_sign + " as Quantity,a.Amount*" + sales_sign + " as Amount,a.Profit*" + sales_sign + " as Profit"
                    + "       from SLS_BillItem a"
                    + "       left join SLS_Bill b on a.DomainID=b.DomainID and a.BillID=b.BillID  "
                    + "         left join BSC_Branch h on b.DomainID=h.DomainID and b.BranchID=h.BranchID \r\n"
                    + "    where {1:S}) c "
                    + " group by c.BillMonth";
                // {0} is the substring function and {1} the where clause.
                sql_sales = string.Format(sql_sales, SqlKeyword.SubString, wherestr);


                string sql_purchase = " select c.BillMonth,sum(c.Quantity) as TotalQuantity,sum(c.Amount) as TotalAmount"
                    + " from (select {0:S}(b.BillDate,1,7) as BillMonth,a.Quantity*" + purchase_sign + " as Quantity,a.Amount*" + purchase_sign + " as Amount"
                    + "       from PCS_BillItem a"
                    + "       left join PCS_Bill b on a.DomainID=b.DomainID and a.BillID=b.BillID"
                    + "       left join BSC_Branch h on b.DomainID=h.DomainID and b.BranchID=h.BranchID \r\n"
                    + "    where {1:S}) c "
                    + " group by c.BillMonth";
                // The purchase side uses the same substring and where clause.
                sql_purchase = string.Format(sql_purchase, SqlKeyword.SubString, wherestr);

                string sql_sp = " {0:S}(d.BillMonth,e.BillMonth) as BusinessMonth,{0:S}(d.TotalQuantity,0) as SalesTotalQuantity,{0:S}(d.TotalAmount,0) as SalesTotalAmount, {0:S}(d.TotalProfit,0) as SalesTotalProfit,"
                    + "{0:S}(e.TotalQuantity,0) as PurchaseTotalQuantity,{0:S}(e.TotalAmount,0) as PurchaseTotalAmount ";

                string sql_spLeftField = string.Format(sql_sp, SqlKeyword.IsNull);

                // Full join on SQL Server, a left join plus union all of purchase-only months
                // elsewhere.
                if (SqlKeyword.IsSqlServer)
                {
                    sql_sp = "select {0:S} from ({1:S}) d full join ({2:S}) e on d.BillMonth=e.BillMonth";
                }
                else
                {
                    sql_sp = " select {0:S} from ({1:S}) d left join ({2:S}) e on d.BillMonth=e.BillMonth  union all  select {0:S} from ({2:S}) e left join ({1:S}) d on d.BillMonth=e.BillMonth where d.BillMonth is null";
                }

                string sql = string.Format(sql_sp, sql_spLeftField, sql_sales, sql_purchase);

                // Counts the months, which is the row count QueryBusinessMonthSummaryReport pages
                // over.
                sql = "select count(*) as TotalCount from (" + sql + ") z";
                //执行sql
                return DatabaseFactory.GetCurrent().ExecuteMultiScalar(sql, parameters);
            }
        }

        /// <summary>
        /// 查询营业月统计报表
        /// </summary>
        /// <param name="BranchID"></param>
        /// <param name="FromDate"></param>
        /// <param name="ToDate"></param>
        /// <param name="StartIndex"></param>
        /// <param name="MaxCount"></param>
        /// <returns></returns>
        public LeopardReturn QueryBusinessMonthSummaryReport(int BranchID, string FromDate, string ToDate, int StartIndex, int MaxCount)
        {
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                LeopardRemotingRequest request = new LeopardRemotingRequest(this);
                request.AddNonRefRequestField("BranchID", BranchID);
                request.AddNonRefRequestField("FromDate", FromDate);
                request.AddNonRefRequestField("ToDate", ToDate);
                request.AddNonRefRequestField("StartIndex", StartIndex);
                request.AddNonRefRequestField("MaxCount", MaxCount);
                return request.Call();
            }
            else
            {
                //构建参数
                Hashtable parameters = new Hashtable();
                parameters["DomainID"] = LeopardFactory.GetDomainID();
                parameters["BranchID"] = BranchID;
                parameters["FromDate"] = FromDate;
                parameters["ToDate"] = ToDate;

                SolroTiaUserContext gd = SolroTiaFactory.GetSolroTiaUserContext();

                //构建SQL条件
                string wherestr = " a.DomainID=@DomainID";
                wherestr += string.Format(" and b.Status in ({0:D},{1:D}) ", (int)BillStatusDefine.Payed, (int)BillStatusDefine.WaitClear);
                string sales_sign = string.Format("(case when b.BillType={0:D} then -1 else 1 end)", (int)BillTypeDefine.SalesRefund);
                string purchase_sign = string.Format("(case when b.BillType={0:D} then -1 else 1 end)", (int)BillTypeDefine.PurchaseRefund);
                if (!string.IsNullOrEmpty(FromDate))
                    wherestr += " and b.BillDate>=@FromDate";

                if (!string.IsNullOrEmpty(ToDate))
                    wherestr += " and b.BillDate<=@ToDate";


                if (BranchID > 0)
                    wherestr += " and b.BranchID=@BranchID ";

                if (gd != null)
                    wherestr += SolroTiaFactory.GetBranchCache().GetFilterSql(gd.Branch.BranchID, "h");


                // The same monthly sales query as in the count method.
                string sql_sales = " select c.BillMonth,sum(c.Quantity) as TotalQuantity,sum(c.Amount) as TotalAmount,sum(c.Profit) as TotalProfit"
                    + " from (select {0:S}(b.BillDate,1,7) as BillMonth,a.Quantity*" + sales_sign + " as Quantity,a.Amount*" + sales_sign + " as Amount,a.Profit*" + sales_sign + " as Profit"
                    + "       from SLS_BillItem a"
                    + "       left join SLS_Bill b on a.DomainID=b.DomainID and a.BillID=b.BillID  "
                    + "         left join BSC_Branch h on b.DomainID=h.DomainID and b.BranchID=h.BranchID \r\n"
                    + "    where {1:S}) c "
                    + " group by c.BillMonth";
                // {0} substring function, {1} where clause.
                sql_sales = string.Format(sql_sales, SqlKeyword.SubString, wherestr);


                string sql_purchase = " select c.BillMonth,sum(c.Quantity) as TotalQuantity,sum(c.Amount) as TotalAmount"
                    + " from (select {0:S}(b.BillDate,1,7) as BillMonth,a.Quantity*" + purchase_sign + " as Quantity,a.Amount*" + purchase_sign + " as Amount"
                    + "       from PCS_BillItem a"
                    + "       left join PCS_Bill b on a.DomainID=b.DomainID and a.BillID=b.BillID"
                    + "       left join BSC_Branch h on b.DomainID=h.DomainID and b.BranchID=h.BranchID \r\n"
                    + "    where {1:S}) c "
                    + " group by c.BillMonth";
                sql_purchase = string.Format(sql_purchase, SqlKeyword.SubString, wherestr);

                string sql_sp = " {0:S}(d.BillMonth,e.BillMonth) as BusinessMonth,{0:S}(d.TotalQuantity,0) as SalesTotalQuantity,{0:S}(d.TotalAmount,0) as SalesTotalAmount, {0:S}(d.TotalProfit,0) as SalesTotalProfit,"
                    + "{0:S}(e.TotalQuantity,0) as PurchaseTotalQuantity,{0:S}(e.TotalAmount,0) as PurchaseTotalAmount ";

                string sql_spLeftField = string.Format(sql_sp, SqlKeyword.IsNull);


                // Same database-dependent full-join rebuild.
                if (SqlKeyword.IsSqlServer)
                {
                    sql_sp = "select {0:S} from ({1:S}) d full join ({2:S}) e on d.BillMonth=e.BillMonth";
                }
                else
                {
                    sql_sp = " select {0:S} from ({1:S}) d left join ({2:S}) e on d.BillMonth=e.BillMonth  union all  select {0:S} from ({2:S}) e left join ({1:S}) d on d.BillMonth=e.BillMonth where d.BillMonth is null";
                }


                string sql = string.Format(sql_sp, sql_spLeftField, sql_sales, sql_purchase);

                // Adds the same SalesProfitRate rule as the daily report; ordered by month, newest
                // first.
                sql = "select z.*,(case when z.SalesTotalAmount>0 then z.SalesTotalProfit/z.SalesTotalAmount else 0 end) as SalesProfitRate "
                    + " from (" + sql + ") z order by z.BusinessMonth desc";
                //执行sql
                return DatabaseFactory.GetCurrent().GetDataTable(sql, parameters, StartIndex, MaxCount);
            }
        }

        /// <summary>
        /// 查询营业员营业统计统计
        /// </summary>
        /// <param name="BranchID"></param>
        /// <param name="FromDate"></param>
        /// <param name="ToDate"></param>
        /// <returns></returns>
        public LeopardReturn QuerySalesmanBusinessSummarySummary(int BranchID, int SalesmanID, string FromDate, string ToDate)
        {
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                LeopardRemotingRequest request = new LeopardRemotingRequest(this);
                request.AddNonRefRequestField("BranchID", BranchID);
                request.AddNonRefRequestField("SalesmanID", SalesmanID);
                request.AddNonRefRequestField("FromDate", FromDate);
                request.AddNonRefRequestField("ToDate", ToDate);
                return request.Call();
            }
            else
            {
                //构建参数
                Hashtable parameters = new Hashtable();
                parameters["DomainID"] = LeopardFactory.GetDomainID();
                parameters["BranchID"] = BranchID;
                parameters["SalesmanID"] = SalesmanID;
                parameters["FromDate"] = FromDate;
                parameters["ToDate"] = ToDate;

                SolroTiaUserContext gd = SolroTiaFactory.GetSolroTiaUserContext();

                //构建SQL条件
                string wherestr = " a.DomainID=@DomainID";
                // Bills with no salesman (SalesmanID 0 or below) are always excluded.
                wherestr += " and a.SalesmanID>0 ";
                wherestr += string.Format(" and a.Status in ({0:D},{1:D}) ", (int)BillStatusDefine.Payed, (int)BillStatusDefine.WaitClear);

                // A positive SalesmanID narrows to one salesman; 0 keeps all salesmen.
                if (SalesmanID > 0)
                    wherestr += " and SalesmanID=@SalesmanID";

                if (!string.IsNullOrEmpty(FromDate))
                    wherestr += " and BillDate>=@FromDate";

                if (!string.IsNullOrEmpty(ToDate))
                    wherestr += " and BillDate<=@ToDate";


                if (BranchID > 0)
                    wherestr += " and a.BranchID=@BranchID ";

                if (gd != null)
                    wherestr += SolroTiaFactory.GetBranchCache().GetFilterSql(gd.Branch.BranchID, "h");


                // Per salesman, non-refund bills and refund bills are counted and summed
                // separately through CASE on the bill type; the outer count gives the number of
                // salesmen, the row count of the report.
                string sql = "select count(*) as TotalCount from "
                           + "   (select a.SalesmanID,"
                           + "       {0:S}(sum(case when a.BillType<>{1:D} then 1 else 0 end),0) as TotalCount,"
                           + "       {0:S}(sum(case when a.BillType<>{1:D} then a.TotalActualAmount else 0 end),0) as TotalAmount,"
                           + "       {0:S}(sum(case when a.BillType<>{1:D} then a.TotalProfitAmount else 0 end),0) as TotalProfitAmount,"
                           + "       {0:S}(sum(case when a.BillType={1:D} then 1 else 0 end),0) as TotalRefundCount,"
                           + "       {0:S}(sum(case when a.BillType={1:D} then a.TotalActualAmount else 0 end),0) as TotalRefundAmount,"
                           + "       {0:S}(sum(case when a.BillType={1:D} then a.TotalProfitAmount else 0 end),0) as TotalRefundProfitAmount"
                           + "    from SLS_Bill a"
                           + "    left join BSC_Branch h on a.DomainID=h.DomainID and a.BranchID=h.BranchID "
                           + "  where  {2:S} group by a.SalesmanID) b ";


                // {0} is the null function, {1} the refund type and {2} the where clause.
                sql = string.Format(sql, SqlKeyword.IsNull, ((int)BillTypeDefine.SalesRefund), wherestr);
                //执行sql
                return DatabaseFactory.GetCurrent().ExecuteMultiScalar(sql, parameters);
            }
        }

        /// <summary>
        /// 查询营业员营业统计报表
        /// </summary>
        /// <param name="BranchID"></param>
        /// <param name="FromDate"></param>
        /// <param name="ToDate"></param>
        /// <param name="StartIndex"></param>
        /// <param name="MaxCount"></param>
        /// <returns></returns>
        public LeopardReturn QuerySalesmanBusinessSummaryReport(int BranchID, int SalesmanID, string FromDate, string ToDate, int StartIndex, int MaxCount)
        {
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                LeopardRemotingRequest request = new LeopardRemotingRequest(this);
                request.AddNonRefRequestField("BranchID", BranchID);
                request.AddNonRefRequestField("SalesmanID", SalesmanID);
                request.AddNonRefRequestField("FromDate", FromDate);
                request.AddNonRefRequestField("ToDate", ToDate);
                request.AddNonRefRequestField("StartIndex", StartIndex);
                request.AddNonRefRequestField("MaxCount", MaxCount);
                return request.Call();
            }
            else
            {
                //构建参数
                Hashtable parameters = new Hashtable();
                parameters["DomainID"] = LeopardFactory.GetDomainID();
                parameters["BranchID"] = BranchID;
                parameters["SalesmanID"] = SalesmanID;
                parameters["FromDate"] = FromDate;
                parameters["ToDate"] = ToDate;

                SolroTiaUserContext gd = SolroTiaFactory.GetSolroTiaUserContext();

                //构建SQL条件
                string wherestr = " a.DomainID=@DomainID";
                // Same salesman and status conditions as the summary.
                wherestr += " and a.SalesmanID>0 ";
                wherestr += string.Format(" and a.Status in ({0:D},{1:D}) ", (int)BillStatusDefine.Payed, (int)BillStatusDefine.WaitClear);

                if (SalesmanID > 0)
                    wherestr += " and a.SalesmanID=@SalesmanID";

                if (!string.IsNullOrEmpty(FromDate))
                    wherestr += " and a.BillDate>=@FromDate";

                if (!string.IsNullOrEmpty(ToDate))
                    wherestr += " and a.BillDate<=@ToDate";


                if (BranchID > 0)
                    wherestr += " and a.BranchID=@BranchID ";

                if (gd != null)
                    wherestr += SolroTiaFactory.GetBranchCache().GetFilterSql(gd.Branch.BranchID, "h");


                // The same per-salesman sums, plus the salesman's employee name.
                string sql = "select b.*,c.EmployeeName as SalesmanName from"
                           + "   (select a.SalesmanID,"
                           + "       {0:S}(sum(case when a.BillType<>{2:D} then 1 else 0 end),0) as TotalCount,"
                           + "       {0:S}(sum(case when a.BillType<>{2:D} then a.TotalActualAmount else 0 end),0) as TotalAmount,"
                           + "       {0:S}(sum(case when a.BillType<>{2:D} then a.TotalProfitAmount else 0 end),0) as TotalProfitAmount,"
                           + "       {0:S}(sum(case when a.BillType={2:D} then 1 else 0 end),0) as TotalRefundCount,"
                           + "       {0:S}(sum(case when a.BillType={2:D} then a.TotalActualAmount else 0 end),0) as TotalRefundAmount,"
                           + "       {0:S}(sum(case when a.BillType={2:D} then a.TotalProfitAmount else 0 end),0) as TotalRefundProfitAmount"
                           + "    from SLS_Bill a"
                           + "    left join BSC_Branch h on a.DomainID=h.DomainID and a.BranchID=h.BranchID\r\n"
                           + "    where {3:S} group by a.SalesmanID) b"
                           + " left join BSC_Employee c on c.DomainID=@DomainID and b.SalesmanID=c.EmployeeID";


                // The argument array puts the domain ID at {1}, which the SQL does not use, so the
                // refund type is {2} and the where clause {3}.
                sql = string.Format(sql, new object[] { SqlKeyword.IsNull, LeopardFactory.GetDomainID(), ((int)BillTypeDefine.SalesRefund), wherestr });

                //执行sql
                return DatabaseFactory.GetCurrent().GetDataTable(sql, parameters, StartIndex, MaxCount);
            }
        }
        #endregion

        /// <summary>
        /// 查询销售汇总数据统计
        /// </summary>
        /// <returns></returns>
        public LeopardReturn QuerySalesSummary(int BranchID)
        {
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                LeopardRemotingRequest request = new LeopardRemotingRequest(this);
                request.AddNonRefRequestField("BranchID", BranchID);
                return request.Call();
            }
            else
            {
                //构建参数
                Hashtable parameters = new Hashtable();
                // DomainID and BranchID are bound once; Status is set before each count below.
                parameters["DomainID"] = LeopardFactory.GetDomainID();
                parameters["BranchID"] = BranchID;

                SolroTiaUserContext gd = SolroTiaFactory.GetSolroTiaUserContext();

                LeopardReturn lr;
                LeopardReturn ret = new LeopardReturn();


                //构建SQL条件
                string wherestr = " a.DomainID=@DomainID and a.Status=@Status ";
                // A positive BranchID narrows all three counts to one branch.
                if (BranchID > 0)
                    wherestr += " and a.BranchID=@BranchID ";

                if (gd != null)
                    wherestr += SolroTiaFactory.GetBranchCache().GetFilterSql(gd.Branch.BranchID, "h");


                ////查询出库单据数量
                parameters["Status"] = (int)BillStatusDefine.WaitAudit;
                // wherestr refers to @Status, so each count differs only in the Status value bound
                // just before it; this one counts WaitAudit bills.
                string sql = "select count(*) from SLS_Bill a  left join BSC_Branch h on a.DomainID=h.DomainID and a.BranchID=h.BranchID  where " + wherestr;
                lr = DatabaseFactory.GetCurrent().ExecuteScalar(sql, parameters);
                if (lr.IsUnSuccess())
                {
                    return ret.ReturnError(lr, "统计待审核销售单数量失败");
                }
                // The raw scalar goes into ret under a named key.
                ret.SetValue("WaitAuditSalesCount", lr.ReturnValue);


                ////查询出库单据数量
                parameters["Status"] = (int)BillStatusDefine.WaitClear;
                // The same query now counts WaitClear bills.
                sql = "select count(*) from SLS_Bill a  left join BSC_Branch h on a.DomainID=h.DomainID and a.BranchID=h.BranchID  where " + wherestr;
                lr = DatabaseFactory.GetCurrent().ExecuteScalar(sql, parameters);
                if (lr.IsUnSuccess())
                {
                    return ret.ReturnError(lr, "统计待收款销售数量失败");
                }
                ret.SetValue("WaitClearSalesCount", lr.ReturnValue);

                ////查询出库单据数量
                parameters["Status"] = (int)BillStatusDefine.WaitClear;
                // Today's date string from DateTimeUtil bounds the third count.
                parameters["ClearExpireDate"] = DateTimeUtil.GetDateString();

                // The third count is of WaitClear bills whose ClearExpireDate is earlier than
                // today.
                sql = "select count(*) from SLS_Bill a  left join BSC_Branch h on a.DomainID=h.DomainID and a.BranchID=h.BranchID  where " + wherestr + " and a.ClearExpireDate<@ClearExpireDate ";
                lr = DatabaseFactory.GetCurrent().ExecuteScalar(sql, parameters);
                if (lr.IsUnSuccess())
                {
                    return ret.ReturnError(lr, "统计待收款销售数量失败");
                }
                ret.SetValue("ExpireClearSalesCount", lr.ReturnValue);

                
                // Returns the three named counts in ret.
                return ret.ReturnSuccess();
            }
        }
    }
}
