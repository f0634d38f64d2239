/*
 * Integration tests that drive SolroTiaBasicImpl against a test server. Each test creates the
 * records it checks, using freshly generated codes, then calls save, move, delete and query jobs
 * and asserts on the return codes and on what a later read or query returns. Helpers build
 * branches, categories, brands and products through the same jobs and reload rows by identity,
 * because a save can also change other rows, such as a parent's leaf flag or the order numbers of
 * siblings. Tests that create products, stock-in bills or sales and purchase bills log an operator
 * in first. Several tests load the branch, unit, brand and category caches after saving and check
 * the trees, lists and filter SQL the caches build.
 */
using System;
using System.Collections;
using System.Data;
using System.Linq;
using Leopard.Cache;
using Leopard.Data;
using Leopard.Remoting;
using Leopard.Util;
using SolroTia.Core;
using SolroTia.PSIF.Core;
using Xunit;

namespace SolroTia.Tests
{
    /// <summary>
    /// SolroTia.Core 基础作业：登录与用户上下文、机构、仓库/项目/部门/员工、终端、班次、商品品牌/类型/单位及其缓存
    /// </summary>
    public class SolroTiaBasicJobTests
    {
        /// <summary>
        /// Every test calls the basic jobs through this one implementation. xUnit creates a new
        /// instance of the test class for each test, so the field and the constructor's connection
        /// are set up again for every test.
        /// </summary>
        readonly SolroTiaBasicImpl impl = SolroTiaFactory.GetSolroTiaBasicImpl();

        public SolroTiaBasicJobTests()
        {
            // Runs before every test. Every impl call, EntityQueryer and cache load below depends
            // on this connection.
            TestServer.Connect();
        }

        /// <summary>
        /// Wraps CoreJobs.Check so calls stay short. The tests read ReturnTable and values from the
        /// object it returns, for example Check(impl.QueryEmployeeList(...)).ReturnTable.
        /// </summary>
        static LeopardReturn Check(LeopardReturn ret) { return CoreJobs.Check(ret); }
        /// <summary>
        /// Several assertions below expect a count of exactly 1, or a single matching row, when
        /// they filter on a name or code built here. Those assertions depend on the generated codes
        /// not repeating across tests.
        /// </summary>
        static string NewCode(string prefix) { return TestServer.NewCode(prefix); }

        /// <summary>
        /// Saves a branch with a generated name under parentID. Callers read BranchID, NodeLevel
        /// and FullPath from the returned object, so they rely on SaveBranch writing the generated
        /// values back into it.
        /// </summary>
        BSC_Branch NewBranch(int parentID)
        {
            BSC_Branch branch = new BSC_Branch { BranchName = NewCode("机构"), ParentID = parentID };
            Check(impl.SaveBranch(branch));
            return branch;
        }

        /// <summary>
        /// Reloads a branch by its ID. A save or delete can change columns on rows other than the
        /// one passed in, such as a parent's IsLeaf or a sibling's OrderNo, and the objects in
        /// memory do not show those changes.
        /// </summary>
        static BSC_Branch ReadBranch(int branchID)
        {
            BSC_Branch branch = new BSC_Branch { BranchID = branchID };
            Check(branch.x.SelectByIdentity());
            return branch;
        }

        /// <summary>
        /// Saves a category with a generated name under parentID. A parentID of 0 makes a top-level
        /// category, as the tree test checks through NodeLevel 1 and a FullPath of "#" plus its own
        /// ID. The null argument passes no SKU configuration list.
        /// </summary>
        BSC_ProductCategory NewCategory(int parentID)
        {
            BSC_ProductCategory category = new BSC_ProductCategory { ProductCategoryName = NewCode("类"), ParentID = parentID };
            Check(impl.SaveProductCategory(category, null));
            return category;
        }

        /// <summary>
        /// Works like ReadBranch. This reload shows ProductCategoryOrder, IsLeaf and
        /// ProductUnitGroupID as the database now holds them.
        /// </summary>
        static BSC_ProductCategory ReadCategory(int categoryID)
        {
            BSC_ProductCategory category = new BSC_ProductCategory { ProductCategoryID = categoryID };
            Check(category.x.SelectByIdentity());
            return category;
        }

        /// <summary>进销存的商品(登录的操作员保存)</summary>
        static void NewProduct(BSC_Product product)
        {
            // Logs in a new operator of the root branch before the save. This changes the
            // logged-in user for the rest of the calling test. The caller sets only the brand or
            // the category, and this helper adds a fresh ProductNo and an empty spec.
            CoreJobs.Login(CoreJobs.NewOperator(CoreJobs.RootBranch().BranchID));
            product.ProductNo = NewCode("P");
            Check(PSIFFactory.GetBasicImpl().SaveProduct(product, new BSC_ProductSpec(), null));
        }

        BSC_ProductBrand NewBrand()
        {
            // Uses insert mode. Callers take ProductBrandID from the returned object after the
            // save.
            BSC_ProductBrand brand = new BSC_ProductBrand { ProductBrandCode = NewCode("B"), ProductBrandName = NewCode("牌") };
            Check(impl.SaveProductBrand((int)EEditMode.Insert, brand));
            return brand;
        }

        [Fact]
        public void LoginChecksPasswordAndBuildsUserContextOfOperator()
        {
            // The warehouse is saved first so that the new branch can reference it through
            // WarehouseID.
            BSC_Warehouse warehouse = new BSC_Warehouse { WarehouseNo = NewCode("W"), WarehouseName = "登录仓" };
            Check(impl.SaveWarehouse(warehouse));
            BSC_Branch branch = new BSC_Branch { BranchName = NewCode("店"), ParentID = CoreJobs.RootBranch().BranchID, WarehouseID = warehouse.WarehouseID };
            Check(impl.SaveBranch(branch));

            // 操作员的机构不存在时不能建立用户上下文
            LPD_Operator orphan = CoreJobs.NewOperator(999999);
            // The test treats branch 999999 as not existing. The password is correct, so only the
            // missing branch can make this login fail.
            Assert.True(impl.Login(CoreJobs.LoginParameter(orphan, MD5Util.MD5Encrypt("123456"))).IsUnSuccess());
            // 建表脚本的 admin 属根机构
            Check(impl.Login(CoreJobs.LoginParameter(new LPD_Operator { OperatorNo = "admin" }, MD5Util.MD5Encrypt("123456"))));

            LPD_Operator op = CoreJobs.NewOperator(branch.BranchID);
            // The password here is sent without MD5 hashing, so it cannot match. The test expects
            // return code "0001" for this failure, not just a general failure.
            Assert.Equal("0001", impl.Login(CoreJobs.LoginParameter(op, "bad")).ReturnCode);
            SolroTiaLoginParameter parameter = CoreJobs.LoginParameter(op, MD5Util.MD5Encrypt("123456"));
            // The correct password is the MD5 hash of the plain text, computed the same way as for
            // the admin login above.
            LeopardReturn ret = Check(impl.Login(parameter));
            Assert.Equal(op.OperatorID, ret.GetIntValue("OperatorID"));
            // In remoting mode the session ID from this login is stored on the default remoting
            // server. The member save below then runs in this operator's context, which is what
            // the final assertion checks.
            if (LeopardConfigs.IsRemotingConnectMode)
                LeopardRemotingServer.GetDefaultInstance().SessionID = ret.GetValue("SessionID").ToString();

            // 用户上下文的操作员记入会员的积分变动
            CRM_Account account = new CRM_Account { AccountNo = NewCode("A"), AccountName = "上下文会员" };
            // PointValue is non-zero, so the save is expected to write a CRM_MemberPointChange row
            // for the member.
            CRM_Member member = new CRM_Member { MemberNo = NewCode("M"), PointValue = 5 };
            Check(SolroTiaFactory.GetCRMImpl().SaveMember((int)EEditMode.Add, account, member));
            // Finds the point change by MemberID and takes the first entity. Its OperatorID must
            // be the operator who logged in last, not admin.
            EntityQueryer queryer = new EntityQueryer("CRM_MemberPointChange");
            queryer.AddFilter("MemberID", member.MemberID);
            Check(queryer.Query());
            Assert.Equal(op.OperatorID, ((CRM_MemberPointChange)queryer.GetEntity(0)).OperatorID);
        }

        [Fact]
        public void SaveBranchPlacesItInTreeAndQueriesFindIt()
        {
            BSC_Branch root = CoreJobs.RootBranch();
            BSC_Branch shop = NewBranch(root.BranchID);
            BSC_Branch counter = new BSC_Branch { BranchName = shop.BranchName + "柜", ParentID = shop.BranchID };
            Check(impl.SaveBranch(counter));

            // The root is level 1, shop is level 2 and counter is level 3. A new branch starts as
            // a leaf. Its FullPath is its parent's path followed by "#" and its own ID at each
            // level.
            Assert.Equal(3, counter.NodeLevel);
            Assert.Equal(1, counter.IsLeaf);
            Assert.Equal(string.Format("{0}#{1}#{2}", root.FullPath, shop.BranchID, counter.BranchID), counter.FullPath);
            // Adding counter under shop turns shop's IsLeaf from 1 to 0. That changed row is seen
            // only by reloading it.
            Assert.Equal(0, ReadBranch(shop.BranchID).IsLeaf);
            BSC_Branch queriedRoot = new BSC_Branch();
            // QueryRootBranch fills the object passed in rather than returning a new one.
            Check(impl.QueryRootBranch(queriedRoot));
            Assert.Equal(root.BranchID, queriedRoot.BranchID);

            // counter's name is shop's name plus one character, so a name filter of shop's name
            // matches both branches and the count is 2.
            Assert.Equal(2, CoreJobs.Count(impl.QueryBranchCount(0, shop.BranchName, 0, 0)));
            // Adding shop's ID and 3 as the last two arguments narrows the same name filter to
            // counter alone.
            Assert.Equal(1, CoreJobs.Count(impl.QueryBranchCount(0, shop.BranchName, shop.BranchID, 3)));
            // CoreJobs.Row picks the row whose BranchID equals counter's ID. The list joins the
            // parent's name in as ParentName.
            DataRow row = CoreJobs.Row(impl.QueryBranchList(0, shop.BranchName, 0, 0, 0, 10), "BranchID", counter.BranchID);
            Assert.Equal(shop.BranchName, row["ParentName"]);

            // 修改只改名称
            shop.BranchName += "改";
            // Saving an existing branch keeps its place in the tree. The test checks only that the
            // new name is stored.
            Check(impl.SaveBranch(shop));
            Assert.Equal(shop.BranchName, ReadBranch(shop.BranchID).BranchName);
        }

        [Fact]
        public void MoveBranchPositionAndResetOrderNoRenumberSiblings()
        {
            BSC_Branch parent = NewBranch(CoreJobs.RootBranch().BranchID);
            BSC_Branch a = NewBranch(parent.BranchID), b = NewBranch(parent.BranchID), c = NewBranch(parent.BranchID);
            // Lists parent's children in query order as "name:OrderNo" pairs. One string
            // comparison then checks both the sequence and the numbers.
            Func<string> order = () => string.Join(",", Check(impl.QueryBranchList(0, null, parent.BranchID, 0, 0, 0))
                .ReturnTable.Rows.Cast<DataRow>().Select(r => r["BranchName"] + ":" + r["OrderNo"]));
            // New siblings are numbered in steps of 2 in creation order: 2, 4, 6.
            Assert.Equal(string.Format("{0}:2,{1}:4,{2}:6", a.BranchName, b.BranchName, c.BranchName), order());

            // Moving c by -3 takes it from 6 to 3, between a at 2 and b at 4. The assertion shows
            // the siblings already renumbered to 2, 4, 6 in the order a, c, b, without a call to
            // ResetOrderNo.
            Check(impl.MoveBranchPosition(c.BranchID, -3));
            Assert.Equal(string.Format("{0}:2,{1}:4,{2}:6", a.BranchName, c.BranchName, b.BranchName), order());

            // Moving a by 100 puts it after every sibling. ResetOrderNo then renumbers the
            // children of parent, giving c:2, b:4, a:6.
            Check(impl.MoveBranchPosition(a.BranchID, 100));
            Check(impl.ResetOrderNo(parent.BranchID));
            Assert.Equal(string.Format("{0}:2,{1}:4,{2}:6", c.BranchName, b.BranchName, a.BranchName), order());
        }

        [Fact]
        public void DeleteBranchRefusesBranchWithChildrenAndUpdatesParentLeaf()
        {
            BSC_Branch parent = NewBranch(CoreJobs.RootBranch().BranchID);
            BSC_Branch child = NewBranch(parent.BranchID);

            // A branch that still has a child cannot be deleted. The call returns a failure rather
            // than throwing.
            Assert.True(impl.DeleteBranch(parent.BranchID).IsUnSuccess());
            Check(impl.DeleteBranch(child.BranchID));
            // Deleting the only child sets the parent's IsLeaf back to 1, after which the parent
            // can be deleted.
            Assert.Equal(1, ReadBranch(parent.BranchID).IsLeaf);
            Check(impl.DeleteBranch(parent.BranchID));
            // Counting with parent's ID as the first argument finds nothing once it is deleted.
            Assert.Equal(0, CoreJobs.Count(impl.QueryBranchCount(parent.BranchID, null, 0, 0)));
        }

        [Fact]
        public void DeletesRenumberSiblingsBrandsListByLinkUnitCacheReloadsAndProjectNamesAccounts()
        {
            // 删除后重排的是同级的序号
            BSC_Branch parent = NewBranch(CoreJobs.RootBranch().BranchID);
            BSC_Branch a = NewBranch(parent.BranchID), b = NewBranch(parent.BranchID), c = NewBranch(parent.BranchID);
            // a, b and c start at 2, 4 and 6. Deleting b closes the gap, so c moves from 6 to 4.
            Check(impl.DeleteBranch(b.BranchID));
            Assert.Equal(4, ReadBranch(c.BranchID).OrderNo);
            BSC_ProductCategory top = NewCategory(0);
            BSC_ProductCategory x = NewCategory(top.ProductCategoryID), y = NewCategory(top.ProductCategoryID), z = NewCategory(top.ProductCategoryID);
            // Categories follow the same rule through ProductCategoryOrder: x, y and z start at 2,
            // 4 and 6, and deleting y moves z to 4.
            Check(impl.DeleteProductCategory(y.ProductCategoryID));
            Assert.Equal(4, ReadCategory(z.ProductCategoryID).ProductCategoryOrder);

            // 指定类型的品牌按类型品牌关联列出
            BSC_ProductBrand brand = new BSC_ProductBrand { ProductBrandCode = NewCode("B"), ProductBrandName = NewCode("牌"), AppointProductCategoryID = 1 };
            // This brand has AppointProductCategoryID set. The count and list below filter by x's
            // ID as a string and find it through the category–brand link saved next.
            Check(impl.SaveProductBrand((int)EEditMode.Insert, brand));
            Check(impl.SaveProductCategoryBrand(new BSC_ProductCategoryBrand { ProductCategoryID = x.ProductCategoryID, ProductBrandID = brand.ProductBrandID }));
            Assert.Equal(1, CoreJobs.Count(impl.QueryProductBrandCount(brand.ProductBrandCode, null, x.ProductCategoryID.ToString())));
            CoreJobs.Row(impl.QueryProductBrandList(brand.ProductBrandCode, null, x.ProductCategoryID.ToString(), 0, 10), "ProductBrandID", brand.ProductBrandID);

            // 重新载入的单位缓存没有已删除的分组
            string groupName = NewCode("组");
            // The group is saved with an empty item list. The save does not hand back the group's
            // ID here, so the ID is looked up by the unique group name.
            Check(impl.SaveProductUnitGroup(new BSC_ProductUnitGroup { ProductUnitGroupName = groupName }, new ArrayList()));
            EntityQueryer groups = new EntityQueryer("BSC_ProductUnitGroup");
            groups.AddFilter("ProductUnitGroupName", groupName);
            Check(groups.Query());
            int groupID = ((BSC_ProductUnitGroup)groups.GetEntity(0)).ProductUnitGroupID;
            ProductUnitCache unitCache = SolroTiaFactory.GetProductUnitCache();
            // The cache is loaded while the group exists and loaded again after the delete. The
            // final assertion shows that a reload drops the deleted group.
            Check(unitCache.LoadCache());
            Check(impl.DeleteProductUnitGroup(groupID));
            Check(unitCache.LoadCache());
            Assert.Null(unitCache.GetProductUnitGroupEx(groupID));

            // 项目的客户、联系人是往来账户
            CRM_Account customer = new CRM_Account { AccountNo = NewCode("C"), AccountName = NewCode("客户") }, contact = new CRM_Account { AccountNo = NewCode("C"), AccountName = NewCode("联系人") };
            // Both accounts are saved as customers. The project uses one as its customer and the
            // other as its contact, through AccountID.
            Check(SolroTiaFactory.GetCRMImpl().SaveCustomer((int)EEditMode.Add, customer, new CRM_Customer()));
            Check(SolroTiaFactory.GetCRMImpl().SaveCustomer((int)EEditMode.Add, contact, new CRM_Customer()));
            BSC_Project project = new BSC_Project { ProjectNo = NewCode("P"), ProjectName = NewCode("项目"), CustomerID = customer.AccountID, ContactID = contact.AccountID };
            Check(impl.SaveProject((int)EEditMode.Insert, project));
            DataRow row = CoreJobs.Row(impl.QueryProjectList(project.ProjectNo, null), "ProjectID", project.ProjectID);
            // The project list resolves CustomerID and ContactID to account names, in the
            // CustomerName and ContactName columns.
            Assert.Equal(new object[] { customer.AccountName, contact.AccountName }, new[] { row["CustomerName"], row["ContactName"] });
        }

        [Fact]
        public void BranchCacheBuildsTreeAndFilterSqlSelectsSubtree()
        {
            BSC_Branch root = CoreJobs.RootBranch();
            BSC_Branch parent = NewBranch(root.BranchID);
            BSC_Branch child = NewBranch(parent.BranchID);
            BranchCache cache = SolroTiaFactory.GetBranchCache();
            // The cache is loaded after parent and child are saved, so both new branches are in
            // the tree it builds.
            Check(cache.LoadCache());

            Assert.Equal(root.BranchID, cache.GetRootBranchEx().Branch.BranchID);
            Assert.Equal(child.BranchName, cache.GetBranchName(child.BranchID));
            Assert.Contains(cache.GetBranchEx(parent.BranchID).Children.Cast<BSC_BranchEx>(), e => e.Branch.BranchID == child.BranchID);
            // child lies under root, so the inclusion check passes.
            Assert.True(cache.CheckBranchIncluded(child.BranchID, root.BranchID));
            // For a leaf, the filter is a plain equality on BranchID with the given table alias.
            Assert.Equal(" and b.BranchID = " + child.BranchID, cache.GetFilterSql(child.BranchID, "b"));

            string filter = cache.GetFilterSql(parent.BranchID, "b");
            // For a branch with children, the filter matches its own FullPath, or any FullPath
            // that starts with that path plus "#". For a path "#1#25", the length is 5, so the SQL
            // compares the first 6 characters with "#1#25#". The trailing "#" keeps a path such as
            // "#1#250" out.
            Assert.Equal(string.Format(" and (b.FullPath='{1}' or substr(b.FullPath,1,{0})='{1}#')", parent.FullPath.Length + 1, parent.FullPath), filter);
            // Applying the filter in a raw count over the current domain finds parent and child,
            // and nothing else, because parent is new in this test.
            object count = CoreJobs.Direct(tw => tw.ExecuteScalar("select count(*) from BSC_Branch b where b.DomainID="
                + LeopardFactory.GetDomainID() + filter)).ReturnValue;
            Assert.Equal(2, CoreJobs.Int(count));
        }

        [Fact]
        public void WarehouseProjectDepartmentEmployeeSaveQueryDelete()
        {
            // One generated code is shared as the suffix of every name and number in this test, so
            // each filter below matches only this test's rows.
            string code = NewCode("");
            BSC_Department department = new BSC_Department { DepartmentName = "部" + code };
            Check(impl.SaveDepartment(department));
            Assert.Equal(1, CoreJobs.Count(impl.QueryDepartmentCount(department.DepartmentName)));
            CoreJobs.Row(impl.QueryDepartmentList(department.DepartmentName, 0, 10), "DepartmentID", department.DepartmentID);

            int rootID = CoreJobs.RootBranch().BranchID;
            BSC_Employee employee = new BSC_Employee { EmployeeNo = "E" + code, EmployeeName = "员工" + code, BranchID = rootID, DepartmentID = department.DepartmentID };
            Check(impl.SaveEmployee(employee));
            Assert.Equal(1, CoreJobs.Count(impl.QueryEmployeeCount(employee.EmployeeNo, null, department.DepartmentID)));
            DataRow row = CoreJobs.Row(impl.QueryEmployeeList(null, employee.EmployeeName, 0, 0, 10), "EmployeeID", employee.EmployeeID);
            // The employee list joins in DepartmentName and BranchName from the IDs saved on the
            // employee.
            Assert.Equal(department.DepartmentName, row["DepartmentName"]);
            Assert.Equal(CoreJobs.RootBranch().BranchName, row["BranchName"]);
            // The second employee's name begins with the first's, so both match the name filter.
            // With 1 and 1 as the last two arguments, the list returns one row.
            Check(impl.SaveEmployee(new BSC_Employee { EmployeeNo = "F" + code, EmployeeName = employee.EmployeeName + "乙" }));
            Assert.Equal(1, Check(impl.QueryEmployeeList(null, employee.EmployeeName, 0, 1, 1)).ReturnTable.Rows.Count);

            BSC_Warehouse warehouse = new BSC_Warehouse { WarehouseNo = "W" + code, WarehouseName = "仓库" + code, ManagerID = employee.EmployeeID };
            Check(impl.SaveWarehouse(warehouse));
            warehouse.WarehouseName += "改";
            // Saving again with the ID already set updates the row. The count by WarehouseNo stays
            // 1.
            Check(impl.SaveWarehouse(warehouse));
            Assert.Equal(1, CoreJobs.Count(impl.QueryWarehouseCount(warehouse.WarehouseNo, null)));
            row = CoreJobs.Row(impl.QueryWarehouseList(null, warehouse.WarehouseName, 0, 10), "WarehouseID", warehouse.WarehouseID);
            // ManagerID is resolved to the employee's name as ManagerName.
            Assert.Equal(employee.EmployeeName, row["ManagerName"]);

            BSC_Project project = new BSC_Project { ProjectNo = "P" + code, ProjectName = "项目" + code, ManagerID = employee.EmployeeID };
            // Projects take an explicit edit mode: Insert for the first save, Edit for the update.
            Check(impl.SaveProject((int)EEditMode.Insert, project));
            project.ProjectName += "改";
            Check(impl.SaveProject((int)EEditMode.Edit, project));
            row = CoreJobs.Row(impl.QueryProjectList(project.ProjectNo, null), "ProjectID", project.ProjectID);
            Assert.Equal(project.ProjectName, row["ProjectName"]);
            Assert.Equal(employee.EmployeeName, row["ManagerName"]);

            // Deletes run in an order that removes each record before the records it points to:
            // project and warehouse, which name the employee as manager, then the employee, then
            // the department.
            Check(impl.DeleteProject(project.ProjectID));
            Check(impl.DeleteWarehouse(warehouse.WarehouseID));
            Check(impl.DeleteEmployee(employee.EmployeeID));
            Check(impl.DeleteDepartment(department.DepartmentID));
            Assert.Equal(0, Check(impl.QueryProjectList(project.ProjectNo, null)).ReturnTable.Rows.Count);
            Assert.Equal(0, CoreJobs.Count(impl.QueryWarehouseCount(warehouse.WarehouseNo, null)));
            Assert.Equal(0, CoreJobs.Count(impl.QueryEmployeeCount(employee.EmployeeNo, null, 0)));
            Assert.Equal(0, CoreJobs.Count(impl.QueryDepartmentCount(department.DepartmentName)));
        }

        [Fact]
        public void WarehouseDepartmentEmployeeInUseCannotBeDeleted()
        {
            BSC_Department department = new BSC_Department { DepartmentName = NewCode("部") };
            Check(impl.SaveDepartment(department));
            BSC_Employee employee = new BSC_Employee { EmployeeNo = NewCode("E"), DepartmentID = department.DepartmentID };
            Check(impl.SaveEmployee(employee));
            // Two warehouses are needed. One is referenced by an operator, the other by an
            // inventory stock-in bill, so both kinds of use are checked.
            BSC_Warehouse warehouse = new BSC_Warehouse { WarehouseNo = NewCode("W") }, stockWarehouse = new BSC_Warehouse { WarehouseNo = NewCode("W") };
            Check(impl.SaveWarehouse(warehouse));
            Check(impl.SaveWarehouse(stockWarehouse));
            LPD_Operator op = new LPD_Operator { OperatorNo = NewCode("O"), WarehouseID = warehouse.WarehouseID, EmployeeID = employee.EmployeeID };
            Check(LeopardFactory.GetLeopardImpl().SaveOperator((int)EEditMode.Add, op));
            // 进销存的入库单用到的仓库
            CoreJobs.Login(CoreJobs.NewOperator(CoreJobs.RootBranch().BranchID));
            Check(PSIFFactory.GetInventoryImpl().SaveStockIn(new IVT_StockIn { StockInNo = NewCode("SI"), WarehouseID = stockWarehouse.WarehouseID, Status = 1 }, new ArrayList()));

            // Each delete fails with a message containing "不能删除" while a reference exists: the
            // employee uses the department, the operator uses the employee and the first
            // warehouse, and the stock-in bill uses the second warehouse.
            Assert.Contains("不能删除", impl.DeleteDepartment(department.DepartmentID).ReturnMessage);
            Assert.Contains("不能删除", impl.DeleteEmployee(employee.EmployeeID).ReturnMessage);
            Assert.Contains("不能删除", impl.DeleteWarehouse(warehouse.WarehouseID).ReturnMessage);
            Assert.Contains("不能删除", impl.DeleteWarehouse(stockWarehouse.WarehouseID).ReturnMessage);
            // The refused delete leaves the warehouse in place.
            Assert.Equal(1, CoreJobs.Count(impl.QueryWarehouseCount(stockWarehouse.WarehouseNo, null)));

            // Deleting the operator removes the references to the first warehouse and the
            // employee. The deletes then go through in the order employee before department. The
            // stock-in warehouse stays referenced and is not deleted.
            Check(LeopardFactory.GetLeopardImpl().DeleteOperator(op.OperatorID));
            Check(impl.DeleteWarehouse(warehouse.WarehouseID));
            Check(impl.DeleteEmployee(employee.EmployeeID));
            Check(impl.DeleteDepartment(department.DepartmentID));
        }

        [Fact]
        public void TerminalAndTerminalOperatorSaveQueryExistDelete()
        {
            BSC_Branch root = CoreJobs.RootBranch();
            BSC_Terminal terminal = new BSC_Terminal { TerminalCode = NewCode("T"), TerminalName = NewCode("收银台"), TerminalType = 1, BranchID = root.BranchID };
            Check(impl.SaveTerminal(terminal));
            terminal.TerminalName += "改";
            Check(impl.SaveTerminal(terminal));
            // The terminal list filters by name and branch and joins in BranchName from the
            // terminal's BranchID.
            DataRow row = CoreJobs.Row(impl.QueryTerminalList(terminal.TerminalName, root.BranchID), "TerminalID", terminal.TerminalID);
            Assert.Equal(root.BranchName, row["BranchName"]);

            LPD_Operator op = CoreJobs.NewOperator(root.BranchID), other = CoreJobs.NewOperator(root.BranchID);
            BSC_TerminalOperator terminalOperator = new BSC_TerminalOperator { TerminalID = terminal.TerminalID, OperatorID = op.OperatorID };
            Check(impl.SaveTerminalOperator(terminalOperator));
            // Saving the same terminal–operator pair a second time fails.
            Assert.True(impl.SaveTerminalOperator(terminalOperator).IsUnSuccess());
            // ExistTerminalOperator reports through success or failure, not through a returned
            // flag. other has no link to the terminal, so its check fails.
            Check(impl.ExistTerminalOperator(terminal.TerminalID, op.OperatorID));
            Assert.True(impl.ExistTerminalOperator(terminal.TerminalID, other.OperatorID).IsUnSuccess());
            // The link list joins in both the operator's name and the terminal's name.
            row = CoreJobs.Row(impl.QueryTerminalOperatorList(terminal.TerminalID, 0), "OperatorID", op.OperatorID);
            Assert.Equal(op.OperatorName, row["OperatorName"]);
            Assert.Equal(terminal.TerminalName, row["TerminalName"]);

            Check(impl.DeleteTerminalOperator(terminal.TerminalID, op.OperatorID));
            Assert.True(impl.ExistTerminalOperator(terminal.TerminalID, op.OperatorID).IsUnSuccess());
            Check(impl.DeleteTerminal(terminal.TerminalID));
            // After the delete, a query by the terminal's name with branch argument 0 returns no
            // rows.
            Assert.Equal(0, Check(impl.QueryTerminalList(terminal.TerminalName, 0)).ReturnTable.Rows.Count);
        }

        [Fact]
        public void WorkTermCreateUpdateFromBillsExchangeAndQuery()
        {
            BSC_Branch root = CoreJobs.RootBranch();
            FNC_FinanceAccount till = new FNC_FinanceAccount { FinanceAccountName = NewCode("钱箱"), FinanceAccountCategory = 1 };
            Check(SolroTiaFactory.GetSolroTiaFinanceImpl().SaveFinanceAccount(till));
            // The terminal is tied to a cash-box finance account through FinanceAccountID.
            BSC_Terminal terminal = new BSC_Terminal { TerminalCode = NewCode("T"), TerminalName = NewCode("收银台"), TerminalType = 1, BranchID = root.BranchID, FinanceAccountID = till.FinanceAccountID };
            Check(impl.SaveTerminal(terminal));
            LPD_Operator first = CoreJobs.NewOperator(root.BranchID), second = CoreJobs.NewOperator(root.BranchID);
            BSC_WorkTerm created = new BSC_WorkTerm { TerminalID = terminal.TerminalID, OperatorID = first.OperatorID };
            // CreateWorkTerm writes WorkTermID back into created. QueryCurrentWorkTerm fills the
            // object passed in, and must find this new shift as the terminal's current one.
            Check(impl.CreateWorkTerm(created));
            BSC_WorkTerm current = new BSC_WorkTerm();
            Check(impl.QueryCurrentWorkTerm(terminal.TerminalID, current));
            Assert.Equal(created.WorkTermID, current.WorkTermID);

            // 本班操作员在收银台登录，经作业提交本班的采购单与销售单，只算已生效和已结算的
            CoreJobs.Login(first, terminal.TerminalCode);
            BSC_Warehouse warehouse = new BSC_Warehouse { WarehouseNo = NewCode("W"), Status = (int)EWarehouseStatus.Normal };
            Check(impl.SaveWarehouse(warehouse));
            BSC_Product product = new BSC_Product { ProductNo = NewCode("P") };
            BSC_ProductSpec spec = new BSC_ProductSpec();
            Check(PSIFFactory.GetBasicImpl().SaveProduct(product, spec, null));
            PurchaseImpl purchase = PSIFFactory.GetPurchaseImpl();
            SalesImpl sales = PSIFFactory.GetSalesImpl();
            // Builds one line item per bill with a unit price of amount ÷ quantity, for example 50
            // ÷ 5 = 10. The line amount then equals the bill total.
            Func<double, double, ArrayList> pcsItems = (q, a) => new ArrayList { new PCS_BillItem { ProductID = product.ProductID, ProductSpecID = spec.ProductSpecID, Quantity = q, Price = a / q, Amount = a } };
            Func<double, double, ArrayList> slsItems = (q, a) => new ArrayList { new SLS_BillItem { ProductID = product.ProductID, ProductSpecID = spec.ProductSpecID, Quantity = q, SalesPrice = a / q, ActualPrice = a / q, Amount = a } };
            int termID = current.WorkTermID, operatorID = first.OperatorID, warehouseID = warehouse.WarehouseID;
            Check(purchase.SubmitBill(new PCS_Bill { BillNo = NewCode("PB"), BillType = (int)BillType.Buy, WarehouseID = warehouseID, WorkTermID = termID, OperatorID = operatorID, TotalQuantity = 5, TotalAmount = 50 }, pcsItems(5, 50)));
            // The refund bills use their own submit jobs. They count toward the refund totals of
            // the shift, not toward the sales or purchase totals.
            Check(purchase.SubmitRefundBill(new PCS_Bill { BillNo = NewCode("PR"), BillType = (int)BillType.Refund, WarehouseID = warehouseID, WorkTermID = termID, OperatorID = operatorID, TotalQuantity = 2, TotalAmount = 20, Status = (int)BillStatus.Save }, pcsItems(2, 20)));
            SLS_Bill sale = new SLS_Bill { BillNo = NewCode("SB"), BillType = (int)BillTypeDefine.SalesRetail, WarehouseID = warehouseID, WorkTermID = termID, OperatorID = operatorID,
                TotalQuantity = 3, TotalActualAmount = 30, CashPayAmount = 18, PosPayAmount = 10, CouponPayAmount = 2 };
            Check(sales.SubmitBill(sale, slsItems(3, 30)));
            Check(sales.SubmitRefundBill(new SLS_Bill { BillNo = NewCode("SR"), BillType = (int)BillTypeDefine.SalesRefund, WarehouseID = warehouseID, WorkTermID = termID, OperatorID = operatorID, TotalQuantity = 1, TotalActualAmount = 8 }, slsItems(1, 8)));
            // This sale is only saved, not submitted, with Status Saved. Its 9 units and 900 are
            // missing from every total checked below.
            Check(sales.SaveBill(new SLS_Bill { BillNo = NewCode("SB"), BillType = (int)BillTypeDefine.SalesRetail, WarehouseID = warehouseID, WorkTermID = termID, OperatorID = operatorID,
                TotalQuantity = 9, TotalActualAmount = 900, CashPayAmount = 900, Status = (int)BillStatusDefine.Saved }, slsItems(9, 900)));
            // The submitted sale lists with the terminal's name. The shift's terminal is linked to
            // the bill through WorkTermID or through the login at that terminal.
            Assert.Equal(terminal.TerminalName, CoreJobs.Row(sales.QueryBillList(0, sale.BillNo, "", 0, 0, 0, 0, 0, "", "", 0, 0, 0, 10), "BillNo", sale.BillNo)["TerminalName"]);
            // Recomputes the shift totals from its bills into current. Sales come to 3 and 30, and
            // the sales refund to 1 and 8. Cash comes to 10, which equals the sale's 18 minus the
            // refund's 8. POS comes to 10 and coupons to 2.
            Check(impl.UpdateCurrentWorkTerm(current));
            Assert.Equal(new double[] { 3, 30, 1, 8, 10, 10, 2 }, new[] { current.SalesTotalQuantity, current.SalesTotalAmount,
                current.SalesRefundTotalQuantity, current.SalesRefundTotalAmount, current.CashPayTotalAmount, current.PosPayTotalAmount, current.CouponPayTotalAmount });
            // Purchases come to 5 and 50 and purchase refunds to 2 and 20, taken from the
            // submitted purchase and refund bills.
            Assert.Equal(new double[] { 5, 50, 2, 20 }, new[] { current.PurchaseTotalQuantity, current.PurchaseTotalAmount,
                current.PurchaseRefundTotalQuantity, current.PurchaseRefundTotalAmount });

            // Handing over requires the next operator and the closing cash balance to be set on
            // the old shift before the exchange.
            current.AfterOperatorID = second.OperatorID;
            current.EndBalance = 10;
            BSC_WorkTerm next = new BSC_WorkTerm();
            // The new shift records first as BeforeOperatorID, second as OperatorID and the same
            // terminal. It opens with BeginBalance equal to the old shift's EndBalance of 10, and
            // becomes the terminal's current shift.
            Check(impl.ExchangeWorkTerm(current, next));
            Assert.Equal(new[] { first.OperatorID, second.OperatorID, terminal.TerminalID }, new[] { next.BeforeOperatorID, next.OperatorID, next.TerminalID });
            Assert.Equal(10, next.BeginBalance);
            BSC_WorkTerm afterExchange = new BSC_WorkTerm();
            Check(impl.QueryCurrentWorkTerm(terminal.TerminalID, afterExchange));
            Assert.Equal(next.WorkTermID, afterExchange.WorkTermID);

            // Queries today's shifts. The closed shift keeps its operator, its terminal name and
            // its sales total of 30.
            DataRow row = CoreJobs.Row(impl.QueryWorkTerms(DateTimeUtil.GetDateString(), DateTimeUtil.GetDateString()), "WorkTermID", current.WorkTermID);
            Assert.Equal(terminal.TerminalName, row["TerminalName"]);
            Assert.Equal(first.OperatorName, row["OperatorName"]);
            Assert.Equal(30, Convert.ToDouble(row["SalesTotalAmount"]));
        }

        [Fact]
        public void ProductBrandSaveQueryDeleteAndBrandInUseIsKept()
        {
            BSC_ProductBrand brand = NewBrand();
            brand.ProductBrandName += "改";
            // Brand edits use EEditMode.Edit. The count finds the brand both by code and by the
            // changed name.
            Check(impl.SaveProductBrand((int)EEditMode.Edit, brand));
            Assert.Equal(1, CoreJobs.Count(impl.QueryProductBrandCount(brand.ProductBrandCode, null, null)));
            Assert.Equal(1, CoreJobs.Count(impl.QueryProductBrandCount(null, brand.ProductBrandName, null)));
            DataRow row = CoreJobs.Row(impl.QueryProductBrandList(brand.ProductBrandCode, null, null, 0, 10), "ProductBrandID", brand.ProductBrandID);
            Assert.Equal(brand.ProductBrandName, row["ProductBrandName"]);

            // 删除品牌同时删除类型品牌关联
            BSC_ProductCategory category = NewCategory(0);
            Check(impl.SaveProductCategoryBrand(new BSC_ProductCategoryBrand { ProductCategoryID = category.ProductCategoryID, ProductBrandID = brand.ProductBrandID }));
            // Deleting a brand also removes its category–brand links. A list by brand ID with
            // category 0 returns no rows afterwards.
            Check(impl.DeleteProductBrand(brand.ProductBrandID));
            Assert.Equal(0, CoreJobs.Count(impl.QueryProductBrandCount(brand.ProductBrandCode, null, null)));
            Assert.Equal(0, Check(impl.QueryProductCategoryBrandList(0, brand.ProductBrandID)).ReturnTable.Rows.Count);

            // 商品用到的品牌不能删除
            BSC_ProductBrand used = NewBrand();
            // The product references this brand, so the delete fails with a "不能删除" message and the
            // brand still counts as 1.
            NewProduct(new BSC_Product { ProductBrandID = used.ProductBrandID });
            Assert.Contains("不能删除", impl.DeleteProductBrand(used.ProductBrandID).ReturnMessage);
            Assert.Equal(1, CoreJobs.Count(impl.QueryProductBrandCount(used.ProductBrandCode, null, null)));
        }

        [Fact]
        public void ProductCategoryTreeSaveMoveResetAndDelete()
        {
            ArrayList skuConfigs = new ArrayList { new BSC_ProductCategorySkuConfig { ProductSkuID = 7, OrderNo = 1 } };
            BSC_ProductCategory top = new BSC_ProductCategory { ProductCategoryName = NewCode("类") };
            // The top category is saved with one SKU configuration row, which is read back below
            // by category ID.
            Check(impl.SaveProductCategory(top, skuConfigs));
            BSC_ProductCategory a = NewCategory(top.ProductCategoryID), b = NewCategory(top.ProductCategoryID);

            // A top-level category has NodeLevel 1 and FullPath "#" plus its ID. A child is level
            // 2, with its own ID appended after another "#".
            Assert.Equal(new[] { 1, 2 }, new[] { top.NodeLevel, b.NodeLevel });
            Assert.Equal(string.Format("#{0}#{1}", top.ProductCategoryID, b.ProductCategoryID), b.FullPath);
            Assert.Equal(0, ReadCategory(top.ProductCategoryID).IsLeaf);
            EntityQueryer skuQueryer = new EntityQueryer("BSC_ProductCategorySkuConfig");
            skuQueryer.AddFilter("ProductCategoryID", top.ProductCategoryID);
            Check(skuQueryer.Query());
            Assert.Equal(7, ((BSC_ProductCategorySkuConfig)skuQueryer.GetEntity(0)).ProductSkuID);

            // Reads a's and b's current ProductCategoryOrder values, in the order a, b.
            Func<string> order = () => string.Join(",", new[] { a, b }.Select(c => ReadCategory(c.ProductCategoryID).ProductCategoryOrder));
            Assert.Equal("2,4", order());
            // b moves from 4 to 1, ahead of a. After renumbering, b is at 2 and a is at 4, so the
            // a, b readout shows "4,2".
            Check(impl.MoveProductCategoryPosition(b.ProductCategoryID, -3));
            Assert.Equal("4,2", order());
            // Moving b by 100 puts it last. The reset renumbers top's children, so a is at 2 and b
            // is at 4 again.
            Check(impl.MoveProductCategoryPosition(b.ProductCategoryID, 100));
            Check(impl.ResetProductCategoryOrder(top.ProductCategoryID));
            Assert.Equal("2,4", order());

            top.ProductCategoryName += "改";
            top.SelectorType = 2;
            // Saving with a null SKU list removes the existing SKU configuration rows, as the
            // empty query below shows. SelectorType is stored and listed back as 2.
            Check(impl.SaveProductCategory(top, null));
            DataRow row = CoreJobs.Row(impl.QueryProductCategoryList(top.ProductCategoryName), "ProductCategoryID", top.ProductCategoryID);
            Assert.Equal(2, CoreJobs.Int(row["SelectorType"]));
            Check(skuQueryer.Query());
            Assert.Equal(0, skuQueryer.EntityCount);

            // The delete fails while top has children. Once both children are deleted, top's
            // IsLeaf returns to 1 and the delete succeeds.
            Assert.True(impl.DeleteProductCategory(top.ProductCategoryID).IsUnSuccess());
            Check(impl.DeleteProductCategory(a.ProductCategoryID));
            Check(impl.DeleteProductCategory(b.ProductCategoryID));
            Assert.Equal(1, ReadCategory(top.ProductCategoryID).IsLeaf);
            Check(impl.DeleteProductCategory(top.ProductCategoryID));
        }

        [Fact]
        public void CategoryBrandsUnitsAndUnitGroupsSaveQueryDelete()
        {
            BSC_ProductCategory first = NewCategory(0), second = NewCategory(0);
            BSC_ProductBrand brand = NewBrand();
            BSC_ProductCategoryBrand link = new BSC_ProductCategoryBrand { ProductCategoryID = first.ProductCategoryID, ProductBrandID = brand.ProductBrandID };
            Check(impl.SaveProductCategoryBrand(link));
            // Saving the same link a second time succeeds and still leaves one row for first.
            Check(impl.SaveProductCategoryBrand(link));
            Assert.Equal(1, Check(impl.QueryProductCategoryBrandList(first.ProductCategoryID, 0)).ReturnTable.Rows.Count);
            // Saving the brand's category list as [second] replaces the brand's links. The single
            // remaining link points to second, and the link to first is gone.
            Check(impl.SaveProductCategoryBrands(brand.ProductBrandID, new ArrayList { second.ProductCategoryID }));
            DataTable links = Check(impl.QueryProductCategoryBrandList(0, brand.ProductBrandID)).ReturnTable;
            Assert.Equal(second.ProductCategoryID, CoreJobs.Int(links.Rows.Cast<DataRow>().Single()["ProductCategoryID"]));

            string groupName = NewCode("组");
            // Each string in the list becomes one BSC_ProductUnitGroupItem row of the new group,
            // so two items are expected.
            Check(impl.SaveProductUnitGroup(new BSC_ProductUnitGroup { ProductUnitGroupName = groupName }, new ArrayList { "箱", "盒" }));
            EntityQueryer groups = new EntityQueryer("BSC_ProductUnitGroup");
            groups.AddFilter("ProductUnitGroupName", groupName);
            Check(groups.Query());
            int groupID = ((BSC_ProductUnitGroup)groups.GetEntity(0)).ProductUnitGroupID;
            EntityQueryer items = new EntityQueryer("BSC_ProductUnitGroupItem");
            items.AddFilter("ProductUnitGroupID", groupID);
            Check(items.Query());
            Assert.Equal(2, items.EntityCount);

            // Lists a category's unit names sorted, so the comparison does not depend on query
            // order.
            Func<int, string> units = id => string.Join(",", Check(impl.QueryProductCategoryUnits(id)).ReturnTable.Rows.Cast<DataRow>().Select(r => r["ProductUnit"]).OrderBy(u => u));
            // This overload sets the category's ProductUnitGroupID and stores its own unit list,
            // here "件".
            Check(impl.SaveProductCategoryUnit(first.ProductCategoryID, groupID, new ArrayList { "件" }));
            Assert.Equal(groupID, ReadCategory(first.ProductCategoryID).ProductUnitGroupID);
            Assert.Equal("件", units(first.ProductCategoryID));
            Check(impl.SaveProductCategoryUnits(second.ProductCategoryID, new ArrayList { "只", "双" }));
            BSC_ProductCategoryUnit unit = new BSC_ProductCategoryUnit { ProductCategoryID = second.ProductCategoryID, ProductUnit = "打" };
            Check(impl.SaveProductCategoryUnit(unit));
            // Saving the same single unit twice adds no duplicate. second ends with "只", "双" and
            // "打".
            Check(impl.SaveProductCategoryUnit(unit));
            Assert.Equal(string.Join(",", new[] { "双", "只", "打" }.OrderBy(u => u)), units(second.ProductCategoryID));

            // 商品类型用到的单位分组不能删除
            Assert.True(impl.DeleteProductUnitGroup(groupID).IsUnSuccess());
            Check(impl.SaveProductCategoryUnit(first.ProductCategoryID, 0, new ArrayList()));
            Check(impl.DeleteProductUnitGroup(groupID));
            // Deleting the group also removes its items. Both queries return zero entities.
            Check(groups.Query());
            Check(items.Query());
            Assert.Equal(new[] { 0, 0 }, new[] { groups.EntityCount, items.EntityCount });
        }

        [Fact]
        public void ProductCategoryInUseCannotBeDeleted()
        {
            BSC_ProductCategory linked = NewCategory(0), used = NewCategory(0);
            // One category is linked to a brand and the other is used by a product. Each link
            // blocks its own delete.
            Check(impl.SaveProductCategoryBrand(new BSC_ProductCategoryBrand { ProductCategoryID = linked.ProductCategoryID, ProductBrandID = NewBrand().ProductBrandID }));
            NewProduct(new BSC_Product { ProductCategoryID = used.ProductCategoryID });

            Assert.Contains("不能删除", impl.DeleteProductCategory(linked.ProductCategoryID).ReturnMessage);
            Assert.Contains("不能删除", impl.DeleteProductCategory(used.ProductCategoryID).ReturnMessage);
            // The refused delete leaves the category readable by ID.
            Assert.Equal(used.ProductCategoryID, ReadCategory(used.ProductCategoryID).ProductCategoryID);
        }

        [Fact]
        public void ProductCategoryUnitAndBrandCachesLoadWhatWasSaved()
        {
            string unitA = NewCode("单位"), unitB = NewCode("单位");
            LeopardImpl leopard = LeopardFactory.GetLeopardImpl();
            // The unit caches below return LPD_DictItem entries for the units, looked up in
            // dictionary "EProductUnit". The dictionary is created if missing, the two units are
            // added, and the dict cache is reloaded before the unit caches load.
            if (!new LPD_Dict { DictCode = "EProductUnit" }.Exist())
                Check(leopard.SaveDict((int)EEditMode.Add, new LPD_Dict { DictCode = "EProductUnit", DictName = "商品单位" }));
            foreach (string unit in new[] { unitA, unitB })
                Check(leopard.SaveDictItem((int)EEditMode.Add, new LPD_DictItem { DictCode = "EProductUnit", DictItemKey = unit, DictItemValue = unit }));
            Check(LeopardFactory.GetDictCache().LoadCache());

            string groupName = NewCode("组");
            Check(impl.SaveProductUnitGroup(new BSC_ProductUnitGroup { ProductUnitGroupName = groupName }, new ArrayList { unitA }));
            EntityQueryer groups = new EntityQueryer("BSC_ProductUnitGroup");
            groups.AddFilter("ProductUnitGroupName", groupName);
            Check(groups.Query());
            int groupID = ((BSC_ProductUnitGroup)groups.GetEntity(0)).ProductUnitGroupID;
            BSC_ProductCategory top = NewCategory(0), child = NewCategory(top.ProductCategoryID);
            // top takes the group, and with it unitA, with no units of its own. child gets unitB
            // directly and is linked to a brand.
            Check(impl.SaveProductCategoryUnit(top.ProductCategoryID, groupID, new ArrayList()));
            Check(impl.SaveProductCategoryUnits(child.ProductCategoryID, new ArrayList { unitB }));
            BSC_ProductBrand brand = NewBrand();
            Check(impl.SaveProductCategoryBrand(new BSC_ProductCategoryBrand { ProductCategoryID = child.ProductCategoryID, ProductBrandID = brand.ProductBrandID }));

            ProductUnitCache unitCache = SolroTiaFactory.GetProductUnitCache();
            Check(unitCache.LoadCache());
            // The group's units come back as dictionary items, with unitA as the first entry.
            Assert.Equal(unitA, ((LPD_DictItem)unitCache.GetProductUnitGroupEx(groupID).ProductUnits[0]).DictItemValue);
            ProductBrandCache brandCache = SolroTiaFactory.GetProductBrandCache();
            Check(brandCache.LoadCache());
            Assert.Equal(brand.ProductBrandName, brandCache.GetProductBrandExt(brand.ProductBrandID).ProductBrand.ProductBrandName);

            ProductCategoryCache cache = SolroTiaFactory.GetProductCategoryCache();
            Check(cache.LoadCache());
            // Brand associations are filled by a separate call after LoadCache.
            // AssoProductBrandList below depends on that order.
            Check(cache.LoadAssoProductBrand());
            Assert.Equal(child.ProductCategoryName, cache.GetProductCategoryName(child.ProductCategoryID));
            Assert.Contains(cache.GetProductCategoryEx(top.ProductCategoryID).Children.Cast<BSC_ProductCategoryEx>(), e => e.ProductCategory.ProductCategoryID == child.ProductCategoryID);
            Assert.True(cache.IsProductCategoryLeaf(child.ProductCategoryID));
            // child returns only its own unitB. top's units come from its group, so they return
            // unitA.
            Assert.Equal(unitB, ((LPD_DictItem)cache.GetProductCategoryUnits(child.ProductCategoryID).Cast<object>().Single()).DictItemKey);
            Assert.Equal(unitA, ((LPD_DictItem)cache.GetProductCategoryUnits(top.ProductCategoryID).Cast<object>().Single()).DictItemKey);
            Assert.Equal(brand.ProductBrandID, cache.GetProductCategoryEx(child.ProductCategoryID).AssoProductBrandList.Cast<BSC_ProductBrandExt>().Single().ProductBrand.ProductBrandID);
            Assert.Equal(" and p.ProductCategoryID = " + child.ProductCategoryID, cache.GetFilterSql(child.ProductCategoryID, "p"));
            string path = "#" + top.ProductCategoryID;
            // top's path is "#" plus its ID. For an ID of 12 the path "#12" has length 3, so the
            // filter compares the first 4 characters with "#12#", matching top and everything
            // under it.
            Assert.Equal(string.Format(" and (p.FullPath='{1}' or substr(p.FullPath,1,{0})='{1}#')", path.Length + 1, path), cache.GetFilterSql(top.ProductCategoryID, "p"));
        }
    }
}
