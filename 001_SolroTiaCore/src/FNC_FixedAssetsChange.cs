/*
 * Defines a serializable record of one fixed asset change. It holds the date, direction, amount,
 * employee and operator as values keyed by their property names through x.
 */
using System;
using Leopard.Data;

namespace SolroTia.Core {
	/// <summary>
	/// 固定资产变动记录。
	/// </summary>
	[Serializable]
	public class FNC_FixedAssetsChange : BaseEntity {

		/// <summary>
		/// 构造函数。
		/// </summary>
		public FNC_FixedAssetsChange() {
			x.Init("FNC_FixedAssetsChange");
		}

		/// <summary>
		/// 数据域ID。
		/// </summary>
		public int DomainID {
			get { return x.GetInt32("DomainID"); }
			set { x.SetValue("DomainID", value); }
		}

		/// <summary>
		/// 固定资产变动ID。
		/// </summary>
		public int FixedAssetsChangeID {
			get { return x.GetInt32("FixedAssetsChangeID"); }
			set { x.SetValue("FixedAssetsChangeID", value); }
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
			// Accepts any int; nothing in this class limits it to the two documented codes.
			get { return x.GetInt32("ChangeType"); }
			set { x.SetValue("ChangeType", value); }
		}

		/// <summary>
		/// 变动金额。
		/// </summary>
		public double ChangeAmount {
			// A double read with GetDouble, the same amount type the finance account change record
			// uses.
			get { return x.GetDouble("ChangeAmount"); }
			set { x.SetValue("ChangeAmount", value); }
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

	}

}
