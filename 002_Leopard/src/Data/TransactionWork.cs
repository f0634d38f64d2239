/*
 * Declares the database operations that a LeopardReturn can commit or roll back; here every
 * virtual does nothing or returns null, and subclasses such as MySqlTransactionWork do the real
 * work. The non-virtual GetDataTable overloads without an out table call the matching virtual and,
 * on success, move the table into ReturnTable for binding.
 */
using System.Data;
using System.Data.Common;
using System.Data.OleDb;
using System.Collections;
using MySql.Data.MySqlClient;
using Leopard.Util;

namespace Leopard.Data
{
	public class TransactionWork
	{
		public TransactionWork()
		{
		}
		protected virtual void Open()
		{
		}
		public virtual void Close()
		{
		}
		public virtual void Dispose()
		{
		}
		/// <summary>
		/// The base operations return null, so a caller needs an overriding subclass before it
		/// reads a result.
		/// </summary>
		public virtual DatabaseManager GetDatabaseManager()
		{
			return null;
		}
		public virtual void BeginTransition()
		{
		}
		public virtual void Commit()
		{
		}
		public virtual void Rollback()
		{
		}
		public virtual LeopardReturn ExecuteNonQuery(string sql)
		{
			return null;
		}
		public virtual LeopardReturn ExecuteNonQuery(string sql , Hashtable Parameters )
		{
			return null; 	
		}
		public virtual LeopardReturn ExecuteScalar(string sql)
		{
			return null;
		}
		public virtual LeopardReturn ExecuteScalar(string sql ,Hashtable Parameters)
		{
			return null;
		}
		public virtual LeopardReturn GetReader(string sql, Hashtable Parameters, out DbDataReader dr)
		{
			dr=null;
			return null;
		}
		public virtual LeopardReturn ExecuteMultiScalar(string sql)
		{
			return null;
		}
		public virtual LeopardReturn ExecuteMultiScalar(string sql , Hashtable Parameters)
		{
			return null;
		}
		public virtual LeopardReturn GetReader(string sql ,out DbDataReader dr)
		{
			dr=null;
			return null;
		}
		public virtual LeopardReturn GetDataTable(string sql ,out DataTable dt)
		{
			dt=null;
			return null;
		}
		public virtual LeopardReturn GetDataTable(string sql , Hashtable Parameters,out DataTable dt )
		{
			dt=null;
			return null;
		}
		public virtual LeopardReturn GetDataTable(string sql ,int StartIndex,int MaxCount,out DataTable dt)
		{
			dt=null;
			return null;
		}
		public virtual LeopardReturn GetDataTable(string sql , Hashtable Parameters,int StartIndex,int MaxCount,out DataTable dt)
		{
			dt=null;
			return null;
		}
		public LeopardReturn GetDataTable(string sql)
		{
			DataTable dt;
			// Calls the out-parameter overload, which dispatches to the subclass, and stores the
			// table only when the code is "0000"; on failure ReturnTable stays null, as InitReturn
			// left it.
			LeopardReturn lRt=this.GetDataTable(sql,out dt);
			if (lRt.IsSuccess())
			{
				lRt.ReturnTable=dt;
			}
			return lRt;
		}
		public LeopardReturn GetDataTable(string sql , Hashtable Parameters)
		{
			DataTable dt;
			LeopardReturn lRt=GetDataTable(sql ,Parameters,out dt);
			if (lRt.IsSuccess())
			{
				lRt.ReturnTable=dt;
			}
			return lRt;
		}
		public LeopardReturn GetDataTable(string sql , int StartIndex , int MaxCount)
		{
			DataTable dt;
			LeopardReturn lRt=GetDataTable(sql,StartIndex,MaxCount,out dt);
			if (lRt.IsSuccess())
			{
				lRt.ReturnTable=dt;
			}
			return lRt;
		}
		public LeopardReturn GetDataTable(string sql , Hashtable Parameters , int StartIndex ,int MaxCount)
		{
			DataTable dt;
			LeopardReturn lRt=GetDataTable(sql ,Parameters,StartIndex,MaxCount,out dt);
			if (lRt.IsSuccess())
			{
				lRt.ReturnTable=dt;
			}
			return lRt;
		}

	}
}
