/*
 * Adds an OLE DB backend for Access database files to DatabaseManager. The connection string uses
 * the Jet 4.0 provider with the given file path, and every query runs through the inherited
 * generic methods via OleDbFactory.
 */
using System.Data.Common;
using System.Data.OleDb;

namespace Leopard.Data
{
    /// <summary>
    /// Access数据库管理器(OleDb，仅Windows)
    /// </summary>
    public class AccessDatabaseManager : DatabaseManager
    {
        public AccessDatabaseManager(string dbms)
            : base(dbms)
        {
        }

        /// <summary>
        /// 设置连接信息
        /// </summary>
        public bool SetConnectionInfo(string DatabaseFilePath)
        {
            m_ConnectionString = string.Format("Provider=Microsoft.Jet.OLEDB.4.0;Data Source={0:S};", DatabaseFilePath);
            return true;
        }

        protected override DbProviderFactory ProviderFactory
        {
            get { return OleDbFactory.Instance; }
        }
    }
}
