using System;
using System.Collections;
using System.Data;
using System.Data.OleDb;
using Leopard.Util;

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

        /// <summary>
        /// 生成带参数的命令
        /// </summary>
        private OleDbCommand CreateCommand(OleDbConnection conn, string sql, Hashtable Parameters)
        {
            OleDbCommand cmd = new OleDbCommand(sql, conn);
            if (Parameters != null)
            {
                foreach (string key in Parameters.Keys)
                {
                    if (Parameters[key] == null) continue;
                    cmd.Parameters.Add(new OleDbParameter("@" + key, Parameters[key]));
                }
            }
            return cmd;
        }

        public override LeopardReturn ExecuteNonQuery(string sql, Hashtable Parameters)
        {
            LeopardReturn ret = new LeopardReturn();
            OleDbConnection conn = new OleDbConnection(m_ConnectionString);
            try
            {
                conn.Open();
                ret.RowCount = CreateCommand(conn, sql, Parameters).ExecuteNonQuery();
                ret.SetSuccess();
            }
            catch (Exception e)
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

        public override LeopardReturn ExecuteScalar(string sql, Hashtable Parameters)
        {
            LeopardReturn ret = new LeopardReturn();
            OleDbConnection conn = new OleDbConnection(m_ConnectionString);
            try
            {
                conn.Open();
                ret.ReturnValue = CreateCommand(conn, sql, Parameters).ExecuteScalar();
                ret.SetSuccess();
            }
            catch (Exception e)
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

        public override LeopardReturn GetDataTable(string sql, Hashtable Parameters, int startindex, int maxcount, out DataTable dt)
        {
            LeopardReturn ret = new LeopardReturn();
            OleDbConnection conn = new OleDbConnection(m_ConnectionString);
            OleDbDataAdapter adapter = new OleDbDataAdapter(CreateCommand(conn, sql, Parameters));
            dt = null;
            try
            {
                conn.Open();
                DataSet ds = new DataSet();
                if (startindex == 0 && maxcount == 0)
                    adapter.Fill(ds, "mytable");
                else
                    adapter.Fill(ds, startindex, maxcount, "mytable");
                dt = ds.Tables["mytable"];
                ret.SetSuccess();
            }
            catch (Exception e)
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
    }
}
