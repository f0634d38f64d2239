/*
 * Runs a series of SQL statements on one SQLite connection inside a single transaction, for the
 * SQLiteDatabaseManager that created it. The expected order is BeginTransition, which opens the
 * connection lazily and starts the transaction, then any Execute, GetReader or GetDataTable calls,
 * then Commit or Rollback. Commit and Rollback end the transaction and close the connection, and
 * Dispose releases the connection object. The query methods work on m_Connection and m_Transaction
 * but never open or close the connection themselves. SQLite errors are caught, logged with the SQL
 * and returned as an error LeopardReturn, and the SQL text is sent as given.
 */
using System.Data;
using System.Data.SQLite;
using System.Data.Common;
using System.Collections;
using Leopard.Util;

namespace Leopard.Data
{
    /// <summary>
    /// SQLite事务处理工作者
    /// </summary>
    public class SQLiteTransactionWork : TransactionWork
    {
        /// <summary>
        /// Supplies the connection string when Open first builds m_Connection, and is handed back
        /// by GetDatabaseManager.
        /// </summary>
        private SQLiteDatabaseManager m_DatabaseManager;        //数据库管理器
        /// <summary>
        /// Created lazily by Open and reused across Close calls; only Dispose sets it back to null.
        /// </summary>
        private SQLiteConnection m_Connection;                  //SQLite连接
        /// <summary>
        /// Set by BeginTransition. Until then it is null, and Commit and Rollback do nothing.
        /// </summary>
        private SQLiteTransaction m_Transaction;                //SQLite事务

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="DatabaseManager">数据库管理器</param>
        public SQLiteTransactionWork(SQLiteDatabaseManager DatabaseManager)
        {
            // Only the manager is stored; no connection exists until BeginTransition calls Open.
            m_DatabaseManager = DatabaseManager;
        }

        /// <summary>
        /// 从数据库管理器取连接对象
        /// </summary>
        protected override void Open()
        {
            // Reuses a connection kept from an earlier Close and opens it only when it is closed,
            // so calling Open twice neither reopens nor replaces it.
            if (m_Connection == null)
            {
                m_Connection = new SQLiteConnection(m_DatabaseManager.ConnectionString);
            }
            if (m_Connection.State == ConnectionState.Closed)
            {
                m_Connection.Open();
            }
        }

        /// <summary>
        /// 关闭
        /// </summary>
        public override void Close()
        {
            // Closing keeps the connection object, so a later BeginTransition reopens the same
            // object instead of building a new one.
            if (m_Connection != null)
            {
                m_Connection.Close();
            }
        }

        /// <summary>
        /// 释放
        /// </summary>
        public override void Dispose()
        {
            if (m_Connection != null)
            {
                // Nulling the field after Dispose makes the next Open build a new connection from
                // the manager's connection string.
                m_Connection.Dispose();
                m_Connection = null;
            }
        }

        /// <summary>
        /// 获取数据库管理器
        /// </summary>
        /// <returns></returns>
        public override DatabaseManager GetDatabaseManager()
        {
            return m_DatabaseManager;
        }

        /// <summary>
        /// 开始事务
        /// </summary>
        public override void BeginTransition()
        {

            // BeginTransaction needs an open connection. Open provides one whether this is the
            // first transaction or one started after Commit closed the connection.
            this.Open();                    //打开连接
            m_Transaction = m_Connection.BeginTransaction();        //启动数据库引擎事务    
        }

        /// <summary>
        /// 提交
        /// </summary>
        public override void Commit()
        {
            // Without BeginTransition the transaction is null and Commit does nothing. After
            // committing, the connection is closed, so any further statement needs a new
            // BeginTransition first.
            if (m_Transaction != null)
            {
                m_Transaction.Commit();             //提交事务
                this.Close();                       //关闭连接
            }
        }

        /// <summary>
        /// 回滚
        /// </summary>
        public override void Rollback()
        {
            if (m_Transaction != null)
            {
                // Rollback discards every statement run since BeginTransition, then closes the
                // connection the same way Commit does.
                m_Transaction.Rollback();           //事务回滚
                this.Close();
            }
        }

        /// <summary>
        /// 执行SQL命令无返回
        /// </summary>
        /// <param name="sql"></param>
        /// <returns></returns>
        public override LeopardReturn ExecuteNonQuery(string sql)
        {
            LeopardReturn ret = new LeopardReturn();

            try
            {
                // The command runs on the shared, already open connection inside the current
                // transaction. These methods rely on BeginTransition having opened m_Connection.
                SQLiteCommand cmd = new SQLiteCommand(sql, m_Connection);
                cmd.Transaction = m_Transaction;
                // RowCount is the number of rows this statement changed. The change becomes
                // permanent only when Commit runs.
                ret.RowCount = cmd.ExecuteNonQuery();

                ret.SetSuccess();
            }
            catch (System.Data.SQLite.SQLiteException se)
            {
                LeopardLog.Error(sql);
                ret.SetError(se.Message);
            }
            return ret;
        }

        /// <summary>
        /// 执行SQL命令無返回，按参数散列表进行执行
        /// </summary>
        /// <param name="sql"></param>
        /// <param name="Parameters"></param>
        /// <returns></returns>
        public override LeopardReturn ExecuteNonQuery(string sql, Hashtable Parameters)
        {
            LeopardReturn ret = new LeopardReturn();

            SQLiteCommand cmd = new SQLiteCommand();

            try
            {
                cmd.Connection = m_Connection;
                cmd.CommandText = sql;
                cmd.CommandType = CommandType.Text;
                cmd.Transaction = m_Transaction;
                // Parameters must be non-null. A null table fails before the command runs, with an
                // exception that is not caught as a SQLiteException.
                foreach (string key in Parameters.Keys)
                {
                    cmd.Parameters.Add(new SQLiteParameter(key, Parameters[key]));      //产生实际的参数和用实际的赋于
                }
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

            try
            {
                SQLiteCommand cmd = new SQLiteCommand(sql, m_Connection);
                cmd.Transaction = m_Transaction;
                // ReturnValue is null for an empty result and DBNull.Value for a NULL first cell.
                ret.ReturnValue = cmd.ExecuteScalar();

                ret.SetSuccess();
            }
            catch (System.Data.SQLite.SQLiteException se)
            {
                LeopardLog.Error(sql);
                ret.SetError(se.Message);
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

            SQLiteDataReader dr = null;
            try
            {
                SQLiteCommand cmd = new SQLiteCommand(sql, m_Connection);
                cmd.Transaction = m_Transaction;
                cmd.CommandType = CommandType.Text;
                // Reads through a data reader instead of an adapter, so only the first row is
                // looked at. Rows after it are ignored, while an empty result is reported as an
                // error.
                dr = cmd.ExecuteReader();            //执行查询并填充入数据集中

                if (dr == null)
                {
                    return ret.ReturnError("返回数据阅读器为空");
                }
                // This early return still passes through the finally, which closes dr.
                if (!dr.Read())
                {
                    return ret.ReturnError("查询无记录");
                }

                //取每个字段的名字及值储存于LeopardReturn的Result变量中数组中，并将单行数据返回
                for (int i = 0; i < dr.FieldCount; i++)
                {
                    // Each column's name becomes a key holding that column's value from the first
                    // row.
                    ret.SetValue(dr.GetName(i), dr.GetValue(i));
                }
                ret.SetSuccess();
            }
            catch (System.Data.SQLite.SQLiteException se)
            {
                LeopardLog.Error(sql);
                ret.SetError(se.Message);
            }
            finally
            {
                // Closing the reader does not close the connection, which must stay open for the
                // rest of the transaction.
                if (dr != null) dr.Close();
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

            SQLiteCommand cmd = new SQLiteCommand();

            try
            {
                cmd.Connection = m_Connection;
                cmd.CommandText = sql;
                cmd.CommandType = CommandType.Text;
                cmd.Transaction = m_Transaction;
                foreach (string key in Parameters.Keys)
                {
                    // Each key becomes a parameter name bound to its value for this single
                    // execution.
                    cmd.Parameters.Add(new SQLiteParameter(key, Parameters[key]));      //产生实际的参数和用实际的赋于
                }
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
            }
            return ret;
        }

        /// <summary>
        /// 获取阅读器
        /// </summary>
        /// <param name="sql"></param>
        /// <param name="dr">阅读器输出</param>
        /// <returns>Leopard标准结果集合</returns>
        public override LeopardReturn GetReader(string sql, out DbDataReader dr)
        {
            LeopardReturn ret = new LeopardReturn();

            //输出为空
            dr = null;

            try
            {
                SQLiteCommand cmd = new SQLiteCommand(sql, m_Connection);
                cmd.Transaction = m_Transaction;
                cmd.CommandType = CommandType.Text;
                // No CommandBehavior.CloseConnection here, so closing the reader leaves the
                // transaction's connection open. The caller still has to close dr.
                dr = cmd.ExecuteReader();            //执行查询并填充入数据集中
                ret.SetSuccess();
            }
            catch (System.Data.SQLite.SQLiteException se)
            {
                LeopardLog.Error(sql);
                ret.SetError(se.Message);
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

            SQLiteCommand cmd = new SQLiteCommand();

            //输出为空
            dr = null;

            try
            {
                cmd.Connection = m_Connection;
                cmd.CommandText = sql;
                cmd.CommandType = CommandType.Text;
                cmd.Transaction = m_Transaction;
                foreach (string key in Parameters.Keys)
                {
                    cmd.Parameters.Add(new SQLiteParameter(key, Parameters[key]));      //产生实际的参数和用实际的赋于
                }
                // As in the plain overload, the reader shares the transaction's connection and
                // does not close it.
                dr = cmd.ExecuteReader();            //执行查询并填充入数据集中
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
            // Passes null parameters on; the final overload accepts null.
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
            // Zero start and zero count select the unpaged fill.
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
            // Paging without parameters.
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

            //输出为空
            dt = null;

            try
            {
                DataSet ds = new DataSet();
                // The adapter is built on the transaction's connection, which is already open, so
                // Fill leaves it open for later statements.
                SQLiteDataAdapter adap = new SQLiteDataAdapter(sql, m_Connection);

                //加入SQL参数
                if ((Parameters != null) && (Parameters.Count > 0))
                {
                    foreach (string key in Parameters.Keys)
                    {
                        adap.SelectCommand.Parameters.Add(new SQLiteParameter(key, Parameters[key]));
                    }
                }      
                // Paging works as in the manager: both values zero reads every row; otherwise Fill
                // skips startindex rows and keeps up to maxcount, with 0 meaning no limit.
                if ((startindex == 0) && (maxcount == 0))           //取全部记录
                    adap.Fill(ds, "mytable");            //执行查询并填充入数据集中
                else
                    adap.Fill(ds, startindex, maxcount, "mytable");            //执行查询并填充入数据集中
                // dt stays null unless the fill succeeded.
                dt = ds.Tables["mytable"];
                ret.SetSuccess();
            }
            catch (System.Data.SQLite.SQLiteException se)
            {
                LeopardLog.Error(sql);
                ret.SetError(se.Message);
            }
            return ret;
        }
    }
}
