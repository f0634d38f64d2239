/*
 * Represents the header of a sales document: the branch, warehouse, terminal, customer account,
 * salesman and shift, plus how the total was paid and settled. Each property reads through a typed
 * x getter and writes through x.SetValue under a string key equal to its name. Because the key is
 * a literal, renaming a property does not rename its key. Totals such as TotalAmount,
 * TotalCostAmount, TotalProfitAmount and ProfitRate are stored side by side with no arithmetic
 * here, so the code that fills them decides how they relate.
 */
using System;
using Leopard.Data;

namespace SolroTia.PSIF.Core
{
	/// <summary>
	/// 销售单
	/// </summary>
	[Serializable]
	public class SLS_Bill : BaseEntity
	{
		public SLS_Bill()
		{
			// Calls x.Init with the class's own name before any property is used.
			x.Init("SLS_Bill");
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
		/// 销售单ID
		/// </summary>
		public int BillID
		{
			get { return x.GetInt32("BillID"); }
			set { x.SetValue("BillID", value); }
		}
		/// <summary>
		/// 销售单号
		/// </summary>
		public string BillNo
		{
			get { return x.GetString("BillNo"); }
			set { x.SetValue("BillNo", value); }
		}
		/// <summary>
		/// 单据类型
		/// </summary>
		public int BillType
		{
			get { return x.GetInt32("BillType"); }
			set { x.SetValue("BillType", value); }
		}
		/// <summary>
		/// 单据日期
		/// </summary>
		public string BillDate
		{
			// BillDate, BillTime and ClearExpireDate are strings, while AuditTime is a DateTime,
			// so they are read through different x getters.
			get { return x.GetString("BillDate"); }
			set { x.SetValue("BillDate", value); }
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
		/// 客户账户ID
		/// </summary>
		public int AccountID
		{
			get { return x.GetInt32("AccountID"); }
			set { x.SetValue("AccountID", value); }
		}
		/// <summary>
		/// 业务员ID
		/// </summary>
		public int SalesmanID
		{
			get { return x.GetInt32("SalesmanID"); }
			set { x.SetValue("SalesmanID", value); }
		}
		/// <summary>
		/// 终端ID
		/// </summary>
		public int TerminalID
		{
			// TerminalID and WorkTermID tie the bill to a point of sale and a shift by integer ID
			// only.
			get { return x.GetInt32("TerminalID"); }
			set { x.SetValue("TerminalID", value); }
		}
		/// <summary>
		/// 总数量
		/// </summary>
		public double TotalQuantity
		{
			get { return x.GetDouble("TotalQuantity"); }
			set { x.SetValue("TotalQuantity", value); }
		}
		/// <summary>
		/// 总金额
		/// </summary>
		public double TotalAmount
		{
			get { return x.GetDouble("TotalAmount"); }
			set { x.SetValue("TotalAmount", value); }
		}
		/// <summary>
		/// 实际总金额
		/// </summary>
		public double TotalActualAmount
		{
			get { return x.GetDouble("TotalActualAmount"); }
			set { x.SetValue("TotalActualAmount", value); }
		}
		/// <summary>
		/// 总成本
		/// </summary>
		public double TotalCostAmount
		{
			get { return x.GetDouble("TotalCostAmount"); }
			set { x.SetValue("TotalCostAmount", value); }
		}
		/// <summary>
		/// 总毛利
		/// </summary>
		public double TotalProfitAmount
		{
			// TotalProfitAmount and ProfitRate are stored values, not derived. With
			// TotalActualAmount 100 and TotalCostAmount 80, nothing here sets the profit to 20 or
			// the rate to any figure.
			get { return x.GetDouble("TotalProfitAmount"); }
			set { x.SetValue("TotalProfitAmount", value); }
		}
		/// <summary>
		/// 毛利率
		/// </summary>
		public double ProfitRate
		{
			get { return x.GetDouble("ProfitRate"); }
			set { x.SetValue("ProfitRate", value); }
		}
		/// <summary>
		/// 总积分值
		/// </summary>
		public double TotalPointValue
		{
			// Held as a double, so a point total may be fractional.
			get { return x.GetDouble("TotalPointValue"); }
			set { x.SetValue("TotalPointValue", value); }
		}
		/// <summary>
		/// 现金支付金额
		/// </summary>
		public double CashPayAmount
		{
			// CashPayAmount is one of several payment parts, alongside ImprestAmount,
			// OtherClearAmount, CouponPayAmount and PosPayAmount. None of them is summed or
			// checked against a total here.
			get { return x.GetDouble("CashPayAmount"); }
			set { x.SetValue("CashPayAmount", value); }
		}
		/// <summary>
		/// 定金金额
		/// </summary>
		public double ImprestAmount
		{
			get { return x.GetDouble("ImprestAmount"); }
			set { x.SetValue("ImprestAmount", value); }
		}
		/// <summary>
		/// 定金单号
		/// </summary>
		public string ImprestBillNo
		{
			get { return x.GetString("ImprestBillNo"); }
			set { x.SetValue("ImprestBillNo", value); }
		}
		/// <summary>
		/// 其他结算金额
		/// </summary>
		public double OtherClearAmount
		{
			get { return x.GetDouble("OtherClearAmount"); }
			set { x.SetValue("OtherClearAmount", value); }
		}
		/// <summary>
		/// 剩余结算金额
		/// </summary>
		public double RemainClearAmount
		{
			// Stored directly rather than computed from the amounts already paid.
			get { return x.GetDouble("RemainClearAmount"); }
			set { x.SetValue("RemainClearAmount", value); }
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
		/// 审核状态
		/// </summary>
		public int AuditStatus
		{
			// AuditStatus is kept apart from Status, so a bill carries two independent integer
			// states.
			get { return x.GetInt32("AuditStatus"); }
			set { x.SetValue("AuditStatus", value); }
		}
		/// <summary>
		/// 库存方向(StockOut出库)
		/// </summary>
		public string StockDirection
		{
			// Free text; nothing here limits it to one direction value.
			get { return x.GetString("StockDirection"); }
			set { x.SetValue("StockDirection", value); }
		}
		/// <summary>
		/// 单据时间
		/// </summary>
		public string BillTime
		{
			get { return x.GetString("BillTime"); }
			set { x.SetValue("BillTime", value); }
		}
		/// <summary>
		/// 单据金额
		/// </summary>
		public double BillAmount
		{
			// BillAmount sits beside TotalAmount, TotalActualAmount and ReductionAmount as one
			// more stored amount. This class enforces no relation among them.
			get { return x.GetDouble("BillAmount"); }
			set { x.SetValue("BillAmount", value); }
		}
		/// <summary>
		/// 结算到期日
		/// </summary>
		public string ClearExpireDate
		{
			get { return x.GetString("ClearExpireDate"); }
			set { x.SetValue("ClearExpireDate", value); }
		}
		/// <summary>
		/// 扣减金额
		/// </summary>
		public double ReductionAmount
		{
			get { return x.GetDouble("ReductionAmount"); }
			set { x.SetValue("ReductionAmount", value); }
		}
		/// <summary>
		/// 礼券支付金额
		/// </summary>
		public double CouponPayAmount
		{
			get { return x.GetDouble("CouponPayAmount"); }
			set { x.SetValue("CouponPayAmount", value); }
		}
		/// <summary>
		/// POS支付金额
		/// </summary>
		public double PosPayAmount
		{
			get { return x.GetDouble("PosPayAmount"); }
			set { x.SetValue("PosPayAmount", value); }
		}
		/// <summary>
		/// 班次ID
		/// </summary>
		public int WorkTermID
		{
			get { return x.GetInt32("WorkTermID"); }
			set { x.SetValue("WorkTermID", value); }
		}
		/// <summary>
		/// 备注
		/// </summary>
		public string Remark
		{
			get { return x.GetString("Remark"); }
			set { x.SetValue("Remark", value); }
		}
		#endregion Model
	}
}
