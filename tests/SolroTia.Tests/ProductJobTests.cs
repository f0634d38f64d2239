/*
 * Integration tests that run product operations of the PSIF basic implementation against a
 * connected test server and check each result through query methods or raw SQL counts. Every fact
 * builds its own records with unique codes from TestServer.NewCode, so tests don't collide on
 * numbers, and most saves fill the generated IDs back into the passed objects for later steps.
 * Server-only methods run through Direct, which switches to a database connection, and methods
 * needing a transaction get one through CoreJobs.Direct. The SKU, product scope and price caches
 * are loaded only after the data they must see has been saved.
 */
using System;
using System.Collections;
using System.Data;
using System.IO;
using System.Linq;
using Leopard.Cache;
using Leopard.Data;
using Leopard.Util;
using SolroTia.Core;
using SolroTia.PSIF.Core;
using SolroTia.PSIF.Core.WeiXin;
using SolroTia.PSIF.Entity;
using Xunit;

namespace SolroTia.Tests
{
    /// <summary>
    /// PSIF 商品作业：商品、SKU、规格、图片、价格、尺码颜色、价格方案、促销规则与商品范围、促销计算、赠品与积分、域、数据清理
    /// </summary>
    public class ProductJobTests
    {
        /// <summary>
        /// Shared implementation for product calls; xUnit builds a new class instance for each
        /// fact, so each test gets its own fields and runs the constructor again.
        /// </summary>
        readonly BasicImpl basic = PSIFFactory.GetBasicImpl();
        /// <summary>
        /// ID of the operator logged in by the constructor; purchase bills, stock-in and largess
        /// exchanges record it as their operator.
        /// </summary>
        readonly int operatorID;
        /// <summary>
        /// ID of the warehouse the constructor creates; stock-in, purchase bills, exchanges and the
        /// branch of the domain test all use it.
        /// </summary>
        readonly int wh;

        /// <summary>
        /// Runs before each fact: connects, creates a warehouse, then a branch under the root
        /// branch tied to that warehouse, then a new operator of that branch, and logs that
        /// operator in.
        /// </summary>
        public ProductJobTests()
        {
            TestServer.Connect();
            BSC_Warehouse warehouse = new BSC_Warehouse { WarehouseNo = NewCode("W"), WarehouseName = NewCode("仓"), Status = 1 };
            Check(SolroTiaFactory.GetSolroTiaBasicImpl().SaveWarehouse(warehouse));
            // SaveWarehouse fills WarehouseID on the passed object, so the branch below must be
            // built after this save; an earlier read would give 0.
            wh = warehouse.WarehouseID;
            BSC_Branch branch = new BSC_Branch { BranchName = NewCode("品店"), ParentID = CoreJobs.RootBranch().BranchID, WarehouseID = warehouse.WarehouseID };
            Check(SolroTiaFactory.GetSolroTiaBasicImpl().SaveBranch(branch));
            // Login returns the operator record, and only its ID is kept for later calls.
            operatorID = CoreJobs.Login(CoreJobs.NewOperator(branch.BranchID)).OperatorID;
        }

        /// <summary>
        /// Thin wrappers over the CoreJobs and TestServer helpers. Check hands back the result it
        /// was given, so calls chain, as in Check(...).ReturnTable.
        /// </summary>
        static LeopardReturn Check(LeopardReturn ret) { return CoreJobs.Check(ret); }
        static string NewCode(string prefix) { return TestServer.NewCode(prefix); }
        static int Int(object value) { return CoreJobs.Int(value); }
        /// <summary>
        /// Counts the rows of a query result once Check has accepted it.
        /// </summary>
        static int Rows(LeopardReturn ret) { return Check(ret).ReturnTable.Rows.Count; }
        /// <summary>
        /// Finds the one row whose column matches the value. Comparing ToString forms lets an int
        /// ID match whatever type the column holds. Single throws on no match or on several, so the
        /// call also serves as an assertion.
        /// </summary>
        static DataRow Row(DataTable table, string column, object value) { return table.Rows.Cast<DataRow>().Single(r => r[column].ToString() == value.ToString()); }
        /// <summary>
        /// Today's date shifted by days, as yyyy-MM-dd; for example, Today(-1) is yesterday. Rule
        /// dates and change-date queries take this string form.
        /// </summary>
        static string Today(int days = 0) { return DateTime.Today.AddDays(days).ToString("yyyy-MM-dd"); }

        /// <summary>只在服务端直连执行的方法(没有远程入口、自开事务)：按服务端方式直连数据库调用</summary>
        static LeopardReturn Direct(Func<LeopardReturn> work)
        {
            EDataConnectMode mode = LeopardConfigs.DataConnectMode;
            LeopardConfigs.DataConnectMode = EDataConnectMode.Database;
            try
            {
                // Registration is checked before work runs, so a failed registration stops the
                // call before it touches data.
                Check(DatabaseFactory.RegisterDatabaseManager());
                return work();
            }
            finally
            {
                LeopardConfigs.DataConnectMode = mode;
            }
        }

        /// <summary>
        /// Saves a product with a unique number, purchase price 6 and an empty spec. The save fills
        /// ProductID and DefaultProductSpecID, which later steps read. salesPrice sets the base
        /// price the promotion tests start from, for example 10 for A and 20 for B.
        /// </summary>
        BSC_Product NewProduct(double salesPrice = 10, int categoryID = 0, string name = null)
        {
            BSC_Product product = new BSC_Product { ProductNo = NewCode("P"), ProductName = name ?? NewCode("品"), PurchasePrice = 6, SalesPrice = salesPrice, ProductCategoryID = categoryID };
            BSC_ProductSpec spec = new BSC_ProductSpec();
            Check(basic.SaveProduct(product, spec, null));
            return product;
        }

        /// <summary>
        /// Looks the product up by its number. SingleOrDefault gives null once the product is
        /// deleted, and the delete checks rely on that.
        /// </summary>
        DataRow ProductRow(BSC_Product product)
        {
            return Check(basic.QueryProduct(product.ProductNo)).ReturnTable.Rows.Cast<DataRow>().SingleOrDefault();
        }

        #region 商品
        [Fact]
        public void ProductIsSavedQueriedChangedAndDeleted()
        {
            BSC_Product product = NewProduct();
            DataRow row = ProductRow(product);
            Assert.Equal(1, Int(row["Status"]));
            Assert.Equal(product.DefaultProductSpecID, Int(row["ProductSpecID"]));
            // The count and the page query take the same filter arguments; both must find exactly
            // this product, and the page row is matched by name.
            Assert.Equal(1, CoreJobs.Count(basic.QueryProductCount(product.ProductNo, null, null, 0, null, -1, 0)));
            Row(Check(basic.QueryProductList(product.ProductNo, null, null, 0, null, -1, 0, 0, 10)).ReturnTable, "ProductName", product.ProductName);

            // 修改(随商品保存的条码查得到商品)：同编号的新商品不能保存
            string barCode = NewCode("69");
            product.SalesPrice = 15;
            product.BarCode = barCode;
            // The resave passes the existing default spec by its ID and ProductID with DefaultFlag
            // 1, together with the changed price 15 and the new barcode.
            Check(basic.SaveProduct(product, new BSC_ProductSpec { ProductSpecID = product.DefaultProductSpecID, ProductID = product.ProductID, DefaultFlag = 1 }, null));
            Assert.Equal(15, Convert.ToDouble(ProductRow(product)["SalesPrice"]));
            Assert.Equal(product.ProductID, Int(Check(basic.QueryProductsByBarCode(barCode)).ReturnTable.Rows.Cast<DataRow>().Single()["ProductID"]));
            // This object has no ProductID and reuses the product number, so it counts as a new
            // product and the save must report failure.
            Assert.True(basic.SaveProduct(new BSC_Product { ProductNo = product.ProductNo, ProductName = "重" }, new BSC_ProductSpec(), null).IsUnSuccess());

            // 状态：相同状态不能再改
            Check(basic.ChangeProductStatus(product.ProductID, (int)EProductStatus.Disabled));
            Assert.Equal((int)EProductStatus.Disabled, Int(ProductRow(product)["Status"]));
            Assert.Equal("该商品状态已经是停用状态", basic.ChangeProductStatus(product.ProductID, (int)EProductStatus.Disabled).ReturnMessage);

            Check(basic.DeleteProduct(product.ProductID));
            // After the delete, both the product row and all its spec rows are gone.
            Assert.Null(ProductRow(product));
            Assert.Equal(0, Rows(basic.QueryProductSpecList(product.ProductID, null, null)));
        }

        /// <summary>
        /// A product point record referring to the product blocks deletion, and the failed delete
        /// must leave the row in place. Once DeleteProductPoint removes the reference, the same
        /// delete succeeds.
        /// </summary>
        [Fact]
        public void ProductInUseIsNotDeleted()
        {
            BSC_Product product = NewProduct();
            Check(basic.SaveProductPoint(1, new BSC_ProductPoint { ProductID = product.ProductID, PointValue = 1 }));
            Assert.True(basic.DeleteProduct(product.ProductID).IsUnSuccess());
            Assert.NotNull(ProductRow(product));
            Check(basic.DeleteProductPoint(product.ProductID, 0));
            Check(basic.DeleteProduct(product.ProductID));
        }

        [Fact]
        public void PurchasePriceAveragesStockedInBillsAndWordKeysAreRebuilt()
        {
            // The name is 中国 followed by a unique code. The WeiXin product saved below reuses it
            // so that a query by name finds both products.
            BSC_Product product = NewProduct(name: "中国" + NewCode(""));
            // CoreJobs.Direct supplies the transaction. Price 8 with quantity 5 sets both the
            // average and the last cost to 8.
            Check(CoreJobs.Direct(tw => basic.UpdateProductPurchasePrice(tw, product.ProductID, 8, 5)));
            DataRow row = ProductRow(product);
            Assert.Equal(8, Convert.ToDouble(row["AverageCostPrice"]));
            Assert.Equal(8, Convert.ToDouble(row["LastCostPrice"]));

            // 入库的采购单(状态6)按数量加权平均；数量为0不改最近进价
            Check(PSIFFactory.GetPurchaseImpl().SubmitBill(new PCS_Bill { BillNo = NewCode("PB"), BillType = (int)BillType.Buy, WarehouseID = wh, OperatorID = operatorID },
                new ArrayList { new PCS_BillItem { ProductID = product.ProductID, ProductSpecID = product.DefaultProductSpecID, Price = 4, Quantity = 1, Amount = 4 },
                                new PCS_BillItem { ProductID = product.ProductID, ProductSpecID = product.DefaultProductSpecID, Price = 7, Quantity = 2, Amount = 14 } }));
            Check(CoreJobs.Direct(tw => basic.UpdateProductPurchasePrice(tw, product.ProductID, 9, 0)));
            row = ProductRow(product);
            // The 6 matches the bill lines alone: (4×1 + 7×2) / 3 = 18 / 3. The earlier 8 for 5
            // units does not enter, since with it the result would be (40 + 18) / 8 = 7.25. The
            // last cost stays 7, the later bill line's price, and not the 9 passed with quantity
            // 0.
            Assert.Equal(6, Convert.ToDouble(row["AverageCostPrice"]));
            Assert.Equal(7, Convert.ToDouble(row["LastCostPrice"]));

            // 微信小店保存的商品没有词索引：重建时按名称补上
            string wordKey = (string)row["WordKey"];
            Assert.NotEmpty(wordKey);
            // Saves a WeiXin product under the same name with every list empty. The name query
            // then returns two products, and only this product's row has an empty WordKey.
            Check(WeiXinFactory.GetWeiXinBasicImpl().SaveProduct(new WX_Product { WeiXinProductName = product.ProductName }, new ArrayList(), new ArrayList(), new ArrayList(), new ArrayList(), new ArrayList()));
            // Joins the WordKey of every product matching the name, sorted so that an empty key
            // comes first. Before the rebuild the string is an empty key, a comma and the original
            // key; after it, the key twice.
            Func<string> wordKeys = () => string.Join(",", Check(basic.QueryProductList(null, product.ProductName, null, 0, null, -1, 0, 0, 10)).ReturnTable.Rows.Cast<DataRow>().Select(r => (string)r["WordKey"]).OrderBy(k => k));
            Assert.Equal("," + wordKey, wordKeys());
            // The rebuild covers all products and gives the WeiXin product the same key as the
            // first, because the two names are equal.
            Check(basic.UpdateAllProductWordKey());
            Assert.Equal(wordKey + "," + wordKey, wordKeys());
        }
        #endregion

        #region SKU、规格、图片
        [Fact]
        public void SkuConfigsAreSavedCachedAndKeptWhileUsed()
        {
            BSC_ProductSkuConfig sku = new BSC_ProductSkuConfig { ProductSkuCode = NewCode("K"), ProductSkuName = "颜色" };
            Check(basic.SaveProductSkuConfig(sku));
            BSC_ProductSkuValueConfig red = new BSC_ProductSkuValueConfig { ProductSkuID = sku.ProductSkuID, ProductSkuValueName = "红" };
            Check(basic.SaveProductSkuValueConfig(red));
            // A spec pair is written as skuID:valueID, for example 12:34 for SKU 12 and value 34.
            // The cache turns it into name:value text, here 颜色:红.
            string pair = sku.ProductSkuID + ":" + red.ProductSkuValueID;

            ProductSkuConfigCache cache = PSIFFactory.GetProductSkuConfigCache();
            // The cache is loaded only after both configs are saved, so it holds them. The reload
            // at the end shows the deleted config gone.
            Check(Direct(() => cache.LoadCache()));
            string text;
            Check(cache.ConvertProductSkuPairValueToText(pair, out text, true));
            Assert.Equal("颜色:红", text);
            Assert.Equal("红", cache.GetProductSkuValueName(sku.ProductSkuCode, red.ProductSkuValueID));
            // A pair whose value ID is 0 names no value, so the conversion reports failure.
            Assert.True(cache.ConvertProductSkuPairValueToText(sku.ProductSkuID + ":0", out text, true).IsUnSuccess());

            // 被商品SKU信息(随多规格商品保存)、商品规格使用的配置不能删除；删除商品后可以删除
            BSC_Product product = new BSC_Product { ProductNo = NewCode("P"), ProductName = NewCode("品"), MultiSpecFlag = 1 };
            // MultiSpecFlag 1 goes with the SKU info list, which links the config and the red
            // value to the product. The extra spec below uses the same pair.
            Check(basic.SaveProduct(product, new BSC_ProductSpec(), new ArrayList { new BSC_ProductSkuInfo { ProductSkuID = sku.ProductSkuID, ProductSkuValueList = red.ProductSkuValueID.ToString() } }));
            Check(basic.SaveProductSpec(new BSC_ProductSpec { ProductID = product.ProductID, ProductSkuPairValue = pair }));
            Assert.Equal("该商品SKU配置已经被用于商品SKU信息", basic.DeleteProductSkuConfig(sku.ProductSkuID).ReturnMessage);
            Assert.Equal("该商品SKU参数值配置已经被用于商品SKU信息", basic.DeleteProductSkuValueConfig(red.ProductSkuValueID).ReturnMessage);

            // Deleting the product frees both configs, and then the value and the config delete
            // without error.
            Check(basic.DeleteProduct(product.ProductID));
            Check(basic.DeleteProductSkuValueConfig(red.ProductSkuValueID));
            Check(basic.DeleteProductSkuConfig(sku.ProductSkuID));
            Check(Direct(() => cache.LoadCache()));
            // GetProductSkuConfigEx returns null for an ID the reloaded cache no longer holds.
            Assert.Null(cache.GetProductSkuConfigEx(sku.ProductSkuID));
        }

        [Fact]
        public void SpecsAreSavedWithOneDefaultAndUniqueSku()
        {
            BSC_Product product = NewProduct();
            // "0:" plus a unique code gives this spec a pair value no other spec has. A second
            // spec for the product with the same pair is refused.
            BSC_ProductSpec second = new BSC_ProductSpec { ProductID = product.ProductID, ProductSkuPairValue = "0:" + NewCode("") };
            Check(basic.SaveProductSpec(second));
            Assert.True(basic.SaveProductSpec(new BSC_ProductSpec { ProductID = product.ProductID, ProductSkuPairValue = second.ProductSkuPairValue }).IsUnSuccess());
            DataTable specs = Check(basic.QueryProductSpecList(product.ProductID, null, null)).ReturnTable;
            Assert.Equal(2, specs.Rows.Count);
            // Spec rows carry the product number alongside the spec fields.
            Assert.Equal(product.ProductNo, Row(specs, "ProductSpecID", second.ProductSpecID)["ProductNo"]);

            // 设为默认规格：其余规格不再默认，商品的默认规格随之改变；默认规格不能删除
            second.DefaultFlag = 1;
            Check(basic.SaveProductSpec(second));
            // The product's DefaultProductSpecID follows the spec newly flagged as default, and
            // the former default's flag drops to 0.
            Assert.Equal(second.ProductSpecID, Int(ProductRow(product)["DefaultProductSpecID"]));
            Assert.Equal(0, Int(Row(Check(basic.QueryProductSpecList(product.ProductID, null, null)).ReturnTable, "ProductSpecID", product.DefaultProductSpecID)["DefaultFlag"]));
            // The spec that is now the default can't be deleted, but the former default can, which
            // leaves one spec.
            Assert.True(basic.DeleteProductSpec(second.ProductSpecID).IsUnSuccess());
            Check(basic.DeleteProductSpec(product.DefaultProductSpecID));
            Assert.Equal(1, Rows(basic.QueryProductSpecList(product.ProductID, null, null)));
            // 单规格商品不能有多个规格
            Check(basic.SaveProductSpec(new BSC_ProductSpec { ProductID = product.ProductID }));
            product.DefaultProductSpecID = second.ProductSpecID;
            // DefaultProductSpecID is pointed at second so that the product resave names it as
            // default. With the extra spec just added, the save is refused.
            Assert.True(basic.SaveProduct(product, second, null).IsUnSuccess());
        }

        [Fact]
        public void PictureIsSavedWithItsFileAndQueried()
        {
            BSC_Product product = NewProduct();
            // Sets the server picture folder for the process and creates it under the application
            // folder, since the save places the file there, as the File.Exists check shows.
            LeopardConfigs.ServerProductPictureFolder = "ProductPicture/";
            Directory.CreateDirectory(LeopardConfigs.ApplicationFolder + LeopardConfigs.ServerProductPictureFolder);
            // Writes a temp file with a unique .png name; the saved FileName keeps that extension.
            string local = Path.Combine(Path.GetTempPath(), NewCode("pic") + ".png");
            File.WriteAllText(local, "png");
            BSC_ProductPicture picture = new BSC_ProductPicture { ProductID = product.ProductID };
            Check(Direct(() => basic.SaveProductPicture(1, picture, local)));
            // FileName is the new picture ID padded to six digits plus the extension; for example,
            // ID 42 gives 000042.png.
            Assert.Equal(string.Format("{0:D6}.png", picture.ProductPictureID), picture.FileName);
            Assert.True(File.Exists(LeopardConfigs.ApplicationFolder + LeopardConfigs.ServerProductPictureFolder + picture.FileName));
            DataTable table = null;
            Check(Direct(() => basic.QueryProductPictures(product.ProductID, null, out table)));
            Assert.Equal(picture.FileName, Row(table, "ProductPictureID", picture.ProductPictureID)["FileName"]);
            // Deleting the product also removes its picture rows, so the query afterwards returns
            // an empty table.
            Check(basic.DeleteProduct(product.ProductID));
            Check(Direct(() => basic.QueryProductPictures(product.ProductID, null, out table)));
            Assert.Equal(0, table.Rows.Count);
        }
        #endregion

        #region 价格与调价记录
        [Fact]
        public void PriceChangesAreRecordedOnlyWhenPricesChange()
        {
            BSC_Product product = NewProduct(10);
            // The second save repeats sales price 12 and fixed cost 7, so only the first save
            // leaves a change record for today.
            Check(basic.SaveProductPrice(product.ProductID, 12, 7));
            Check(basic.SaveProductPrice(product.ProductID, 12, 7));
            DataRow row = Check(basic.QueryProductPrices(product.ProductID, null, null, null)).ReturnTable.Rows.Cast<DataRow>().Single();
            Assert.Equal(12, Convert.ToDouble(row["SalesPrice"]));
            Assert.Equal(7, Convert.ToDouble(row["FixedCostPrice"]));
            DataTable changes = Check(basic.QueryProductPriceChanges(product.ProductID, Today(), Today())).ReturnTable;
            Assert.Equal(1, changes.Rows.Count);
            Assert.Contains("12", (string)changes.Rows[0]["ChangeContent"]);
            Assert.Equal(product.ProductNo, changes.Rows[0]["ProductNo"]);
            // A range of tomorrow only returns no change, so the query filters on the change date.
            Assert.Equal(0, Rows(basic.QueryProductPriceChanges(product.ProductID, Today(1), Today(1))));
        }
        #endregion

        #region 尺码与颜色
        [Fact]
        public void SizeAndColorGroupsKeepTheirItemsAndAreKeptWhileUsed()
        {
            BSC_ProductSizeGroup sizes = new BSC_ProductSizeGroup { ProductSizeGroupName = NewCode("码") };
            // Group and item saves pass 1 as their first argument and run through Direct. The
            // group ID filled by this save ties the sizes to the group.
            Check(Direct(() => basic.SaveProductSizeGroup(1, sizes)));
            Check(Direct(() => basic.SaveProductSize(1, new BSC_ProductSize { ProductSizeGroupID = sizes.ProductSizeGroupID, ProductSizeCode = "S" })));
            Check(Direct(() => basic.SaveProductSize(1, new BSC_ProductSize { ProductSizeGroupID = sizes.ProductSizeGroupID, ProductSizeCode = "M" })));
            // Removes size S by its code within the group, leaving M as the only size.
            Check(Direct(() => basic.RemoveProductSize(sizes.ProductSizeGroupID, "S")));
            DataTable table = null;
            Check(Direct(() => basic.QueryProductSizes(sizes.ProductSizeGroupID, out table)));
            Assert.Equal("M", table.Rows.Cast<DataRow>().Single()["ProductSizeCode"]);
            // Each size row also carries its group's name.
            Assert.Equal(sizes.ProductSizeGroupName, table.Rows[0]["ProductSizeGroupName"]);

            BSC_ProductColorGroup colors = new BSC_ProductColorGroup { ProductColorGroupName = NewCode("色") };
            Check(Direct(() => basic.SaveProductColorGroup(1, colors)));
            Check(Direct(() => basic.SaveProductColor(1, new BSC_ProductColor { ProductColorGroupID = colors.ProductColorGroupID, ProductColorCode = "R" })));
            Check(Direct(() => basic.SaveProductColor(1, new BSC_ProductColor { ProductColorGroupID = colors.ProductColorGroupID, ProductColorCode = "G" })));
            Check(Direct(() => basic.RemoveProductColor(colors.ProductColorGroupID, "R")));
            Check(Direct(() => basic.QueryProductColors(colors.ProductColorGroupID, out table)));
            Assert.Equal("G", table.Rows.Cast<DataRow>().Single()["ProductColorCode"]);

            // 商品使用的组不能删除；删除组连同其尺码/颜色
            BSC_Product product = new BSC_Product { ProductNo = NewCode("P"), ProductName = NewCode("品"), ProductSizeGroupID = sizes.ProductSizeGroupID, ProductColorGroupID = colors.ProductColorGroupID };
            Check(basic.SaveProduct(product, new BSC_ProductSpec(), null));
            Assert.True(Direct(() => basic.DeleteProductSizeGroup(sizes.ProductSizeGroupID)).IsUnSuccess());
            Assert.True(Direct(() => basic.DeleteProductColorGroup(colors.ProductColorGroupID)).IsUnSuccess());
            Check(basic.DeleteProduct(product.ProductID));
            Check(Direct(() => basic.DeleteProductSizeGroup(sizes.ProductSizeGroupID)));
            Check(Direct(() => basic.DeleteProductColorGroup(colors.ProductColorGroupID)));
            Check(Direct(() => basic.QueryProductSizes(sizes.ProductSizeGroupID, out table)));
            Assert.Equal(0, table.Rows.Count);
            Check(Direct(() => basic.QueryProductColorGroups(out table)));
            Assert.DoesNotContain(table.Rows.Cast<DataRow>(), r => Int(r["ProductColorGroupID"]) == colors.ProductColorGroupID);
            Check(Direct(() => basic.QueryProductSizeGroups(out table)));
            Assert.DoesNotContain(table.Rows.Cast<DataRow>(), r => Int(r["ProductSizeGroupID"]) == sizes.ProductSizeGroupID);
        }

        [Fact]
        public void SkuValueOfASpecsLastPairIsKeptAndOtherDomainsGroupsAreNotListed()
        {
            // 规格的最后(唯一)一对用到的SKU值不能删除
            BSC_ProductSkuConfig sku = new BSC_ProductSkuConfig { ProductSkuCode = NewCode("K"), ProductSkuName = "尺寸" };
            Check(basic.SaveProductSkuConfig(sku));
            BSC_ProductSkuValueConfig big = new BSC_ProductSkuValueConfig { ProductSkuID = sku.ProductSkuID, ProductSkuValueName = "大" };
            Check(basic.SaveProductSkuValueConfig(big));
            // The product is created inline; only the spec's pair value ties it to the big value.
            Check(basic.SaveProductSpec(new BSC_ProductSpec { ProductID = NewProduct().ProductID, ProductSkuPairValue = sku.ProductSkuID + ":" + big.ProductSkuValueID }));
            Assert.True(basic.DeleteProductSkuValueConfig(big.ProductSkuValueID).IsUnSuccess());

            // 别的域的尺码组、颜色组不列出
            int other = LeopardFactory.GetDomainID() + 100000;
            BSC_ProductSizeGroup sizes = new BSC_ProductSizeGroup { DomainID = other, ProductSizeGroupName = NewCode("码") };
            BSC_ProductColorGroup colors = new BSC_ProductColorGroup { DomainID = other, ProductColorGroupName = NewCode("色") };
            Check(Direct(() => basic.SaveProductSizeGroup(1, sizes)));
            Check(Direct(() => basic.SaveProductColorGroup(1, colors)));
            DataTable table = null;
            Check(Direct(() => basic.QueryProductSizeGroups(out table)));
            Assert.DoesNotContain(table.Rows.Cast<DataRow>(), r => Int(r["ProductSizeGroupID"]) == sizes.ProductSizeGroupID);
            Check(Direct(() => basic.QueryProductColorGroups(out table)));
            Assert.DoesNotContain(table.Rows.Cast<DataRow>(), r => Int(r["ProductColorGroupID"]) == colors.ProductColorGroupID);
        }
        #endregion

        #region 价格方案、商品范围、促销规则
        [Fact]
        public void PriceConcessionGroupIsKeptWhileAMemberCategoryUsesIt()
        {
            // A member category that refers to the group blocks its deletion. Clearing the
            // category's PriceConcessionGroupID to 0 and saving it with 2 releases the group.
            BSC_PriceConcessionGroup group = new BSC_PriceConcessionGroup { PriceConcessionGroupName = NewCode("价") };
            Check(basic.SavePriceConcessionGroup(1, group));
            Assert.Equal(1, CoreJobs.Count(basic.QueryPriceConcessionGroupCount(group.PriceConcessionGroupName)));
            Row(Check(basic.QueryPriceConcessionGroupList(group.PriceConcessionGroupName, 0, 10)).ReturnTable, "PriceConcessionGroupID", group.PriceConcessionGroupID);
            CRM_MemberCategory category = new CRM_MemberCategory { MemberCategoryName = NewCode("类"), PriceConcessionGroupID = group.PriceConcessionGroupID };
            Check(SolroTiaFactory.GetCRMImpl().SaveMemberCategory(1, category));
            Assert.True(basic.DeletePriceConcessionGroup(group.PriceConcessionGroupID).IsUnSuccess());
            category.PriceConcessionGroupID = 0;
            Check(SolroTiaFactory.GetCRMImpl().SaveMemberCategory(2, category));
            Check(basic.DeletePriceConcessionGroup(group.PriceConcessionGroupID));
            // The full list, up to 10000 rows, no longer holds the group's ID.
            Assert.Equal(0, Check(basic.QueryPriceConcessionGroupList(null, 0, 10000)).ReturnTable.Rows.Cast<DataRow>().Count(r => Int(r["PriceConcessionGroupID"]) == group.PriceConcessionGroupID));
        }

        /// <summary>
        /// Creates a scope with one include item (mode 1) for include, or for ProductID 0 when
        /// include is null, and an exclusion item (mode 2) when exclude is given. An include item
        /// with ProductID 0 matches any product that is not excluded, as the scope test checks.
        /// </summary>
        BSC_ProductScope NewScope(BSC_Product include, BSC_Product exclude = null)
        {
            BSC_ProductScope scope = new BSC_ProductScope { ProductScopeName = NewCode("范") };
            Check(basic.SaveProductScope(scope));
            Check(basic.SaveProductScopeItem(new BSC_ProductScopeItem { ProductScopeID = scope.ProductScopeID, ProductScopeItemMode = 1, ProductID = include == null ? 0 : include.ProductID }));
            if (exclude != null)
                Check(basic.SaveProductScopeItem(new BSC_ProductScopeItem { ProductScopeID = scope.ProductScopeID, ProductScopeItemMode = 2, ProductID = exclude.ProductID }));
            return scope;
        }

        [Fact]
        public void ProductScopeIncludesAndExcludesProducts()
        {
            BSC_Product a = NewProduct(), b = NewProduct(), c = NewProduct();
            BSC_ProductScope scope = NewScope(a, b);
            // The scope list renders the items as [商品:name] text, with inclusions and exclusions
            // in separate columns.
            DataRow row = Check(basic.QueryProductScopeList(scope.ProductScopeName)).ReturnTable.Rows.Cast<DataRow>().Single();
            Assert.Equal("[商品:" + a.ProductName + "]", row["Inclusion"]);
            Assert.Equal("[商品:" + b.ProductName + "]", row["Exclusion"]);
            DataTable items = Check(basic.QueryProductScopeItemList(scope.ProductScopeID)).ReturnTable;
            Assert.Equal(2, items.Rows.Count);

            // 排除项优先；包含项全为空(任何商品)时包含一切未排除的商品
            BSC_ProductScope all = NewScope(null, b);
            // The cache loads after both scopes are saved, and the checks below read the cache
            // rather than the tables.
            ProductScopeCache cache = PSIFFactory.GetProductScopeCache();
            Check(Direct(() => cache.LoadCache()));
            // scope includes a and excludes b, so a gives true, b gives false, and c gives false
            // because it is not included. all includes any product except b, so c gives true and b
            // false. These checks use both the product-ID overload and the product overload.
            Assert.True(Check(cache.CheckProductScope(scope.ProductScopeID, a.ProductID)).GetBooleanValue());
            Assert.False(Check(cache.CheckProductScope(scope.ProductScopeID, b.ProductID)).GetBooleanValue());
            Assert.False(Check(cache.CheckProductScope(scope.ProductScopeID, c.ProductID)).GetBooleanValue());
            Assert.True(Check(cache.CheckProductScope(all.ProductScopeID, c)).GetBooleanValue());
            Assert.False(Check(cache.CheckProductScope(all.ProductScopeID, b)).GetBooleanValue());
            // An unknown scope ID reports failure instead of returning false.
            Assert.True(cache.CheckProductScope(-1, a.ProductID).IsUnSuccess());

            // Deletes b's exclusion item by the item ID read from the earlier item list, which
            // leaves one item. Deleting the scope then drops it from the scope list.
            Check(basic.DeleteProductScopeItem(Int(Row(items, "ProductID", b.ProductID)["ProductScopeItemID"])));
            Assert.Equal(1, Rows(basic.QueryProductScopeItemList(scope.ProductScopeID)));
            Check(basic.DeleteProductScope(scope.ProductScopeID));
            Assert.Equal(0, Rows(basic.QueryProductScopeList(scope.ProductScopeName)));
        }

        /// <summary>
        /// Saves a promotion rule with add mode 1 and a unique name. The condition half and the
        /// implement half each take a target, a mode, a scope ID and a parameter string; the item
        /// rules below pass zeros for the condition.
        /// </summary>
        BSC_PromotionRule NewRule(string beginDate, string endDate, int conditionTarget, int conditionMode, int conditionScopeID, string conditionParameters,
            int implementTarget, int implementMode, int implementScopeID, string implementParameters)
        {
            BSC_PromotionRule rule = new BSC_PromotionRule
            {
                PromotionRuleName = NewCode("促"), BeginDate = beginDate, EndDate = endDate,
                ConditionTarget = conditionTarget, ConditionMode = conditionMode, ConditionProductScopeID = conditionScopeID, ConditionParameterList = conditionParameters,
                ImplementTarget = implementTarget, ImplementMode = implementMode, ImplementProductScopeID = implementScopeID, ImplementParameterList = implementParameters
            };
            Check(basic.SavePromotionRule(1, rule));
            return rule;
        }

        [Fact]
        public void PromotionRulesAreSavedListedAndDeleted()
        {
            BSC_Product a = NewProduct();
            BSC_ProductScope scope = NewScope(a);
            // Uses one scope for both condition and implement. 0.9 is the parameter of the item
            // discount mode, which the list shows as 折扣.
            BSC_PromotionRule rule = NewRule(Today(), Today(), 0, 0, scope.ProductScopeID, null, (int)SCPS_PromotionImplementTarget.BillItem,
                (int)SCPS_PromotionImplementMode.BillItemAgio, scope.ProductScopeID, "0.9");
            DataRow row = Row(Check(basic.QueryPromotionRuleList(0)).ReturnTable, "PromotionRuleID", rule.PromotionRuleID);
            // The condition scope text wraps the items as 包含[(商品:name)].
            Assert.Equal("包含[(商品:" + a.ProductName + ")]", row["ConditionProductScope"]);
            Assert.Equal("折扣", row["ImplementModeText"]);
            Assert.Equal(rule.PromotionRuleName, row["PromotionRuleName"]);
            // 修改：放入价格方案后按方案查得到
            BSC_PriceConcessionGroup group = new BSC_PriceConcessionGroup { PriceConcessionGroupName = NewCode("价") };
            Check(basic.SavePriceConcessionGroup(1, group));
            rule.EndDate = Today(1);
            rule.PriceConcessionGroupID = group.PriceConcessionGroupID;
            // The resave with 2 sets a new end date and the group. Querying the list by that group
            // then returns just this rule.
            Check(basic.SavePromotionRule(2, rule));
            row = Check(basic.QueryPromotionRuleList(group.PriceConcessionGroupID)).ReturnTable.Rows.Cast<DataRow>().Single();
            Assert.Equal(Today(1), row["EndDate"]);
            Assert.Equal(group.PriceConcessionGroupName, row["PriceConcessionGroupName"]);
            // The rule is deleted before the group it refers to, and then it is no longer listed.
            Check(basic.DeletePromotionRule(rule.PromotionRuleID));
            Check(basic.DeletePriceConcessionGroup(group.PriceConcessionGroupID));
            Assert.DoesNotContain(Check(basic.QueryPromotionRuleList(0)).ReturnTable.Rows.Cast<DataRow>(), r => Int(r["PromotionRuleID"]) == rule.PromotionRuleID);
        }

        [Fact]
        public void PromotionAppliesToABillOnlyWithinItsDatesAndScope()
        {
            BSC_Product a = NewProduct(10), b = NewProduct(20), gift = NewProduct(1);
            BSC_ProductScope onlyA = NewScope(a), onlyB = NewScope(b);
            // both holds a and b: NewScope adds a, then b is added as a second include item.
            BSC_ProductScope both = NewScope(a);
            Check(basic.SaveProductScopeItem(new BSC_ProductScopeItem { ProductScopeID = both.ProductScopeID, ProductScopeItemMode = 1, ProductID = b.ProductID }));
            int bill = (int)SCPS_PromotionImplementTarget.Bill, item = (int)SCPS_PromotionImplementTarget.BillItem;
            BSC_PromotionRule[] rules =
            {
                // A 打八折；B 的减价规则已过期；订单满30减5；订单满1件送赠品
                NewRule(Today(-1), Today(1), 0, 0, 0, null, item, (int)SCPS_PromotionImplementMode.BillItemAgio, onlyA.ProductScopeID, "0.8"),
                NewRule(Today(-3), Today(-1), 0, 0, 0, null, item, (int)SCPS_PromotionImplementMode.BillItemAgioAmount, onlyB.ProductScopeID, "5"),
                NewRule(Today(), Today(), bill, (int)SCPS_PromotionConditionMode.OverAmount, both.ProductScopeID, "30", bill, (int)SCPS_PromotionImplementMode.BillCutAmount, both.ProductScopeID, "5"),
                NewRule(Today(), Today(), bill, (int)SCPS_PromotionConditionMode.OverQuantity, both.ProductScopeID, "1", bill, (int)SCPS_PromotionImplementMode.Larger_ConsumeX_Largess_Y_GoodsZ, 0, gift.ProductNo),
            };
            try
            {
                // Both caches load after the rules and scopes are saved, so the calculation sees
                // them.
                Check(Direct(() => PSIFFactory.GetProductScopeCache().LoadCache()));
                PriceCache prices = PSIFFactory.GetPriceCache();
                Check(Direct(() => prices.LoadCache()));

                SLS_Bill order = new SLS_Bill { BillType = (int)BillType.RetailSalesOut };
                SLS_BillItem itemA = new SLS_BillItem { ProductID = a.ProductID, ProductSpecID = a.DefaultProductSpecID, Quantity = 2 };
                SLS_BillItem itemB = new SLS_BillItem { ProductID = b.ProductID, ProductSpecID = b.DefaultProductSpecID, Quantity = 1 };
                ArrayList largess = new ArrayList();
                // Fills actual prices, amounts and promotion info on the items, totals on the
                // order, and adds entries to largess.
                Check(Direct(() => prices.CalculateBillAmount(order, new ArrayList { itemA, itemB }, largess)));
                // A gets 10 × 0.8 = 8, and 2 units give 16, with rule 0's name as its info. B's
                // rule ended yesterday, so B stays 20 with empty info. The items sum to 36 over 3
                // units, which is over 30, so the bill rule takes 5 off, giving 31.
                Assert.Equal(8, itemA.ActualPrice);
                Assert.Equal(16, itemA.Amount);
                Assert.Equal(rules[0].PromotionRuleName, itemA.PromotionInfo);
                Assert.Equal(20, itemB.ActualPrice);
                Assert.Equal(string.Empty, itemB.PromotionInfo);
                Assert.Equal(3, order.TotalQuantity);
                Assert.Equal(31, order.TotalAmount);
                // Three units meet the over-1 quantity condition, so one gift line is added for
                // the gift product, flagged LargessFlag 1.
                EXT_PromotionLargess given = (EXT_PromotionLargess)largess.Cast<object>().Single();
                Assert.Equal(gift.ProductID, given.BillItem.ProductID);
                Assert.Equal(1, given.BillItem.LargessFlag);

                // 订单只有B(不满30)：不减价，仍送赠品
                SLS_Bill small = new SLS_Bill { BillType = (int)BillType.RetailSalesOut };
                SLS_BillItem onlyItemB = new SLS_BillItem { ProductID = b.ProductID, Quantity = 1 };
                // The largess list is reused, so it is cleared first; otherwise the earlier gift
                // would make two entries.
                largess.Clear();
                Check(Direct(() => prices.CalculateBillAmount(small, new ArrayList { onlyItemB }, largess)));
                // 20 is below the 30 threshold, so no amount comes off, while the single unit
                // still meets the quantity condition for one gift.
                Assert.Equal(20, small.TotalAmount);
                Assert.Single(largess);

                // 单品价格：A 打折，限购价优先于促销
                Assert.Equal(8.0, Check(Direct(() => prices.CalculateProductPrice(0, a.ProductID, 0))).ReturnValue);
                Assert.Equal(20.0, Check(Direct(() => prices.CalculateProductPrice(0, b.ProductID, 0))).ReturnValue);
                // Inserts a limit price of 3 for A, valid all of today in the current domain,
                // straight into the table.
                CoreJobs.Sql("insert into BSC_LimitSalesProduct (DomainID,ProductID,LimitSalesPrice,BeginTime,EndTime) values ({0},{1},3,'{2} 00:00:00','{3} 23:59:59')",
                    LeopardFactory.GetDomainID(), a.ProductID, Today(), Today());
                SLS_BillItem limited = new SLS_BillItem { ProductID = a.ProductID, Quantity = 2 };
                Check(Direct(() => prices.CalculateProductPrice(0, limited)));
                // The limit price 3 wins over the discounted 8, and the item is flagged
                // LimitSalesFlag 1.
                Assert.Equal(3, limited.ActualPrice);
                Assert.Equal(1, limited.LimitSalesFlag);
            }
            finally
            {
                // The rules are deleted even when an assertion fails, so rules active today do not
                // stay in the data. The results of these deletes are not checked.
                foreach (BSC_PromotionRule rule in rules)
                    basic.DeletePromotionRule(rule.PromotionRuleID);
            }
        }
        #endregion

        #region 赠品、兑换与积分
        [Fact]
        public void LargessIsSavedOnceQueriedAndDeleted()
        {
            BSC_Product product = NewProduct();
            BSC_Largess largess = new BSC_Largess { ProductID = product.ProductID, ProductSpecID = product.DefaultProductSpecID, PointValue = 5 };
            Check(basic.SaveLargess(1, largess));
            // Saving the same product and spec as largess a second time is refused.
            Assert.True(basic.SaveLargess(1, largess).IsUnSuccess());
            Assert.Equal(1, CoreJobs.Count(basic.QueryLargessCount(product.ProductID, 0, product.ProductNo, null, null, 0, 0)));
            // With 5 and 5 in these argument slots the row with PointValue 5 is found; with 6 and
            // 0 instead, nothing is.
            DataRow row = Check(basic.QueryLargessList(product.ProductID, 0, null, null, null, 5, 5, 0, 10)).ReturnTable.Rows.Cast<DataRow>().Single();
            Assert.Equal(product.ProductName, row["ProductName"]);
            Assert.Equal(0, Rows(basic.QueryLargessList(product.ProductID, 0, null, null, null, 6, 0, 0, 10)));
            // A product set up as largess can't be deleted until its largess is removed by product
            // and spec ID.
            Assert.True(basic.DeleteProduct(product.ProductID).IsUnSuccess());
            Check(basic.DeleteLargess(product.ProductID, product.DefaultProductSpecID));
            Assert.Equal(0, CoreJobs.Count(basic.QueryLargessCount(product.ProductID, 0, null, null, null, 0, 0)));
        }

        [Fact]
        public void LargessExchangeTakesStockAndMemberPoints()
        {
            BSC_Product product = NewProduct();
            BSC_ProductSpec spec = new BSC_ProductSpec { ProductSpecID = product.DefaultProductSpecID };
            // The member starts with 100 points and is saved through CRM in add mode together with
            // its account.
            CRM_Member member = new CRM_Member { MemberNo = NewCode("M"), PointValue = 100 };
            Check(SolroTiaFactory.GetCRMImpl().SaveMember((int)EEditMode.Add, new CRM_Account { AccountNo = member.MemberNo, AccountName = NewCode("会员") }, member));
            InventoryImpl inventory = PSIFFactory.GetInventoryImpl();
            // Puts 5 units of the default spec into the test warehouse, so the exchange has stock
            // to take.
            Check(inventory.SubmitStockIn(new IVT_StockIn { StockInNo = NewCode("SI"), WarehouseID = wh, OperatorID = operatorID },
                new ArrayList { new IVT_StockInItem { ProductSpecID = spec.ProductSpecID, Price = 5, Quantity = 5 } }));

            BSC_LargessExchange exchange = new BSC_LargessExchange { LargessExchangeNo = NewCode("LE"), MemberID = member.MemberID, TotalPointValue = 30, OperatorID = operatorID,
                ExchangeDate = Today(), OperatorTime = DateTime.Now, WarehouseID = wh };
            // The exchange takes 2 units for 30 points, so stock falls from 5 to 3 and points from
            // 100 to 70.
            Check(basic.SaveLargessExchanges(exchange, new ArrayList { new BSC_LargessExchangeItem { ProductID = product.ProductID, ProductSpecID = spec.ProductSpecID, Quantity = 2 } }));
            DataRow row = Check(basic.QueryLargessExchanges(member.MemberID, 0, 0, 0, Today(), Today(), 0, 10)).ReturnTable.Rows.Cast<DataRow>().Single();
            Assert.Equal(exchange.LargessExchangeNo, row["LargessExchangeNo"]);
            DataRow item = Check(basic.QueryLargessExchangeItems(exchange.LargessExchangeID)).ReturnTable.Rows.Cast<DataRow>().Single();
            Assert.Equal(2, Convert.ToDouble(item["Quantity"]));
            Assert.Equal(product.ProductName, item["ProductName"]);
            Assert.Equal(3, Convert.ToDouble(Check(inventory.QueryProductStockQuantity(wh, 0, spec.ProductSpecID)).ReturnValue));
            Check(CoreJobs.Direct(tw => member.x.Select(tw)));
            Assert.Equal(70, member.PointValue);

            // 积分不足时整个兑换回退
            BSC_LargessExchange tooMuch = new BSC_LargessExchange { LargessExchangeNo = NewCode("LE"), MemberID = member.MemberID, TotalPointValue = 100, OperatorID = operatorID };
            // 100 points exceed the 70 left, so the save fails. The member still has one exchange,
            // and stock is still 3.
            Assert.True(basic.SaveLargessExchanges(tooMuch, new ArrayList { new BSC_LargessExchangeItem { ProductSpecID = spec.ProductSpecID, Quantity = 1 } }).IsUnSuccess());
            Assert.Single(Check(basic.QueryLargessExchanges(member.MemberID, 0, 0, 0, null, null, 0, 10)).ReturnTable.Rows);
            Assert.Equal(3, Convert.ToDouble(Check(inventory.QueryProductStockQuantity(wh, 0, spec.ProductSpecID)).ReturnValue));
        }


        [Fact]
        public void PointValueComesFromProductThenCategoryPoints()
        {
            BSC_ProductCategory category = new BSC_ProductCategory { ProductCategoryName = NewCode("类") };
            Check(SolroTiaFactory.GetSolroTiaBasicImpl().SaveProductCategory(category, new ArrayList()));
            // Both products belong to the new category, but only a gets its own point value.
            BSC_Product a = NewProduct(10, category.ProductCategoryID), b = NewProduct(10, category.ProductCategoryID);
            BSC_ProductPoint point = new BSC_ProductPoint { ProductID = a.ProductID, PointValue = 3 };
            Check(basic.SaveProductPoint(1, point));
            // A second save of the same point in mode 1 is refused; saving in mode 2 updates it to
            // 4.
            Assert.True(basic.SaveProductPoint(1, point).IsUnSuccess());
            point.PointValue = 4;
            Check(basic.SaveProductPoint(2, point));
            Assert.True(CoreJobs.Count(basic.QueryProductPointCount()) >= 1);
            Assert.Equal(4, Convert.ToDouble(Row(Check(basic.QueryProductPointList(0, 100000)).ReturnTable, "ProductID", a.ProductID)["PointValue"]));
            BSC_ProductCategoryPoint categoryPoint = new BSC_ProductCategoryPoint { ProductCategoryID = category.ProductCategoryID, PointValue = 2 };
            Check(basic.SaveProductCategoryPoint(1, categoryPoint));
            Assert.True(basic.SaveProductCategoryPoint(1, categoryPoint).IsUnSuccess());
            Assert.True(CoreJobs.Count(basic.QueryProductCategoryPointCount()) >= 1);
            Assert.Equal(category.ProductCategoryName, Row(Check(basic.QueryProductCategoryPointList(0, 100000)).ReturnTable, "ProductCategoryID", category.ProductCategoryID)["ProductCategoryName"]);

            // a uses its own 4 and b falls back to the category's 2; times the 3 passed in, that
            // gives 12 and 6. The unknown product -1 yields -1. After a's own value is deleted, a
            // falls back to the category too and gets 6.
            Assert.Equal(12, Check(basic.CalculatePointValue(a.ProductID, 0, 0, 3, 30)).GetIntValue("PointValue"));
            Assert.Equal(6, Check(basic.CalculatePointValue(b.ProductID, 0, 0, 3, 30)).GetIntValue("PointValue"));
            Assert.Equal(-1, Check(basic.CalculatePointValue(-1, 0, 0, 3, 30)).GetIntValue("PointValue"));
            Check(basic.DeleteProductPoint(a.ProductID, 0));
            Assert.Equal(6, Check(basic.CalculatePointValue(a.ProductID, 0, 0, 3, 30)).GetIntValue("PointValue"));
            Check(basic.DeleteProductCategoryPoint(category.ProductCategoryID));
            // Once deleted, the category point no longer appears in the full list.
            Assert.Equal(0, Check(basic.QueryProductCategoryPointList(0, 100000)).ReturnTable.Rows.Cast<DataRow>().Count(r => Int(r["ProductCategoryID"]) == category.ProductCategoryID));
        }
        #endregion

        #region 域与数据清理
        [Fact]
        public void DomainIsCreatedFromTheTemplateClearedAndDeleted()
        {
            DomainImpl domains = PSIFFactory.GetDomainImpl();
            // The current domain is the template copied into the new domain.
            int template = LeopardFactory.GetDomainID();
            string requestCode = NewCode("R");
            // This branch exists before the domain is created, so a copy of it is made. The rename
            // and delete below show that the copy keeps the same BranchID.
            BSC_Branch branch = new BSC_Branch { BranchName = NewCode("域店"), ParentID = CoreJobs.RootBranch().BranchID, WarehouseID = wh };
            Check(SolroTiaFactory.GetSolroTiaBasicImpl().SaveBranch(branch));
            // The new domain's ID is above the template's. A second call with the same request
            // code returns that same ID instead of creating another domain.
            int domainID = Check(Direct(() => domains.CreateDomain(template, NewCode("u"), "pw", requestCode))).GetIntValue("DomainID");
            Assert.True(domainID > template);
            Assert.Equal(domainID, Check(Direct(() => domains.CreateDomain(template, NewCode("u"), "pw", requestCode))).GetIntValue("DomainID"));
            // Counts the rows of a table in one domain with a raw SQL query run on a CoreJobs
            // transaction.
            Func<string, int, int> count = (table, domain) => Int(Check(CoreJobs.Direct(tw => tw.ExecuteScalar(string.Format("select count(*) from {0} where DomainID={1}", table, domain)))).ReturnValue);
            // Dictionary and operator rows are copied one for one, so the counts are equal in both
            // domains.
            Assert.Equal(count("LPD_Dict", template), count("LPD_Dict", domainID));
            Assert.Equal(count("LPD_Operator", template), count("LPD_Operator", domainID));
            Assert.True(Int(Check(Direct(() => DomainImpl.QueryDomainCount())).ReturnValue) >= 1);
            Row(Check(Direct(() => DomainImpl.QueryDomainList(0, 100000))).ReturnTable, "RequestCode", requestCode);

            // 拷贝的行保留标识：新域中的引用与模板域中一样指向本域的行
            Func<string, int, int> dangling = (reference, domain) => Int(Check(CoreJobs.Direct(tw => tw.ExecuteScalar(string.Format(
                "select count(*) from {0} a where a.DomainID={4} and a.{1}>0 and not exists (select 1 from {2} b where b.DomainID={4} and b.{3}=a.{1})",
                reference.Split('.').Concat(new object[] { domain }).ToArray())))).ReturnValue);
            foreach (string reference in new[] { "LPD_Operator.BranchID.BSC_Branch.BranchID", "LPD_Operator.WarehouseID.BSC_Warehouse.WarehouseID",
                "BSC_Branch.ParentID.BSC_Branch.BranchID", "BSC_Branch.WarehouseID.BSC_Warehouse.WarehouseID" })
                Assert.Equal(dangling(reference, template), dangling(reference, domainID));
            // 按标识修改、删除只动本域的行
            string branchName = branch.BranchName;
            // Renames and deletes the template's branch by its ID. The copy in the new domain,
            // with the same BranchID and warehouse, still has the old name.
            branch.BranchName += "改";
            Check(SolroTiaFactory.GetSolroTiaBasicImpl().SaveBranch(branch));
            Check(SolroTiaFactory.GetSolroTiaBasicImpl().DeleteBranch(branch.BranchID));
            Assert.Equal(branchName, Check(CoreJobs.Direct(tw => tw.ExecuteScalar(string.Format(
                "select BranchName from BSC_Branch where DomainID={0} and BranchID={1} and WarehouseID={2}", domainID, branch.BranchID, wh)))).ReturnValue);

            // 数据清理：在新域中清理业务数据；无效标志不执行
            CoreJobs.Sql("insert into SLS_Bill (DomainID,BillNo) values ({0},'{1}')", domainID, NewCode("B"));
            CoreJobs.Sql("insert into BSC_Product (DomainID,ProductNo) values ({0},'{1}')", domainID, NewCode("P"));
            // DataClear runs with LeopardConfigs.DomainID switched to the new domain. The finally
            // block restores the saved ID, so later calls go back to the template domain even if a
            // clear throws.
            int saved = LeopardConfigs.DomainID;
            LeopardConfigs.DomainID = domainID;
            try
            {
                // An unknown clear flag reports failure. BusinessData removes the sales bill but
                // keeps the product, as the counts below show.
                Assert.True(Direct(() => basic.DataClear("Nothing")).IsUnSuccess());
                Check(Direct(() => basic.DataClear("BusinessData")));
            }
            finally
            {
                LeopardConfigs.DomainID = saved;
            }
            Assert.Equal(0, count("SLS_Bill", domainID));
            Assert.Equal(1, count("BSC_Product", domainID));

            // Deleting domain 1 is refused. Deleting the new domain removes its dictionary and
            // product rows and drops it from the domain list.
            Assert.True(Direct(() => domains.DeleteDomain(1)).IsUnSuccess());
            Check(Direct(() => domains.DeleteDomain(domainID)));
            Assert.Equal(0, count("LPD_Dict", domainID));
            Assert.Equal(0, count("BSC_Product", domainID));
            Assert.DoesNotContain(Check(Direct(() => DomainImpl.QueryDomainList(0, 100000))).ReturnTable.Rows.Cast<DataRow>(), r => r["RequestCode"].ToString() == requestCode);
        }
        #endregion
    }
}
