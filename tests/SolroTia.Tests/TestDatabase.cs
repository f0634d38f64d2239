/*
 * Gives the tests a throwaway MariaDB/MySQL database and points Leopard's static configuration at
 * it. Connection settings come from environment variables with defaults. Create connects without a
 * database, drops and recreates it, then runs whichever schema scripts exist under the repository
 * root. The repository root is found by walking up from the test binaries to the folder that holds
 * 002_Leopard. Load calls Create, loads Leopard's ini configs, overrides them for a direct
 * single-machine connection, registers the database manager and loads entity configs. Check turns
 * any failed LeopardReturn into an exception.
 */
using System;
using System.IO;
using Leopard.Cache;
using Leopard.Data;
using Leopard.Util;
using MySql.Data.MySqlClient;
using Xunit;

// 所有测试共用一个数据库和 Leopard 的静态配置，不并行运行
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SolroTia.Tests
{
    /// <summary>
    /// 测试数据库：删除并重建 MariaDB 数据库，执行各部分的建表脚本。
    /// 连接参数取环境变量 SOLROTIA_DB_HOST/PORT/NAME/USER/PASSWORD。
    /// </summary>
    public static class TestDatabase
    {
        /// <summary>
        /// These values are read once, when the type is first used, and an empty variable counts as
        /// unset.
        /// </summary>
        public static readonly string Host = Env("SOLROTIA_DB_HOST", "127.0.0.1");
        /// <summary>
        /// A non-numeric SOLROTIA_DB_PORT makes int.Parse throw during type initialization, so
        /// every member of TestDatabase fails.
        /// </summary>
        public static readonly int Port = int.Parse(Env("SOLROTIA_DB_PORT", "3306"));
        public static readonly string Name = Env("SOLROTIA_DB_NAME", "solrotia_test");
        public static readonly string User = Env("SOLROTIA_DB_USER", "solrotia");
        public static readonly string Password = Env("SOLROTIA_DB_PASSWORD", "solrotia");

        /// <summary>建表脚本，按依赖顺序；不存在的跳过</summary>
        public static readonly string[] SchemaScripts =
        {
            "002_Leopard/Schema/Leopard.mysql.sql",
            "001_SolroTiaCore/Schema/SolroTia.mysql.sql",
            "003_SolroTiaPSIFCore/Schema/PSIF.mysql.sql",
        };

        public static string ConnectionString
        {
            // Adds the database name to the server string, giving for example
            // "...;SslMode=None;Database=solrotia_test;".
            get { return ServerConnectionString + "Database=" + Name + ";"; }
        }

        static string ServerConnectionString
        {
            get
            {
                // Leaves out Database so that Create can connect before the test database exists
                // and can drop it.
                return "Server=" + Host + ";Port=" + Port + ";Uid=" + User + ";Pwd=" + Password
                    + ";CharSet=utf8mb4;SslMode=None;";
            }
        }

        /// <summary>仓库根目录（含 002_Leopard 的上级目录）</summary>
        public static string RepoRoot
        {
            get
            {
                DirectoryInfo dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
                // Goes up one parent at a time, from the bin output folder toward the file system
                // root, and stops at the first directory that contains 002_Leopard.
                while (dir != null && !Directory.Exists(Path.Combine(dir.FullName, "002_Leopard")))
                    dir = dir.Parent;
                if (dir == null)
                    throw new DirectoryNotFoundException("002_Leopard not found above " + AppDomain.CurrentDomain.BaseDirectory);
                return dir.FullName;
            }
        }

        /// <summary>删除并重建数据库，执行建表脚本</summary>
        public static void Create()
        {
            using (MySqlConnection conn = new MySqlConnection(ServerConnectionString))
            {
                conn.Open();
                // Dropping and recreating makes every run start from an empty schema, and both
                // statements go in one command.
                new MySqlCommand("DROP DATABASE IF EXISTS `" + Name + "`; CREATE DATABASE `" + Name
                    + "` DEFAULT CHARACTER SET utf8mb4;", conn).ExecuteNonQuery();
                // Switches the open connection so that the scripts' tables are created in the new
                // database.
                conn.ChangeDatabase(Name);
                foreach (string script in SchemaScripts)
                {
                    string path = Path.Combine(RepoRoot, script);
                    if (File.Exists(path))
                        new MySqlScript(conn, File.ReadAllText(path)).Execute();
                }
            }
        }

        /// <summary>
        /// 按程序的方式载入 Leopard 配置(Leopard/Config 下的 ini，客户端直连 MySql)，
        /// 指向重建的测试数据库，注册数据库管理器并载入实体配置
        /// </summary>
        public static void Load(params string[] entityConfigs)
        {
            // xUnit builds a new test class instance per test, so each test that calls Load gets a
            // freshly rebuilt database.
            Create();
            Check(LeopardConfigs.LoadConfigs());
            //直连数据库的单机方式
            LeopardConfigs.ApplicationRole = EApplicationRole.Single;
            LeopardConfigs.MySqlServerName = Host + ":" + Port;
            LeopardConfigs.MySqlDatabaseName = Name;
            LeopardConfigs.MySqlUserName = User;
            LeopardConfigs.MySqlPassword = Password;
            // Registered only after the connection settings above are in place.
            Check(DatabaseFactory.RegisterDatabaseManager());
            Check(LeopardResourceConfigs.LoadEntityConfig("Leopard.Entity"));
            // The caller's entity configs are loaded after Leopard.Entity.
            foreach (string entityConfig in entityConfigs)
                Check(LeopardResourceConfigs.LoadEntityConfig(entityConfig));
        }

        /// <summary>失败时抛出带返回信息的异常</summary>
        public static LeopardReturn Check(LeopardReturn ret)
        {
            // A null return counts as failure; otherwise the message is formatted as "[code]
            // message".
            if (ret == null || ret.IsUnSuccess())
                throw new Exception(ret == null ? "null LeopardReturn" : "[" + ret.ReturnCode + "] " + ret.ReturnMessage);
            return ret;
        }

        static string Env(string name, string defaultValue)
        {
            string value = Environment.GetEnvironmentVariable(name);
            return string.IsNullOrEmpty(value) ? defaultValue : value;
        }
    }
}
