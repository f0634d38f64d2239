using System;
using System.Collections;
using System.Data;
using System.Data.Common;
using System.Text.RegularExpressions;
using MySql.Data.MySqlClient;
using Leopard.Util;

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
            if (idx > 0)
            {
                port = ServerName.Substring(idx + 1);
                ServerName = ServerName.Substring(0, idx);
            }
            m_ConnectionString = string.Format("server={0:S};port={1:S};database={2:S};user id={3:S};password={4:S};charset=utf8mb4;SslMode=None;Convert Zero Datetime=true;",
                ServerName, port, DatabaseName, UserName, Password);
            return true;
        }

        public override LeopardReturn ConnectTest()
        {
            LeopardReturn ret = new LeopardReturn();
            MySqlConnection conn = new MySqlConnection(m_ConnectionString);
            try
            {
                conn.Open();
                return ret.ReturnSuccess();
            }
            catch (Exception e)
            {
                return ret.ReturnError(e.Message);
            }
            finally
            {
                conn.Close();
            }
        }

        public override TransactionWork GetTransactionWork()
        {
            return new MySqlTransactionWork(this);
        }

        /// <summary>
        /// 用作字段名的 MariaDB 保留字(LPD_Sequence.MaxValue)，不含参数名(@MaxValue)和已加反引号的
        /// </summary>
        private static readonly Regex m_ReservedFieldNames = new Regex(@"(?<![@.`])\bMaxValue\b(?!`)");

        /// <summary>
        /// 生成带参数的命令，保留字字段名加反引号
        /// </summary>
        private MySqlCommand CreateCommand(MySqlConnection conn, string sql, Hashtable Parameters)
        {
            MySqlCommand cmd = new MySqlCommand(m_ReservedFieldNames.Replace(sql, "`$0`"), conn);
            cmd.CommandType = CommandType.Text;
            if (Parameters != null)
            {
                foreach (string key in Parameters.Keys)
                {
                    if (Parameters[key] == null) continue;
                    cmd.Parameters.Add(new MySqlParameter("@" + key, Parameters[key]));
                }
            }
            return cmd;
        }

        public override LeopardReturn ExecuteNonQuery(string sql, Hashtable Parameters)
        {
            LeopardReturn ret = new LeopardReturn();
            MySqlConnection conn = new MySqlConnection(m_ConnectionString);
            try
            {
                conn.Open();
                ret.RowCount = CreateCommand(conn, sql, Parameters).ExecuteNonQuery();
                ret.SetSuccess();
            }
            catch (MySqlException e)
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

        public override LeopardReturn GetReader(string sql, Hashtable Parameters, out DbDataReader dr)
        {
            LeopardReturn ret = new LeopardReturn();
            MySqlConnection conn = new MySqlConnection(m_ConnectionString);
            dr = null;
            try
            {
                conn.Open();
                //关闭阅读器时关闭连接
                dr = CreateCommand(conn, sql, Parameters).ExecuteReader(CommandBehavior.CloseConnection);
                ret.SetSuccess();
            }
            catch (MySqlException e)
            {
                LeopardLog.Error(sql);
                ret.SetError(e.Message);
                conn.Close();
            }
            return ret;
        }

        public override LeopardReturn ExecuteScalar(string sql, Hashtable Parameters)
        {
            LeopardReturn ret = new LeopardReturn();
            MySqlConnection conn = new MySqlConnection(m_ConnectionString);
            try
            {
                conn.Open();
                ret.ReturnValue = CreateCommand(conn, sql, Parameters).ExecuteScalar();
                ret.SetSuccess();
            }
            catch (MySqlException e)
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
            MySqlConnection conn = new MySqlConnection(m_ConnectionString);
            MySqlDataAdapter adapter = new MySqlDataAdapter(CreateCommand(conn, sql, Parameters));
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
            catch (MySqlException e)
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
