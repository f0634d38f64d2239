/*
 * Represents a purchase order header: the supplier account, buyer, warehouse, branch and operator,
 * plus order totals. Each property reads through a typed x getter and writes through x.SetValue
 * under a key equal to its name. TotalQuantity and TotalAmount are plain stored values that this
 * class never sums. The order's lines are separate PCS_OrderItem entities, which also carry an
 * OrderID.
 */
using System;
using Leopard.Data;

namespace SolroTia.PSIF.Core
{
	/// <summary>
	/// 采购订单
	/// </summary>
	[Serializable]
	public class PCS_Order : BaseEntity
	{
		public PCS_Order()
		{
			// Calls x.Init with the class's own name before any property is used.
			x.Init("PCS_Order");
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
		/// 采购订单ID
		/// </summary>
		public int OrderID
		{
			get { return x.GetInt32("OrderID"); }
			set { x.SetValue("OrderID", value); }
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
		/// 状态
		/// </summary>
		public int Status
		{
			get { return x.GetInt32("Status"); }
			set { x.SetValue("Status", value); }
		}
		/// <summary>
		/// 订单号
		/// </summary>
		public string OrderNo
		{
			get { return x.GetString("OrderNo"); }
			set { x.SetValue("OrderNo", value); }
		}
		/// <summary>
		/// 订单日期
		/// </summary>
		public string OrderDate
		{
			// Kept as a string, not a DateTime, so its format is whatever the caller writes.
			get { return x.GetString("OrderDate"); }
			set { x.SetValue("OrderDate", value); }
		}
		/// <summary>
		/// 供应商账户ID
		/// </summary>
		public int AccountID
		{
			get { return x.GetInt32("AccountID"); }
			set { x.SetValue("AccountID", value); }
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
		/// 合计数量
		/// </summary>
		public double TotalQuantity
		{
			// Stored as given. Nothing here recomputes it when order lines change.
			get { return x.GetDouble("TotalQuantity"); }
			set { x.SetValue("TotalQuantity", value); }
		}
		/// <summary>
		/// 合计金额
		/// </summary>
		public double TotalAmount
		{
			get { return x.GetDouble("TotalAmount"); }
			set { x.SetValue("TotalAmount", value); }
		}
		#endregion Model
	}
}
