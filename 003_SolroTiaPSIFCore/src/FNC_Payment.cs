/*
 * Payment voucher: number, type, branch, supplier and finance accounts, handler, amount, balance,
 * status, audit fields and remark, per domain. The constructor passes the class name to x.Init.
 * Each property reads through the x getter for its type and writes through x.SetValue, with a key
 * string equal to the property name. Values pass through unchecked, so states and amounts are left
 * to callers.
 */
using System;
using Leopard.Data;

namespace SolroTia.PSIF.Core
{
	/// <summary>
	/// 付款单
	/// </summary>
	[Serializable]
	public class FNC_Payment : BaseEntity
	{
		public FNC_Payment()
		{
			x.Init("FNC_Payment");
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
		/// 付款单ID
		/// </summary>
		public int PaymentID
		{
			get { return x.GetInt32("PaymentID"); }
			set { x.SetValue("PaymentID", value); }
		}
		/// <summary>
		/// 付款单号
		/// </summary>
		public string PaymentNo
		{
			get { return x.GetString("PaymentNo"); }
			set { x.SetValue("PaymentNo", value); }
		}
		/// <summary>
		/// 付款类型
		/// </summary>
		public int PaymentType
		{
			get { return x.GetInt32("PaymentType"); }
			// An int type code; this class gives it no meaning.
			set { x.SetValue("PaymentType", value); }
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
		/// 供应商账户ID
		/// </summary>
		public int AccountID
		{
			get { return x.GetInt32("AccountID"); }
			// AccountID and FinanceAccountID are separate int entries.
			set { x.SetValue("AccountID", value); }
		}
		/// <summary>
		/// 资金账户ID
		/// </summary>
		public int FinanceAccountID
		{
			get { return x.GetInt32("FinanceAccountID"); }
			set { x.SetValue("FinanceAccountID", value); }
		}
		/// <summary>
		/// 经手人ID
		/// </summary>
		public int EmployeeID
		{
			get { return x.GetInt32("EmployeeID"); }
			set { x.SetValue("EmployeeID", value); }
		}
		/// <summary>
		/// 金额
		/// </summary>
		public double Amount
		{
			get { return x.GetDouble("Amount"); }
			// Amount and Balance are independent doubles; neither is computed from the other here.
			set { x.SetValue("Amount", value); }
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
			// A plain int status with no range check.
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
			// A DateTime read through GetDateTime, beside the int AuditorID.
			set { x.SetValue("AuditTime", value); }
		}
		/// <summary>
		/// 付款日期
		/// </summary>
		public string PaymentDate
		{
			get { return x.GetString("PaymentDate"); }
			// Stored as a string, unlike AuditTime and CreateTime, which are DateTime.
			set { x.SetValue("PaymentDate", value); }
		}
		/// <summary>
		/// 余额
		/// </summary>
		public double Balance
		{
			get { return x.GetDouble("Balance"); }
			set { x.SetValue("Balance", value); }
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
		/// 部门ID
		/// </summary>
		public int DepartmentID
		{
			get { return x.GetInt32("DepartmentID"); }
			set { x.SetValue("DepartmentID", value); }
		}
		/// <summary>
		/// 备注
		/// </summary>
		public string Remark
		{
			get { return x.GetString("Remark"); }
			// A free-text string stored as given.
			set { x.SetValue("Remark", value); }
		}
		#endregion Model
	}
}
