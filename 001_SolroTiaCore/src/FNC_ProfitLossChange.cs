using System;
using Leopard.Data;

namespace SolroTia.Core {
	/// <summary>
	/// 损益经费变动记录。
	/// </summary>
	[Serializable]
	public class FNC_ProfitLossChange : BaseEntity {

		/// <summary>
		/// 构造函数。
		/// </summary>
		public FNC_ProfitLossChange() {
			x.Init("FNC_ProfitLossChange");
		}

		/// <summary>
		/// 数据域ID。
		/// </summary>
		public int DomainID {
			get { return x.GetInt32("DomainID"); }
			set { x.SetValue("DomainID", value); }
		}

		/// <summary>
		/// 损益经费变动ID。
		/// </summary>
		public int ProfitLossChangeID {
			get { return x.GetInt32("ProfitLossChangeID"); }
			set { x.SetValue("ProfitLossChangeID", value); }
		}

		/// <summary>
		/// 财务账户ID。
		/// </summary>
		public int FinanceAccountID {
			get { return x.GetInt32("FinanceAccountID"); }
			set { x.SetValue("FinanceAccountID", value); }
		}

		/// <summary>
		/// 损益科目编号。
		/// </summary>
		public string SubjectNo {
			get { return x.GetString("SubjectNo"); }
			set { x.SetValue("SubjectNo", value); }
		}

		/// <summary>
		/// 变动金额。
		/// </summary>
		public double ChangeAmount {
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

		/// <summary>
		/// 备注。
		/// </summary>
		public string Remark {
			get { return x.GetString("Remark"); }
			set { x.SetValue("Remark", value); }
		}

	}

}
