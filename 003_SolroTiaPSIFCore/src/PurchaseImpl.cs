using System;
using System.Data;
using System.Web;
using System.Collections;

using Leopard.Util;
using Leopard.Cache;
using Leopard.Data;
using Leopard.Remoting;

using SolroTia.Core;

namespace SolroTia.PSIF.Core
{
    /// <summary>
    /// Every public method below has the same two-branch shape: a remote branch that forwards the
    /// arguments through a LeopardRemotingRequest built on this instance, and a local branch that
    /// does the work. The class declares no fields. Each call fetches the domain ID, user context,
    /// database and caches afresh, so nothing carries over between calls on the same object.
    /// </summary>
    public class PurchaseImpl:LeopardRemotingService
    {
        #region Constructors
        /// <summary>
        /// 构造函数
        /// </summary>
        public PurchaseImpl()
        { }
        #endregion

        #region Order
        /// <summary>
        /// 查询订单记录数量
        /// </summary>
        /// <param name="OrderID">订单ID</param>
        /// <param name="OrderNo">订单编号</param>
        /// <param name="FromDate">开始日期</param>
        /// <param name="ToDate">结束日期</param>
        /// <param name="Status">订单状态</param>
        /// <returns>返回操作结果信息类对象</returns>
        public LeopardReturn QueryOrderSummary(
            int OrderID,string OrderNo,int BranchID,int AccountID,int BuyerID,
            string FromDate,string ToDate,int Status
            )
        {
            //////////////////////////////////////////////////////////////////////////
            //如果是通过远程方式来运行
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                //创建一个远程访问请求
                LeopardRemotingRequest RemotingRequest = new LeopardRemotingRequest(this);

                //添加请求参数
                RemotingRequest.AddNonRefRequestField("OrderID", OrderID);
                // Each remote field is added under the same name as its parameter, in signature
                // order after OrderID. This list is a hand-kept mirror of the signature, so a
                // parameter that is added or renamed has to be added or renamed here as well, or
                // the request will not carry it.
                RemotingRequest.AddNonRefRequestField("OrderNo", OrderNo);
                RemotingRequest.AddNonRefRequestField("BranchID", BranchID);
                RemotingRequest.AddNonRefRequestField("AccountID", AccountID);
                RemotingRequest.AddNonRefRequestField("BuyerID", BuyerID);
                RemotingRequest.AddNonRefRequestField("FromDate", FromDate);
                RemotingRequest.AddNonRefRequestField("ToDate", ToDate);
                RemotingRequest.AddNonRefRequestField("Status", Status);

                //执行远程方法
                return RemotingRequest.Call();
            }

            //定义必须使用的变量
            Hashtable SqlParameters = null;
            // Filter collects the WHERE conditions as text. The caller's values never go into it;
            // they travel in SqlParameters and are referred to by the matching @ names.
            string Sql = string.Empty;
            string Filter = string.Empty;

            //定义已知类型
            SolroTiaUserContext UserContext = null;

            //////////////////////////////////////////////////////////////////////////
            //添加查询参数
            SqlParameters = new Hashtable();
            // Every filter value is put into the table even when its condition is not added below;
            // a parameter the SQL does not mention simply goes unused. DomainID is the one value
            // the statement always refers to.
            SqlParameters["DomainID"] = LeopardFactory.GetDomainID();
            SqlParameters["OrderID"] = OrderID;
            SqlParameters["OrderNo"] = OrderNo;
            SqlParameters["BranchID"] = BranchID;
            SqlParameters["AccountID"] = AccountID;
            SqlParameters["BuyerID"] = BuyerID;
            SqlParameters["FromDate"] = FromDate;
            SqlParameters["ToDate"] = ToDate;
            SqlParameters["Status"] = Status;

            //////////////////////////////////////////////////////////////////////////
            //执行查询操作
            UserContext = SolroTiaFactory.GetSolroTiaUserContext();
            // The filter always begins with the domain condition, so each later clause can start
            // with " and ". A zero ID, a zero Status and a null or empty string all mean no
            // restriction. For example, OrderID 0, empty dates and Status 3 give "
            // a.DomainID=@DomainID  and a.Status=@Status".
            Filter = " a.DomainID=@DomainID ";
            if (OrderID != 0) Filter += " and a.OrderID=@OrderID";
            if (!string.IsNullOrEmpty(OrderNo)) Filter += " and a.OrderNo=@OrderNo";
            if (AccountID != 0) Filter += " and a.AccountID=@AccountID";
            if (BuyerID != 0) Filter += " and a.BuyerID=@BuyerID";
            // FromDate and ToDate are compared as given and both bounds are inclusive. Passing the
            // same value for both selects orders whose OrderDate equals it, and an empty value
            // leaves that side of the range open.
            if (!string.IsNullOrEmpty(FromDate)) Filter += " and a.OrderDate>=@FromDate";
            if (!string.IsNullOrEmpty(ToDate)) Filter += " and a.OrderDate<=@ToDate";
            if (Status != 0) Filter += " and a.Status=@Status";
            // BranchID is tested with > 0 rather than != 0, so a negative value, like 0, means no
            // branch restriction.
            if (BranchID > 0) Filter += " and a.BranchID=@BranchID ";
            // When a user context exists, the branch cache supplies an extra fragment for the
            // user's own branch and is given the alias h, which matches the BSC_Branch join below.
            // That join selects no columns, so it is there for this fragment; renaming the alias
            // means changing the argument too. With no user context nothing is appended and only
            // the explicit filters apply.
            if (UserContext != null) Filter += SolroTiaFactory.GetBranchCache().GetFilterSql(UserContext.Branch.BranchID, "h");
            // The {0:S} slots are filled with SqlKeyword.IsNull so that a sum over no rows, which
            // SQL yields as NULL, comes back as 0. With three matching orders of quantity 4, 5 and
            // 1, the row reads TotalCount 3 and TotalQuantity 10; with none it reads 0, 0 and 0.
            Sql = "select count(*) as TotalCount,{0:S}(sum(a.TotalQuantity),0) as TotalQuantity,{0:S}(sum(a.TotalAmount),0) as TotalAmount from PCS_Order a " +
                " left join BSC_Branch h on a.DomainID=h.DomainID and a.BranchID=h.BranchID " +
                " where " + Filter;
            // The filter has already been concatenated into Sql when this Format call runs, so the
            // filter text must contain no braces, or they would be read as format items.
            Sql = string.Format(Sql, SqlKeyword.IsNull);

            //返回查询到的结果
            return DatabaseFactory.GetCurrent().ExecuteMultiScalar(Sql, SqlParameters);
        }

        /// <summary>
        /// 查询订单记录列表
        /// </summary>
        /// <param name="OrderID">订单ID</param>
        /// <param name="OrderNo">订单编号</param>
        /// <param name="FromDate">开始日期</param>
        /// <param name="ToDate">结束日期</param>
        /// <param name="Status">订单状态</param>
        /// <param name="StartIndex">分页开始行索引</param>
        /// <param name="MaxCount">分页最大记录数量</param>
        /// <returns>返回操作结果信息类对象</returns>
        public LeopardReturn QueryOrderList(
            int OrderID,string OrderNo,int BranchID,int AccountID,int BuyerID,
            string FromDate,string ToDate,int Status,int StartIndex,int MaxCount
            )
        {
            //////////////////////////////////////////////////////////////////////////
            //如果是通过远程方式来运行
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                //创建一个远程访问请求
                LeopardRemotingRequest RemotingRequest = new LeopardRemotingRequest(this);

                //添加请求参数
                RemotingRequest.AddNonRefRequestField("OrderID", OrderID);
                RemotingRequest.AddNonRefRequestField("OrderNo", OrderNo);
                RemotingRequest.AddNonRefRequestField("BranchID", BranchID);
                RemotingRequest.AddNonRefRequestField("AccountID", AccountID);
                RemotingRequest.AddNonRefRequestField("BuyerID", BuyerID);
                RemotingRequest.AddNonRefRequestField("FromDate", FromDate);
                RemotingRequest.AddNonRefRequestField("ToDate", ToDate);
                RemotingRequest.AddNonRefRequestField("Status", Status);
                // StartIndex and MaxCount travel with the filters, so the remote side pages with
                // the same window the caller asked for.
                RemotingRequest.AddNonRefRequestField("StartIndex", StartIndex);
                RemotingRequest.AddNonRefRequestField("MaxCount", MaxCount);

                //执行远程方法
                return RemotingRequest.Call();
            }

            //定义必须使用的变量
            Hashtable SqlParameters = null;
            string Sql = string.Empty;
            string Filter = string.Empty;

            //定义已知类型
            SolroTiaUserContext UserContext = null;

            //////////////////////////////////////////////////////////////////////////
            //添加查询参数
            SqlParameters = new Hashtable();
            // This parameter table and the filter below match QueryOrderSummary's. Keep the two in
            // step, so that the summary's TotalCount describes exactly the rows this method pages
            // through.
            SqlParameters["DomainID"] = LeopardFactory.GetDomainID();
            SqlParameters["OrderID"] = OrderID;
            SqlParameters["OrderNo"] = OrderNo;
            SqlParameters["BranchID"] = BranchID;
            SqlParameters["AccountID"] = AccountID;
            SqlParameters["BuyerID"] = BuyerID;
            SqlParameters["FromDate"] = FromDate;
            SqlParameters["ToDate"] = ToDate;
            SqlParameters["Status"] = Status;

            //////////////////////////////////////////////////////////////////////////
            //执行查询操作
            UserContext = SolroTiaFactory.GetSolroTiaUserContext();
            // Same conditions as in QueryOrderSummary. OrderNo is an exact match here, unlike the
            // bill queries, which wrap the number in % and use LIKE.
            Filter = " a.DomainID=@DomainID ";
            if (OrderID != 0) Filter += " and a.OrderID=@OrderID";
            if (!string.IsNullOrEmpty(OrderNo)) Filter += " and a.OrderNo=@OrderNo";
            if (AccountID != 0) Filter += " and a.AccountID=@AccountID";
            if (BuyerID != 0) Filter += " and a.BuyerID=@BuyerID";
            if (!string.IsNullOrEmpty(FromDate)) Filter += " and a.OrderDate>=@FromDate";
            if (!string.IsNullOrEmpty(ToDate)) Filter += " and a.OrderDate<=@ToDate";
            if (Status != 0) Filter += " and a.Status=@Status";
            if (BranchID > 0) Filter += " and a.BranchID=@BranchID ";
            if (UserContext != null) Filter += SolroTiaFactory.GetBranchCache().GetFilterSql(UserContext.Branch.BranchID, "h");
            // All joins are left joins, so an order whose account, buyer, operator or branch row
            // is missing is still listed, with those name columns null. The buyer's employee name
            // comes back under the column Buyer. No order by is given, so the row order within a
            // page is whatever the database returns.
            Sql = "select a.*,b.AccountName,c.EmployeeName as Buyer,d.OperatorName,h.BranchName from PCS_Order a " +
                " left join CRM_Account b on a.DomainID=b.DomainID and a.AccountID=b.AccountID " +
                " left join BSC_Employee c on a.DomainID=c.DomainID and a.BuyerID=c.EmployeeID " +
                " left join LPD_Operator d on a.DomainID=d.DomainID and a.OperatorID=d.OperatorID " +
                " left join BSC_Branch h on a.DomainID=h.DomainID and a.BranchID=h.BranchID " +
                " where " + Filter;

            //返回查询到的结果
            return DatabaseFactory.GetCurrent().GetDataTable(Sql, SqlParameters, StartIndex, MaxCount);
        }

        /// <summary>
        /// 查询订单项列表
        /// </summary>
        /// <param name="OrderID">单据ID</param>
        /// <returns>返回操作结果信息类对象</returns>
        public LeopardReturn QueryOrderItemList(int OrderID)
        {
            //////////////////////////////////////////////////////////////////////////
            //如果是通过远程方式来运行
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                //创建一个远程访问请求
                LeopardRemotingRequest RemotingRequest = new LeopardRemotingRequest(this);

                //添加请求参数
                RemotingRequest.AddNonRefRequestField("OrderID", OrderID);

                //执行远程方法
                return RemotingRequest.Call();
            }

            //定义必须使用的变量
            LeopardReturn Return = null;
            // Return holds each intermediate result, while Return2 is the object handed back. On
            // failure, Return2.ReturnError receives the inner result together with a message; on
            // success, Return2 carries the finished table.
            LeopardReturn Return2 = new LeopardReturn();
            DataTable RecordTable = null;
            Hashtable SqlParameters = null;
            string Sql = string.Empty;

            //////////////////////////////////////////////////////////////////////////
            //添加查询参数
            SqlParameters = new Hashtable();
            SqlParameters["DomainID"] = LeopardFactory.GetDomainID();
            SqlParameters["OrderID"] = OrderID;

            //执行查询操作
            Sql = "select a.*,c.ProductNo,c.ProductName,c.ProductUnit,c.ProductCategoryID,d.ProductCategoryName,e.ProductSpecText,e.ProductSkuPairValue from PCS_OrderItem a " +
                " left join PCS_Order b on a.DomainID=b.DomainID and a.OrderID=b.OrderID " +
                " left join BSC_Product c on a.DomainID=c.DomainID and a.ProductID=c.ProductID " +
                " left join BSC_ProductCategory d on c.DomainID=d.DomainID and c.ProductCategoryID=d.ProductCategoryID " +
                " left join BSC_ProductSpec e on a.DomainID=e.DomainID and a.ProductSpecID=e.ProductSpecID " +
                " where a.DomainID=@DomainID and a.OrderID=@OrderID";
            // Each line is joined to its order, product, product category and spec.
            // ProductSkuPairValue from the spec row is what the SKU step below works from. The
            // table arrives through the out parameter, while Return only reports whether the query
            // succeeded.
            Return = DatabaseFactory.GetCurrent().GetDataTable(Sql, SqlParameters, out RecordTable);

            //如果查询失败，则返回
            if (Return.IsUnSuccess())
            {
                // A failed query returns here, so the SKU step never runs on a table that was not
                // filled.
                return Return2.ReturnError(Return, "查询商品规格列表失败");
            }

            //补充商品SKU对文本
            Return = PSIFFactory.GetProductSkuConfigCache().SupplyProductSkuPairTextToDataTable(RecordTable, false);

            //如果补充商品SKU对文本失败，则返回
            if (Return.IsUnSuccess())
            {
                // The SKU step fills in text on RecordTable itself. If it fails, no table is
                // returned at all, rather than one without SKU text.
                return Return2.ReturnError(Return, "补充商品SKU对文本失败");
            }

            //将查询到的结果封装到返回对象中
            Return2.ReturnTable = RecordTable;
            // ReturnTable is set before ReturnSuccess, so callers read the enriched table from the
            // returned object.
            return Return2.ReturnSuccess();
        }

        /// <summary>
        /// 保存订单
        /// </summary>
        /// <param name="Order">订单对象</param>
        /// <param name="OrderItemList">订单项列表</param>
        /// <returns>返回操作结果信息类对象</returns>
        public LeopardReturn SaveOrder(PCS_Order Order,ArrayList OrderItemList)
        {
            //////////////////////////////////////////////////////////////////////////
            //如果是通过远程方式来运行
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                //创建一个远程访问请求
                LeopardRemotingRequest RemotingRequest = new LeopardRemotingRequest(this);

                //添加请求参数
                RemotingRequest.AddNonRefRequestField("Order", Order);
                // The whole order object and its item list are sent as request fields, and the
                // remote side receives them as they stand at this point.
                RemotingRequest.AddNonRefRequestField("OrderItemList", OrderItemList);

                //执行远程方法
                return RemotingRequest.Call();
            }

            //定义必须使用的变量
            LeopardReturn Return = null;
            // The order write, the removal of old lines and the insertion of new lines are all
            // issued on this one TransactionWork.
            LeopardReturn Return2 = new LeopardReturn();
            TransactionWork TransactionWork = null;
            SolroTiaUserContext CurrentContext = null;
            string Sql;
            Hashtable SqlParameters;
            int OrderID = 0;

            //////////////////////////////////////////////////////////////////////////
            //获取当前事务工作并开启事务
            TransactionWork = DatabaseFactory.GetCurrent().GetTransactionWork();
            // The user context is required because its branch fills in a missing BranchID. When it
            // is absent, the method returns before the transaction is attached to Return2 or
            // begun.
            CurrentContext = SolroTiaFactory.GetSolroTiaUserContext();
            if (CurrentContext == null)
            {
                return Return2.ReturnError("用户上下文不存在");
            }
            // The transaction is attached to Return2 before it begins. Every exit after this point
            // goes through Return2.ReturnError or Return2.ReturnSuccess, so the result object
            // always holds the transaction when the method ends.
            Return2.SetTransactionWork(TransactionWork);
            TransactionWork.BeginTransition();

            //////////////////////////////////////////////////////////////////////////
            //如果分支机构为空则赋值
            if (Order.BranchID == 0) Order.BranchID = CurrentContext.Branch.BranchID;

            //保存新单据到数据库中
            OrderID = Order.OrderID;
            // Saving always sets the status to OrderStatus.Save, whatever status the caller sent.
            // Saving an order again therefore puts it back into the saved state.
            Order.Status = (int)OrderStatus.Save;
            // OrderID is captured before the write. A value of 0 means a new order and calls
            // Insert; any other value calls UpdateByIdentity on the existing row.
            if (OrderID == 0)
            {
                Return = Order.x.Insert(TransactionWork);
            }
            else
            {
                Return = Order.x.UpdateByIdentity(TransactionWork);
            }

            //如果操作失败，则返回出错信息
            if (Return.IsUnSuccess())
            {
                return Return2.ReturnError(Return, "插入或者更新订单记录失败");
            }

            //清空单据原有的单据项目
            if (Order.OrderID > 0)
            {
                // The enclosing test reads Order.OrderID as it stands after the write, not the
                // OrderID captured earlier. Whenever that value is positive, all stored lines of
                // the order are removed before the list is inserted again. Lines are replaced
                // wholesale: an order with three stored lines saved with a list of two ends with
                // exactly those two.
                SqlParameters = new Hashtable();
                SqlParameters["DomainID"] = LeopardFactory.GetDomainID();
                SqlParameters["OrderID"] = Order.OrderID;
                Sql = "delete from PCS_OrderItem where DomainID=@DomainID and OrderID=@OrderID";
                Return = TransactionWork.ExecuteNonQuery(Sql, SqlParameters);
                if (Return.IsUnSuccess())
                {
                    return Return2.ReturnError(Return, "删除订单明细失败");
                }
            }

            //遍历单据中的单据项目集合中的每个单据项目
            foreach (PCS_OrderItem OrderItem in OrderItemList)
            {
                //将单据ID赋予单据项目
                OrderItem.OrderID = Order.OrderID;

                //插入单据项目到数据库
                Return = OrderItem.x.Insert(TransactionWork);
                // An empty OrderItemList is accepted. The loop then does nothing, and the order is
                // left with no lines once the delete above has run. The first failed insert stops
                // the loop and reports that line's failure.
                if (Return.IsUnSuccess())
                {
                    return Return2.ReturnError(Return, "插入订单明细记录失败");
                }
            }

            //返回成功
            return Return2.ReturnSuccess();
        }

        /// <summary>
        /// 删除订单
        /// </summary>
        /// <param name="OrderID">订单ID</param>
        /// <returns>返回操作结果信息类对象</returns>
        public LeopardReturn DeleteOrder(int OrderID)
        {
            //////////////////////////////////////////////////////////////////////////
            //如果是通过远程方式来运行
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                //创建一个远程访问请求
                LeopardRemotingRequest RemotingRequest = new LeopardRemotingRequest(this);

                //添加请求参数
                RemotingRequest.AddNonRefRequestField("OrderID", OrderID);

                //执行远程方法
                return RemotingRequest.Call();
            }

            //定义必须使用的变量
            LeopardReturn Return = null;
            LeopardReturn Return2 = new LeopardReturn();
            TransactionWork TransactionWork = null;
            string Sql;
            Hashtable SqlParameters;

            //////////////////////////////////////////////////////////////////////////
            //获取当前事务工作并开启事务
            TransactionWork = DatabaseFactory.GetCurrent().GetTransactionWork();
            // Both deletes run on one transaction held by Return2.
            Return2.SetTransactionWork(TransactionWork);
            TransactionWork.BeginTransition();

            //删除订单所有单据项目
            SqlParameters = new Hashtable();
            // One parameter table serves both statements, since each needs only DomainID and
            // OrderID.
            SqlParameters["DomainID"] = LeopardFactory.GetDomainID();
            SqlParameters["OrderID"] = OrderID;
            // Lines are deleted before the header, so if the header delete fails the order row is
            // still there and the method reports that failure.
            Sql = "delete from PCS_OrderItem where DomainID=@DomainID and OrderID=@OrderID";
            Return = TransactionWork.ExecuteNonQuery(Sql, SqlParameters);
            if (Return.IsUnSuccess())
            {
                return Return2.ReturnError(Return, "删除订单明细失败");
            }

            //删除订单
            Sql = "delete from PCS_Order where DomainID=@DomainID and OrderID=@OrderID";
            // The same Hashtable is reused unchanged for the header delete.
            Return = TransactionWork.ExecuteNonQuery(Sql, SqlParameters);
            if (Return.IsUnSuccess())
            {
                return Return2.ReturnError(Return, "删除订单失败");
            }

            //返回成功
            return Return2.ReturnSuccess();
        }
        #endregion

        #region Bill
        /// <summary>
        /// 查询单据记录数量
        /// </summary>
        /// <param name="BillID">单据ID</param>
        /// <param name="BillNo">单据编号</param>
        /// <param name="FromDate">开始日期</param>
        /// <param name="ToDate">结束日期</param>
        /// <param name="Status">单据状态</param>
        /// <returns>返回操作结果信息类对象</returns>
        public LeopardReturn QueryBillSummary(
            int BillID,String BillNo,int WarehouseID,int BranchID,int ProviderID,int BuyerID,
            string FromDate,string ToDate,int Status,int IsClearExpire
            )
        {
            //////////////////////////////////////////////////////////////////////////
            //如果是通过远程方式来运行
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                //创建一个远程访问请求
                LeopardRemotingRequest RemotingRequest = new LeopardRemotingRequest(this);

                //添加请求参数
                RemotingRequest.AddNonRefRequestField("BillID", BillID);
                // The filters are forwarded in signature order. IsClearExpire travels as a plain
                // int, and locally only the value 1 turns on the overdue condition.
                RemotingRequest.AddNonRefRequestField("BillNo", BillNo);
                RemotingRequest.AddNonRefRequestField("WarehouseID", WarehouseID);
                RemotingRequest.AddNonRefRequestField("BranchID", BranchID);
                RemotingRequest.AddNonRefRequestField("ProviderID", ProviderID);
                RemotingRequest.AddNonRefRequestField("BuyerID", BuyerID);
                RemotingRequest.AddNonRefRequestField("FromDate", FromDate);
                RemotingRequest.AddNonRefRequestField("ToDate", ToDate);
                RemotingRequest.AddNonRefRequestField("Status", Status);
                RemotingRequest.AddNonRefRequestField("IsClearExpire", IsClearExpire);

                //执行远程方法
                return RemotingRequest.Call();
            }

            //定义必须使用的变量
            Hashtable SqlParameters=null;
            string Sql=string.Empty;
            string Filter = string.Empty;
            SolroTiaUserContext UserContext = null;

            //////////////////////////////////////////////////////////////////////////
            //添加查询参数
            SqlParameters = new Hashtable();
            SqlParameters["DomainID"] = LeopardFactory.GetDomainID();
            SqlParameters["BillID"] = BillID;
            // BillNo is wrapped in % so that the LIKE below matches anywhere in the number: "B12"
            // becomes "%B12%" and also matches "PB1200". A null BillNo gives "%%", but the
            // condition is only added when BillNo is non-empty.
            SqlParameters["BillNo"] = "%" + BillNo + "%";
            SqlParameters["WarehouseID"] = WarehouseID;
            SqlParameters["BranchID"] = BranchID;
            SqlParameters["ProviderID"] = ProviderID;
            SqlParameters["BuyerID"] = BuyerID;
            SqlParameters["FromDate"] = FromDate;
            SqlParameters["ToDate"] = ToDate;
            SqlParameters["Status"] = Status;

            //如果需要清除预计过期日期
            SqlParameters["ClearExpireDate"] = DateTimeUtil.GetDateString();

            //////////////////////////////////////////////////////////////////////////
            //执行查询操作
            UserContext = SolroTiaFactory.GetSolroTiaUserContext();
            // Format with no arguments returns this text unchanged. The bill type on the next
            // line, by contrast, is formatted straight into the SQL as a number, not bound as a
            // parameter.
            Filter = string.Format(" a.DomainID=@DomainID ");
            // Refund bills live in the same PCS_Bill table and are told apart by BillType, so
            // every intake query here restricts to BillType.Buy.
            Filter += string.Format(" and a.BillType={0:D}", (int)BillType.Buy);
            if (BillID != 0) Filter += " and a.BillID=@BillID";
            if (!string.IsNullOrEmpty(BillNo)) Filter += " and a.BillNo like @BillNo";
            if (WarehouseID != 0) Filter += " and a.WarehouseID=@WarehouseID";
            // ProviderID is matched against a.AccountID; the provider of an intake bill is stored
            // as the bill's account.
            if (ProviderID != 0) Filter += " and a.AccountID=@ProviderID";
            if (BuyerID != 0) Filter += " and a.BuyerID=@BuyerID";
            if (!string.IsNullOrEmpty(FromDate)) Filter += " and a.BillDate>=@FromDate";
            if (!string.IsNullOrEmpty(ToDate)) Filter += " and a.BillDate<=@ToDate";
            if (Status != 0) Filter += " and a.Status=@Status";
            // With IsClearExpire set to 1, only bills whose ClearExpireDate is earlier than
            // today's date string from DateTimeUtil are counted. Any other value, 0 included, adds
            // nothing, even though the parameter is always set above.
            if (IsClearExpire == 1) Filter += " and ClearExpireDate<@ClearExpireDate";
            if (BranchID > 0) Filter += " and a.BranchID=@BranchID ";
            if (UserContext != null) Filter += SolroTiaFactory.GetBranchCache().GetFilterSql(UserContext.Branch.BranchID, "h");
            // Here the filter is passed to Format as item {1:S} instead of being concatenated, so
            // braces inside it are copied literally. {0:S} is the IsNull keyword that wraps both
            // sums.
            Sql = "select count(*) as TotalCount,{0:S}(sum(a.TotalQuantity),0) as TotalQuantity,{0:S}(sum(a.TotalAmount),0) as TotalAmount " +
                " from PCS_Bill a " +
                " left join BSC_Branch h on a.DomainID=h.DomainID and a.BranchID=h.BranchID " +
                " where {1:S}";
            Sql = string.Format(Sql, SqlKeyword.IsNull, Filter);

            //返回查询到的结果
            return DatabaseFactory.GetCurrent().ExecuteMultiScalar(Sql, SqlParameters);
        }

        /// <summary>
        /// 查询单据记录列表
        /// </summary>
        /// <param name="BillID">单据ID</param>
        /// <param name="BillNo">单据编号</param>
        /// <param name="FromDate">开始日期</param>
        /// <param name="ToDate">结束日期</param>
        /// <param name="Status">单据状态</param>
        /// <param name="StartIndex">分页开始行索引</param>
        /// <param name="MaxCount">分页最大记录数量</param>
        /// <returns>返回操作结果信息类对象</returns>
        public LeopardReturn QueryBillList(
            int BillID, String BillNo, int WarehouseID, int BranchID, int ProviderID, int BuyerID,
            string FromDate, string ToDate, int Status, int IsClearExpire,int StartIndex,int MaxCount
            )
        {
            //////////////////////////////////////////////////////////////////////////
            //如果是通过远程方式来运行
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                //创建一个远程访问请求
                LeopardRemotingRequest RemotingRequest = new LeopardRemotingRequest(this);

                //添加请求参数
                RemotingRequest.AddNonRefRequestField("BillID", BillID);
                RemotingRequest.AddNonRefRequestField("BillNo", BillNo);
                RemotingRequest.AddNonRefRequestField("WarehouseID", WarehouseID);
                RemotingRequest.AddNonRefRequestField("BranchID", BranchID);
                RemotingRequest.AddNonRefRequestField("ProviderID", ProviderID);
                RemotingRequest.AddNonRefRequestField("BuyerID", BuyerID);
                RemotingRequest.AddNonRefRequestField("FromDate", FromDate);
                RemotingRequest.AddNonRefRequestField("ToDate", ToDate);
                RemotingRequest.AddNonRefRequestField("Status", Status);
                // IsClearExpire is forwarded next to the paging values; all twelve arguments go
                // across.
                RemotingRequest.AddNonRefRequestField("IsClearExpire", IsClearExpire);
                RemotingRequest.AddNonRefRequestField("StartIndex", StartIndex);
                RemotingRequest.AddNonRefRequestField("MaxCount", MaxCount);

                //执行远程方法
                return RemotingRequest.Call();
            }

            //定义必须使用的变量
            Hashtable SqlParameters = null;
            string Sql = string.Empty;
            string Filter = string.Empty;
            SolroTiaUserContext UserContext = null;

            //////////////////////////////////////////////////////////////////////////
            //添加查询参数
            SqlParameters = new Hashtable();
            // Same parameters as QueryBillSummary, including today's date for ClearExpireDate
            // whether or not IsClearExpire asks for it. Keep the two methods' filters identical,
            // so that the summary's count fits the pages this method returns.
            SqlParameters["DomainID"] = LeopardFactory.GetDomainID();
            SqlParameters["BillID"] = BillID;
            SqlParameters["BillNo"] = "%" + BillNo + "%";
            SqlParameters["WarehouseID"] = WarehouseID;
            SqlParameters["BranchID"] = BranchID;
            SqlParameters["ProviderID"] = ProviderID;
            SqlParameters["BuyerID"] = BuyerID;
            SqlParameters["FromDate"] = FromDate;
            SqlParameters["ToDate"] = ToDate;
            SqlParameters["Status"] = Status;

            //如果需要清除预计过期日期
            SqlParameters["ClearExpireDate"] = DateTimeUtil.GetDateString();

            //////////////////////////////////////////////////////////////////////////
            //执行查询操作
            UserContext = SolroTiaFactory.GetSolroTiaUserContext();
            // These conditions mirror QueryBillSummary clause for clause. A change to one belongs
            // in the other too.
            Filter = " a.DomainID=@DomainID ";
            Filter += string.Format(" and a.BillType={0:D}", (int)BillType.Buy);
            if (BillID != 0) Filter += " and a.BillID=@BillID";
            if (!string.IsNullOrEmpty(BillNo)) Filter += " and a.BillNo like @BillNo";
            if (WarehouseID != 0) Filter += " and a.WarehouseID=@WarehouseID";
            if (ProviderID != 0) Filter += " and a.AccountID=@ProviderID";
            if (BuyerID != 0) Filter += " and a.BuyerID=@BuyerID";
            if (!string.IsNullOrEmpty(FromDate)) Filter += " and a.BillDate>=@FromDate";
            if (!string.IsNullOrEmpty(ToDate)) Filter += " and a.BillDate<=@ToDate";
            if (Status != 0) Filter += " and a.Status=@Status";
            if (IsClearExpire == 1) Filter += " and ClearExpireDate<@ClearExpireDate";
            if (BranchID > 0) Filter += " and a.BranchID=@BranchID ";
            if (UserContext != null) Filter += SolroTiaFactory.GetBranchCache().GetFilterSql(UserContext.Branch.BranchID, "h");
            // The account name is taken from CRM_Account by the bill's AccountID; the buyer's
            // employee name is returned as Buyer, along with the warehouse, operator and branch
            // names. Rows are sorted by CreateTime, newest first, and StartIndex and MaxCount page
            // through that order.
            Sql = "select a.*,c.AccountName,d.EmployeeName as Buyer,e.WarehouseName,f.OperatorName,h.BranchName from PCS_Bill a " +
                " left join CRM_Provider b on a.DomainID=b.DomainID and a.AccountID=b.ProviderID " +
                " left join CRM_Account c on a.DomainID=c.DomainID and a.AccountID=c.AccountID " +
                " left join BSC_Employee d on a.DomainID=d.DomainID and a.BuyerID=d.EmployeeID " +
                " left join BSC_Warehouse e on a.DomainID=e.DomainID and a.WarehouseID=e.WarehouseID " +
                " left join LPD_Operator f on a.DomainID=f.DomainID and a.OperatorID=f.OperatorID " +
                " left join BSC_Branch h on a.DomainID=h.DomainID and a.BranchID=h.BranchID " +
                " where {0:S} " + 
                " order by CreateTime desc"; // 默认按创建时间倒序排序
            // The filter is passed to Format as an argument, so braces inside it would not be
            // taken as format items.
            Sql = string.Format(Sql, Filter);

            //返回查询到的结果
            return DatabaseFactory.GetCurrent().GetDataTable(Sql, SqlParameters, StartIndex, MaxCount);
        }

        /// <summary>
        /// 查询单据项列表
        /// </summary>
        /// <param name="BillID">单据ID</param>
        /// <returns>返回操作结果信息类对象</returns>
        public LeopardReturn QueryBillItemList(int BillID)
        {
            //////////////////////////////////////////////////////////////////////////
            //如果是通过远程方式来运行
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                //创建一个远程访问请求
                LeopardRemotingRequest RemotingRequest = new LeopardRemotingRequest(this);

                //添加请求参数
                RemotingRequest.AddNonRefRequestField("BillID", BillID);

                //执行远程方法
                return RemotingRequest.Call();
            }

            //定义必须使用的变量
            LeopardReturn Return = null;
            LeopardReturn Return2 = new LeopardReturn();
            DataTable RecordTable = null;
            Hashtable SqlParameters = null;
            string Sql = string.Empty;
            string Filter = string.Empty;

            //////////////////////////////////////////////////////////////////////////
            //添加查询参数
            SqlParameters = new Hashtable();
            SqlParameters["DomainID"] = LeopardFactory.GetDomainID();
            SqlParameters["BillID"] = BillID;

            //执行查询操作
            Filter = " a.DomainID=@DomainID ";
            Filter += " and a.BillID=@BillID";
            // Unlike QueryOrderItemList, this query does not join the product category. The spec's
            // ProductSkuPairValue is still selected, because the SKU step below needs it.
            Sql = "select a.*,b.ProductNo,b.ProductName,b.ProductUnit,c.ProductSpecText,c.ProductSkuPairValue from PCS_BillItem a " +
                " left join BSC_Product b on a.DomainID=b.DomainID and a.ProductID=b.ProductID " +
                " left join BSC_ProductSpec c on a.DomainID=c.DomainID and a.ProductSpecID=c.ProductSpecID " +
                " where {0:S}";
            Sql = string.Format(Sql, Filter);
            // As in QueryOrderItemList, the table comes through the out parameter and is filled in
            // with SKU text before it is returned.
            Return = DatabaseFactory.GetCurrent().GetDataTable(Sql, SqlParameters, out RecordTable);

            //如果查询失败，则返回
            if (Return.IsUnSuccess())
            {
                return Return2.ReturnError(Return, "查询商品规格列表失败");
            }

            //补充商品SKU对文本
            Return = PSIFFactory.GetProductSkuConfigCache().SupplyProductSkuPairTextToDataTable(RecordTable, false);

            //如果补充商品SKU对文本失败，则返回
            if (Return.IsUnSuccess())
            {
                return Return2.ReturnError(Return, "补充商品SKU对文本失败");
            }

            //将查询到的结果封装到返回对象中
            Return2.ReturnTable = RecordTable;
            return Return2.ReturnSuccess();
        }

        /// <summary>
        /// 保存采购入库单
        /// </summary>
        /// <param name="Bill">采购入库单对象</param>
        /// <param name="BillItemList">采购入库单项列表</param>
        /// <returns>返回操作结果信息类对象</returns>
        public LeopardReturn SaveBill(PCS_Bill Bill,ArrayList BillItemList)
        {
            //////////////////////////////////////////////////////////////////////////
            //如果是通过远程方式来运行
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                //创建一个远程访问请求
                LeopardRemotingRequest RemotingRequest = new LeopardRemotingRequest(this);

                //添加请求参数
                RemotingRequest.AddNonRefRequestField("Bill", Bill);
                // Both the header object and the line list go across as request fields.
                RemotingRequest.AddNonRefRequestField("BillItemList", BillItemList);

                //执行远程方法
                return RemotingRequest.Call();
            }

            //定义必须使用的变量
            LeopardReturn Return = null;
            // BillID here holds the ID of an earlier saved bill with the same number, found by the
            // lookup below, not the ID of the bill being saved.
            LeopardReturn Return2 = new LeopardReturn();
            string Sql = string.Empty;
            Hashtable SqlParameters = null;
            TransactionWork TransactionWork = null;
            SolroTiaUserContext CurrentContext = null;
            int BillID = 0;
            
            //////////////////////////////////////////////////////////////////////////
            //获取当前事务工作并开启事务
            CurrentContext = SolroTiaFactory.GetSolroTiaUserContext();
            if (CurrentContext == null)
            {
                return Return2.ReturnError("用户上下文不存在");
            }
            // From here on, the draft removal and the new inserts all go through this transaction,
            // which Return2 holds.
            TransactionWork = DatabaseFactory.GetCurrent().GetTransactionWork();
            Return2.SetTransactionWork(TransactionWork);
            TransactionWork.BeginTransition();

            //查找单据编号对应的暂存状态的单据并删除
            SqlParameters = new Hashtable();
            SqlParameters["DomainID"] = LeopardFactory.GetDomainID();
            // A null BillNo is sent as the empty string, so the lookup then searches for drafts
            // with an empty number instead of binding a null parameter.
            SqlParameters["BillNo"] = Bill.BillNo ?? string.Empty;
            // Only bills in BillStatus.Save are looked up. Bills in any other state with the same
            // number are never removed here.
            SqlParameters["Status"] = (int)BillStatus.Save;
            Sql = "select BillID from PCS_Bill where DomainID=@DomainID and BillNo=@BillNo and Status=@Status";
            Return = TransactionWork.ExecuteScalar(Sql, SqlParameters);
            if (Return.IsUnSuccess())
            {
                return Return2.ReturnError(Return, "查询保存状态采购入库单失败");
            }
            // GetIntValue turns the scalar into the draft's ID. A positive value means a draft
            // exists and is replaced; anything else skips the deletes. Saving number X twice
            // therefore deletes the first saved X before inserting the second.
            BillID = Return.GetIntValue();
            if (BillID > 0)
            {
                // The domain and bill ID are ints formatted straight into the SQL with {0:D}, so
                // these deletes need no parameter table. The header goes before its lines here,
                // the reverse of DeleteOrder's order, and both run on the same transaction.
                Sql = string.Format("delete from PCS_Bill where DomainID={0:D} and BillID={1:D}",
                    LeopardFactory.GetDomainID(), BillID);
                Return = TransactionWork.ExecuteNonQuery(Sql);
                if (Return.IsUnSuccess())
                {
                    return Return2.ReturnError(Return, "删除暂存采购入库单失败");
                }
                // The draft's lines are removed by the draft's own ID, which is not necessarily
                // the ID of the bill being saved.
                Sql = string.Format("delete from PCS_BillItem where DomainID={0:D} and BillID={1:D}",
                    LeopardFactory.GetDomainID(), BillID);
                Return = TransactionWork.ExecuteNonQuery(Sql);
                if (Return.IsUnSuccess())
                {
                    return Return2.ReturnError(Return, "删除暂存采购入库单明细失败");
                }
            }

            // 如果分支机构为空时则使用当前操作员的分支机构
            if (Bill.BranchID == 0) Bill.BranchID = CurrentContext.Branch.BranchID;

            //保存新的单据到数据库中
            Return = Bill.x.Insert(TransactionWork);
            if (Return.IsUnSuccess())
            {
                return Return2.ReturnError(Return, "插入采购入库单记录失败");
            }

            //遍历单据中的单据项目集合中的每个单据项目
            foreach (PCS_BillItem BillItem in BillItemList)
            {
                //将单据ID赋予单据项目
                BillItem.BillID = Bill.BillID;

                //更新单据项目到数据库
                Return = BillItem.x.Insert(TransactionWork);
                // Each line takes Bill.BillID as it stands after the header insert. No stock,
                // purchase price or account changes are made here; that work belongs to
                // ProcessBill.
                if (Return.IsUnSuccess())
                {
                    return Return2.ReturnError(Return, "插入采购入库单明细记录失败");
                }
            }

            //返回成功
            return Return2.ReturnSuccess();
        }

        /// <summary>
        /// 付款单据
        /// </summary>
        /// <param name="Bill">采购入库单对象</param>
        /// <param name="BillItemList">采购入库单项列表</param>
        /// <returns>返回操作结果信息类对象</returns>
        public LeopardReturn PayBill(PCS_Bill Bill, ArrayList BillItemList)
        {
            //////////////////////////////////////////////////////////////////////////
            //如果是通过远程方式来运行
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                //创建一个远程访问请求
                LeopardRemotingRequest RemotingRequest = new LeopardRemotingRequest(this);

                //添加请求参数
                RemotingRequest.AddNonRefRequestField("Bill", Bill);
                // Locally the bill is stamped BillStatus.Pay and passed to ProcessBill. Pay is not
                // WaitAudit, so ProcessBill inserts it as a new bill and posts the stock and
                // account changes at once.
                RemotingRequest.AddNonRefRequestField("BillItemList", BillItemList);

                //执行远程方法
                return RemotingRequest.Call();
            }

            //调整采购入库单据状态为已付款状态
            Bill.Status = (int)BillStatus.Pay;

            //处理采购入库单
            return ProcessBill(Bill, BillItemList);
        }

        /// <summary>
        /// 提交采购入库单
        /// </summary>
        /// <param name="Bill">采购入库单对象</param>
        /// <param name="BillItemList">采购入库单项列表</param>
        /// <returns>返回操作结果信息类对象</returns>
        public LeopardReturn SubmitBill(PCS_Bill Bill,ArrayList BillItemList)
        {
            //////////////////////////////////////////////////////////////////////////
            //如果是通过远程方式来运行
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                //创建一个远程访问请求
                LeopardRemotingRequest RemotingRequest = new LeopardRemotingRequest(this);

                //添加请求参数
                RemotingRequest.AddNonRefRequestField("Bill", Bill);
                // The remote side receives the bill before any status is set, and the audit
                // setting is read there.
                RemotingRequest.AddNonRefRequestField("BillItemList", BillItemList);

                //执行远程方法
                return RemotingRequest.Call();
            }

            //定义必须使用的变量
            LeopardReturn Return=new LeopardReturn();
            bool EnableBillAuditMode=false;

            //如果需要审核
            EnableBillAuditMode=LeopardFactory.GetParameterCache().GetParameterBooleanValue("System","EnableBillAuditMode");
            // The System parameter EnableBillAuditMode chooses the path. When it is on, the bill
            // is stored as WaitAudit through SaveBill, with no stock or account effect until
            // AuditBill approves it. When it is off, the bill is marked Audit and goes straight
            // through ProcessBill, which inserts it and posts stock and account changes.
            if(EnableBillAuditMode)
            {
                //调整采购入库单为待审批状态
                Bill.Status = (int)BillStatus.WaitAudit;

                //处理采购入库单
                return SaveBill(Bill, BillItemList);
            }
            else
            {
                //调整单据状态为审批通过
                Bill.Status = (int)BillStatus.Audit;

                //处理采购入库单
                return ProcessBill(Bill, BillItemList);
            }
        }

        /// <summary>
        /// 审批采购入库单
        /// </summary>
        /// <param name="BillID">采购入库单ID</param>
        /// <param name="AuditorID">审批人ID</param>
        /// <param name="AuditResult">审批结果</param>
        /// <returns>返回操作结果信息类对象</returns>
        public LeopardReturn AuditBill(int BillID, int AuditorID, bool AuditResult)
        {
            //////////////////////////////////////////////////////////////////////////
            //如果是通过远程方式来运行
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                //创建一个远程访问请求
                LeopardRemotingRequest RemotingRequest = new LeopardRemotingRequest(this);

                //添加请求参数
                RemotingRequest.AddNonRefRequestField("BillID", BillID);
                // AuditorID and AuditResult travel with the bill ID; the bill itself is loaded on
                // whichever side runs the local branch.
                RemotingRequest.AddNonRefRequestField("AuditorID", AuditorID);
                RemotingRequest.AddNonRefRequestField("AuditResult", AuditResult);

                //执行远程方法
                return RemotingRequest.Call();
            }

            //定义必须使用的变量
            LeopardReturn Return=null;
            LeopardReturn Return2 = new LeopardReturn();
            PCS_Bill Bill = null;
            EntityQueryer BillItemQueryer = null;

            //////////////////////////////////////////////////////////////////////////
            //更新采购入库单状态
            Bill = new PCS_Bill();
            Bill.BillID = BillID;
            Return = Bill.x.SelectByIdentity();
            if(Return.IsUnSuccess())
            {
                return Return2.ReturnError(Return,"采购入库单管理失败");
            }

            //如果采购入库单状态不是审核中状态，则返回
            if (Bill.Status != (int)BillStatus.WaitAudit)
            {
                // Only a bill waiting for audit can be audited. A second audit of the same bill
                // fails here, because the first one has already moved it to Deny or Submit.
                return Return2.ReturnError("采购入库单不是待审核状态");
            }
            
            //更新采购入库单状态
            Bill.AuditorID = AuditorID;
            // The auditor and time are set before the branch, so they are stored in both cases: on
            // denial by the update just below, on approval by ProcessBill's UpdateByIdentity.
            Bill.AuditTime = DateTime.Now;
            // A denial only changes the status to Deny and updates the row, without a transaction.
            // Lines, stock and accounts are untouched.
            if (AuditResult != true)
            {
                //审批不通过只更新采购入库单状态
                Bill.Status = (int)BillStatus.Deny;
                Return = Bill.x.UpdateByIdentity();
                if (Return.IsUnSuccess())
                {
                    return Return.ReturnError(Return, "更新采购入库单状态失败");
                }

                //返回成功
                return Return2.ReturnSuccess();
            }

            //////////////////////////////////////////////////////////////////////////
            //查询采购入库单管理明细
            BillItemQueryer = new EntityQueryer("PCS_BillItem");
            BillItemQueryer.AddFilter("BillID", BillID);
            Return = BillItemQueryer.Query();
            if (Return.IsUnSuccess())
            {
                // The bill still carries WaitAudit when it reaches ProcessBill. That status is how
                // ProcessBill knows to update the existing rows to Submit instead of inserting new
                // ones.
                return Return2.ReturnError(Return, "采购入库单管理明细失败");
            }

            //处理采购入库单
            return ProcessBill(Bill, BillItemQueryer.EntityList);
        }

        /// <summary>
        /// 处理采购入库单
        /// </summary>
        /// <param name="Bill">采购入库单对象</param>
        /// <param name="BillItems">采购入库单项列表</param>
        /// <returns>返回操作结果信息类对象</returns>
        protected LeopardReturn ProcessBill(PCS_Bill Bill,ArrayList BillItems)
        {
            //定义必须使用的变量
            LeopardReturn Return = null;
            // ProcessBill is shared by PayBill, SubmitBill and AuditBill. It has no remote branch,
            // because each of those callers checks the remote mode before reaching it.
            LeopardReturn Return2 = new LeopardReturn();
            string Sql=string.Empty;
            Hashtable SqlParameters = null;
            SolroTiaUserContext CurrentContext = null;
            TransactionWork TransactionWork = null;
            int BillID = 0;

            //////////////////////////////////////////////////////////////////////////
            //获取当前事务工作并开启事务
            CurrentContext = SolroTiaFactory.GetSolroTiaUserContext();
            if (CurrentContext == null)
            {
                return Return2.ReturnError("用户上下文不存在");
            }
            // Every write below, including those done by the inventory and CRM services, is given
            // this TransactionWork, which Return2 holds until the method ends.
            TransactionWork = DatabaseFactory.GetCurrent().GetTransactionWork();
            Return2.SetTransactionWork(TransactionWork);
            TransactionWork.BeginTransition();

            //查找单据编号对应的暂存状态的单据并删除
            SqlParameters = new Hashtable();
            SqlParameters["DomainID"] = LeopardFactory.GetDomainID();
            // The draft lookup matches either this bill's ID or its number. A draft saved earlier
            // under the same BillNo is therefore removed even when this bill arrives with a
            // different or zero ID.
            SqlParameters["BillID"] = Bill.BillID;
            SqlParameters["BillNo"] = Bill.BillNo ?? string.Empty;
            SqlParameters["Status"] = (int)BillStatus.Save;
            // IsNull turns a NULL BillID into 0, and only rows in Save status are considered.
            Sql = string.Format("select {0:S}(BillID,0) from PCS_Bill where DomainID=@DomainID and (BillID=@BillID or BillNo=@BillNo) and Status=@Status", 
                SqlKeyword.IsNull);
            Return = TransactionWork.ExecuteScalar(Sql, SqlParameters);
            if (Return.IsUnSuccess())
            {
                return Return2.ReturnError(Return, "查询暂存状态的采购单记录失败");
            }
            // On AuditBill's path the bill itself is in WaitAudit, not Save, so it does not match
            // and survives; only a separate saved draft sharing its number would be deleted.
            BillID = Return.GetIntValue();
            if (BillID > 0)
            {
                // The draft's header and then its lines are removed by the draft's own ID, with
                // the ints formatted into the SQL as in SaveBill.
                Sql = string.Format("delete from PCS_Bill where DomainID={0:D} and BillID={1:D}",
                    LeopardFactory.GetDomainID(), BillID);
                Return = TransactionWork.ExecuteNonQuery(Sql);
                if (Return.IsUnSuccess())
                {
                    return Return2.ReturnError(Return, "删除暂存采购入库单失败");
                }
                Sql = string.Format("delete from PCS_BillItem where DomainID={0:D} and BillID={1:D}",
                    LeopardFactory.GetDomainID(), BillID);
                Return = TransactionWork.ExecuteNonQuery(Sql);
                if (Return.IsUnSuccess())
                {
                    return Return2.ReturnError(Return, "删除暂存采购入库单明细失败");
                }
            }

            //如果是待审核的单据，则更新已有记录，否则插入新纪录
            if (Bill.Status == (int)BillStatus.WaitAudit)
            {
                //调整采购入库单状态为已提交
                Bill.Status = (int)BillStatus.Submit;

                //更新采购入库单记录
                Return = Bill.x.UpdateByIdentity(TransactionWork);
                // Among the callers here, only AuditBill passes a bill in WaitAudit. Its status
                // becomes Submit, and the header and lines written earlier by SaveBill are updated
                // by identity rather than inserted again.
                if (Return.IsUnSuccess())
                {
                    return Return2.ReturnError(Return, "更新采购入库单记录失败");
                }

                //更新采购入库单项记录
                foreach (PCS_BillItem BillItem in BillItems)
                {
                    // Lines keep their own IDs and are updated in place; setting BillID again
                    // leaves the link to this bill unchanged.
                    BillItem.BillID = Bill.BillID;
                    Return = BillItem.x.UpdateByIdentity(TransactionWork);
                    if (Return.IsUnSuccess())
                    {
                        return Return2.ReturnError(Return, "更新采购入库单明细记录失败");
                    }
                }
            }
            else
            {
                // 如果分支机构为空时则使用当前操作员的分支机构
                if (Bill.BranchID == 0) Bill.BranchID = CurrentContext.Branch.BranchID;

                //插入采购入库单记录
                Return = Bill.x.Insert(TransactionWork);
                // Any other status, such as Pay from PayBill or Audit from SubmitBill, is inserted
                // as a new bill with that status. BranchID has just been defaulted to the user's
                // branch when it was 0.
                if (Return.IsUnSuccess())
                {
                    return Return2.ReturnError(Return, "插入采购入库单记录失败");
                }

                //插入采购入库单项记录
                foreach (PCS_BillItem BillItem in BillItems)
                {
                    // Each line is linked to Bill.BillID as read after the header insert.
                    BillItem.BillID = Bill.BillID;
                    Return = BillItem.x.Insert(TransactionWork);
                    if (Return.IsUnSuccess())
                    {
                        return Return2.ReturnError(Return, "插入采购入库单明细记录失败");
                    }
                }
            }

            //////////////////////////////////////////////////////////////////////////
            //遍历采购入库单记录
            foreach (PCS_BillItem BillItem in BillItems)
            {
                //插入商品库存变动记录，同时会更新商品库存
                IVT_ProductStockChangeRequest updateStock = new IVT_ProductStockChangeRequest();
                // Each line becomes one stock intake in the bill's warehouse for the line's spec,
                // price and quantity. This loop runs after both branches above, so approved, paid
                // and directly audited bills all post stock.
                updateStock.ProductSpecID = BillItem.ProductSpecID;
                updateStock.WarehouseID = Bill.WarehouseID;
                updateStock.ChangeType = (int)ProductStockChangeType.Intake;
                updateStock.ChangePrice = BillItem.Price;
                // The quantity is passed as stored. For a line of 10 at a price of 3.5, the intake
                // is 10 at 3.5, and the same price and quantity go to UpdateProductPurchasePrice
                // below; CancelBill later calls it with -10.
                updateStock.ChangeQuantity = BillItem.Quantity;
                updateStock.ChangeReason = string.Empty;
                updateStock.AssoVoucherType = (int)VoucherType.BuyBill;
                updateStock.AssoVoucherNo = Bill.BillNo;
                // The stock change is tagged with voucher type BuyBill, the bill number and the
                // line's own BillItemID. CancelBill cancels by exactly this triple, so these
                // values must not change between posting and cancelling.
                updateStock.AssoVoucherID = BillItem.BillItemID;
                updateStock.OperatorID = Bill.OperatorID;
                updateStock.NewBatchNo = BillItem.NewStockDetailBatchNo;
                // The inventory service receives this transaction, so its stock writes are issued
                // alongside the bill's own writes.
                Return = PSIFFactory.GetInventoryImpl().SubmitProductStockChange(TransactionWork, updateStock);
                if (Return.IsUnSuccess())
                {
                    return Return2.ReturnError(Return, "提交商品库存变动");
                }

                //更新商品采购价格库存状态
                Return = PSIFFactory.GetBasicImpl().UpdateProductPurchasePrice(
                    TransactionWork, BillItem.ProductID, BillItem.Price, BillItem.Quantity);
                // If the purchase price update fails, the whole bill fails, even though this
                // line's stock change has already been posted on the same transaction.
                if (Return.IsUnSuccess())
                {
                    return Return2.ReturnError(Return, "更新商品采购价格失败");
                }
            }

           //插入账户变动记录
           if (Bill.AccountID > 0)
           {
               // Only a bill with an account posts an account change; AccountID 0 skips it. The
               // change is an Expend of the bill's TotalAmount, tagged with BuyBill and the bill
               // number, which are the two values CancelAccountChange uses to find it.
               SolroTia.Core.CRM_AccountChange accountChange = new SolroTia.Core.CRM_AccountChange();
               accountChange.AssoVoucherType = (int)VoucherType.BuyBill;
               accountChange.AssoVoucherNo = Bill.BillNo;
               accountChange.AccountID = Bill.AccountID;
               accountChange.ChangeCategory = (int)AccountChangeCategory.Pay;
               accountChange.ChangeType = (int)AccountChangeType.Expend;
               // TotalAmount is taken from the header as sent. It is not recomputed from the lines
               // here.
               accountChange.ChangeAmount = Bill.TotalAmount;
               accountChange.EmployeeID = Bill.BuyerID;
               accountChange.OperatorID = Bill.OperatorID;
               Return = SolroTiaFactory.GetCRMImpl().SubmitAccountChange(TransactionWork, accountChange);
               if (Return.IsUnSuccess())
               {
                   return Return2.ReturnError(Return, "提交应收款处理失败");
               }
           }

           //返回成功
           return Return2.ReturnSuccess();
        }

        /// <summary>
        /// 撤销采购入库单
        /// </summary>
        /// <param name="BillID">采购入库单ID</param>
        /// <returns>返回操作结果信息类对象</returns>
        public LeopardReturn CancelBill(int BillID)
        {
            //////////////////////////////////////////////////////////////////////////
            //如果是通过远程方式来运行
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                //创建一个远程访问请求
                LeopardRemotingRequest RemotingRequest = new LeopardRemotingRequest(this);

                //添加请求参数
                RemotingRequest.AddNonRefRequestField("BillID", BillID);

                //执行远程方法
                return RemotingRequest.Call();
            }

            //定义必须使用的变量
            LeopardReturn Return = null;
            LeopardReturn Return2 = new LeopardReturn();
            PCS_Bill Bill = null;
            EntityQueryer BillItemQueryer = null;
            TransactionWork TransactionWork = null;

            //////////////////////////////////////////////////////////////////////////
            //更新采购入库单状态
            Bill = new PCS_Bill();
            Bill.BillID = BillID;
            Return = Bill.x.SelectByIdentity();
            if (Return.IsUnSuccess())
            {
                return Return2.ReturnError("采购入库单管理失败");
            }

            //如果采购入库单状态不是已提交或已付款，则返回
            if (Bill.Status != (int)BillStatus.Submit && Bill.Status != (int)BillStatus.Pay)
            {
                // Only Submit and Pay bills are accepted; any other status is refused before
                // anything is changed.
                return Return2.ReturnError("该销售出库单状态不能撤销");
            }

            //////////////////////////////////////////////////////////////////////////
            //查询采购入库单管理明细
            BillItemQueryer = new EntityQueryer("PCS_BillItem");
            BillItemQueryer.AddFilter("BillID", BillID);
            Return = BillItemQueryer.Query();
            if (Return.IsUnSuccess())
            {
                return Return2.ReturnError(Return, "采购入库单管理明细失败");
            }

            //如果采购入库单明细条数为0，则返回
            if (BillItemQueryer.EntityCount == 0)
            {
                // A bill with no lines is refused instead of cancelled.
                return Return2.ReturnError("采购入库单管理无明细记录");
            }

            //////////////////////////////////////////////////////////////////////////
            //获取当前事务工作并开启事务
            TransactionWork = DatabaseFactory.GetCurrent().GetTransactionWork();
            Return2.SetTransactionWork(TransactionWork);
            TransactionWork.BeginTransition();

            //循环处理出库单项库存
            foreach (PCS_BillItem BillItem in BillItemQueryer.EntityList)
            {
                //撤销商品库存
                Return = PSIFFactory.GetInventoryImpl().CancelProductStockChange(
                    TransactionWork, (int)VoucherType.BuyBill, Bill.BillNo, BillItem.BillItemID);
                // Stock is cancelled by BuyBill, the bill number and BillItemID, the same triple
                // ProcessBill used when posting.
                if (Return.IsUnSuccess())
                {
                    return Return2.ReturnError(Return, "撤销商品库存变动失败");
                }

                //更新商品采购价格库存状态
                Return = PSIFFactory.GetBasicImpl().UpdateProductPurchasePrice(
                    TransactionWork, BillItem.ProductID, BillItem.Price, -BillItem.Quantity);
                // The negated quantity undoes the purchase price update that was made with the
                // positive quantity when the bill was posted.
                if (Return.IsUnSuccess())
                {
                    return Return2.ReturnError(Return, "更新商品采购价格失败");
                }

                //更新采购入库单记录的库存变动状态
                BillItem.Status = (int)DataStatus.Deleted;
                Return = BillItem.x.UpdateByIdentity(TransactionWork);
                if (Return.IsUnSuccess())
                {
                    return Return2.ReturnError(Return, "更新采购入库单项状态失败");
                }
            }

            //////////////////////////////////////////////////////////////////////////
            //删除采购入库单并提交数据库操作
            Bill.Status = (int)DataStatus.Deleted;
            // The header is marked deleted only after every line has been handled, so a failure on
            // any line stops the method before the header changes.
            Return = Bill.x.UpdateByIdentity(TransactionWork);
            if (Return.IsUnSuccess())
            {
                return Return2.ReturnError(Return, "更新采购入库单状态失败");
            }

            //撤销账户变动记录
            if (Bill.AccountID > 0)
            {
                // The account change is cancelled only when the bill has an account, matching
                // ProcessBill, which posts one only in that case.
                Return = SolroTiaFactory.GetCRMImpl().CancelAccountChange(TransactionWork, (int)VoucherType.BuyBill, Bill.BillNo);
                if (Return.IsUnSuccess())
                {
                    return Return2.ReturnError(Return, "撤销账户应付款变动失败");
                }
            }

            //返回成功
            return Return2.ReturnSuccess();
        }

        /// <summary>
        /// 查询采购入库单统计
        /// </summary>
        /// <param name="ProviderID">供应商ID</param>
        /// <param name="BuyerID">采购员ID</param>
        /// <param name="FromBillDate">开始订单日期</param>
        /// <param name="ToBillDate">截止订单日期</param>
        /// <returns>返回操作结果信息类对象</returns>
        public LeopardReturn GetBillReport(int ProviderID, int BuyerID, string FromBillDate, string ToBillDate)
        {
            //////////////////////////////////////////////////////////////////////////
            //如果是通过远程方式来运行
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                //创建一个远程访问请求
                LeopardRemotingRequest RemotingRequest = new LeopardRemotingRequest(this);

                //添加请求参数
                RemotingRequest.AddNonRefRequestField("ProviderID", ProviderID);
                // The provider, buyer and date bounds are forwarded; this report takes no paging
                // values.
                RemotingRequest.AddNonRefRequestField("BuyerID", BuyerID);
                RemotingRequest.AddNonRefRequestField("FromBillDate", FromBillDate);
                RemotingRequest.AddNonRefRequestField("ToBillDate", ToBillDate);

                //执行远程方法
                return RemotingRequest.Call();
            }

            //定义必须使用的变量
            Hashtable SqlParameters = null;
            string Sql = string.Empty;
            string Filter = string.Empty;

            //添加查询参数
            SqlParameters = new Hashtable();
            SqlParameters["DomainID"] = LeopardFactory.GetDomainID();
            SqlParameters["ProviderID"] = ProviderID;
            SqlParameters["BuyerID"] = BuyerID;
            SqlParameters["FromBillDate"] = FromBillDate;
            SqlParameters["ToBillDate"] = ToBillDate;

            //执行查询操作
            Filter = " a.DomainID=@DomainID ";
            // Only buy bills in Submit or Pay status are counted. The status and type values are
            // formatted into the SQL as numbers.
            Filter += string.Format(" and b.Status in ({0:D},{1:D}) and b.BillType={2:D} ",
                (int)BillStatus.Submit, (int)BillStatus.Pay, (int)BillType.Buy);
            if (ProviderID != 0) Filter += " and b.ProviderID=@ProviderID";
            if (BuyerID != 0) Filter += " and b.BuyerID=@BuyerID";
            if (!string.IsNullOrEmpty(FromBillDate)) Filter += " and b.BillDate>=@FromBillDate";
            if (!string.IsNullOrEmpty(ToBillDate)) Filter += " and b.BillDate<=@ToBillDate";
            // The inner query sums quantity and amount per provider and product, and the outer
            // query adds the product name, unit and provider name. Two bills from one provider for
            // the same product with quantities 4 and 6 give one row with quantity 10. There is no
            // paging.
            Sql = "select c.*,d.ProductName,d.ProductUnit,e.AccountName as ProviderName from (select b.ProviderID,a.ProductID,sum(a.Quantity) as Quantity,sum(a.Amount) as Amount from PCS_BillItem a  left join PCS_Bill b on a.DomainID=b.DomainID and a.BillID=b.BillID where " + Filter + " group by b.ProviderID,a.ProductID) c " +
                    " left join BSC_Product d on d.DomainID=@DomainID and c.ProductID=d.ProductID " +
                    " left join CRM_Account e on e.DomainID=@DomainID and c.ProviderID=e.AccountID";

            //返回查询到的结果
            return DatabaseFactory.GetCurrent().GetDataTable(Sql, SqlParameters);
        }
        #endregion

        #region Refund
        /// <summary>
        /// 查询采购退单记录数量
        /// </summary>
        /// <param name="BillID">采购退单ID</param>
        /// <param name="BillNo">采购退单编号</param>
        /// <param name="FromDate">开始日期</param>
        /// <param name="ToDate">结束日期</param>
        /// <param name="Status">采购退单状态</param>
        /// <returns>返回操作结果信息类对象</returns>
        public LeopardReturn QueryRefundBillSummary(
            int BillID,String BillNo,int WarehouseID,int BranchID,int AccountID,int BuyerID,
            string FromDate,string ToDate,int Status
            )
        {
            //////////////////////////////////////////////////////////////////////////
            //如果是通过远程方式来运行
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                //创建一个远程访问请求
                LeopardRemotingRequest RemotingRequest = new LeopardRemotingRequest(this);

                //添加请求参数
                RemotingRequest.AddNonRefRequestField("BillID", BillID);
                // Refund summaries take an AccountID where intake summaries take a ProviderID, and
                // they have no overdue flag.
                RemotingRequest.AddNonRefRequestField("BillNo", BillNo);
                RemotingRequest.AddNonRefRequestField("WarehouseID", WarehouseID);
                RemotingRequest.AddNonRefRequestField("BranchID", BranchID);
                RemotingRequest.AddNonRefRequestField("AccountID", AccountID);
                RemotingRequest.AddNonRefRequestField("BuyerID", BuyerID);
                RemotingRequest.AddNonRefRequestField("FromDate", FromDate);
                RemotingRequest.AddNonRefRequestField("ToDate", ToDate);
                RemotingRequest.AddNonRefRequestField("Status", Status);

                //执行远程方法
                return RemotingRequest.Call();
            }

            //定义必须使用的变量
            Hashtable SqlParameters=null;
            string Sql=string.Empty;
            string Filter = string.Empty;
            SolroTiaUserContext UserContext = null;

            //////////////////////////////////////////////////////////////////////////
            //添加查询参数
            SqlParameters = new Hashtable();
            SqlParameters["DomainID"] = LeopardFactory.GetDomainID();
            SqlParameters["BillID"] = BillID;
            // Same % wrapping as the intake queries, so the bill number matches anywhere inside
            // BillNo.
            SqlParameters["BillNo"] = "%" + BillNo + "%";
            SqlParameters["WarehouseID"] = WarehouseID;
            SqlParameters["BranchID"] = BranchID;
            SqlParameters["AccountID"] = AccountID;
            SqlParameters["BuyerID"] = BuyerID;
            SqlParameters["FromDate"] = FromDate;
            SqlParameters["ToDate"] = ToDate;
            SqlParameters["Status"] = Status;

            //////////////////////////////////////////////////////////////////////////
            //执行查询操作
            UserContext = SolroTiaFactory.GetSolroTiaUserContext();
            Filter = string.Format(" a.DomainID=@DomainID ");
            // Refund queries read the same PCS_Bill table with the same kind of filter as intake
            // queries, but are limited to BillType.Refund.
            Filter += string.Format(" and a.BillType={0:D}", (int)BillType.Refund);
            if (BillID != 0) Filter += " and a.BillID=@BillID";
            if (!string.IsNullOrEmpty(BillNo)) Filter += " and a.BillNo like @BillNo";
            if (WarehouseID != 0) Filter += " and a.WarehouseID=@WarehouseID";
            if (AccountID != 0) Filter += " and a.AccountID=@AccountID";
            if (BuyerID != 0) Filter += " and a.BuyerID=@BuyerID";
            if (!string.IsNullOrEmpty(FromDate)) Filter += " and a.BillDate>=@FromDate";
            if (!string.IsNullOrEmpty(ToDate)) Filter += " and a.BillDate<=@ToDate";
            if (Status != 0) Filter += " and a.Status=@Status";
            if (BranchID > 0) Filter += " and a.BranchID=@BranchID ";
            if (UserContext != null) Filter += SolroTiaFactory.GetBranchCache().GetFilterSql(UserContext.Branch.BranchID, "h");
            // The result columns are the same as QueryBillSummary's, with the sums wrapped so that
            // no match gives zeros.
            Sql = "select count(*) as TotalCount,{0:S}(sum(a.TotalQuantity),0) as TotalQuantity,{0:S}(sum(a.TotalAmount),0) as TotalAmount " +
                " from PCS_Bill a " +
                " left join BSC_Branch h on a.DomainID=h.DomainID and a.BranchID=h.BranchID " +
                " where {1:S}";
            Sql = string.Format(Sql, SqlKeyword.IsNull, Filter);

            //返回查询到的结果
            return DatabaseFactory.GetCurrent().ExecuteMultiScalar(Sql, SqlParameters);
        }

        /// <summary>
        /// 查询采购退单记录表
        /// </summary>
        /// <param name="BillID">采购退单ID</param>
        /// <param name="BillNo">采购退单编号</param>
        /// <param name="FromDate">开始日期</param>
        /// <param name="ToDate">结束日期</param>
        /// <param name="Status">采购退单状态</param>
        /// <param name="StartIndex">分页开始行索引</param>
        /// <param name="MaxCount">分页最大记录数量</param>
        /// <returns>返回操作结果信息类对象</returns>
        public LeopardReturn QueryRefundBillList(
            int BillID, String BillNo, int WarehouseID, int BranchID, int AccountID, int BuyerID,
            string FromDate, string ToDate, int Status,int StartIndex,int MaxCount
            )
        {
            //////////////////////////////////////////////////////////////////////////
            //如果是通过远程方式来运行
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                //创建一个远程访问请求
                LeopardRemotingRequest RemotingRequest = new LeopardRemotingRequest(this);

                //添加请求参数
                RemotingRequest.AddNonRefRequestField("BillID", BillID);
                // Paging values travel with the same filters QueryRefundBillSummary forwards.
                RemotingRequest.AddNonRefRequestField("BillNo", BillNo);
                RemotingRequest.AddNonRefRequestField("WarehouseID", WarehouseID);
                RemotingRequest.AddNonRefRequestField("BranchID", BranchID);
                RemotingRequest.AddNonRefRequestField("AccountID", AccountID);
                RemotingRequest.AddNonRefRequestField("BuyerID", BuyerID);
                RemotingRequest.AddNonRefRequestField("FromDate", FromDate);
                RemotingRequest.AddNonRefRequestField("ToDate", ToDate);
                RemotingRequest.AddNonRefRequestField("Status", Status);
                RemotingRequest.AddNonRefRequestField("StartIndex", StartIndex);
                RemotingRequest.AddNonRefRequestField("MaxCount", MaxCount);

                //执行远程方法
                return RemotingRequest.Call();
            }

            //定义必须使用的变量
            Hashtable SqlParameters = null;
            string Sql = string.Empty;
            string Filter = string.Empty;
            SolroTiaUserContext UserContext = null;

            //////////////////////////////////////////////////////////////////////////
            //添加查询参数
            SqlParameters = new Hashtable();
            SqlParameters["DomainID"] = LeopardFactory.GetDomainID();
            SqlParameters["BillID"] = BillID;
            SqlParameters["BillNo"] = "%" + BillNo + "%";
            SqlParameters["WarehouseID"] = WarehouseID;
            SqlParameters["BranchID"] = BranchID;
            SqlParameters["AccountID"] = AccountID;
            SqlParameters["BuyerID"] = BuyerID;
            SqlParameters["FromDate"] = FromDate;
            SqlParameters["ToDate"] = ToDate;
            SqlParameters["Status"] = Status;

            //////////////////////////////////////////////////////////////////////////
            //执行查询操作
            UserContext = SolroTiaFactory.GetSolroTiaUserContext();
            // Keep these conditions identical to QueryRefundBillSummary's, so that its count fits
            // these pages.
            Filter = " a.DomainID=@DomainID ";
            Filter += string.Format(" and a.BillType={0:D}", (int)BillType.Refund);
            if (BillID != 0) Filter += " and a.BillID=@BillID";
            if (!string.IsNullOrEmpty(BillNo)) Filter += " and a.BillNo like @BillNo";
            if (WarehouseID != 0) Filter += " and a.WarehouseID=@WarehouseID";
            if (AccountID != 0) Filter += " and a.AccountID=@AccountID";
            if (BuyerID != 0) Filter += " and a.BuyerID=@BuyerID";
            if (!string.IsNullOrEmpty(FromDate)) Filter += " and a.BillDate>=@FromDate";
            if (!string.IsNullOrEmpty(ToDate)) Filter += " and a.BillDate<=@ToDate";
            if (Status != 0) Filter += " and a.Status=@Status";
            if (BranchID > 0) Filter += " and a.BranchID=@BranchID ";
            if (UserContext != null) Filter += SolroTiaFactory.GetBranchCache().GetFilterSql(UserContext.Branch.BranchID, "h");
            // The joins give account, buyer, operator, warehouse and branch names. Unlike
            // QueryBillList, there is no order by, so the row order within a page is whatever the
            // database returns.
            Sql = "select a.*,b.AccountName,c.EmployeeName as Buyer,d.OperatorName,e.WarehouseName,h.BranchName from PCS_Bill a " +
                " left join CRM_Account b on a.DomainID=b.DomainID and a.AccountID=b.AccountID" +
                " left join BSC_Employee c on a.DomainID=c.DomainID and a.BuyerID=c.EmployeeID " +
                " left join LPD_Operator d on a.DomainID=d.DomainID and a.OperatorID=d.OperatorID " +
                " left join BSC_Warehouse e on a.DomainID=e.DomainID and a.WarehouseID=e.WarehouseID " +
                " left join BSC_Branch h on a.DomainID=h.DomainID and a.BranchID=h.BranchID " +
                " where " + Filter;

            //返回查询到的结果
            return DatabaseFactory.GetCurrent().GetDataTable(Sql, SqlParameters, StartIndex, MaxCount);
        }

        /// <summary>
        /// 查询采购退单项列表
        /// </summary>
        /// <param name="RefundID">采购退单ID</param>
        /// <returns>返回操作结果信息类对象</returns>
        public LeopardReturn QueryRefundBillItemList(int RefundID)
        {
            //////////////////////////////////////////////////////////////////////////
            //如果是通过远程方式来运行
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                //创建一个远程访问请求
                LeopardRemotingRequest RemotingRequest = new LeopardRemotingRequest(this);

                //添加请求参数
                RemotingRequest.AddNonRefRequestField("RefundID", RefundID);

                //执行远程方法
                return RemotingRequest.Call();
            }

            //定义必须使用的变量
            string Sql = string.Empty;

            //执行查询操作
            Sql = "select a.*,b.ProductNo,b.ProductName,c.ProductSpecText,c.ProductUnit,d.BatchNo as StockDetailBatchNo " + 
                " from PCS_BillItem a " +
                " left join BSC_Product b on a.DomainID=b.DomainID and a.ProductID=b.ProductID " +
                " left join BSC_ProductSpec c on a.DomainID=c.DomainID and a.ProductSpecID=c.ProductSpecID " +
                " left join IVT_ProductStockDetail d on a.DomainID=d.DomainID and a.ProductStockDetailID=d.ProductStockDetailID " +
                " where a.DomainID={0:D} and a.BillID={1:D}";
            // The domain and bill ID are ints formatted straight into the SQL, so this query uses
            // no parameter table. The IVT_ProductStockDetail join adds, as StockDetailBatchNo, the
            // batch number of the stock detail row that each refund line was taken from.
            Sql = string.Format(Sql, LeopardFactory.GetDomainID(), RefundID);
            // The table is returned exactly as the database call gives it, without the SKU text
            // step the other item queries run.
            return DatabaseFactory.GetCurrent().GetDataTable(Sql);
        }

        /// <summary>
        /// 提交采购退单
        /// </summary>
        /// <param name="Bill">采购退单对象</param>
        /// <param name="BillItemList">采购退单项列表</param>
        /// <returns>返回操作结果信息类对象</returns>
        public LeopardReturn SubmitRefundBill(PCS_Bill Bill, ArrayList BillItemList)
        {
            //////////////////////////////////////////////////////////////////////////
            //如果是通过远程方式来运行
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                //创建一个远程访问请求
                LeopardRemotingRequest RemotingRequest = new LeopardRemotingRequest(this);

                //添加请求参数
                RemotingRequest.AddNonRefRequestField("Bill", Bill);
                // The header and lines go across as they are; the local branch sets the status.
                RemotingRequest.AddNonRefRequestField("BillItemList", BillItemList);

                //执行远程方法
                return RemotingRequest.Call();
            }

            //定义必须使用的变量
            LeopardReturn Return = null;
            LeopardReturn Return2 = new LeopardReturn();
            SolroTiaUserContext CurrentContext = null;
            TransactionWork TransactionWork = null;

            //////////////////////////////////////////////////////////////////////////
            //获取当前事务工作并开启事务
            CurrentContext = SolroTiaFactory.GetSolroTiaUserContext();
            if (CurrentContext == null)
            {
                return Return2.ReturnError("用户上下文不存在");
            }
            TransactionWork = DatabaseFactory.GetCurrent().GetTransactionWork();
            Return2.SetTransactionWork(TransactionWork);
            TransactionWork.BeginTransition();

            //如果单据状态为非暂存或审核失败状态，则返回不能提交
            if (Bill.Status != (int)BillStatus.Save && Bill.Status != (int)BillStatus.Deny)
            {
                // Only a bill in Save or Deny status can be submitted. This check comes after the
                // transaction has begun, so the refusal leaves through Return2 like every other
                // failure.
                return Return2.ReturnError("销售退单状态不能提交");
            }

            // 如果分支机构为空时则使用当前操作员的分支机构
            if (Bill.BranchID == 0) Bill.BranchID = CurrentContext.Branch.BranchID;

            //保存新的单据到数据库中
            Bill.Status = (int)BillStatus.Pay;
            Return = Bill.x.Insert(TransactionWork);
            if (Return.IsUnSuccess())
            {
                // These two insert failures pass only a message to ReturnError, without the inner
                // result.
                return Return2.ReturnError("插入采购入库单记录失败");
            }

            //插入采购入库单项记录
            foreach (PCS_BillItem BillItem in BillItemList)
            {
                //将单据ID赋予单据项目
                BillItem.BillID = Bill.BillID;

                //更新单据项目到数据库
                Return = BillItem.x.Insert(TransactionWork);
                if (Return.IsUnSuccess())
                {
                    return Return2.ReturnError("插入采购入库单项记录失败");
                }
            }

            //////////////////////////////////////////////////////////////////////////
            //遍历采购入库单记录
            foreach (PCS_BillItem BillItem in BillItemList)
            {
                //插入商品库存变动记录，同时会更新商品库存
                IVT_ProductStockChangeRequest updateStock = new IVT_ProductStockChangeRequest();
                // Refund lines post a stock change of type Refund against the specific stock
                // detail row named by the line's ProductStockDetailID, rather than a new batch
                // number as intake does.
                updateStock.ProductSpecID=BillItem.ProductSpecID;
                updateStock.WarehouseID = Bill.WarehouseID;
                updateStock.ChangeType = (int)ProductStockChangeType.Refund;
                updateStock.ChangePrice = BillItem.Price;
                // Math.Abs makes the quantity positive whatever sign the line carries: a line of
                // -5 and a line of 5 both post 5, and the direction is left to the Refund change
                // type.
                updateStock.ChangeQuantity = Math.Abs(BillItem.Quantity);
                updateStock.ChangeReason = string.Empty;
                updateStock.AssoVoucherType = (int)VoucherType.RefundBill;
                updateStock.AssoVoucherNo = Bill.BillNo;
                updateStock.AssoVoucherID = BillItem.BillItemID;
                updateStock.OperatorID = Bill.OperatorID;
                updateStock.ProductStockDetailID = BillItem.ProductStockDetailID;
                // Refund lines do not call UpdateProductPurchasePrice, so the purchase price is
                // left as the intake bills set it.
                Return = PSIFFactory.GetInventoryImpl().SubmitProductStockChange(TransactionWork, updateStock);
                if (Return.IsUnSuccess())
                {
                    return Return2.ReturnError(Return, "提交商品库存变动失败");
                }
            }

            //插入账户变动记录
            if (Bill.AccountID > 0)
            {
                // A refund records Income for its TotalAmount, the opposite of the Expend that
                // ProcessBill records for intake. It is tagged with RefundBill and the bill
                // number, so CancelRefundBill can find it.
                SolroTia.Core.CRM_AccountChange accountChange = new SolroTia.Core.CRM_AccountChange();
                accountChange.AssoVoucherType = (int)VoucherType.RefundBill;
                accountChange.AssoVoucherNo = Bill.BillNo;
                accountChange.AccountID = Bill.AccountID;
                accountChange.ChangeCategory = (int)AccountChangeCategory.Pay;
                accountChange.ChangeType = (int)AccountChangeType.Income;
                // The amount is the header's TotalAmount as sent, not a sum taken from the lines.
                accountChange.ChangeAmount = Bill.TotalAmount;
                accountChange.EmployeeID = Bill.BuyerID;
                accountChange.OperatorID = Bill.OperatorID;
                Return = SolroTiaFactory.GetCRMImpl().SubmitAccountChange(TransactionWork, accountChange);
                if (Return.IsUnSuccess())
                {
                    return Return2.ReturnError(Return, "提交账户变动失败");
                }
            }

            //返回成功
            return Return2.ReturnSuccess();
        }

        /// <summary>
        /// 撤销采购退单
        /// </summary>
        /// <param name="BillID">采购退单ID</param>
        /// <returns>返回操作结果信息类对象</returns>
        public LeopardReturn CancelRefundBill(int BillID)
        {
            //////////////////////////////////////////////////////////////////////////
            //如果是通过远程方式来运行
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                //创建一个远程访问请求
                LeopardRemotingRequest RemotingRequest = new LeopardRemotingRequest(this);

                //添加请求参数
                RemotingRequest.AddNonRefRequestField("BillID", BillID);

                //执行远程方法
                return RemotingRequest.Call();
            }

            //定义必须使用的变量
            LeopardReturn Return = null;
            LeopardReturn Return2 = new LeopardReturn();
            PCS_Bill Bill = null;
            EntityQueryer BillItemQueryer = null;
            TransactionWork TransactionWork = null;

            //////////////////////////////////////////////////////////////////////////
            //更新采购入库单状态
            Bill = new PCS_Bill();
            Bill.BillID = BillID;
            Return = Bill.x.SelectByIdentity();
            if (Return.IsUnSuccess())
            {
                return Return2.ReturnError(Return, "采购入库单管理失败");
            }

            //如果采购退单状态不是已提交或已付款，则返回
            if (Bill.Status != (int)BillStatus.Submit && Bill.Status != (int)BillStatus.Pay)
            {
                // Only refunds in Submit or Pay status can be cancelled; SubmitRefundBill stores
                // them as Pay.
                return Return2.ReturnError("该采购退单状态不能撤销");
            }

            //////////////////////////////////////////////////////////////////////////
            //查询采购退单明细
            BillItemQueryer = new EntityQueryer("PCS_BillItem");
            BillItemQueryer.AddFilter("BillID", BillID);
            Return = BillItemQueryer.Query();
            if (Return.IsUnSuccess())
            {
                return Return2.ReturnError(Return, "查询采购退单明细失败");
            }

            //如果采购入库单明细条数为0，则返回
            if (BillItemQueryer.EntityCount == 0)
            {
                // A refund with no lines is refused.
                return Return2.ReturnError("采购入库单无明细记录");
            }

            //////////////////////////////////////////////////////////////////////////
            //获取当前事务工作并开启事务
            TransactionWork = DatabaseFactory.GetCurrent().GetTransactionWork();
            TransactionWork.BeginTransition();

            //循环处理出库单项库存
            foreach (PCS_BillItem BillItem in BillItemQueryer.EntityList)
            {
                //撤销商品库存
                Return = PSIFFactory.GetInventoryImpl().CancelProductStockChange(
                    TransactionWork, (int)VoucherType.RefundBill, Bill.BillNo, BillItem.BillItemID);
                // Stock is cancelled by RefundBill, the bill number and the line ID, the same
                // triple SubmitRefundBill posted with.
                if (Return.IsUnSuccess())
                {
                    TransactionWork.Rollback();
                    return Return2.ReturnError(Return, "撤销商品库存变动失败");
                }

                //更新采购入库单记录的库存变动状态
                BillItem.Status = (int)DataStatus.Deleted;
                // Refund lines are marked DataStatus.Deleted and updated in place, not removed.
                Return = BillItem.x.UpdateByIdentity(TransactionWork);
                if (Return.IsUnSuccess())
                {
                    TransactionWork.Rollback();
                    return Return2.ReturnError(Return, "更新采购退单明细状态失败");
                }
            }

            //////////////////////////////////////////////////////////////////////////
            //删除出库单并提交数据库操作
            Bill.Status = (int)DataStatus.Deleted;
            // The header is marked deleted after all its lines have been handled.
            Return = Bill.x.UpdateByIdentity(TransactionWork);
            if (Return.IsUnSuccess())
            {
                TransactionWork.Rollback();
                return Return2.ReturnError(Return, "更新采购退单状态失败");
            }

            //撤销账户变动记录
            if (Bill.AccountID > 0)
            {
                // The account change is cancelled only when the refund has an account, matching
                // SubmitRefundBill. This is the last step before the commit.
                Return = SolroTiaFactory.GetCRMImpl().CancelAccountChange(TransactionWork, (int)VoucherType.RefundBill, Bill.BillNo);
                if (Return.IsUnSuccess())
                {
                    TransactionWork.Rollback();
                    return Return2.ReturnError(Return, "撤销应付款变动");
                }
            }

            //提交数据库操作
            TransactionWork.Commit();

            //返回成功
            return Return2.ReturnSuccess();
        }
        #endregion

        #region Detail
        /// <summary>
        /// 查询商品采购明细记录数量
        /// </summary>
        /// <param name="BranchID">分支机构ID</param>
        /// <param name="ProviderID">供应商ID</param>
        /// <param name="WarehouseID">仓库ID</param>
        /// <param name="ProductID">商品ID</param>
        /// <param name="FromDate">开始日期</param>
        /// <param name="ToDate">结束日期</param>
        /// <returns>返回操作结果信息类对象</returns>
        public LeopardReturn QueryBillDetailSummary(
            int BranchID, int ProviderID, int WarehouseID,int ProductID,string FromDate, string ToDate)
        {
            //////////////////////////////////////////////////////////////////////////
            //如果是通过远程方式来运行
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                //创建一个远程访问请求
                LeopardRemotingRequest RemotingRequest = new LeopardRemotingRequest(this);

                //添加请求参数
                RemotingRequest.AddNonRefRequestField("BranchID", BranchID);
                // The detail filters are forwarded; the remote side recomputes the same counts.
                RemotingRequest.AddNonRefRequestField("ProviderID", ProviderID);
                RemotingRequest.AddNonRefRequestField("WarehouseID", WarehouseID);
                RemotingRequest.AddNonRefRequestField("ProductID", ProductID);
                RemotingRequest.AddNonRefRequestField("FromDate", FromDate);
                RemotingRequest.AddNonRefRequestField("ToDate", ToDate);

                //执行远程方法
                return RemotingRequest.Call();
            }

            //定义必须使用的变量
            Hashtable SqlParameters = null;
            string Sql = string.Empty;
            string Filter = string.Empty;
            SolroTiaUserContext UserContext = null;

            //添加查询参数
            SqlParameters = new Hashtable();
            SqlParameters["DomainID"] = LeopardFactory.GetDomainID();
            SqlParameters["BranchID"] = BranchID;
            SqlParameters["ProviderID"] = ProviderID;
            SqlParameters["WarehouseID"] = WarehouseID;
            SqlParameters["ProductID"] = ProductID;
            SqlParameters["FromDate"] = FromDate;
            SqlParameters["ToDate"] = ToDate;

            //执行查询操作
            UserContext = SolroTiaFactory.GetSolroTiaUserContext();
            Filter = " a.DomainID=@DomainID ";
            // Detail reports count lines of buy bills in Submit or Pay status only, and they
            // filter on the header through the b join. A line whose header row is missing fails
            // these b conditions and is left out, even though the join is a left join.
            Filter += string.Format(" and b.Status in ({0:D},{1:D}) and b.BillType={2:D} ",
                (int)BillStatus.Submit, (int)BillStatus.Pay, (int)BillType.Buy);
            // IDs here use > 0, so zero and negative values mean no restriction. ProviderID is
            // matched against the header's AccountID.
            if (ProviderID > 0) Filter += " and b.AccountID=@ProviderID";
            if (WarehouseID > 0) Filter += " and b.WarehouseID=@WarehouseID";
            if (ProductID > 0) Filter += " and a.ProductID=@ProductID";
            if (!string.IsNullOrEmpty(FromDate)) Filter += " and b.BillDate>=@FromDate";
            if (!string.IsNullOrEmpty(ToDate)) Filter += " and b.BillDate<=@ToDate";
            if (BranchID > 0) Filter += " and b.BranchID=@BranchID ";
            if (UserContext != null) Filter += SolroTiaFactory.GetBranchCache().GetFilterSql(UserContext.Branch.BranchID, "h");
            // This counts lines, not bills: a bill with three matching lines adds 3 to TotalCount.
            // The branch join here hangs off the header b, and alias h again matches the branch
            // fragment.
            Sql = "select count(*) as TotalCount,{0:S}(sum(a.Quantity),0) as TotalQuantity,{0:S}(sum(a.Amount),0) as TotalAmount from PCS_BillItem a " +
                " left join PCS_Bill b on a.DomainID=b.DomainID and a.BillID=b.BillID " +
                " left join BSC_Branch h on b.DomainID=h.DomainID and b.BranchID=h.BranchID" +
                " where " + Filter;
            Sql = string.Format(Sql, SqlKeyword.IsNull);

            //返回查询到的结果
            return DatabaseFactory.GetCurrent().ExecuteMultiScalar(Sql, SqlParameters);
        }

        /// <summary>
        /// 查询商品采购明细列表
        /// </summary>
        /// <param name="BranchID">分支机构ID</param>
        /// <param name="AccountID">账户ID</param>
        /// <param name="WarehouseID">仓库ID</param>
        /// <param name="ProductID">商品ID</param>
        /// <param name="FromDate">开始日期</param>
        /// <param name="ToDate">结束日期</param>
        /// <param name="StartIndex">分页开始行索引</param>
        /// <param name="MaxCount">分页最大记录数量</param>
        /// <returns>返回操作结果信息类对象</returns>
        public LeopardReturn QueryBillDetailList(
            int BranchID, int AccountID, int WarehouseID, int ProductID, string FromDate, string ToDate,
            int StartIndex, int MaxCount)
        {
            //////////////////////////////////////////////////////////////////////////
            //如果是通过远程方式来运行
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                //创建一个远程访问请求
                LeopardRemotingRequest RemotingRequest = new LeopardRemotingRequest(this);

                //添加请求参数
                RemotingRequest.AddNonRefRequestField("BranchID", BranchID);
                // AccountID here plays the role that ProviderID plays in QueryBillDetailSummary.
                RemotingRequest.AddNonRefRequestField("AccountID", AccountID);
                RemotingRequest.AddNonRefRequestField("WarehouseID", WarehouseID);
                RemotingRequest.AddNonRefRequestField("ProductID", ProductID);
                RemotingRequest.AddNonRefRequestField("FromDate", FromDate);
                RemotingRequest.AddNonRefRequestField("ToDate", ToDate);
                RemotingRequest.AddNonRefRequestField("StartIndex", StartIndex);
                RemotingRequest.AddNonRefRequestField("MaxCount", MaxCount);

                //执行远程方法
                return RemotingRequest.Call();
            }

            //定义必须使用的变量
            LeopardReturn Return = null;
            LeopardReturn Return2 = new LeopardReturn();
            DataTable RecordTable = null;
            Hashtable SqlParameters = null;
            string Sql = string.Empty;
            string Filter = string.Empty;
            SolroTiaUserContext UserContext = null;

            //添加查询参数
            SqlParameters = new Hashtable();
            SqlParameters["DomainID"] = LeopardFactory.GetDomainID();
            SqlParameters["BranchID"] = BranchID;
            SqlParameters["AccountID"] = AccountID;
            SqlParameters["WarehouseID"] = WarehouseID;
            SqlParameters["ProductID"] = ProductID;
            SqlParameters["FromDate"] = FromDate;
            SqlParameters["ToDate"] = ToDate;

            //执行查询操作
            UserContext = SolroTiaFactory.GetSolroTiaUserContext();
            Filter = " a.DomainID=@DomainID ";
            // Same status and type restriction as QueryBillDetailSummary, so its count fits these
            // pages when the other filters match.
            Filter += string.Format(" and b.Status in ({0:D},{1:D}) and b.BillType={2:D} ",
                (int)BillStatus.Submit, (int)BillStatus.Pay, (int)BillType.Buy);
            if (AccountID > 0) Filter += " and b.AccountID=@AccountID";
            if (WarehouseID > 0) Filter += " and b.WarehouseID=@WarehouseID";
            if (ProductID > 0) Filter += " and a.ProductID=@ProductID";
            if (!MiscUtil.IsEmpty(FromDate)) Filter += " and b.BillDate>=@FromDate";
            if (!MiscUtil.IsEmpty(ToDate)) Filter += " and b.BillDate<=@ToDate";
            if (BranchID > 0) Filter += " and b.BranchID=@BranchID ";
            if (UserContext != null) Filter += SolroTiaFactory.GetBranchCache().GetFilterSql(UserContext.Branch.BranchID, "h");
            // The header's AccountID is returned a second time as ProviderID, with the account
            // name as ProviderName. Rows are sorted by bill date and then bill time, newest first.
            Sql = "select a.*,b.BillNo,b.BillDate,b.AccountID as ProviderID,c.AccountName as ProviderName,d.WarehouseName," +
                " e.ProductNo,e.ProductName,e.ProductUnit,f.ProductSpecText,f.ProductSkuPairValue,h.BranchName " +
                " from PCS_BillItem a " +
                " left join PCS_Bill b on a.DomainID=b.DomainID and a.BillID=b.BillID " +
                " left join CRM_Account c on a.DomainID=c.DomainID and b.AccountID=c.AccountID " +
                " left join BSC_Warehouse d on a.DomainID=d.DomainID and b.WarehouseID=d.WarehouseID " +
                " left join BSC_Product e on a.DomainID=e.DomainID and a.ProductID=e.ProductID " +
                " left join BSC_ProductSpec f on a.DomainID=f.DomainID and a.ProductSpecID=f.ProductSpecID " +
                " left join BSC_Branch h on b.DomainID=h.DomainID and b.BranchID=h.BranchID " +
                " where " + Filter + " order by b.BillDate desc,b.BillTime desc";
            // The out table is filled in with SKU text before it is returned, as in the item
            // queries.
            Return = DatabaseFactory.GetCurrent().GetDataTable(Sql, SqlParameters, StartIndex, MaxCount, out RecordTable);

            //如果查询失败，则返回
            if (Return.IsUnSuccess())
            {
                return Return2.ReturnError(Return, "查询商品销售明细列表失败");
            }

            //补充商品SKU对文本
            Return = PSIFFactory.GetProductSkuConfigCache().SupplyProductSkuPairTextToDataTable(RecordTable, false);

            //如果补充商品SKU对文本失败，则返回
            if (Return.IsUnSuccess())
            {
                return Return2.ReturnError(Return, "补充商品SKU对文本失败");
            }

            //将查询到的结果封装到返回对象中
            Return2.ReturnTable = RecordTable;
            return Return2.ReturnSuccess();
        }
        #endregion

        #region Summary
        /// <summary>
        /// 查询商品采购汇总记录数量
        /// </summary>
        /// <param name="BranchID">分支机构ID</param>
        /// <param name="ProviderID">供应商ID</param>
        /// <param name="WarehouseID">仓库ID</param>
        /// <param name="ProductID">商品ID</param>
        /// <param name="FromDate">开始日期</param>
        /// <param name="ToDate">结束日期</param>
        /// <returns>返回操作结果信息类对象</returns>
        public LeopardReturn QueryBillSummarySummary(
            int BranchID,int ProviderID, int WarehouseID,int ProductID,string FromDate, string ToDate)
        {
            //////////////////////////////////////////////////////////////////////////
            //如果是通过远程方式来运行
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                //创建一个远程访问请求
                LeopardRemotingRequest RemotingRequest = new LeopardRemotingRequest(this);

                //添加请求参数
                RemotingRequest.AddNonRefRequestField("BranchID", BranchID);
                // Same six filters as the detail summary, without paging values.
                RemotingRequest.AddNonRefRequestField("ProviderID", ProviderID);
                RemotingRequest.AddNonRefRequestField("WarehouseID", WarehouseID);
                RemotingRequest.AddNonRefRequestField("ProductID", ProductID);
                RemotingRequest.AddNonRefRequestField("FromDate", FromDate);
                RemotingRequest.AddNonRefRequestField("ToDate", ToDate);

                //执行远程方法
                return RemotingRequest.Call();
            }

            //定义必须使用的变量
            Hashtable SqlParameters = null;
            string Sql = string.Empty;
            string Filter = string.Empty;
            SolroTiaUserContext UserContext = null;

            //添加查询参数
            SqlParameters = new Hashtable();
            SqlParameters["DomainID"] = LeopardFactory.GetDomainID();
            SqlParameters["BranchID"] = BranchID;
            SqlParameters["ProviderID"] = ProviderID;
            SqlParameters["WarehouseID"] = WarehouseID;
            SqlParameters["ProductID"] = ProductID;
            SqlParameters["FromDate"] = FromDate;
            SqlParameters["ToDate"] = ToDate;

            //执行查询操作
            UserContext = SolroTiaFactory.GetSolroTiaUserContext();
            // Same header restriction as the detail reports: buy bills in Submit or Pay status
            // only.
            Filter = " a.DomainID=@DomainID ";
            Filter += string.Format(" and b.Status in ({0:D},{1:D}) and b.BillType={2:D} ",
                (int)BillStatus.Submit, (int)BillStatus.Pay, (int)BillType.Buy);
            if (WarehouseID > 0) Filter += " and b.WarehouseID=@WarehouseID";
            if (ProviderID > 0) Filter += " and b.ProviderID=@ProviderID";
            if (ProductID > 0) Filter += " and a.ProductID=@ProductID";
            if (!string.IsNullOrEmpty(FromDate)) Filter += " and b.BillDate>=@FromDate";
            if (!string.IsNullOrEmpty(ToDate)) Filter += " and b.BillDate<=@ToDate";
            if (BranchID > 0) Filter += " and b.BranchID=@BranchID ";
            if (UserContext != null) Filter += SolroTiaFactory.GetBranchCache().GetFilterSql(UserContext.Branch.BranchID, "h");
            // The inner query groups lines by product and spec, and the outer count(*) counts
            // those groups, which is the number of rows QueryBillSummaryList pages through. Lines
            // for (P1,S1), (P1,S1) and (P1,S2) give TotalCount 2. The outer sums add up the group
            // sums, so they equal the plain line totals.
            Sql = "select count(*) as TotalCount,{0:S}(sum(c.TotalQuantity),0) as TotalQuantity,{0:S}(sum(c.TotalAmount),0) as TotalAmount " +
                " from (select ProductID,ProductSpecID,sum(a.Quantity) as TotalQuantity,sum(a.Amount) as TotalAmount " +
                "       from PCS_BillItem a left join PCS_Bill b on a.DomainID=b.DomainID and a.BillID=b.BillID " +
                "       left join BSC_Branch h on b.DomainID=h.DomainID and b.BranchID=h.BranchID " +
                "       where " + Filter + 
                "       group by ProductID,ProductSpecID) c ";
            Sql = string.Format(Sql, SqlKeyword.IsNull);

            //返回查询到的结果
            return DatabaseFactory.GetCurrent().ExecuteMultiScalar(Sql, SqlParameters);
        }

        /// <summary>
        /// 查询商品采购汇总列表
        /// </summary>
        /// <param name="BranchID">分支机构ID</param>
        /// <param name="ProviderID">供应商ID</param>
        /// <param name="WarehouseID">仓库ID</param>
        /// <param name="ProductID">商品ID</param>
        /// <param name="FromDate">开始日期</param>
        /// <param name="ToDate">结束日期</param>
        /// <param name="StartIndex">分页开始行索引</param>
        /// <param name="MaxCount">分页最大记录数量</param>
        /// <returns>返回操作结果信息类对象</returns>
        public LeopardReturn QueryBillSummaryList(
            int BranchID, int ProviderID, int WarehouseID, int ProductID, string FromDate, string ToDate,
            int StartIndex, int MaxCount)
        {
            //////////////////////////////////////////////////////////////////////////
            //如果是通过远程方式来运行
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                //创建一个远程访问请求
                LeopardRemotingRequest RemotingRequest = new LeopardRemotingRequest(this);

                //添加请求参数
                RemotingRequest.AddNonRefRequestField("BranchID", BranchID);
                // Paging values are forwarded with the same filters as QueryBillSummarySummary.
                RemotingRequest.AddNonRefRequestField("ProviderID", ProviderID);
                RemotingRequest.AddNonRefRequestField("WarehouseID", WarehouseID);
                RemotingRequest.AddNonRefRequestField("ProductID", ProductID);
                RemotingRequest.AddNonRefRequestField("FromDate", FromDate);
                RemotingRequest.AddNonRefRequestField("ToDate", ToDate);
                RemotingRequest.AddNonRefRequestField("StartIndex", StartIndex);
                RemotingRequest.AddNonRefRequestField("MaxCount", MaxCount);

                //执行远程方法
                return RemotingRequest.Call();
            }

            //定义必须使用的变量
            LeopardReturn Return = null;
            LeopardReturn Return2 = new LeopardReturn();
            DataTable RecordTable = null;
            Hashtable SqlParameters = null;
            string Sql = string.Empty;
            string Filter = string.Empty;
            SolroTiaUserContext UserContext = null;

            //添加查询参数
            SqlParameters = new Hashtable();
            SqlParameters["DomainID"] = LeopardFactory.GetDomainID();
            SqlParameters["BranchID"] = BranchID;
            SqlParameters["ProviderID"] = ProviderID;
            SqlParameters["WarehouseID"] = WarehouseID;
            SqlParameters["ProductID"] = ProductID;
            SqlParameters["FromDate"] = FromDate;
            SqlParameters["ToDate"] = ToDate;

            //执行查询操作
            UserContext = SolroTiaFactory.GetSolroTiaUserContext();
            Filter = " a.DomainID=@DomainID ";
            Filter += string.Format(" and b.Status in ({0:D},{1:D}) and b.BillType={2:D} ",
                (int)BillStatus.Submit, (int)BillStatus.Pay, (int)BillType.Buy);
            if (WarehouseID > 0) Filter += " and b.WarehouseID=@WarehouseID";
            if (ProviderID > 0) Filter += " and b.ProviderID=@ProviderID";
            if (ProductID > 0) Filter += " and a.ProductID=@ProductID";
            if (!MiscUtil.IsEmpty(FromDate)) Filter += " and b.BillDate>=@FromDate";
            if (!MiscUtil.IsEmpty(ToDate)) Filter += " and b.BillDate<=@ToDate";
            if (BranchID > 0) Filter += " and b.BranchID=@BranchID ";
            if (UserContext != null) Filter += SolroTiaFactory.GetBranchCache().GetFilterSql(UserContext.Branch.BranchID, "h");
            // The grouping matches QueryBillSummarySummary. Product and spec names are joined onto
            // the grouped rows afterwards, with those joins tied to @DomainID, because the grouped
            // set c has no DomainID column. Rows sort by amount and then quantity, largest first.
            Sql = "select c.*,d.ProductNo,d.ProductName,d.ProductUnit,e.ProductSpecText,e.ProductSkuPairValue from " + 
                "   (select ProductID,ProductSpecID,SUM(Quantity) as TotalQuantity,SUM(Amount) as TotalAmount from PCS_BillItem a " +
                "     left join PCS_Bill b on a.DomainID=b.DomainID and a.BillID=b.BillID " +
                "     left join BSC_Branch h on b.DomainID=h.DomainID and b.BranchID=h.BranchID " +
                "     where " + Filter +
                "    group by ProductID,ProductSpecID) c " +
                " left join BSC_Product d on d.DomainID=@DomainID and c.ProductID=d.ProductID" +
                " left join BSC_ProductSpec e on e.DomainID=@DomainID and c.ProductSpecID=e.ProductSpecID" +
                " order by c.TotalAmount desc,c.TotalQuantity desc";
            // The spec's ProductSkuPairValue is carried onto each grouped row, so the SKU step
            // below can add text per product and spec.
            Return = DatabaseFactory.GetCurrent().GetDataTable(Sql, SqlParameters, StartIndex, MaxCount, out RecordTable);

            //如果查询失败，则返回
            if (Return.IsUnSuccess())
            {
                return Return2.ReturnError(Return, "查询商品销售明细列表失败");
            }

            //补充商品SKU对文本
            Return = PSIFFactory.GetProductSkuConfigCache().SupplyProductSkuPairTextToDataTable(RecordTable, false);

            //如果补充商品SKU对文本失败，则返回
            if (Return.IsUnSuccess())
            {
                return Return2.ReturnError(Return, "补充商品SKU对文本失败");
            }

            //将查询到的结果封装到返回对象中
            Return2.ReturnTable = RecordTable;
            return Return2.ReturnSuccess();
        }
        #endregion

        #region Product Detail
        /// <summary>
        /// 查询商品销售记录数量
        /// </summary>
        /// <param name="BranchID">分支机构ID</param>
        /// <param name="AccountID">账户ID</param>
        /// <param name="WarehouseID">仓库ID</param>
        /// <param name="ProductID">商品ID</param>
        /// <param name="FromDate">开始日期</param>
        /// <param name="ToDate">结束日期</param>
        /// <returns>返回操作结果信息类对象</returns>
        public LeopardReturn QueryProductDetailSummary(
            int BranchID, int AccountID, int WarehouseID, int ProductID, string FromDate, string ToDate)
        {
            //////////////////////////////////////////////////////////////////////////
            //如果是通过远程方式来运行
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                //创建一个远程访问请求
                LeopardRemotingRequest RemotingRequest = new LeopardRemotingRequest(this);

                //添加请求参数
                RemotingRequest.AddNonRefRequestField("BranchID", BranchID);
                // AccountID stands for the provider account in this pair of methods.
                RemotingRequest.AddNonRefRequestField("AccountID", AccountID);
                RemotingRequest.AddNonRefRequestField("WarehouseID", WarehouseID);
                RemotingRequest.AddNonRefRequestField("ProductID", ProductID);
                RemotingRequest.AddNonRefRequestField("FromDate", FromDate);
                RemotingRequest.AddNonRefRequestField("ToDate", ToDate);

                //执行远程方法
                return RemotingRequest.Call();
            }

            //定义必须使用的变量
            Hashtable SqlParameters = null;
            string Sql = string.Empty;
            string Filter = string.Empty;
            SolroTiaUserContext UserContext = null;

            //添加查询参数
            SqlParameters = new Hashtable();
            SqlParameters["DomainID"] = LeopardFactory.GetDomainID();
            SqlParameters["BranchID"] = BranchID;
            SqlParameters["AccountID"] = AccountID;
            SqlParameters["WarehouseID"] = WarehouseID;
            SqlParameters["ProductID"] = ProductID;
            SqlParameters["FromDate"] = FromDate;
            SqlParameters["ToDate"] = ToDate;

            //执行查询操作
            UserContext = SolroTiaFactory.GetSolroTiaUserContext();
            // The filter starts right after " where", which has no trailing space. The leading
            // space of " a.DomainID" is what separates the two words, so it must stay.
            Filter = " a.DomainID=@DomainID";
            Filter += string.Format(" and b.Status in ({0:D},{1:D}) and b.BillType={2:D} ",
                (int)BillStatus.Submit, (int)BillStatus.Pay, (int)BillType.Buy);
            if (WarehouseID > 0) Filter += " and b.WarehouseID=@WarehouseID";
            if (AccountID > 0) Filter += " and b.AccountID=@AccountID";
            if (ProductID > 0) Filter += " and a.ProductID=@ProductID";
            if (!string.IsNullOrEmpty(FromDate)) Filter += " and b.BillDate>=@FromDate";
            if (!string.IsNullOrEmpty(ToDate)) Filter += " and b.BillDate<=@ToDate";
            if (BranchID > 0) Filter += " and b.BranchID=@BranchID ";
            if (UserContext != null) Filter += SolroTiaFactory.GetBranchCache().GetFilterSql(UserContext.Branch.BranchID, "h");
            // This counts lines, like QueryBillDetailSummary, with AccountID matched against the
            // header's account.
            Sql = "select count(*) as TotalCount, {0:S}(sum(a.Quantity),0) as TotalQuantity, {0:S}(sum(a.Amount),0) as TotalAmount from PCS_BillItem a " +
                " left join PCS_Bill b on a.DomainID=b.DomainID and a.BillID=b.BillID " +
                " left join BSC_Branch h on b.DomainID=h.DomainID and b.BranchID=h.BranchID " +
                " where" + Filter;
            Sql = string.Format(Sql,SqlKeyword.IsNull);

            //返回查询到的结果
            return DatabaseFactory.GetCurrent().ExecuteMultiScalar(Sql, SqlParameters);
        }

        /// <summary>
        /// 查询商品销售明细报表
        /// </summary>
        /// <param name="BranchID">分支机构ID</param>
        /// <param name="AccountID">账户ID</param>
        /// <param name="WarehouseID">仓库ID</param>
        /// <param name="ProductID">商品ID</param>
        /// <param name="FromDate">开始日期</param>
        /// <param name="ToDate">结束日期</param>
        /// <param name="StartIndex">分页开始行索引</param>
        /// <param name="MaxCount">分页最大记录数量</param>
        /// <returns>返回操作结果信息类对象</returns>
        public LeopardReturn QueryProductDetailReport(
            int BranchID, int AccountID, int WarehouseID, int ProductID, string FromDate, string ToDate,
            int StartIndex, int MaxCount)
        {
            //////////////////////////////////////////////////////////////////////////
            //如果是通过远程方式来运行
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                //创建一个远程访问请求
                LeopardRemotingRequest RemotingRequest = new LeopardRemotingRequest(this);

                //添加请求参数
                RemotingRequest.AddNonRefRequestField("BranchID", BranchID);
                // Same filters as QueryProductDetailSummary, plus the paging window.
                RemotingRequest.AddNonRefRequestField("AccountID", AccountID);
                RemotingRequest.AddNonRefRequestField("WarehouseID", WarehouseID);
                RemotingRequest.AddNonRefRequestField("ProductID", ProductID);
                RemotingRequest.AddNonRefRequestField("FromDate", FromDate);
                RemotingRequest.AddNonRefRequestField("ToDate", ToDate);
                RemotingRequest.AddNonRefRequestField("StartIndex", StartIndex);
                RemotingRequest.AddNonRefRequestField("MaxCount", MaxCount);

                //执行远程方法
                return RemotingRequest.Call();
            }

            //定义必须使用的变量
            LeopardReturn Return = null;
            LeopardReturn Return2 = new LeopardReturn();
            DataTable RecordTable = null;
            Hashtable SqlParameters = null;
            string Sql = string.Empty;
            string Filter = string.Empty;
            SolroTiaUserContext UserContext = null;

            //添加查询参数
            SqlParameters = new Hashtable();
            SqlParameters["DomainID"] = LeopardFactory.GetDomainID();
            SqlParameters["BranchID"] = BranchID;
            SqlParameters["AccountID"] = AccountID;
            SqlParameters["WarehouseID"] = WarehouseID;
            SqlParameters["ProductID"] = ProductID;
            SqlParameters["FromDate"] = FromDate;
            SqlParameters["ToDate"] = ToDate;

            //执行查询操作
            UserContext = SolroTiaFactory.GetSolroTiaUserContext();
            Filter = " a.DomainID=@DomainID ";
            Filter += string.Format(" and b.Status in ({0:D},{1:D}) and b.BillType={2:D} ",
                (int)BillStatus.Submit, (int)BillStatus.Pay, (int)BillType.Buy);
            if (WarehouseID > 0) Filter += " and b.WarehouseID=@WarehouseID";
            if (AccountID > 0) Filter += " and b.AccountID=@AccountID";
            if (ProductID > 0) Filter += " and a.ProductID=@ProductID";
            if (!MiscUtil.IsEmpty(FromDate)) Filter += " and b.BillDate>=@FromDate";
            if (!MiscUtil.IsEmpty(ToDate)) Filter += " and b.BillDate<=@ToDate";
            if (BranchID > 0) Filter += " and b.BranchID=@BranchID ";
            if (UserContext != null) Filter += SolroTiaFactory.GetBranchCache().GetFilterSql(UserContext.Branch.BranchID, "h");
            // Adds the operator name through LPD_Operator, joined on the header's OperatorID.
            // Otherwise it returns the same columns and order as QueryBillDetailList.
            Sql = "select a.*,b.BillNo,b.BillDate,b.AccountID as ProviderID,c.OperatorName,d.AccountName as ProviderName,e.WarehouseName," +
               " f.ProductNo,f.ProductName,f.ProductUnit,g.ProductSpecText,g.ProductSkuPairValue from PCS_BillItem a " +
               " left join PCS_Bill b on a.DomainID=b.DomainID and a.BillID=b.BillID " +
               " left join LPD_Operator c on a.DomainID=c.DomainID and b.OperatorID=c.OperatorID " +
               " left join CRM_Account d on a.DomainID=d.DomainID and b.AccountID=d.AccountID " +
               " left join BSC_Warehouse e on a.DomainID=e.DomainID and b.WarehouseID=e.WarehouseID " +
               " left join BSC_Product f on a.DomainID=f.DomainID and a.ProductID=f.ProductID " +
               " left join BSC_ProductSpec g on a.DomainID=g.DomainID and a.ProductSpecID=g.ProductSpecID " +
               " left join BSC_Branch h on b.DomainID=h.DomainID and b.BranchID=h.BranchID " +
               " where " + Filter + " order by b.BillDate desc,b.BillTime desc";
            // As in the other detail lists, the out table is filled in with SKU text before it is
            // returned.
            Return = DatabaseFactory.GetCurrent().GetDataTable(Sql, SqlParameters, StartIndex, MaxCount, out RecordTable);

            //如果查询失败，则返回
            if (Return.IsUnSuccess())
            {
                return Return2.ReturnError(Return, "查询商品销售明细列表失败");
            }

            //补充商品SKU对文本
            Return = PSIFFactory.GetProductSkuConfigCache().SupplyProductSkuPairTextToDataTable(RecordTable, false);

            //如果补充商品SKU对文本失败，则返回
            if (Return.IsUnSuccess())
            {
                return Return2.ReturnError(Return, "补充商品SKU对文本失败");
            }

            //将查询到的结果封装到返回对象中
            Return2.ReturnTable = RecordTable;
            return Return2.ReturnSuccess();
        }
        #endregion

        #region Product Summary
        /// <summary>
        /// 查询商品销售统计记录数量
        /// </summary>
        /// <param name="BranchID">分支机构ID</param>
        /// <param name="AccountID">账户ID</param>
        /// <param name="WarehouseID">仓库ID</param>
        /// <param name="ProductID">商品ID</param>
        /// <param name="FromDate">开始日期</param>
        /// <param name="ToDate">结束日期</param>
        /// <returns>返回操作结果信息类对象</returns>
        public LeopardReturn QueryProductSummarySummary(
            int BranchID, int AccountID, int WarehouseID, int ProductID, string FromDate, string ToDate)
        {
            //////////////////////////////////////////////////////////////////////////
            //如果是通过远程方式来运行
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                //创建一个远程访问请求
                LeopardRemotingRequest RemotingRequest = new LeopardRemotingRequest(this);

                //添加请求参数
                RemotingRequest.AddNonRefRequestField("BranchID", BranchID);
                // These six filters are the same ones QueryProductSummaryReport uses for its rows.
                RemotingRequest.AddNonRefRequestField("AccountID", AccountID);
                RemotingRequest.AddNonRefRequestField("WarehouseID", WarehouseID);
                RemotingRequest.AddNonRefRequestField("ProductID", ProductID);
                RemotingRequest.AddNonRefRequestField("FromDate", FromDate);
                RemotingRequest.AddNonRefRequestField("ToDate", ToDate);

                //执行远程方法
                return RemotingRequest.Call();
            }

            //定义必须使用的变量
            string Sql = string.Empty;
            string Filter = string.Empty;
            SolroTiaUserContext UserContext = null;
            Hashtable SqlParameters = null;

            //添加查询参数
            SqlParameters = new Hashtable();
            SqlParameters["DomainID"] = LeopardFactory.GetDomainID();
            SqlParameters["BranchID"] = BranchID;
            SqlParameters["AccountID"] = AccountID;
            SqlParameters["WarehouseID"] = WarehouseID;
            SqlParameters["ProductID"] = ProductID;
            SqlParameters["FromDate"] = FromDate;
            SqlParameters["ToDate"] = ToDate;

            //执行查询操作
            UserContext = SolroTiaFactory.GetSolroTiaUserContext();
            // Same restriction to Submit or Pay buy bills as the other line reports.
            Filter = " a.DomainID=@DomainID ";
            Filter += string.Format(" and b.Status in ({0:D},{1:D}) and b.BillType={2:D} ",
                (int)BillStatus.Submit, (int)BillStatus.Pay, (int)BillType.Buy);
            if (WarehouseID > 0) Filter += " and b.WarehouseID=@WarehouseID";
            if (AccountID > 0) Filter += " and b.AccountID=@AccountID";
            if (ProductID > 0) Filter += " and a.ProductID=@ProductID";
            if (!string.IsNullOrEmpty(FromDate)) Filter += " and b.BillDate>=@FromDate";
            if (!string.IsNullOrEmpty(ToDate)) Filter += " and b.BillDate<=@ToDate";
            if (BranchID > 0) Filter += " and b.BranchID=@BranchID ";
            if (UserContext != null) Filter += SolroTiaFactory.GetBranchCache().GetFilterSql(UserContext.Branch.BranchID, "h");
            // Groups by product alone, not by spec, so a product bought in two specs forms one
            // group here, where QueryBillSummarySummary would count two. TotalCount is the number
            // of distinct products among the matching lines.
            Sql = "select count(*) as TotalCount, {0:S}(sum(c.TotalQuantity),0) as TotalQuantity, {0:S}(sum(c.TotalAmount),0) as TotalAmount from " + 
                "  (select a.ProductID, sum(a.Quantity) as TotalQuantity, sum(a.Amount) as TotalAmount from PCS_BillItem a " +
                "   left join PCS_Bill b on a.DomainID=b.DomainID and a.BillID=b.BillID " +
                "   left join BSC_Branch h on b.DomainID=h.DomainID and b.BranchID=h.BranchID " +
                "   where " + Filter + " group by a.ProductID) c";
            Sql = string.Format(Sql, SqlKeyword.IsNull);

            //返回查询到的结果
            return DatabaseFactory.GetCurrent().ExecuteMultiScalar(Sql, SqlParameters);
        }

        /// <summary>
        /// 查询商品销售统计报表
        /// </summary>
        /// <param name="BranchID">分支机构ID</param>
        /// <param name="AccountID">账户ID</param>
        /// <param name="WarehouseID">仓库ID</param>
        /// <param name="ProductID">商品ID</param>
        /// <param name="FromDate">开始日期</param>
        /// <param name="ToDate">结束日期</param>
        /// <param name="StartIndex">分页开始行索引</param>
        /// <param name="MaxCount">分页最大记录数量</param>
        /// <returns>返回操作结果信息类对象</returns>
        public LeopardReturn QueryProductSummaryReport(
            int BranchID, int AccountID, int WarehouseID, int ProductID, string FromDate, string ToDate,
            int StartIndex, int MaxCount)
        {
            //////////////////////////////////////////////////////////////////////////
            //如果是通过远程方式来运行
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                //创建一个远程访问请求
                LeopardRemotingRequest RemotingRequest = new LeopardRemotingRequest(this);

                //添加请求参数
                RemotingRequest.AddNonRefRequestField("BranchID", BranchID);
                // Paging values go with the same filters as QueryProductSummarySummary.
                RemotingRequest.AddNonRefRequestField("AccountID", AccountID);
                RemotingRequest.AddNonRefRequestField("WarehouseID", WarehouseID);
                RemotingRequest.AddNonRefRequestField("ProductID", ProductID);
                RemotingRequest.AddNonRefRequestField("FromDate", FromDate);
                RemotingRequest.AddNonRefRequestField("ToDate", ToDate);
                RemotingRequest.AddNonRefRequestField("StartIndex", StartIndex);
                RemotingRequest.AddNonRefRequestField("MaxCount", MaxCount);

                //执行远程方法
                return RemotingRequest.Call();
            }

            //定义必须使用的变量
            Hashtable SqlParameters = null;
            string Sql = string.Empty;
            string Filter = string.Empty;
            SolroTiaUserContext UserContext = null;

            //添加查询参数
            SqlParameters = new Hashtable();
            SqlParameters["DomainID"] = LeopardFactory.GetDomainID();
            SqlParameters["BranchID"] = BranchID;
            SqlParameters["AccountID"] = AccountID;
            SqlParameters["WarehouseID"] = WarehouseID;
            SqlParameters["ProductID"] = ProductID;
            SqlParameters["FromDate"] = FromDate;
            SqlParameters["ToDate"] = ToDate;

            //执行查询操作
            UserContext = SolroTiaFactory.GetSolroTiaUserContext();
            Filter = " a.DomainID=@DomainID ";
            Filter += string.Format(" and b.Status in ({0:D},{1:D}) and b.BillType={2:D} ",
                (int)BillStatus.Submit, (int)BillStatus.Pay, (int)BillType.Buy);
            if (WarehouseID > 0) Filter += " and b.WarehouseID=@WarehouseID";
            if (AccountID > 0) Filter += " and b.AccountID=@AccountID";
            if (ProductID > 0) Filter += " and a.ProductID=@ProductID";
            if (!string.IsNullOrEmpty(FromDate)) Filter += " and b.BillDate>=@FromDate";
            if (!string.IsNullOrEmpty(ToDate)) Filter += " and b.BillDate<=@ToDate";
            if (BranchID > 0) Filter += " and b.BranchID=@BranchID ";
            if (UserContext != null) Filter += SolroTiaFactory.GetBranchCache().GetFilterSql(UserContext.Branch.BranchID, "h");
            // Grouped by product only; the product number, name and unit are joined on afterwards,
            // and rows sort by quantity, largest first. No SKU step runs, since these rows carry
            // no spec column.
            Sql = "select d.*,e.ProductNo,e.ProductName,e.ProductUnit from " + 
                "   (select a.ProductID,sum(a.Quantity) as TotalQuantity,sum(a.Amount) as TotalAmount from PCS_BillItem a " +
                "    left join PCS_Bill b on a.DomainID=b.DomainID and a.BillID=b.BillID " +
                "    left join BSC_Branch h on b.DomainID=h.DomainID and b.BranchID=h.BranchID " +
                "    where " + Filter + 
                "   group by a.ProductID) d " +
                "  left join BSC_Product e on e.DomainID=@DomainID and d.ProductID=e.ProductID "+
                "  order by d.TotalQuantity desc";

            //返回查询到的结果
            return DatabaseFactory.GetCurrent().GetDataTable(Sql, SqlParameters, StartIndex, MaxCount);
        }
        #endregion

        #region Product Category Summary
        /// <summary>
        /// 查询商品类别采购统计记录数量
        /// </summary>
        /// <param name="BranchID">分支机构ID</param>
        /// <param name="AccountID">账户ID</param>
        /// <param name="WarehouseID">仓库ID</param>
        /// <param name="ProductID">商品ID</param>
        /// <param name="FromDate">开始日期</param>
        /// <param name="ToDate">结束日期</param>
        /// <returns>返回操作结果信息类对象</returns>
        public LeopardReturn QueryProductCategorySummarySummary(
            int BranchID, int AccountID, int WarehouseID, int ProductID, string FromDate, string ToDate)
        {
            //////////////////////////////////////////////////////////////////////////
            //如果是通过远程方式来运行
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                //创建一个远程访问请求
                LeopardRemotingRequest RemotingRequest = new LeopardRemotingRequest(this);

                //添加请求参数
                RemotingRequest.AddNonRefRequestField("BranchID", BranchID);
                // The category summary takes the same six filters as the product summary.
                RemotingRequest.AddNonRefRequestField("AccountID", AccountID);
                RemotingRequest.AddNonRefRequestField("WarehouseID", WarehouseID);
                RemotingRequest.AddNonRefRequestField("ProductID", ProductID);
                RemotingRequest.AddNonRefRequestField("FromDate", FromDate);
                RemotingRequest.AddNonRefRequestField("ToDate", ToDate);

                //执行远程方法
                return RemotingRequest.Call();
            }

            //定义必须使用的变量
            Hashtable SqlParameters = null;
            string Sql=string.Empty;
            string Filter = string.Empty;
            SolroTiaUserContext UserContext = null;

            //添加查询参数
            SqlParameters = new Hashtable();
            SqlParameters["DomainID"] = LeopardFactory.GetDomainID();
            SqlParameters["BranchID"] = BranchID;
            SqlParameters["AccountID"] = AccountID;
            SqlParameters["WarehouseID"] = WarehouseID;
            SqlParameters["ProductID"] = ProductID;
            SqlParameters["FromDate"] = FromDate;
            SqlParameters["ToDate"] = ToDate;

            //执行查询操作
            UserContext = SolroTiaFactory.GetSolroTiaUserContext();
            // Same header restriction as the other line reports.
            Filter = " a.DomainID=@DomainID ";
            Filter += string.Format(" and b.Status in ({0:D},{1:D}) and b.BillType={2:D} ",
                (int)BillStatus.Submit, (int)BillStatus.Pay, (int)BillType.Buy);
            if (WarehouseID > 0) Filter += " and b.WarehouseID=@WarehouseID";
            if (AccountID > 0) Filter += " and b.AccountID=@AccountID";
            if (ProductID > 0) Filter += " and a.ProductID=@ProductID";
            if (!string.IsNullOrEmpty(FromDate)) Filter += " and b.BillDate>=@FromDate";
            if (!string.IsNullOrEmpty(ToDate)) Filter += " and b.BillDate<=@ToDate";
            if (BranchID > 0) Filter += " and b.BranchID=@BranchID ";
            if (UserContext != null) Filter += SolroTiaFactory.GetBranchCache().GetFilterSql(UserContext.Branch.BranchID, "h");
            // Lines are grouped by the product's category, reached through BSC_Product. Lines
            // whose product row is missing fall into a single group with a null category and are
            // counted once.
            Sql = "select count(*) as TotalCount, {0:S}(sum(c.TotalQuantity),0) as TotalQuantity, {0:S}(sum(c.TotalAmount),0) as TotalAmount from " +
                   " (select d.ProductCategoryID, sum(a.Quantity) as TotalQuantity, sum(a.Amount) as TotalAmount from PCS_BillItem a" +
                   "  left join PCS_Bill b on a.DomainID=b.DomainID and a.BillID=b.BillID " +
                   "  left join BSC_Product d on b.DomainID=d.DomainID and a.ProductID=d.ProductID " +
                   "  left join BSC_Branch h on b.DomainID=h.DomainID and b.BranchID=h.BranchID " +
                   "  where " + Filter + " group by d.ProductCategoryID) c";
            Sql = string.Format(Sql, SqlKeyword.IsNull);

            //返回查询到的结果
            return DatabaseFactory.GetCurrent().ExecuteMultiScalar(Sql, SqlParameters);
        }

        /// <summary>
        /// 查询商品类别采购统计报表
        /// </summary>
        /// <param name="BranchID">分支机构ID</param>
        /// <param name="ProviderID">供应商ID</param>
        /// <param name="WarehouseID">仓库ID</param>
        /// <param name="ProductID">商品ID</param>
        /// <param name="FromDate">开始日期</param>
        /// <param name="ToDate">结束日期</param>
        /// <param name="StartIndex">分页开始行索引</param>
        /// <param name="MaxCount">分页最大记录数量</param>
        /// <returns>返回操作结果信息类对象</returns>
        public LeopardReturn QueryProductCategorySummaryReport(
            int BranchID, int ProviderID, int WarehouseID, int ProductID, string FromDate, string ToDate,
            int StartIndex, int MaxCount)
        {
            //////////////////////////////////////////////////////////////////////////
            //如果是通过远程方式来运行
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                //创建一个远程访问请求
                LeopardRemotingRequest RemotingRequest = new LeopardRemotingRequest(this);

                //添加请求参数
                RemotingRequest.AddNonRefRequestField("BranchID", BranchID);
                // ProviderID here is matched against the header's AccountID, like AccountID in
                // QueryProductCategorySummarySummary.
                RemotingRequest.AddNonRefRequestField("ProviderID", ProviderID);
                RemotingRequest.AddNonRefRequestField("WarehouseID", WarehouseID);
                RemotingRequest.AddNonRefRequestField("ProductID", ProductID);
                RemotingRequest.AddNonRefRequestField("FromDate", FromDate);
                RemotingRequest.AddNonRefRequestField("ToDate", ToDate);
                RemotingRequest.AddNonRefRequestField("StartIndex", StartIndex);
                RemotingRequest.AddNonRefRequestField("MaxCount", MaxCount);

                //执行远程方法
                return RemotingRequest.Call();
            }

            //定义必须使用的变量
            Hashtable SqlParameters = null;
            string Sql = string.Empty;
            string Filter = string.Empty;
            SolroTiaUserContext UserContext = null;

            //添加查询参数
            SqlParameters = new Hashtable();
            SqlParameters["DomainID"] = LeopardFactory.GetDomainID();
            SqlParameters["BranchID"] = BranchID;
            SqlParameters["ProviderID"] = ProviderID;
            SqlParameters["WarehouseID"] = WarehouseID;
            SqlParameters["ProductID"] = ProductID;
            SqlParameters["FromDate"] = FromDate;
            SqlParameters["ToDate"] = ToDate;

            //添加数据太过滤条件
            Filter = string.Empty;
            UserContext = SolroTiaFactory.GetSolroTiaUserContext();
            Filter = " a.DomainID=@DomainID ";
            Filter += string.Format(" and b.Status in ({0:D},{1:D}) and b.BillType={2:D} ",
                (int)BillStatus.Submit, (int)BillStatus.Pay, (int)BillType.Buy);
            if (WarehouseID > 0) Filter += " and b.WarehouseID=@WarehouseID";
            // The provider is the header's AccountID.
            if (ProviderID > 0) Filter += " and b.AccountID=@ProviderID";
            if (ProductID > 0) Filter += " and a.ProductID=@ProductID";
            if (!string.IsNullOrEmpty(FromDate)) Filter += " and b.BillDate>=@FromDate";
            if (!string.IsNullOrEmpty(ToDate)) Filter += " and b.BillDate<=@ToDate";
            if (BranchID > 0) Filter += " and b.BranchID=@BranchID ";
            if (UserContext != null) Filter += SolroTiaFactory.GetBranchCache().GetFilterSql(UserContext.Branch.BranchID, "h");
            // 先计算每个类别的总数量和总金额，再关联商品类别表获取名称
            Sql = "select d.*,e.ProductCategoryName from " +
                "  (select d.ProductCategoryID,sum(a.Quantity) as TotalQuantity,sum(a.Amount) as TotalAmount from PCS_BillItem a " +
                "   left join PCS_Bill b on a.DomainID=b.DomainID and a.BillID=b.BillID " +
                "   left join BSC_Product d on a.DomainID=d.DomainID and a.ProductID=d.ProductID " +
                "   left join BSC_Branch h on b.DomainID=h.DomainID and b.BranchID=h.BranchID " +
                "   where " + Filter + "  group by d.ProductCategoryID) d" +
                " left join BSC_ProductCategory e on e.DomainID=@DomainID and e.ProductCategoryID=d.ProductCategoryID" +
                " order by d.TotalQuantity desc";
            // Inside the subquery d names BSC_Product, and outside it names the grouped result.
            // The scopes are separate, so the outer d.ProductCategoryID refers to the grouped
            // column. Rows sort by total quantity, largest first.
            Sql = string.Format(Sql, Filter, LeopardFactory.GetDomainID());

            //返回查询到的结果
            return DatabaseFactory.GetCurrent().GetDataTable(Sql, SqlParameters, StartIndex, MaxCount);
        }
        #endregion

        #region Portal
        /// <summary>
        /// 查询采购统计数据
        /// </summary>
        /// <param name="BranchID">分支机构ID</param>
        /// <returns>返回操作结果信息类对象</returns>
        public LeopardReturn QueryPurchaseSummary(int BranchID)
        {
            //////////////////////////////////////////////////////////////////////////
            //如果是通过远程方式来运行
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                //创建一个远程访问请求
                LeopardRemotingRequest RemotingRequest = new LeopardRemotingRequest(this);

                //添加请求参数
                RemotingRequest.AddNonRefRequestField("BranchID", BranchID);

                //执行远程方法
                return RemotingRequest.Call();
            }

            //定义必须使用的变量
            Hashtable SqlParameters = null;
            string Sql = string.Empty;
            string Filter = string.Empty;
            LeopardReturn Return = null;
            LeopardReturn Return2 = new LeopardReturn();
            SolroTiaUserContext UserContext = null;

            //添加查询参数
            SqlParameters = new Hashtable();
            SqlParameters["DomainID"] = LeopardFactory.GetDomainID();
            SqlParameters["BranchID"] = BranchID;

            //执行查询操作
            Filter = " a.DomainID=@DomainID and a.Status=@Status ";
            if (BranchID > 0) Filter += " and a.BranchID=@BranchID ";
            UserContext = SolroTiaFactory.GetSolroTiaUserContext();
            // The user's branch fragment is added once and applies to all three counts.
            if (UserContext != null) Filter += SolroTiaFactory.GetBranchCache().GetFilterSql(UserContext.Branch.BranchID, "h");

            // 查询待审核的采购单
            SqlParameters["Status"] = (int)BillStatus.WaitAudit;
            // First count: bills awaiting audit. This filter has no BillType condition, so intake
            // and refund bills are both counted.
            Sql = "select count(*) from PCS_Bill a " +
                  " left join BSC_Branch h on a.DomainID=h.DomainID and a.BranchID=h.BranchID " +
                  " where " + Filter;
            Return = DatabaseFactory.GetCurrent().ExecuteScalar(Sql, SqlParameters);
            if (Return.IsUnSuccess())
            {
                return Return2.ReturnError(Return, "统计待审核采购单数量失败");
            }
            // Each count is stored on Return2 under its own key: WaitAuditPurchaseCount,
            // WaitClearPurchaseCount and ExpireClearPurchaseCount.
            Return2.SetValue("WaitAuditPurchaseCount", Return.ReturnValue);

            // 查询待付款的采购数量
            SqlParameters["Status"] = (int)BillStatus.WaitPay;
            // Second count: bills in WaitPay status, using the same filter with the new Status
            // value.
            Sql = "select count(*) from PCS_Bill a " +
                  " left join BSC_Branch h on a.DomainID=h.DomainID and a.BranchID=h.BranchID " +
                  " where " + Filter;
            Return = DatabaseFactory.GetCurrent().ExecuteScalar(Sql, SqlParameters);
            if (Return.IsUnSuccess())
            {
                return Return2.ReturnError(Return, "统计待付款采购数量失败");
            }
            Return2.SetValue("WaitClearPurchaseCount", Return.ReturnValue);

            // 查询过期付款的采购数量
            SqlParameters["Status"] = (int)BillStatus.WaitPay;
            SqlParameters["ClearExpireDate"] = DateTimeUtil.GetDateString();
            // Third count: WaitPay bills whose ClearExpireDate is before today's date string, so
            // its rows are a subset of the second count's. With 10 bills waiting for payment, 4 of
            // them due before today, the two values are 10 and 4.
            Sql = "select count(*) from PCS_Bill a " +
                  " left join BSC_Branch h on a.DomainID=h.DomainID and a.BranchID=h.BranchID " +
                  " where " + Filter +
                  " and a.ClearExpireDate<@ClearExpireDate ";
            Return = DatabaseFactory.GetCurrent().ExecuteScalar(Sql, SqlParameters);
            if (Return.IsUnSuccess())
            {
                return Return2.ReturnError(Return, "统计待付款采购数量失败");
            }
            // The method reports success only after all three counts have succeeded; any failing
            // count ends it with that error.
            Return2.SetValue("ExpireClearPurchaseCount", Return.ReturnValue);

            //返回执行成功
            return Return2.ReturnSuccess();
        }
        #endregion
    }
}
