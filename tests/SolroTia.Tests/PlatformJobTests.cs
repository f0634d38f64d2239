/*
 * Integration tests that drive the platform layer (LeopardImpl and the Leopard caches) against a
 * running server and its MySQL database. Most tests create their own records with codes from
 * TestServer.NewCode, then move them through save, query, cache load and delete, and assert on the
 * counts, tables and values returned. Calls expected to succeed go through Check, which passes the
 * result to TestDatabase.Check; calls expected to fail are tested with IsUnSuccess instead. Tables
 * that have no save method are filled with raw SQL through Sql. A shared SmsGateway fixture makes
 * sure a stub SMS gateway is listening on a fixed port before any test in the class runs, and
 * stops it afterwards only if the fixture started it.
 */
using System;
using System.Collections;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Threading;
using Leopard.Cache;
using Leopard.Data;
using Leopard.Util;
using Xunit;

namespace SolroTia.Tests
{
    /// <summary>
    /// 平台作业(LeopardImpl 与 Leopard 缓存)经服务端运行：操作员、角色权限、字典、树、凭证编号、
    /// 自增序列、操作日志、词库、地区、程序集类、参数、快递费用、图片、授权、短信
    /// </summary>
    public class PlatformJobTests : IClassFixture<PlatformJobTests.SmsGateway>
    {
        /// <summary>
        /// 短信网关替身(stubs/SmsGateway/sms_gateway.py)：端口未监听时启动，测试类结束时停止自己启动的进程
        /// </summary>
        public class SmsGateway : IDisposable
        {
            /// <summary>
            /// Port and Address must name the same port: Port is probed and passed to the stub
            /// script, and Address is stored as GatewayAddress in the SMS test.
            /// </summary>
            public const int Port = 8090;
            public const string Address = "http://127.0.0.1:8090/";
            /// <summary>
            /// Set only when this fixture started the stub itself; it stays null when something was
            /// already listening, so Dispose leaves that process alone.
            /// </summary>
            readonly Process m_Process;

            /// <summary>
            /// xUnit builds one instance for the whole test class through IClassFixture and
            /// disposes it after the last test. If the port already answers, nothing is started;
            /// otherwise python3 runs the script from the repository root with the port as its
            /// argument.
            /// </summary>
            public SmsGateway()
            {
                if (Listening()) return;
                m_Process = Process.Start(new ProcessStartInfo("python3",
                    Path.Combine(TestDatabase.RepoRoot, "stubs/SmsGateway/sms_gateway.py") + " " + Port) { UseShellExecute = false });
                // Polls up to 100 times with 100 ms sleeps, about 10 seconds, and returns either
                // once the port accepts connections or when the attempts run out.
                for (int i = 0; i < 100 && !Listening(); i++) Thread.Sleep(100);
            }

            static bool Listening()
            {
                try
                {
                    using (TcpClient client = new TcpClient()) { client.Connect("127.0.0.1", Port); return true; }
                }
                catch (SocketException)
                {
                    return false;
                }
            }

            public void Dispose()
            {
                // Kills only a process this fixture started, and only while it is still running;
                // HasExited avoids calling Kill on a stub that has already ended.
                if (m_Process != null && !m_Process.HasExited) m_Process.Kill();
            }
        }

        /// <summary>
        /// xUnit creates a new class instance for each test, so each test gets its own LeopardImpl
        /// from the factory and its own date string.
        /// </summary>
        readonly LeopardImpl m_Impl = LeopardFactory.GetLeopardImpl();
        /// <summary>
        /// Today's date in yyyy-MM-dd, passed as both the from and the to date so that log and
        /// message queries match only records written today.
        /// </summary>
        readonly string m_Today = DateTime.Now.ToString("yyyy-MM-dd");

        /// <summary>
        /// Taking the fixture as a parameter is what makes xUnit create it, so the stub gateway is
        /// up before any test body runs. Each test then connects through TestServer.Connect.
        /// </summary>
        public PlatformJobTests(SmsGateway gateway)
        {
            TestServer.Connect();
        }

        /// <summary>
        /// Returns whatever TestDatabase.Check gives back, so a call can be checked and its
        /// ReturnValue, ReturnTable or GetIntValue read in one expression.
        /// </summary>
        static LeopardReturn Check(LeopardReturn ret)
        {
            return TestDatabase.Check(ret);
        }

        /// <summary>
        /// 直接在程序的数据库(LeopardConfigs 的 MySql 设置)上执行 SQL：给程序里没有保存接口的表准备数据
        /// </summary>
        static object Sql(string sql)
        {
            // Each call opens a new manager on the MySql settings from LeopardConfigs, so the SQL
            // runs against the same database the server reads.
            MySqlDatabaseManager db = new MySqlDatabaseManager("MySql");
            db.SetConnectionInfo(LeopardConfigs.MySqlServerName, LeopardConfigs.MySqlDatabaseName, LeopardConfigs.MySqlUserName, LeopardConfigs.MySqlPassword);
            // Every "@D" in the text is replaced with the current domain ID by plain string
            // substitution before execution, so inserted rows land in the domain the server
            // queries; the scalar result is returned through Check.
            return Check(db.ExecuteScalar(sql.Replace("@D", LeopardFactory.GetDomainID().ToString()))).ReturnValue;
        }

        [Fact]
        public void OperatorSaveQueryAndDelete()
        {
            string no = TestServer.NewCode("op");
            LPD_Operator op = new LPD_Operator { OperatorNo = no, OperatorName = "张三" };
            // In every test here, the first argument of a Save method is 1 for a new record and 2
            // for saving an existing one again under the same key. This insert fills OperatorID on
            // the passed object, and the update with 2 then reuses it.
            Check(m_Impl.SaveOperator(1, op));
            Assert.True(op.OperatorID > 0);
            op.OperatorName = "李四";
            Check(m_Impl.SaveOperator(2, op));
            // The name filter "李" matches "李四", so a count of 1 shows the rename reached the
            // database.
            Assert.Equal(1, Check(m_Impl.QueryOperatorCount(no, "李")).GetIntValue());
            Assert.Equal("李四", Check(m_Impl.QueryOperatorList(no, null, 0, 10)).ReturnTable.Rows[0]["OperatorName"]);

            Check(m_Impl.DeleteOperator(op.OperatorID));
            Assert.Equal(0, Check(m_Impl.QueryOperatorCount(no, null)).GetIntValue());
            // Deleting the same ID a second time is expected to fail, which shows the row is
            // really gone rather than merely filtered out of the count.
            Assert.True(m_Impl.DeleteOperator(op.OperatorID).IsUnSuccess());
        }

        [Fact]
        public void LoginChecksPasswordAndPasswordsChangeAndReset()
        {
            string no = TestServer.NewCode("op");
            LPD_Operator op = new LPD_Operator { OperatorNo = no, OperatorName = "王五" };
            Check(m_Impl.SaveOperator(1, op));
            int id;
            // 客户端先 MD5 再登录；新操作员的密码为 123456
            Check(m_Impl.Login(no, MD5Util.MD5Encrypt("123456"), out id));
            Assert.Equal(op.OperatorID, id);
            // A wrong password is expected to return ReturnCode "0001" and to leave the out id at
            // 0.
            LeopardReturn wrong = m_Impl.Login(no, MD5Util.MD5Encrypt("654321"), out id);
            Assert.Equal("0001", wrong.ReturnCode);
            Assert.Equal(0, id);

            // With the right ID but a wrong old password the change must fail. The next call
            // passes ID 0 and identifies the operator by its number instead.
            Assert.True(m_Impl.ChangeOperatorPassword(op.OperatorID, null, "000000", "654321").IsUnSuccess());
            Check(m_Impl.ChangeOperatorPassword(0, no, "123456", "654321"));
            Assert.True(m_Impl.Login(no, MD5Util.MD5Encrypt("123456"), out id).IsUnSuccess());
            Check(m_Impl.Login(no, MD5Util.MD5Encrypt("654321"), out id));

            // Reset puts the password back to 123456, so the default logs in again after the
            // change to 654321.
            Check(m_Impl.ResetOperatorPassword(0, no));
            Check(m_Impl.Login(no, MD5Util.MD5Encrypt("123456"), out id));
        }

        [Fact]
        public void RolesRightsAndRoleRightCache()
        {
            string role = TestServer.NewCode("R"), right1 = role + "_1", right2 = role + "_2";
            // Rights have no save method, so two rights named after the role code are inserted
            // with OrderNo 1 and 2. The like filter and the OrderNo sort below depend on this to
            // pick exactly these two rows, in that order.
            Sql(string.Format("insert into LPD_Right (RightCode,RightName,OrderNo) values ('{0}','销售',1),('{1}','采购',2)", right1, right2));
            Check(m_Impl.SaveRole(1, new LPD_Role { RoleCode = role, RoleName = "店员" + role }));
            Check(m_Impl.SaveRole(2, new LPD_Role { RoleCode = role, RoleName = "店长" + role }));
            Assert.Equal(1, Check(m_Impl.QueryRoleCount("店长" + role)).GetIntValue());
            Assert.Equal(role, Check(m_Impl.QueryRoleList("店长" + role, 0, 10)).ReturnTable.Rows[0]["RoleCode"]);

            Check(m_Impl.UpdateRoleRights(role, new ArrayList { right1 }));
            // QueryRoleRights lists rights with RoleCode filled where the role holds the right and
            // an empty string where it does not. After granting only right1, the sorted rows give
            // {role, ""}.
            DataRow[] rights = Check(m_Impl.QueryRoleRights(role)).ReturnTable.Select("RightCode like '" + role + "%'", "OrderNo");
            Assert.Equal(new object[] { role, "" }, new[] { rights[0]["RoleCode"], rights[1]["RoleCode"] });
            // The cache is loaded for one role code, and CheckRoleRight then answers for that
            // role.
            RoleRightCache cache = LeopardFactory.GetRoleRightCache();
            Check(cache.LoadCache(role));
            Assert.True(cache.CheckRoleRight(right1));
            Assert.False(cache.CheckRoleRight(right2));

            // 有操作员使用的角色、管理员角色不能删除
            LPD_Operator op = new LPD_Operator { OperatorNo = TestServer.NewCode("op"), RoleCode = role };
            Check(m_Impl.SaveOperator(1, op));
            // The role is still assigned to op, so its delete must fail, and the built-in admin
            // role is refused as well. Once the operator is deleted, the same role delete
            // succeeds.
            Assert.True(m_Impl.DeleteRole(role).IsUnSuccess());
            Assert.True(m_Impl.DeleteRole("admin").IsUnSuccess());
            Check(m_Impl.DeleteOperator(op.OperatorID));
            Check(m_Impl.DeleteRole(role));
            Assert.Equal(0, Check(m_Impl.QueryRoleCount("店长" + role)).GetIntValue());
            // Reloading after the delete shows that the cached rights follow the database: right1
            // is no longer granted.
            Check(cache.LoadCache(role));
            Assert.False(cache.CheckRoleRight(right1));
        }

        [Fact]
        public void DictItemsAndDictCache()
        {
            string code = TestServer.NewCode("D");
            Check(m_Impl.SaveDict(1, new LPD_Dict { DictCode = code, DictName = "付款方式", DictType = 3, DataType = 1 }));
            // The save with 2 renames the dictionary. Below, the item save with 2 for key "2"
            // changes its value from 刷卡 to 银行卡, so only two items exist.
            Check(m_Impl.SaveDict(2, new LPD_Dict { DictCode = code, DictName = "结算方式", DictType = 3, DataType = 1 }));
            Check(m_Impl.SaveDictItem(1, new LPD_DictItem { DictCode = code, DictItemKey = "1", DictItemValue = "现金", DictItemOrder = 1 }));
            Check(m_Impl.SaveDictItem(1, new LPD_DictItem { DictCode = code, DictItemKey = "2", DictItemValue = "刷卡", DictItemOrder = 2 }));
            Check(m_Impl.SaveDictItem(2, new LPD_DictItem { DictCode = code, DictItemKey = "2", DictItemValue = "银行卡", DictItemOrder = 2 }));
            Assert.Equal(1, Check(m_Impl.QueryDictCount(3, code, "结算")).GetIntValue());
            Assert.Equal("结算方式", Check(m_Impl.QueryDictList(3, code, null, 0, 10)).ReturnTable.Rows[0]["DictName"]);
            Assert.Equal(2, Check(m_Impl.QueryDictItemCount(code, null, null)).GetIntValue());
            DataTable items = Check(m_Impl.QueryDictItemList(code, null, null, 0, 10)).ReturnTable;
            // Rows[1] is key "2" with order 2. The item list also carries the parent's DictName,
            // which shows the renamed dictionary.
            Assert.Equal("银行卡", items.Rows[1]["DictItemValue"]);
            Assert.Equal("结算方式", items.Rows[1]["DictName"]);

            DictCache cache = LeopardFactory.GetDictCache();
            Check(cache.LoadCache());
            // The cache holds each dictionary with its item list. Items are looked up by an int
            // key (2 for "2"), and GetDictItemKey maps a value back to its key: 现金 gives 1.
            LPD_DictExt ext = cache.GetDictExt(code);
            Assert.Equal(2, ext.DictItemList.Count);
            Assert.Equal("银行卡", cache.GetDictItemValue(code, 2));
            Assert.Equal("银行卡", cache.GetDictItem(code, 2).DictItemValue);
            Assert.Equal(1, cache.GetDictItemKey(code, "现金"));

            Check(m_Impl.DeleteDictItem(code, "1"));
            Assert.Equal(1, Check(m_Impl.QueryDictItemCount(code, null, null)).GetIntValue());
            // Deleting the dictionary also removes its remaining item, so both counts drop to 0.
            Check(m_Impl.DeleteDict(code));
            Assert.Equal(0, Check(m_Impl.QueryDictCount(0, code, null)).GetIntValue());
            Assert.Equal(0, Check(m_Impl.QueryDictItemCount(code, null, null)).GetIntValue());
        }

        [Fact]
        public void LockedDictIsRefused()
        {
            // A dictionary saved with LockFlag 1 is refused outright.
            Assert.True(m_Impl.SaveDict(1, new LPD_Dict { DictCode = TestServer.NewCode("D"), LockFlag = 1 }).IsUnSuccess());

            // 建库脚本锁定的字典(键即代码的枚举值)
            string code = "EProductStatus";
            // Adding an item, deleting an item and deleting the dictionary are each refused, so
            // the count stays at the two seeded items.
            Assert.True(m_Impl.SaveDictItem(1, new LPD_DictItem { DictCode = code, DictItemKey = "2", DictItemValue = "审核" }).IsUnSuccess());
            Assert.True(m_Impl.DeleteDictItem(code, "1").IsUnSuccess());
            Assert.True(m_Impl.DeleteDict(code).IsUnSuccess());
            Assert.Equal(2, Check(m_Impl.QueryDictItemCount(code, null, null)).GetIntValue());
        }

        [Fact]
        public void TreeItemsAndTreeCache()
        {
            string code = TestServer.NewCode("T");
            // Creating a tree also creates its root item. The list query returns both TreeID and
            // RootID, which the item saves below use as the parent.
            Check(m_Impl.SaveTree(1, new LPD_Tree { TreeCode = code, TreeName = "分类" + code, TreeType = 2, DataType = 2 }));
            DataRow tree = Check(m_Impl.QueryTreeList(2, "分类" + code, 0, 10)).ReturnTable.Rows[0];
            int treeID = Convert.ToInt32(tree["TreeID"]), rootID = Convert.ToInt32(tree["RootID"]);
            Assert.Equal(1, Check(m_Impl.QueryTreeCount(2, "分类" + code)).GetIntValue());
            // Renamed by TreeID; later lookups by tree code return the new name.
            Check(m_Impl.SaveTree(2, new LPD_Tree { TreeID = treeID, TreeName = "品类" + code, TreeType = 2, DataType = 2 }));

            // The top item sits under the root at NodeLevel 2, and its children sit at level 3,
            // ordered by TreeItemOrder.
            Check(m_Impl.SaveTreeItem(1, new LPD_TreeItem { TreeID = treeID, TreeItemKey = "01", TreeItemValue = "服装", ParentID = rootID, NodeLevel = 2 }));
            // QueryTreeItemList takes a tree ID, a tree code and a parent ID. Here the new item is
            // the only child of the root.
            int clothesID = Convert.ToInt32(Check(m_Impl.QueryTreeItemList(treeID, null, rootID)).ReturnTable.Rows[0]["TreeItemID"]);
            Check(m_Impl.SaveTreeItem(1, new LPD_TreeItem { TreeID = treeID, TreeItemKey = "0101", TreeItemValue = "男装", ParentID = clothesID, NodeLevel = 3, TreeItemOrder = 1 }));
            Check(m_Impl.SaveTreeItem(1, new LPD_TreeItem { TreeID = treeID, TreeItemKey = "0102", TreeItemValue = "女装", ParentID = clothesID, NodeLevel = 3, TreeItemOrder = 2 }));
            // ID 0 together with the tree code finds the same tree. Rows carry the renamed
            // TreeName and come back in TreeItemOrder, so men come first and women second.
            DataTable children = Check(m_Impl.QueryTreeItemList(0, code, clothesID)).ReturnTable;
            Assert.Equal("品类" + code, children.Rows[0]["TreeName"]);
            int menID = Convert.ToInt32(children.Rows[0]["TreeItemID"]), womenID = Convert.ToInt32(children.Rows[1]["TreeItemID"]);
            LPD_TreeItem women = new LPD_TreeItem();
            women.x.CopyFrom(children.Rows[1]);
            women.TreeItemValue = "女士服装";
            // Saving with 2 updates the existing women node, built from its queried row, with only
            // the value changed.
            Check(m_Impl.SaveTreeItem(2, women));

            TreeCache cache = LeopardFactory.GetTreeCache();
            Check(cache.LoadCache());
            LPD_TreeExt ext = cache.GetTreeExt(code);
            // The cached tree hangs from an item keyed "root", whose first child (服装) holds the
            // two level-3 items; GetTreeItemList by parent key "01" returns the same two.
            Assert.Equal("root", ext.RootTreeItemExt.TreeItem.TreeItemKey);
            Assert.Equal(2, ((TreeItemExt)ext.RootTreeItemExt.TreeItemExts[0]).TreeItemExts.Count);
            Assert.Equal("女士服装", cache.GetTreeItemValue(code, "0102"));
            Assert.Equal(2, cache.GetTreeItemList(code, "01").Count);

            // Deletion runs bottom-up: the two children as a list, then their parent, then the
            // tree. A final query on the tree ID with parent 0 returns no rows.
            Check(m_Impl.RemoveTreeItems(new ArrayList { menID, womenID }));
            Assert.Equal(0, Check(m_Impl.QueryTreeItemList(treeID, null, clothesID)).ReturnTable.Rows.Count);
            Check(m_Impl.DeleteTreeItem(clothesID));
            Check(m_Impl.DeleteTree(treeID));
            Assert.Equal(0, Check(m_Impl.QueryTreeCount(0, "品类" + code)).GetIntValue());
            Assert.Equal(0, Check(m_Impl.QueryTreeItemList(treeID, null, 0)).ReturnTable.Rows.Count);
        }

        [Fact]
        public void VoucherNumberCacheGeneratesIncreasingNumbers()
        {
            string seq = TestServer.NewCode("S"), code = TestServer.NewCode("V");
            // The sequence starts at current value 7 with a maximum of 9999. The number format is
            // FIX text, then DATE in yyyyMMdd, then a SEQUENCE item padded to Length 4.
            Check(m_Impl.SaveSequence(1, new LPD_Sequence { SequenceCode = seq, SequenceName = "销售单号", CurrentValue = 7, StartValue = 1, MaxValue = 9999 }));
            Check(m_Impl.SaveVoucherNumber(1, new LPD_VoucherNumber { VoucherNumberCode = code, VoucherNumberName = "销售单" }));
            Check(m_Impl.SaveVoucherNumber(2, new LPD_VoucherNumber { VoucherNumberCode = code, VoucherNumberName = "销售订单" }));
            Check(m_Impl.SaveVoucherNumberItem(1, new LPD_VoucherNumberItem { VoucherNumberCode = code, VoucherNumberItemCode = "1", VoucherNumberItemType = "FIX", Text = "XS", OrderNo = 1 }));
            Check(m_Impl.SaveVoucherNumberItem(1, new LPD_VoucherNumberItem { VoucherNumberCode = code, VoucherNumberItemCode = "2", VoucherNumberItemType = "DATE", TextFormat = "yyyyMMdd", OrderNo = 2 }));
            Check(m_Impl.SaveVoucherNumberItem(1, new LPD_VoucherNumberItem { VoucherNumberCode = code, VoucherNumberItemCode = "3", VoucherNumberItemType = "SEQUENCE", SequenceCode = seq, Length = 4, OrderNo = 3 }));
            // Saving item "1" again changes its text from XS to SO, so numbers begin with SO; the
            // format still has three items.
            Check(m_Impl.SaveVoucherNumberItem(2, new LPD_VoucherNumberItem { VoucherNumberCode = code, VoucherNumberItemCode = "1", VoucherNumberItemType = "FIX", Text = "SO", OrderNo = 1 }));
            Assert.Equal(1, Check(m_Impl.QueryVoucherNumberCount(code, "订单")).GetIntValue());
            Assert.Equal("销售订单", Check(m_Impl.QueryVoucherNumberList(code, null, 0, 10)).ReturnTable.Rows[0]["VoucherNumberName"]);
            Assert.Equal(3, Check(m_Impl.QueryVoucherNumberItemCount(code, null)).GetIntValue());
            // Rows[2] is the SEQUENCE item, and the list carries that sequence's name.
            Assert.Equal("销售单号", Check(m_Impl.QueryVoucherNumberItemList(code, null, 0, 10)).ReturnTable.Rows[2]["SequenceName"]);
            // 序列取不到值时不生成编号
            string bad = TestServer.NewCode("V");
            Check(m_Impl.SaveVoucherNumber(1, new LPD_VoucherNumber { VoucherNumberCode = bad, VoucherNumberName = "无序列" }));
            // The item points at a fresh code that has no saved sequence, so generating a number
            // from this format must fail.
            Check(m_Impl.SaveVoucherNumberItem(1, new LPD_VoucherNumberItem { VoucherNumberCode = bad, VoucherNumberItemCode = "1", VoucherNumberItemType = "SEQUENCE", SequenceCode = TestServer.NewCode("S"), Length = 4, OrderNo = 1 }));

            VoucherNumberCache cache = LeopardFactory.GetVoucherNumberCache();
            Check(cache.LoadCache());
            Assert.True(cache.GenerateVoucherNumber(bad).IsUnSuccess());
            string prefix = "SO" + DateTime.Now.ToString("yyyyMMdd");
            // Worked: SO, then today's yyyyMMdd, then 7 padded to 0007. The next call gives 0008,
            // and the current number then reads 0009.
            Assert.Equal(prefix + "0007", Check(cache.GenerateVoucherNumber(code)).ReturnValue);
            Assert.Equal(prefix + "0008", Check(cache.GenerateVoucherNumber(code)).ReturnValue);
            Assert.Equal(prefix + "0009", Check(cache.GetCurrentVoucherNumber(code)).ReturnValue);

            // 凭证编号项使用的序列不能删除
            Assert.True(m_Impl.DeleteSequence(seq).IsUnSuccess());
            // Removing item "3" leaves two items. Deleting the format then removes those as well,
            // after which nothing refers to the sequence and its delete succeeds.
            Check(m_Impl.DeleteVoucherNumberItem(code, "3"));
            Assert.Equal(2, Check(m_Impl.QueryVoucherNumberItemCount(code, null)).GetIntValue());
            Check(m_Impl.DeleteVoucherNumber(code));
            Assert.Equal(0, Check(m_Impl.QueryVoucherNumberCount(code, null)).GetIntValue());
            Assert.Equal(0, Check(m_Impl.QueryVoucherNumberItemCount(code, null)).GetIntValue());
            Check(m_Impl.DeleteSequence(seq));
            Assert.Equal(0, Check(m_Impl.QuerySequences(seq, null)).ReturnTable.Rows.Count);
        }

        [Fact]
        public void SequenceGivesNextValueAndIsFixedToTableIdentity()
        {
            string seq = TestServer.NewCode("S");
            Check(m_Impl.SaveSequence(1, new LPD_Sequence { SequenceCode = seq, SequenceName = "序列" + seq, CurrentValue = 1, StartValue = 1, MaxValue = 99999 }));
            // The update sets the current value to 100. After the cache load, PickCurrentValue
            // hands out 100 and then 101, and GetCurrentValue reports 102.
            Check(m_Impl.SaveSequence(2, new LPD_Sequence { SequenceCode = seq, SequenceName = "序列" + seq, CurrentValue = 100, StartValue = 1, MaxValue = 99999 }));
            DataTable table = Check(m_Impl.QuerySequences(null, "序列" + seq)).ReturnTable;
            Assert.Equal(99999, Convert.ToInt32(table.Rows[0]["MaxValue"]));
            Check(LeopardFactory.GetSequenceCache().LoadCache());
            Assert.Equal(100, Check(m_Impl.PickCurrentValue(null, seq)).GetIntValue());
            Assert.Equal(101, Check(m_Impl.PickCurrentValue(null, seq)).GetIntValue());
            Assert.Equal(102, Check(m_Impl.GetCurrentValue(seq)).GetIntValue());

            // 按表的标识字段修复同名序列的当前值：最大标识 + 1
            if (Check(m_Impl.QuerySequences("OperatorID", null)).ReturnTable.Select("SequenceCode='OperatorID'").Length == 0)
                Check(m_Impl.SaveSequence(1, new LPD_Sequence { SequenceCode = "OperatorID", SequenceName = "操作员标识" }));
            // The save makes sure at least one OperatorID exists in this domain before the fix
            // runs.
            Check(m_Impl.SaveOperator(1, new LPD_Operator { OperatorNo = TestServer.NewCode("op") }));
            // Worked: if the domain's largest OperatorID is 57, the sequence's current value
            // becomes 58. The expected maximum is read by raw SQL in the same domain.
            Check(m_Impl.FixTableSequenceCurrentValue(0));
            int maxID = Convert.ToInt32(Sql("select max(OperatorID) from LPD_Operator where DomainID=@D"));
            Assert.Equal(maxID + 1, Check(m_Impl.GetCurrentValue("OperatorID")).GetIntValue());
        }

        [Fact]
        public void OperationLogSaveQueryAndDelete()
        {
            string code = TestServer.NewCode("L");
            LPD_Operator op = new LPD_Operator { OperatorNo = TestServer.NewCode("op"), OperatorName = "赵六" };
            Check(m_Impl.SaveOperator(1, op));
            Check(m_Impl.SaveOperationLog(new LPD_OperationLog { OperatorID = op.OperatorID, OperationCode = code, Remark = "登录" }));
            Check(m_Impl.SaveOperationLog(new LPD_OperationLog { OperatorID = op.OperatorID, OperationCode = code, Remark = "退出" }));
            // Both logs were written today for this operator, so a today-to-today range counts 2,
            // while a range in 2000 counts 0.
            Assert.Equal(2, Check(m_Impl.QueryOperationLogCount(code, op.OperatorID, m_Today, m_Today)).GetIntValue());
            DataTable logs = Check(m_Impl.QueryOperationLogList(code, 0, m_Today, m_Today, 0, 10)).ReturnTable;
            // The list carries the operator's name taken from the operator record.
            Assert.Equal("赵六", logs.Rows[0]["OperatorName"]);
            Assert.Equal(0, Check(m_Impl.QueryOperationLogCount(code, 0, "2000-01-01", "2000-12-31")).GetIntValue());

            // The logs are deleted by operation code; the count afterwards, with 0 and null dates,
            // is 0.
            Check(m_Impl.DeleteOperationLog(code, 0, null, null));
            Assert.Equal(0, Check(m_Impl.QueryOperationLogCount(code, 0, null, null)).GetIntValue());
        }

        [Fact]
        public void WordKeysAndAssemblyClasses()
        {
            // Word keys come from seeded data, so the table must not be empty.
            Assert.True(Check(m_Impl.QueryWordKeyes()).ReturnTable.Rows.Count > 0);
            WordKeyCache cache = LeopardFactory.GetWordKeyCache();
            Check(cache.LoadCache());
            // 词组优先于单字(银行 YH，不是 YX)，词库中没有的字符原样保留
            Assert.Equal("ZGYH", cache.GetWordKeyDigest("中国银行"));
            Assert.Equal("ZS001", cache.GetWordKeyDigest("张三001"));

            string name = TestServer.NewCode("C");
            // Assembly classes have no save method, so a row is inserted by SQL. It must appear
            // exactly once, and LoadConfig must still succeed with it present.
            Sql("insert into LPD_AssemblyClass (AssemblyClassName,NameSpace,DllName) values ('" + name + "','SolroTia.Core','SolroTia.Core.dll')");
            Assert.Single(Check(m_Impl.QueryAssemblyClasses()).ReturnTable.Select("AssemblyClassName='" + name + "'"));
            Check(AssemblyClassConfig.LoadConfig());
        }

        [Fact]
        public void AreasAndExpressFeeFromCityOrProvinceRule()
        {
            // All area codes share one prefix: the province ends in 0000 and the cities end in
            // 0100 and 0200, with each city's ParentCode set to the province.
            string company = TestServer.NewCode("E"), area = TestServer.NewCode("A"), province = area + "0000", city = area + "0100", city2 = area + "0200";
            Sql(string.Format("insert into LPD_AreaInfo (DomainID,AreaCode,AreaName,AreaLevel,ParentCode) values (@D,'{0}','浙江',1,''),(@D,'{1}','杭州',2,'{0}'),(@D,'{2}','宁波',2,'{0}')", province, city, city2));
            // There are two fee rules for the same company: the province rule with BaseFee 10 and
            // the city rule with BaseFee 8. Both cover weights 0 to 10, with a 1 kg base and 2 for
            // each extra 1 kg.
            Sql(string.Format("insert into LPD_ExpressFee (DomainID,ExpressCompanyCode,AreaCodeList,FromWeight,ToWeight,BaseWeight,BaseFee,IncreaseWeight,IncreaseFee) values " +
                "(@D,'{0}','{1}',0,10,1,10,1,2),(@D,'{0}','{2}',0,10,1,8,1,2)", company, province, city));
            // The level-2 areas under the province are the two cities.
            Assert.Equal(2, Check(m_Impl.QueryAreaList(null, province, 2)).ReturnTable.Rows.Count);

            Check(LeopardFactory.GetAreaInfoCache().LoadCache());
            Assert.Equal(province, LeopardFactory.GetAreaInfoCache().GetAreaInfo(city).ParentCode);
            // ExpressCache is built directly rather than taken from the factory, and it is loaded
            // on its own.
            ExpressCache express = new ExpressCache();
            Check(express.LoadCache());
            // 2.5 公斤：基础 1 公斤，超出 1.5 公斤按 2 个续重计
            Assert.Equal(12.0, Check(express.CalculateExpressFee(company, 2.5, city)).ReturnValue);
            // The first city matches its own rule: 8 + 2 × 2 = 12. The second city has no rule of
            // its own, so the province rule applies: 10 + 2 × 2 = 14.
            Assert.Equal(14.0, Check(express.CalculateExpressFee(company, 2.5, city2)).ReturnValue);
            // 20 kg lies outside the 0–10 range of both rules, and the result is expected to be 0
            // rather than a failure. An unknown area code does fail.
            Assert.Equal(0.0, Check(express.CalculateExpressFee(company, 20, city)).ReturnValue);
            Assert.True(express.CalculateExpressFee(company, 1, "nowhere").IsUnSuccess());
        }

        [Fact]
        public void ParameterCacheReadsSeededParameter()
        {
            // 建库脚本的参数：启用商品SKU
            ParameterCache cache = LeopardFactory.GetParameterCache();
            Check(cache.LoadCache());
            // The same seeded value reads as 1, true and 1.0; a parameter name that does not exist
            // gives 0.
            Assert.Equal(1, cache.GetParameterIntValue("Product", "EnableProductSku"));
            Assert.True(cache.GetParameterBooleanValue("Product", "EnableProductSku"));
            Assert.Equal(1.0, cache.GetParameterDoubleValue("Product", "EnableProductSku"));
            Assert.Equal(0, cache.GetParameterIntValue("Product", "Missing"));
        }

        [Fact]
        public void ImageCacheFindsImagesUnderLeopardImages()
        {
            string code = TestServer.NewCode("img");
            // The image is written under the folder for "Test" at 3 by 2 pixels, so its Width
            // identifies it in the cache.
            string folder = LeopardConfigs.GetLeopardImagePath("Test"), file = Path.Combine(folder, code + ".png");
            Directory.CreateDirectory(folder);
            using (Bitmap bitmap = new Bitmap(3, 2)) bitmap.Save(file, System.Drawing.Imaging.ImageFormat.Png);

            ImageCache cache = LeopardFactory.GetImageCache();
            // Load and then KeepImageLoad must both succeed before the lookups. Images are found
            // by file name without extension, and an unknown name gives null.
            Check(cache.Load());
            Check(cache.KeepImageLoad());
            Assert.EndsWith(code + ".png", cache.GetImageFilePath(code));
            Assert.Equal(3, cache.GetImage(code).Width);
            Assert.Null(cache.GetImage("no-such-image"));
            File.Delete(file);
        }

        [Fact]
        public void LicenceIsRefusedWithoutValidKey()
        {
            // The test database holds no licence rows, and saving bogus licence data is refused.
            Assert.Equal(0, Check(m_Impl.QueryLicense()).ReturnTable.Rows.Count);
            Assert.True(m_Impl.SaveLicense(new LPD_License { ClientName = "测试", LicenseData = "bogus" }).IsUnSuccess());

            LeopardLicenseManager manager = LeopardLicenseManager.Current;
            // Without a valid key the manager fails to load, CheckLicense reports 无效序列号, and both
            // the soft and the dog licence paths fail.
            Assert.True(manager.LoadManager().IsUnSuccess());
            Assert.Equal("无效序列号", manager.CheckLicense().ReturnMessage);
            Assert.True(manager.SaveSoftLicense("测试", "bogus").IsUnSuccess());
            Assert.True(manager.CheckDogLicense().IsUnSuccess());
        }

        [Fact]
        public void SmsGatewayAccountsAndMessages()
        {
            string gw = TestServer.NewCode("G"), account = TestServer.NewCode("a");
            LPD_MobileMessageGateway gateway = new LPD_MobileMessageGateway { GatewayCode = gw, GatewayName = "网关", GatewayAddress = SmsGateway.Address, AccountName = account, AccountPassword = "pw1", Status = 1 };
            Check(m_Impl.MobileMessageSaveGateway(gateway));
            // Setting the default and reading it back into an empty object checks that the default
            // lookup fills the object passed in.
            Check(m_Impl.MobileMessageSetDefaultGateway(gw));
            LPD_MobileMessageGateway found = new LPD_MobileMessageGateway();
            Check(m_Impl.MobileMessageQueryDefaultGateway(found));
            Assert.Equal(gw, found.GatewayCode);

            // 首次登录开户(余额 100)；密码错误由网关拒绝
            Assert.Equal(100, Check(m_Impl.MobileMessageLoginAccount(gw, account, "pw1")).GetIntValue("Balance"));
            Assert.Equal("短信网关返回失败", m_Impl.MobileMessageLoginAccount(gw, account, "bad").ReturnMessage);
            Check(m_Impl.MobileMessageChangeAccountPassword(gw, account, "pw1", "pw2"));
            // After the change the old password is refused. The saved gateway is then updated to
            // pw2 and renamed, and the send list below shows the new name.
            Assert.True(m_Impl.MobileMessageQueryAccountBalance(gw, account, "pw1").IsUnSuccess());
            gateway.AccountPassword = "pw2";
            gateway.GatewayName = "测试网关";
            Check(m_Impl.MobileMessageSaveGateway(gateway));

            string no = TestServer.NewCode("M");
            // Two phone numbers with MobileMessageCount 1 take the balance from 100 to 98.
            Check(m_Impl.SendMobileMessage(new LPD_MobileMessageSendRequest { MobileMessageNo = no, GatewayCode = gw, MobilePhoneList = "13800000001,13800000002", MobileMessageContent = "验证码 1234 & 勿泄露", SendTime = DateTime.Now, MobileMessageCount = 1 }));
            Assert.Equal(98, Check(m_Impl.MobileMessageQueryAccountBalance(gw, account, "pw2")).GetIntValue("Balance"));
            // Filtering by the second phone number finds the request; Status 1 and the renamed
            // gateway name are expected.
            DataTable sent = Check(m_Impl.QueryMobileMessageSendRequestList(gw, "13800000002", null, m_Today, m_Today, 0, 10)).ReturnTable;
            Assert.Equal(1, Convert.ToInt32(sent.Rows[0]["Status"]));
            Assert.Equal("测试网关", sent.Rows[0]["GatewayName"]);

            // 网关拒绝(余额不足)传回调用者，请求记为失败，余额不变
            string many = string.Join(",", Enumerable.Repeat("13900000000", 99));
            string failed = TestServer.NewCode("M");
            Assert.True(m_Impl.SendMobileMessage(new LPD_MobileMessageSendRequest { MobileMessageNo = failed, GatewayCode = gw, MobilePhoneList = many, MobileMessageContent = "群发", SendTime = DateTime.Now }).IsUnSuccess());
            // The request is found by its content, 群发. The row carries the gateway's failure
            // message and Status 4.
            DataRow row = Check(m_Impl.QueryMobileMessageSendRequestList(gw, null, "群发", m_Today, m_Today, 0, 10)).ReturnTable.Rows[0];
            Assert.Equal("短信网关返回失败", row["ErrorInfo"]);
            Assert.Equal(4, Convert.ToInt32(row["Status"]));
            Assert.Equal(98, Check(m_Impl.MobileMessageQueryAccountBalance(gw, account, "pw2")).GetIntValue("Balance"));

            // Deleting the default gateway leaves no default, so the default lookup fails.
            Check(m_Impl.MobileMessageDeleteGateway(gw));
            Assert.True(m_Impl.MobileMessageQueryDefaultGateway(new LPD_MobileMessageGateway()).IsUnSuccess());
        }

        [Fact]
        public void MissingSequenceIsAnError()
        {
            // Picking a value from a code with no saved sequence is expected to fail.
            Assert.True(m_Impl.PickCurrentValue(null, TestServer.NewCode("S")).IsUnSuccess());
        }
    }
}
