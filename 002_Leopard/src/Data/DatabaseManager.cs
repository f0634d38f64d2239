using System.Collections;
using System.Data;
using System.Data.Common;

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

        public virtual LeopardReturn ConnectTest()
        {
            return LeopardReturn.ReturnNewError("不支持该操作");
        }
        public virtual TransactionWork GetTransactionWork()
        {
            return null;
        }
        public virtual LeopardReturn ExecuteNonQuery(string sql)
        {
            return ExecuteNonQuery(sql, null);
        }
        public virtual LeopardReturn ExecuteNonQuery(string sql, Hashtable Parameters)
        {
            return null;
        }
        public virtual LeopardReturn GetReader(string sql, out DbDataReader dr)
        {
            return GetReader(sql, null, out dr);
        }
        public virtual LeopardReturn GetReader(string sql, Hashtable Parameters, out DbDataReader dr)
        {
            dr = null;
            return null;
        }
        public virtual LeopardReturn ExecuteScalar(string sql)
        {
            return ExecuteScalar(sql, null);
        }
        public virtual LeopardReturn ExecuteScalar(string sql, Hashtable Parameters)
        {
            return null;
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
            LeopardReturn ret = GetDataTable(sql, Parameters, 0, 0, out dt);
            if (ret.IsUnSuccess()) return ret;
            if (dt.Rows.Count != 1)
            {
                //数据行数不满足返回代码
                ret.ReturnCode = "0001";
                return ret;
            }
            foreach (DataColumn dc in dt.Columns)
            {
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
            dt = null;
            return null;
        }
        public virtual LeopardReturn ImportTableData(string TableName, string XmlFilePath, bool HasIdentityKey)
        {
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
            if (ret.IsSuccess())
            {
                ret.ReturnTable = dt;
            }
            return ret;
        }
    }
}
