/*
 * Handles product-split vouchers on InventoryImpl: a count query, a paged list, an item-line list
 * and submission. Each method sends its arguments through a LeopardRemotingRequest when
 * LeopardConfigs.IsRemotingConnectMode is set, and otherwise queries the database directly.
 * QueryProductSplitSummary and QueryProductSplitList build the same filter from the same
 * arguments, so the count matches the rows the list pages through. SubmitProductSplit sends the
 * voucher to SaveProductSplit or FinishProductSplit, depending on the EnableBillAuditMode
 * parameter.
 */
namespace SolroTia.PSIF.Core
{
    #region 引用命名空间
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


    #region 商品拆分
    public partial class InventoryImpl
    {
        #region 查询单据合计
        /// <summary>
        /// Counts the split vouchers that QueryProductSplitList would return for the same
        /// arguments, as a TotalCount column. Only BSC_Branch is joined, because the branch
        /// fragment needs alias "h"; the other joins only add name columns and are not needed for a
        /// count.
        /// </summary>
        public LeopardReturn QueryProductSplitSummary(int ProductSplitID, string ProductSplitNo, int BranchID, int WarehouseID, int ProductID,
            string FromDate, string ToDate, int Status)
        {
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                LeopardRemotingRequest MyRequest = new LeopardRemotingRequest(this);
                MyRequest.AddNonRefRequestField("ProductSplitID", ProductSplitID);
                MyRequest.AddNonRefRequestField("ProductSplitNo", ProductSplitNo);
                MyRequest.AddNonRefRequestField("BranchID", BranchID);
                MyRequest.AddNonRefRequestField("WarehouseID", WarehouseID);
                MyRequest.AddNonRefRequestField("ProductID", ProductID);
                MyRequest.AddNonRefRequestField("FromDate", FromDate);
                MyRequest.AddNonRefRequestField("ToDate", ToDate);
                MyRequest.AddNonRefRequestField("Status", Status);
                return MyRequest.Call();
            }
            else
            {
                Hashtable ParameterList = new Hashtable();
                ParameterList["DomainID"] = LeopardFactory.GetDomainID();
                ParameterList["ProductSplitID"] = ProductSplitID;
                ParameterList["ProductSplitNo"] = ProductSplitNo;
                ParameterList["BranchID"] = BranchID;
                ParameterList["WarehouseID"] = WarehouseID;
                ParameterList["ProductID"] = ProductID;
                ParameterList["FromDate"] = FromDate;
                ParameterList["ToDate"] = ToDate;
                ParameterList["Status"] = Status;

                SolroTiaUserContext userContext = SolroTiaFactory.GetSolroTiaUserContext();

                // Conditions are added only for meaningful arguments: ID, Status and BranchID
                // above 0, warehouse and product non-zero, number and dates non-empty. Any change
                // here must also be made in QueryProductSplitList, or the count and the list will
                // disagree.
                string filter = " a.DomainID=@DomainID";
                if (ProductSplitID > 0) filter += " and a.ProductSplitID=@ProductSplitID";
                if (!string.IsNullOrEmpty(ProductSplitNo)) filter += " and a.ProductSplitNo=@ProductSplitNo";
                if (WarehouseID != 0) filter += " and a.WarehouseID=@WarehouseID";
                if (ProductID != 0) filter += " and a.ProductID=@ProductID";
                if (!string.IsNullOrEmpty(FromDate)) filter += " and a.ProductSplitDate>=@FromDate";
                if (!string.IsNullOrEmpty(ToDate)) filter += " and a.ProductSplitDate<=@ToDate";
                if (Status > 0) filter += " and a.Status=@Status";
                if (BranchID > 0) filter += " and a.BranchID=@BranchID ";
                // Without a user context, no branch restriction is added.
                if (userContext != null) filter += SolroTiaFactory.GetBranchCache().GetFilterSql(userContext.Branch.BranchID, "h");

                string comtext = "select count(*) as TotalCount from IVT_ProductSplit a " 
                        + " left join BSC_Branch h on a.DomainID=h.DomainID and a.BranchID=h.BranchID "
                        + " where " + filter;

                // ExecuteMultiScalar returns the single row's columns, here only TotalCount.
                return DatabaseFactory.GetCurrent().ExecuteMultiScalar(comtext, ParameterList);
            }
        }
        #endregion


        #region 查询单据列表
        /// <summary>
        /// Returns a page of split vouchers with warehouse, product, spec, operator and branch
        /// names. Its filter is the same as in QueryProductSplitSummary. Unlike the combine list,
        /// it selects only the product name, not the product number or unit.
        /// </summary>
        public LeopardReturn QueryProductSplitList(int ProductSplitID, string ProductSplitNo, int BranchID, int WarehouseID, int ProductID,
            string FromDate, string ToDate, int Status, int StartIndex, int MaxCount)
        {
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                LeopardRemotingRequest MyRequest = new LeopardRemotingRequest(this);
                MyRequest.AddNonRefRequestField("ProductSplitID", ProductSplitID);
                MyRequest.AddNonRefRequestField("ProductSplitNo", ProductSplitNo);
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
                Hashtable ParameterList = new Hashtable();
                ParameterList["DomainID"] = LeopardFactory.GetDomainID();
                ParameterList["ProductSplitID"] = ProductSplitID;
                ParameterList["ProductSplitNo"] = ProductSplitNo;
                ParameterList["BranchID"] = BranchID;
                ParameterList["WarehouseID"] = WarehouseID;
                ParameterList["ProductID"] = ProductID;
                ParameterList["FromDate"] = FromDate;
                ParameterList["ToDate"] = ToDate;
                ParameterList["Status"] = Status;

                SolroTiaUserContext userContext = SolroTiaFactory.GetSolroTiaUserContext();

                string filter = " a.DomainID=@DomainID";
                if (ProductSplitID > 0) filter += " and a.ProductSplitID=@ProductSplitID";
                if (!string.IsNullOrEmpty(ProductSplitNo)) filter += " and a.ProductSplitNo=@ProductSplitNo";
                if (WarehouseID != 0) filter += " and a.WarehouseID=@WarehouseID";
                if (ProductID != 0) filter += " and a.ProductID=@ProductID";
                if (!string.IsNullOrEmpty(FromDate)) filter += " and a.ProductSplitDate>=@FromDate";
                if (!string.IsNullOrEmpty(ToDate)) filter += " and a.ProductSplitDate<=@ToDate";
                if (Status > 0) filter += " and a.Status=@Status";
                if (BranchID > 0) filter += " and a.BranchID=@BranchID ";
                // The fragment uses alias "h", so the BSC_Branch join below must keep that alias.
                if (userContext != null) filter += SolroTiaFactory.GetBranchCache().GetFilterSql(userContext.Branch.BranchID, "h");

                string comtext = "select a.*,b.WarehouseName,c.ProductName,d.ProductSpecText,"
                        + "e.OperatorName,h.BranchName "
                        + "from IVT_ProductSplit a "
                        + "left join BSC_Warehouse b on a.DomainID=b.DomainID and a.WarehouseID=b.WarehouseID "
                        + " left join BSC_Product c on a.DomainID=c.DomainID and a.ProductID=c.ProductID "
                        + " left join BSC_ProductSpec d on a.DomainID=d.DomainID and a.ProductSpecID=d.ProductSpecID "
                        + " left join LPD_Operator e on a.DomainID=e.DomainID and a.OperatorID=e.OperatorID "
                        + " left join BSC_Branch h on a.DomainID=h.DomainID and a.BranchID=h.BranchID "
                        + " where " + filter;

                // StartIndex and MaxCount are used only for paging here and are not SQL
                // parameters.
                return DatabaseFactory.GetCurrent().GetDataTable(comtext, ParameterList, StartIndex, MaxCount);
            }
        }
        #endregion


        #region 查询商品拆分单明细
        /// <summary>
        /// Lists one split voucher's item lines with product and spec details. The two integer
        /// values are formatted straight into the SQL text.
        /// </summary>
        public LeopardReturn QueryProductSplitItemList(int ProductSplitID)
        {
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                LeopardRemotingRequest MyRequest = new LeopardRemotingRequest(this);
                MyRequest.AddNonRefRequestField("ProductSplitID", ProductSplitID);
                return MyRequest.Call();
            }
            else
            {
                string comtext = "select a.*,b.ProductNo,b.ProductName,b.ProductUnit,b.SalesPrice,b.PurchasePrice,c.ProductSpecText"
                        + " from IVT_ProductSplitItem a left join BSC_Product b on a.DomainID=b.DomainID and a.ProductID=b.ProductID "
                        + " left join BSC_ProductSpec c on a.DomainID=c.DomainID and a.ProductSpecID=c.ProductSpecID "
                        + " where a.DomainID={0:D} and a.ProductSplitID={1:D}";
                comtext = string.Format(comtext, LeopardFactory.GetDomainID(), ProductSplitID);
                return DatabaseFactory.GetCurrent().GetDataTable(comtext);
            }
        }
        #endregion


        #region 保存提交商品拆分单
        /// <summary>
        /// Stores a new split voucher. In audit mode it is saved with ProductSplitStatus.Saved, for
        /// a later approval. Otherwise FinishProductSplit is called with InsertFlag true and the
        /// Committed status. The status is set on the passed object before the call, so the
        /// caller's instance shows the chosen state afterwards.
        /// </summary>
        public LeopardReturn SubmitProductSplit(IVT_ProductSplit ProductSplit, ArrayList ProductSplitItemList)
        {
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                LeopardRemotingRequest MyRequest = new LeopardRemotingRequest(this);
                MyRequest.AddNonRefRequestField("ProductSplit", ProductSplit);
                MyRequest.AddNonRefRequestField("ProductSplitItemList", ProductSplitItemList);
                return MyRequest.Call();
            }
            else
            {
                LeopardReturn ret = new LeopardReturn();

                // The mode is read from the "System" parameter group on every call, so a change to
                // that parameter applies from the next submission.
                bool EnableAudit = LeopardFactory.GetParameterCache().GetParameterBooleanValue("System", "EnableBillAuditMode");

                if (EnableAudit)
                {
                    ProductSplit.Status = (int)ProductSplitStatus.Saved;
                    return this.SaveProductSplit(ProductSplit, ProductSplitItemList);
                }
                else
                {
                    ProductSplit.Status = (int)ProductSplitStatus.Committed;
                    return this.FinishProductSplit(true, ProductSplit, ProductSplitItemList);
                }
            }
        }
        #endregion
    }
    #endregion
}
