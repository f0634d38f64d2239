/*
 * Drives the update window end to end against a throwaway MySQL database, and separately checks
 * the SQL files UpdateHelper writes. The constructor recreates the database and points the global
 * LeopardConfigs at it before building the window. Dispose puts the saved settings back,
 * re-registers the database manager and drops the database, so each test starts from an empty
 * schema. Run fills in the package path, clicks start and pumps window messages until the log
 * shows the expected text. A TextChanged handler keeps every log state, because the window clears
 * the log between steps. Sql uses its own direct connection for setup and checks.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Leopard.Cache;
using Leopard.Data;
using Leopard.Update;
using MySql.Data.MySqlClient;
using Xunit;

namespace SolroTia.Tests
{
    /// <summary>
    /// 更新程序：在更新窗口中用示例更新包（Data/UpdateSample）更新自己的库 solrotia_update，
    /// 缺失或损坏的更新包，UpdateHelper 的SQL生成
    /// </summary>
    public class UpdateTests : IDisposable
    {
        const string Db = "solrotia_update";
        static readonly string Package = Path.Combine(TestDatabase.RepoRoot, "tests/SolroTia.Tests/Data/UpdateSample/UpdateSample.rar");
        /// <summary>
        /// The connection string names no database, so every statement sent through Sql must
        /// qualify its tables with Db.
        /// </summary>
        static readonly string Server = "Server=" + TestDatabase.Host + ";Port=" + TestDatabase.Port + ";Uid=" + TestDatabase.User
            + ";Pwd=" + TestDatabase.Password + ";CharSet=utf8mb4;SslMode=None;";

        /// <summary>
        /// These two fields are set when the object is created, before the constructor body changes
        /// LeopardConfigs, so they hold the settings Dispose restores.
        /// </summary>
        readonly EDBMS m_Dbms = LeopardConfigs.DBMS;
        readonly string[] m_MySql = { LeopardConfigs.MySqlServerName, LeopardConfigs.MySqlDatabaseName, LeopardConfigs.MySqlUserName, LeopardConfigs.MySqlPassword };
        readonly Main m_Window;
        readonly RichTextBox m_Log;
        /// <summary>日志框先后显示过的内容（每一步开始时窗口会清空日志）</summary>
        readonly List<string> m_Logs = new List<string>();

        public UpdateTests()
        {
            // Drops and recreates the database so that tables left by an earlier run cannot
            // satisfy the assertions.
            Sql("DROP DATABASE IF EXISTS " + Db + "; CREATE DATABASE " + Db + " DEFAULT CHARACTER SET utf8mb4;");
            LeopardConfigs.DBMS = EDBMS.MySql;
            LeopardConfigs.MySqlServerName = TestDatabase.Host + ":" + TestDatabase.Port;
            LeopardConfigs.MySqlDatabaseName = Db;
            LeopardConfigs.MySqlUserName = TestDatabase.User;
            LeopardConfigs.MySqlPassword = TestDatabase.Password;
            // The window is built only after the settings point at Db, and the sample test
            // confirms that the update lands in Db.
            m_Window = new Main();
            m_Window.Show();
            m_Log = Find<RichTextBox>("rtbUpdateLog");
            // Each change appends the whole current text, so m_Logs holds one snapshot per change,
            // including messages the window later clears.
            m_Log.TextChanged += delegate { m_Logs.Add(m_Log.Text); };
        }

        public void Dispose()
        {
            m_Window.Dispose();
            LeopardConfigs.DBMS = m_Dbms;
            LeopardConfigs.MySqlServerName = m_MySql[0];
            LeopardConfigs.MySqlDatabaseName = m_MySql[1];
            LeopardConfigs.MySqlUserName = m_MySql[2];
            LeopardConfigs.MySqlPassword = m_MySql[3];
            // Runs after the original settings are back in place.
            DatabaseFactory.RegisterDatabaseManager();
            Sql("DROP DATABASE IF EXISTS " + Db + ";");
        }

        [Fact]
        public void SamplePackageRunsEachStepAgainstMariaDB()
        {
            Run(Package, "更新完毕！");

            // The snapshots are joined with "|" so a single Contains can find a step's message
            // even after the log was cleared; each expected string pairs a step's file line with
            // its success line, separated by "\n".
            string logs = string.Join("|", m_Logs);
            Assert.Contains("解压更新包成功！", logs);
            Assert.Contains("执行SQL文件[UPD_Sample.sql]\n更新表结构成功！", logs);
            Assert.Contains("执行SQL文件[UPD_Sample.sql]\n更新表数据成功！", logs);
            Assert.Contains("UpdateSample.txt\n更新程序成功！", logs);
            // Comparing the whole text shows the window cleared the log before writing the final
            // message.
            Assert.Equal("更新完毕！", m_Log.Text);
            Assert.Equal("更新示例", Sql("SELECT SampleName FROM " + Db + ".UPD_Sample WHERE SampleID=1"));
            string copied = Path.Combine(LeopardConfigs.ApplicationFolder, "UpdateSample.txt");
            Assert.Equal("Leopard.Update 示例程序文件", File.ReadAllText(copied).Trim());
            // The copied program file is deleted so later runs start without it.
            File.Delete(copied);
        }

        [Fact]
        public void MissingOrBrokenPackageIsReportedInTheLog()
        {
            // A path that does not exist must end in the same unpack failure message as a damaged
            // archive.
            Run(Path.Combine(Path.GetTempPath(), "no-such-update.rar"), "解包失败");

            string broken = Path.Combine(Path.GetTempPath(), "broken-update.rar");
            // A short fixed byte sequence gives a file that exists but cannot be unpacked.
            File.WriteAllBytes(broken, new byte[] { 0x52, 0x61, 0x72, 0x21, 0x1a, 0x07, 0x00, 0x01 });
            // Cleared so the DoesNotContain check below sees only the broken-package run.
            m_Logs.Clear();
            Run(broken, "解包失败");
            File.Delete(broken);
            Assert.DoesNotContain("更新表结构成功！", string.Join("|", m_Logs));
            // A failed update must leave the window open.
            Assert.False(m_Window.IsDisposed);
        }

        [Fact]
        public void HelperGeneratesCreateTableAndInsertSqlsFromFiles()
        {
            // The doubled quote is SQL escaping, so the stored name is O'Brien; the generated
            // insert must double it again.
            Sql("CREATE TABLE " + Db + ".UPD_Sample (SampleID INT NOT NULL PRIMARY KEY, SampleName VARCHAR(50) NOT NULL DEFAULT '');"
                + "INSERT INTO " + Db + ".UPD_Sample VALUES (1, '更新示例'), (2, 'O''Brien');");
            string dir = Path.Combine(Path.GetTempPath(), "solrotia-update-helper");
            Directory.CreateDirectory(dir);
            string tables = Path.Combine(dir, "tables.txt"), selects = Path.Combine(dir, "selects.txt");
            string createSql = Path.Combine(dir, "create.sql"), insertSql = Path.Combine(dir, "insert.sql");
            File.WriteAllText(tables, "UPD_Sample\n");
            // Each line of the selects file is a table name, a comma, then the query whose rows
            // become inserts.
            File.WriteAllText(selects, "UPD_Sample,SELECT SampleID,SampleName FROM UPD_Sample ORDER BY SampleID\n");
            // File.Delete does nothing when the file is missing, so this only clears output from
            // an earlier run.
            File.Delete(createSql);
            File.Delete(insertSql);
            UpdateHelper helper = new UpdateHelper();

            Assert.True(helper.GenerateCreateTableSqls(tables, createSql).IsSuccess());
            string[] create = File.ReadAllLines(createSql);
            Assert.StartsWith("CREATE TABLE `UPD_Sample`", create[0]);
            Assert.Equal("GO", create[create.Length - 1]);

            Assert.True(helper.GenerateInsertSqls(selects, insertSql).IsSuccess());
            Assert.Equal(new[] {
                "insert into UPD_Sample (SampleID,SampleName) values (1,'更新示例')",
                "insert into UPD_Sample (SampleID,SampleName) values (2,'O''Brien')" }, File.ReadAllLines(insertSql));
            // Running again with a query that returns only row 2 shows the output file is
            // replaced, not appended to.
            File.WriteAllText(selects, "UPD_Sample,SELECT SampleID,SampleName FROM UPD_Sample WHERE SampleID=2\n");
            Assert.True(helper.GenerateInsertSqls(selects, insertSql).IsSuccess());
            Assert.Equal(new[] { "insert into UPD_Sample (SampleID,SampleName) values (2,'O''Brien')" }, File.ReadAllLines(insertSql));

            // A tables file that does not exist makes the generator return code "0001" instead of
            // throwing.
            Assert.Equal("0001", helper.GenerateCreateTableSqls(Path.Combine(dir, "none.txt"), createSql).ReturnCode);
            Directory.Delete(dir, true);
        }

        /// <summary>选定更新包，点“开始更新”，处理窗口消息直到日志出现 expected</summary>
        void Run(string package, string expected)
        {
            Find<TextBox>("tbxUpdateFilePath").Text = package;
            Find<Button>("btnStartUpdate").PerformClick();
            // The update runs through window messages on this thread, so the loop calls DoEvents
            // every 20 ms until the text appears or 60 seconds pass; the Assert then fails with
            // the last log text.
            DateTime end = DateTime.Now.AddSeconds(60);
            while (!m_Log.Text.Contains(expected) && DateTime.Now < end)
            {
                Application.DoEvents();
                Thread.Sleep(20);
            }
            Assert.Contains(expected, m_Log.Text);
        }

        T Find<T>(string name) where T : Control
        {
            // Searches child controls recursively; an unknown name makes the [0] index throw.
            return (T)m_Window.Controls.Find(name, true)[0];
        }

        static string Sql(string sql)
        {
            using (MySqlConnection conn = new MySqlConnection(Server))
            {
                conn.Open();
                // Returns the first column of the first row as a string; statements that return no
                // rows give null, which Convert.ToString turns into an empty string.
                return Convert.ToString(new MySqlCommand(sql, conn).ExecuteScalar());
            }
        }
    }
}
