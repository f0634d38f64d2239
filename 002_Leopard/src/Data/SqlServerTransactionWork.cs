/*
 * Runs SQL on one SqlConnection inside one SqlTransaction so several statements commit or roll
 * back together. BeginTransition opens the connection if needed and starts the transaction. Each
 * execute method then builds its command on that connection and transaction, so they must be
 * called after BeginTransition. Commit or Rollback ends the transaction and closes the connection,
 * and Dispose releases it. SQL errors come back as error LeopardReturn values with the SQL logged.
 */
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.Collections;
using Leopard.Util;

namespace Leopard.Data
{
	/// <summary>
	/// SqlServer事务处理工作者(同MySqlTransactionWork)
	/// </summary>
	public class SqlServerTransactionWork : TransactionWork
	{
		SqlServerDatabaseManager m_SqlServerDatabaseManager=null;
		SqlConnection m_Connection = null;
		SqlTransaction m_Transaction=null;
		public SqlServerTransactionWork(SqlServerDatabaseManager DatabaseManager)
		{
			m_SqlServerDatabaseManager = DatabaseManager;
		}
		protected override void Open()
		{
			// The connection is created once and reused: after Close it is reopened here, and
			// after Dispose a new one is made.
			if(m_Connection==null)
				m_Connection=new SqlConnection(m_SqlServerDatabaseManager.ConnectionString);
			if(m_Connection.State==ConnectionState.Closed)
				m_Connection.Open();
		}
		public override void Close()
		{
			if(m_Connection!=null)
				m_Connection.Close();
		}
		public override void Dispose()
		{
			if(m_Connection!=null)
			{
				m_Connection.Dispose();
				m_Connection=null;
			}
		}
		public override DatabaseManager GetDatabaseManager()
		{
			return m_SqlServerDatabaseManager;
		}
		public override void BeginTransition()
		{
			this.Open();
			// The transaction is kept in a field so every command created afterwards joins it.
			m_Transaction=m_Connection.BeginTransaction();
		}
		public override void Commit()
		{
			// Does nothing if BeginTransition was never called; otherwise it commits, then closes
			// the connection.
			if(m_Transaction!=null)
			{
				m_Transaction.Commit();
				Close();
			}
		}
		public override void Rollback()
		{
			if(m_Transaction!=null)
			{
				// Rollback, like Commit, closes the connection but keeps the object for reuse.
				m_Transaction.Rollback();
				Close();
			}
		}
		/// <summary>
		/// 生成事务中的带参数命令
		/// </summary>
		private SqlCommand CreateCommand(string sql, Hashtable Parameters)
		{
			SqlCommand cd=new SqlCommand(sql,m_Connection);
			// SqlClient rejects commands on a connection with a pending local transaction unless
			// they carry that transaction, so every command is enlisted here.
			cd.Transaction=m_Transaction;
			cd.CommandType=CommandType.Text;
			if(Parameters!=null)
			{
				foreach(string id in Parameters.Keys)
				{
					// Unlike DatabaseManager.CreateCommand, a null value is passed as is rather
					// than as DBNull.Value, and the SQL does not go through PrepareSql.
					cd.Parameters.Add(new SqlParameter("@"+id,Parameters[id]));
				}
			}
			return cd;
		}
		public override LeopardReturn ExecuteNonQuery(string sql)
		{
			return ExecuteNonQuery(sql,null);
		}
		public override LeopardReturn ExecuteNonQuery(string sql , Hashtable Parameters )
		{
			LeopardReturn lR=new LeopardReturn();
			try
			{
				// The connection is not opened here; this relies on BeginTransition having opened
				// it.
				lR.RowCount=CreateCommand(sql,Parameters).ExecuteNonQuery();
				lR.SetSuccess();
			}
			catch (SqlException se)
			{
				LeopardLog.Error(sql);
				lR.SetError(se.Message);
			}
			return lR;
		}
		public override LeopardReturn GetReader(string sql ,out DbDataReader dr)
		{
			return GetReader(sql,null,out dr);
		}
		public override LeopardReturn GetReader(string sql , Hashtable Parameters ,out DbDataReader dr)
		{
			LeopardReturn lR=new LeopardReturn();
			dr=null;
			try
			{
				// The reader runs on the shared transactional connection, which stays open;
				// without MARS, the caller must close the reader before issuing another command.
				dr=CreateCommand(sql,Parameters).ExecuteReader();
				lR.SetSuccess();
			}
			catch (SqlException se)
			{
				LeopardLog.Error(sql);
				lR.SetError(se.Message);
			}
			return lR;
		}
		public override LeopardReturn ExecuteScalar(string sql)
		{
			return ExecuteScalar(sql,null);
		}
		public override LeopardReturn ExecuteScalar(string sql , Hashtable Parameters)
		{
			LeopardReturn lR=new LeopardReturn();
			try
			{
				lR.ReturnValue=CreateCommand(sql,Parameters).ExecuteScalar();
				lR.SetSuccess();
			}
			catch (SqlException se)
			{
				LeopardLog.Error(sql);
				lR.SetError(se.Message);
			}
			return lR;
		}
		public override LeopardReturn ExecuteMultiScalar(string sql)
		{
			return ExecuteMultiScalar(sql,null);
		}
		public override LeopardReturn ExecuteMultiScalar(string sql , Hashtable Parameters)
		{
			LeopardReturn lR=new LeopardReturn();
			SqlDataReader dr=null;
			try
			{
				dr=CreateCommand(sql,Parameters).ExecuteReader();
				// An empty result is an error here, whereas DatabaseManager.ExecuteMultiScalar
				// signals it through ReturnCode 0001; rows after the first are ignored.
				if(!dr.Read())
				{
					return lR.ReturnError("查询无记录");
				}
				for(int i=0;i<dr.FieldCount;i++)
				{
					lR.SetValue(dr.GetName(i),dr.GetValue(i));
				}
				lR.SetSuccess();
			}
			catch (SqlException se)
			{
				LeopardLog.Error(sql);
				lR.SetError(se.Message);
			}
			finally
			{
				// The reader is closed in every case so the shared connection is free for the next
				// command.
				if(dr!=null)
					dr.Close();
			}
			return lR;
		}
		public override LeopardReturn GetDataTable(string sql ,out DataTable dt)
		{
			return GetDataTable(sql,null,0,0,out dt);
		}
		public override LeopardReturn GetDataTable(string sql , Hashtable Parameters,out DataTable dt )
		{
			return GetDataTable(sql,Parameters,0,0,out dt);
		}
		public override LeopardReturn GetDataTable(string sql ,int startindex, int maxcount,out DataTable dt)
		{
			return GetDataTable(sql,null,startindex,maxcount,out dt);
		}
		public override LeopardReturn GetDataTable(string sql , Hashtable Parameters,int startindex, int maxcount ,out DataTable dt)
		{
			LeopardReturn lR=new LeopardReturn();
			dt=null;
			try
			{
				DataSet lDataSet=new DataSet();
				// The adapter fills through the already open transactional connection and leaves
				// it open; paging follows the same startindex and maxcount rules as
				// DatabaseManager.GetDataTable.
				SqlDataAdapter dat=new SqlDataAdapter(CreateCommand(sql,Parameters));
				if(startindex==0&&maxcount==0)
					dat.Fill(lDataSet,"mytable");
				else
					dat.Fill(lDataSet,startindex,maxcount,"mytable");
				dt=lDataSet.Tables["mytable"];
				lR.SetSuccess();
			}
			catch (SqlException se)
			{
				LeopardLog.Error(sql);
				lR.SetError(se.Message);
			}
			return lR;
		}
	}
}
