using System;
using Leopard.Data;

namespace SolroTia.Core {
	/// <summary>
	/// 会计科目变动记录。
	/// </summary>
	[Serializable]
	public class FNC_SubjectChange : BaseEntity {

		/// <summary>
		/// 构造函数。
		/// </summary>
		public FNC_SubjectChange() {
			x.Init("FNC_SubjectChange");
		}

		/// <summary>
		/// 数据域ID。
		/// </summary>
		public int DomainID {
			get { return x.GetInt32("DomainID"); }
			set { x.SetValue("DomainID", value); }
		}

		/// <summary>
		/// 科目变动ID。
		/// </summary>
		public int SubjectChangeID {
			get { return x.GetInt32("SubjectChangeID"); }
			set { x.SetValue("SubjectChangeID", value); }
		}

		/// <summary>
		/// 变动日期。
		/// </summary>
		public string ChangeDate {
			get { return x.GetString("ChangeDate"); }
			set { x.SetValue("ChangeDate", value); }
		}

		/// <summary>
		/// 变动类型(1变动,2冲销)。
		/// </summary>
		public int ChangeType {
			get { return x.GetInt32("ChangeType"); }
			set { x.SetValue("ChangeType", value); }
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
		/// 备注。
		/// </summary>
		public string Remark {
			get { return x.GetString("Remark"); }
			set { x.SetValue("Remark", value); }
		}

	}

}
