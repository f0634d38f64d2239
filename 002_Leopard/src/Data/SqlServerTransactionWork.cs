using System.Data;
using System.Data.Common;
using System.Collections;
using System.Data.SqlClient;
using Leopard.Util;

namespace Leopard.Data
{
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
			m_Transaction=m_Connection.BeginTransaction();
		}
		public override void Commit()
		{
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
				m_Transaction.Rollback();
				Close();
			}
		}
		public override LeopardReturn ExecuteNonQuery(string sql , Hashtable Parameters )
		{
			LeopardReturn lR=new LeopardReturn();
			SqlCommand cd=new SqlCommand();
			try
			{
				cd.Connection=m_Connection;
				cd.CommandText=sql;
				cd.CommandType=CommandType.Text;
				cd.Transaction=m_Transaction;
				foreach(string id in Parameters.Keys)
				{
					cd.Parameters.Add( new SqlParameter("@"+id,Parameters[id]));
				}
				lR.RowCount=cd.ExecuteNonQuery();
				lR.SetSuccess();
			}
			catch (SqlException se)
			{
				LeopardLog.Error(sql);
				lR.SetError(se.Message);
			}
			finally
			{
				cd.Parameters.Clear();
				cd.Dispose();
			}
			return lR;
		}

		public override LeopardReturn ExecuteNonQuery(string sql)
		{
			LeopardReturn lR=new LeopardReturn();
			try
			{
				SqlCommand cd=new SqlCommand(sql,m_Connection);
				cd.Transaction=m_Transaction;
				lR.RowCount=cd.ExecuteNonQuery();
				lR.SetSuccess();
			}
			catch (SqlException se)
			{
				LeopardLog.Error(sql);
				lR.SetError(se.Message);
			}
			return lR;
		}
		public override LeopardReturn GetReader(string sql , Hashtable Parameters ,out DbDataReader dr)
		{
			LeopardReturn lR=new LeopardReturn();
			dr=null;
			SqlCommand lCommand=new SqlCommand();
			try
			{				
				lCommand.Connection=m_Connection;
				lCommand.CommandText=sql;
				lCommand.CommandType=CommandType.Text;
				lCommand.Transaction=m_Transaction;
				foreach(string id in Parameters.Keys)
				{
					lCommand.Parameters.Add( new SqlParameter(id,Parameters[id]));
				}
				dr=lCommand.ExecuteReader();
				lR.SetSuccess();
			}
			catch (SqlException se)
			{
				LeopardLog.Error(sql);
				lR.SetError(se.Message);
			}
			finally
			{		
				lCommand.Parameters.Clear();
				lCommand.Dispose();
			}
			return lR;
		}
		public override LeopardReturn GetReader(string sql  ,out DbDataReader dr )
		{
			LeopardReturn lR=new LeopardReturn();
			dr=null;
			try
			{				
				SqlCommand lCommand=new SqlCommand(sql,m_Connection);
				lCommand.Transaction=m_Transaction;
				lCommand.CommandType=CommandType.Text;
				dr=lCommand.ExecuteReader();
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
			LeopardReturn lR=new LeopardReturn();
			try
			{
				SqlCommand cd=new SqlCommand(sql,m_Connection);
				cd.Transaction=m_Transaction;
				lR.ReturnValue=cd.ExecuteScalar();
				lR.SetSuccess();
			}
			catch (SqlException se)
			{
				LeopardLog.Error(sql);
				lR.SetError(se.Message);
			}
			return lR;
		}
		public override LeopardReturn ExecuteScalar(string sql , Hashtable Parameters)
		{
			LeopardReturn lR=new LeopardReturn();
			SqlCommand cd=new SqlCommand();
			try
			{
				cd.Connection=m_Connection;
				cd.CommandText=sql;
				cd.CommandType=CommandType.Text;
				cd.Transaction=m_Transaction;
				foreach(string id in Parameters.Keys)
				{
					cd.Parameters.Add( new SqlParameter("@"+id,Parameters[id]));
				}
				lR.ReturnValue=cd.ExecuteScalar();
				lR.SetSuccess();
			}
			catch (SqlException se)
			{
				LeopardLog.Error(sql);
				lR.SetError(se.Message);
			}
			finally
			{
				cd.Parameters.Clear();
                cd.Dispose();
			}
			return lR;
		}
		public override LeopardReturn ExecuteMultiScalar(string sql)
		{
			LeopardReturn lR=new LeopardReturn();
			SqlDataReader dr=null;
			try
			{
				dr=new SqlCommand(sql,m_Connection){Transaction=m_Transaction,CommandType=CommandType.Text}.ExecuteReader();
				if(dr==null)
				{
					return lR.ReturnError("返回数据阅读器为空");
				}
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
                if(dr!=null)
                    dr.Close();
			}
			return lR;
		}
        public override LeopardReturn ExecuteMultiScalar(string sql , Hashtable Parameters)
        {
            LeopardReturn lR=new LeopardReturn();
            SqlDataReader dr=null;
            try
            {
                SqlCommand cd=new SqlCommand(sql,m_Connection);
                cd.Transaction=m_Transaction;
                cd.CommandType=CommandType.Text;
                foreach(string id in Parameters.Keys)
                {
                    cd.Parameters.Add( new SqlParameter("@"+id,Parameters[id]));
                }
                dr=cd.ExecuteReader();
                if(dr==null)
                {
                    return lR.ReturnError("返回数据阅读器为空");
                }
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
                if(dr!=null)
                    dr.Close();
            }
            return lR;
        }
		public override LeopardReturn GetDataTable(string sql ,out DataTable dt)
		{
			return GetDataTable(sql,null,out dt);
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
				SqlDataAdapter dat=new SqlDataAdapter(sql,m_Connection);
				dat.SelectCommand.Transaction=m_Transaction;
				if(Parameters!=null&&Parameters.Count>0)
				{
					foreach(string key in Parameters.Keys)
					{
						dat.SelectCommand.Parameters.Add( new SqlParameter("@"+key,Parameters[key]));
					}
				}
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
				lR.SetError( se.Message);
			}
			return lR;
		}
	}
}
