/*
 * Drives the WeiXin shop jobs end to end. Tests load data into a Python server through its /admin
 * paths, call the basic, inventory and user jobs through TestServer, then compare local tables and
 * caches with the server's /admin/state. The StandIn fixture is shared by the class; it starts the
 * server only when port 8091 is not already listening, and it kills only a process it started.
 * Each test instance connects, logs in as a new operator so the server loads its domain caches,
 * and writes the message-client settings. Most data uses NewCode values, so runs and tests do not
 * collide.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Leopard.Cache;
using Leopard.Data;
using Leopard.Remoting;
using Leopard.Util;
using Leopard.WinForms.Base;
using Microsoft.CSharp;
using Newtonsoft.Json.Linq;
using SolroTia.PSIF.Core;
using SolroTia.PSIF.Core.WeiXin;
using Xunit;

namespace SolroTia.Tests
{
    /// <summary>
    /// 微信小店作业：商品类型、SKU配置、商品、图片、邮费模板、微信库存、用户与分组、消息接收客户端，
    /// 经服务端对微信替身(stubs/WeiXin/weixin_standin.py)
    /// </summary>
    public class WeiXinJobTests : IClassFixture<WeiXinJobTests.StandIn>
    {
        /// <summary>
        /// 微信替身：端口未监听时启动，测试类结束时停止自己启动的进程
        /// </summary>
        public class StandIn : IDisposable
        {
            /// <summary>
            /// The script's HTTP port for both the /admin paths and the WeiXin calls. Listening
            /// also probes this port to decide whether to start the script.
            /// </summary>
            public const int Port = 8091;
            /// <summary>
            /// Passed to the script as its message port; the constructor writes it to the client
            /// config so WeiXinMessageReceiveClient connects there.
            /// </summary>
            public const int MessagePort = 8092;
            /// <summary>
            /// Stays null when a server was already listening, so Dispose leaves that server
            /// running.
            /// </summary>
            readonly Process m_Process;

            public StandIn()
            {
                // A port that already accepts connections is taken as the server being up, and no
                // process is started.
                if (Listening(Port)) return;
                m_Process = Process.Start(new ProcessStartInfo("python3", string.Format("{0} --port {1} --message-port {2}",
                    Path.Combine(TestDatabase.RepoRoot, "stubs/WeiXin/weixin_standin.py"), Port, MessagePort)) { UseShellExecute = false });
                // Polls up to 100 times at 100 ms, about 10 seconds. If the port never opens, the
                // constructor still returns and the tests fail on their first call.
                for (int i = 0; i < 100 && !Listening(Port); i++) Thread.Sleep(100);
            }

            static bool Listening(int port)
            {
                try
                {
                    // A successful connect counts as listening; the client is closed right away by
                    // the using block.
                    using (TcpClient client = new TcpClient()) { client.Connect("127.0.0.1", port); return true; }
                }
                catch (SocketException)
                {
                    // Only a socket error means not listening; any other exception propagates.
                    return false;
                }
            }

            /// <summary>调用替身的管理路径(/admin/...)</summary>
            public static JObject Call(string path, object body = null)
            {
                using (WebClient client = new WebClient { Encoding = Encoding.UTF8 })
                {
                    // A null body sends an empty string, and a string body is sent as it is. Any
                    // other object is serialized with JObject.FromObject, for example an anonymous
                    // type becomes its JSON object.
                    string data = body == null ? "" : body as string ?? JObject.FromObject(body).ToString();
                    // UploadString posts the data, and the reply must be a JSON object or
                    // JObject.Parse throws.
                    return JObject.Parse(client.UploadString("http://127.0.0.1:" + Port + path, data));
                }
            }

            public void Dispose()
            {
                // Only the process this fixture started, and only if it is still running.
                if (m_Process != null && !m_Process.HasExited) m_Process.Kill();
            }
        }

        /// <summary>
        /// These field initializers run before the constructor body, so the impls are created
        /// before this instance's TestServer.Connect and login.
        /// </summary>
        readonly WeiXinBasicImpl basic = WeiXinFactory.GetWeiXinBasicImpl();
        readonly WeiXinInventoryImpl inventory = WeiXinFactory.GetWeiXinInventoryImpl();
        readonly WeiXinUserImpl user = new WeiXinUserImpl();

        public WeiXinJobTests(StandIn standIn)
        {
            // Connects with TestServer's default protocol and format.
            TestServer.Connect();
            //以 PSIF 登录：服务端首次登录时载入域缓存(含微信凭证设置、商品类型、SKU配置、图片类型缓存)
            LPD_Operator op = CoreJobs.NewOperator(CoreJobs.RootBranch().BranchID);
            // The password is MD5-hashed on the client before the login call; Check fails the test
            // if login fails.
            LeopardReturn login = Check(new BasicImpl().Login(CoreJobs.LoginParameter(op, MD5Util.MD5Encrypt("123456"))));
            // Only in connect mode is the session ID copied to the remoting server, so later
            // remote calls carry this login's session.
            if (LeopardConfigs.IsRemotingConnectMode)
                LeopardRemotingServer.GetDefaultInstance().SessionID = login.GetValue("SessionID").ToString();
            //消息接收客户端在本进程，读 Client.ini 的 [WeiXin]
            LeopardConfigs.WriteClientConfigValue("WeiXin", "MessageClientEnable", "true");
            LeopardConfigs.WriteClientConfigValue("WeiXin", "MessageServerIP", "127.0.0.1");
            // Points the in-process message client at the StandIn message port.
            LeopardConfigs.WriteClientConfigValue("WeiXin", "MessageServerPort", StandIn.MessagePort.ToString());
        }

        /// <summary>
        /// Shorthands shared by all tests; each one fails the test when the job returns
        /// unsuccessfully.
        /// </summary>
        static LeopardReturn Check(LeopardReturn ret) { return TestDatabase.Check(ret); }
        static string NewCode(string prefix) { return TestServer.NewCode(prefix); }
        /// <summary>
        /// Flattens ReturnTable rows into an array so LINQ Single and Select can be used.
        /// </summary>
        static DataRow[] Rows(LeopardReturn ret) { return Check(ret).ReturnTable.Rows.Cast<DataRow>().ToArray(); }
        /// <summary>
        /// Count queries return their count in ReturnValue, not in a table.
        /// </summary>
        static int Count(LeopardReturn ret) { return Convert.ToInt32(Check(ret).ReturnValue); }
        /// <summary>
        /// Asserts both that the call failed and that its message contains the given text.
        /// </summary>
        static void Fails(LeopardReturn ret, string text)
        {
            Assert.True(ret.IsUnSuccess());
            Assert.Contains(text, ret.ReturnMessage);
        }

        static DataRow Category(string id)
        {
            // Reads every category through a new basic impl and requires exactly one row with the
            // given ID. Single throws on none or on several.
            return Rows(WeiXinFactory.GetWeiXinBasicImpl().QueryProductCategoryList("")).Single(r => (string)r["WeiXinProductCategoryID"] == id);
        }

        /// <summary>微信上的类目：根(1)下A，A下B、C；C带一个SKU(颜色：红、蓝)。同步到本地后返回[A,B,C,SKU,红,蓝]</summary>
        string[] SyncCategoriesAndSkus()
        {
            // Six fresh IDs, returned in the order A, B, C, SKU, red, blue. Tests build a pair
            // value as ids[3] + ":" + ids[4], that is SKU ID colon value ID.
            string a = NewCode("c"), b = NewCode("c"), c = NewCode("c"), sku = NewCode("s"), red = NewCode("v"), blue = NewCode("v");
            // The SKU table is keyed by C's ID, so only C gets a SKU config; B and A get none.
            StandIn.Call("/admin/load", new
            {
                categories = new[] { new { id = a, name = "数码" + a, parent = "1" }, new { id = b, name = "相机" + b, parent = a }, new { id = c, name = "镜头" + c, parent = a } },
                sku_tables = new JObject(new JProperty(c, JArray.FromObject(new[] {
                    new { id = sku, name = "颜色", value_list = new[] { new { id = red, name = "红" }, new { id = blue, name = "蓝" } } } })))
            });
            // Categories are synced before SKU configs, in the same order in every test.
            Check(basic.SyncAllProductCategory());
            Check(basic.SyncAllProductSkuConfig());
            return new[] { a, b, c, sku, red, blue };
        }

        /// <summary>保存商品(一个SKU)，按名称查回商品ID</summary>
        int SaveProduct(string categoryID, string pair, string weiXinProductID, double stock)
        {
            // The random name lets SaveProduct find the product again below. CommonFlag 1 is a
            // filter value in the product query test.
            WX_Product product = new WX_Product { WeiXinProductName = NewCode("商品"), WeiXinProductCategoryID = categoryID, WeiXinProductID = weiXinProductID,
                BarCode = NewCode("69"), WordKey = NewCode("SP"), CommonFlag = 1 };
            // One SKU whose StockQuantity is the product's starting stock; SaveProductThen checks
            // that 5 becomes the stock quantity.
            WX_ProductSku sku = new WX_ProductSku { WeiXinProductSkuPairValue = pair, WeiXinProductSkuCode = NewCode("K"), Price = 12.5, OriPrice = 15, StockQuantity = stock };
            Check(basic.SaveProduct(product, new ArrayList(), new ArrayList(), new ArrayList { sku }, new ArrayList(), new ArrayList()));
            // Finds the product by its unique name and requires exactly one match before reading
            // ProductID.
            return Convert.ToInt32(Rows(basic.QueryProductList("", product.WeiXinProductName, "", "", "", 0, 0, 10)).Single()["ProductID"]);
        }

        /// <summary>微信上已有的商品(库存为0)，返回微信商品ID</summary>
        static string WeiXinProduct(string categoryID, string pair)
        {
            // The StandIn server assigns the product ID and returns it in product_ids. Its single
            // SKU starts at quantity 0.
            JObject ret = StandIn.Call("/admin/load", new { products = new[] { new {
                product_base = new { name = NewCode("微信商品"), category_id = new[] { categoryID } },
                sku_list = new[] { new { sku_id = pair, quantity = 0 } } } } });
            return (string)ret["product_ids"][0];
        }

        static JObject WeiXinState(string list, string key, string value)
        {
            // Reads the whole state and returns the one object in the named list whose key equals
            // the value. It returns null when there is none and throws when there are several.
            return StandIn.Call("/admin/state")[list].Cast<JObject>().SingleOrDefault(o => (string)o[key] == value);
        }

        static double WeiXinStock(string weiXinProductID, string pair)
        {
            // Reads stock[weiXinProductID][pair]; the cast throws if either key is missing.
            return (double)StandIn.Call("/admin/state")["stock"][weiXinProductID][pair];
        }

        [Fact]
        public void ProductCategoriesSyncFromWeiXinIntoTableAndCache()
        {
            string[] ids = SyncCategoriesAndSkus();
            // The root "1" is among the synced categories, and its FullPath is the prefix of every
            // child path.
            string root = (string)Category("1")["FullPath"];
            DataRow b = Category(ids[1]);
            Assert.Equal(ids[0], b["ParentID"]);
            Assert.Equal(2, Convert.ToInt32(b["NodeLevel"]));
            // FullPath appends each ID to the parent path with '#'. For example, root path P gives
            // B the path P#A#B.
            Assert.Equal(root + "#" + ids[0] + "#" + ids[1], b["FullPath"]);
            // A has children B and C, so IsLeaf is 0.
            Assert.Equal(0, Convert.ToInt32(Category(ids[0])["IsLeaf"]));

            WeiXinProductCategoryCache cache = WeiXinFactory.GetWeiXinProductCategoryCache();
            // The cache is loaded after the sync, so it holds the new categories.
            Check(cache.LoadCache());
            Assert.Equal(2, cache.GetProductCategoryChildren(ids[0]).Count);
            Assert.True(cache.IsProductCategoryLeaf(ids[1]));
            Assert.False(cache.IsProductCategoryLeaf(ids[0]));
            // Lookup by category name returns the ID.
            Assert.Equal(ids[1], cache.GetProductCategoryID("相机" + ids[1]));
            // C is reported as included under A.
            Assert.True(cache.CheckWeiXinProductCategoryIncluded(ids[2], ids[0]));
        }

        [Fact]
        public void ProductCategorySaveAndDeleteKeepParentLeafFlag()
        {
            string[] ids = SyncCategoriesAndSkus();
            WeiXinProductCategoryCache cache = WeiXinFactory.GetWeiXinProductCategoryCache();
            Check(cache.LoadCache());
            // A still has children, so the delete is refused with the non-leaf message.
            Fails(cache.DeleteProductCategory(ids[0]), "非叶子节点");

            WX_ProductCategory b = cache.GetProductCategory(ids[1]);
            b.WeiXinProductCategoryName = "改名" + ids[1];
            // Saving through the cache also updates the table, as the Category read shows.
            Check(cache.SaveProductCategory(b));
            Assert.Equal("改名" + ids[1], Category(ids[1])["WeiXinProductCategoryName"]);

            //改父类型：缓存里从原父类型移到新父类型下
            WX_ProductCategory c = cache.GetProductCategory(ids[2]);
            // Moves C under B; the asserts check that the cache moved it from A's children to B's.
            c.ParentID = ids[1];
            Check(cache.SaveProductCategory(c));
            Assert.Equal(ids[2], ((WX_ProductCategory)cache.GetProductCategoryChildren(ids[1]).Cast<object>().Single()).WeiXinProductCategoryID);
            Assert.Single(cache.GetProductCategoryChildren(ids[0]));
            // Moves C back, so A again has two children before the deletes.
            c.ParentID = ids[0];
            Check(cache.SaveProductCategory(c));

            // After B is deleted, A still has C, so IsLeaf stays 0. It becomes 1 only once C is
            // deleted too.
            Check(cache.DeleteProductCategory(ids[1]));
            Assert.Equal(0, Convert.ToInt32(Category(ids[0])["IsLeaf"]));
            Check(cache.DeleteProductCategory(ids[2]));
            Assert.Equal(1, Convert.ToInt32(Category(ids[0])["IsLeaf"]));
            // The delete also removes C from the cache.
            Assert.Null(cache.GetProductCategory(ids[2]));
        }

        [Fact]
        public void SkuConfigsSyncFromWeiXinForLeafCategoriesAndCache()
        {
            string[] ids = SyncCategoriesAndSkus();
            // C has one SKU config, and the name filter matches it by the partial name 颜.
            Assert.Equal(1, Count(basic.QueryProductSkuConfigCount(ids[2], "")));
            Assert.Equal(ids[3], Rows(basic.QueryProductSkuConfigList(ids[2], "颜", 0, 10)).Single()["WeiXinProductSkuID"]);
            // B had no SKU table loaded, so its count is 0.
            Assert.Equal(0, Count(basic.QueryProductSkuConfigCount(ids[1], "")));

            WeiXinProductSkuConfigCache cache = WeiXinFactory.GetWeiXinProductSkuConfigCache();
            Check(cache.LoadCache());
            string text;
            // The pair SKU ID:blue ID converts to SKU name:value name.
            Check(cache.ConvertProductSkuPairValueToText(ids[3] + ":" + ids[5], out text));
            Assert.Equal("颜色:蓝", text);
            // An unknown value ID makes the conversion fail.
            Assert.True(cache.ConvertProductSkuPairValueToText(ids[3] + ":nosuch", out text).IsUnSuccess());
        }

        [Fact]
        public void SaveProductThenQueryProductsSkusAndStartingStock()
        {
            string[] ids = SyncCategoriesAndSkus();
            string pair = ids[3] + ":" + ids[4];
            // An empty WeiXin product ID saves the product locally only, with a starting stock of
            // 5.
            int productID = SaveProduct(ids[2], pair, "", 5);

            // Filtering by A still finds the product saved under C.
            DataRow row = Rows(basic.QueryProductList("", "", "", ids[0], "", 0, 0, 10)).Single(r => Convert.ToInt32(r["ProductID"]) == productID);
            Assert.Equal("镜头" + ids[2], row["WeiXinProductCategoryName"]);
            Assert.Equal(1, Count(basic.QueryProductCount("", (string)row["WeiXinProductName"], "", ids[2], "", 0)));
            //按 SaveProduct 生成的微信商品编号及客户端给的条码、助记码、常用标志查到它
            string productNo = (string)row["WeiXinProductNo"];
            // The WeiXin product number is generated by SaveProduct and starts with WX.
            Assert.StartsWith("WX", productNo);
            // Combines the number, word key, barcode and flag 1; the same product must be the only
            // match.
            Assert.Equal(productID, Convert.ToInt32(Rows(basic.QueryProductList(productNo, "", (string)row["WordKey"], "", (string)row["BarCode"], 1, 0, 10)).Single()["ProductID"]));
            Assert.Equal(1, Count(basic.QueryProductCount(productNo, "", (string)row["WordKey"], "", (string)row["BarCode"], 1)));
            Assert.Equal(pair, Rows(basic.QueryProductSkuList(productID, "")).Single()["WeiXinProductSkuPairValue"]);
            // Stock is read by product ID and pair, with an empty WeiXin ID.
            Assert.Equal(5.0, Convert.ToDouble(Check(inventory.QueryProductStockQuantity(productID, "", pair)).GetValue("Quantity")));
        }

        [Fact]
        public void ProductStatusAndDeleteReachWeiXin()
        {
            string[] ids = SyncCategoriesAndSkus();
            string pair = ids[3] + ":" + ids[4];
            // The product exists on the StandIn server first, and its ID is stored locally so the
            // status change and delete reach it.
            string weiXinID = WeiXinProduct(ids[2], pair);
            int productID = SaveProduct(ids[2], pair, weiXinID, 0);

            // ShelfUp shows up as status 1 in the server state.
            Check(basic.UpdateProductStatus(productID, (int)EWeiXinProductStatus.ShelfUp));
            Assert.Equal(1, (int)WeiXinState("products", "product_id", weiXinID)["status"]);

            // The delete removes the product from the server state and its SKUs from local tables.
            Check(basic.DeleteProduct(productID));
            Assert.Null(WeiXinState("products", "product_id", weiXinID));
            Assert.Empty(Rows(basic.QueryProductSkuList(productID, "")));
        }

        [Fact]
        public void WeiXinErrorCodeReachesCallerAndDeleteKeepsProduct()
        {
            string[] ids = SyncCategoriesAndSkus();
            // A WeiXin ID the server does not know makes every remote call for this product fail.
            int productID = SaveProduct(ids[2], ids[3] + ":" + ids[4], NewCode("pNOSUCH"), 0);

            Fails(basic.UpdateProductStatus(productID, (int)EWeiXinProductStatus.ShelfUp), "更新商品状态失败");
            Fails(basic.DeleteProduct(productID), "提交微信删除商品失败");
            // The SKU is still there, so a failed remote delete leaves the local product.
            Assert.Single(Rows(basic.QueryProductSkuList(productID, "")));
        }

        [Fact]
        public void ImageCategoriesImagesAndImageCategoryCache()
        {
            // Image categories are saved locally through the cache, with no WeiXin sync.
            WeiXinImageCategoryCache cache = WeiXinFactory.GetWeiXinImageCategoryCache();
            Check(cache.LoadCache());
            WX_ImageCategory parent = new WX_ImageCategory { WeiXinImageCategoryName = NewCode("图类"), IsLeaf = 1 };
            Check(cache.SaveImageCategory(parent));
            WX_ImageCategory child = new WX_ImageCategory { WeiXinImageCategoryName = NewCode("图类"), ParentID = parent.WeiXinImageCategoryID, IsLeaf = 1 };
            Check(cache.SaveImageCategory(child));
            // Saving a child under a leaf parent sets the parent's IsLeaf to 0.
            Assert.Equal(0, Convert.ToInt32(Rows(basic.QueryImageCategoryList(parent.WeiXinImageCategoryName)).Single()["IsLeaf"]));
            // Image FullPath is #parent#child, with no root prefix, unlike product categories.
            Assert.Equal(string.Format("#{0}#{1}", parent.WeiXinImageCategoryID, child.WeiXinImageCategoryID),
                Rows(basic.QueryImageCategoryList(child.WeiXinImageCategoryName)).Single()["FullPath"]);

            // Reloaded so the cache sees the parent's changed leaf flag.
            Check(cache.LoadCache());
            Assert.False(cache.IsImageCategoryLeaf(parent.WeiXinImageCategoryID));
            Assert.Equal(string.Format("#{0}#{1}", parent.WeiXinImageCategoryID, child.WeiXinImageCategoryID),
                cache.GetImageCategoryFullPath(child.WeiXinImageCategoryID));
            Assert.Equal(child.WeiXinImageCategoryName, cache.GetImageCategoryName(child.WeiXinImageCategoryID));

            //图片没有保存作业：直接写入表
            string name = NewCode("图");
            // The name fills both the FileName (with .png) and WeiXinImageName; the category ID is
            // formatted in as a number.
            CoreJobs.Sql("insert into WX_Image (FileName,WeiXinImageName,WeiXinImageCategoryID) values ('{0}.png','{0}',{1})", name, child.WeiXinImageCategoryID);
            Assert.Equal(1, Count(basic.QueryImageCount(name, 0)));
            // The image query returns the category name as well as the image.
            Assert.Equal(child.WeiXinImageCategoryName, Rows(basic.QueryImageList(name, 0, 0, 10)).Single()["WeiXinImageCategoryName"]);

            // The parent is refused while the child exists. Once the child is deleted, the
            // parent's IsLeaf returns to 1.
            Fails(cache.DeleteImageCategory(parent.WeiXinImageCategoryID), "非叶子节点");
            Check(cache.DeleteImageCategory(child.WeiXinImageCategoryID));
            Assert.Equal(1, Convert.ToInt32(Rows(basic.QueryImageCategoryList(parent.WeiXinImageCategoryName)).Single()["IsLeaf"]));
        }

        [Fact]
        public void ExpressTemplatesAndTheirTopFees()
        {
            WX_ExpressTemplate template = new WX_ExpressTemplate { WeiXinExpressTemplateName = NewCode("邮费"), Assumer = 0, Valuation = 1 };
            Check(basic.SaveExpressTemplate(template));
            // Looks the new template up by its unique name to get its database ID.
            int templateID = Convert.ToInt32(Rows(basic.QueryExpressTemplateList(template.WeiXinExpressTemplateName, 0, 1)).Single()["ExpressTemplateID"]);
            // Two top fees on the same express type, one Normal and one Custom; only the Custom
            // one has a destination.
            Check(basic.SaveExpressTemplateTopFee(new WX_ExpressTemplateTopFee { ExpressTemplateID = templateID, ExpressType = "10000027",
                TopFeeType = (int)EWeiXinExpressTemplateTopFeeType.Normal, StartStandards = 1, StartFees = 10, AddStandards = 1, AddFees = 5 }));
            Check(basic.SaveExpressTemplateTopFee(new WX_ExpressTemplateTopFee { ExpressTemplateID = templateID, ExpressType = "10000027",
                TopFeeType = (int)EWeiXinExpressTemplateTopFeeType.Custom, StartStandards = 1, StartFees = 20, DestCountry = "中国", DestProvince = "新疆" }));

            DataRow[] fees = Rows(basic.QueryExpressTemplateTopFeeList(templateID, 0, "10000027", 0));
            // Two rows come back with TopFeeType 1 and 2 in that order, and fees[1] is the one
            // deleted next.
            Assert.Equal(new[] { 1, 2 }, fees.Select(r => Convert.ToInt32(r["TopFeeType"])));
            Assert.Equal(template.WeiXinExpressTemplateName, fees[0]["WeiXinExpressTemplateName"]);
            Check(basic.DeleteExpressTemplateTopFee(Convert.ToInt32(fees[1]["ExpressTemplateTopFeeID"])));
            // Only StartFees 10 remains, so the deleted row was the Custom fee with StartFees 20.
            Assert.Equal("10", Rows(basic.QueryExpressTemplateTopFeeList(templateID, 0, "", 0)).Single()["StartFees"].ToString());

            // Deleting the template also removes its remaining top fees.
            Check(basic.DeleteExpressTemplate(templateID));
            Assert.Empty(Rows(basic.QueryExpressTemplateList(template.WeiXinExpressTemplateName, 0, 0)));
            Assert.Empty(Rows(basic.QueryExpressTemplateTopFeeList(templateID, 0, "", 0)));
        }

        /// <summary>库存变动：入库10，出库4</summary>
        WX_ProductStockChange Change(int changeType, double quantity, string voucherNo)
        {
            // Voucher type 1 and voucher ID 7 are the values CancelProductStockChange(1, outNo, 7)
            // later matches.
            return new WX_ProductStockChange { ChangeType = changeType, ChangeQuantity = quantity, ChangeReason = "测试",
                AssoVoucherType = 1, AssoVoucherNo = voucherNo, AssoVoucherID = 7 };
        }

        static WX_ProductStock Stock(int productID, string pair)
        {
            // Only the product ID and pair are set before the read below, and the result of that
            // read is not checked.
            WX_ProductStock stock = new WX_ProductStock { ProductID = productID, WeiXinProductSkuPairValue = pair };
            stock.x.Select();
            return stock;
        }

        [Fact]
        public void StockChangesKeepWeiXinStockInStepAndReport()
        {
            string[] ids = SyncCategoriesAndSkus();
            string pair = ids[3] + ":" + ids[4];
            string weiXinID = WeiXinProduct(ids[2], pair);
            int productID = SaveProduct(ids[2], pair, weiXinID, 0);
            string inNo = NewCode("IN"), outNo = NewCode("OUT");

            //微信库存关联商品规格(其上下限用于库存预警)
            BSC_ProductSpec spec = new BSC_ProductSpec { ProductID = productID, ProductSpecText = pair, StockLowerLimit = 20, StockUpperLimit = 100 };
            Check(PSIFFactory.GetBasicImpl().SaveProductSpec(spec));
            WX_ProductStock stock = Stock(productID, pair);
            // The stock row carries the spec ID, which links it to those limits.
            stock.ProductSpecID = spec.ProductSpecID;
            // Change type 2 adds 10 and the stock-out removes 4, so both local and WeiXin stock
            // become 10 - 4 = 6.
            Check(inventory.SubmitProductStockChange(stock, Change(2, 10, inNo)));
            Check(inventory.SubmitProductStockChange(Stock(productID, pair), Change((int)EnumProductStockChangeType.StockOut, 4, outNo)));
            Assert.Equal(6.0, WeiXinStock(weiXinID, pair));

            //按微信商品ID(存于 WX_Product)查询
            Assert.Equal(6.0, Convert.ToDouble(Check(inventory.QueryProductStockQuantity(0, weiXinID, pair)).GetValue("Quantity")));
            LeopardReturn summary = Check(inventory.QueryProductStockSummary(0, weiXinID));
            Assert.Equal(1, Convert.ToInt32(summary.GetValue("TotalCount")));
            Assert.Equal(6.0, Convert.ToDouble(summary.GetValue("TotalQuantity")));
            Assert.Equal(pair, Rows(inventory.QueryProductStockList(0, weiXinID, 0, 10)).Single()["WeiXinProductSkuPairValue"]);
            // Both changes are recorded, one row each.
            Assert.Equal(2, Rows(inventory.QueryProductStockChangeList(0, weiXinID, 0, "", "", 0, 0, 10)).Length);
            Assert.Equal(2, Convert.ToInt32(Check(inventory.QueryProductStockChangeSummary(0, weiXinID, "", "", "", "")).GetValue("TotalCount")));
            Assert.Equal(pair, Rows(basic.QueryProductSkuList(0, weiXinID)).Single()["WeiXinProductSkuPairValue"]);

            // Cancelling the stock-out by voucher type, number and ID puts 4 back: 6 + 4 = 10,
            // locally and on WeiXin.
            Check(inventory.CancelProductStockChange(1, outNo, 7));
            Assert.Equal(10.0, Convert.ToDouble(Check(inventory.QueryProductStockQuantity(productID, "", pair)).GetValue("Quantity")));
            Assert.Equal(10.0, WeiXinStock(weiXinID, pair));
            // A second cancel of the same voucher changes nothing, and the stock stays 10.
            Check(inventory.CancelProductStockChange(1, outNo, 7));
            Assert.Equal(10.0, WeiXinStock(weiXinID, pair));

            // The report range is today only, as yyyy-MM-dd.
            string today = DateTime.Now.ToString("yyyy-MM-dd");
            Assert.Equal(1, Count(inventory.QueryStockInOutCount(0, productID, today, today)));
            DataRow report = Rows(inventory.QueryStockInOutReport(0, productID, today, today, 0, 10)).Single();
            // After the cancel the day shows 10 in, 0 out and 10 in stock.
            Assert.Equal(10.0, Convert.ToDouble(report["StockInQuantity"]));
            Assert.Equal(0.0, Convert.ToDouble(report["StockOutQuantity"]));
            Assert.Equal(10.0, Convert.ToDouble(report["StockQuantity"]));

            // With 10 in stock and a lower limit of 20 there is one lower-limit alarm; 10 is below
            // 100, so there is no upper alarm.
            Assert.Equal(1, Count(inventory.QueryStockAlarmCount(0, productID)));
            DataRow alarm = Rows(inventory.QueryStockAlarmReport(0, productID, (int)EnumProductStockAlarmStatus.StockLowerAlarm, 0, 10)).Single();
            Assert.Equal(pair, alarm["ProductSpec"]);
            Assert.Equal(10.0, Convert.ToDouble(alarm["StockAlarmQuantity"]));
            Assert.Empty(Rows(inventory.QueryStockAlarmReport(0, productID, (int)EnumProductStockAlarmStatus.StockUpperAlarm, 0, 10)));
        }

        [Fact]
        public void StockBelowZeroOrRefusedByWeiXinIsNotChanged()
        {
            string[] ids = SyncCategoriesAndSkus();
            string pair = ids[3] + ":" + ids[4];
            int productID = SaveProduct(ids[2], pair, NewCode("pNOSUCH"), 0);

            // The stock-in is refused by WeiXin, and the job passes its error code on in the
            // message.
            Fails(inventory.SubmitProductStockChange(Stock(productID, pair), Change(2, 3, NewCode("IN"))), "错误码[40097]");
            // Stock-out of 1 from 0 would go below zero, so it is refused.
            Fails(inventory.SubmitProductStockChange(Stock(productID, pair), Change((int)EnumProductStockChangeType.StockOut, 1, NewCode("OUT"))), "库存小于零");
            // Neither refused change left a change record.
            Assert.Empty(Rows(inventory.QueryProductStockChangeList(productID, "", 0, "", "", 0, 0, 10)));
        }

        [Fact]
        public void UserGroupsAndUsersSyncFromWeiXin()
        {
            // A random group ID, so groups from earlier runs do not match the queries.
            int groupID = new Random().Next(1000, 99999999);
            string u1 = NewCode("o"), u2 = NewCode("o");
            // u1 is in the new group and u2 is in group 0.
            StandIn.Call("/admin/load", new
            {
                groups = new[] { new { id = groupID, name = "会员" } },
                users = new[] { new { openid = u1, nickname = "张三", sex = 1, city = "广州", groupid = groupID }, new { openid = u2, nickname = "李四", sex = 2, city = "深圳", groupid = 0 } }
            });
            Check(user.SyncAllUserGroup());
            Check(user.SyncAllUser());

            DataRow group = Rows(user.QueryUserGroupList()).Single(r => Convert.ToInt32(r["WeiXinUserGroupID"]) == groupID);
            Assert.Equal("会员", group["WeiXinUserGroupName"]);
            // Count is 1 because only u1 belongs to the group.
            Assert.Equal(1, Convert.ToInt32(group["Count"]));
            DataRow u = Rows(user.QueryUserList("", "", 0, groupID, 0, 10)).Single();
            Assert.Equal(u1, u["WeiXinUserID"]);
            Assert.Equal("张三", u["NickName"]);
            Assert.Equal("会员", u["WeiXinUserGroupName"]);
            // u2 is found by its own ID, with the other filter arguments as given.
            Assert.Equal("深圳", Rows(user.QueryUserList(u2, "", 2, -1, 0, 10)).Single()["City"]);

            //微信上改名、退订：再同步时更新、删除
            StandIn.Call("/admin/load", new { groups = new[] { new { id = groupID, name = "金卡" } }, users = new[] { new { openid = u2, subscribe = 0 } } });
            Check(user.SyncAllUserGroup());
            Check(user.SyncAllUser());
            Assert.Equal("金卡", Rows(user.QueryUserGroupList()).Single(r => Convert.ToInt32(r["WeiXinUserGroupID"]) == groupID)["WeiXinUserGroupName"]);
            // After the second sync, u2 is gone from the local users.
            Assert.Empty(Rows(user.QueryUserList(u2, "", 0, -1, 0, 10)));
        }

        /// <summary>
        /// A form that keeps the last message it was given and signals Received, so a test can wait
        /// for delivery.
        /// </summary>
        class Observer : BaseLeopardForm
        {
            public Hashtable Message;
            public readonly ManualResetEvent Received = new ManualResetEvent(false);

            /// <summary>
            /// Called by the message client. Received lets the test thread block until a message
            /// arrives.
            /// </summary>
            protected override void OnReceiveThreadMessage(int MessageCode, Hashtable Values)
            {
                Message = Values;
                Received.Set();
            }
        }

        static bool WaitClients(int count)
        {
            // Polls the server's message_clients count up to 50 times, 100 ms apart, about 5
            // seconds; the sleep runs after each miss.
            for (int i = 0; i < 50; i++, Thread.Sleep(100))
                if ((int)StandIn.Call("/admin/state")["message_clients"] == count) return true;
            return false;
        }

        /// <summary>微信上的订单(各字段齐全)</summary>
        static JObject Order(string id, int status)
        {
            // The create time is the Java ticks value divided by 1000, which keeps it within the
            // one-hour window queried later.
            JObject order = new JObject(new JProperty("order_id", id), new JProperty("order_status", status),
                new JProperty("order_create_time", DateTimeUtil.GetJavaTicksFromDateTime(DateTime.Now) / 1000));
            // Every other listed field is set to 1, so none is missing when the order is read.
            foreach (string name in ("order_total_price order_express_price buyer_openid buyer_nick receiver_name receiver_province receiver_city receiver_address " +
                "receiver_mobile receiver_phone product_id product_name product_price product_sku product_count product_img delivery_id delivery_company trans_id").Split(' '))
                order[name] = 1;
            return order;
        }

        [Fact]
        public void OrdersAreReadFromWeiXinByStatus()
        {
            // 微信访问类在本进程直连微信替身
            LeopardConfigs.WriteClientConfigValue("WeiXin", "ApiBaseUrl", "http://127.0.0.1:" + StandIn.Port);
            // These credentials go to the StandIn server at ApiBaseUrl.
            LeopardConfigs.WriteClientConfigValue("WeiXin", "AppID", "wxstandin");
            LeopardConfigs.WriteClientConfigValue("WeiXin", "AppSecret", "standinsecret");
            // Reloads the common cache so the new URL and credentials apply.
            Check(WeiXinFactory.GetWeiXinCommonCache().LoadCache());
            string delivered = NewCode("o"), closed = NewCode("o");
            // Sent as a serialized string, so Call posts it unchanged.
            StandIn.Call("/admin/load", new JObject(new JProperty("orders", new JArray(Order(delivered, 3), Order(closed, 5)))).ToString());

            ArrayList orders = new ArrayList();
            // Reads orders from one hour before to one hour after now with status 3.
            Check(WeiXinFactory.GetWeiXinMerchantAccess().GetOrderByFilter(DateTime.Now.AddHours(-1), DateTime.Now.AddHours(1), 3, orders));
            string[] ids = orders.Cast<WX_Order>().Select(o => o.WeiXinOrderID).ToArray();
            Assert.Contains(delivered, ids);
            // The order with status 5 must be left out.
            Assert.DoesNotContain(closed, ids);
        }

        [Fact]
        public void MessageClientHandsServerMessageToObserversAndCloses()
        {
            using (Observer observer = new Observer())
            {
                WeiXinMessageReceiveClient client = new WeiXinMessageReceiveClient();
                client.AddObserver(observer);
                // Connects to the message port; WaitClients then confirms that the server sees one
                // client.
                client.StartClient();
                Assert.True(WaitClients(1));

                string from = NewCode("o");
                // Angle brackets in the content check that the text reaches the observer
                // unchanged.
                StandIn.Call("/admin/message", new { FromUserName = from, ToUserName = "gh_shop", Content = "请问<有货>吗？" });
                // Waits up to 5 seconds for the observer to be handed the message.
                Assert.True(observer.Received.WaitOne(5000));
                Assert.Equal(from, observer.Message["FromUserName"]);
                Assert.Equal("请问<有货>吗？", observer.Message["Content"]);
                Assert.Equal("text", observer.Message["MsgType"]);

                // After closing, the server's client count must drop back to 0.
                client.CloseClient();
                Assert.True(WaitClients(0));
            }

            //关闭后客户端进程照常运行：测试宿主(legacyUnhandledExceptionPolicy)不因线程中未处理的异常退出，故在编译出的客户端进程中关闭
            string dir = AppDomain.CurrentDomain.BaseDirectory, exe = Path.Combine(dir, "MessageClient.exe");
            // Builds MessageClient.exe in the test directory, referencing Leopard.dll and
            // SolroTia.PSIF.Core.dll from the same directory.
            CompilerResults compiled = new CSharpCodeProvider().CompileAssemblyFromSource(new CompilerParameters(new[] { "System.dll", "System.Windows.Forms.dll",
                Path.Combine(dir, "Leopard.dll"), Path.Combine(dir, "SolroTia.PSIF.Core.dll") }, exe) { GenerateExecutable = true },
                "class P { static int Main() { Leopard.Cache.LeopardConfigs.LoadConfigs(); var c = new SolroTia.PSIF.Core.WeiXin.WeiXinMessageReceiveClient(); c.StartClient(); "
                + "System.Threading.Thread.Sleep(2000); c.CloseClient(); System.Threading.Thread.Sleep(1000); return 0; } }");
            Assert.Empty(compiled.Errors);
            // Runs the compiled program under mono.
            using (Process process = Process.Start(new ProcessStartInfo("mono", exe) { UseShellExecute = false }))
            {
                // While it runs, the server sees one client; the process must then exit within 10
                // seconds with code 0.
                Assert.True(WaitClients(1));
                Assert.True(process.WaitForExit(10000));
                Assert.Equal(0, process.ExitCode);
            }
        }
    }
}
