using System;
using System.IO;
using System.Data.Common;
using System.Collections;
using System.Web;  
using System.Data;
using Leopard.Data;
using Leopard.Util;
using Leopard.Cache;
using Leopard.Remoting;
using SolroTia.Core;


namespace SolroTia.PSIF.Core
{
    /// <summary>
    /// 基础信息实现
    /// </summary>
    public class BasicImpl :  LeopardRemotingService
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public BasicImpl()
        { 
        }


        #region 登录处理方法
        /// <summary>
        /// 登录
        /// </summary>
        /// <param name="Parameter">登录参数</param> 
        public LeopardReturn Login(SolroTiaLoginParameter Parameter)
        {
            //函数开始
            //远程请求
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                 // In remoting connect mode the whole login, including session, cache and context
                 // creation, happens on the remote side; the parameter object travels under the
                 // name "Parameter" and the remote LeopardReturn is handed back unchanged.
                 LeopardRemotingRequest request = new LeopardRemotingRequest(this);
                 request.AddNonRefRequestField("Parameter", Parameter);
                 return request.Call();
            }
            //定义变量
            LeopardReturn baseReturn = new LeopardReturn();
            // OperatorID stays 0 unless the query returns a row, and 0 is later read as
            // "credentials did not match", so a stored operator whose ID is 0 could never log in.
            int OperatorID = 0;       
            LeopardReturn factoryReturn;
            DataTable dataTable=null;
            //从数据库读取操作员
            Hashtable paramTable = new Hashtable();
            // DomainID, OperatorNo and Password must all match one row; all three are sent as
            // named parameters rather than pasted into the SQL text.
            paramTable["DomainID"] = Parameter.DomainID;
            // A null login name or password becomes an empty string, so the parameter value is
            // never null and a null input can only match an operator whose stored value is empty.
            paramTable["OperatorNo"] = Parameter.LoginName ?? string.Empty;
            paramTable["Password"] = Parameter.LoginPassword ?? string.Empty;
            string sql = "select OperatorID from LPD_Operator where DomainID=@DomainID and OperatorNo=@OperatorNo and Password=@Password";
            // GetDataTable fills dataTable through the out parameter; a database failure is
            // reported as a query failure, separate from the "wrong name or password" case below.
            factoryReturn = DatabaseFactory.GetCurrent().GetDataTable(sql, paramTable, out dataTable);
            if (factoryReturn.IsUnSuccess())
            {
                return baseReturn.ReturnError(factoryReturn, "查询操作员信息失败");
            }
            // Only the first column of the first row is used; if several operators matched,
            // whichever row the database returns first decides the ID.
            if (dataTable != null && dataTable.Rows.Count > 0)
            {
                OperatorID = Convert.ToInt32(dataTable.Rows[0][0]);
            }
            
            // Both "no row found" and "row with ID 0" end here with error code "0001", so callers
            // cannot tell a wrong name from a wrong password.
            if (OperatorID == 0)
            {
                return baseReturn.ReturnError("0001", "用户名或者密码错误");
            }
            // The found ID is written back into the caller's parameter object because
            // CreateSession below receives that same object.
            Parameter.OperatorID = OperatorID;
           
            //设置会话缓存
            if (LeopardConfigs.ApplicationRole == EApplicationRole.Server)
            {
                //设置会话ID,因为认证码错误的会话ID是一个新创建的会话，不能用于使用缓存，只有登录成功的会话id才可以使用缓存
                if (LeopardConfigs.ApplicationType == EApplicationType.Web)
                {
                   // For a Web application the ASP.NET session ID of the current request is
                   // returned; this needs HttpContext.Current with session state enabled when
                   // Login runs.
                   baseReturn.SetValue("SessionID", HttpContext.Current.Session.SessionID);
                }else
                {
                    // Outside Web applications the operator ID stands in for the session ID, so
                    // two logins by the same operator return the same SessionID value.
                    baseReturn.SetValue("SessionID", OperatorID);
                }

                //创建会话
                factoryReturn = SolroTiaSession.CreateSession(Parameter);
                
                // Session, domain cache and application context are created in that order; each
                // step runs only if the previous one succeeded, so a failure leaves the earlier
                // steps done and the later ones not attempted.
                if (factoryReturn.IsUnSuccess())
                {
                    return baseReturn.ReturnError(factoryReturn, "创建会话失败");
                }
                
                // 创建域缓存
                factoryReturn = PSIFServerCacheManager.CreateDomainCache();
                
                if (factoryReturn.IsUnSuccess())
                {
                    return baseReturn.ReturnError(factoryReturn, "创建域缓存失败");
                }
                
                //创建应用上下文
                factoryReturn = SolroTiaSession.CreateContext();
                
                if (factoryReturn.IsUnSuccess())
                {
                    return baseReturn.ReturnError(factoryReturn, "创建上下文失败");
                }         
            }
            // OperatorID is put on the result in every local path that reaches success, including
            // non-server roles that skip the session block.
            baseReturn.SetValue("OperatorID", OperatorID);
            return baseReturn.ReturnSuccess();
        }
        
        /// <summary>
        /// 更新会话
        /// </summary>
        /// <param name="OperatorID">操作员ID</param>
        public LeopardReturn UpdateSession(int OperatorID)
        {
            //函数开始
            //远程请求
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                 // The operator ID is the only argument sent to the remote side.
                 LeopardRemotingRequest request = new LeopardRemotingRequest(this);
                 request.AddNonRefRequestField("OperatorID", OperatorID);
                 return request.Call();
            }
            LeopardReturn baseReturn = new LeopardReturn();
            // The remoting session context is rebuilt with the operator ID in decimal string form,
            // for example 15 becomes "15".
            LeopardReturn factoryReturn = LeopardRemotingSessionManager.Singleton.CreateContext(OperatorID.ToString());  
            //判断是否失败
            if (factoryReturn.IsUnSuccess())
            {
                return baseReturn.ReturnError(factoryReturn, "更新会话失败");
            }
            return baseReturn.ReturnSuccess();
        }   
        #endregion  
        

        #region 商品处理方法
        /// <summary>
        /// 查询商品列表
        /// </summary>
        /// <param name="ProductNo">商品编号</param>
        /// <param name="ProductName">商品名称</param>
        /// <param name="WordKey">ABC的首字母拼写</param>
        /// <param name="ProductCategoryID">商品类型ID</param>
        /// <param name="BarCode">条码</param>
        /// <param name="CommonFlag">常用商品标志</param>
        /// <param name="Status">商品状态</param>
        /// <param name="StartIndex">开始索引</param>
        /// <param name="MaxCount">最大数量</param> 
        /// <returns>返回表(商品ID、默认商品规格ID、商品编号、商品名称、商品类型、简称、英文名称、型号、规格、ABC的首字母拼写、产地、规格描述文本、商品品牌、图片文件名、超大量采购标记、超大量采购上限、包装单位描述、包装单位转换比率、是否启用保质期管理、保质期提前警戒天数、商品条形码、备用条形码、常用商品标志、商品状态、采取特定商品规格价格标志、零售价格、销售价格、最高进价、采购价格、平均进价、采购提醒下限、采购提醒上限、销售提醒下限、销售提醒上限、最近一次进价、商品默认货位、默认增值税率、商品毛重、商品净重、商品长度、商品宽度、商品高度、商品体积、最新成本计算日期、固定成本价、系统备注、是否启用商品SKU管理标志、商品SKU对、商品SKU文本)，如果失败则返回空</returns>
          public LeopardReturn QueryProductList(string ProductNo,string ProductName,string WordKey,int ProductCategoryID, string BarCode,int CommonFlag,int Status,int StartIndex, int MaxCount)
        {
            //函数开始
            //远程请求
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                 // All nine filter and paging arguments are forwarded under their parameter names.
                 LeopardRemotingRequest request = new LeopardRemotingRequest(this);
                 request.AddNonRefRequestField("ProductNo", ProductNo);
                 request.AddNonRefRequestField("ProductName", ProductName);
                 request.AddNonRefRequestField("WordKey", WordKey);
                 request.AddNonRefRequestField("ProductCategoryID", ProductCategoryID);
                 request.AddNonRefRequestField("BarCode", BarCode);
                 request.AddNonRefRequestField("CommonFlag", CommonFlag);
                 request.AddNonRefRequestField("Status", Status);
                 request.AddNonRefRequestField("StartIndex", StartIndex);
                 request.AddNonRefRequestField("MaxCount", MaxCount);
                 return request.Call();
            }
            //定义变量
            LeopardReturn baseReturn = new LeopardReturn();
            // ReturnTable starts as null and is filled by GetDataTable through its out parameter.
            DataTable ReturnTable=null;
            Hashtable paramTable = new Hashtable();
            // Every parameter is filled even when its condition is not appended below; only the
            // names that appear in the final SQL text are used by the query.
            paramTable["DomainID"] = LeopardFactory.GetDomainID();
            // Name-like filters are wrapped in % for a contains match, for example ProductNo "A1"
            // becomes "%A1%"; a null input gives "%%", but the matching condition is skipped in
            // that case anyway.
            paramTable["ProductNo"] = "%"+ProductNo+"%";
            paramTable["ProductName"] = "%"+ProductName+"%";
            paramTable["WordKey"]="%"+WordKey+"%";
            paramTable["ProductCategoryID"] = ProductCategoryID;
            // The bar code is matched exactly, without wildcards, unlike number, name and word
            // key.
            paramTable["BarCode"] =BarCode;
            paramTable["CommonFlag"] = CommonFlag;
            paramTable["Status"] = Status;
            // Left joins keep products whose default spec, brand or category row is missing; the
            // joined columns are then null.
            string strSql = @"select a.*,b.ProductSpecID,b.ProductSpecText,b.ProductSkuPairValue,c.ProductBrandName,d.ProductCategoryName from BSC_Product a 
 left join BSC_ProductSpec b on a.DomainID=b.DomainID and a.DefaultProductSpecID=b.ProductSpecID
 left join BSC_ProductBrand c on a.DomainID=c.DomainID and a.ProductBrandID=c.ProductBrandID
 left join BSC_ProductCategory d on a.DomainID=d.DomainID and a.ProductCategoryID=d.ProductCategoryID ";
            // The domain condition is always present, so each later condition can start with "
            // and".
            strSql = strSql + " where a.DomainID=@DomainID";
            // Each text filter is applied only when non-empty; passing null or "" for all of them
            // returns every product of the domain.
            if (!string.IsNullOrEmpty(ProductNo)) strSql = strSql + " and a.ProductNo like @ProductNo";
            if (!string.IsNullOrEmpty(ProductName)) strSql = strSql + " and a.ProductName like @ProductName";
            if (!string.IsNullOrEmpty(WordKey)) strSql = strSql + " and a.WordKey like @WordKey";
            if (!string.IsNullOrEmpty(BarCode)) strSql = strSql + " and a.BarCode = @BarCode";
            // CommonFlag -1 means "any"; every other value, including 0, filters on equality.
            if (CommonFlag != -1) strSql = strSql + " and a.CommonFlag = @CommonFlag";
            // Status is filtered only when positive, so 0 or a negative value returns products of
            // every status.
            if (Status > 0) strSql = strSql + " and a.Status = @Status";
            // The category condition is produced by the category cache against the join alias "d",
            // so the alias of BSC_ProductCategory in the SQL above must stay "d".
            strSql = strSql + SolroTiaFactory.GetProductCategoryCache().GetFilterSql(ProductCategoryID,"d");
            // StartIndex and MaxCount are handed to GetDataTable, which does the paging.
            LeopardReturn factoryReturn = DatabaseFactory.GetCurrent().GetDataTable(strSql, paramTable, StartIndex, MaxCount, out ReturnTable);
            if (factoryReturn.IsUnSuccess())
            {
                return baseReturn.ReturnError(factoryReturn, "查询商品列表失败");
            }
            // The SKU config cache adds the SKU text to the rows, which the fixed SQL cannot
            // produce; this runs on every successful query, including an empty result.
            LeopardReturn supplyReturn =PSIFFactory.GetProductSkuConfigCache().SupplyProductSkuPairTextToDataTable(ReturnTable, false);
            if (supplyReturn.IsUnSuccess())
            {
                return supplyReturn.ReturnError(supplyReturn, "补充商品SKU对文本失败");
            }
            // The table reaches the caller through ReturnTable on the result, not through an out
            // parameter.
            baseReturn.ReturnTable = ReturnTable;
            return baseReturn.ReturnSuccess();
        }
        
        /// <summary>
        /// 查询商品数量
        /// </summary>
        /// <param name="ProductNo">商品编号</param>
        /// <param name="ProductName">商品名称</param>
        /// <param name="WordKey">ABC的首字母</param>
        /// <param name="ProductCategoryID">商品类型ID</param>
        /// <param name="BarCode">条码</param>
        /// <param name="CommonFlag">常用商品标志</param>
        /// <param name="Status">商品状态</param>
        public LeopardReturn QueryProductCount(string ProductNo,string ProductName,string WordKey,int ProductCategoryID, string BarCode,int CommonFlag,int Status)
        {
            //函数开始
            //远程请求
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                 // Only the seven filters are forwarded; there are no paging arguments for a
                 // count.
                 LeopardRemotingRequest request = new LeopardRemotingRequest(this);
                 request.AddNonRefRequestField("ProductNo", ProductNo);
                 request.AddNonRefRequestField("ProductName", ProductName);
                 request.AddNonRefRequestField("WordKey", WordKey);
                 request.AddNonRefRequestField("ProductCategoryID", ProductCategoryID);
                 request.AddNonRefRequestField("BarCode", BarCode);
                 request.AddNonRefRequestField("CommonFlag", CommonFlag);
                 request.AddNonRefRequestField("Status", Status);
                 return request.Call();
            }
            //定义变量
            Hashtable paramTable = new Hashtable();
            // The parameters and conditions mirror QueryProductList; if one method's filters
            // change, the other must change the same way or counts and pages disagree.
            paramTable["DomainID"] = LeopardFactory.GetDomainID();
            paramTable["ProductNo"] = "%"+ProductNo+"%";
            paramTable["ProductName"] = "%"+ProductName+"%";
            paramTable["WordKey"]="%"+WordKey+"%";
            paramTable["ProductCategoryID"] = ProductCategoryID;
            paramTable["BarCode"]=BarCode;
            paramTable["CommonFlag"] = CommonFlag;
            paramTable["Status"] = Status;
            // Only the category table is joined because the category filter fragment refers to
            // alias "d"; the spec and brand joins are not needed to count.
            string strSql = @"select count(*) from BSC_Product a 
 left join BSC_ProductCategory d on a.DomainID=d.DomainID and a.ProductCategoryID=d.ProductCategoryID ";
            strSql = strSql + " where a.DomainID=@DomainID";
            if (!string.IsNullOrEmpty(ProductNo)) strSql = strSql + " and a.ProductNo like @ProductNo";
            if (!string.IsNullOrEmpty(ProductName)) strSql = strSql + " and a.ProductName like @ProductName";
            if (!string.IsNullOrEmpty(WordKey)) strSql = strSql + " and a.WordKey like @WordKey";
            if (!string.IsNullOrEmpty(BarCode)) strSql = strSql + " and a.BarCode = @BarCode";
            if (CommonFlag != -1) strSql = strSql + " and a.CommonFlag = @CommonFlag";
            if (Status > 0) strSql = strSql + " and a.Status = @Status";
            // Same category fragment as in QueryProductList, again against alias "d".
            strSql=strSql+SolroTiaFactory.GetProductCategoryCache().GetFilterSql(ProductCategoryID,"d");
            // The ExecuteScalar result is returned as is, so the count is read from that
            // LeopardReturn by the caller.
            return DatabaseFactory.GetCurrent().ExecuteScalar(strSql, paramTable);
        }
 
        /// <summary>
        /// 查询商品
        /// </summary>
        /// <param name="ProductNo">商品编号</param> 
        /// <returns>返回表(商品ID、默认商品规格ID、商品编号、商品名称、商品类型、简称、英文名称、型号、规格、ABC的首字母拼写、产地、规格描述文本、商品品牌、图片文件名、超大量采购标记、超大量采购上限、包装单位描述、包装单位转换比率、是否启用保质期管理、保质期提前警戒天数、商品条形码、备用条形码、常用商品标志、商品状态、采取特定商品规格价格标志、零售价格、销售价格、最高进价、采购价格、平均进价、采购提醒下限、采购提醒上限、销售提醒下限、销售提醒上限、最近一次进价、商品默认货位、默认增值税率、商品毛重、商品净重、商品长度、商品宽度、商品高度、商品体积、最新成本计算日期、固定成本价、系统备注、是否启用商品SKU管理标志、商品SKU对、商品SKU文本)，如果失败则返回空</returns>
        public LeopardReturn QueryProduct(string ProductNo)
        {
            //函数开始
            //远程请求
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                 // Only the product number is forwarded.
                 LeopardRemotingRequest request = new LeopardRemotingRequest(this);
                 request.AddNonRefRequestField("ProductNo", ProductNo);
                 return request.Call();
            }
            Hashtable paramTable = new Hashtable();
            paramTable["DomainID"] = LeopardFactory.GetDomainID();
            // ProductNo is matched exactly here, unlike the contains match in QueryProductList.
            paramTable["ProductNo"] = ProductNo; 
            //定义变量
            LeopardReturn baseReturn = new LeopardReturn();
            DataTable ReturnTable=null;
            // This query joins spec and brand but not category, so the result has no category name
            // column.
            string strSql = @"select a.*,b.ProductSpecID,b.ProductSpecText,b.ProductSkuPairValue,c.ProductBrandName from BSC_Product a 
 left join BSC_ProductSpec b on a.DomainID=b.DomainID and a.DefaultProductSpecID=b.ProductSpecID 
 left join BSC_ProductBrand c on a.DomainID=c.DomainID and a.ProductBrandID=c.ProductBrandID 
 where a.DomainID=@DomainID and a.ProductNo=@ProductNo";
            // No matching row is not an error; the caller gets success with an empty table.
            LeopardReturn factoryReturn = DatabaseFactory.GetCurrent().GetDataTable(strSql, paramTable, out ReturnTable);
            if (factoryReturn.IsUnSuccess())
            {
                return baseReturn.ReturnError(factoryReturn, "查询商品失败");
            }
            // SKU text is added the same way as in QueryProductList.
            LeopardReturn supplyReturn =PSIFFactory.GetProductSkuConfigCache().SupplyProductSkuPairTextToDataTable(ReturnTable, false);
            if (supplyReturn.IsUnSuccess())
            {
                return supplyReturn.ReturnError(supplyReturn, "补充商品SKU对文本失败");
            }
            baseReturn.ReturnTable = ReturnTable;
            return baseReturn.ReturnSuccess();
        }
        
        
        /// <summary>
        /// 根据条码查询商品
        /// </summary>
        /// <param name="BarCode">条码</param> 
        public LeopardReturn QueryProductsByBarCode(string BarCode)
        {
            //函数开始
            //远程请求
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                 // Only the bar code is forwarded.
                 LeopardRemotingRequest request = new LeopardRemotingRequest(this);
                 request.AddNonRefRequestField("BarCode", BarCode);
                 return request.Call();
            }
            //定义变量
            LeopardReturn baseReturn = new LeopardReturn();
            Hashtable paramTable = new Hashtable();
            paramTable["DomainID"] = LeopardFactory.GetDomainID();
            // BarCode is only referenced in the SQL when non-empty.
            paramTable["BarCode"] = BarCode; 
            DataTable ReturnTable=null;
            // The select list matches QueryProduct, so both methods return the same columns.
            string strSql = @"select a.*,b.ProductSpecID,b.ProductSpecText,b.ProductSkuPairValue,c.ProductBrandName from BSC_Product a 
 left join BSC_ProductSpec b on a.DomainID=b.DomainID and a.DefaultProductSpecID=b.ProductSpecID 
 left join BSC_ProductBrand c on a.DomainID=c.DomainID and a.ProductBrandID=c.ProductBrandID 
 where a.DomainID=@DomainID";
            // With an empty or null bar code no bar code condition is added and every product of
            // the domain is returned.
            if (!string.IsNullOrEmpty(BarCode)) strSql = strSql + " and a.BarCode = @BarCode";
            LeopardReturn factoryReturn = DatabaseFactory.GetCurrent().GetDataTable(strSql, paramTable,out ReturnTable);
            if (factoryReturn.IsUnSuccess())
            {
                return baseReturn.ReturnError(factoryReturn, "查询商品失败");
            }
            // SKU text is added as in the other product queries.
            LeopardReturn supplyReturn =PSIFFactory.GetProductSkuConfigCache().SupplyProductSkuPairTextToDataTable(ReturnTable, false);
            if (supplyReturn.IsUnSuccess())
            {
                return supplyReturn.ReturnError(supplyReturn, "补充商品SKU对文本失败");
            }
            baseReturn.ReturnTable = ReturnTable;
            return baseReturn.ReturnSuccess();
        }
        
       /// <summary>
        /// 保存商品
        /// </summary>
        /// <param name="Product">商品</param>      
        /// <param name="ProductSpec">商品默认规格</param> 
        /// <param name="ProductSkuInfoList">商品SKU信息列表(数组元素类型SolroTia.Core.BSC_ProductSkuInfo)</param> 
        public LeopardReturn SaveProduct(BSC_Product Product,BSC_ProductSpec ProductSpec,ArrayList ProductSkuInfoList)
        {
            //函数开始
            //远程请求
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                 // The three objects go through AddRefRequestField, while plain values elsewhere
                 // use AddNonRefRequestField.
                 LeopardRemotingRequest request = new LeopardRemotingRequest(this);
                 request.AddRefRequestField("Product", Product);
                 request.AddRefRequestField("ProductSpec", ProductSpec);
                 request.AddRefRequestField("ProductSkuInfoList", ProductSkuInfoList);
                 return request.Call();
            }
            
             // One transaction covers the product row, default spec, SKU rows, initial stock and
             // category-brand link written by SaveProductT.
             TransactionWork transaction = DatabaseFactory.GetCurrent().GetTransactionWork();

                //定义变量
            LeopardReturn baseReturn = new LeopardReturn(transaction);
            
            // The transaction is attached to baseReturn at construction and begun here; this
            // method never calls Commit or Rollback itself.
            transaction.BeginTransition();


                //调用功能服务
            LeopardReturn factoryReturn = SaveProductT(transaction, Product, ProductSpec, ProductSkuInfoList);
            if (factoryReturn.IsUnSuccess())
            {
                // No extra message is added, so the caller sees SaveProductT's own error text.
                return baseReturn.ReturnError(factoryReturn);
            }

    
          // Success is returned through the object that holds the transaction.
          return baseReturn.ReturnSuccess();
        }

        /// <summary>
        /// 保存商品
        /// </summary>
        /// <param name="Product">商品</param>      
        /// <param name="ProductSpec">商品默认规格</param> 
        /// <param name="ProductSkuInfoList">商品SKU信息列表(数组元素类型SolroTia.Core.BSC_ProductSkuInfo)</param> 
        public LeopardReturn SaveProductT(TransactionWork transactionWork, BSC_Product Product,BSC_ProductSpec ProductSpec,ArrayList ProductSkuInfoList)
        {
            // strSql is only used by the update branch's spec count.
            string strSql;
            LeopardReturn factoryReturn;
            LeopardReturn baseReturn=new LeopardReturn();
            
            // A logged-in user context is required because its operator ID is stamped on the
            // record and its warehouse is used for initial stock.
            SolroTiaUserContext UserContext=SolroTiaFactory.GetSolroTiaUserContext();
            //不能保存用户为空的操作
            if (UserContext == null)
            {
                return baseReturn.ReturnError("用户未登录");
            }
            //不能保存商品编号为空的数据
            if (string.IsNullOrEmpty(Product.ProductNo))
            {
                // The product number is the business key that the Exist check below looks up, so
                // it must be present for both add and update.
                return baseReturn.ReturnError("商品编号不能为空");
            }
            // Update time and operator are refreshed on every save, add or update.
            Product.LastUpdateTime = DateTime.Now;
            Product.LastUpdateOperatorID = UserContext.Operator.OperatorID;
            // The word key is always recomputed from ProductName by the word key cache, so any
            // WordKey the caller set is replaced.
            Product.WordKey=LeopardFactory.GetWordKeyCache().GetWordKeyDigest(Product.ProductName);
            // FixedCostPrice always follows PurchasePrice on save; SaveProductPrice keeps the same
            // rule.
            Product.FixedCostPrice = Product.PurchasePrice;
            //增加记录
            if (Product.ProductID == 0)
            {
                //如果商品编号已经存在
                if (Product.x.Exist(transactionWork))
                {
                    // The existence check runs inside the save's transaction; a product number
                    // already in use stops the add before any row is written.
                    return baseReturn.ReturnError("商品编号已经存在");
                }
                // A new product with Status 0 is stored with Status 1; any other status value is
                // kept.
                if (Product.Status == 0) Product.Status = 1;
                // A new product starts with last and average cost equal to its purchase price;
                // later changes come from UpdateProductPurchasePrice.
                Product.LastCostPrice = Product.PurchasePrice;
                Product.AverageCostPrice = Product.PurchasePrice;
                Product.CreateTime = DateTime.Now;
                Product.CreateOperatorID = UserContext.Operator.OperatorID;
                //插入商品记录
                factoryReturn = Product.x.Insert(transactionWork);
                // After the insert, Product.ProductID is copied into the spec and SKU rows below,
                // so they are linked by the ID the product holds after Insert.
                if (factoryReturn.IsUnSuccess())
                {
                    return baseReturn.ReturnError(factoryReturn,"插入商品记录失败");
                }
                //插入商品默认规格
                ProductSpec.ProductID = Product.ProductID;
                // The first spec of a new product is always the default one, whatever flag the
                // caller set.
                ProductSpec.DefaultFlag = 1;
                // The spec is inserted after the product so that it can carry the product's ID.
                factoryReturn = ProductSpec.x.Insert(transactionWork);
                if (factoryReturn.IsUnSuccess())
                {
                    return baseReturn.ReturnError(factoryReturn,"插入默认商品规格记录失败");
                }
                //插入商品SKU信息
                if(Product.MultiSpecFlag==1&&PSIFParameter.EnableProductSku==1&&ProductSkuInfoList!=null&&ProductSkuInfoList.Count>0)
                {
                    // SKU rows are written only when the product is multi-spec, the global
                    // EnableProductSku parameter is 1 and the list is non-empty; otherwise the
                    // list is ignored. Each element is cast to BSC_ProductSkuInfo, so an element
                    // of another type throws InvalidCastException.
                    foreach(BSC_ProductSkuInfo info in ProductSkuInfoList)
                    {
                        // Each SKU row gets the new product's ID before its insert.
                        info.ProductID =Product.ProductID;
                        factoryReturn =info.x.Insert(transactionWork);
                        if (factoryReturn.IsUnSuccess())
                        {
                            return baseReturn.ReturnError(factoryReturn,"插入商品SKU信息失败");
                        }
                    }
                }
                //更新商品的默认商品规格ID
                Product.DefaultProductSpecID = ProductSpec.ProductSpecID;
                // The product row is written a second time because DefaultProductSpecID is only
                // known after the spec insert; this order of product, spec, product again is
                // needed.
                factoryReturn = Product.x.UpdateByIdentity(transactionWork);
                if (factoryReturn.IsUnSuccess())
                {
                    return baseReturn.ReturnError(factoryReturn,"修改商品记录的默认商品规格ID失败");
                }
                //插入初始库存
                if (ProductSpec.StockInitQuantity > 0)
                {
                    // Initial stock is booked only for a positive StockInitQuantity; 0 or a
                    // negative value adds no stock change.
                    IVT_ProductStockChangeRequest StockChangeParameter = new IVT_ProductStockChangeRequest();
                    // The stock change is booked against the new default spec.
                    StockChangeParameter.ProductSpecID = Product.DefaultProductSpecID;
                    // Stock is placed in the warehouse of the current user context.
                    StockChangeParameter.WarehouseID = SolroTiaFactory.GetSolroTiaUserContext().Warehouse.WarehouseID;
                    // ProductStockID is given the spec ID, the same way SaveLargessExchanges does.
                    StockChangeParameter.ProductStockID = ProductSpec.ProductSpecID;
                    StockChangeParameter.ChangeType = (int)EProductStockChangeType.StockInit;
                    // ChangeDate is the date string produced by DateTimeUtil.GetDateString at the
                    // time of the save.
                    StockChangeParameter.ChangeDate =DateTimeUtil.GetDateString();
                    // With UseSpecPriceFlag 1 the spec's purchase price is used, otherwise the
                    // product's: product 10.00, spec 12.50 and flag 1 gives 12.50; with flag 0 it
                    // gives 10.00.
                    StockChangeParameter.ChangePrice = (Product.UseSpecPriceFlag == 1 ? ProductSpec.PurchasePrice : Product.PurchasePrice);
                    StockChangeParameter.ChangeQuantity = ProductSpec.StockInitQuantity;
                    StockChangeParameter.ChangeReason = string.Empty;
                    StockChangeParameter.AssoVoucherType = 0;
                    StockChangeParameter.AssoVoucherNo=string.Empty;
                    StockChangeParameter.AssoVoucherID = 0;
                    StockChangeParameter.OperatorID = SolroTiaFactory.GetSolroTiaUserContext().Operator.OperatorID;
                    StockChangeParameter.Status = 1;
                    // The inventory service receives the same TransactionWork, so the stock change
                    // is written in the same transaction as the product rows.
                    factoryReturn = PSIFFactory.GetInventoryImpl().SubmitProductStockChange(transactionWork,StockChangeParameter);
                    if (factoryReturn.IsUnSuccess())
                    {
                        return baseReturn.ReturnError(factoryReturn,"提交商品库存变动失败");
                    }
                }
            }
            else //修改记录
            {
                //当商品不是多规格商品时，检查商品规格数量 
                if(Product.MultiSpecFlag==0)
                {
                  // Only when the product is saved as single-spec are its spec rows counted; the
                  // IDs are formatted as integers into the SQL.
                  strSql = string.Format(@"select count(*) from BSC_ProductSpec where DomainID={0:D} and ProductID={1:D}", LeopardFactory.GetDomainID(), Product.ProductID);         
                 // The count runs inside the save's transaction.
                 factoryReturn = transactionWork.ExecuteScalar(strSql);
                 if (factoryReturn.IsUnSuccess())
                 {
                   return baseReturn.ReturnError(factoryReturn,  "查询商品规格数量失败");
                 }
                 int ProductSpecCount=factoryReturn.GetIntValue();
                 // For example a product with 3 spec rows cannot be switched to MultiSpecFlag 0;
                 // with exactly 1 spec the switch is allowed.
                 if (ProductSpecCount > 1)
                 {
                    return baseReturn.ReturnError("该商品存在多个商品规格，不能设置为单规格商品。\n请先删除非该商品所有默认商品规格！");
                 }
                }
                
                
                // The product row is updated before its spec row.
                factoryReturn = Product.x.UpdateByIdentity(transactionWork);
                if (factoryReturn.IsUnSuccess())
                {
                    // Return code "0001" from UpdateByIdentity gets its own "product unchanged"
                    // message, but the save still ends as an error.
                    if (factoryReturn.ReturnCode.Equals("0001"))
                    {
                        return baseReturn.ReturnError("商品没有变化不用更新");
                    }
                    return baseReturn.ReturnError(factoryReturn,"更新商品失败");
                }
                // The default spec is updated together with the product in the edit branch.
                factoryReturn = ProductSpec.x.UpdateByIdentity(transactionWork);
                if (factoryReturn.IsUnSuccess())
                {
                    // For the spec a "0001" result is ignored and the save goes on; any other
                    // failure stops it with a message that does not wrap factoryReturn.
                    if (!factoryReturn.ReturnCode.Equals("0001"))
                    {
                        return baseReturn.ReturnError("更新商品规格失败");
                    }
                }
            }
            //插入或更新关联关系
            BSC_ProductCategoryBrand CategoryBrand=new BSC_ProductCategoryBrand();
            // The category-brand link is saved after both the add and the edit path.
            CategoryBrand.ProductBrandID=Product.ProductBrandID;
            CategoryBrand.ProductCategoryID=Product.ProductCategoryID;
            // Brand ID 0 means no brand and skips the link with a fresh success; otherwise
            // SaveProductCategoryBrand runs in the same transaction.
            factoryReturn = Product.ProductBrandID == 0 ? LeopardReturn.ReturnNewSccess() : SolroTiaFactory.GetSolroTiaBasicImpl().SaveProductCategoryBrand(transactionWork, CategoryBrand);
            if (factoryReturn.IsUnSuccess())
            {
                return baseReturn.ReturnError(factoryReturn,"保存商品类型品牌关联失败");
            }
            //返回成功
            return baseReturn.ReturnSuccess();              
        }

        /// <summary>
        /// 删除商品
        /// </summary>
        /// <param name="ProductID">商品ID</param>
        public LeopardReturn DeleteProduct(int ProductID)
        {
            //函数开始
            //远程请求
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                 // Only the product ID is forwarded.
                 LeopardRemotingRequest request = new LeopardRemotingRequest(this);
                 request.AddNonRefRequestField("ProductID", ProductID);
                 return request.Call();
            }
            
            //定义变量
            LeopardReturn baseReturn = new LeopardReturn();
            string strSql;
            LeopardReturn factoryReturn;
            // The transaction is fetched now but begun only after the reference check passes, so
            // the check itself runs outside it.
            TransactionWork transaction = DatabaseFactory.GetCurrent().GetTransactionWork(); 

            // The detector is given the product ID and a list of table/column pairs that hold
            // ProductID; if Run is unsuccessful, nothing is deleted.
            ConjunctionDetector detector = new ConjunctionDetector();
            detector.AddSourceField("ProductID",ProductID);
            detector.AddTargetItem("SLS_OrderItem", "ProductID");
            detector.AddTargetItem("SLS_BillItem", "ProductID");
            detector.AddTargetItem("PCS_OrderItem", "ProductID");
            detector.AddTargetItem("PCS_BillItem", "ProductID");
            detector.AddTargetItem("BSC_Largess", "ProductID");
            detector.AddTargetItem("BSC_LargessExchangeItem", "ProductID");
            detector.AddTargetItem("BSC_ProductPoint", "ProductID");
            detector.AddTargetItem("IVT_ProductStock", "ProductID");
            detector.AddTargetItem("IVT_StockCheckItem", "ProductID");
            detector.AddTargetItem("IVT_StockInItem", "ProductID");
            detector.AddTargetItem("IVT_StockOutItem", "ProductID");
            detector.AddTargetItem("IVT_StockShiftItem", "ProductID");
            detector.AddTargetItem("IVT_ProductSplit", "ProductID");
            detector.AddTargetItem("IVT_ProductSplitItem", "ProductID");
            detector.AddTargetItem("IVT_ProductCombine", "ProductID");
            detector.AddTargetItem("IVT_ProductCombineItem", "ProductID");
            detector.AddTargetItem("IVT_StockProfitLossItem", "ProductID");
            factoryReturn = detector.Run();
            if (factoryReturn.IsUnSuccess())
            {
                // SetError is used here because the transaction is not yet attached to baseReturn.
                baseReturn.SetError(factoryReturn);
                return baseReturn;
            }
            // From here on the result object holds the transaction; the method itself never
            // commits or rolls back.
            baseReturn.SetTransactionWork(transaction);
            
            transaction.BeginTransition();

            //删除商品规格
            strSql = string.Format(@"delete from BSC_ProductSpec where DomainID={0:D} and ProductID={1:D}", LeopardFactory.GetDomainID(), ProductID);
            // Spec rows are deleted first, then SKU info and picture rows, and the product row
            // last.
            factoryReturn = transaction.ExecuteNonQuery(strSql);
            if (factoryReturn.IsUnSuccess())
            {
                return baseReturn.ReturnError(factoryReturn, "删除商品规格失败");
            }

            //删除商品SKU信息
            strSql = string.Format(@"delete from BSC_ProductSkuInfo where DomainID={0:D} and ProductID={1:D}", LeopardFactory.GetDomainID(), ProductID);
            factoryReturn = transaction.ExecuteNonQuery(strSql);
            if (factoryReturn.IsUnSuccess())
            {
                return baseReturn.ReturnError(factoryReturn, "删除商品SKU信息失败");
            }
            
            //删除商品图片
            strSql = string.Format(@"delete from BSC_ProductPicture where DomainID={0:D} and ProductID={1:D}", LeopardFactory.GetDomainID(), ProductID);
            // Only the picture rows are deleted; no file is touched by this method.
            factoryReturn = transaction.ExecuteNonQuery(strSql);
            if (factoryReturn.IsUnSuccess())
            {
                return baseReturn.ReturnError(factoryReturn, "删除商品图片失败");
            }
           
            //删除商品
            strSql = string.Format(@"delete from BSC_Product where DomainID={0:D} and ProductID={1:D}", LeopardFactory.GetDomainID(), ProductID);
            // The product row is deleted last, after its dependent rows.
            factoryReturn = transaction.ExecuteNonQuery(strSql);
            if (factoryReturn.IsUnSuccess())
            {
                return baseReturn.ReturnError(factoryReturn, "删除商品失败");
            }
          
            
            //返回成功
            return baseReturn.ReturnSuccess();                          
        }
        
        /// <summary>
        /// 更改商品状态
        /// </summary>
        /// <param name="ProductID">商品ID</param>
        /// <param name="Status">状态</param>
        public LeopardReturn ChangeProductStatus(int ProductID, int Status)
        {
            //函数开始
            //远程请求
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                 // Product ID and new status are forwarded.
                 LeopardRemotingRequest request = new LeopardRemotingRequest(this);
                 request.AddNonRefRequestField("ProductID", ProductID);
                 request.AddNonRefRequestField("Status", Status);
                 return request.Call();
            }
            //定义变量
            LeopardReturn baseReturn = new LeopardReturn();
            LeopardReturn factoryReturn;
            // Only the ID is set; SelectByIdentity fills the rest of the object.
            BSC_Product Product = new BSC_Product();
            Product.ProductID=ProductID;
            // This select and the update below run without a transaction; any failure of the load
            // is reported as "product does not exist".
            factoryReturn =Product.x.SelectByIdentity();
            if (factoryReturn.IsUnSuccess())
            {
                return baseReturn.ReturnError(factoryReturn, "商品不存在");
            }
            // Setting the status a product already has is an error; the message shows the status
            // text from the "EProductStatus" dictionary for the requested value.
            if (Product.Status == Status)
            {
                string msg = string.Format("该商品状态已经是{0:S}状态", LeopardFactory.GetDictCache().GetDictItemValue("EProductStatus",Status));
                return baseReturn.ReturnError(msg);
            }
            Product.Status = Status;
            // The whole loaded row is written back with the new status.
            factoryReturn = Product.x.UpdateByIdentity();
            if (factoryReturn.IsUnSuccess())
            {
                return baseReturn.ReturnError(factoryReturn, "更新商品状态失败");
            }
            return baseReturn.ReturnSuccess();
        }
        
        /// <summary>
        /// 更新商品采购价格
        /// </summary>
        /// <param name="transaction">事物工作对象</param>
        /// <param name="ProductID">商品ID</param>
        /// <param name="PurchasePrice">最新采购价格</param>
        /// <param name="Quantity">最新采购数量</param>
        public LeopardReturn UpdateProductPurchasePrice(TransactionWork transaction, int ProductID, double PurchasePrice, double Quantity)
        {
            //定义变量
            LeopardReturn baseReturn = new LeopardReturn();
            // This method has no remoting guard and takes the caller's transaction, so it is only
            // used by other server-side code.
            LeopardReturn factoryReturn;
            BSC_Product Product = new BSC_Product();
            Product.ProductID = ProductID;
            // The product is loaded inside the caller's transaction so it sees the caller's
            // uncommitted writes.
            factoryReturn = Product.x.SelectByIdentity(transaction);
             if (factoryReturn.IsUnSuccess())
            {
                return baseReturn.ReturnError(factoryReturn,"商品记录不存在");
            }
            // {0} is replaced by the database's null-replacement keyword, so both sums become 0
            // when no bill item matches; only items whose bill has status StockIn are counted.
            string strSql = "select {0:S}(sum(a.Price*a.Quantity), 0) as TotalAmount,{0:S}(sum(a.Quantity),0) as TotalQuantity " 
            +" from PCS_BillItem a left join PCS_Bill b on a.DomainID=b.DomainID and a.BillID=b.BillID "
            +" where a.DomainID={1:D} and a.ProductID={2:D} and b.Status={3:D}";
            // Domain ID, product ID and the StockIn status value are formatted as integers.
            strSql = string.Format(strSql, SqlKeyword.IsNull, LeopardFactory.GetDomainID(),ProductID,ESolroTiaBillStatus.StockIn);
            // ExecuteMultiScalar returns both named columns of the single result row.
            factoryReturn= transaction.ExecuteMultiScalar(strSql);
             if (factoryReturn.IsUnSuccess())
            {
                return baseReturn.ReturnError(factoryReturn,"查询历史采购价格汇总数据失败");
            }
            double TotalAmount = factoryReturn.GetDoubleValue("TotalAmount");
            double TotalQuantity = factoryReturn.GetDoubleValue("TotalQuantity");
            // The average is total amount divided by total quantity, rounded to 2 decimals: 100
            // units at 3.00 and 50 at 4.00 give 500 / 150 = 3.333, stored as 3.33. If either total
            // is 0 or less, the passed PurchasePrice is used; the passed price and quantity are
            // not added to the sums.
            Product.AverageCostPrice = (TotalQuantity > 0 && TotalAmount > 0) ? System.Math.Round(TotalAmount / TotalQuantity, 2) : PurchasePrice;
            // The last cost price changes only for a positive quantity; a zero-quantity call
            // updates only the average.
            if (Quantity > 0)
            {
                Product.LastCostPrice = PurchasePrice;
            }
            // The update runs in the caller's transaction.
            factoryReturn = Product.x.UpdateByIdentity(transaction);
            if (factoryReturn.IsUnSuccess())
            {
                return baseReturn.ReturnError(factoryReturn, "更新商品采购价格失败");
            }
            return baseReturn.ReturnSuccess();            
        }

        
        /// <summary>
        ///  更新所有商品词索引标签
        /// </summary>
        public LeopardReturn UpdateAllProductWordKey()
        {
            //远程请求
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                 // No arguments; the whole recalculation runs on the remote side.
                 LeopardRemotingRequest request = new LeopardRemotingRequest(this);
                 return request.Call();
            }

            //定义变量
            LeopardReturn baseReturn = new LeopardReturn();
            LeopardReturn factoryReturn;
            string strSql;
            DataTable dataTable;
            int ProductID;
            string ProductName;
            string WordKey;
            string WordKeyNew;
            // Error texts of single rows are collected here as the loop goes on.
            string ErrMsg=string.Empty;
            //查询记录
            strSql = string.Format("select ProductID,ProductName,WordKey from BSC_Product where DomainID={0:D}",LeopardFactory.GetDomainID());
            factoryReturn = DatabaseFactory.GetCurrent().GetDataTable(strSql,out dataTable);
             if (factoryReturn.IsUnSuccess())
            {
                return baseReturn.ReturnError(factoryReturn,"查询商品列表失败");
            }
            // Rows are handled one at a time; a row is written only when its word key changes.
            foreach(DataRow row in dataTable.Rows)
            {
                //获取变量
                ProductID=Convert.ToInt32(row["ProductID"]);
                // These casts need non-null values; a DBNull name or word key throws
                // InvalidCastException and ends the method.
                ProductName = (string)row["ProductName"];
                WordKey =(string)row["WordKey"];
                // The new key comes from the same word key cache that SaveProductT uses.
                WordKeyNew =LeopardFactory.GetWordKeyCache().GetWordKeyDigest(ProductName);
                //保存记录
                if (WordKey != WordKeyNew)
                {
                    //更新记录
                    strSql = string.Format("update BSC_Product set WordKey='{2:S}' where DomainID={0:D} and ProductID={1:D}",LeopardFactory.GetDomainID(),ProductID,(WordKeyNew ?? string.Empty).Replace("'", "''"));
                    // The new key is pasted into the SQL with single quotes doubled and null
                    // turned into ""; each update runs on its own, without a transaction.
                    factoryReturn = DatabaseFactory.GetCurrent().ExecuteNonQuery(strSql);
                    //判断是否成功
                    if (factoryReturn.IsUnSuccess())
                    {
                        // A failed update does not stop the loop; the method still returns success
                        // afterwards.
                        ErrMsg += string.Format("\n商品名称:{0:S},错误原因:{1:S}", ProductName, factoryReturn.ReturnMessage);
                    }
                }
            }
            //返回成功
            return baseReturn.ReturnSuccess();              
        }
        #endregion
        
        #region 商品SKU处理服务
        /// <summary>
        /// 保存商品SKU配置
        /// </summary>
        /// <param name="ProductSkuConfig">商品SKU配置</param>
        public LeopardReturn SaveProductSkuConfig(BSC_ProductSkuConfig ProductSkuConfig)
        {
            //请求服务
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                 // The config object is forwarded with AddRefRequestField.
                 LeopardRemotingRequest request = new LeopardRemotingRequest(this);
                 request.AddRefRequestField("ProductSkuConfig", ProductSkuConfig);
                 return request.Call();
            }
            //函数开始
            LeopardReturn returnValue=new LeopardReturn();
            // ProductSkuID 0 means a new record to insert; any other value updates the row with
            // that ID.
            LeopardReturn factoryReturn;
            //增加记录
            if (ProductSkuConfig.ProductSkuID == 0)
            {
                //插入记录                
                factoryReturn = ProductSkuConfig.x.Insert();
                if (factoryReturn.IsUnSuccess())
                {
                    return returnValue.ReturnError(factoryReturn,"插入商品SKU参数配置失败");
                }
            }
            else
            {
                //修改记录
                factoryReturn= ProductSkuConfig.x.UpdateByIdentity();
                if (factoryReturn.IsUnSuccess())
                {
                    return returnValue.ReturnError(factoryReturn,"更新商品SKU参数配置失败");
                }
            }
            return returnValue.ReturnSuccess();
        }

        /// <summary>
        /// 删除商品SKU配置
        /// </summary>
        /// <param name="ProductSkuID">商品SKU参数ID</param>
        public LeopardReturn DeleteProductSkuConfig(int ProductSkuID)
        {
            //请求服务
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                 // Only the ID is forwarded.
                 LeopardRemotingRequest request = new LeopardRemotingRequest(this);
                 request.AddNonRefRequestField("ProductSkuID", ProductSkuID);
                 return request.Call();
            }            
            //函数开始
            LeopardReturn returnValue=new LeopardReturn();
            string strSql;
            LeopardReturn factoryReturn;
            // First guard: any SKU info row that uses this ProductSkuID blocks the delete.
            strSql = string.Format(@"select count(*) from BSC_ProductSkuInfo where DomainID={0:D} and ProductSkuID = {1:D}", LeopardFactory.GetDomainID(), ProductSkuID);
            factoryReturn = DatabaseFactory.GetCurrent().ExecuteScalar(strSql);
            if (factoryReturn.IsUnSuccess())
            {
                return returnValue.ReturnError(factoryReturn,"检查商品SKU信息是否包含商品SKU参数配置失败");
            }
            // A count above 0 from either guard stops the delete before any row is removed.
            if (factoryReturn.GetIntValue() > 0)
            {
                return returnValue.ReturnError("该商品SKU配置已经被用于商品SKU信息");
            }
            // Spec pair text is searched as "id:value" pairs split by ';'; a ';' is put in front
            // so the first pair matches too. For "3:12;5:20", ID 5 searches "%;5:%" and matches
            // ";5:20", while ID 15 would not match it.
            strSql = string.Format(@"select count(*) from BSC_ProductSpec where DomainID={0:D} and concat(';',ProductSkuPairValue) like '%;{1:D}:%'", LeopardFactory.GetDomainID(), ProductSkuID);
            factoryReturn = DatabaseFactory.GetCurrent().ExecuteScalar(strSql);
            if (factoryReturn.IsUnSuccess())
            {
                return returnValue.ReturnError(factoryReturn,"检查商品规格是否包含商品SKU参数配置失败");
            }
            if (factoryReturn.GetIntValue() > 0)
            {
                return returnValue.ReturnError("该商品SKU参数配置已经被用于商品规格");
            }
            // The config row is deleted without a transaction; each statement below commits on its
            // own.
            strSql = string.Format(@"delete from BSC_ProductSkuConfig where DomainID={0:D} and ProductSkuID={1:D}", LeopardFactory.GetDomainID(), ProductSkuID);
            factoryReturn = DatabaseFactory.GetCurrent().ExecuteNonQuery(strSql);
            if (factoryReturn.IsUnSuccess())
            {
                return returnValue.ReturnError(factoryReturn, "删除商品SKU参数配置失败");
            }
            // An ID with no row, for example one already deleted, deletes 0 rows and is reported
            // as an error.
            if (factoryReturn.RowCount == 0)
            {
                return returnValue.ReturnError("没有删除商品SKU参数配置");
            }
            // Value configs of the SKU are removed only after the config row itself was deleted.
            strSql = string.Format(@"delete from BSC_ProductSkuValueConfig where DomainID={0:D} and ProductSkuID={1:D}", LeopardFactory.GetDomainID(), ProductSkuID);
            factoryReturn = DatabaseFactory.GetCurrent().ExecuteNonQuery(strSql);
            if (factoryReturn.IsUnSuccess())
            {
                return returnValue.ReturnError(factoryReturn, "删除商品SKU参数值配置失败");
            }
            return returnValue.ReturnSuccess();
        }

        /// <summary>
        /// 保存商品SKU参数据配置
        /// </summary>
        /// <param name="ProductSkuValueConfig">商品SKU参数据配置</param>
        public LeopardReturn SaveProductSkuValueConfig(BSC_ProductSkuValueConfig ProductSkuValueConfig)
        {
            //请求服务
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                 // The value config object is forwarded with AddRefRequestField.
                 LeopardRemotingRequest request = new LeopardRemotingRequest(this);
                 request.AddRefRequestField("ProductSkuValueConfig", ProductSkuValueConfig);
                 return request.Call();
            }           
            //函数开始
            LeopardReturn returnValue=new LeopardReturn();
            // ProductSkuValueID 0 inserts; any other value updates by identity.
            LeopardReturn factoryReturn;
            //增加记录
            if (ProductSkuValueConfig.ProductSkuValueID == 0)
            {
                //插入记录                
                factoryReturn = ProductSkuValueConfig.x.Insert();
                if (factoryReturn.IsUnSuccess())
                {
                    return returnValue.ReturnError(factoryReturn,"插入商品SKU参数值配置失败");
                }
            }
            else
            {
                //修改记录
                factoryReturn= ProductSkuValueConfig.x.UpdateByIdentity();
                if (factoryReturn.IsUnSuccess())
                {
                    return returnValue.ReturnError(factoryReturn,"更新商品SKU参数值配置失败");
                }
            }
            return returnValue.ReturnSuccess();
        }

        /// <summary>
        /// 删除商品SKU参数据配置
        /// </summary>
        /// <param name="ProductSkuValueID">商品SKU参数值ID</param>
        public LeopardReturn DeleteProductSkuValueConfig(int ProductSkuValueID)
        {
            //请求服务
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                 // Only the value ID is forwarded.
                 LeopardRemotingRequest request = new LeopardRemotingRequest(this);
                 request.AddNonRefRequestField("ProductSkuValueID", ProductSkuValueID);
                 return request.Call();
            }
            //函数开始
            LeopardReturn returnValue=new LeopardReturn();
            string strSql;
            LeopardReturn factoryReturn;
            // ProductSkuValueList is a comma list wrapped in commas on both sides so every entry
            // matches the same way: list "7,12,30" becomes ",7,12,30,", ID 12 searches "%,12,%"
            // and matches, while ID 2 does not.
            strSql = string.Format(@"select count(*) from BSC_ProductSkuInfo where DomainID={0:D} and concat(',',ProductSkuValueList,',') like '%,{1:D},%'", LeopardFactory.GetDomainID(), ProductSkuValueID);
            factoryReturn = DatabaseFactory.GetCurrent().ExecuteScalar(strSql);
            if (factoryReturn.IsUnSuccess())
            {
                return returnValue.ReturnError(factoryReturn,"检查商品SKU信息是否包含商品SKU参数值配置失败");
            }
            if (factoryReturn.GetIntValue() > 0)
            {
                return returnValue.ReturnError("该商品SKU参数值配置已经被用于商品SKU信息");
            }
            // Here ';' is appended so the last pair matches too, and the value after ':' is
            // searched: "3:12;5:20;" matches ID 20 through ":20;", while "3:120;" does not.
            strSql = string.Format(@"select count(*) from BSC_ProductSpec where DomainID={0:D} and concat(ProductSkuPairValue,';') like '%:{1:D};%'", LeopardFactory.GetDomainID(), ProductSkuValueID);
            factoryReturn = DatabaseFactory.GetCurrent().ExecuteScalar(strSql);
            if (factoryReturn.IsUnSuccess())
            {
                return returnValue.ReturnError(factoryReturn,"检查商品规格是否包含商品SKU参数值配置失败");
            }
            if (factoryReturn.GetIntValue() > 0)
            {
                return returnValue.ReturnError("该商品SKU参数值配置已经被用于商品规格");
            }
            // The delete runs without a transaction, after both guards passed.
            strSql = string.Format(@"delete from BSC_ProductSkuValueConfig where DomainID={0:D} and ProductSkuValueID={1:D}", LeopardFactory.GetDomainID(), ProductSkuValueID);
            factoryReturn = DatabaseFactory.GetCurrent().ExecuteNonQuery(strSql);
            if (factoryReturn.IsUnSuccess())
            {
                return returnValue.ReturnError(factoryReturn, "删除商品SKU参数值配置失败");
            }
            // An unknown ID deletes 0 rows and is reported as an error.
            if (factoryReturn.RowCount == 0)
            {
                return returnValue.ReturnError("没有删除商品SKU参数值配置");
            }
            return returnValue.ReturnSuccess();
        }
        #endregion 
        #region 商品规格处理方法
        /// <summary>
        /// 查询商品规格列表
        /// </summary>
        /// <param name="ProductID">商品ID</param>
        /// <param name="ProductSpecText">商品规格描述</param>
        /// <param name="ProductUnit">商品采购单位</param> 
        /// <returns>返回表(商品规格ID、商品ID、采取特定商品规格价格标志、商品零售价格、商品销售价格、最高进价、商品规格描述文本、采购提醒下限、采购提醒上限、销售提醒下限、销售提醒上限、备用条形码、是否默认规格、是否启用商品SKU管理标志、商品SKU对、商品SKU文本)，如果失败则返回空</returns>
        public LeopardReturn QueryProductSpecList(int ProductID,string ProductSpecText, string ProductUnit)
        {
            //函数开始
            //远程请求
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                 // The three filters are forwarded.
                 LeopardRemotingRequest request = new LeopardRemotingRequest(this);
                 request.AddNonRefRequestField("ProductID", ProductID);
                 request.AddNonRefRequestField("ProductSpecText", ProductSpecText);
                 request.AddNonRefRequestField("ProductUnit", ProductUnit);
                 return request.Call();
            }
            //定义变量
            LeopardReturn baseReturn = new LeopardReturn();
            DataTable ReturnTable=null;
            Hashtable paramTable = new Hashtable();
            // Every parameter is filled; only those whose condition is appended are used.
            paramTable["DomainID"] = LeopardFactory.GetDomainID();
            paramTable["ProductID"] = ProductID;
            // The spec text filter is a contains match, so "M" becomes "%M%".
            paramTable["ProductSpecText"]="%"+ProductSpecText+"%";
            paramTable["ProductUnit"] = ProductUnit;
            string strSql = @"select a.*,b.ProductNo,b.ProductName from BSC_ProductSpec a 
 left join BSC_Product b on a.DomainID=b.DomainID and a.ProductID=b.ProductID 
 where a.DomainID=@DomainID";
            // ProductID 0 returns specs of all products in the domain.
            if (ProductID != 0) strSql = strSql + " and a.ProductID=@ProductID";
            if (!string.IsNullOrEmpty(ProductSpecText)) strSql = strSql + " and a.ProductSpecText like @ProductSpecText";
            // The unit filter is on the joined product row (alias b), not on the spec, and is an
            // exact match.
            if (!string.IsNullOrEmpty(ProductUnit)) strSql = strSql + " and b.ProductUnit = @ProductUnit";
            // Left join: a spec whose product row is missing still appears, with null product
            // number and name.
            LeopardReturn factoryReturn = DatabaseFactory.GetCurrent().GetDataTable(strSql, paramTable,out ReturnTable);
            if (factoryReturn.IsUnSuccess())
            {
                return baseReturn.ReturnError(factoryReturn, "查询商品规格列表失败");
            }
            // SKU text is added to each spec row by the SKU config cache.
            LeopardReturn supplyReturn =PSIFFactory.GetProductSkuConfigCache().SupplyProductSkuPairTextToDataTable(ReturnTable, false);
            if (supplyReturn.IsUnSuccess())
            {
                return supplyReturn.ReturnError(supplyReturn, "补充商品SKU对文本失败");
            }
            baseReturn.ReturnTable = ReturnTable;
            return baseReturn.ReturnSuccess();
        }
        
        /// <summary>
        /// 保存商品规格
        /// </summary>
        /// <param name="ProductSpec">商品规格</param>
        public LeopardReturn SaveProductSpec(BSC_ProductSpec ProductSpec)
        {
            //远程请求
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                 // The spec object is forwarded with AddRefRequestField.
                 LeopardRemotingRequest request = new LeopardRemotingRequest(this);
                 request.AddRefRequestField("ProductSpec", ProductSpec);
                 return request.Call();
            }
            //定义变量
            string strSql;
            LeopardReturn baseReturn=new LeopardReturn();
            LeopardReturn factoryReturn;
            
            // The transaction is begun before the checks, so the checks and writes below all run
            // inside it.
            TransactionWork transaction = DatabaseFactory.GetCurrent().GetTransactionWork();
          
           
            // The result object holds the transaction; this method never calls Commit or Rollback
            // directly.
            baseReturn.SetTransactionWork(transaction);
            transaction.BeginTransition();
            
            //检查是否重复
            if (ProductSpec.DefaultFlag == 0)
            {
                //判断是否是默认商品规格
                strSql = "select count(*) from BSC_ProductSpec where DomainID={0:D} and ProductSpecID={1:D} and DefaultFlag={2:D}";
                // When the saved spec has DefaultFlag 0, the stored row with the same ID is
                // checked; if that row is the default, saving fails. The default can only move by
                // saving another spec with flag 1, and a new spec (ID 0) passes because no row
                // matches.
                strSql = string.Format(strSql, LeopardFactory.GetDomainID(), ProductSpec.ProductSpecID, 1);
                factoryReturn = transaction.ExecuteScalar(strSql);
                if (factoryReturn.IsUnSuccess())
                {
                    return baseReturn.ReturnError("检查默认商品规格标志失败");
                }
                // A count of exactly 1 blocks; with the ID as key only 0 or 1 is expected.
                if (factoryReturn.GetIntValue() == 1)
                {
                    return baseReturn.ReturnError("必须为商品指定一个默认商品规格");
                }
            }
            // Specs without SKU pair text skip the duplicate check.
            if (!string.IsNullOrEmpty(ProductSpec.ProductSkuPairValue))
            {    
                //判断商品规格是否重复
                strSql = "select count(*) from BSC_ProductSpec where DomainID={0:D} and ProductID={1:D} and ProductSpecID<>{2:D} and ProductSkuPairValue='{3:S}'";
                // Another spec of the same product (different ID) with the same pair text is a
                // duplicate; single quotes in the text are doubled before it is pasted in.
                strSql = string.Format(strSql, LeopardFactory.GetDomainID(), ProductSpec.ProductID,ProductSpec.ProductSpecID, ProductSpec.ProductSkuPairValue.Replace("'", "''"));
                factoryReturn = transaction.ExecuteScalar(strSql);
                if (factoryReturn.IsUnSuccess())
                {
                    return baseReturn.ReturnError(factoryReturn, "检查商品规格SKU是否重复失败");
                }
                // Any match stops the save before the row is written.
                if (factoryReturn.GetIntValue() > 0)
                {
                    return baseReturn.ReturnError("该商品SKU已经存在");
                }
            }
            //保存记录
            if (ProductSpec.ProductSpecID == 0)
            {
                // ID 0 inserts, any other value updates; the default handling below uses the ID
                // the object holds afterwards.
                factoryReturn = ProductSpec.x.Insert(transaction); ;
            }
            else
            {
                factoryReturn = ProductSpec.x.UpdateByIdentity(transaction);
            }
            // Insert and update failures share one message.
            if (factoryReturn.IsUnSuccess())
            {
                return baseReturn.ReturnError(factoryReturn,"保存商品规格记录失败");
            }
            //处理默认规格
            if (ProductSpec.DefaultFlag == 1)
            {
                //将所有商品规格设置为非默认规格
                strSql = string.Format("update BSC_ProductSpec set DefaultFlag={2:D} where DomainID={0:D} and ProductID={1:D}",LeopardFactory.GetDomainID(),ProductSpec.ProductID,0);
                // Setting a default takes three statements in this order: clear the flag on all
                // specs of the product, set it on this spec, then point the product's
                // DefaultProductSpecID at it. Clearing first leaves exactly one default.
                factoryReturn = transaction.ExecuteNonQuery(strSql);
                if (factoryReturn.IsUnSuccess())
                {
                    return baseReturn.ReturnError(factoryReturn,"更新商品规格默认规格标志失败");
                }              

                //将制定的商品规格设置为默认规格
                strSql = string.Format("update BSC_ProductSpec set DefaultFlag={2:D} where DomainID={0:D} and ProductSpecID={1:D}", LeopardFactory.GetDomainID(), ProductSpec.ProductSpecID, 1);
                // This update keys only on spec ID and domain, not on product.
                factoryReturn = transaction.ExecuteNonQuery(strSql);
                if (factoryReturn.IsUnSuccess())
                {
                    return baseReturn.ReturnError(factoryReturn,"更新商品规格默认规格标志失败");
                }
                //更新商品记录
                strSql = string.Format("update BSC_Product set DefaultProductSpecID={2:D} where DomainID={0:D} and ProductID={1:D}",LeopardFactory.GetDomainID(),ProductSpec.ProductID,ProductSpec.ProductSpecID);
                // The product row must follow, or the product's default spec ID and the specs'
                // flags disagree.
                factoryReturn = transaction.ExecuteNonQuery(strSql);
                if (factoryReturn.IsUnSuccess())
                {
                    return baseReturn.ReturnError(factoryReturn,"更新商品的默认商品规格失败");
                }                
            }
            return baseReturn.ReturnSuccess();      
        }

        /// <summary>
        /// 删除商品规格
        /// </summary>
        /// <param name="ProductSpecID">商品规格ID</param>
        public LeopardReturn DeleteProductSpec(int ProductSpecID)
        {
            //函数开始
            //远程请求
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                 // Only the spec ID is forwarded.
                 LeopardRemotingRequest request = new LeopardRemotingRequest(this);
                 request.AddNonRefRequestField("ProductSpecID", ProductSpecID);
                 return request.Call();
            }
            //定义变量
            LeopardReturn baseReturn = new LeopardReturn();
            LeopardReturn factoryReturn;
            //查询商品规格
            BSC_ProductSpec ProductSpec = new BSC_ProductSpec();
            // The spec is loaded first because its DefaultFlag decides whether it may be deleted.
            ProductSpec.ProductSpecID = ProductSpecID;
            // A missing spec ends here with the load failure.
            factoryReturn = ProductSpec.x.SelectByIdentity();
            if (factoryReturn.IsUnSuccess())
            {
                return baseReturn.ReturnError(factoryReturn,"查询商品规格失败");
            }
            //默认规格不能删除
            if (ProductSpec.DefaultFlag == 1)
            {
                // The default spec can never be deleted here; another spec has to be made default
                // first through SaveProductSpec.
                return baseReturn.ReturnError("默认规格不能删除");
            }
            //关联数据检查
            ConjunctionDetector detector = new ConjunctionDetector();
            // The same tables as in DeleteProduct are checked, keyed on ProductSpecID.
            detector.AddSourceField("ProductSpecID",ProductSpec.ProductSpecID);
            detector.AddTargetItem("SLS_OrderItem", "ProductSpecID");
            detector.AddTargetItem("SLS_BillItem", "ProductSpecID");
            detector.AddTargetItem("PCS_OrderItem", "ProductSpecID");
            detector.AddTargetItem("PCS_BillItem", "ProductSpecID");
            detector.AddTargetItem("BSC_Largess", "ProductSpecID");
            detector.AddTargetItem("BSC_LargessExchangeItem", "ProductSpecID");
            detector.AddTargetItem("BSC_ProductPoint", "ProductSpecID");
            detector.AddTargetItem("IVT_ProductStock", "ProductSpecID");
            detector.AddTargetItem("IVT_StockCheckItem", "ProductSpecID");
            detector.AddTargetItem("IVT_StockInItem", "ProductSpecID");
            detector.AddTargetItem("IVT_StockOutItem", "ProductSpecID");
            detector.AddTargetItem("IVT_StockShiftItem", "ProductSpecID");
            detector.AddTargetItem("IVT_ProductSplit", "ProductSpecID");
            detector.AddTargetItem("IVT_ProductSplitItem", "ProductSpecID");
            detector.AddTargetItem("IVT_ProductCombine", "ProductSpecID");
            detector.AddTargetItem("IVT_ProductCombineItem", "ProductSpecID");
            detector.AddTargetItem("IVT_StockProfitLossItem", "ProductSpecID");
            factoryReturn = detector.Run();
            if (factoryReturn.IsUnSuccess())
            {
                // SetError copies the detector's error into the result and nothing is deleted.
                baseReturn.SetError(factoryReturn);
                return baseReturn;
            }
            //删除商品规格
            factoryReturn =ProductSpec.x.DeleteByIdentity();
            // The delete runs without a transaction.
            if (factoryReturn.IsUnSuccess())
            {
                return baseReturn.ReturnError(factoryReturn,"执行删除商品规格语句失败");
            }
            //返回成功
            return baseReturn.ReturnSuccess();             
        }
        #endregion

        #region 商品图片处理方法
        /// <summary>
        /// 查询商品图片列表
        /// </summary>
        /// <param name="ProductID">商品ID</param>
        /// <param name="Title">标题</param>
        /// <param name="ReturnTable">商品图片ID、商品ID、标题、文件名称、操作员ID、最后修改时间、系统备注、商品名称、操作员工姓名</param>
        public LeopardReturn QueryProductPictures(int ProductID,string Title, out DataTable ReturnTable)
        { 
            // No remoting guard; the table is returned through the out parameter, which is null
            // until the query fills it.
            ReturnTable=null;
            Hashtable paramTable = new Hashtable();
            // Only the title goes through the parameter table; domain and product ID are pasted
            // into the SQL as integers.
            paramTable["Title"] = "%" + Title + "%";
            // Left joins add product name and the employee name of the operator, matched on
            // OperatorID = EmployeeID.
            string strSql = @"select a.*,b.ProductName,c.EmployeeName as OperatorName from BSC_ProductPicture a 
 left join BSC_Product b on a.DomainID=b.DomainID and a.ProductID=b.ProductID 
 left join BSC_Employee c on a.DomainID=c.DomainID and a.OperatorID=c.EmployeeID 
 where a.DomainID="+LeopardFactory.GetDomainID().ToString();
 // ProductID 0 returns pictures of all products.
 if(ProductID!=0) strSql=strSql+" and a.ProductID= "+ProductID.ToString();
if(!string.IsNullOrEmpty(Title)) strSql=strSql+" and a.PriceGroup like @Title";
            // The LeopardReturn of GetDataTable is returned as is.
            return DatabaseFactory.GetCurrent().GetDataTable(strSql,paramTable,out ReturnTable);
        }
        
        /// <summary>
        /// 保存商品图片
        /// </summary>
        /// <param name="EditMode">编辑模式</param>
        /// <param name="ProductPicture">商品图片</param>
        /// <param name="LocalFilePath">本地文件路径</param>
        public LeopardReturn SaveProductPicture(int EditMode,BSC_ProductPicture ProductPicture,string LocalFilePath)
        {
            // No remoting guard; this method also touches the server's file system.
            LeopardReturn baseReturn = new LeopardReturn();
            LeopardReturn factoryReturn;
            // EditMode Add inserts; every other value updates.
            if (EditMode == (int)EEditMode.Add)
            {
                //插入记录
                factoryReturn = ProductPicture.x.Insert();
            }
            else
            {
                //修改记录
                factoryReturn = ProductPicture.x.Update();
            }
            // A failed record save stops before any file is copied.
            if (factoryReturn.IsUnSuccess())
            {
                return baseReturn.ReturnError(factoryReturn, "保存商品图片失败");
            }


            //当上传本地文件路径不为空的情况下，修改文件路径
            if (!string.IsNullOrEmpty(LocalFilePath))
            {
                // The file name is the picture ID padded to six digits plus the local file's
                // extension: ID 42 and a local ".jpg" file give "000042.jpg". This needs the ID,
                // so it runs after the insert.
                ProductPicture.FileName = string.Format("{0:D6}{1:S}", ProductPicture.ProductPictureID, Path.GetExtension(LocalFilePath));
                // The path is plain string joining of application folder, picture folder and file
                // name; no separator is added between them.
                string FilePath = LeopardConfigs.ApplicationFolder + LeopardConfigs.ServerProductPictureFolder + ProductPicture.FileName;
                // An existing file with the same name is overwritten; exceptions from File.Copy
                // are not caught here.
                File.Copy(LocalFilePath, FilePath, true);
                // A second update stores the new file name after the copy.
                factoryReturn = ProductPicture.x.Update();
                if (factoryReturn.IsUnSuccess())
                {
                    return baseReturn.ReturnError(factoryReturn, "更新商品图片文件名失败");
                }
            }
 
            //返回成功
            return baseReturn.ReturnSuccess();
        }
        #endregion
        
        #region 商品调价处理方法
        /// <summary>
        /// 查询商品价格列表
        /// </summary>
        /// <param name="ProductID">商品ID</param>
        /// <param name="ProductNo">商品编号</param>
        /// <param name="ProductName">商品名称</param>
        /// <param name="BarCode">条码</param> 
        /// <returns>返回表(商品ID、默认商品规格ID、商品编号、商品名称、商品类型、简称、英文名称、型号、规格、ABC的首字母拼写、产地、规格描述文本、商品品牌、图片文件名、超大量采购标记、超大量采购上限、包装单位描述、包装单位转换比率、是否启用保质期管理、保质期提前警戒天数、商品条形码、备用条形码、常用商品标志、商品状态、采取特定商品规格价格标志、零售价格、销售价格、最高进价、采购价格、平均进价、采购提醒下限、采购提醒上限、销售提醒下限、销售提醒上限、最近一次进价、商品默认货位、默认增值税率、商品毛重、商品净重、商品长度、商品宽度、商品高度、商品体积、最新成本计算日期、固定成本价、系统备注、默认商品规格描述文本、商品品牌名称、商品类型名称)，如果失败则返回空</returns>
        public LeopardReturn QueryProductPrices(int ProductID,string ProductNo,string ProductName, string BarCode)
        {
            //远程请求
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                 // The four filters are forwarded.
                 LeopardRemotingRequest request = new LeopardRemotingRequest(this);
                 request.AddNonRefRequestField("ProductID", ProductID);
                 request.AddNonRefRequestField("ProductNo", ProductNo);
                 request.AddNonRefRequestField("ProductName", ProductName);
                 request.AddNonRefRequestField("BarCode", BarCode);
                 return request.Call();
            }
            //定义变量
            Hashtable paramTable = new Hashtable();
            // Parameters are filled for all filters; only those in the where clause are used.
            paramTable["DomainID"] = LeopardFactory.GetDomainID();
            paramTable["ProductID"] = ProductID;
            // Number and name are contains matches, bar code below is exact.
            paramTable["ProductNo"] = "%" + ProductNo + "%";
            paramTable["ProductName"] = "%" + ProductName + "%";
            paramTable["BarCode"] = BarCode;
            // The where clause is built first and then inserted at {0} of the query text.
            string WhereClause=" a.DomainID=@DomainID ";
            // ProductID is filtered only when positive.
            if(ProductID>0) WhereClause=WhereClause+" and a.ProductID=@ProductID";
            if (!string.IsNullOrEmpty(ProductNo)) WhereClause=WhereClause+" and a.ProductNo like @ProductNo";
            if (!string.IsNullOrEmpty(ProductName)) WhereClause=WhereClause+" and a.ProductName like @ProductName";
            if (!string.IsNullOrEmpty(BarCode)) WhereClause=WhereClause+" and a.BarCode=@BarCode";

             
            string strSql;
             // Left joins add default spec text, brand name and category name.
             strSql = @"select a.*,b.ProductSpecText as DefaultProductSpecText,c.ProductBrandName,d.ProductCategoryName from BSC_Product a 
 left join BSC_ProductSpec b on a.DomainID=b.DomainID and b.ProductSpecID=a.DefaultProductSpecID
 left join BSC_ProductBrand c on a.DomainID=c.DomainID and c.ProductBrandID=a.ProductBrandID
 left join BSC_ProductCategory d on a.DomainID=d.DomainID and d.ProductCategoryID=a.ProductCategoryID
 where {0:S}";
            strSql=string.Format(strSql,WhereClause);
            // The result of GetDataTable is returned as is.
            return DatabaseFactory.GetCurrent().GetDataTable(strSql,paramTable);
        }
        
        /// <summary>
        /// 保存商品调价记录
        /// </summary>
        /// <param name="ProductID">商品ID</param>
        /// <param name="SalesPrice">销售价格</param>
        /// <param name="PurchasePrice">最高进价</param>
        public LeopardReturn SaveProductPrice(int ProductID,double SalesPrice,double PurchasePrice)
        {
            //远程请求
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                 // Product ID and both prices are forwarded.
                 LeopardRemotingRequest request = new LeopardRemotingRequest(this);
                 request.AddNonRefRequestField("ProductID", ProductID);
                 request.AddNonRefRequestField("SalesPrice", SalesPrice);
                 request.AddNonRefRequestField("PurchasePrice", PurchasePrice);
                 return request.Call();
            }
            //定义变量
            LeopardReturn factoryReturn;
            // baseReturn gets a transaction only once a change is found.
            LeopardReturn baseReturn=new LeopardReturn();
            //不保存主记录为空的数据
            BSC_Product Product=new BSC_Product();
            // The change record collects a text of what changed.
            BSC_ProductPriceChange ProductPriceChange =new BSC_ProductPriceChange();
            Product.ProductID = ProductID;
            // The product is loaded without a transaction, before the transaction exists.
            factoryReturn = Product.x.SelectByIdentity();
            if (factoryReturn.IsUnSuccess())
            {
                return baseReturn.ReturnError(factoryReturn,"查询商品记录失败");
            }
            //判断是否需要修改
            if(Product.SalesPrice==SalesPrice&&Product.PurchasePrice==PurchasePrice)
            {
               // If both prices equal the stored ones, success is returned at once and no change
               // record is written.
               return baseReturn.ReturnSuccess();
            }
            // From here on the writes share one transaction held by baseReturn; the method never
            // commits or rolls back itself.
            TransactionWork transactionWork=DatabaseFactory.GetCurrent().GetTransactionWork();
            baseReturn.SetTransactionWork(transactionWork);
            // The transaction is begun before the change text is built, but only the two writes
            // below use it.
            transactionWork.BeginTransition();
            if(Product.SalesPrice!=SalesPrice)
            {
               // The N format shows both prices with the current culture's number format, by
               // default two decimals, for example 10 becomes 10.00.
               ProductPriceChange.ChangeContent=ProductPriceChange.ChangeContent+string.Format("销售价格从{0:N}修改为{1:N}",Product.SalesPrice,SalesPrice);
               Product.SalesPrice=SalesPrice;
            }
            if(Product.PurchasePrice!=PurchasePrice)
            {
               // If the sales price also changed, a comma separates the two parts of the text.
               if(!string.IsNullOrEmpty(ProductPriceChange.ChangeContent)) ProductPriceChange.ChangeContent=ProductPriceChange.ChangeContent+",";
               ProductPriceChange.ChangeContent=ProductPriceChange.ChangeContent+string.Format("采购价格从{0:N}修改为{1:N}",Product.PurchasePrice,PurchasePrice);
               Product.PurchasePrice=PurchasePrice;
               // FixedCostPrice follows the purchase price, the same rule SaveProductT applies.
               Product.FixedCostPrice=PurchasePrice;
            }
            ProductPriceChange.ProductID=ProductID;
            ProductPriceChange.CreateTime=DateTime.Now;
            // The operator comes from the current user context, which must exist at this point.
            ProductPriceChange.OperatorID=SolroTiaFactory.GetSolroTiaUserContext().Operator.OperatorID;
            //保存商品调价记录
            factoryReturn = ProductPriceChange.x.Insert(transactionWork);
            // The change record is inserted before the product row is updated.
            if (factoryReturn.IsUnSuccess())
            {
                return baseReturn.ReturnError(factoryReturn, "插入价格变动记录失败");
            }
            
            //修改商品记录
            factoryReturn = Product.x.UpdateByIdentity(transactionWork);
            // The full product row, with the new prices, is written back.
            if (factoryReturn.IsUnSuccess())
            {
                return baseReturn.ReturnError(factoryReturn, "更新商品价格记录失败");
            }
            //返回成功
            return baseReturn.ReturnSuccess();
        }
        
        /// <summary>
        /// 查询商品价格变动记录列表
        /// </summary>
        /// <param name="ProductID">商品ID</param>
        /// <param name="BeginDate">开始日期</param>
        /// <param name="EndDate">结束日期</param> 
        /// <returns>返回表(商品价格变动记录ID、商品ID、变动详情、操作员ID、最后修改时间、系统备注、商品编号、商品名称、操作员名称)，如果失败则返回空</returns>
        public LeopardReturn QueryProductPriceChanges(int ProductID,string BeginDate,string EndDate)
        {
            //远程请求
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                 // Product ID and the two date strings are forwarded.
                 LeopardRemotingRequest request = new LeopardRemotingRequest(this);
                 request.AddNonRefRequestField("ProductID", ProductID);
                 request.AddNonRefRequestField("BeginDate", BeginDate);
                 request.AddNonRefRequestField("EndDate", EndDate);
                 return request.Call();
            }
             
            //定义变量
            Hashtable paramTable = new Hashtable();
            paramTable["DomainID"] = LeopardFactory.GetDomainID();
            paramTable["ProductID"] = ProductID;
            // Both dates are converted even when empty; the converted value is used only when its
            // condition is appended.
            paramTable["BeginDate"] =DateTimeUtil.ConvertStringToDateTime(BeginDate);
            // One day is added to the end date and compared with "<", so records at any time on
            // the end date are included.
            paramTable["EndDate"] = DateTimeUtil.ConvertStringToDateTime(EndDate).AddDays(1);
            string WhereClause = string.Empty;
            WhereClause=" a.DomainID=@DomainID ";
            // ProductID is filtered only when positive.
            if (ProductID > 0) WhereClause=WhereClause+" and a.ProductID=@ProductID";
            // An empty BeginDate or EndDate leaves that end of the range open.
            if (!string.IsNullOrEmpty(BeginDate)) WhereClause=WhereClause+" and a.CreateTime>=@BeginDate";
            if (!string.IsNullOrEmpty(EndDate)) WhereClause=WhereClause+" and a.CreateTime<@EndDate";
            string strSql;
            // Operator names come from LPD_Operator here, and the newest records come first.
            strSql = @"select a.*,b.ProductNo,b.ProductName,c.OperatorName from BSC_ProductPriceChange a 
 left join BSC_Product b on a.DomainID=b.DomainID and a.ProductID=b.ProductID 
 left join LPD_Operator c on a.DomainID=c.DomainID and a.OperatorID=c.OperatorID 
 where {0:S} order by a.CreateTime desc";
            // The where clause is inserted at {0}.
            strSql=string.Format(strSql,WhereClause);
            return DatabaseFactory.GetCurrent().GetDataTable(strSql,paramTable);
        }
        #endregion
        #region 商品尺码管理服务
        /// <summary>
        /// 查询商品尺码组
        /// </summary>
        /// <param name="ReturnTable">商品尺码组ID、商品尺码组名称、操作员ID、最后修改时间、系统备注)，如果失败则返回空</param>
        public LeopardReturn QueryProductSizeGroups(out DataTable ReturnTable)
        { 
           //定义变量 
            ReturnTable=null;
            
            string strSql;
             // No remoting guard; the domain ID is pasted in as an integer and all columns of the
             // group table are returned.
             strSql = @"select * from BSC_ProductSizeGroup where DomainID="+LeopardFactory.GetDomainID().ToString();
 
            // The table comes back through the out parameter.
            return DatabaseFactory.GetCurrent().GetDataTable(strSql,out ReturnTable);
        }

        /// <summary>
        /// 保存商品尺码组
        /// </summary>
        /// <param name="EditMode">编辑模式</param>
        /// <param name="ProductSizeGroup">商品尺码组</param>
        public LeopardReturn SaveProductSizeGroup(int EditMode,BSC_ProductSizeGroup ProductSizeGroup)
        {
            //保存记录
            if (EditMode == (int)EEditMode.Add)
            {
                // EditMode Add inserts; any other value updates by identity.
                return ProductSizeGroup.x.Insert();
            }
            else
            {
                return ProductSizeGroup.x.UpdateByIdentity();
            }
        }
        /// <summary>
        /// 删除商品尺码组
        /// </summary>
        /// <param name="ProductSizeGroupID">商品尺码组ID</param>
        public LeopardReturn DeleteProductSizeGroup(int ProductSizeGroupID)
        {
            //定义变量
            LeopardReturn baseReturn = new LeopardReturn();
            // No remoting guard; the reference check runs before the transaction.
            LeopardReturn factoryReturn;
            //检查数据
            ConjunctionDetector detector = new ConjunctionDetector();
            // A size group still used by any product's ProductSizeGroupID is not deleted.
            detector.AddSourceField("ProductSizeGroupID",  ProductSizeGroupID);
            detector.AddTargetItem("BSC_Product", "ProductSizeGroupID");
            factoryReturn = detector.Run();
            if (factoryReturn.IsUnSuccess())
            {
                // SetError copies the detector error; no transaction has been started yet.
                baseReturn.SetError(factoryReturn);
                return baseReturn;
            }
            //定义变量
            TransactionWork transaction = DatabaseFactory.GetCurrent().GetTransactionWork();
            // This method handles its transaction itself: Rollback on each failure and Commit at
            // the end.
            transaction.BeginTransition();
            //删除商品尺码组记录
            BSC_ProductSizeGroup ProductSizeGroup = new BSC_ProductSizeGroup();
            ProductSizeGroup.ProductSizeGroupID = ProductSizeGroupID;
            // The group row is deleted first, then its sizes.
            factoryReturn = ProductSizeGroup.x.DeleteByIdentity(transaction);
            if (factoryReturn.IsUnSuccess())
            {
                // Rollback undoes the group delete when a later step fails, or ends the
                // transaction on the first one.
                transaction.Rollback();
                baseReturn.SetError(factoryReturn);
                return baseReturn;
            }
            //删除商品尺码
            string strSql;
            // Sizes are deleted by group ID only, with no domain condition.
            strSql = "delete from BSC_ProductSize where ProductSizeGroupID=" + ProductSizeGroupID.ToString();
            factoryReturn = transaction.ExecuteNonQuery(strSql);
            if (factoryReturn.IsUnSuccess())
            {
                transaction.Rollback();
                baseReturn.SetError(factoryReturn);
                return baseReturn;
            }
            // Commit happens only after both deletes succeeded.
            transaction.Commit();
            return baseReturn.ReturnSuccess();
        }
        
        /// <summary>
        /// 查询商品尺码
        /// </summary>
        /// <param name="ProductSizeGroupID">商品尺码组ID</param>
        /// <param name="ReturnTable">商品尺码组ID、商品尺码编号、商品尺码、操作员ID、最后修改时间、系统备注、商品尺码组名称)，如果失败则返回空</param>
        public LeopardReturn QueryProductSizes(int ProductSizeGroupID,out DataTable ReturnTable)
        { 
            //定义变量
            ReturnTable=null;
            
            string strSql;
             // Left join adds the group name to each size row.
             strSql = @"select a.*,b.ProductSizeGroupName from BSC_ProductSize a 
 left join BSC_ProductSizeGroup b on a.DomainID=b.DomainID and a.ProductSizeGroupID=b.ProductSizeGroupID 
 where a.DomainID="+LeopardFactory.GetDomainID().ToString();
 // A group ID of 0 or below returns the sizes of all groups.
 if(ProductSizeGroupID>0) strSql=strSql+string.Format(" and a.ProductSizeGroupID={0:D}",ProductSizeGroupID);
 
            // Returned through the out parameter.
            return DatabaseFactory.GetCurrent().GetDataTable(strSql,out ReturnTable);
        }

        /// <summary>
        /// 保存商品尺码
        /// </summary>
        /// <param name="EditMode">编辑模式</param>
        /// <param name="ProductSize">商品尺码</param>
        public LeopardReturn SaveProductSize(int EditMode,BSC_ProductSize ProductSize)
        {
            //保存记录
            if (EditMode == (int)EEditMode.Add)
            {
                // Add inserts; any other EditMode updates by identity.
                return ProductSize.x.Insert();
            }
            else
            {
                return ProductSize.x.UpdateByIdentity();
            }
        }
        /// <summary>
        /// 移除商品尺码
        /// </summary>
        /// <param name="ProductSizeGroupID">商品尺码组ID</param>
        /// <param name="ProductSizeCode">商品尺码编号</param>
        public LeopardReturn RemoveProductSize(int ProductSizeGroupID,string ProductSizeCode)
        {
            BSC_ProductSize ProductSize = new BSC_ProductSize();
            // The size is keyed by group ID and size code; Delete uses these two values set on the
            // object.
            ProductSize.ProductSizeGroupID=ProductSizeGroupID;ProductSize.ProductSizeCode=ProductSizeCode;

            return ProductSize.x.Delete();
        }

        #endregion

        #region 商品颜色管理服务
        /// <summary>
        /// 查询商品颜色组
        /// </summary>
        /// <param name="ReturnTable">商品颜色组ID、商品颜色组名称、操作员ID、最后修改时间、系统备注)，如果失败则返回空</param>
        public LeopardReturn QueryProductColorGroups(out DataTable ReturnTable)
        { 
           //定义变量 
            ReturnTable=null;
            
            string strSql;
             // Same pattern as size groups: no remoting, domain pasted in as an integer.
             strSql = @"select * from BSC_ProductColorGroup where DomainID="+LeopardFactory.GetDomainID().ToString();
 
            return DatabaseFactory.GetCurrent().GetDataTable(strSql,out ReturnTable);
        }

        /// <summary>
        /// 保存商品颜色组
        /// </summary>
        /// <param name="EditMode">编辑模式</param>
        /// <param name="ProductColorGroup">商品颜色组</param>
        public LeopardReturn SaveProductColorGroup(int EditMode,BSC_ProductColorGroup ProductColorGroup)
        {
            //保存记录
            if (EditMode == (int)EEditMode.Add)
            {
                // Add inserts; any other EditMode updates by identity.
                return ProductColorGroup.x.Insert();
            }
            else
            {
                return ProductColorGroup.x.UpdateByIdentity();
            }
        }
        /// <summary>
        /// 删除商品颜色组
        /// </summary>
        /// <param name="ProductColorGroupID">商品颜色组ID</param>
        public LeopardReturn DeleteProductColorGroup(int ProductColorGroupID)
        {
            //定义变量
            LeopardReturn baseReturn = new LeopardReturn();
            // The color group delete follows the same steps as DeleteProductSizeGroup.
            LeopardReturn factoryReturn;
            //检查数据
            ConjunctionDetector detector = new ConjunctionDetector();
            // A color group still used by any product's ProductColorGroupID is not deleted.
            detector.AddSourceField("ProductColorGroupID",  ProductColorGroupID);
            detector.AddTargetItem("BSC_Product", "ProductColorGroupID");
            factoryReturn = detector.Run();
            if (factoryReturn.IsUnSuccess())
            {
                baseReturn.SetError(factoryReturn);
                return baseReturn;
            }
            //定义变量
            TransactionWork transaction = DatabaseFactory.GetCurrent().GetTransactionWork();
            // Explicit transaction with Rollback on failure and Commit at the end.
            transaction.BeginTransition();
            //删除商品颜色组记录
            BSC_ProductColorGroup ProductColorGroup = new BSC_ProductColorGroup();
            ProductColorGroup.ProductColorGroupID = ProductColorGroupID;
            // The group row goes first, then its colors.
            factoryReturn = ProductColorGroup.x.DeleteByIdentity(transaction);
            if (factoryReturn.IsUnSuccess())
            {
                transaction.Rollback();
                baseReturn.SetError(factoryReturn);
                return baseReturn;
            }
            //删除商品颜色
            string strSql;
            // Colors are deleted by group ID only, with no domain condition.
            strSql = "delete from BSC_ProductColor where ProductColorGroupID=" + ProductColorGroupID.ToString();
            factoryReturn = transaction.ExecuteNonQuery(strSql);
            if (factoryReturn.IsUnSuccess())
            {
                transaction.Rollback();
                baseReturn.SetError(factoryReturn);
                return baseReturn;
            }
            // Commit only after both deletes succeeded.
            transaction.Commit();
            return baseReturn.ReturnSuccess();
        }
        
        /// <summary>
        /// 查询商品颜色
        /// </summary>
        /// <param name="ProductColorGroupID">商品颜色组ID</param>
        /// <param name="ReturnTable">商品颜色组ID、商品颜色编号、商品颜色、操作员ID、最后修改时间、系统备注、商品颜色组名称)，如果失败则返回空</param>
        public LeopardReturn QueryProductColors(int ProductColorGroupID,out DataTable ReturnTable)
        { 
            //定义变量
            ReturnTable=null;
            
            string strSql;
             // Left join adds the group name to each color row.
             strSql = @"select a.*,b.ProductColorGroupName from BSC_ProductColor a 
 left join BSC_ProductColorGroup b on a.DomainID=b.DomainID and a.ProductColorGroupID=b.ProductColorGroupID 
 where a.DomainID="+LeopardFactory.GetDomainID().ToString();
 // A group ID of 0 or below returns colors of all groups.
 if(ProductColorGroupID>0) strSql=strSql+string.Format(" and a.ProductColorGroupID={0:D}",ProductColorGroupID);
 
            return DatabaseFactory.GetCurrent().GetDataTable(strSql,out ReturnTable);
        }

        /// <summary>
        /// 保存商品颜色
        /// </summary>
        /// <param name="EditMode">编辑模式</param>
        /// <param name="ProductColor">商品颜色</param>
        public LeopardReturn SaveProductColor(int EditMode,BSC_ProductColor ProductColor)
        {
            //保存记录
            if (EditMode == (int)EEditMode.Add)
            {
                // Add inserts; any other EditMode updates by identity.
                return ProductColor.x.Insert();
            }
            else
            {
                return ProductColor.x.UpdateByIdentity();
            }
        }
        /// <summary>
        /// 移除商品颜色
        /// </summary>
        /// <param name="ProductColorGroupID">商品颜色组ID</param>
        /// <param name="ProductColorCode">商品颜色编号</param>
        public LeopardReturn RemoveProductColor(int ProductColorGroupID,string ProductColorCode)
        {
            // The color is keyed by group ID and color code.
            BSC_ProductColor ProductColor = new BSC_ProductColor();
            ProductColor.ProductColorGroupID=ProductColorGroupID;ProductColor.ProductColorCode=ProductColorCode;

            // Delete uses the two key values set on the object.
            return ProductColor.x.Delete();
        }

        #endregion
       
        #region 价格方案服务
        /// <summary>
        /// 查询价格方案数量
        /// </summary>
        /// <param name="PriceConcessionGroupName">价格方案名称;</param>
        public LeopardReturn QueryPriceConcessionGroupCount(string PriceConcessionGroupName)
        {
            //远程请求
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                 // Only the name filter is forwarded.
                 LeopardRemotingRequest request = new LeopardRemotingRequest(this);
                 request.AddNonRefRequestField("PriceConcessionGroupName", PriceConcessionGroupName);
                 return request.Call();
            }           
            //定义变量
            Hashtable paramTable = new Hashtable();
            paramTable["DomainID"] = LeopardFactory.GetDomainID();
            // The name filter is a contains match, used only when non-empty.
            paramTable["PriceConcessionGroupName"] ="%"+PriceConcessionGroupName+"%";
            string strSql = @"select count(*) from BSC_PriceConcessionGroup a where a.DomainID=@DomainID";
            if (!string.IsNullOrEmpty(PriceConcessionGroupName)) strSql = strSql + " and a.PriceConcessionGroupName like @PriceConcessionGroupName"; 
            // The count must use the same filter as QueryPriceConcessionGroupList for paging to
            // match.
            return DatabaseFactory.GetCurrent().ExecuteScalar(strSql, paramTable);
        }
 
        /// <summary>
        /// 查询价格方案列表
        /// </summary>
        /// <param name="PriceConcessionGroupName">价格方案名称;</param>
        /// <param name="StartIndex">开始索引</param>
        /// <param name="MaxCount">最大数量</param> 
        /// <returns>返回表(价格方案ID、价格方案名称、会员折扣价格方案标志、促销价格方案标志、其他价格方案标志、调价类型、标准涨幅价格方案、标准降幅价格方案、折扣最大基数、操作员ID、最后修改时间、系统备注)，如果失败则返回空</returns>
        public LeopardReturn QueryPriceConcessionGroupList(string PriceConcessionGroupName,int StartIndex, int MaxCount)
        {
            //远程请求
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                 // Name filter and paging values are forwarded.
                 LeopardRemotingRequest request = new LeopardRemotingRequest(this);
                 request.AddNonRefRequestField("PriceConcessionGroupName", PriceConcessionGroupName);
                 request.AddNonRefRequestField("StartIndex", StartIndex);
                 request.AddNonRefRequestField("MaxCount", MaxCount);
                 return request.Call();
            }           
            //定义变量
            Hashtable paramTable = new Hashtable();
            paramTable["DomainID"] = LeopardFactory.GetDomainID();
            paramTable["PriceConcessionGroupName"] ="%"+PriceConcessionGroupName+"%";
            string strSql = @"select a.* from BSC_PriceConcessionGroup a where a.DomainID=@DomainID";
            if (!string.IsNullOrEmpty(PriceConcessionGroupName)) strSql = strSql + " and a.PriceConcessionGroupName like @PriceConcessionGroupName"; 
            // StartIndex and MaxCount are handed to GetDataTable for paging.
            return DatabaseFactory.GetCurrent().GetDataTable(strSql, paramTable, StartIndex, MaxCount);
        }
        
        /// <summary>
        /// 保存价格方案记录
        /// </summary>
        /// <param name="EditMode">编辑模式</param>
        /// <param name="PriceConcessionGroup">价格方案</param>
        public LeopardReturn SavePriceConcessionGroup(int EditMode,BSC_PriceConcessionGroup PriceConcessionGroup)
        {
            //远程请求
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                 // EditMode goes as a plain value and the record with AddRefRequestField.
                 LeopardRemotingRequest request = new LeopardRemotingRequest(this);
                 request.AddNonRefRequestField("EditMode", EditMode);
                 request.AddRefRequestField("PriceConcessionGroup", PriceConcessionGroup);
                 return request.Call();
            }
            //保存价格方案记录
            //函数开始
            if (EditMode == (int)EEditMode.Add)
            {
                // Add inserts; any other EditMode updates by identity.
                return PriceConcessionGroup.x.Insert();
            }
            else
            {
                return PriceConcessionGroup.x.UpdateByIdentity();
            }
        }
        
        /// <summary>
        /// 删除价格方案
        /// </summary>
        /// <param name="PriceConcessionGroupID">价格方案ID</param>
        public LeopardReturn DeletePriceConcessionGroup(int PriceConcessionGroupID)
        {
            //远程请求
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                 // Only the ID is forwarded.
                 LeopardRemotingRequest request = new LeopardRemotingRequest(this);
                 request.AddNonRefRequestField("PriceConcessionGroupID", PriceConcessionGroupID);
                 return request.Call();
            }            
            //函数开始
            LeopardReturn factoryReturn;
            LeopardReturn returnValue=new LeopardReturn();
            //函数开始
            ConjunctionDetector detector = new ConjunctionDetector();
            // A group still referenced by a member category is not deleted.
            detector.AddSourceField("PriceConcessionGroupID",PriceConcessionGroupID);
            detector.AddTargetItem("CRM_MemberCategory", "PriceConcessionGroupID");
            factoryReturn = detector.Run();
            if (factoryReturn.IsUnSuccess())
            {
                return returnValue.ReturnError(factoryReturn,"数据关联检查失败");
            }            
            
                //检查零售销售价格方案和销售出库单价格方案是否使用此价格方案
            int RetailSalesPriceConcessionGroupID=LeopardFactory.GetParameterCache().GetParameterIntValue("Price","RetailSalesPriceConcessionGroupID");
            // A group configured as the retail sales price group cannot be deleted.
            if (RetailSalesPriceConcessionGroupID == PriceConcessionGroupID)
            {
                return returnValue.ReturnError(factoryReturn,"此价格方案已经被零售销售价格方案使用");
            }
            // The same rule holds for the group configured for sales delivery bills.
            int BatchSalesPriceConcessionGroupID=LeopardFactory.GetParameterCache().GetParameterIntValue("Price","BatchSalesPriceConcessionGroupID");
            if (BatchSalesPriceConcessionGroupID == PriceConcessionGroupID)
            {
                return returnValue.ReturnError(factoryReturn,"此价格方案已经被销售出库单价格方案使用");
            }
            
            
                // The delete runs only after all three checks passed, without a transaction.
                BSC_PriceConcessionGroup PriceConcessionGroup=new BSC_PriceConcessionGroup();
                PriceConcessionGroup.PriceConcessionGroupID=PriceConcessionGroupID;
                return PriceConcessionGroup.x.DeleteByIdentity();
        }
        #endregion

        #region 商品促销规则服务

        /// <summary>
        ///  查询促销规则列表
        /// </summary>
        /// <param name="PriceConcessionGroupID">价格方案ID(如果是0则查询所有，如果大于0则查询指定价格方案的促销规则)</param>
        /// <returns>返回表( 促销规则ID、价格方案ID、优先级、启用标志、有效期开始日期、有效期结束日期、工作日设置、工作时间开始、工作时间结束、符合条件商品范围ID、执行目标、执行模式、实现商品范围ID、优惠方式、操作员ID、最后修改时间、系统备注、价格方案名称、操作员名称、符合条件商品范围描述、执行商品范围描述、执行方式)，如果失败则返回空</returns>
        public LeopardReturn QueryPromotionRuleList(int PriceConcessionGroupID)
        {
            // Declared before the remoting guard; filled only on the local path.
            DataTable ReturnTable;
            //远程请求
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                 // Only the group ID is forwarded.
                 LeopardRemotingRequest request = new LeopardRemotingRequest(this);
                 request.AddNonRefRequestField("PriceConcessionGroupID",PriceConcessionGroupID);
                 return request.Call();
            }
            //定义变量
            LeopardReturn baseReturn = new LeopardReturn();
            LeopardReturn factoryReturn;
            // The where clause is built from integers formatted into the text.
            string WhereClause = string.Format(" a.DomainID={0:D}",LeopardFactory.GetDomainID());
            // Group ID 0 returns the rules of every price group.
            if (PriceConcessionGroupID != 0) WhereClause = WhereClause+ string.Format(" and a.PriceConcessionGroupID={0:D}",PriceConcessionGroupID);
            string strSql;
            // Rules are sorted by Priority from high to low.
            strSql= @"select a.*,b.PriceConcessionGroupName,c.OperatorName from BSC_PromotionRule a 
left join BSC_PriceConcessionGroup b on a.DomainID=b.DomainID and a.PriceConcessionGroupID=b.PriceConcessionGroupID 
left join LPD_Operator c on a.DomainID=c.DomainID and a.OperatorID=c.OperatorID 
where {0:S} order by a.Priority desc";
            // The where clause is inserted at {0}.
            strSql = string.Format(strSql,WhereClause);
            
            //查询数据
            factoryReturn =DatabaseFactory.GetCurrent().GetDataTable(strSql,out  ReturnTable);
             if (factoryReturn.IsUnSuccess())
            {
                return baseReturn.ReturnError(factoryReturn,"查询促销规则失败");
            }
            // Three text columns are added after the query and filled row by row below.
            ReturnTable.Columns.Add(new DataColumn("ConditionProductScope",typeof(string)));
            ReturnTable.Columns.Add(new DataColumn("ImplementProductScope",typeof(string)));
            ReturnTable.Columns.Add(new DataColumn("ImplementModeText",typeof(string)));
            foreach (DataRow row in ReturnTable.Rows)
            {
                // Each rule's condition scope and implement scope are looked up separately, so N
                // rules take 2N scope queries.
                int ConditionProductScopeID = Convert.ToInt32(row["ConditionProductScopeID"]);
                // GetProductScopeInfo returns the descriptions as named values, not as a table.
                factoryReturn = GetProductScopeInfo(ConditionProductScopeID);
                if (factoryReturn.IsUnSuccess())
                {
                    return baseReturn.ReturnError(factoryReturn,"查询商品范围信息失败");
                }
                string CdtProductScope=string.Empty;
                // Inclusion and exclusion are wrapped and joined with a newline, for example
                // Inclusion "(A),(B)" and Exclusion "(C)" give "包含[(A),(B)]" then a line break and
                // "排除[(C)]"; an empty part is left out.
                string Inclusion =factoryReturn.GetStringValue("Inclusion");
                if (!string.IsNullOrEmpty(Inclusion))
                    {
                        CdtProductScope += string.Format("包含[{0:S}]", Inclusion);
                    }
                string Exclusion = factoryReturn.GetStringValue("Exclusion");
                if (!string.IsNullOrEmpty(Exclusion))
                    {
                    // The newline is added only when an inclusion part came first.
                    if (!string.IsNullOrEmpty(CdtProductScope)) CdtProductScope += "\n";
                    CdtProductScope += string.Format("排除[{0:S}]", Exclusion);
                    }
                // A scope with no items leaves the cell as an empty string.
                row["ConditionProductScope"] = CdtProductScope;
                
                // The implement scope is described the same way as the condition scope.
                int ImplementProductScopeID = Convert.ToInt32(row["ImplementProductScopeID"]);
                factoryReturn = GetProductScopeInfo(ImplementProductScopeID);
                if (factoryReturn.IsUnSuccess())
                {
                    return baseReturn.ReturnError(factoryReturn,"查询商品范围信息失败");
                }
                string ImpProductScope=string.Empty;
                 Inclusion =factoryReturn.GetStringValue("Inclusion");
                if (!string.IsNullOrEmpty(Inclusion))
                    {
                        ImpProductScope += string.Format("包含[{0:S}]", Inclusion);
                    }
                 Exclusion = factoryReturn.GetStringValue("Exclusion");
                if (!string.IsNullOrEmpty(Exclusion))
                    {
                    if (!string.IsNullOrEmpty(ImpProductScope)) ImpProductScope += "\n";
                    ImpProductScope += string.Format("排除[{0:S}]", Exclusion);
                    }
                row["ImplementProductScope"] =ImpProductScope;
                // ImplementTarget picks which dictionary describes ImplementMode.
                int ImplementTarget = Convert.ToInt32(row["ImplementTarget"]);
                int ImplementMode=Convert.ToInt32(row["ImplementMode"]);
                string DictCode=string.Empty;
                // Bill target uses "EPromotionImplementBillMode" and BillItem target uses
                // "EPromotionImplementBillItemMode".
                if(ImplementTarget==(int)EPromotionImplementTarget.Bill)DictCode="EPromotionImplementBillMode";
                else  if(ImplementTarget==(int)EPromotionImplementTarget.BillItem)DictCode="EPromotionImplementBillItemMode";
                // For any other target no dictionary is chosen and ImplementModeText stays unset
                // for that row.
                if(!string.IsNullOrEmpty(DictCode))
                {
                row["ImplementModeText"] = LeopardFactory.GetDictCache().GetDictItemValue(DictCode,ImplementMode);
                }
            }
            // The extended table goes back through ReturnTable.
            baseReturn.ReturnTable =ReturnTable;
            //函数返回
            return baseReturn.ReturnSuccess();
        }
        
        /// <summary>
        /// 保存促销规则
        /// </summary>
        /// <param name="EditMode">编辑模式</param>
        /// <param name="PromotionRule">促销规则</param>
        public LeopardReturn SavePromotionRule(int EditMode,BSC_PromotionRule PromotionRule)
        {
            //远程请求
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                 // EditMode goes as a value and the rule with AddRefRequestField.
                 LeopardRemotingRequest request = new LeopardRemotingRequest(this);
                 request.AddNonRefRequestField("EditMode", EditMode);
                 request.AddRefRequestField("PromotionRule", PromotionRule);
                 return request.Call();
            }
            //保存促销规则记录
            //函数开始
            if (EditMode == (int)EEditMode.Add)
            {
                // Add inserts; any other EditMode updates by identity.
                return PromotionRule.x.Insert();
            }
            else
            {
                return PromotionRule.x.UpdateByIdentity();
            }
        }
        
        /// <summary>
        /// 删除促销规则
        /// </summary>
        /// <param name="PromotionRuleID">促销规则ID</param>
        public LeopardReturn DeletePromotionRule(int PromotionRuleID)
        {
            //远程请求
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                 LeopardRemotingRequest request = new LeopardRemotingRequest(this);
                 request.AddNonRefRequestField("PromotionRuleID", PromotionRuleID);
                 return request.Call();
            }
                // The rule is deleted by its ID alone, without reference checks.
                BSC_PromotionRule PromotionRule=new BSC_PromotionRule();
                PromotionRule.PromotionRuleID=PromotionRuleID;
                return PromotionRule.x.DeleteByIdentity();
        }
        #endregion
        
        #region 商品范围服务
        /// <summary>
        ///  查询商品范围列表
        /// </summary>
        /// <param name="ProductScopeName">商品范围名称</param>
        /// <returns>返回表( 商品范围ID、商品范围名称、操作员ID、最后修改时间、系统备注、操作员名称)，如果失败则返回空</returns>
        public LeopardReturn QueryProductScopeList(string ProductScopeName)
        {
            //远程请求
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                 // Only the name filter is forwarded.
                 LeopardRemotingRequest request = new LeopardRemotingRequest(this);
                 request.AddNonRefRequestField("ProductScopeName",ProductScopeName);
                 return request.Call();
            }
            //定义变量
            LeopardReturn baseReturn = new LeopardReturn();
            DataTable ReturnTable = null;
            LeopardReturn factoryReturn;
            //定义变量
            Hashtable paramTable = new Hashtable();
            paramTable["DomainID"] = LeopardFactory.GetDomainID();
            // The name filter is a contains match, used only when non-empty.
            paramTable["ProductScopeName"] = "%"+ProductScopeName+"%";
            // Left join adds the operator name.
            string strSql = @"select a.*,b.OperatorName from BSC_ProductScope a 
left join LPD_Operator b on a.DomainID=b.DomainID and a.OperatorID=b.OperatorID 
where a.DomainID=@DomainID";
            // An empty name returns all scopes of the domain.
            if (!string.IsNullOrEmpty(ProductScopeName)) strSql = strSql + " and a.ProductScopeName like @ProductScopeName"; 
            
            //查询数据
            factoryReturn = DatabaseFactory.GetCurrent().GetDataTable(strSql, paramTable, out ReturnTable);
             if (factoryReturn.IsUnSuccess())
            {
                return baseReturn.ReturnError(factoryReturn,"查询商品范围失败");
            }
            // Inclusion and Exclusion text columns are added to the table by
            // SupplyProductScopeInfo.
            factoryReturn =SupplyProductScopeInfo(ReturnTable);
            if (factoryReturn.IsUnSuccess())
            {
                return baseReturn.ReturnError(factoryReturn,"补充商品范围信息失败");
            }
            // The extended table goes back through ReturnTable.
            baseReturn.ReturnTable = ReturnTable;
            //函数返回
            return baseReturn.ReturnSuccess();
        }
        /// <summary>
        /// Adds "Inclusion" and "Exclusion" columns and fills them from each scope's items, one
        /// item query per scope row; the table must have a ProductScopeID column and no columns
        /// with those two names yet.
        /// </summary>
        private LeopardReturn SupplyProductScopeInfo(DataTable ReturnTable)
        {
            DataTable ResultTable;
            string strSql;
            LeopardReturn factoryReturn;
            LeopardReturn returnValue=new LeopardReturn();
            // Adding a column that already exists would throw, so this runs once per table.
            ReturnTable.Columns.Add(new DataColumn("Inclusion",typeof(string)));
            ReturnTable.Columns.Add(new DataColumn("Exclusion",typeof(string)));
            foreach (DataRow row in ReturnTable.Rows)
            {
                // Each scope row triggers its own item query.
                int ProductScopeID = Convert.ToInt32(row["ProductScopeID"]);
                // Items come with product, category and brand names, ordered by item mode.
                strSql = @"select a.*,b.ProductName,c.ProductCategoryName,d.ProductBrandName from BSC_ProductScopeItem a 
 left join BSC_Product b on a.DomainID=b.DomainID and a.ProductID=b.ProductID 
 left join BSC_ProductCategory c on a.DomainID=c.DomainID and a.ProductCategoryID=c.ProductCategoryID 
 left join BSC_ProductBrand d on a.DomainID=d.DomainID and a.ProductBrandID=d.ProductBrandID 
 where a.DomainID={0:D} and a.ProductScopeID={1:D} order by ProductScopeItemMode";
                // Domain and scope ID are formatted in as integers.
                strSql=string.Format(strSql,LeopardFactory.GetDomainID(),ProductScopeID);
                factoryReturn=DatabaseFactory.GetCurrent().GetDataTable(strSql,out ResultTable);
                if (factoryReturn.IsUnSuccess())
                {
                    return returnValue.ReturnError(factoryReturn,"查询商品范围明细失败");
                }
                // Both texts start empty, so a scope without items gets two empty cells.
                string Inclusion=string.Empty;
                string Exclusion=string.Empty;
                // Each item becomes one description made of its non-zero parts.
                foreach (DataRow resultRow in ResultTable.Rows)
                {
                    strSql=string.Empty;
                    // The mode decides whether the item goes to the inclusion or exclusion text.
                    int ProductScopeItemMode =Convert.ToInt32(resultRow["ProductScopeItemMode"]);
                    // An ID of 0 means the item does not restrict by that field, so that part is
                    // left out.
                    if (!resultRow["ProductID"].Equals(0))
                    {
                        strSql += string.Format("商品:{0:S}", resultRow["ProductName"]);
                    }
                    if (!resultRow["ProductCategoryID"].Equals(0))
                    {
                    if (!string.IsNullOrEmpty(strSql)) strSql +=",";
                        strSql += string.Format("商品类型:{0:S}", resultRow["ProductCategoryName"]);
                    }
                    if (!resultRow["ProductBrandID"].Equals(0))
                    {
                    if (!string.IsNullOrEmpty(strSql)) strSql +=",";
                         strSql += string.Format("商品品牌:{0:S}", resultRow["ProductBrandName"]);
                    }
                    // Include items go to Inclusion and any other mode goes to Exclusion; each
                    // item is wrapped in square brackets, for example product "P1" with brand "B1"
                    // gives "[商品:P1,商品品牌:B1]", and items are joined with commas.
                    if(ProductScopeItemMode==(int)EProductScopeItemMode.Include)
                    {
                       if (Inclusion.Length > 0) Inclusion += ","; 
                       Inclusion=Inclusion+"["+strSql+"]";
                    }else
                    {
                       if (Exclusion.Length > 0) Exclusion += ","; 
                       Exclusion=Exclusion+"["+strSql+"]";
                    }
                }
                // The texts are stored on the scope row after all its items were read.
                row["Inclusion"]=Inclusion;
                row["Exclusion"]=Exclusion;
            }            
            //函数返回
            return returnValue.ReturnSuccess();
        }
        
        /// <summary>
        /// Builds the same item descriptions as SupplyProductScopeInfo for one scope, but wraps
        /// each item in round brackets and returns the texts as values named "Inclusion" and
        /// "Exclusion" instead of table cells.
        /// </summary>
        private LeopardReturn GetProductScopeInfo(int ProductScopeID)
        {
            // Filled by GetDataTable through its out parameter.
            DataTable ResultTable;
            //远程请求
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                 // Even this private helper forwards in remoting connect mode.
                 LeopardRemotingRequest request = new LeopardRemotingRequest(this);
                 request.AddNonRefRequestField("ProductScopeID",ProductScopeID);
                 return request.Call();
            }
            string strSql;
            LeopardReturn factoryReturn;
            LeopardReturn returnValue=new LeopardReturn();
            // Same item query as SupplyProductScopeInfo.
            strSql = @"select a.*,b.ProductName,c.ProductCategoryName,d.ProductBrandName from BSC_ProductScopeItem a 
 left join BSC_Product b on a.DomainID=b.DomainID and a.ProductID=b.ProductID 
 left join BSC_ProductCategory c on a.DomainID=c.DomainID and a.ProductCategoryID=c.ProductCategoryID 
 left join BSC_ProductBrand d on a.DomainID=d.DomainID and a.ProductBrandID=d.ProductBrandID 
 where a.DomainID={0:D} and a.ProductScopeID={1:D} order by ProductScopeItemMode";
                strSql=string.Format(strSql,LeopardFactory.GetDomainID(),ProductScopeID);
                factoryReturn=DatabaseFactory.GetCurrent().GetDataTable(strSql,out ResultTable);
                if (factoryReturn.IsUnSuccess())
                {
                    return returnValue.ReturnError(factoryReturn,"查询商品范围明细失败");
                }
                // A scope with no items returns two empty strings.
                string Inclusion=string.Empty;
                string Exclusion=string.Empty;
                foreach (DataRow resultRow in ResultTable.Rows)
                {
                    strSql=string.Empty;
                    int ProductScopeItemMode =Convert.ToInt32(resultRow["ProductScopeItemMode"]);
                    if (!resultRow["ProductID"].Equals(0))
                    {
                        strSql += string.Format("商品:{0:S}", resultRow["ProductName"]);
                    }
                    if (!resultRow["ProductCategoryID"].Equals(0))
                    {
                    if (!string.IsNullOrEmpty(strSql)) strSql +=",";
                        strSql += string.Format("商品类型:{0:S}", resultRow["ProductCategoryName"]);
                    }
                    if (!resultRow["ProductBrandID"].Equals(0))
                    {
                    if (!string.IsNullOrEmpty(strSql)) strSql +=",";
                         strSql += string.Format("商品品牌:{0:S}", resultRow["ProductBrandName"]);
                    }
                    // Include mode goes to Inclusion; any other mode goes to Exclusion.
                    if(ProductScopeItemMode==(int)EProductScopeItemMode.Include)
                    {
                       if (Inclusion.Length > 0) Inclusion += ","; 
                       // Items are joined with commas, for example "(商品:P1),(商品类型:C1)".
                       Inclusion=Inclusion+string.Format("({0:S})",strSql);
                    }else
                    {
                       if (Exclusion.Length > 0) Exclusion += ","; 
                       Exclusion=Exclusion+string.Format("({0:S})",strSql);
                    }
                }
                // Callers read these names with GetStringValue.
                returnValue.SetValue("Inclusion",Inclusion);
                returnValue.SetValue("Exclusion",Exclusion);
            //函数返回
            return returnValue.ReturnSuccess();
        }
        
        /// <summary>
        /// 保存商品范围记录
        /// </summary>
        /// <param name="ProductScope">商品范围</param>
        public LeopardReturn SaveProductScope(BSC_ProductScope ProductScope)
        {
            //远程请求
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                 // The scope object is forwarded with AddRefRequestField.
                 LeopardRemotingRequest request = new LeopardRemotingRequest(this);
                 request.AddRefRequestField("ProductScope",ProductScope);
                return request.Call();
            }
            //函数开始
            LeopardReturn factoryReturn;
            // ProductScopeID 0 inserts; any other value updates by identity.
            LeopardReturn returnValue=new LeopardReturn();
            if (ProductScope.ProductScopeID == 0)
            {
                //插入记录                
                factoryReturn = ProductScope.x.Insert();
                if (factoryReturn.IsUnSuccess())
                {
                    return returnValue.ReturnError(factoryReturn,"插入商品范围记录失败");
                }
            }
            else
            {
                //修改记录
                factoryReturn= ProductScope.x.UpdateByIdentity();
                if (factoryReturn.IsUnSuccess())
                {
                    return returnValue.ReturnError(factoryReturn,"更新商品范围记录失败");
                }
            }
            return returnValue.ReturnSuccess();
        }
        
        /// <summary>
        /// 删除商品范围
        /// </summary>
        /// <param name="ProductScopeID">商品范围ID</param>
        public LeopardReturn DeleteProductScope(int ProductScopeID)
        {
            //远程请求
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                 LeopardRemotingRequest request = new LeopardRemotingRequest(this);
                 request.AddNonRefRequestField("ProductScopeID", ProductScopeID);
                 return request.Call();
            }
                // Only the scope row is deleted by its ID; this method does not touch
                // BSC_ProductScopeItem.
                BSC_ProductScope ProductScope=new BSC_ProductScope();
                ProductScope.ProductScopeID=ProductScopeID;
                return ProductScope.x.DeleteByIdentity();
        }
        #endregion
        
        #region 商品范围明细服务
        /// <summary>
        /// 保存商品范围明细记录
        /// </summary>
        /// <param name="ProductScopeItem">商品范围明细</param>
        public LeopardReturn SaveProductScopeItem(BSC_ProductScopeItem ProductScopeItem)
        {
            //远程请求
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                 // The item object is forwarded with AddRefRequestField.
                 LeopardRemotingRequest request = new LeopardRemotingRequest(this);
                 request.AddRefRequestField("ProductScopeItem",ProductScopeItem);
                return request.Call();
            }
           //函数开始
            if (ProductScopeItem.ProductScopeItemID == 0)
            {
                // ProductScopeItemID 0 inserts; any other value updates by identity.
                return ProductScopeItem.x.Insert();
            }
            else
            {
                return ProductScopeItem.x.UpdateByIdentity();
            }
        }
        
        /// <summary>
        /// 删除商品范围明细
        /// </summary>
        /// <param name="ProductScopeItemID">商品范围明细ID</param>
        public LeopardReturn DeleteProductScopeItem(int ProductScopeItemID)
        {
            //远程请求
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                 LeopardRemotingRequest request = new LeopardRemotingRequest(this);
                 request.AddNonRefRequestField("ProductScopeItemID", ProductScopeItemID);
                 return request.Call();
            }
                // The item is deleted by its ID alone.
                BSC_ProductScopeItem ProductScopeItem=new BSC_ProductScopeItem();
                ProductScopeItem.ProductScopeItemID=ProductScopeItemID;
                return ProductScopeItem.x.DeleteByIdentity();
        }
        
        /// <summary>
        ///  查询商品范围明细列表
        /// </summary>
        /// <param name="ProductScopeID">商品范围ID</param>
        /// <returns>返回表( 商品范围明细ID、商品范围ID、商品范围明细状态、商品ID、商品类型ID、商品品牌ID、最后修改操作员ID、最后修改时间、系统备注、商品名称、商品类型名称、商品品牌名称)，如果失败则返回空</returns>
        public LeopardReturn QueryProductScopeItemList(int ProductScopeID)
        {
            //远程请求
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                 // Only the scope ID is forwarded.
                 LeopardRemotingRequest request = new LeopardRemotingRequest(this);
                 request.AddNonRefRequestField("ProductScopeID",ProductScopeID);
                 return request.Call();
            }
            //定义变量
            LeopardReturn baseReturn = new LeopardReturn();
            DataTable ReturnTable = null;
            LeopardReturn factoryReturn;
            //定义变量
            string strSql = @"select a.*,b.ProductName,c.ProductCategoryName,d.ProductBrandName from BSC_ProductScopeItem a 
left join BSC_Product b on a.DomainID=b.DomainID and a.ProductID=b.ProductID 
left join BSC_ProductCategory c on a.DomainID=c.DomainID and a.ProductCategoryID=c.ProductCategoryID 
left join BSC_ProductBrand d on a.DomainID=d.DomainID and a.ProductBrandID=d.ProductBrandID 
where a.DomainID={0:D} and a.ProductScopeID={1:D} order by ProductScopeItemMode";
            // Domain and scope ID are formatted into the SQL as integers; items are ordered by
            // mode.
            strSql=string.Format(strSql,LeopardFactory.GetDomainID(),ProductScopeID);
            
            //查询数据
            factoryReturn = DatabaseFactory.GetCurrent().GetDataTable(strSql,out ReturnTable);
             if (factoryReturn.IsUnSuccess())
            {
                return baseReturn.ReturnError(factoryReturn,"查询商品范围明细失败");
            }
            // The table goes back through ReturnTable without added description columns.
            baseReturn.ReturnTable = ReturnTable;
            //函数返回
            return baseReturn.ReturnSuccess();
        }
        #endregion
        
        #region 赠品处理方法       
        /// <summary>
        /// 查询赠品数量
        /// </summary>
        /// <param name="ProductID">商品ID</param>
        /// <param name="ProductSpecID">商品规格ID</param>
        /// <param name="ProductNo">商品编号</param>
        /// <param name="BarCode">条码</param>
        /// <param name="WordKey">拼写索引</param>
        /// <param name="FromPointValue">起始兑换积分值</param>
        /// <param name="ToPointValue">结束兑换积分值</param>  
        public LeopardReturn QueryLargessCount(int ProductID,int ProductSpecID,string ProductNo,string BarCode,string WordKey,int FromPointValue,int ToPointValue)
        {
            //服务请求
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                 // All seven filters are forwarded.
                 LeopardRemotingRequest request = new LeopardRemotingRequest(this);
                 request.AddNonRefRequestField("ProductID",ProductID);
                 request.AddNonRefRequestField("ProductSpecID",ProductSpecID);
                 request.AddNonRefRequestField("ProductNo",ProductNo);
                 request.AddNonRefRequestField("BarCode",BarCode);
                 request.AddNonRefRequestField("WordKey",WordKey);
                 request.AddNonRefRequestField("FromPointValue",FromPointValue);
                 request.AddNonRefRequestField("ToPointValue",ToPointValue);
                 return request.Call();
            }
            //定义变量
            LeopardReturn baseReturn = new LeopardReturn();
            // baseReturn is created but the count result is returned directly.
            string strSql=string.Empty;
            // All parameters are filled; only those whose condition is appended are used.
            Hashtable paramTable = new Hashtable();
            paramTable["DomainID"] = LeopardFactory.GetDomainID();
            paramTable["ProductID"] = ProductID;
            paramTable["ProductSpecID"] = ProductSpecID;
            paramTable["ProductNo"] = "%"+ProductNo+"%";
            paramTable["BarCode"] = BarCode;
            paramTable["WordKey"] = "%"+WordKey+"%";
            paramTable["FromPointValue"] = FromPointValue;
            paramTable["ToPointValue"] = ToPointValue;
            // The filter conditions match QueryLargessList so count and pages agree.
            string WhereClause=" a.DomainID=@DomainID ";
            // Product and spec IDs filter only when positive.
            if(ProductID>0) WhereClause=WhereClause+" and a.ProductID =@ProductID";
            if(ProductSpecID>0) WhereClause=WhereClause+" and a.ProductSpecID=@ProductSpecID";
            // Number, bar code and word key are read from the joined product row b.
            if (!string.IsNullOrEmpty(ProductNo)) WhereClause=WhereClause+" and b.ProductNo like @ProductNo";
            if (!string.IsNullOrEmpty(BarCode)) WhereClause=WhereClause+" and b.BarCode = @BarCode";
            if (!string.IsNullOrEmpty(WordKey)) WhereClause=WhereClause+" and b.WordKey like @WordKey";
            // Each end of the point range applies only when positive: From 100 and To 0 gives
            // PointValue >= 100 with no upper limit.
            if (FromPointValue>0) WhereClause=WhereClause+" and a.PointValue>=@FromPointValue";
            if (ToPointValue>0) WhereClause=WhereClause+" and a.PointValue<=@ToPointValue";
            // Left join on product is needed because the text filters are on product columns.
            strSql = @"select count(*) from BSC_Largess a 
 left join BSC_Product b on a.DomainID=b.DomainID and a.ProductID=b.ProductID 
 where {0:S} ";
            strSql = string.Format(strSql,WhereClause);
            // The ExecuteScalar result is returned as is.
            return DatabaseFactory.GetCurrent().ExecuteScalar(strSql, paramTable);
        }
        
        /// <summary>
        /// 查询赠品列表
        /// </summary>
        /// <param name="ProductID">商品ID</param>
        /// <param name="ProductSpecID">商品规格ID</param>
        /// <param name="ProductNo">商品编号</param>
        /// <param name="BarCode">条码</param>
        /// <param name="WordKey">拼写索引</param>
        /// <param name="FromPointValue">起始兑换积分值</param>
        /// <param name="ToPointValue">结束兑换积分值</param>
        /// <param name="StartIndex">开始索引</param>
        /// <param name="MaxCount">最大数量</param>
        public LeopardReturn QueryLargessList(int ProductID,int ProductSpecID,string ProductNo,string BarCode,string WordKey,int FromPointValue,int ToPointValue, int StartIndex, int MaxCount)
        {
            //服务请求
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                 // Filters and paging values are forwarded.
                 LeopardRemotingRequest request = new LeopardRemotingRequest(this);
                 request.AddNonRefRequestField("ProductID",ProductID);
                 request.AddNonRefRequestField("ProductSpecID",ProductSpecID);
                 request.AddNonRefRequestField("ProductNo",ProductNo);
                 request.AddNonRefRequestField("BarCode",BarCode);
                 request.AddNonRefRequestField("WordKey",WordKey);
                 request.AddNonRefRequestField("FromPointValue",FromPointValue);
                 request.AddNonRefRequestField("ToPointValue",ToPointValue);
                 request.AddNonRefRequestField("StartIndex", StartIndex);
                 request.AddNonRefRequestField("MaxCount", MaxCount);
                 return request.Call();
            }
            //定义变量
            LeopardReturn baseReturn = new LeopardReturn();
            string strSql=string.Empty;
            DataTable ReturnTable = null;
            Hashtable paramTable = new Hashtable();
            paramTable["DomainID"] = LeopardFactory.GetDomainID();
            paramTable["ProductID"] = ProductID;
            paramTable["ProductSpecID"] = ProductSpecID;
            paramTable["ProductNo"] = "%"+ProductNo+"%";
            paramTable["BarCode"] = BarCode;
            paramTable["WordKey"] = "%"+WordKey+"%";
            paramTable["FromPointValue"] = FromPointValue;
            paramTable["ToPointValue"] = ToPointValue;
            // The stock join uses the warehouse of the current user context, so StockQuantity is
            // that warehouse's stock.
            paramTable["WarehouseID"] =SolroTiaFactory.GetSolroTiaUserContext().Warehouse.WarehouseID;
            // Same conditions as QueryLargessCount.
            string WhereClause=" a.DomainID=@DomainID ";
            if(ProductID>0) WhereClause=WhereClause+" and a.ProductID =@ProductID";
            if(ProductSpecID>0) WhereClause=WhereClause+" and a.ProductSpecID=@ProductSpecID";
            if (!string.IsNullOrEmpty(ProductNo)) WhereClause=WhereClause+" and b.ProductNo like @ProductNo";
            if (!string.IsNullOrEmpty(BarCode)) WhereClause=WhereClause+" and b.BarCode = @BarCode";
            if (!string.IsNullOrEmpty(WordKey)) WhereClause=WhereClause+" and b.WordKey like @WordKey";
            if (FromPointValue>0) WhereClause=WhereClause+" and a.PointValue>=@FromPointValue";
            if (ToPointValue>0) WhereClause=WhereClause+" and a.PointValue<=@ToPointValue";
            // Left joins add product, spec and stock data; a spec with no stock row in that
            // warehouse gets a null StockQuantity.
            strSql = @"select a.*,b.ProductNo,b.ProductName,b.ProductCategoryID,b.ProductUnit,b.SalesPrice,b.DefaultProductSpecID,c.ProductSpecText,c.ProductSkuPairValue,d.Quantity as StockQuantity from BSC_Largess a 
 left join BSC_Product b on a.DomainID=b.DomainID and a.ProductID=b.ProductID 
 left join BSC_ProductSpec c on a.DomainID=c.DomainID and a.ProductSpecID=c.ProductSpecID 
 left join IVT_ProductStock d on a.DomainID=d.DomainID and a.ProductSpecID=d.ProductSpecID and d.WarehouseID=@WarehouseID where {0:S} ";
            strSql = string.Format(strSql,WhereClause);
            // Paging is done by GetDataTable.
            LeopardReturn factoryReturn =DatabaseFactory.GetCurrent().GetDataTable(strSql,paramTable,StartIndex, MaxCount, out ReturnTable);
                
             if (factoryReturn.IsUnSuccess())
            {
                return baseReturn.ReturnError(factoryReturn,"查询商品规格列表失败");
            }
            // SKU text is added from the SKU config cache as for products.
            LeopardReturn supplyReturn =PSIFFactory.GetProductSkuConfigCache().SupplyProductSkuPairTextToDataTable(ReturnTable, false);
            if (supplyReturn.IsUnSuccess())
            {
                return supplyReturn.ReturnError(supplyReturn, "补充商品SKU对文本失败");
            }
            baseReturn.ReturnTable=ReturnTable;
            return baseReturn.ReturnSuccess();
        }
 
         /// <summary>
        /// 保存赠品
        /// </summary>
        /// <param name="EditMode">编辑模式:1.增加;2.修改</param>
        /// <param name="Largess">赠品</param>
        public LeopardReturn SaveLargess(int EditMode,BSC_Largess Largess)
        {
            //服务请求
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                 // Here the record is forwarded with AddNonRefRequestField.
                 LeopardRemotingRequest request = new LeopardRemotingRequest(this);
                 request.AddNonRefRequestField("EditMode",EditMode);
                 request.AddNonRefRequestField("Largess",Largess);
                 return request.Call();
            }
            if (EditMode == (int)EEditMode.Add)
            {
               // On add an existing record for the same key is refused with a new error result.
               if (Largess.x.Exist())
               {
                 return LeopardReturn.ReturnNewError("该赠品已经存在");
               }
               // Add inserts after the existence check; edit uses Update.
               return Largess.x.Insert();
            }
            else
            {
                // Any EditMode other than Add updates.
                return Largess.x.Update();
            }
        }

        /// <summary>
        ///  删除赠品
        /// </summary>
        /// <param name="ProductID">商品ID</param>
        /// <param name="ProductSpecID">商品规格ID</param>
        public LeopardReturn DeleteLargess(int ProductID,int ProductSpecID)
        {
            //服务请求
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                 LeopardRemotingRequest request = new LeopardRemotingRequest(this);
                 request.AddNonRefRequestField("ProductID",ProductID);
                 request.AddNonRefRequestField("ProductSpecID",ProductSpecID);
                 return request.Call();
            }
            // The largess record is keyed by product ID and spec ID.
            BSC_Largess Largess=new BSC_Largess();
            Largess.ProductID=ProductID;
            Largess.ProductSpecID=ProductSpecID;
            // Delete uses the two key values set on the object.
            return Largess.x.Delete();
        }
        /// <summary>
        /// 查询会员赠品兑换记录列表
        /// </summary>
        /// <param name="MemberID">会员ID</param>
        /// <param name="ProductID">商品ID</param>
        /// <param name="ProductSpecID">商品规格ID</param>
        /// <param name="OperatorID">操作员ID</param>
        /// <param name="FromDate">起始兑换日期;如果空则表示无限制;格式如下YYYY-MM-DD</param>
        /// <param name="ToDate">截至兑换日期;如果空则表示无限制;格式如下YYYY-MM-DD</param>
        /// <param name="StartIndex">开始索引</param>
        /// <param name="MaxCount">最大数量</param> 
        /// <returns>返回表(会员赠品兑换记录ID、会员ID、商品兑换方式、操作员ID、操作员时间、兑换日期、仓库ID、物流方式、物流成本、收货人、收货地址、收货邮政编码、收货手机、收货电话、收货邮箱、会员积分变动记录ID、备注、最后修改时间、系统备注、账户名称、仓库名称、操作员名称、状态、单证打印次数、总积分)，如果失败则返回空</returns>
        public LeopardReturn QueryLargessExchanges(int MemberID,int ProductID,int ProductSpecID,int OperatorID,string FromDate,string ToDate, int StartIndex, int MaxCount)
        {
            //服务请求
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                 // All filters and paging values are forwarded.
                 LeopardRemotingRequest request = new LeopardRemotingRequest(this);
                 request.AddNonRefRequestField("MemberID",MemberID);
                 request.AddNonRefRequestField("ProductID",ProductID);
                 request.AddNonRefRequestField("ProductSpecID",ProductSpecID);
                 request.AddNonRefRequestField("OperatorID",OperatorID);
                 request.AddNonRefRequestField("FromDate",FromDate);
                 request.AddNonRefRequestField("ToDate",ToDate);
                 request.AddNonRefRequestField("StartIndex", StartIndex);
                 request.AddNonRefRequestField("MaxCount", MaxCount);
                 return request.Call();
            }
            //定义变量
            string strSql;
            Hashtable paramTable = new Hashtable();
            paramTable["DomainID"] = LeopardFactory.GetDomainID();
            paramTable["MemberID"]=MemberID;
            paramTable["ProductID"]=ProductID;
            paramTable["ProductSpecID"]=ProductSpecID;
            paramTable["OperatorID"]=OperatorID;
            // Dates are passed as strings and compared directly with ExchangeDate.
            paramTable["FromDate"]=FromDate;
            paramTable["ToDate"] = ToDate;
            // Zero IDs mean no filter for that field.
            string WhereClause="a.DomainID=@DomainID";
            if (MemberID != 0) WhereClause=WhereClause+" and a.MemberID=@MemberID";
            if (ProductID != 0) WhereClause = WhereClause + " and a.ProductID=@ProductID";
            if (ProductSpecID!= 0) WhereClause = WhereClause + " and a.ProductSpecID=@ProductSpecID";
            if (OperatorID!= 0) WhereClause = WhereClause + " and a.OperatorID=@OperatorID";
            // Both date limits are inclusive; an empty string leaves that end open.
            if (!string.IsNullOrEmpty(FromDate)) WhereClause = WhereClause + " and a.ExchangeDate>=@FromDate";
            if (!string.IsNullOrEmpty(ToDate)) WhereClause = WhereClause + " and a.ExchangeDate<=@ToDate";
            // The account name is found through the member row: account ID matches the member's
            // MemberID.
            strSql = @"select a.*,c.AccountName,d.WarehouseName,e.OperatorName from BSC_LargessExchange a 
 left join CRM_Member b on a.DomainID=b.DomainID and a.MemberID=b.MemberID 
 left join CRM_Account c on b.DomainID=c.DomainID and c.AccountID=b.MemberID 
 left join BSC_Warehouse d on a.DomainID=d.DomainID and a.WarehouseID=d.WarehouseID 
 left join LPD_Operator e on a.DomainID=e.DomainID and a.OperatorID=e.OperatorID 
 where "+
WhereClause+" order by a.OperatorTime desc";
            // Newest exchanges come first by OperatorTime; paging is done by GetDataTable.
            return DatabaseFactory.GetCurrent().GetDataTable(strSql,paramTable, StartIndex, MaxCount);
        }       
       
        /// <summary>
        /// 查询会员赠品兑换记录明细列表
        /// </summary>
        /// <param name="LargessExchangeID">会员赠品兑换记录ID</param> 
        /// <returns>返回表(会员赠品兑换记录明细ID、会员赠品兑换记录ID、会员赠品兑换记录明细状态、商品ID、商品规格ID、数量、总积分值、费用、最后修改操作员ID、最后修改时间、系统备注、商品编号、商品名称、商品规格描述文本、商品采购单位)，如果失败则返回空</returns>
        public LeopardReturn QueryLargessExchangeItems(int LargessExchangeID)
        {
            //服务请求
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                 // Only the exchange ID is forwarded.
                 LeopardRemotingRequest request = new LeopardRemotingRequest(this);
                 request.AddNonRefRequestField("LargessExchangeID",LargessExchangeID);
                 return request.Call();
            }
            //定义变量
            Hashtable paramTable = new Hashtable();
            paramTable["DomainID"] = LeopardFactory.GetDomainID();
            paramTable["LargessExchangeID"]=LargessExchangeID;
            string WhereClause=string.Format(" a.DomainID=@DomainID ");
            // ID 0 returns the items of every exchange in the domain.
            if (LargessExchangeID != 0) WhereClause=WhereClause+" and a.LargessExchangeID=@LargessExchangeID";
            string strSql;
            // Items are sorted by ProductID from high to low.
            strSql = @"select a.*,c.ProductNo,c.ProductName,c.ProductUnit,d.ProductSpecText from BSC_LargessExchangeItem a 
 left join BSC_LargessExchange b on a.DomainID=b.DomainID and a.LargessExchangeID=b.LargessExchangeID 
 left join BSC_Product c on a.DomainID=c.DomainID and a.ProductID=c.ProductID 
 left join BSC_ProductSpec d on a.DomainID=d.DomainID and a.ProductSpecID=d.ProductSpecID 
 where "+WhereClause+" order by a.ProductID desc";
            // The GetDataTable result is returned as is.
            return DatabaseFactory.GetCurrent().GetDataTable(strSql,paramTable);
        }       
        /// <summary>
        /// 保存会员赠品兑换记录
        /// </summary>
        /// <param name="LargessExchange">会员赠品兑换记录</param>
        /// <param name="LargessExchangeItemList">会员赠品兑换记录明细列表(数组元素类型SolroTia.Core.BSC_LargessExchangeItem)</param>
        public LeopardReturn SaveLargessExchanges(BSC_LargessExchange LargessExchange,ArrayList LargessExchangeItemList)
        {
            //服务请求
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                 // Both the header and the item list go with AddRefRequestField.
                 LeopardRemotingRequest request = new LeopardRemotingRequest(this);
                 request.AddRefRequestField("LargessExchange",LargessExchange);
                 request.AddRefRequestField("LargessExchangeItemList",LargessExchangeItemList);
                 return request.Call();
            }
            //函数开始
            LeopardReturn factoryReturn;
            // This method handles its transaction itself: Rollback on each failure and Commit at
            // the end.
            LeopardReturn returnValue=new LeopardReturn();
            //插入赠品兑换记录
            TransactionWork transaction= DatabaseFactory.GetCurrent().GetTransactionWork();
            transaction.BeginTransition();
            // The header is inserted first; its LargessExchangeID is then used by each stock
            // change and item.
            factoryReturn = LargessExchange.x.Insert(transaction);
            if (factoryReturn.IsUnSuccess())
            {
                transaction.Rollback();
                return returnValue.ReturnError(factoryReturn,"插入赠品兑换记录失败");
            }
            // Each element must be a BSC_LargessExchangeItem; a null list throws here, after the
            // header insert, with the transaction still open.
            foreach(BSC_LargessExchangeItem LargessExchangeItem in LargessExchangeItemList)
            {
                    //插入库存数据
                IVT_ProductStockChangeRequest StockChangeParameter = new IVT_ProductStockChangeRequest();
                // For each item the stock change is booked before the item row is inserted.
                StockChangeParameter.ProductSpecID = LargessExchangeItem.ProductSpecID;
                StockChangeParameter.WarehouseID = SolroTiaFactory.GetSolroTiaUserContext().Warehouse.WarehouseID;
                // ProductStockID is given the spec ID, as in SaveProductT.
                StockChangeParameter.ProductStockID = LargessExchangeItem.ProductSpecID;
                // Stock change type GetToMember is used for goods handed to a member.
                StockChangeParameter.ChangeType = (int)ESolroTiaProductStockChangeType.GetToMember;
                StockChangeParameter.ChangeDate = DateTimeUtil.GetDateString();
                // The item quantity is passed as it is; how it changes stock is left to the
                // inventory service.
                StockChangeParameter.ChangeQuantity =LargessExchangeItem.Quantity;
                StockChangeParameter.ChangeReason = string.Empty;
                // The stock change points back to this exchange by bill type, number and ID.
                StockChangeParameter.AssoVoucherType =(int)ESolroTiaBillType.LargessExchange;
                StockChangeParameter.AssoVoucherNo=LargessExchange.LargessExchangeNo;
                StockChangeParameter.AssoVoucherID = LargessExchange.LargessExchangeID;
                // The operator comes from the exchange record, the warehouse from the current user
                // context.
                StockChangeParameter.OperatorID = LargessExchange.OperatorID;
                StockChangeParameter.Status = (int)ESolroTiaProductStockChangeStatus.Valid;
                // The inventory service runs in the same transaction.
                factoryReturn = PSIFFactory.GetInventoryImpl().SubmitProductStockChange(transaction,StockChangeParameter);
                if (factoryReturn.IsUnSuccess())
                {
                    transaction.Rollback();
                    return returnValue.ReturnError(factoryReturn,"提交库存变动失败");
                }
                
                //插入记录               
                LargessExchangeItem.LargessExchangeID=LargessExchange.LargessExchangeID;
                factoryReturn = LargessExchangeItem.x.Insert(transaction);
                if (factoryReturn.IsUnSuccess())
                {
                    transaction.Rollback();
                    return returnValue.ReturnError(factoryReturn,"插入赠品兑换明细记录失败");
                }
            }
            //提交会员积分变动
            MemberPointChangeRequestParameter MemberPointChangeParameter = new MemberPointChangeRequestParameter();
            MemberPointChangeParameter.MemberID = LargessExchange.MemberID;
            // Change type and bill reference identify the change as a largess exchange.
            MemberPointChangeParameter.ChangeType = (int)ESolroTiaMemberPointChangeType.LargessExchange;
            MemberPointChangeParameter.ChangePointValue = LargessExchange.TotalPointValue;
            MemberPointChangeParameter.AssoVoucherType =(int)ESolroTiaBillType.LargessExchange;
            MemberPointChangeParameter.AssoVoucherNo=LargessExchange.LargessExchangeNo;
            MemberPointChangeParameter.AssoVoucherID = LargessExchange.LargessExchangeID;
            // The CRM service runs in the same transaction.
            factoryReturn = SolroTiaFactory.GetCRMImpl().SubmitMemberPointChange(transaction,MemberPointChangeParameter);
            if (factoryReturn.IsUnSuccess())
            {
                    transaction.Rollback();
                    return returnValue.ReturnError(factoryReturn,"提交会员积分变动失败");
            }
            //函数返回
            transaction.Commit();
            return returnValue.ReturnSuccess();
        }
        
        /// <summary>
        /// 计算商品积分值
        /// </summary>
        /// <param name="ProductID">商品ID</param>
        /// <param name="ProductSpecID">商品规格ID</param>
        /// <param name="MemberID">会员ID;如果是0则不计算会员折扣</param>
        /// <param name="Quantity">数量</param>
        /// <param name="Amount">金额</param>
        public LeopardReturn CalculatePointValue(int ProductID,int ProductSpecID,int MemberID,double Quantity,double Amount)
        {
            //请求服务
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                 // All five inputs are forwarded.
                 LeopardRemotingRequest request=new LeopardRemotingRequest(this);
                 request.AddNonRefRequestField("ProductID",ProductID);
                 request.AddNonRefRequestField("ProductSpecID",ProductSpecID);
                 request.AddNonRefRequestField("MemberID",MemberID);
                 request.AddNonRefRequestField("Quantity",Quantity);
                 request.AddNonRefRequestField("Amount",Amount);
                 return request.Call();
            }
            //定义变量
            LeopardReturn resultReturn;
            // The point value is returned under the name "PointValue".
            LeopardReturn returnValue=new LeopardReturn();
            // Filled by whichever of the three rules applies first.
            double PointValue;
            //查询商品个性积分数据
             BSC_ProductPoint ProductPoint=new BSC_ProductPoint();
             // First rule: a point row for this product and spec.
             ProductPoint.ProductID=ProductID;
             ProductPoint.ProductSpecID=ProductSpecID;
             // A failed select simply moves on to the next rule.
             resultReturn =ProductPoint.x.Select();
             if(resultReturn.IsSuccess())
             {
                 //进行个性积分计算
                 PointValue=System.Math.Round(ProductPoint.PointValue*Quantity,0);
                 // Per-product points times quantity, rounded with Math.Round's default to-even
                 // rule: 2.5 points × 3 = 7.5 gives 8, 0.5 × 5 = 2.5 gives 2.
                 returnValue.SetValue("PointValue",Convert.ToInt32(PointValue));
                 return returnValue.ReturnSuccess();
             }
             //查询商品数据
             BSC_Product Product=new BSC_Product();
             // The product is loaded only to find its category.
             Product.ProductID=ProductID;
             resultReturn = Product.x.SelectByIdentity();
             // A missing product is not an error: success with PointValue -1.
             if(resultReturn.IsUnSuccess())
             {
                returnValue.SetValue("PointValue",-1);
                return returnValue.ReturnSuccess();
             }
             //查询商品类型积分数据
             BSC_ProductCategoryPoint ProductCategoryPoint=new  BSC_ProductCategoryPoint();
             // Second rule: points set for the product's category.
             ProductCategoryPoint.ProductCategoryID=Product.ProductCategoryID;
             resultReturn=ProductCategoryPoint.x.Select();
             if(resultReturn.IsSuccess())
             {
                 //进行个性积分计算
                 PointValue=System.Math.Round(ProductCategoryPoint.PointValue*Quantity,0);
                 // Category points times quantity, rounded the same way.
                 returnValue.SetValue("PointValue",Convert.ToInt32(PointValue));
                 return returnValue.ReturnSuccess();
             }                         
             // Third rule: amount per point from the "Point" parameter group.
             double AmountEveryPoint=LeopardFactory.GetParameterCache().GetParameterDoubleValue("Point","AmountEveryPoint");
             // Amount divided by the configured amount per point: 95 with 10 per point gives 9.5,
             // rounded to even as 10.
             PointValue=System.Math.Round(Amount/AmountEveryPoint,0);
             // Here the value is stored as a double, while the first two rules store an int.
             returnValue.SetValue("PointValue",PointValue);
             return returnValue.ReturnSuccess();
        }
        #endregion
        #region 商品积分处理方法
        /// <summary>
        /// 查询商品积分数量
        /// </summary>
        public LeopardReturn QueryProductPointCount()
        {
            //服务请求
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                 // No arguments to forward.
                 LeopardRemotingRequest request = new LeopardRemotingRequest(this);
                 return request.Call();
            }
            //定义变量
            string strSql = string.Empty;
             // Counts all product point rows of the domain; must match QueryProductPointList's
             // rows.
             strSql = @"select count(*) from BSC_ProductPoint a 
 where a.DomainID={0:D}";
            // Domain ID is formatted in as an integer.
            strSql = string.Format(strSql, LeopardFactory.GetDomainID());
            //执行语句并射返回结果
            return DatabaseFactory.GetCurrent().ExecuteScalar(strSql);
        }
        
        /// <summary>
        /// 查询商品积分列表
        /// </summary>
        /// <param name="StartIndex">开始索引</param>
        /// <param name="MaxCount">最大数量</param> 
        public LeopardReturn QueryProductPointList(int StartIndex, int MaxCount)
        {
            //服务请求
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                 // Only paging values are forwarded.
                 LeopardRemotingRequest request = new LeopardRemotingRequest(this);
                 request.AddNonRefRequestField("StartIndex", StartIndex);
                 request.AddNonRefRequestField("MaxCount", MaxCount);
                 return request.Call();
            }
            //定义变量
            string strSql = string.Empty;
            // Left joins add product number and name and spec text.
            strSql = @"select a.*,b.ProductNo,b.ProductName,c.ProductSpecText from BSC_ProductPoint a 
 left join BSC_Product b on a.DomainID=b.DomainID and a.ProductID=b.ProductID 
 left join BSC_ProductSpec c on a.DomainID=c.DomainID and a.ProductSpecID=c.ProductSpecID
 where a.DomainID={0:D}";
            // Domain ID is formatted in; paging is done by GetDataTable.
            strSql = string.Format(strSql, LeopardFactory.GetDomainID());
            //执行语句并射返回结果
            return DatabaseFactory.GetCurrent().GetDataTable(strSql, StartIndex, MaxCount);
        }
        
        /// <summary>
        /// 保存商品积分
        /// </summary>
        /// <param name="EditMode">编辑模式</param>
        /// <param name="ProductPoint">商品积分</param>
        public LeopardReturn SaveProductPoint(int EditMode,BSC_ProductPoint ProductPoint)
        {
            //服务请求
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                 // The record goes with AddNonRefRequestField.
                 LeopardRemotingRequest request = new LeopardRemotingRequest(this);
                 request.AddNonRefRequestField("EditMode", EditMode);
                 // Same as SaveLargess: the record is a plain value in the request.
                 request.AddNonRefRequestField("ProductPoint", ProductPoint);
                 return request.Call();
            }
            //保存记录
            if (EditMode == (int)EEditMode.Add)
            {
               // On add an existing record with the same key is refused.
               if (ProductPoint.x.Exist())
               {
                   return LeopardReturn.ReturnNewError("该记录已经存在！");
               }
               // Add inserts after the check.
               return ProductPoint.x.Insert();
            }
            else
            {
                // Any other EditMode updates.
                return ProductPoint.x.Update();
            }
        }
              
         /// <summary>
        ///  删除商品积分
        /// </summary>
        /// <param name="ProductID">商品ID</param>
        /// <param name="ProductSpecID">商品规格ID</param>
        /// <returns></returns>
        public LeopardReturn DeleteProductPoint(int ProductID, int ProductSpecID)
        {
            //服务请求
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                 LeopardRemotingRequest request = new LeopardRemotingRequest(this);
                 request.AddNonRefRequestField("ProductID", ProductID);
                 request.AddNonRefRequestField("ProductSpecID", ProductSpecID);
                 return request.Call();
            }
            //定义变量
            BSC_ProductPoint ProductPoint = new BSC_ProductPoint();
            // The record is keyed by product ID and spec ID.
            ProductPoint.ProductID = ProductID;
            ProductPoint.ProductSpecID = ProductSpecID;
            // Delete uses the key values set on the object.
            return ProductPoint.x.Delete();
        }
        #endregion
        
        #region 商品类型积分处理方法
        /// <summary>
        /// 查询商品类型积分数量
        /// </summary>
        public LeopardReturn QueryProductCategoryPointCount()
        {
            //服务请求
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                 // No arguments to forward.
                 LeopardRemotingRequest request = new LeopardRemotingRequest(this);
                 return request.Call();
            }
            //定义变量
            string strSql = string.Empty;
             // Counts all category point rows of the domain.
             strSql = @"select count(*) from BSC_ProductCategoryPoint a 
 where a.DomainID={0:D}";
            strSql = string.Format(strSql, LeopardFactory.GetDomainID());
            //执行语句并射返回结果
            return DatabaseFactory.GetCurrent().ExecuteScalar(strSql);
        }

        /// <summary>
        /// 查询商品类型积分列表
        /// </summary>
        /// <param name="StartIndex">开始索引</param>
        /// <param name="MaxCount">最大数量</param> 
        public LeopardReturn QueryProductCategoryPointList(int StartIndex, int MaxCount)
        {
            //服务请求
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                 // Only paging values are forwarded.
                 LeopardRemotingRequest request = new LeopardRemotingRequest(this);
                 request.AddNonRefRequestField("StartIndex", StartIndex);
                 request.AddNonRefRequestField("MaxCount", MaxCount);
                 return request.Call();
            }
            //定义变量
            string strSql = string.Empty;
            // Returns the point value plus all columns of the category; a missing category row
            // gives nulls through the left join.
            strSql = @"select a.PointValue,b.* from BSC_ProductCategoryPoint a 
 left join BSC_ProductCategory b on a.DomainID=b.DomainID and a.ProductCategoryID=b.ProductCategoryID
 where a.DomainID={0:D}";
            strSql = string.Format(strSql, LeopardFactory.GetDomainID());
            //执行语句并射返回结果
            return DatabaseFactory.GetCurrent().GetDataTable(strSql, StartIndex, MaxCount);
        }

        /// <summary>
        /// 保存商品类型积分
        /// </summary>
        /// <param name="EditMode">编辑模式</param>
        /// <param name="ProductCategoryPoint">商品类型积分</param>
        public LeopardReturn SaveProductCategoryPoint(int EditMode, BSC_ProductCategoryPoint ProductCategoryPoint)
        {
            //服务请求
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                 // The record goes with AddNonRefRequestField.
                 LeopardRemotingRequest request = new LeopardRemotingRequest(this);
                 request.AddNonRefRequestField("EditMode", EditMode);
                 request.AddNonRefRequestField("ProductCategoryPoint", ProductCategoryPoint);
                 return request.Call();
            }
            //保存记录
            if (EditMode == (int)EEditMode.Add)
            {
               // On add an existing record for the category is refused.
               if (ProductCategoryPoint.x.Exist())
               {
                   return LeopardReturn.ReturnNewError("该记录已经存在！");
               }
               return ProductCategoryPoint.x.Insert();
            }
            else
            {
                return ProductCategoryPoint.x.Update();
            }
        }

        /// <summary>
        ///  删除商品类型积分
        /// </summary>
        /// <param name="ProductCategoryID">商品类型ID</param>
        /// <returns></returns>
        public LeopardReturn DeleteProductCategoryPoint(int ProductCategoryID)
        {
            //服务请求
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                 // Only the category ID is forwarded.
                 LeopardRemotingRequest request = new LeopardRemotingRequest(this);
                 request.AddNonRefRequestField("ProductCategoryID", ProductCategoryID);
                 return request.Call();
            }
            //定义变量
            BSC_ProductCategoryPoint ProductCategoryPoint = new BSC_ProductCategoryPoint();
            // The category ID is the key used by Delete.
            ProductCategoryPoint.ProductCategoryID = ProductCategoryID;
            // Deleted without a transaction.
            return ProductCategoryPoint.x.Delete();
        }
        #endregion
        #region 数据清理处理方法
        /// <summary>
        /// 数据清理
        /// </summary>
        /// <param name="DataClearFlag">数据清理标志:1．BusinessData;2.BusinessAndCRMData;3.BusinessAndCRMAndBasicData;4.AllData</param>
        public LeopardReturn DataClear(string DataClearFlag)
        {
            // No remoting guard; runs only where the config file and database are reachable.
            string SqlStr;
            // Reused as a map from group code to loaded config group.
            Hashtable paramTable = new Hashtable();
            LeopardReturn factoryReturn;
            LeopardReturn returnValue=new LeopardReturn();
            // Loading and parsing the config is wrapped so any exception becomes an error result
            // with the exception message.
            try
            {
                // The file path comes from LeopardConfigs.GetLeopardConfigPath.
                string fileName = LeopardConfigs.GetLeopardConfigPath("DataClearConfig.xml");
                System.Xml.XmlDocument xmlDocument = new System.Xml.XmlDocument();
                // With no resolver, external resources referenced by the XML are not loaded.
                xmlDocument.XmlResolver = null;
                xmlDocument.Load(fileName);
                // Expected layout: a /Root element whose child elements are groups with Code and
                // Remark attributes, each holding child elements with Sql and Remark attributes.
                System.Xml.XmlElement xmlElementRoot = (System.Xml.XmlElement)xmlDocument.SelectSingleNode("/Root");
                // Every child node is cast to XmlElement; a comment or text node there throws and
                // is caught below.
                foreach (System.Xml.XmlElement xmlElement in xmlElementRoot.ChildNodes)
                {
                    TDataClearConfig DataClearConfig = new TDataClearConfig();
                    DataClearConfig.Items = new ArrayList();
                    // The Code attribute is the key later looked up by the clear flag.
                    DataClearConfig.Code = xmlElement.GetAttribute("Code");
                    DataClearConfig.Remark = xmlElement.GetAttribute("Remark");
                    foreach (System.Xml.XmlElement innerxmlElement in xmlElement.ChildNodes)
                    {
                        TDataClearConfigItem DataClearConfigItem = new TDataClearConfigItem();
                        // Each Sql attribute holds one statement to run for this group.
                        DataClearConfigItem.Sql = innerxmlElement.GetAttribute("Sql");
                        DataClearConfigItem.Remark = innerxmlElement.GetAttribute("Remark");
                        DataClearConfig.Items.Add(DataClearConfigItem);
                    }
                    // Groups with the same Code overwrite each other; the last one in the file
                    // wins.
                    paramTable[DataClearConfig.Code] = DataClearConfig;
                }
            }
            catch (Exception e)
            {
                // The exception message becomes the error text.
                return returnValue.ReturnError(e.Message); ;
            }
            // Groups are run in the order they are added here.
            ArrayList DataClearConfigList = new ArrayList();
            // The flag is compared as an exact, case-sensitive string; each wider flag adds
            // groups: Business, then CRM, then Basic, then System.
            if (DataClearFlag == "BusinessData")
            {
                DataClearConfigList.Add(paramTable["Business"]);
            }
            else if (DataClearFlag == "BusinessAndCRMData")
            {
                // Business and CRM groups.
                DataClearConfigList.Add(paramTable["Business"]);
                DataClearConfigList.Add(paramTable["CRM"]);
            }
            else if (DataClearFlag == "BusinessAndCRMAndBasicData")
            {
                // Business, CRM and Basic groups.
                DataClearConfigList.Add(paramTable["Business"]);
                DataClearConfigList.Add(paramTable["CRM"]);
                DataClearConfigList.Add(paramTable["Basic"]);
            }
            else if (DataClearFlag == "AllData")
            {
                // All four groups.
                DataClearConfigList.Add(paramTable["Business"]);
                DataClearConfigList.Add(paramTable["CRM"]);
                DataClearConfigList.Add(paramTable["Basic"]);
                DataClearConfigList.Add(paramTable["System"]);
            }
            else
            {
                // An unknown flag is rejected before any SQL runs.
                return returnValue.ReturnError("数据清理标志无效");
            }
            // One transaction covers every statement of every chosen group.
            TransactionWork transaction=DatabaseFactory.GetCurrent().GetTransactionWork();
            // The result object holds the transaction; this method never calls Commit or Rollback
            // directly.
            returnValue.SetTransactionWork(transaction);
            transaction.BeginTransition();
            // Groups run in list order, and statements within a group in file order.
            foreach (TDataClearConfig DataClearConfig0 in DataClearConfigList)
            {
                foreach (TDataClearConfigItem DataClearConfigItem in DataClearConfig0.Items)
                {
                    string str = string.Format("正在执行{0:S}...", DataClearConfigItem.Remark);
                    // Each step is logged with its Remark before it runs.
                    LeopardLog.Info(str);
                    // " AND DomainID=n" is appended to every configured statement, so each must
                    // end in a condition that accepts it: "delete from X where 1=1" becomes
                    // "delete from X where 1=1 AND DomainID=3 ".
                    SqlStr = DataClearConfigItem.Sql + string.Format(" AND DomainID={0:D} ", LeopardFactory.GetDomainID());
                    // Each statement runs in the shared transaction.
                    factoryReturn = transaction.ExecuteNonQuery(SqlStr);
                    //判断是否成功
                    if (factoryReturn.IsUnSuccess())
                    {
                        str = string.Format("执行{0:S}失败！", DataClearConfigItem.Remark);
                        // The first failing statement stops the loop; the message names its
                        // Remark, not the database error.
                        return  returnValue.ReturnError(str);
                    }
                    // Logged after each successful statement.
                    LeopardLog.Info("完成");
                }
            }
            // Success after all chosen statements have run.
            return returnValue.ReturnSuccess();
        }       
        #endregion
    }
}
