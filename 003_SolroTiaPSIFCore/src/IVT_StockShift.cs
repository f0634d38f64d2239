/*
 * Represents a stock-transfer document header that moves goods from the warehouse in
 * WarehouseOutID to the one in WarehouseInID within a branch. Each property is a thin wrapper: it
 * reads through a typed x getter and writes through x.SetValue under a key equal to its name.
 * StockShiftDate is held as a string, while AuditTime is a DateTime, so the transfer date stays
 * text and the audit time is a real date value.
 */
using System;
using Leopard.Data;

namespace SolroTia.PSIF.Core
{
	/// <summary>
	/// 移库单
	/// </summary>
	[Serializable]
	public class IVT_StockShift : BaseEntity
	{
		public IVT_StockShift()
		{
			// Calls x.Init with the class's own name before any property can be read or written.
			x.Init("IVT_StockShift");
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
		/// 移库单ID
		/// </summary>
		public int StockShiftID
		{
			get { return x.GetInt32("StockShiftID"); }
			set { x.SetValue("StockShiftID", value); }
		}
		/// <summary>
		/// 移库单号
		/// </summary>
		public string StockShiftNo
		{
			get { return x.GetString("StockShiftNo"); }
			set { x.SetValue("StockShiftNo", value); }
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
		/// 调出仓库ID
		/// </summary>
		public int WarehouseOutID
		{
			get { return x.GetInt32("WarehouseOutID"); }
			set { x.SetValue("WarehouseOutID", value); }
		}
		/// <summary>
		/// 调入仓库ID
		/// </summary>
		public int WarehouseInID
		{
			get { return x.GetInt32("WarehouseInID"); }
			set { x.SetValue("WarehouseInID", value); }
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
			// This is the only DateTime property in this class, so it is read through GetDateTime
			// rather than GetString.
			get { return x.GetDateTime("AuditTime"); }
			set { x.SetValue("AuditTime", value); }
		}
		/// <summary>
		/// 移库日期
		/// </summary>
		public string StockShiftDate
		{
			get { return x.GetString("StockShiftDate"); }
			set { x.SetValue("StockShiftDate", value); }
		}
		#endregion Model
	}
}
