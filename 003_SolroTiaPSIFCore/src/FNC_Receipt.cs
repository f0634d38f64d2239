/*
 * Typed properties on a serializable entity, each handing x a key string equal to its own name:
 * ints through GetInt32, amounts through GetDouble, text through GetString and timestamps through
 * GetDateTime, with every setter going through SetValue. The constructor calls x.Init with the
 * type name, so that call runs before any property can be touched. No property validates, converts
 * or derives anything, so nothing here keeps Balance in step with Amount. Dates take two forms:
 * ReceiptDate is a string, while AuditTime and CreateTime are DateTime.
 */
using System;
using Leopard.Data;

namespace SolroTia.PSIF.Core
{
	/// <summary>
	/// 收款单
	/// </summary>
	[Serializable]
	public class FNC_Receipt : BaseEntity
	{
		/// <summary>
		/// Init receives a literal copy of the type name; renaming the class does not change this
		/// string, so the two must be edited together if they are to stay equal.
		/// </summary>
		public FNC_Receipt()
		{
			x.Init("FNC_Receipt");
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
		/// 收款单ID
		/// </summary>
		public int ReceiptID
		{
			get { return x.GetInt32("ReceiptID"); }
			set { x.SetValue("ReceiptID", value); }
		}
		/// <summary>
		/// 收款单号
		/// </summary>
		public string ReceiptNo
		{
			get { return x.GetString("ReceiptNo"); }
			set { x.SetValue("ReceiptNo", value); }
		}
		/// <summary>
		/// 收款日期
		/// </summary>
		public string ReceiptDate
		{
			// The date is held as text and the setter passes it on unchanged, so its format is
			// whatever the caller supplies, and string comparison orders dates only if that format
			// sorts character by character.
			get { return x.GetString("ReceiptDate"); }
			set { x.SetValue("ReceiptDate", value); }
		}
		/// <summary>
		/// 收款类型
		/// </summary>
		public int ReceiptType
		{
			// ReceiptType, Status and AuditStatus are plain ints with no enum or range check in
			// this class, so any int value is accepted.
			get { return x.GetInt32("ReceiptType"); }
			set { x.SetValue("ReceiptType", value); }
		}
		/// <summary>
		/// 收款事由
		/// </summary>
		public string ReceiptReason
		{
			get { return x.GetString("ReceiptReason"); }
			set { x.SetValue("ReceiptReason", value); }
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
		/// 客户账户ID
		/// </summary>
		public int AccountID
		{
			get { return x.GetInt32("AccountID"); }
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
			set { x.SetValue("Amount", value); }
		}
		/// <summary>
		/// 余额
		/// </summary>
		public double Balance
		{
			// Balance has its own key and setter; assigning Amount leaves it untouched.
			get { return x.GetDouble("Balance"); }
			set { x.SetValue("Balance", value); }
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
			// AuditTime and CreateTime go through GetDateTime, unlike the string ReceiptDate, so
			// comparing them requires converting one form to the other.
			get { return x.GetDateTime("AuditTime"); }
			set { x.SetValue("AuditTime", value); }
		}
		/// <summary>
		/// 审核状态
		/// </summary>
		public int AuditStatus
		{
			get { return x.GetInt32("AuditStatus"); }
			set { x.SetValue("AuditStatus", value); }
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
		/// 创建时间
		/// </summary>
		public DateTime CreateTime
		{
			get { return x.GetDateTime("CreateTime"); }
			set { x.SetValue("CreateTime", value); }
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
