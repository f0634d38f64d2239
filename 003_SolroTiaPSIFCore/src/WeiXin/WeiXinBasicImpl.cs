/*
 * Stores and queries the WeiXin shop's products, product and image categories, SKU configurations,
 * images and express templates. Each public method without a TransactionWork parameter first
 * checks LeopardConfigs.IsRemotingConnectMode and, if it is set, forwards its arguments by name
 * through a LeopardRemotingRequest; otherwise it runs locally on DatabaseFactory.GetCurrent().
 * Queries append conditions to a "where 1=1" base, escape text with EscapeSqlValue, and match
 * category subtrees by the '#'-joined FullPath built during category sync. Multi-step writes open
 * one TransactionWork, attach it to the LeopardReturn they return, and pass it to helpers. The
 * sync methods rebuild local category and SKU configuration rows from data fetched through
 * WeiXinMerchantAccess.
 */
using System;
using System.Collections;
using System.Web;
using System.Data;
using Leopard.Data;
using Leopard.Cache;
using Leopard.Remoting;
using Newtonsoft.Json.Linq;


namespace SolroTia.PSIF.Core.WeiXin
{
    /// <summary>
    /// Declares no fields. Its methods share only the database, the static LeopardConfigs settings
    /// and the caches reached through WeiXinFactory, so separate calls exchange data only through
    /// those.
    /// </summary>
    public class WeiXinBasicImpl : LeopardRemotingService
    {
        public WeiXinBasicImpl()
        {
        }

        /// <summary>
        /// Prepares text for splicing between single quotes in SQL. Each ' becomes '' on every
        /// DBMS, and on MySql each backslash is also doubled, because MySql treats backslash as an
        /// escape inside string literals. For example, O'Neil becomes O''Neil, and on MySql a\b
        /// becomes a\\b. Null and empty input come back unchanged. The LIKE wildcards % and _ are
        /// left as they are, so in the substring filters below they still act as wildcards.
        /// </summary>
        private static string EscapeSqlValue(string Value)
        {
            if (string.IsNullOrEmpty(Value))
                return Value;
            string strValue = Value.Replace("'", "''");
            if (LeopardConfigs.DBMS == EDBMS.MySql)
                strValue = strValue.Replace("\\", "\\\\");
            return strValue;
        }

        /// <summary>
        /// Returns one page of WX_Product rows, each with its category name, and passes StartIndex
        /// and MaxCount to GetDataTable for paging. ProductNo, ProductName and WordKey are
        /// substring matches, BarCode must match exactly, and a CommonFlag of zero or less adds no
        /// condition. The conditions are the same as in QueryProductCount, so that count gives the
        /// total for these pages.
        /// </summary>
        public LeopardReturn QueryProductList(string ProductNo, string ProductName, string WordKey,
            string ProductCategoryID, string BarCode, int CommonFlag, int StartIndex, int MaxCount)
        {

            // In remoting mode nothing runs locally. Each parameter is packed under its own name,
            // and the remote result is returned as it is.
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                LeopardRemotingRequest objRemotingRequest = new LeopardRemotingRequest(this);
                objRemotingRequest.AddNonRefRequestField("ProductNo", ProductNo);
                objRemotingRequest.AddNonRefRequestField("ProductName", ProductName);
                objRemotingRequest.AddNonRefRequestField("WordKey", WordKey);
                objRemotingRequest.AddNonRefRequestField("ProductCategoryID", ProductCategoryID);
                objRemotingRequest.AddNonRefRequestField("BarCode", BarCode);
                objRemotingRequest.AddNonRefRequestField("CommonFlag", CommonFlag);
                objRemotingRequest.AddNonRefRequestField("StartIndex", StartIndex);
                objRemotingRequest.AddNonRefRequestField("MaxCount", MaxCount);
                return objRemotingRequest.Call();
            }

            // The left join keeps products whose category row is missing, with a null category
            // name. The "where 1=1" base lets every later condition start with " and ", whichever
            // of them are added.
            string strSQL = "select a.*,b.WeiXinProductCategoryName from WX_Product a "
                + " left join WX_ProductCategory b on a.WeiXinProductCategoryID=b.WeiXinProductCategoryID "
                + " where 1=1";
            // A text filter is skipped only when its value is exactly string.Empty.
            if (ProductNo != string.Empty)
                strSQL += string.Format(" and a.WeiXinProductNo like '%{0:S}%'", EscapeSqlValue(ProductNo));
            if (ProductName != string.Empty)
                strSQL += string.Format(" and a.WeiXinProductName like '%{0:S}%'", EscapeSqlValue(ProductName));
            if (WordKey != string.Empty)
                strSQL += string.Format(" and a.WordKey like '%{0:S}%'", EscapeSqlValue(WordKey));
            if (BarCode != string.Empty)
                strSQL += string.Format(" and a.BarCode = '{0:S}'", EscapeSqlValue(BarCode));
            // CommonFlag is spliced as a number with {0:D}, so it needs no quoting or escaping.
            // Values of 0 or less mean "any".
            if (CommonFlag > 0)
                strSQL += string.Format(" and a.CommonFlag = {0:D}", CommonFlag);
            // The category filter is added only for a non-empty ID. A leaf category is matched by
            // its own ID. Any other category is matched through FullPath, so the result covers
            // that category and every category below it.
            if (string.IsNullOrEmpty(ProductCategoryID) == false)
            {
                // The leaf test and the path lookup both read the product category cache rather
                // than the table, so the filter follows whatever tree the cache currently holds.
                if (WeiXinFactory.GetWeiXinProductCategoryCache().IsProductCategoryLeaf(ProductCategoryID))
                {
                    strSQL += string.Format(" and a.WeiXinProductCategoryID = '{0:S}'", EscapeSqlValue(ProductCategoryID));
                }
                else
                {
                    // Worked example: if the cached FullPath is R#A (length 3), the condition
                    // becomes FullPath='R#A' or its first 4 characters equal 'R#A#'. That matches
                    // A itself and descendants such as R#A#B, but not a sibling R#AB, because the
                    // trailing '#' must match too. An empty path adds no category condition.
                    string strPath = WeiXinFactory.GetWeiXinProductCategoryCache().GetProductCategoryFullPath(ProductCategoryID);
                    if (strPath.Length > 0)
                    {
                        // MySql takes the prefix with left(s,n) and other databases with
                        // substr(s,1,n). Both compare the first strPath.Length + 1 characters,
                        // which is the path plus its '#'.
                        if (LeopardConfigs.DBMS == EDBMS.MySql)
                        {
                            strSQL += string.Format(" and (b.FullPath='{1:S}' or left(b.FullPath,{0:D})='{1:S}#')",strPath.Length + 1,strPath);
                        }
                        else
                        {
                            strSQL += string.Format(" and (b.FullPath='{1:S}' or substr(b.FullPath,1,{0:D})='{1:S}#')", strPath.Length + 1, strPath);
                        }
                      
                    }

                }
            }
            // GetDataTable runs the query and returns the requested page inside the LeopardReturn.
            return DatabaseFactory.GetCurrent().GetDataTable(strSQL, StartIndex, MaxCount);
        }

        /// <summary>
        /// Counts rows under the same conditions as QueryProductList, without paging. The
        /// CommonFlag test comes last here, but since all conditions are joined with AND, it
        /// selects the same rows. Keep the two methods' filters identical, or the totals and pages
        /// will disagree.
        /// </summary>
        public LeopardReturn QueryProductCount(string ProductNo, string ProductName, string WordKey,
            string ProductCategoryID, string BarCode,int CommonFlag)
        {

            if (LeopardConfigs.IsRemotingConnectMode)
            {
                LeopardRemotingRequest objRemotingRequest = new LeopardRemotingRequest(this);
                objRemotingRequest.AddNonRefRequestField("ProductNo", ProductNo);
                objRemotingRequest.AddNonRefRequestField("ProductName", ProductName);
                objRemotingRequest.AddNonRefRequestField("WordKey", WordKey);
                objRemotingRequest.AddNonRefRequestField("ProductCategoryID", ProductCategoryID);
                objRemotingRequest.AddNonRefRequestField("BarCode", BarCode);
                objRemotingRequest.AddNonRefRequestField("CommonFlag", CommonFlag);
                return objRemotingRequest.Call();
            }

            // count(*) keeps the same left join to WX_ProductCategory because the FullPath subtree
            // condition refers to b.
            string strSQL = "select count(*) from WX_Product a "
                + " left join WX_ProductCategory b on a.WeiXinProductCategoryID=b.WeiXinProductCategoryID "
                + " where 1=1";
            if (ProductNo != string.Empty)
                strSQL += string.Format(" and a.WeiXinProductNo like '%{0:S}%'", EscapeSqlValue(ProductNo));
            if (ProductName != string.Empty)
                strSQL += string.Format(" and a.WeiXinProductName like '%{0:S}%'", EscapeSqlValue(ProductName));
            if (WordKey != string.Empty)
                strSQL += string.Format(" and a.WordKey like '%{0:S}%'", EscapeSqlValue(WordKey));
            if (BarCode != string.Empty)
                strSQL += string.Format(" and a.BarCode = '{0:S}'", EscapeSqlValue(BarCode));
            if (string.IsNullOrEmpty(ProductCategoryID) == false)
            {
                // Uses the same leaf-or-subtree category test as QueryProductList, with the same
                // cache lookups.
                if (WeiXinFactory.GetWeiXinProductCategoryCache().IsProductCategoryLeaf(ProductCategoryID))
                {
                    strSQL += string.Format(" and a.WeiXinProductCategoryID = '{0:S}'", EscapeSqlValue(ProductCategoryID));
                }
                else
                {
                    string strPath = WeiXinFactory.GetWeiXinProductCategoryCache().GetProductCategoryFullPath(ProductCategoryID);
                    if (strPath.Length > 0)
                    {
                        if (LeopardConfigs.DBMS == EDBMS.MySql)
                        {
                            strSQL += string.Format(" and (b.FullPath='{1:S}' or left(b.FullPath,{0:D})='{1:S}#')", strPath.Length + 1, strPath);
                        }
                        else
                        {
                            strSQL += string.Format(" and (b.FullPath='{1:S}' or substr(b.FullPath,1,{0:D})='{1:S}#')", strPath.Length + 1, strPath);
                        }
                    }
                }
            }
            if (CommonFlag > 0)
                strSQL += string.Format(" and a.CommonFlag = {0:D}", CommonFlag);

            // ExecuteScalar returns the single count inside a LeopardReturn, which callers read as
            // one value.
            return DatabaseFactory.GetCurrent().ExecuteScalar(strSQL);
        }

        /// <summary>
        /// Saves a product and replaces all of its child rows in one transaction. The transaction
        /// is attached to objLR before it begins. Both exits go through that object: ReturnError
        /// when the inner SaveProduct fails, and ReturnSuccess otherwise. No explicit commit or
        /// rollback call appears in this method.
        /// </summary>
        public LeopardReturn SaveProduct(WX_Product Product, ArrayList ProductPropertyList,
            ArrayList ProductSkuInfoList, ArrayList ProductSkuList,
            ArrayList ProductDetailList,ArrayList ProductCustomExpressList)
        {
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                LeopardRemotingRequest objRemotingRequest = new LeopardRemotingRequest(this);
                objRemotingRequest.AddNonRefRequestField("Product", Product);
                objRemotingRequest.AddNonRefRequestField("ProductPropertyList", ProductPropertyList);
                objRemotingRequest.AddNonRefRequestField("ProductSkuInfoList", ProductSkuInfoList);
                objRemotingRequest.AddNonRefRequestField("ProductSkuList", ProductSkuList);
                objRemotingRequest.AddNonRefRequestField("ProductDetailList", ProductDetailList);
                objRemotingRequest.AddNonRefRequestField("ProductCustomExpressList", ProductCustomExpressList);
                return objRemotingRequest.Call();
            }

            LeopardReturn objLR = new LeopardReturn();

            TransactionWork objTransactionWork = DatabaseFactory.GetCurrent().GetTransactionWork();
            objLR.SetTransactionWork(objTransactionWork);

            // BeginTransition runs after SetTransactionWork and before any statement, because the
            // inner SaveProduct issues every write through objTransactionWork.
            objTransactionWork.BeginTransition();

            LeopardReturn objLRTmp = SaveProduct(objTransactionWork, Product, ProductPropertyList,
                ProductSkuInfoList, ProductSkuList, ProductDetailList, ProductCustomExpressList);
            if (objLRTmp.IsUnSuccess())
            {
                return objLR.ReturnError(objLRTmp);
            }

           
            return objLR.ReturnSuccess();
        }

        /// <summary>
        /// Works inside a transaction the caller owns and never begins or ends it. It inserts or
        /// updates the WX_Product row first. Then, for each child table, it deletes every row of
        /// this ProductID and inserts the given list. Each list is therefore the complete new set:
        /// an empty list clears that table, and a null list throws in its foreach. The first
        /// failure returns at once with a step message.
        /// </summary>
        public LeopardReturn SaveProduct(TransactionWork transactionWork, WX_Product Product,ArrayList ProductPropertyList, 
            ArrayList ProductSkuInfoList, ArrayList ProductSkuList,
            ArrayList ProductDetailList, ArrayList ProductCustomExpressList)
        {
            string strSQL;
            LeopardReturn objLRTmp;
            LeopardReturn objLR = new LeopardReturn();

            //插入或更新商品
            if (Product.ProductID == 0)
            {
                // A ProductID of 0 marks a new product. A number is drawn from the WeiXinProductNo
                // voucher sequence and a BSC_Product base record is inserted with that number and
                // the product's name. The WeiXin record is written only after that, because it
                // takes its key from the base record.
                BSC_Product objBSC_Product = new BSC_Product();
                objLRTmp = LeopardFactory.GetVoucherNumberCache().GenerateVoucherNumber("WeiXinProductNo");
                if (objLRTmp.IsUnSuccess())
                {
                    return objLR.ReturnError(objLRTmp, "获取基本商品编号失败");
                }

                objBSC_Product.ProductNo = objLRTmp.GetStringValue();
                Product.WeiXinProductNo = objBSC_Product.ProductNo;
                objBSC_Product.ProductName = Product.WeiXinProductName;
                objLRTmp = objBSC_Product.x.Insert(transactionWork);
                if (objLRTmp.IsUnSuccess())
                {
                    return objLR.ReturnError(objLRTmp, "插入基本商品对象失败");
                }
                // The base insert fills objBSC_Product.ProductID. Copying it here gives
                // WX_Product, and every child row stamped below, the same key as the base product.
                Product.ProductID = objBSC_Product.ProductID;

                objLRTmp = Product.x.Insert(transactionWork);
                if (objLRTmp.IsUnSuccess())
                {
                    // Puts ProductID back to 0 so the caller's object still reads as new. The
                    // WeiXinProductNo assigned above stays set on it.
                    Product.ProductID = 0;
                    return objLR.ReturnError(objLRTmp, "插入微信商品记录失败");
                }
            }
            else
            {
                // An existing product is updated in place, within the caller's transaction.
                objLRTmp = Product.x.Update(transactionWork);
                if (objLRTmp.IsUnSuccess())
                {
                    // ReturnCode 0001 is reported with the message that the product has not
                    // changed and needs no update, without the inner error attached. Every other
                    // update failure carries the inner error.
                    if (objLRTmp.ReturnCode.Equals("0001"))
                    {
                        return objLR.ReturnError("商品没有变化不用更新");
                    }
                    return objLR.ReturnError(objLRTmp, "更新商品失败");
                }
            }

            //删除商品属性
            strSQL = string.Format("delete from WX_ProductProperty where ProductID={0:D}",
                Product.ProductID);
            // Delete-then-insert for properties: all of this product's WX_ProductProperty rows are
            // removed, then the given list is inserted.
            objLRTmp = transactionWork.ExecuteNonQuery(strSQL);
            if (objLRTmp.IsUnSuccess())
            {
                return objLR.ReturnError(objLRTmp, "删除微信商品属性记录失败");
            }

            //插入商品属性
            foreach (WX_ProductProperty objWX_ProductProperty in ProductPropertyList)
            {
                // Stamping ProductID on each item is what gives the children of a new product the
                // key generated above.
                objWX_ProductProperty.ProductID = Product.ProductID;
                objLRTmp = objWX_ProductProperty.x.Insert(transactionWork);
                if (objLRTmp.IsUnSuccess())
                {
                    return objLR.ReturnError(objLRTmp, "插入微信商品属性记录失败");
                }
            }

            //删除商品SKU配置
            strSQL = string.Format("delete from WX_ProductSkuInfo where ProductID={0:D}",
                Product.ProductID);
            // The same replace pattern is applied to the SKU configuration rows in
            // WX_ProductSkuInfo.
            objLRTmp = transactionWork.ExecuteNonQuery(strSQL);
            if (objLRTmp.IsUnSuccess())
            {
                return objLR.ReturnError(objLRTmp, "删除微信商品SKU信息记录失败");
            }

            //插入商品SKU配置
            foreach (WX_ProductSkuInfo objProductSkuInfo in ProductSkuInfoList)
            {
                objProductSkuInfo.ProductID = Product.ProductID;
                objLRTmp = objProductSkuInfo.x.Insert(transactionWork);
                if (objLRTmp.IsUnSuccess())
                {
                    return objLR.ReturnError(objLRTmp, "插入微信商品SKU信息记录失败");
                }
            }

            //删除商品详情
            strSQL = string.Format("delete from WX_ProductDetail where ProductID={0:D}",
                Product.ProductID);
            // The same replace pattern is applied to the detail rows in WX_ProductDetail.
            objLRTmp = transactionWork.ExecuteNonQuery(strSQL);
            if (objLRTmp.IsUnSuccess())
            {
                return objLR.ReturnError(objLRTmp, "删除微信商品详情记录失败");
            }

            //插入商品详情
            foreach (WX_ProductDetail objProductDetail in ProductDetailList)
            {
                objProductDetail.ProductID = Product.ProductID;
                objLRTmp = objProductDetail.x.Insert(transactionWork);
                if (objLRTmp.IsUnSuccess())
                {
                    return objLR.ReturnError(objLRTmp, "插入微信商品详情记录失败");
                }
            }

            //删除自定义运费
            strSQL = string.Format("delete from WX_ProductCustomExpress where ProductID={0:D}",
                Product.ProductID);
            // The same replace pattern is applied to the custom express fee rows in
            // WX_ProductCustomExpress.
            objLRTmp = transactionWork.ExecuteNonQuery(strSQL);
            if (objLRTmp.IsUnSuccess())
            {
                return objLR.ReturnError(objLRTmp, "删除微信商品自定义邮费记录失败");
            }

            //插入自定义运费
            foreach (WX_ProductCustomExpress objProductCustomExpress in ProductCustomExpressList)
            {
                objProductCustomExpress.ProductID = Product.ProductID;
                objLRTmp = objProductCustomExpress.x.Insert(transactionWork);
                if (objLRTmp.IsUnSuccess())
                {
                    return objLR.ReturnError(objLRTmp, "插入微信商品自定义邮费记录失败");
                }
            }

            //删除SKU
            strSQL = string.Format("delete from WX_ProductSku where ProductID={0:D}",
                Product.ProductID);
            // SKUs are replaced last, because their loop also seeds stock for each SKU and needs
            // every row above already written.
            objLRTmp = transactionWork.ExecuteNonQuery(strSQL);
            if (objLRTmp.IsUnSuccess())
            {
                return objLR.ReturnError(objLRTmp, "删除商品SKU记录失败");
            }

            //插入SKU
            foreach (WX_ProductSku objProductSku in ProductSkuList)
            {
                objProductSku.ProductID = Product.ProductID;
                objLRTmp = objProductSku.x.Insert(transactionWork);
                if (objLRTmp.IsUnSuccess())
                {
                    return objLR.ReturnError(objLRTmp, "插入微信商品SKU记录失败");
                }

                // Only SKUs with a positive StockQuantity seed stock. The stock key is ProductID
                // plus the SKU pair value. This method never deletes WX_ProductStock rows, so on a
                // later save Exist finds the earlier record and no change is submitted. Example:
                // the first save with quantity 10 submits one increase of 10; saving again with 15
                // submits nothing.
                if (objProductSku.StockQuantity > 0)
                {
                    WX_ProductStock objProductStock = new WX_ProductStock();
                    objProductStock.ProductID = Product.ProductID ;
                    objProductStock.WeiXinProductSkuPairValue = objProductSku.WeiXinProductSkuPairValue;
                    if (objProductStock.x.Exist(transactionWork) == false)
                    {
                        // A SKU's first stock enters as an increase of StockQuantity, with an
                        // empty reason, no linked voucher (empty number, ID 0) and status
                        // EChanging.
                        WX_ProductStockChange objProductStockChange = new WX_ProductStockChange();
                        objProductStockChange.ChangeType = (int)EWeiXinProductStockChangeType.EIncrease;
                        objProductStockChange.ChangeQuantity = objProductSku.StockQuantity;
                        objProductStockChange.ChangeReason = string.Empty;
                        objProductStockChange.AssoVoucherType = (int)EWeiXinProductStockVoucherType.ENone;
                        objProductStockChange.AssoVoucherNo = string.Empty;
                        objProductStockChange.AssoVoucherID = 0;
                        objProductStockChange.Status = (int)EWeiXinProductStockChangeStatus.EChanging; 
                        // The inventory implementation receives the same transactionWork, so the
                        // stock change belongs to this product save.
                        objLRTmp = WeiXinFactory.GetWeiXinInventoryImpl().SubmitProductStockChange(transactionWork,
                            objProductStock, objProductStockChange);
                        if (objLRTmp.IsUnSuccess())
                        {
                            return objLR.ReturnError(objLRTmp, "提交商品库存变动失败");
                        }
                    }
                }

            }

            return objLR.ReturnSuccess();
        }

        /// <summary>
        /// Removes the product's local rows in one transaction, then asks WeiXin to delete the
        /// published product. The row is read first, before any transaction starts, to learn its
        /// WeiXinProductID. If that read fails, the method returns before a transaction exists.
        /// </summary>
        public LeopardReturn DeleteProduct(int ProductID)
        {
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                LeopardRemotingRequest objRemotingRequest = new LeopardRemotingRequest(this);
                objRemotingRequest.AddNonRefRequestField("ProductID", ProductID);
                return objRemotingRequest.Call();
            }

            LeopardReturn objLR;
            LeopardReturn objLRTmp;
            LeopardReturn objLRTran = new LeopardReturn();
            TransactionWork objTransactionWork = DatabaseFactory.GetCurrent().GetTransactionWork();
            string strSQL;

            //先将商品信息查出来
            WX_Product objProduct = new WX_Product();
            objProduct.ProductID = ProductID;
            objLR = objProduct.x.Select();
            if (objLR.IsUnSuccess())
            {
                return objLRTran.ReturnError(objLR,"查询商品记录失败");
            }
            // The WeiXin ID is kept in a local variable because the remote delete happens after
            // the local row is gone.
            string strWeiXinProductID = objProduct.WeiXinProductID;

            objLRTran.SetTransactionWork(objTransactionWork);
            // From here on, every exit goes through objLRTran, which carries the transaction.
            objTransactionWork.BeginTransition();

            //删除库存变动
            strSQL = string.Format("delete from WX_ProductStockChange where WeiXinProductStockID in " +
                "(select WeiXinProductStockID from WX_ProductStock where ProductID={0:D})", ProductID);
            // Stock changes are deleted first because the subquery finds them through
            // WX_ProductStock. Deleting the stock first would leave nothing for the subquery to
            // match.
            objLR = objTransactionWork.ExecuteNonQuery(strSQL);
            if (objLR.IsUnSuccess())
            {
                return objLRTran.ReturnError(objLR,"删除微信商品库存变动记录失败");
            }

            //删除库存
            strSQL = string.Format("delete from WX_ProductStock where ProductID={0:D}", ProductID);
            // The stock rows go next, now that no change rows point at them.
            objLR = objTransactionWork.ExecuteNonQuery(strSQL);
            if (objLR.IsUnSuccess())
            {
                return objLRTran.ReturnError(objLR,"删除微信商品库存记录失败");
            }

            //删除商品属性
            strSQL = string.Format("delete from WX_ProductProperty where ProductID={0:D}",
                ProductID);
            objLR = objTransactionWork.ExecuteNonQuery(strSQL);
            if (objLR.IsUnSuccess())
            {
                return objLRTran.ReturnError("删除微信商品属性记录失败");
            }

            //删除SKU
            strSQL = string.Format("delete from WX_ProductSku where ProductID={0:D}",
                ProductID);
            objLR = objTransactionWork.ExecuteNonQuery(strSQL);
            if (objLR.IsUnSuccess())
            {
                return objLRTran.ReturnError("删除微信商品SKU记录失败");
            }

            //删除商品SKU配置
            strSQL = string.Format("delete from WX_ProductSkuInfo where ProductID={0:D}",
                ProductID);
            objLR = objTransactionWork.ExecuteNonQuery(strSQL);
            if (objLR.IsUnSuccess())
            {
                return objLRTran.ReturnError("删除微信商品SKU配置记录失败");
            }

            //删除商品
            strSQL = string.Format("delete from WX_Product where ProductID={0:D}",ProductID);
            // The product row itself is deleted last among the local tables, after its stock,
            // properties, SKUs and SKU configuration rows.
            objLR=objTransactionWork.ExecuteNonQuery(strSQL);
            if (objLR.IsUnSuccess())
            {
                return objLRTran.ReturnError("删除微信商品记录失败");
            }


            //删除微信商品
            if (string.IsNullOrEmpty(strWeiXinProductID) == false)
            {
                // A product with an empty WeiXinProductID has no WeiXin counterpart, so the remote
                // delete runs only when an ID is set. It runs after all local deletes, and its
                // failure is returned through objLRTran just like the local failures.
                objLRTmp = WeiXinFactory.GetWeiXinMerchantAccess().DeleteProduct(strWeiXinProductID);
                if (objLRTmp.IsUnSuccess())
                {
                    return objLRTran.ReturnError(objLRTmp, "提交微信删除商品失败");
                }
            }

            return objLRTran.ReturnSuccess();
        }

        /// <summary>
        /// Changes the status only on WeiXin. The local row is read for its WeiXinProductID, then
        /// the merchant access receives that ID and Status. No local table is written.
        /// </summary>
        public LeopardReturn UpdateProductStatus(int ProductID,int Status)
        {
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                LeopardRemotingRequest objRemotingRequest = new LeopardRemotingRequest(this);
                objRemotingRequest.AddNonRefRequestField("ProductID", ProductID);
                objRemotingRequest.AddNonRefRequestField("Status", Status);
                return objRemotingRequest.Call();
            }

            LeopardReturn objLR;
            LeopardReturn objLRTran = new LeopardReturn();

            //先将商品信息查出来
            WX_Product objProduct = new WX_Product();
            objProduct.ProductID = ProductID;
            objLR = objProduct.x.Select();
            if (objLR.IsUnSuccess())
            {
                return objLRTran.ReturnError(objLR,"查询商品记录失败");
            }

            //提交微信更新商品状态
            objLR = WeiXinFactory.GetWeiXinMerchantAccess().UpdateProductStatus(
                objProduct.WeiXinProductID, Status);
            if (objLR.IsUnSuccess())
            {
                return objLRTran.ReturnError(objLR, "更新商品状态失败");
            }

            return objLRTran.ReturnSuccess();
        }

        /// <summary>
        /// Lists SKU rows filtered by local ProductID (0 means no filter) and by WeiXinProductID
        /// (empty means no filter). With both unset it returns every SKU. Each row gains a
        /// WeiXinProductSkuPairText column, converted from its pair value by the SKU config cache.
        /// </summary>
        public LeopardReturn QueryProductSkuList(int ProductID, string WeiXinProductID)
        {
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                LeopardRemotingRequest objRemotingRequest = new LeopardRemotingRequest(this);
                objRemotingRequest.AddNonRefRequestField("ProductID", ProductID);
                objRemotingRequest.AddNonRefRequestField("WeiXinProductID", WeiXinProductID);
                return objRemotingRequest.Call();
            }

            LeopardReturn objLR = new LeopardReturn();

            DataTable dtProductSku=null;
            // The left join to WX_Product is there so the WeiXinProductID filter can reach b. Only
            // a.* columns are selected.
            string strSQL = "select a.* from WX_ProductSku a left join WX_Product b on a.ProductID=b.ProductID where 1=1";
            if (ProductID != 0)
                strSQL += string.Format(" and b.ProductID={0:D}", ProductID);
            if (WeiXinProductID != string.Empty)
                strSQL += string.Format(" and b.WeiXinProductID='{0:S}'", EscapeSqlValue(WeiXinProductID));

            // The out table is used only after the success check below.
            LeopardReturn objLRTmp = DatabaseFactory.GetCurrent().GetDataTable(strSQL, out dtProductSku);
            if (objLRTmp.IsUnSuccess())
            {
                return objLR.ReturnError(objLRTmp, "查询商品SKU列表失败");
            }
            //显示SKU对应的配置文本
            dtProductSku.Columns.Add(new DataColumn("WeiXinProductSkuPairText", typeof(string)));
            // The added column starts empty on every row and is filled here one row at a time. The
            // (string) cast needs a non-null pair value in every row.
            foreach (DataRow dr in dtProductSku.Rows)
            {
                string strWeiXinProductSkuPairValue = (string)dr["WeiXinProductSkuPairValue"];
                string strWeiXinProductSkuPairText = string.Empty;
                WeiXinFactory.GetWeiXinProductSkuConfigCache().ConvertProductSkuPairValueToText(
                    strWeiXinProductSkuPairValue, out strWeiXinProductSkuPairText);

                dr["WeiXinProductSkuPairText"] = strWeiXinProductSkuPairText;
            }


            // The table goes back in ReturnTable rather than as a scalar value.
            objLR.ReturnTable = dtProductSku;
            return objLR.ReturnSuccess();
        }

        #region 商品类型
        /// <summary>
        /// Returns every WX_ProductCategory row whose name contains the given text, or all rows
        /// when the text is empty. Rows are ordered by NodeLevel, so shallower levels come before
        /// deeper ones.
        /// </summary>
        public LeopardReturn QueryProductCategoryList(string ProductCategoryName)
        {
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                LeopardRemotingRequest objRemotingRequest = new LeopardRemotingRequest(this);
                objRemotingRequest.AddNonRefRequestField("ProductCategoryName", ProductCategoryName);
                return objRemotingRequest.Call();
            }


            string strWhere = " 1=1 ";
            if (ProductCategoryName != string.Empty)
                strWhere += string.Format(" and a.WeiXinProductCategoryName like '%{0:S}%'", EscapeSqlValue(ProductCategoryName));
            // The where clause is built first and then formatted into the template, so the order
            // by always follows the conditions.
            string strSQL = "select a.* from WX_ProductCategory a where {0:S} order by a.NodeLevel";
            strSQL = string.Format(strSQL,strWhere);
            return DatabaseFactory.GetCurrent().GetDataTable(strSQL);


        }

        /// <summary>
        /// An empty WeiXinProductCategoryID means insert: the row is added in a transaction, and
        /// the parent's IsLeaf is recomputed in the same transaction because the parent now has a
        /// child. A non-empty ID is updated by identity, with no transaction and no leaf
        /// recomputation.
        /// </summary>
        public LeopardReturn SaveProductCategory(WX_ProductCategory ProductCategory)
        {

            if (LeopardConfigs.IsRemotingConnectMode)
            {
                LeopardRemotingRequest objRemotingRequest = new LeopardRemotingRequest(this);
                // Unlike the other requests in this class, the category is passed with
                // AddRefRequestField.
                objRemotingRequest.AddRefRequestField("ProductCategory", ProductCategory);
                return objRemotingRequest.Call();
            }

            LeopardReturn objLR;
            LeopardReturn objLRTran = new LeopardReturn();

            // Only the insert path opens a transaction, because only it has a second step, the
            // parent's leaf update.
            if (string.IsNullOrEmpty(ProductCategory.WeiXinProductCategoryID))
            {
                TransactionWork objTransactionWork = DatabaseFactory.GetCurrent().GetTransactionWork();
                objLRTran.SetTransactionWork(objTransactionWork);
                objTransactionWork.BeginTransition();

                objLR = ProductCategory.x.Insert(objTransactionWork);
                if (objLR.IsUnSuccess())
                {
                    return objLRTran.ReturnError(objLR, "插入微信商品类型失败");
                }

                //更新父节点是否叶子节点
                objLR = UpdateProductCategoryIsLeaf(objTransactionWork, ProductCategory.ParentID);
                if (objLR.IsUnSuccess())
                {
                    return objLRTran.ReturnError(objLR, "更新微信商品类型父节点是否叶子节点");
                }
            }
            else
            {
                // UpdateByIdentity runs without a TransactionWork, as a single statement.
                objLR = ProductCategory.x.UpdateByIdentity();
                if (objLR.IsUnSuccess())
                {
                    return objLRTran.ReturnError(objLR, "更新微信商品类型失败");
                }
            }

           

            return objLRTran.ReturnSuccess();
        }

        /// <summary>
        /// Deletes a category only when both its stored IsLeaf flag and a live count of rows naming
        /// it as ParentID show no children. Both checks run before the transaction starts, so a
        /// refusal needs no rollback. After the delete, the parent's IsLeaf is recomputed, so a
        /// parent that loses its last child becomes a leaf.
        /// </summary>
        public LeopardReturn DeleteProductCategory(string ProductCategoryID)
        {

            if (LeopardConfigs.IsRemotingConnectMode)
            {
                LeopardRemotingRequest objRemotingRequest = new LeopardRemotingRequest(this);
                objRemotingRequest.AddNonRefRequestField("ProductCategoryID", ProductCategoryID);
                return objRemotingRequest.Call();
            }


            LeopardReturn objLR;
            LeopardReturn objLRTran = new LeopardReturn();

            //查询商品类型的父节点
            WX_ProductCategory objProductCategory = new WX_ProductCategory();
            objProductCategory.WeiXinProductCategoryID = ProductCategoryID;
            // This read fills ParentID and IsLeaf, which both checks and the parent update below
            // rely on.
            objLR = objProductCategory.x.SelectByIdentity();
            if (objLR.IsUnSuccess())
            {
                return objLRTran.ReturnError(objLR, "查询微信商品类型失败");
            }

          
            //叶子节点才能删除
            if (objProductCategory.IsLeaf == (int)EWeiXinProductCategoryLeafFlag.EIsNotLeaf)
            {
                // A stored non-leaf flag is refused at once, without counting the children.
                return objLRTran.ReturnError("该商品类型非叶子节点，不能删除");
            }

            //是否有子类型
            string strSQL = string.Format("select count(*) from WX_ProductCategory where ParentID='{0:S}'",
                EscapeSqlValue(ProductCategoryID));
            // The child count is read outside any transaction, through
            // DatabaseFactory.GetCurrent().
            LeopardReturn objLRTmp = DatabaseFactory.GetCurrent().ExecuteScalar(strSQL);
            int nCount = objLRTmp.GetIntValue();
            if (nCount > 0)
            {
                return objLRTran.ReturnError("该商品类型非叶子节点,不能删除");
            }

            TransactionWork objTransactionWork = DatabaseFactory.GetCurrent().GetTransactionWork();
            objLRTran.SetTransactionWork(objTransactionWork);
            objTransactionWork.BeginTransition();

            // ParentID is taken before the delete, while objProductCategory still holds the row
            // that was read.
            string strParentID = objProductCategory.ParentID;

            objLR = objProductCategory.x.DeleteByIdentity(objTransactionWork);
            if (objLR.IsUnSuccess())
            {
                return objLRTran.ReturnError(objLR, "删除微信商品类型记录失败");
            }

            //更新父节点是否叶子节点
            objLR = UpdateProductCategoryIsLeaf(objTransactionWork, strParentID);
            // The parent's flag is recomputed in the same transaction as the delete, so the child
            // count it takes already excludes the deleted row.
            if (objLR.IsUnSuccess())
            {
                return objLRTran.ReturnError(objLR, "更新微信商品类型父节点是否叶子节点");
            }

            return objLRTran.ReturnSuccess();
        }

        /// <summary>
        /// Recomputes one category's IsLeaf from a child count taken through transactionWork, so
        /// rows inserted or deleted earlier in that transaction are counted. An empty ID, as for a
        /// category with no parent, returns success at once. Example: deleting the only child gives
        /// a count of 0, so the flag becomes EIsLeaf; with 2 children it is EIsNotLeaf.
        /// </summary>
        public LeopardReturn UpdateProductCategoryIsLeaf(TransactionWork transactionWork, string ProductCategoryID)
        {
            if (string.IsNullOrEmpty(ProductCategoryID))
            {
                 return new LeopardReturn().ReturnSuccess();
            }

            LeopardReturn objLR;
            LeopardReturn objLRTran = new LeopardReturn();

            //查询商品类型
            WX_ProductCategory objWX_ProductCategory = new WX_ProductCategory();
            objWX_ProductCategory.WeiXinProductCategoryID = ProductCategoryID;
            objLR = objWX_ProductCategory.x.SelectByIdentity(transactionWork);
            if (objLR.IsUnSuccess())
            {
                return objLRTran.ReturnError(objLR,"查询微信商品类型记录失败");
            }
            
            //查询该商品类型下面是否有子节点
            string strSQL = string.Format("select count(*) from WX_ProductCategory where ParentID='{0:S}'",
                EscapeSqlValue(ProductCategoryID));
            // The count runs on transactionWork rather than a fresh connection, so it sees the
            // caller's uncommitted changes.
            LeopardReturn objLRTmp = transactionWork.ExecuteScalar(strSQL);
            int nCount = objLRTmp.GetIntValue();
            // The flag is EIsLeaf when no row names this category as parent, and EIsNotLeaf
            // otherwise.
            int nIsLeaf = nCount == 0 ? (int)EWeiXinProductCategoryLeafFlag.EIsLeaf : (int)EWeiXinProductCategoryLeafFlag.EIsNotLeaf;

            //更新叶子节点
            if (objWX_ProductCategory.IsLeaf != nIsLeaf)
            {
                // The row is written only when the computed flag differs from the stored one.
                objWX_ProductCategory.IsLeaf = nIsLeaf;
                objLR = objWX_ProductCategory.x.UpdateByIdentity(transactionWork);
                if (objLR.IsUnSuccess())
                {
                    return objLRTran.ReturnError(objLR,"更新微信是否叶子节点字段失败");
                }
            }

            return objLRTran.ReturnSuccess();
        }

        /// <summary>
        /// Replaces the local category tree with WeiXin's. Inside one transaction, it deletes every
        /// category except the root, whose ID comes from the category cache, then walks down from
        /// the root, fetching and inserting each level. The root row is kept and not re-inserted.
        /// Any failed fetch or insert ends the sync through objLRTran.
        /// </summary>
        public LeopardReturn SyncAllProductCategory()
        {

            if (LeopardConfigs.IsRemotingConnectMode)
            {
                LeopardRemotingRequest objRemotingRequest = new LeopardRemotingRequest(this);
                return objRemotingRequest.Call();
            }

            LeopardReturn objLR;
            LeopardReturn objLRTran = new LeopardReturn();
            TransactionWork objTransactionWork = DatabaseFactory.GetCurrent().GetTransactionWork();
            objLRTran.SetTransactionWork(objTransactionWork);
            objTransactionWork.BeginTransition();


            //清理所有微信商品类型记录
            string strRootProductCategoryID = WeiXinFactory.GetWeiXinProductCategoryCache().GetRootProductCategoryID();
            // Every non-root row is removed, including categories saved locally through
            // SaveProductCategory, before WeiXin's tree is inserted.
            string strSQL = string.Format("delete from WX_ProductCategory where WeiXinProductCategoryID<>'{0:S}'",
                strRootProductCategoryID);
            objLR = objTransactionWork.ExecuteNonQuery(strSQL);
            if (objLR.IsUnSuccess())
            {
                return objLRTran.ReturnError(objLR,"清理商品类型记录失败");
            }

            //查询微信根节点
            WX_ProductCategory objWX_ProductCategory = WeiXinFactory.GetWeiXinProductCategoryCache().GetProductCategory(
                strRootProductCategoryID);

            //递归同步
            objLR = SyncProductCategoryRecursion(objTransactionWork, 
                objWX_ProductCategory);
            if (objLR.IsUnSuccess())
            {
                return objLRTran.ReturnError(objLR,"同步所有商品类型失败");
            }

            return objLRTran.ReturnSuccess();
        }

        /// <summary>
        /// Fetches ParentProductCategory's children from WeiXin, with one remote call per category
        /// visited. Each child's tree fields are built from its parent: ParentID, NodeLevel one
        /// deeper, OrderNo as its 1-based position, and FullPath as the parent's path, '#', then
        /// its own ID. Example: under a parent with FullPath R at level 1, the second child C gets
        /// level 2, OrderNo 2 and FullPath R#C, and C's child G gets R#C#G.
        /// </summary>
        private LeopardReturn SyncProductCategoryRecursion(TransactionWork transactionWork, 
            WX_ProductCategory ParentProductCategory)
        {
            LeopardReturn objLR;
            LeopardReturn objLRTran = new LeopardReturn();

             ArrayList alProductCategory = null;
             // The list is read only after the success check, and a failed fetch returns before it
             // is touched.
             objLR = WeiXinFactory.GetWeiXinMerchantAccess().QueryProductCategoryList(
                 ParentProductCategory.WeiXinProductCategoryID, out alProductCategory);
             if (objLR.IsUnSuccess())
             {
                 return objLRTran.ReturnError(objLR, "获取商品类型列表失败");
             }

             // Having any child turns the parent into EIsNotLeaf. This changes only the object in
             // memory; it takes effect because the caller inserts the parent after this call
             // returns.
             if (alProductCategory.Count > 0)
             {
                 ParentProductCategory.IsLeaf =(int)EWeiXinProductCategoryLeafFlag.EIsNotLeaf;
             }

            for (int i = 0; i < alProductCategory.Count; i++)
            {
                WX_ProductCategory objProductCategory =(WX_ProductCategory) alProductCategory[i];
                objProductCategory.ParentID = ParentProductCategory.WeiXinProductCategoryID;
                objProductCategory.NodeLevel = ParentProductCategory.NodeLevel + 1;
                objProductCategory.OrderNo = i + 1;
                // Each child starts as a leaf, and the recursive call below may turn it into
                // EIsNotLeaf. That is why the insert comes after the recursion: rows are written
                // deepest first, each node after its whole subtree, with its leaf flag already
                // final.
                objProductCategory.IsLeaf = (int)EWeiXinProductCategoryLeafFlag.EIsLeaf;
                objProductCategory.FullPath =string.Format("{0:S}#{1:S}",ParentProductCategory.FullPath,
                    objProductCategory.WeiXinProductCategoryID);

                //同步子目录
                objLR = SyncProductCategoryRecursion(transactionWork, objProductCategory);
                // A failure anywhere below is wrapped with this child's ID and name, so the final
                // message lists the path of categories from the deepest failure upward.
                if (objLR.IsUnSuccess())
                {
                    string strLogMessage = string.Format("同步商品类型[{0:S}-{1:S}]的子类型失败",
                         objProductCategory.WeiXinProductCategoryID, objProductCategory.WeiXinProductCategoryName);
                    return objLRTran.ReturnError(objLR, strLogMessage);
                }

                 //插入类型
                objLR = objProductCategory.x.Insert(transactionWork, true);
                // Insert receives the transaction plus a second argument of true, unlike the other
                // inserts in this class.
                if (objLR.IsUnSuccess())
                {
                    string strLogMessage = string.Format("插入商品类型[{0:S}-{1:S}]失败",
                        objProductCategory.WeiXinProductCategoryID, objProductCategory.WeiXinProductCategoryName);
                    return objLRTran.ReturnError(objLR, strLogMessage);
                }

            }

            return objLRTran.ReturnSuccess();
        }
        #endregion

        #region
        /// <summary>
        /// Pages WX_ProductSkuConfig rows, filtered by an exact WeiXinProductCategoryID and a SKU
        /// name substring. A null or empty value skips its filter. QueryProductSkuConfigCount
        /// applies the same two conditions, so it gives the total for these pages.
        /// </summary>
        public LeopardReturn QueryProductSkuConfigList(string WeiXinProductCategoryID, 
            string WeiXinProductSkuName,int StartIndex, int MaxCount)
        {
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                LeopardRemotingRequest objRemotingRequest = new LeopardRemotingRequest(this);
                objRemotingRequest.AddNonRefRequestField("WeiXinProductCategoryID", WeiXinProductCategoryID);
                objRemotingRequest.AddNonRefRequestField("WeiXinProductSkuName", WeiXinProductSkuName);
                objRemotingRequest.AddNonRefRequestField("StartIndex", StartIndex);
                objRemotingRequest.AddNonRefRequestField("MaxCount", MaxCount);
                return objRemotingRequest.Call();
            }

            string strSQL = "select * from WX_ProductSkuConfig where 1=1";
            if (string.IsNullOrEmpty(WeiXinProductCategoryID) == false)
                strSQL += string.Format(" and WeiXinProductCategoryID = '{0:S}'", EscapeSqlValue(WeiXinProductCategoryID));
            if (string.IsNullOrEmpty(WeiXinProductSkuName) == false)
                strSQL += string.Format(" and WeiXinProductSkuName like '%{0:S}%'", EscapeSqlValue(WeiXinProductSkuName));

           return DatabaseFactory.GetCurrent().GetDataTable(strSQL, StartIndex, MaxCount);


        }

        /// <summary>
        /// Counts the rows that QueryProductSkuConfigList pages through, under the identical
        /// conditions.
        /// </summary>
        public LeopardReturn QueryProductSkuConfigCount(string WeiXinProductCategoryID,
            string WeiXinProductSkuName)
        {
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                LeopardRemotingRequest objRemotingRequest = new LeopardRemotingRequest(this);
                objRemotingRequest.AddNonRefRequestField("WeiXinProductCategoryID", WeiXinProductCategoryID);
                objRemotingRequest.AddNonRefRequestField("WeiXinProductSkuName", WeiXinProductSkuName);
                return objRemotingRequest.Call();
            }

            string strSQL = "select count(*) from WX_ProductSkuConfig where 1=1";
            if (string.IsNullOrEmpty(WeiXinProductCategoryID) == false)
                strSQL += string.Format(" and WeiXinProductCategoryID = '{0:S}'", EscapeSqlValue(WeiXinProductCategoryID));
            if (string.IsNullOrEmpty(WeiXinProductSkuName) == false)
                strSQL += string.Format(" and WeiXinProductSkuName like '%{0:S}%'", EscapeSqlValue(WeiXinProductSkuName));

            return DatabaseFactory.GetCurrent().ExecuteScalar(strSQL);
        }

        /// <summary>
        /// Rebuilds both SKU configuration tables from WeiXin in one transaction. It clears
        /// WX_ProductSkuConfig and WX_ProductSkuValueConfig, then fetches configuration for each
        /// category stored as a leaf. Leaf flags are read from WX_ProductCategory, so the result
        /// follows the category tree as last stored, for example by SyncAllProductCategory.
        /// </summary>
        public LeopardReturn SyncAllProductSkuConfig()
        {
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                LeopardRemotingRequest objRemotingRequest = new LeopardRemotingRequest(this);
                return objRemotingRequest.Call();
            }

            LeopardReturn objLR;
            LeopardReturn objLRTran = new LeopardReturn();
            TransactionWork objTransactionWork = DatabaseFactory.GetCurrent().GetTransactionWork();
            objLRTran.SetTransactionWork(objTransactionWork);
            objTransactionWork.BeginTransition();

            // Both tables are emptied for every category up front, before any fetch runs.
            objLR = objTransactionWork.ExecuteNonQuery("delete from WX_ProductSkuConfig");
            if (objLR.IsUnSuccess())
            {
                return objLRTran.ReturnError(objLR,"清理商品SKU配置记录失败");
            }

            objLR = objTransactionWork.ExecuteNonQuery("delete from WX_ProductSkuValueConfig");
            if (objLR.IsUnSuccess())
            {
                return objLRTran.ReturnError(objLR, "清理商品SKU值配置记录失败");
            }

            //查询商品类型取出SKU列表
            EntityQueryer objEntityQueryer = new EntityQueryer("WX_ProductCategory");
            // Only leaf categories are queried; non-leaf categories get no SKU configuration
            // fetched.
            objEntityQueryer.AddFilter("IsLeaf", (int)EWeiXinProductCategoryLeafFlag.EIsLeaf);
            objLR = objEntityQueryer.Query();
            if (objLR.IsUnSuccess())
            {
                return objLRTran.ReturnError(objLR, "查询商品类型失败");
            }

            // There is one WeiXin fetch per leaf category. The first failure ends the loop, and
            // its error is returned wrapped.
            foreach (WX_ProductCategory objProductCategory in objEntityQueryer.EntityList)
            {
                objLR = SyncProductSkuConfigByProductCategory(objTransactionWork, 
                    objProductCategory.WeiXinProductCategoryID);
                if (objLR.IsUnSuccess())
                {
                    return objLRTran.ReturnError(objLR,"同步商品SKU配置失败");
                }

            }

          

            return objLRTran.ReturnSuccess();
        }

        /// <summary>
        /// Fetches one category's SKU configurations from WeiXin. Each WX_ProductSkuConfigEx holds
        /// one configuration and its list of values. The configuration row is inserted before its
        /// values, and the first failed insert returns an error naming that SKU or value by ID and
        /// name.
        /// </summary>
        private LeopardReturn SyncProductSkuConfigByProductCategory(TransactionWork transactionWork,string ProductCategoryID)
        {
            LeopardReturn objLR;
            LeopardReturn objLRTran = new LeopardReturn();

            ArrayList alProductSkuConfigEx = null;
            // The out list is iterated only after the success check.
            objLR = WeiXinFactory.GetWeiXinMerchantAccess().QueryProductSkuConfigList(ProductCategoryID, out alProductSkuConfigEx);
            if (objLR.IsUnSuccess())
            {
                return objLRTran.ReturnError(objLR, "获取商品SKU列表失败");
            }

            foreach(WX_ProductSkuConfigEx objWX_ProductSkuConfigEx in alProductSkuConfigEx)
            {
                WX_ProductSkuConfig objWX_ProductSkuConfig = objWX_ProductSkuConfigEx.ProductSkuConfig;

                //插入SKU
                objLR = objWX_ProductSkuConfig.x.Insert(transactionWork);
                // A failed configuration insert stops before any of its values are written.
                if (objLR.IsUnSuccess())
                {
                    string strLogMessage = string.Format("插入商品SKU配置[{0:S}-{1:S}]失败",
                        objWX_ProductSkuConfig.WeiXinProductSkuID, objWX_ProductSkuConfig.WeiXinProductSkuName);
                    return objLRTran.ReturnError(objLR, strLogMessage);
                }

                //插入SKU值
                foreach (WX_ProductSkuValueConfig objWX_ProductSkuValueConfig in objWX_ProductSkuConfigEx.ProductSkuValueConfigList)
                {
                    // Value rows are inserted as they come, in the same transaction as their
                    // configuration.
                    objLR = objWX_ProductSkuValueConfig.x.Insert(transactionWork);
                    if (objLR.IsUnSuccess())
                    {
                        string strLogMessage = string.Format("插入商品SKU值配置[{0:S}-{1:S}]失败",
                          objWX_ProductSkuValueConfig.WeiXinProductSkuValueID, objWX_ProductSkuValueConfig.WeiXinProductSkuValueName);
                        return objLRTran.ReturnError(objLR, strLogMessage);
                    }
                }
            }

            return objLRTran.ReturnSuccess();
        }
        #endregion

        #region 图片

        /// <summary>
        /// Counts images under the same name and category conditions as QueryImageList. Image
        /// category IDs are integers, so 0 or less means no category filter and the leaf match is
        /// spliced unquoted. A non-leaf category matches its whole subtree by FullPath, as in
        /// QueryProductList.
        /// </summary>
        public LeopardReturn QueryImageCount(string ImageName,int ImageCategoryID)
        {

            if (LeopardConfigs.IsRemotingConnectMode)
            {
                LeopardRemotingRequest objRemotingRequest = new LeopardRemotingRequest(this);
                objRemotingRequest.AddNonRefRequestField("ImageName", ImageName);
                objRemotingRequest.AddNonRefRequestField("ImageCategoryID", ImageCategoryID);
                return objRemotingRequest.Call();
            }

            string strSQL = "select count(*) from WX_Image a "
                + " left join WX_ImageCategory b on a.WeiXinImageCategoryID=b.WeiXinImageCategoryID "
                + " where 1=1";
            if (ImageName != string.Empty)
                strSQL += string.Format(" and a.WeiXinImageName like '%{0:S}%'", EscapeSqlValue(ImageName));
            if (ImageCategoryID > 0)
            {
                if (WeiXinFactory.GetWeiXinImageCategoryCache().IsImageCategoryLeaf(ImageCategoryID))
                {
                    // A leaf is matched by its numeric ID; other categories use the FullPath
                    // prefix below, taken from the image category cache.
                    strSQL += string.Format(" and a.WeiXinImageCategoryID = {0:D}", ImageCategoryID);
                }
                else
                {
                    string strPath = WeiXinFactory.GetWeiXinImageCategoryCache().GetImageCategoryFullPath(ImageCategoryID);
                    if (strPath.Length > 0)
                    {
                        if (LeopardConfigs.DBMS == EDBMS.MySql)
                        {
                            strSQL += string.Format(" and (b.FullPath='{1:S}' or left(b.FullPath,{0:D})='{1:S}#')", strPath.Length + 1, strPath);
                        }
                        else
                        {
                            strSQL += string.Format(" and (b.FullPath='{1:S}' or substr(b.FullPath,1,{0:D})='{1:S}#')", strPath.Length + 1, strPath);
                        }

                    }

                }
            }

            return DatabaseFactory.GetCurrent().ExecuteScalar(strSQL);
        }

        /// <summary>
        /// Pages WX_Image rows with their category names under QueryImageCount's conditions.
        /// StartIndex and MaxCount go to GetDataTable.
        /// </summary>
        public LeopardReturn QueryImageList(string ImageName, int ImageCategoryID, int StartIndex, int MaxCount)
        {

            if (LeopardConfigs.IsRemotingConnectMode)
            {
                LeopardRemotingRequest objRemotingRequest = new LeopardRemotingRequest(this);
                objRemotingRequest.AddNonRefRequestField("ImageName", ImageName);
                objRemotingRequest.AddNonRefRequestField("ImageCategoryID", ImageCategoryID);
                objRemotingRequest.AddNonRefRequestField("StartIndex", StartIndex);
                objRemotingRequest.AddNonRefRequestField("MaxCount", MaxCount);
                return objRemotingRequest.Call();
            }

            string strSQL = "select a.*,b.WeiXinImageCategoryName from WX_Image a "
                            + " left join WX_ImageCategory b on a.WeiXinImageCategoryID=b.WeiXinImageCategoryID "
                            + " where 1=1";
            if (ImageName != string.Empty)
                strSQL += string.Format(" and a.WeiXinImageName like '%{0:S}%'", EscapeSqlValue(ImageName));
            if (ImageCategoryID > 0)
            {
                if (WeiXinFactory.GetWeiXinImageCategoryCache().IsImageCategoryLeaf(ImageCategoryID))
                {
                    strSQL += string.Format(" and a.WeiXinImageCategoryID = {0:D}", ImageCategoryID);
                }
                else
                {
                    string strPath = WeiXinFactory.GetWeiXinImageCategoryCache().GetImageCategoryFullPath(ImageCategoryID);
                    if (strPath.Length > 0)
                    {
                        if (LeopardConfigs.DBMS == EDBMS.MySql)
                        {
                            strSQL += string.Format(" and (b.FullPath='{1:S}' or left(b.FullPath,{0:D})='{1:S}#')", strPath.Length + 1, strPath);
                        }
                        else
                        {
                            strSQL += string.Format(" and (b.FullPath='{1:S}' or substr(b.FullPath,1,{0:D})='{1:S}#')", strPath.Length + 1, strPath);
                        }

                    }

                }
            }

            return DatabaseFactory.GetCurrent().GetDataTable(strSQL, StartIndex, MaxCount);
        }

        #endregion

        #region 图片类型
        /// <summary>
        /// Lists WX_ImageCategory rows in the same way as QueryProductCategoryList: an optional
        /// name substring filter, with rows ordered by NodeLevel.
        /// </summary>
        public LeopardReturn QueryImageCategoryList(string ImageCategoryName)
        {
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                LeopardRemotingRequest objRemotingRequest = new LeopardRemotingRequest(this);
                objRemotingRequest.AddNonRefRequestField("ImageCategoryName", ImageCategoryName);
                return objRemotingRequest.Call();
            }


            string strWhere = " 1=1 ";
            if (ImageCategoryName != string.Empty)
                strWhere += string.Format(" and a.WeiXinImageCategoryName like '%{0:S}%'", EscapeSqlValue(ImageCategoryName));
            string strSQL = "select a.* from WX_ImageCategory a where {0:S} order by a.NodeLevel";
            strSQL = string.Format(strSQL, strWhere);
            return DatabaseFactory.GetCurrent().GetDataTable(strSQL);


        }

        /// <summary>
        /// An ID of 0 means insert, done in a transaction together with recomputing the parent's
        /// IsLeaf. Any other ID is updated by identity, without a transaction.
        /// </summary>
        public LeopardReturn SaveImageCategory(WX_ImageCategory ImageCategory)
        {

            if (LeopardConfigs.IsRemotingConnectMode)
            {
                LeopardRemotingRequest objRemotingRequest = new LeopardRemotingRequest(this);
                objRemotingRequest.AddRefRequestField("ImageCategory", ImageCategory);
                return objRemotingRequest.Call();
            }

            LeopardReturn objLR;
            LeopardReturn objLRTran = new LeopardReturn();

            // Image category IDs are integers, so 0 rather than an empty string marks a new
            // category.
            if (ImageCategory.WeiXinImageCategoryID == 0)
            {
                TransactionWork objTransactionWork = DatabaseFactory.GetCurrent().GetTransactionWork();
                objLRTran.SetTransactionWork(objTransactionWork);
                objTransactionWork.BeginTransition();

                objLR = ImageCategory.x.Insert(objTransactionWork);
                if (objLR.IsUnSuccess())
                {
                    return objLRTran.ReturnError(objLR, "插入微信图片类型失败");
                }

                //更新父节点是否叶子节点
                objLR = UpdateImageCategoryIsLeaf(objTransactionWork, ImageCategory.ParentID);
                if (objLR.IsUnSuccess())
                {
                    return objLRTran.ReturnError(objLR, "更新微信图片类型父节点是否叶子节点");
                }
            }
            else
            {
                objLR = ImageCategory.x.UpdateByIdentity();
                if (objLR.IsUnSuccess())
                {
                    return objLRTran.ReturnError(objLR, "更新微信图片类型失败");
                }
            }



            return objLRTran.ReturnSuccess();
        }

        /// <summary>
        /// Deletes an image category with the same two checks as DeleteProductCategory, but with
        /// integer IDs and raw flags. IsLeaf 0 means non-leaf, matching the 1/0 values that
        /// UpdateImageCategoryIsLeaf writes.
        /// </summary>
        public LeopardReturn DeleteImageCategory(int ImageCategoryID)
        {

            if (LeopardConfigs.IsRemotingConnectMode)
            {
                LeopardRemotingRequest objRemotingRequest = new LeopardRemotingRequest(this);
                objRemotingRequest.AddNonRefRequestField("ImageCategoryID", ImageCategoryID);
                return objRemotingRequest.Call();
            }


            LeopardReturn objLR;
            LeopardReturn objLRTran = new LeopardReturn();

            //查询图片类型的父节点
            WX_ImageCategory objImageCategory = new WX_ImageCategory();
            objImageCategory.WeiXinImageCategoryID = ImageCategoryID;
            objLR = objImageCategory.x.SelectByIdentity();
            if (objLR.IsUnSuccess())
            {
                return objLRTran.ReturnError(objLR, "查询微信图片类型失败");
            }


            //叶子节点才能删除
            if (objImageCategory.IsLeaf == 0)
            {
                // A stored non-leaf flag is refused before the child count is taken.
                return objLRTran.ReturnError("该图片类型非叶子节点，不能删除");
            }

            //是否有子类型
            string strSQL = string.Format("select count(*) from WX_ImageCategory where ParentID={0:D}",
                ImageCategoryID);
            // The child count is read outside the transaction, which opens only once both checks
            // pass.
            LeopardReturn objLRTmp = DatabaseFactory.GetCurrent().ExecuteScalar(strSQL);
            int nCount = objLRTmp.GetIntValue();
            if (nCount > 0)
            {
                return objLRTran.ReturnError("该图片类型非叶子节点,不能删除");
            }

            TransactionWork objTransactionWork = DatabaseFactory.GetCurrent().GetTransactionWork();
            objLRTran.SetTransactionWork(objTransactionWork);
            objTransactionWork.BeginTransition();

            // ParentID is captured before the delete. A value of 0 means no parent, which
            // UpdateImageCategoryIsLeaf treats as a no-op.
            int nParentID = objImageCategory.ParentID;


            objLR = objImageCategory.x.DeleteByIdentity(objTransactionWork);
            if (objLR.IsUnSuccess())
            {
                return objLRTran.ReturnError(objLR, "删除微信图片类型记录失败");
            }

            //更新父节点是否叶子节点
            objLR = UpdateImageCategoryIsLeaf(objTransactionWork, nParentID);
            if (objLR.IsUnSuccess())
            {
                return objLRTran.ReturnError(objLR, "更新微信图片类型父节点是否叶子节点");
            }

            return objLRTran.ReturnSuccess();
        }

        /// <summary>
        /// Works like UpdateProductCategoryIsLeaf but with integer IDs. An ID of 0 returns success.
        /// Otherwise the child count read through transactionWork sets IsLeaf to 1 when there are
        /// no children and 0 otherwise, written only on change. Example: if the last child was
        /// deleted in the caller's transaction, the count is 0 and IsLeaf goes from 0 to 1.
        /// </summary>
        public LeopardReturn UpdateImageCategoryIsLeaf(TransactionWork transactionWork, int ImageCategoryID)
        {
            if (ImageCategoryID == 0)
            {
                return new LeopardReturn().ReturnSuccess();
            }

            LeopardReturn objLR;
            LeopardReturn objLRTran = new LeopardReturn();

            //查询图片类型
            WX_ImageCategory objWX_ImageCategory = new WX_ImageCategory();
            objWX_ImageCategory.WeiXinImageCategoryID = ImageCategoryID;
            objLR = objWX_ImageCategory.x.SelectByIdentity(transactionWork);
            if (objLR.IsUnSuccess())
            {
                return objLRTran.ReturnError(objLR, "查询微信图片类型记录失败");
            }

            //查询该图片类型下面是否有子节点
            string strSQL = string.Format("select count(*) from WX_ImageCategory where ParentID={0:D}",
                ImageCategoryID);
            // The count runs on transactionWork, so a delete made just before in the caller's
            // transaction is already reflected.
            LeopardReturn objLRTmp = transactionWork.ExecuteScalar(strSQL);
            int nCount = objLRTmp.GetIntValue();
            // The flag is 1 for leaf and 0 for non-leaf, the same raw values that
            // DeleteImageCategory compares against.
            int nIsLeaf = nCount == 0 ? 1 : 0;

            //更新叶子节点
            if (objWX_ImageCategory.IsLeaf != nIsLeaf)
            {
                objWX_ImageCategory.IsLeaf = nIsLeaf;
                objLR = objWX_ImageCategory.x.UpdateByIdentity(transactionWork);
                if (objLR.IsUnSuccess())
                {
                    return objLRTran.ReturnError(objLR, "更新微信是否叶子节点字段失败");
                }
            }

            return objLRTran.ReturnSuccess();
        }

        #endregion

        #region 邮费模板
        /// <summary>
        /// Lists express templates by an optional name substring. Assumer and Valuation filter only
        /// when greater than 0. Rows are ordered by template name, with no paging.
        /// </summary>
        public LeopardReturn QueryExpressTemplateList(string ExpressTemplateName, int Assumer, int Valuation)
        {
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                LeopardRemotingRequest objRemotingRequest = new LeopardRemotingRequest(this);
                objRemotingRequest.AddNonRefRequestField("ExpressTemplateName", ExpressTemplateName);
                objRemotingRequest.AddNonRefRequestField("Assumer", Assumer);
                objRemotingRequest.AddNonRefRequestField("Valuation", Valuation);
                return objRemotingRequest.Call();
            }

            string strWhere = "1=1 ";
            if (string.IsNullOrEmpty(ExpressTemplateName) == false)
                strWhere += string.Format(" and a.WeiXinExpressTemplateName like '%{0:S}%'", EscapeSqlValue(ExpressTemplateName));
            // The numeric filters are spliced with {0:D}, so they need no quoting.
            if (Assumer > 0)
                strWhere += string.Format(" and a.Assumer = {0:D}", Assumer);
            if (Valuation > 0)
                strWhere += string.Format(" and a.Valuation = {0:D}", Valuation);

            string strSQL = "select a.* from WX_ExpressTemplate a where {0:S} order by a.WeiXinExpressTemplateName";
            strSQL = string.Format(strSQL, strWhere);
            return DatabaseFactory.GetCurrent().GetDataTable(strSQL);


        }

        /// <summary>
        /// Lists per-template fee rows together with template fields. ExpressTemplateID filters on
        /// the fee row's local key, while WeiXinExpressTemplateID filters on the joined template.
        /// Each numeric filter is skipped at 0 or below, and ExpressType when it is null or empty.
        /// Rows are ordered by template, express type and fee type.
        /// </summary>
        public LeopardReturn QueryExpressTemplateTopFeeList(int ExpressTemplateID, 
            int WeiXinExpressTemplateID, string ExpressType, int TopFeeType)
        {
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                LeopardRemotingRequest objRemotingRequest = new LeopardRemotingRequest(this);
                objRemotingRequest.AddNonRefRequestField("ExpressTemplateID", ExpressTemplateID);
                objRemotingRequest.AddNonRefRequestField("WeiXinExpressTemplateID", WeiXinExpressTemplateID);
                objRemotingRequest.AddNonRefRequestField("ExpressType", ExpressType);
                objRemotingRequest.AddNonRefRequestField("TopFeeType", TopFeeType);
                return objRemotingRequest.Call();
            }

            string strWhere = "1=1 ";
            if (ExpressTemplateID > 0)
                strWhere += string.Format(" and a.ExpressTemplateID = {0:D}", ExpressTemplateID);
            if (WeiXinExpressTemplateID > 0)
                strWhere += string.Format(" and b.WeiXinExpressTemplateID = {0:D}", WeiXinExpressTemplateID);
             if (string.IsNullOrEmpty(ExpressType) ==false)
                strWhere += string.Format(" and a.ExpressType = '{0:S}'", EscapeSqlValue(ExpressType));
            if (TopFeeType > 0)
                strWhere += string.Format(" and a.TopFeeType = {0:D}", TopFeeType);

            // Because of the left join, fee rows without a template still appear with null
            // template columns, unless the WeiXinExpressTemplateID filter is used, which excludes
            // them.
            string strSQL = "select a.*,b.WeiXinExpressTemplateID,b.WeiXinExpressTemplateName,b.Assumer,b.Valuation "
                +" from WX_ExpressTemplateTopFee a "
                + " left join WX_ExpressTemplate b on a.ExpressTemplateID=b.ExpressTemplateID "
                +" where {0:S} order by a.ExpressTemplateID,a.ExpressType,a.TopFeeType";
            strSQL = string.Format(strSQL, strWhere);
            return DatabaseFactory.GetCurrent().GetDataTable(strSQL);
        }

        /// <summary>
        /// Saves a single row without a transaction. An ExpressTemplateID of 0 inserts and any
        /// other value updates by identity; either failure is returned with one save-failed
        /// message.
        /// </summary>
        public LeopardReturn SaveExpressTemplate(WX_ExpressTemplate ExpressTemplate)
        {

            if (LeopardConfigs.IsRemotingConnectMode)
            {
                LeopardRemotingRequest objRemotingRequest = new LeopardRemotingRequest(this);
                objRemotingRequest.AddNonRefRequestField("ExpressTemplate", ExpressTemplate);
                return objRemotingRequest.Call();
            }


            LeopardReturn objLR;
            LeopardReturn objLRTran = new LeopardReturn();

            if (ExpressTemplate.ExpressTemplateID == 0)
            {
                // Insert and UpdateByIdentity receive no TransactionWork here, because the save is
                // a single statement.
                objLR = ExpressTemplate.x.Insert();               
            }
            else
            {
                objLR = ExpressTemplate.x.UpdateByIdentity();
                
            }

            if (objLR.IsUnSuccess())
            {
                return objLRTran.ReturnError(objLR,"保存邮费模板失败");
            }

            return objLRTran.ReturnSuccess();
        }

        /// <summary>
        /// Deletes the template row and then all of its WX_ExpressTemplateTopFee rows, inside one
        /// transaction attached to objLRTran.
        /// </summary>
        public LeopardReturn DeleteExpressTemplate(int ExpressTemplateID)
        {
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                LeopardRemotingRequest objRemotingRequest = new LeopardRemotingRequest(this);
                objRemotingRequest.AddNonRefRequestField("ExpressTemplateID", ExpressTemplateID);
                return objRemotingRequest.Call();
            }

            LeopardReturn objLR;
            LeopardReturn objLRTran = new LeopardReturn();
            TransactionWork objTransactionWork = DatabaseFactory.GetCurrent().GetTransactionWork();

            objLRTran.SetTransactionWork(objTransactionWork);
            objTransactionWork.BeginTransition();

            //先删除主题
            string strSQL = string.Format("delete from WX_ExpressTemplate where ExpressTemplateID={0:D}",
                ExpressTemplateID);
            // The template row goes first, then its fee rows. Both statements run on
            // objTransactionWork.
            objLR = objTransactionWork.ExecuteNonQuery(strSQL);
            if (objLR.IsUnSuccess())
            {
                return objLRTran.ReturnError(objLR, "删除邮费模板记录失败");
            }

            //再删除明细
             strSQL = string.Format("delete from WX_ExpressTemplateTopFee where ExpressTemplateID={0:D}",
                ExpressTemplateID);
            // The fee rows are matched by the same ExpressTemplateID as the template row deleted
            // above.
            objLR = objTransactionWork.ExecuteNonQuery(strSQL);
            if (objLR.IsUnSuccess())
            {
                return objLRTran.ReturnError(objLR, "删除邮费模板具体费用记录失败");
            }

            return objLRTran.ReturnSuccess();
        }

        /// <summary>
        /// Applies the same insert-or-update rule as SaveExpressTemplate, keyed on
        /// ExpressTemplateTopFeeID, also without a transaction.
        /// </summary>
        public LeopardReturn SaveExpressTemplateTopFee(WX_ExpressTemplateTopFee ExpressTemplateTopFee)
        {

            if (LeopardConfigs.IsRemotingConnectMode)
            {
                LeopardRemotingRequest objRemotingRequest = new LeopardRemotingRequest(this);
                objRemotingRequest.AddNonRefRequestField("ExpressTemplateTopFee", ExpressTemplateTopFee);
                return objRemotingRequest.Call();
            }


            LeopardReturn objLR;
            LeopardReturn objLRTran = new LeopardReturn();

            if (ExpressTemplateTopFee.ExpressTemplateTopFeeID == 0)
            {
                objLR = ExpressTemplateTopFee.x.Insert();
            }
            else
            {
                objLR = ExpressTemplateTopFee.x.UpdateByIdentity();

            }

            if (objLR.IsUnSuccess())
            {
                return objLRTran.ReturnError(objLR, "保存邮费模板具体费用失败");
            }

            return objLRTran.ReturnSuccess();
        }

        /// <summary>
        /// Deletes one fee row by its own ID.
        /// </summary>
        public LeopardReturn DeleteExpressTemplateTopFee(int ExpressTemplateTopFeeID)
        {
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                LeopardRemotingRequest objRemotingRequest = new LeopardRemotingRequest(this);
                objRemotingRequest.AddNonRefRequestField("ExpressTemplateTopFeeID", ExpressTemplateTopFeeID);
                return objRemotingRequest.Call();
            }

            LeopardReturn objLR;
            LeopardReturn objLRTran = new LeopardReturn();

            string strSQL = string.Format("delete from WX_ExpressTemplateTopFee where ExpressTemplateTopFeeID={0:D}",
               ExpressTemplateTopFeeID);
            // The statement runs directly on DatabaseFactory.GetCurrent(), because a single delete
            // needs no TransactionWork.
            objLR = DatabaseFactory.GetCurrent().ExecuteNonQuery(strSQL);
            if (objLR.IsUnSuccess())
            {
                return objLRTran.ReturnError(objLR, "删除邮费模板具体费用具体费用记录失败");
            }

            return objLRTran.ReturnSuccess();
        }
        #endregion
    }


}
