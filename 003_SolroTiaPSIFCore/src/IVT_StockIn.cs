/*
 * Header values for a stock-in are kept on a serializable entity: identifiers, branch and
 * warehouse, operator, status, auditor and audit time, a text in-date, creation time, buyer and
 * provider ids, and total quantity and amount. Each property reads and writes through x under a
 * key equal to its name, after the constructor's x.Init with the type name. The totals are plain
 * stored doubles that nothing here sums from line records. As in the other headers, AuditTime and
 * CreateTime are DateTime while StockInDate is a string.
 */
using System;
using Leopard.Data;

namespace SolroTia.PSIF.Core
{
	/// <summary>
	/// 其他入库单
	/// </summary>
	[Serializable]
	public class IVT_StockIn : BaseEntity
	{
		public IVT_StockIn()
		{
			// The type name is a string literal, so the compiler does not catch a mismatch between
			// it and the class name.
			x.Init("IVT_StockIn");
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
		/// 其他入库单ID
		/// </summary>
		public int StockInID
		{
			get { return x.GetInt32("StockInID"); }
			set { x.SetValue("StockInID", value); }
		}
		/// <summary>
		/// 其他入库单号
		/// </summary>
		public string StockInNo
		{
			get { return x.GetString("StockInNo"); }
			set { x.SetValue("StockInNo", value); }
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
		/// <summary>
		/// 审核人ID
		/// </summary>
		public int AuditorID
		{
			get { return x.GetInt32("AuditorID"); }
			set { x.SetValue("AuditorID", value); }
		}
		/// <summary>
		/// 审核时间
		/// </summary>
		public DateTime AuditTime
		{
			get { return x.GetDateTime("AuditTime"); }
			set { x.SetValue("AuditTime", value); }
		}
		/// <summary>
		/// 入库日期
		/// </summary>
		public string StockInDate
		{
			get { return x.GetString("StockInDate"); }
			set { x.SetValue("StockInDate", value); }
		}
		/// <summary>
		/// 创建时间
		/// </summary>
		public DateTime CreateTime
		{
			get { return x.GetDateTime("CreateTime"); }
			set { x.SetValue("CreateTime", value); }
		}
		/// <summary>
		/// 采购员ID
		/// </summary>
		public int BuyerID
		{
			get { return x.GetInt32("BuyerID"); }
			set { x.SetValue("BuyerID", value); }
		}
		/// <summary>
		/// 供应商ID
		/// </summary>
		public int ProviderID
		{
			get { return x.GetInt32("ProviderID"); }
			set { x.SetValue("ProviderID", value); }
		}
		/// <summary>
		/// 总数量
		/// </summary>
		public double TotalQuantity
		{
			// Set only by the caller: lines of 3 and 5 units leave TotalQuantity unchanged until
			// something assigns 8.
			get { return x.GetDouble("TotalQuantity"); }
			set { x.SetValue("TotalQuantity", value); }
		}
		/// <summary>
		/// 总金额
		/// </summary>
		public double TotalAmount
		{
			// A double total, so money sums can differ in their last digits from exact decimal
			// arithmetic.
			get { return x.GetDouble("TotalAmount"); }
			set { x.SetValue("TotalAmount", value); }
		}
		#endregion Model
	}
}
