/*
 * Provides generic ADO.NET data access shared by the concrete managers. A subclass supplies a
 * DbProviderFactory and fills m_ConnectionString, and each Execute, GetReader and GetDataTable
 * method builds a fresh connection and parameterized command from them. Each call opens its own
 * connection and closes it before returning, except GetReader, whose reader closes the connection
 * when the caller closes the reader. Database errors come back as an error LeopardReturn with the
 * SQL logged. The GetDataTable overloads with an out table do the work; the rest wrap them.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.Common;
using Leopard.Util;

namespace Leopard.Data
{
    /// <summary>
    /// 数据库管理器基类
    /// </summary>
    public class DatabaseManager
    {
        /// <summary>
        /// 数据库类型
        /// </summary>
        protected string m_DBMS;
        /// <summary>
        /// 连接字符串
        /// </summary>
        protected string m_ConnectionString;

        /// <summary>
        /// 数据库类型(EDBMS的名称)
        /// </summary>
        public string DBMS
        {
            get { return m_DBMS; }
        }
        /// <summary>
        /// 连接字符串
        /// </summary>
        public string ConnectionString
        {
            get { return m_ConnectionString; }
        }

        /// <summary>
        /// 构造方法
        /// </summary>
        public DatabaseManager(string dbms)
        {
            m_DBMS = dbms;
        }

        /// <summary>
        /// 数据提供者工厂，通用的访问方法由它生成连接、命令和适配器
        /// </summary>
        protected virtual DbProviderFactory ProviderFactory
        {
            // This is null in the base class, and CreateConnection and GetDataTable dereference
            // it, so every subclass that uses the shared methods must override it.
            get { return null; }
        }
        /// <summary>
        /// 执行前调整SQL语句(数据库的特别写法)
        /// </summary>
        protected virtual string PrepareSql(string sql)
        {
            // The default returns the SQL unchanged; MySqlDatabaseManager overrides it to quote a
            // reserved field name.
            return sql;
        }
        /// <summary>
        /// 生成连接
        /// </summary>
        protected DbConnection CreateConnection()
        {
            DbConnection conn = ProviderFactory.CreateConnection();
            // The string is whatever the subclass's SetConnectionInfo stored, or null if that was
            // never called.
            conn.ConnectionString = m_ConnectionString;
            return conn;
        }
        /// <summary>
        /// 生成带参数的命令，参数名为 @键
        /// </summary>
        protected DbCommand CreateCommand(DbConnection conn, string sql, Hashtable Parameters)
        {
            DbCommand cmd = conn.CreateCommand();
            // PrepareSql runs on every command built here, so a dialect rewrite applies to all the
            // shared methods.
            cmd.CommandText = PrepareSql(sql);
            cmd.CommandType = CommandType.Text;
            if (Parameters != null)
            {
                foreach (string key in Parameters.Keys)
                {
                    DbParameter parameter = cmd.CreateParameter();
                    // Each key becomes an @-prefixed name, so key Code must appear as @Code in the
                    // SQL.
                    parameter.ParameterName = "@" + key;
                    // A null value is sent as DBNull.Value so the parameter is still supplied and
                    // reads as SQL NULL.
                    parameter.Value = Parameters[key] ?? DBNull.Value;
                    cmd.Parameters.Add(parameter);
                }
            }
            return cmd;
        }

        public virtual LeopardReturn ConnectTest()
        {
            LeopardReturn ret = new LeopardReturn();
            DbConnection conn = CreateConnection();
            try
            {
                conn.Open();
                return ret.ReturnSuccess();
            }
            catch (Exception e)
            {
                // Unlike the execute methods, any exception type becomes an error result here,
                // carrying only its message.
                return ret.ReturnError(e.Message);
            }
            finally
            {
                // Close runs even when Open failed; closing an unopened connection does nothing.
                conn.Close();
            }
        }
        public virtual TransactionWork GetTransactionWork()
        {
            // The base manager returns no transaction; only a subclass that overrides this, such
            // as the MySQL manager, provides one.
            return null;
        }
        public virtual LeopardReturn ExecuteNonQuery(string sql)
        {
            return ExecuteNonQuery(sql, null);
        }
        public virtual LeopardReturn ExecuteNonQuery(string sql, Hashtable Parameters)
        {
            LeopardReturn ret = new LeopardReturn();
            DbConnection conn = CreateConnection();
            try
            {
                conn.Open();
                // RowCount holds the affected-row count that the provider reports.
                ret.RowCount = CreateCommand(conn, sql, Parameters).ExecuteNonQuery();
                ret.SetSuccess();
            }
            catch (DbException e)
            {
                // Only DbException is converted into an error result, after logging the failing
                // SQL; other exceptions propagate to the caller.
                LeopardLog.Error(sql);
                ret.SetError(e.Message);
            }
            finally
            {
                conn.Close();
            }
            return ret;
        }
        public virtual LeopardReturn GetReader(string sql, out DbDataReader dr)
        {
            return GetReader(sql, null, out dr);
        }
        public virtual LeopardReturn GetReader(string sql, Hashtable Parameters, out DbDataReader dr)
        {
            LeopardReturn ret = new LeopardReturn();
            DbConnection conn = CreateConnection();
            // dr stays null unless the call succeeds, so callers must check the result before
            // reading.
            dr = null;
            try
            {
                conn.Open();
                //关闭阅读器时关闭连接
                dr = CreateCommand(conn, sql, Parameters).ExecuteReader(CommandBehavior.CloseConnection);
                ret.SetSuccess();
            }
            catch (DbException e)
            {
                LeopardLog.Error(sql);
                ret.SetError(e.Message);
                // On failure no reader owns the connection, so it is closed here; on success it
                // stays open until the caller closes the reader.
                conn.Close();
            }
            return ret;
        }
        public virtual LeopardReturn ExecuteScalar(string sql)
        {
            return ExecuteScalar(sql, null);
        }
        public virtual LeopardReturn ExecuteScalar(string sql, Hashtable Parameters)
        {
            LeopardReturn ret = new LeopardReturn();
            DbConnection conn = CreateConnection();
            try
            {
                conn.Open();
                // ReturnValue is the first column of the first row, or null when the query returns
                // no rows.
                ret.ReturnValue = CreateCommand(conn, sql, Parameters).ExecuteScalar();
                ret.SetSuccess();
            }
            catch (DbException e)
            {
                LeopardLog.Error(sql);
                ret.SetError(e.Message);
            }
            finally
            {
                conn.Close();
            }
            return ret;
        }
        public virtual LeopardReturn ExecuteMultiScalar(string sql)
        {
            return ExecuteMultiScalar(sql, null);
        }
        /// <summary>
        /// 执行SQL,以第一行的每个字段名为键、字段值为值放于LeopardReturn中
        /// </summary>
        public virtual LeopardReturn ExecuteMultiScalar(string sql, Hashtable Parameters)
        {
            DataTable dt;
            // Fetches all rows unpaged through GetDataTable, then keeps only the first row's
            // columns.
            LeopardReturn ret = GetDataTable(sql, Parameters, 0, 0, out dt);
            if (ret.IsUnSuccess()) return ret;
            // Zero rows and several rows are both rejected: ReturnCode is set to 0001 and no
            // values are stored, so callers must check ReturnCode as well as success.
            if (dt.Rows.Count != 1)
            {
                //数据行数不满足返回代码
                ret.ReturnCode = "0001";
                return ret;
            }
            foreach (DataColumn dc in dt.Columns)
            {
                // Each column name becomes a key; for example, select count(*) Cnt, max(ID) MaxID
                // stores keys Cnt and MaxID.
                ret.SetValue(dc.ColumnName, dt.Rows[0][dc]);
            }
            return ret;
        }
        public virtual LeopardReturn GetDataTable(string sql, out DataTable dt)
        {
            return GetDataTable(sql, null, 0, 0, out dt);
        }
        public virtual LeopardReturn GetDataTable(string sql, Hashtable Parameters, out DataTable dt)
        {
            return GetDataTable(sql, Parameters, 0, 0, out dt);
        }
        public virtual LeopardReturn GetDataTable(string sql, int startindex, int maxcount, out DataTable dt)
        {
            return GetDataTable(sql, null, startindex, maxcount, out dt);
        }
        public virtual LeopardReturn GetDataTable(string sql, Hashtable Parameters, int startindex, int maxcount, out DataTable dt)
        {
            LeopardReturn ret = new LeopardReturn();
            DbConnection conn = CreateConnection();
            DbDataAdapter adapter = ProviderFactory.CreateDataAdapter();
            adapter.SelectCommand = CreateCommand(conn, sql, Parameters);
            dt = null;
            try
            {
                conn.Open();
                DataSet ds = new DataSet();
                // Both zero means no paging. Otherwise Fill skips startindex rows and keeps at
                // most maxcount, so (20, 10) returns rows 21 to 30 and (5, 0) returns every row
                // after the fifth.
                if (startindex == 0 && maxcount == 0)
                    adapter.Fill(ds, "mytable");
                else
                    adapter.Fill(ds, startindex, maxcount, "mytable");
                // The mytable name only serves to fetch the table back from the DataSet; dt stays
                // null on failure.
                dt = ds.Tables["mytable"];
                ret.SetSuccess();
            }
            catch (DbException e)
            {
                LeopardLog.Error(sql);
                ret.SetError(e.Message);
            }
            finally
            {
                conn.Close();
            }
            return ret;
        }
        public virtual LeopardReturn ImportTableData(string TableName, string XmlFilePath, bool HasIdentityKey)
        {
            // The base manager always reports this operation as unsupported; only an override can
            // import data.
            return LeopardReturn.ReturnNewError("不支持该操作");
        }
        /// <summary>
        /// 查询数据表，结果放在ReturnTable中
        /// </summary>
        public LeopardReturn GetDataTable(string sql)
        {
            return GetDataTable(sql, null, 0, 0);
        }
        /// <summary>
        /// 查询数据表，结果放在ReturnTable中
        /// </summary>
        public LeopardReturn GetDataTable(string sql, Hashtable Parameters)
        {
            return GetDataTable(sql, Parameters, 0, 0);
        }
        /// <summary>
        /// 查询数据表，结果放在ReturnTable中
        /// </summary>
        public LeopardReturn GetDataTable(string sql, int StartIndex, int MaxCount)
        {
            return GetDataTable(sql, null, StartIndex, MaxCount);
        }
        /// <summary>
        /// 查询数据表，结果放在ReturnTable中
        /// </summary>
        public LeopardReturn GetDataTable(string sql, Hashtable Parameters, int StartIndex, int MaxCount)
        {
            DataTable dt;
            LeopardReturn ret = GetDataTable(sql, Parameters, StartIndex, MaxCount, out dt);
            // ReturnTable is set only on success, so a failed query leaves it untouched.
            if (ret.IsSuccess())
            {
                ret.ReturnTable = dt;
            }
            return ret;
        }
    }
}
