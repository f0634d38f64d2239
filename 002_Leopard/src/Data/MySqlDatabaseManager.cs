/*
 * Adds a MySQL or MariaDB backend to DatabaseManager. It builds the connection string, supplies
 * MySqlClientFactory to the shared query methods and hands out MySqlTransactionWork for
 * transactions. Before any command runs, it rewrites the SQL so the reserved column name is
 * quoted.
 */
using System.Data.Common;
using System.Text.RegularExpressions;
using MySql.Data.MySqlClient;

namespace Leopard.Data
{
    /// <summary>
    /// MySql(MariaDB)数据库管理器
    /// </summary>
    public class MySqlDatabaseManager : DatabaseManager
    {
        public MySqlDatabaseManager(string dbms)
            : base(dbms)
        {
        }

        /// <summary>
        /// 设置连接信息，服务器名称可以写成 主机:端口
        /// </summary>
        public bool SetConnectionInfo(string ServerName, string DatabaseName, string UserName, string Password)
        {
            string port = "3306";
            int idx = ServerName.IndexOf(':');
            // A missing colon, or one at position 0, keeps port 3306; for example, db1:3307 gives
            // server db1 and port 3307.
            if (idx > 0)
            {
                port = ServerName.Substring(idx + 1);
                ServerName = ServerName.Substring(0, idx);
            }
            m_ConnectionString = string.Format("server={0:S};port={1:S};database={2:S};user id={3:S};password={4:S};charset=utf8mb4;SslMode=None;Convert Zero Datetime=true;",
                ServerName, port, DatabaseName, UserName, Password);
            return true;
        }

        public override TransactionWork GetTransactionWork()
        {
            return new MySqlTransactionWork(this);
        }

        protected override DbProviderFactory ProviderFactory
        {
            get { return MySqlClientFactory.Instance; }
        }

        /// <summary>
        /// 用作字段名的 MariaDB 保留字(LPD_Sequence.MaxValue)，不含参数名(@MaxValue)和已加反引号的
        /// </summary>
        private static readonly Regex m_ReservedFieldNames = new Regex(@"(?<![@.`])\bMaxValue\b(?!`)");

        /// <summary>
        /// 保留字字段名加反引号
        /// </summary>
        protected override string PrepareSql(string sql)
        {
            // For example, select MaxValue from LPD_Sequence where MaxValue<@MaxValue becomes
            // select `MaxValue` from LPD_Sequence where `MaxValue`<@MaxValue. The lookarounds skip
            // parameters, names already in backticks and names after a dot.
            return m_ReservedFieldNames.Replace(sql, "`$0`");
        }
    }
}
