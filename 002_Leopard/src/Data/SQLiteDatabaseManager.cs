/*
 * Runs SQL against a SQLite database file through System.Data.SQLite and wraps each outcome in a
 * LeopardReturn; SQLite errors are returned, not thrown. SetConnectionInfo must come first,
 * because it stores the file path ConnectTest checks and builds m_ConnectionString. Each call
 * outside a transaction opens its own connection and closes it before returning. The exception is
 * GetReader, whose reader takes over the connection and closes it when the caller closes the
 * reader. Every query method except the parameterised GetReader rewrites lowercase isnull to
 * SQLite's ifnull. The GetDataTable overloads funnel into one paged implementation, and
 * GetTransactionWork returns a SQLiteTransactionWork bound to this manager.
 */
using System;
using System.Data;
using System.Data.SQLite;
using System.Data.Common;
using System.Collections;
using Leopard.Util;
using Newtonsoft.Json.Linq;
using System.IO;

namespace Leopard.Data
{
    /// <summary>
    /// SQLite数据库管理器
    /// </summary>
    public class SQLiteDatabaseManager : DatabaseManager
    {
        /// <summary>
        /// 连接测试，本地类接口
        /// </summary>
        /// <param name="DatabaseFilePath"></param>
        /// <returns></returns>
        public static LeopardReturn ConnectTest(string DatabaseFilePath)
        {
            LeopardReturn lr = new LeopardReturn();
            // The file check comes first because opening a SQLite connection to a missing path
            // creates a new empty database, which would let the test pass against the wrong file.
            if (!File.Exists(DatabaseFilePath))
            {
                return lr.ReturnError("数据库文件不存在");
            }
            // Builds the same Data Source form as SetConnectionInfo, so a pass here predicts that
            // the manager's connections to this path will open.
            string ConnectionString = string.Format("Data Source={0:S};", DatabaseFilePath);
            SQLiteConnection conn = new SQLiteConnection(ConnectionString);

            // Any exception from Open, not only SQLiteException, becomes an error result carrying
            // its message, and the connection is closed either way.
            try
            {
                conn.Open();
                return lr.ReturnSuccess();
            }
            catch (Exception ex)
            {
                return lr.ReturnError(ex.Message);
            }
            finally
            {
                conn.Close();
            }
        }

        /// <summary>
        /// 数据库文件路径
        /// </summary>
        string m_DatabaseFilePath;          //数据库文件路径

        /// <summary>
        /// The dbms name goes to DatabaseManager unchanged; no connection information exists until
        /// SetConnectionInfo is called.
        /// </summary>
        public SQLiteDatabaseManager(string dbms) :
            base(dbms)
        {
        }

        /// <summary>
        /// 设置连接信息
        /// </summary>
        /// <param name="DatabaseFilePath"></param>
        /// <returns></returns>
        public bool SetConnectionInfo(string DatabaseFilePath)
        {
            // Keeps the raw path for ConnectTest and builds m_ConnectionString from it. The method
            // always returns true; whether the file exists is checked only by ConnectTest.
            m_DatabaseFilePath = DatabaseFilePath;
            m_ConnectionString = string.Format("Data Source={0:S};", DatabaseFilePath);

            return true;
        }

        /// <summary>
        /// 连接测试
        /// </summary>
        /// <returns></returns>
        public override LeopardReturn ConnectTest()
        {
            LeopardReturn lr = new LeopardReturn();
            // If SetConnectionInfo was never called the path is null, and File.Exists returns
            // false, so this reports the missing-file error instead of throwing.
            if (!File.Exists(m_DatabaseFilePath))
            {
                return lr.ReturnError("数据库文件不存在");
            }
            SQLiteConnection conn = null;

            // conn is created inside try, which is why the finally checks it for null before
            // closing.
            try
            {
                conn = new SQLiteConnection(m_ConnectionString);
                conn.Open();
                return lr.ReturnSuccess();
            }
            catch (Exception ex)
            {
                return lr.ReturnError(ex.Message);
            }
            finally
            {
                if (conn != null)
                {
                    conn.Close();
                }
            }
        }

        /// <summary>
        /// 获取事务处理工作者
        /// </summary>
        /// <returns></returns>
        public override TransactionWork GetTransactionWork()
        {
            // Each call returns a new worker that shares this manager. Each worker opens its own
            // connection from this manager's ConnectionString, so separate workers do not share a
            // transaction.
            return new SQLiteTransactionWork(this);
        }

        #region 不带事务的访问数据库操作

        /// <summary>
        /// 获取阅读器
        /// </summary>
        /// <param name="sql"></param>
        /// <param name="dr">阅读器输出</param>
        /// <returns>Leopard标准结果集合</returns>
        public override LeopardReturn GetReader(string sql, out DbDataReader dr)
        {
            LeopardReturn ret = new LeopardReturn();

            System.Data.SQLite.SQLiteConnection conn = new SQLiteConnection();
            System.Data.SQLite.SQLiteCommand cmd = new SQLiteCommand();

            //输出为空
            dr = null;

            try
            {
                conn.ConnectionString = ConnectionString;
                cmd.Connection = conn;
                // The rewrite is an ordinal, case-sensitive replace over the whole text. For
                // example, "isnull(a, 0)" becomes "ifnull(a, 0)", while "ISNULL" is left as it is.
                cmd.CommandText = sql.Replace("isnull", "ifnull");    //SQLite不支持isnull
                cmd.CommandType = CommandType.Text;
                conn.Open();

                // CommandBehavior.CloseConnection hands the open connection to the reader, which
                // closes it when the caller closes dr; that is why the finally disposes only the
                // command. The caller owns dr and must close it. After a SQLiteException, dr stays
                // null.
                dr = cmd.ExecuteReader(CommandBehavior.CloseConnection);     //返回查询结果集

                ret.SetSuccess();
            }
            catch (System.Data.SQLite.SQLiteException se)
            {
                LeopardLog.Error(sql);
                ret.SetError(se.Message);
            }
            finally
            {
                cmd.Dispose();
            }
            return ret;
        }

        /// <summary>
        /// 获取阅读器
        /// </summary>
        /// <param name="sql"></param>
        /// <param name="Parameters"></param>
        /// <param name="dr"></param>
        /// <returns></returns>
        public override LeopardReturn GetReader(string sql, Hashtable Parameters, out DbDataReader dr)
        {
            LeopardReturn ret = new LeopardReturn();

            System.Data.SQLite.SQLiteConnection conn = new SQLiteConnection(ConnectionString);
            System.Data.SQLite.SQLiteCommand cmd = new SQLiteCommand();

            //输出为空
            dr = null;

            try
            {
                conn.ConnectionString = ConnectionString;
                cmd.Connection = conn;
                // This overload sends sql exactly as given, without the isnull rewrite the other
                // methods apply.
                cmd.CommandText = sql;                                              //直接使用，不做转换
                cmd.CommandType = CommandType.Text;
                // Parameters must not be null, since the loop reads its Keys directly and the
                // resulting exception is not a SQLiteException. Each key becomes the parameter
                // name; for example, key "@id" with value 7 binds @id to 7.
                foreach (string key in Parameters.Keys)
                {
                    cmd.Parameters.Add(new SQLiteParameter(key, Parameters[key]));      //产生实际的参数和用实际的赋于
                }
                conn.Open();

                // As in the plain overload, closing the returned reader is what closes this
                // connection.
                dr = cmd.ExecuteReader(CommandBehavior.CloseConnection);     //返回查询结果集

                ret.SetSuccess();
            }
            catch (System.Data.SQLite.SQLiteException se)
            {
                LeopardLog.Error(sql);
                ret.SetError(se.Message);
            }
            finally
            {
                cmd.Parameters.Clear();
                cmd.Dispose();
            }
            return ret;
        }

        /// <summary>
        /// 执行SQL命令无返回
        /// </summary>
        /// <param name="sql"></param>
        /// <returns></returns>
        public override LeopardReturn ExecuteNonQuery(string sql)
        {
            LeopardReturn ret = new LeopardReturn();

            SQLiteConnection conn = new SQLiteConnection();
            SQLiteCommand cmd = new SQLiteCommand();

            try
            {
                conn.ConnectionString = ConnectionString;
                cmd.Connection = conn;
                cmd.CommandText = sql.Replace("isnull", "ifnull");    //SQLite不支持isnull
                cmd.CommandType = CommandType.Text;
                conn.Open();
                // RowCount receives the number of rows the statement changed.
                ret.RowCount = cmd.ExecuteNonQuery();

                ret.SetSuccess();
            }
            catch (System.Data.SQLite.SQLiteException se)
            {
                LeopardLog.Error(sql);
                ret.SetError(se.Message);
            }
            finally
            {
                // Closing and disposing here, in every outcome, means no connection outlives the
                // call.
                cmd.Dispose();
                conn.Close();
                conn.Dispose();
            }
            return ret;
        }

        /// <summary>
        /// 执行SQL命令无返回，按参数散列表进行执行
        /// </summary>
        /// <param name="sql"></param>
        /// <param name="Parameters"></param>
        /// <returns></returns>
        public override LeopardReturn ExecuteNonQuery(string sql, Hashtable Parameters)
        {
            LeopardReturn ret = new LeopardReturn();

            System.Data.SQLite.SQLiteConnection conn = new SQLiteConnection();
            System.Data.SQLite.SQLiteCommand cmd = new SQLiteCommand();

            try
            {
                conn.ConnectionString = ConnectionString;
                cmd.Connection = conn;
                cmd.CommandText = sql.Replace("isnull", "ifnull");    //SQLite不支持isnull
                cmd.CommandType = CommandType.Text;
                // A null Parameters fails before the connection is opened, with an exception the
                // SQLiteException handler does not catch.
                foreach (string key in Parameters.Keys)
                {
                    cmd.Parameters.Add(new SQLiteParameter(key, Parameters[key]));      //产生实际的参数和用实际的赋于
                }
                conn.Open();
                // The row count is taken after the parameters are bound, so the values in
                // Parameters decide which rows are affected.
                ret.RowCount = cmd.ExecuteNonQuery();

                ret.SetSuccess();
            }
            catch (System.Data.SQLite.SQLiteException se)
            {
                LeopardLog.Error(sql);
                ret.SetError(se.Message);
            }
            finally
            {
                cmd.Parameters.Clear();         //每次调用时，需要根据参数重新创建，所以需要将参数清空，避免参数存在的错误
                cmd.Dispose();
                conn.Close();
                conn.Dispose();
            }
            return ret;
        }

        /// <summary>
        /// 执行SQL,从返回的数据表的第一行第一个字段获取数据
        /// </summary>
        /// <param name="sql"></param>
        /// <returns></returns>
        public override LeopardReturn ExecuteScalar(string sql)
        {
            LeopardReturn ret = new LeopardReturn();

            SQLiteConnection conn = new SQLiteConnection();
            SQLiteCommand cmd = new SQLiteCommand();

            try
            {
                conn.ConnectionString = ConnectionString;
                cmd.Connection = conn;
                cmd.CommandText = sql.Replace("isnull", "ifnull");    //SQLite不支持isnull
                cmd.CommandType = CommandType.Text;
                conn.Open();
                // ReturnValue is the first column of the first row. ADO.NET gives null when the
                // query returns no rows and DBNull.Value when that cell is NULL, so callers must
                // tell the two apart.
                ret.ReturnValue = cmd.ExecuteScalar();

                ret.SetSuccess();
            }
            catch (System.Data.SQLite.SQLiteException se)
            {
                LeopardLog.Error(sql);
                ret.SetError(se.Message);
            }
            finally
            {
                cmd.Dispose();
                conn.Close();
                conn.Dispose();
            }
            return ret;
        }

        /// <summary>
        /// 执行SQL,从返回的数据表的第一行每个字段获得数据，以键为字段名，字段值为数据放于LeopardResult中
        /// </summary>
        /// <param name="sql"></param>
        /// <returns></returns>
        public override LeopardReturn ExecuteMultiScalar(string sql)
        {
            LeopardReturn ret = new LeopardReturn();

            System.Data.SQLite.SQLiteConnection conn = new SQLiteConnection(ConnectionString);
            // A data adapter is used, so the whole result is read into a DataSet before the row
            // count is checked.
            System.Data.SQLite.SQLiteDataAdapter adap = new SQLiteDataAdapter(sql.Replace("isnull", "ifnull"), conn);
            try
            {
                // Opening before Fill keeps the connection open for the adapter; the finally
                // closes it.
                conn.Open();
                DataSet ds = new DataSet();
                adap.Fill(ds, "mytable");            //执行查询并填充入数据集中
                DataTable dt = ds.Tables["mytable"];

                //如果是多行则报错；如果没有记录则返回空，如果是1条则清空Result，读入数据
                if (dt.Rows.Count != 1)
                {
                    // Zero rows and several rows both set ReturnCode "0001" and skip SetSuccess,
                    // so no values are stored. A query matching 3 rows gets the same code as one
                    // matching none.
                    ret.ReturnCode = "0001";    //数据行数不满足返回代码，0：表示唯一行数据，1：没有数据，2：多行数据
                }
                else
                {
                    //取出表的所有字段，并按字段读出值，放入Result中
                    foreach (DataColumn col in dt.Columns)
                    {
                        // Each column name becomes a key. For example, SELECT name, age gives keys
                        // "name" and "age" holding that row's values, and a NULL cell is stored as
                        // DBNull.Value.
                        ret.SetValue(col.ColumnName, dt.Rows[0][col]);
                    }
                    ret.SetSuccess();
                }
            }
            catch (System.Data.SQLite.SQLiteException se)
            {
                LeopardLog.Error(sql);
                ret.SetError(se.Message);
            }
            finally
            {
                conn.Close();
                conn.Dispose();
            }
            return ret;
        }

        /// <summary>
        /// 执行SQL命令，带参数
        /// </summary>
        /// <param name="sql"></param>
        /// <returns></returns>
        public override LeopardReturn ExecuteScalar(string sql, Hashtable Parameters)
        {
            LeopardReturn ret = new LeopardReturn();

            System.Data.SQLite.SQLiteConnection conn = new SQLiteConnection();
            System.Data.SQLite.SQLiteCommand cmd = new SQLiteCommand();

            try
            {
                conn.ConnectionString = ConnectionString;
                cmd.Connection = conn;
                cmd.CommandText = sql.Replace("isnull", "ifnull");    //SQLite不支持isnull
                cmd.CommandType = CommandType.Text;
                // Parameters must be non-null, as in the parameterised ExecuteNonQuery.
                foreach (string key in Parameters.Keys)
                {
                    cmd.Parameters.Add(new SQLiteParameter(key, Parameters[key]));      //产生实际的参数和用实际的赋于
                }
                conn.Open();
                // ReturnValue is null for an empty result and DBNull.Value for a NULL first cell.
                ret.ReturnValue = cmd.ExecuteScalar();

                ret.SetSuccess();
            }
            catch (System.Data.SQLite.SQLiteException se)
            {
                LeopardLog.Error(sql);
                ret.SetError(se.Message);
            }
            finally
            {
                cmd.Parameters.Clear();         //每次调用时，需要根据参数重新创建，所以需要将参数清空，避免参数存在的错误
                cmd.Dispose();
                conn.Close();
                conn.Dispose();
            }
            return ret;
        }

        /// <summary>
        /// 获取数据表
        /// </summary>
        /// <param name="sql"></param>
        /// <param name="dt"></param>
        /// <returns></returns>
        public override LeopardReturn GetDataTable(string sql, out DataTable dt)
        {
            // Passes null parameters down the chain. The five-argument overload accepts null and
            // treats it as no parameters.
            return GetDataTable(sql, null, out dt);
        }

        /// <summary>
        /// 根据带参数的SQL获取数据集
        /// </summary>
        /// <param name="sql"></param>
        /// <param name="Parameters"></param>
        /// <param name="dt"></param>
        /// <returns></returns>
        public override LeopardReturn GetDataTable(string sql, Hashtable Parameters, out DataTable dt)
        {
            // startindex 0 with maxcount 0 selects the unpaged fill at the end of the chain.
            return GetDataTable(sql, Parameters, 0, 0, out dt);
        }

        /// <summary>
        /// 获取数据表
        /// </summary>
        /// <param name="sql"></param>
        /// <param name="startindex"></param>
        /// <param name="maxcount"></param>
        /// <param name="dt"></param>
        /// <returns></returns>
        public override LeopardReturn GetDataTable(string sql, int startindex, int maxcount, out DataTable dt)
        {
            // Paging without parameters; the parameter table passed on is null.
            return GetDataTable(sql, null, startindex, maxcount, out dt);
        }

        /// <summary>
        /// 根据参数生成查询语句
        /// </summary>
        /// <param name="sql">查询SQL</param>
        /// <param name="Parameters">查询参数</param>
        /// <param name="startindex">查询起始行，0为缺省值</param>
        /// <param name="maxcount">查询最大行数，0为缺省值</param>
        /// <param name="dt"></param>
        /// <returns></returns>
        public override LeopardReturn GetDataTable(string sql, Hashtable Parameters, int startindex, int maxcount, out DataTable dt)
        {
            LeopardReturn ret = new LeopardReturn();

            System.Data.SQLite.SQLiteConnection conn = new SQLiteConnection(ConnectionString);
            // The isnull rewrite applies to the adapter's select text, and the parameters below
            // are bound to that SelectCommand.
            System.Data.SQLite.SQLiteDataAdapter adap = new SQLiteDataAdapter(sql.Replace("isnull", "ifnull"), conn);
            dt = null;

            //加入SQL参数
            if ((Parameters != null) && (Parameters.Count > 0))
            {
                // A null or empty Parameters is allowed here, unlike the Hashtable overloads of
                // ExecuteNonQuery and ExecuteScalar.
                foreach (string key in Parameters.Keys)
                {
                    adap.SelectCommand.Parameters.Add(new SQLiteParameter(key, Parameters[key]));
                }
            }
            try
            {
                conn.Open();
                DataSet ds = new DataSet();
                // Paging happens in the adapter, not in SQL: the statement is not limited, and
                // Fill skips startindex rows then keeps at most maxcount. For example, startindex
                // 20 and maxcount 10 yield the 21st to 30th rows. startindex 20 with maxcount 0
                // yields every row from the 21st on, because a zero maximum means no limit.
                if ((startindex == 0) && (maxcount == 0))           //取全部记录
                    adap.Fill(ds, "mytable");            //执行查询并填充入数据集中
                else
                    adap.Fill(ds, startindex, maxcount, "mytable");            //执行查询并填充入数据集中
                // dt is set only after a successful fill; after a SQLiteException it stays null.
                dt = ds.Tables["mytable"];
                ret.SetSuccess();
            }
            catch (System.Data.SQLite.SQLiteException se)
            {
                LeopardLog.Error(sql);
                ret.SetError(se.Message);
            }
            finally
            {
                // The connection was opened explicitly before Fill, so it is closed and disposed
                // here in every outcome.
                conn.Close();
                conn.Dispose();
            }
            return ret;
        }
        #endregion
    }
}
