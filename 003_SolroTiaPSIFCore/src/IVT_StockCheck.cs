/*
 * Header values for a stock check are kept on a serializable entity: id, number, text date,
 * branch, warehouse, operator and status, each read and written through x under a key equal to the
 * property name after x.Init runs in the constructor. Unlike the other headers it carries no audit
 * fields, and its lines in IVT_StockCheckItem link back by StockCheckID.
 */
using System;
using Leopard.Data;

namespace SolroTia.PSIF.Core
{
	/// <summary>
	/// 盘点单
	/// </summary>
	[Serializable]
	public class IVT_StockCheck : BaseEntity
	{
		public IVT_StockCheck()
		{
			x.Init("IVT_StockCheck");
		}

		#region Model
		/// <summary>
		/// 域ID
		/// </summary>
		public int DomainID
		{
			get { return x.GetInt32("DomainID"); }
			set { x.SetValue("DomainID", value); }
		}
		/// <summary>
		/// 盘点单ID
		/// </summary>
		public int StockCheckID
		{
			get { return x.GetInt32("StockCheckID"); }
			set { x.SetValue("StockCheckID", value); }
		}
		/// <summary>
		/// 盘点单号
		/// </summary>
		public string StockCheckNo
		{
			get { return x.GetString("StockCheckNo"); }
			set { x.SetValue("StockCheckNo", value); }
		}
		/// <summary>
		/// 盘点日期
		/// </summary>
		public string StockCheckDate
		{
			// The check date is text; its setter passes the caller's format through unchanged.
			get { return x.GetString("StockCheckDate"); }
			set { x.SetValue("StockCheckDate", value); }
		}
		/// <summary>
		/// 机构ID
		/// </summary>
		public int BranchID
		{
			get { return x.GetInt32("BranchID"); }
			set { x.SetValue("BranchID", value); }
		}
		/// <summary>
		/// 仓库ID
		/// </summary>
		public int WarehouseID
		{
			get { return x.GetInt32("WarehouseID"); }
			set { x.SetValue("WarehouseID", value); }
		}
		/// <summary>
		/// 操作员ID
		/// </summary>
		public int OperatorID
		{
			get { return x.GetInt32("OperatorID"); }
			set { x.SetValue("OperatorID", value); }
		}
		/// <summary>
		/// 状态
		/// </summary>
		public int Status
		{
			get { return x.GetInt32("Status"); }
			set { x.SetValue("Status", value); }
		}
		#endregion Model
	}
}
