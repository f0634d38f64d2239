/*
 * Builds database manager objects for SQL Server, MySQL, SQLite or Access and keeps the registered
 * ones in a static hashtable keyed by string. RegisterDatabaseManager reads the configured DBMS,
 * empties the table and stores a manager under "Current", plus one under "Master" for SQL Server.
 * GetCurrent, GetMaster and GetInstance then read from that table. The Create methods configure a
 * manager and store it under a caller-given key, while the Get*Instance methods build and return a
 * new manager without touching the table. Lookups find nothing until registration or a Create call
 * has filled the table.
 */
using System;
using Leopard.Cache;
using Leopard.Util;

namespace Leopard.Data
{
    /// <summary>
    /// 数据库工厂
    /// </summary>
    public class DatabaseFactory
    {
        /// <summary>
        /// 静态字段
        /// </summary>
        static DatabaseFactory()
        {
            //创建实例哈希表
            m_Instances = new System.Collections.Hashtable();
        }
        /// <summary>
        /// 注册数据管理器
        /// </summary>
        /// <returns>结果</returns>
        public static LeopardReturn RegisterDatabaseManager()
        {
            LeopardReturn ResultInfo = new LeopardReturn();
            // The table is emptied first so that entries from an earlier registration do not
            // survive a switch of DBMS, such as a "Master" entry left behind after moving from SQL
            // Server to MySQL.
            Clear();

            LeopardLog.Info("数据库类型[" + LeopardConfigs.DBMS + "]");
            //加载SQLServer数据库、Master数据库
            if (LeopardConfigs.DBMS == EDBMS.SqlServer)
            {
                CreateSqlServerInstance("Current",
                    LeopardConfigs.SqlServerAuthorizationMode,
                    LeopardConfigs.SqlServerServerName,
                    LeopardConfigs.SqlServerDatabaseName,
                    LeopardConfigs.SqlServerUserName,
                    LeopardConfigs.SqlServerPassword);

                // This uses the same server, mode and credentials as "Current" with only the
                // database name replaced by "master". Only this branch stores the "Master" key, so
                // GetMaster returns null for every other DBMS.
                CreateSqlServerInstance("Master",
                    LeopardConfigs.SqlServerAuthorizationMode,
                    LeopardConfigs.SqlServerServerName,
                    "master",
                    LeopardConfigs.SqlServerUserName,
                    LeopardConfigs.SqlServerPassword);

                LeopardLog.Info(string.Format("加载数据库[{0:S}]成功，登录模式[{1:S}]",
                   LeopardConfigs.SqlServerDatabaseName,
                   LeopardConfigs.SqlServerAuthorizationMode.ToString()));
            }
            else if (LeopardConfigs.DBMS == EDBMS.MySql)
            {
                // The MySQL path registers only "Current", with no "Master" counterpart.
                CreateMySqlInstance("Current",
                    LeopardConfigs.MySqlServerName,
                    LeopardConfigs.MySqlDatabaseName,
                    LeopardConfigs.MySqlUserName,
                    LeopardConfigs.MySqlPassword);
                LeopardLog.Info(string.Format("加载数据库[{0:S}]成功]",
                   LeopardConfigs.MySqlDatabaseName));
            }
            else
            {
                // Any DBMS value other than SqlServer and MySql ends up here. SQLite is tested
                // explicitly, and every remaining value is treated as Access.
                String DatabaseFilePath;
                if (LeopardConfigs.DBMS == EDBMS.SQLite)
                {
                    // The configured data source is passed through GetDatabasePath, and the path
                    // it returns is what the manager and the log message receive.
                    DatabaseFilePath = LeopardConfigs.GetDatabasePath(LeopardConfigs.SQLiteDataSource);
                    CreateSQLiteInstance("Current", DatabaseFilePath);
                    LeopardLog.Info(string.Format("加载数据库[{0:S}]成功",
                    DatabaseFilePath));
                }
                else
                {
                    DatabaseFilePath = LeopardConfigs.GetDatabasePath(LeopardConfigs.AccessDataSource);
                    CreateAccessInstance("Current", DatabaseFilePath);
                    LeopardLog.Info(string.Format("加载数据库[{0:S}]成功",
                    DatabaseFilePath));
                }
            }

            // The returned result is only ever success. Any exception thrown by the calls above
            // propagates to the caller instead of being reported here.
            return (ResultInfo.ReturnSuccess());
        }

        /// <summary>
        /// 实例哈希表
        /// </summary>
        private static System.Collections.Hashtable m_Instances;
        /// <summary>
        /// 获取当前正在使用的数据库管理器
        /// </summary>
        /// <returns>数据库管理器</returns>
        public static DatabaseManager GetCurrent()
        {
            string InstanceKey = "Current";
            // A missing key gives null rather than an exception, for example before
            // RegisterDatabaseManager has run or after Clear.
            if (!(m_Instances.Contains(InstanceKey)))
            {
                return (null);
            }
            return ((DatabaseManager)m_Instances[InstanceKey]);
        }
        /// <summary>
        /// 获取主数据库管理器
        /// </summary>
        /// <returns>数据库管理器</returns>
        public static DatabaseManager GetMaster()
        {
            string InstanceKey = "Master";
            // This is null whenever the registered DBMS is not SQL Server, so callers must check
            // before use.
            if (!(m_Instances.Contains(InstanceKey)))
            {
                return (null);
            }
            return ((DatabaseManager)m_Instances[InstanceKey]);
        }

        /// <summary>
        /// 获取数据库管理器
        /// </summary>
        /// <param name="key">关键字</param>
        /// <returns>数据库管理器</returns>
        public static DatabaseManager GetInstance(string key)
        {
            //不存在该键
            if (!(m_Instances.Contains(key)))
            {
                // Unlike GetCurrent and GetMaster, an unknown key throws. A null key makes
                // Hashtable.Contains throw ArgumentNullException before this line is reached.
                throw new Exception("数据库管理器不存在");
            }
            //返回所需的数据库管理器
            return ((DatabaseManager)m_Instances[key]);
        }

        /// <summary>
        /// 清空实例哈希表
        /// </summary>
        public static void Clear()
        {
            // Afterwards GetCurrent and GetMaster return null, and GetInstance throws, until the
            // table is filled again.
            m_Instances.Clear();
        }
        /// <summary>
        /// 生成SQLServer实例
        /// </summary>
        /// <param name="key">实例关键字</param>
        /// <param name="AuthorizationMode">授权模式</param>
        /// <param name="ServerName">服务器名称</param>
        /// <param name="DatabaseName">数据库名称</param>
        /// <param name="UserName">用户名</param>
        /// <param name="Password">口令</param>
        public static void CreateSqlServerInstance(string key,
            ESqlServerAuthorizationMode AuthorizationMode,
            string ServerName,
            string DatabaseName,
            string UserName,
            string Password)
        {
            SqlServerDatabaseManager MSSQLManager = new SqlServerDatabaseManager("SqlServer");
            // The manager is configured before it is stored, so anything read back from the table
            // already carries its connection settings.
            MSSQLManager.SetConnectionInfo(AuthorizationMode,
                ServerName,
                DatabaseName,
                UserName,
                Password);
            // The indexer assignment adds a new key or overwrites an existing one, so a duplicate
            // key silently replaces the earlier manager instead of failing.
            m_Instances[key] = MSSQLManager;
        }
        /// <summary>
        /// 获取SQLServer实例
        /// </summary>
        /// <param name="AuthorizationMode">授权模式</param>
        /// <param name="ServerName">服务器名称</param>
        /// <param name="DatabaseName">数据库名称</param>
        /// <param name="UserName">用户名</param>
        /// <param name="Password">口令</param>
        /// <returns>结果</returns>
        public static DatabaseManager GetSqlServerInstance(ESqlServerAuthorizationMode AuthorizationMode,
            string ServerName,
            string DatabaseName,
            string UserName,
            string Password)
        {
            // Unlike CreateSqlServerInstance, the manager is not stored in the table. Each call
            // yields a separate object owned by the caller, and GetInstance cannot find it.
            SqlServerDatabaseManager MSSQLManager = new SqlServerDatabaseManager("SqlServer");
            MSSQLManager.SetConnectionInfo(AuthorizationMode,
                ServerName,
                DatabaseName,
                UserName,
                Password);
            return (MSSQLManager);
        }
        /// <summary>
        /// 获取SQLServer实例
        /// </summary>
        /// <returns>结果</returns>
        public static DatabaseManager GetSqlServerInstance()
        {
            // Every setting comes from LeopardConfigs, so the result matches the "Current" entry
            // for SQL Server but is a distinct, unregistered object.
            return (GetSqlServerInstance(LeopardConfigs.SqlServerAuthorizationMode,
                LeopardConfigs.SqlServerServerName,
                LeopardConfigs.SqlServerDatabaseName,
                LeopardConfigs.SqlServerUserName,
                LeopardConfigs.SqlServerPassword));
        }
        /// <summary>
        /// 获取SQLServer实例
        /// </summary>
        /// <returns>结果</returns>
        public static DatabaseManager GetSqlServerInstance(string DatabaseName)
        {
            // Only the database is swapped while the configured server, mode and credentials are
            // kept. For example, GetSqlServerInstance("master") configures the same connection as
            // the "Master" entry without registering it.
            return (GetSqlServerInstance(LeopardConfigs.SqlServerAuthorizationMode,
                LeopardConfigs.SqlServerServerName,
                DatabaseName,
                LeopardConfigs.SqlServerUserName,
                LeopardConfigs.SqlServerPassword));
        }
        /// <summary>
        /// 生成MySql实例
        /// </summary>
        /// <param name="key">实例关键字</param>
        /// <param name="ServerName">服务器名称</param>
        /// <param name="DatabaseName">数据库名称</param>
        /// <param name="UserName">用户名</param>
        /// <param name="Password">口令</param>
        public static void CreateMySqlInstance(string key,
            string ServerName,
            string DatabaseName,
            string UserName,
            string Password)
        {
            MySqlDatabaseManager MySqlManager = new MySqlDatabaseManager("MySql");
            MySqlManager.SetConnectionInfo(ServerName,
                DatabaseName,
                UserName,
                Password);
            // As with SQL Server, a key that is already present is overwritten.
            m_Instances[key] = MySqlManager;
        }
        /// <summary>
        /// 获取MySql实例
        /// </summary>
        /// <param name="ServerName">服务器名称</param>
        /// <param name="DatabaseName">数据库名称</param>
        /// <param name="UserName">用户名</param>
        /// <param name="Password">口令</param>
        /// <returns>结果</returns>
        public static DatabaseManager GetMySqlInstance(string ServerName,
            string DatabaseName,
            string UserName,
            string Password)
        {
            // A new unregistered MySQL manager is built on each call, and repeated calls never
            // share state through the table.
            MySqlDatabaseManager MySqlManager = new MySqlDatabaseManager("MySql");
            MySqlManager.SetConnectionInfo(ServerName,
                DatabaseName,
                UserName,
                Password);
            return (MySqlManager);
        }
        /// <summary>
        /// 获取MySql实例
        /// </summary>
        /// <returns>结果</returns>
        public static DatabaseManager GetMySqlInstance()
        {
            // This takes all four settings from LeopardConfigs, matching what
            // RegisterDatabaseManager stores under "Current" for MySQL.
            return (GetMySqlInstance(LeopardConfigs.MySqlServerName,
                LeopardConfigs.MySqlDatabaseName,
                LeopardConfigs.MySqlUserName,
                LeopardConfigs.MySqlPassword));
        }
        /// <summary>
        /// 获取MySql实例
        /// </summary>
        /// <returns>结果</returns>
        public static DatabaseManager GetMySqlInstance(string DatabaseName)
        {
            // Only the database name is replaced, while the configured server and credentials are
            // kept.
            return (GetMySqlInstance(LeopardConfigs.MySqlServerName,
                DatabaseName,
                LeopardConfigs.MySqlUserName,
                LeopardConfigs.MySqlPassword));
        }
        /// <summary>
        /// 生成SQLite实例
        /// </summary>
        /// <param name="key">实例关键字</param>
        /// <param name="DatabaseFilePath">数据库文件路径</param>
        public static void CreateSQLiteInstance(string key, string DatabaseFilePath)
        {
            SQLiteDatabaseManager SQLiteManager = new SQLiteDatabaseManager("SQLite");
            // The file path is used as given, and this method does no path resolution of its own.
            // RegisterDatabaseManager resolves the path first through GetDatabasePath.
            SQLiteManager.SetConnectionInfo(DatabaseFilePath);
            // This stores the manager under the key, replacing any manager of any type already
            // held there.
            m_Instances[key] = SQLiteManager;
        }
        /// <summary>
        /// 获取SQLite实例
        /// </summary>
        public static DatabaseManager GetSQLiteInstance(string DatabaseFilePath)
        {
            // This returns a new SQLite manager for the given file without adding it to the table.
            SQLiteDatabaseManager SQLiteManager = new SQLiteDatabaseManager("SQLite");
            SQLiteManager.SetConnectionInfo(DatabaseFilePath);
            return (SQLiteManager);
        }
        /// <summary>
        /// 生成Access实例
        /// </summary>
        /// <param name="key">实例关键字</param>
        /// <param name="DatabaseFilePath">数据库文件路径</param>
        public static void CreateAccessInstance(string key, string DatabaseFilePath)
        {
            AccessDatabaseManager AccessManager = new AccessDatabaseManager("Access");
            // As with SQLite, the path is used as given, and RegisterDatabaseManager resolves it
            // beforehand.
            AccessManager.SetConnectionInfo(DatabaseFilePath);
            // This adds or overwrites the entry for the key.
            m_Instances[key] = AccessManager;
        }
        /// <summary>
        /// 获取Access实例
        /// </summary>
        public static DatabaseManager GetAccessInstance(string DatabaseFilePath)
        {
            AccessDatabaseManager AccessManager = new AccessDatabaseManager("Access");
            // This manager is also returned unregistered, so GetCurrent and GetInstance will not
            // see it.
            AccessManager.SetConnectionInfo(DatabaseFilePath);
            return (AccessManager);
        }
    }
}
