/*
 * Defines a serializable record of one change to a finance account. The record is linked by
 * FinanceAccountID and carries the amount, direction, voucher, staff and status under keys equal
 * to the property names. All reading and writing goes through typed getters and SetValue on x.
 */
using System;
using Leopard.Data;

namespace SolroTia.Core {
	/// <summary>
	/// 财务账户变动记录。
	/// </summary>
	[Serializable]
	public class FNC_FinanceAccountChange : BaseEntity {

		/// <summary>
		/// 构造函数。
		/// </summary>
		public FNC_FinanceAccountChange() {
			x.Init("FNC_FinanceAccountChange");
		}

		/// <summary>
		/// 数据域ID。
		/// </summary>
		public int DomainID {
			get { return x.GetInt32("DomainID"); }
			set { x.SetValue("DomainID", value); }
		}

		/// <summary>
		/// 财务账户变动ID。
		/// </summary>
		public int FinanceAccountChangeID {
			get { return x.GetInt32("FinanceAccountChangeID"); }
			set { x.SetValue("FinanceAccountChangeID", value); }
		}

		/// <summary>
		/// 财务账户ID。
		/// </summary>
		public int FinanceAccountID {
			get { return x.GetInt32("FinanceAccountID"); }
			set { x.SetValue("FinanceAccountID", value); }
		}

		/// <summary>
		/// 变动日期。
		/// </summary>
		public string ChangeDate {
			get { return x.GetString("ChangeDate"); }
			set { x.SetValue("ChangeDate", value); }
		}

		/// <summary>
		/// 变动类型(1增加,2减少)。
		/// </summary>
		public int ChangeType {
			// Any int is accepted; nothing in this class limits ChangeType to its two documented
			// codes.
			get { return x.GetInt32("ChangeType"); }
			set { x.SetValue("ChangeType", value); }
		}

		/// <summary>
		/// 变动金额。
		/// </summary>
		public double ChangeAmount {
			// This setter calls only SetValue for ChangeAmount, so the class itself makes no
			// matching update to FNC_FinanceAccount.Balance.
			get { return x.GetDouble("ChangeAmount"); }
			set { x.SetValue("ChangeAmount", value); }
		}

		/// <summary>
		/// 关联凭单类型。
		/// </summary>
		public int AssoVoucherType {
			get { return x.GetInt32("AssoVoucherType"); }
			set { x.SetValue("AssoVoucherType", value); }
		}

		/// <summary>
		/// 关联凭单号。
		/// </summary>
		public string AssoVoucherNo {
			get { return x.GetString("AssoVoucherNo"); }
			set { x.SetValue("AssoVoucherNo", value); }
		}

		/// <summary>
		/// 经手员工ID。
		/// </summary>
		public int EmployeeID {
			get { return x.GetInt32("EmployeeID"); }
			set { x.SetValue("EmployeeID", value); }
		}

		/// <summary>
		/// 操作员ID。
		/// </summary>
		public int OperatorID {
			get { return x.GetInt32("OperatorID"); }
			set { x.SetValue("OperatorID", value); }
		}

		/// <summary>
		/// 状态(1生效,2撤销)。
		/// </summary>
		public int Status {
			// Status also accepts any int, and setting it to the cancel code changes no other
			// property in this class.
			get { return x.GetInt32("Status"); }
			set { x.SetValue("Status", value); }
		}

	}

}
