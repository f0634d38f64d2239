/*
 * Defines a serializable finance account entity. Each property reads or writes one value through x
 * under a key equal to the property name.
 */
using System;
using Leopard.Data;

namespace SolroTia.Core {
	/// <summary>
	/// 财务账户。
	/// </summary>
	[Serializable]
	public class FNC_FinanceAccount : BaseEntity {

		/// <summary>
		/// 构造函数。
		/// </summary>
		public FNC_FinanceAccount() {
			x.Init("FNC_FinanceAccount");
		}

		/// <summary>
		/// 数据域ID。
		/// </summary>
		public int DomainID {
			get { return x.GetInt32("DomainID"); }
			set { x.SetValue("DomainID", value); }
		}

		/// <summary>
		/// 财务账户ID。
		/// </summary>
		public int FinanceAccountID {
			get { return x.GetInt32("FinanceAccountID"); }
			set { x.SetValue("FinanceAccountID", value); }
		}

		/// <summary>
		/// 财务账户名称。
		/// </summary>
		public string FinanceAccountName {
			get { return x.GetString("FinanceAccountName"); }
			set { x.SetValue("FinanceAccountName", value); }
		}

		/// <summary>
		/// 财务账户类别(1现金,2银行)。
		/// </summary>
		public int FinanceAccountCategory {
			// A plain int, so nothing here rejects values other than the two documented codes.
			// This setter also leaves BankAccountID as it was when the category is set to cash.
			get { return x.GetInt32("FinanceAccountCategory"); }
			set { x.SetValue("FinanceAccountCategory", value); }
		}

		/// <summary>
		/// 银行账户ID。
		/// </summary>
		public int BankAccountID {
			get { return x.GetInt32("BankAccountID"); }
			set { x.SetValue("BankAccountID", value); }
		}

		/// <summary>
		/// 会计科目编号。
		/// </summary>
		public string SubjectNo {
			get { return x.GetString("SubjectNo"); }
			set { x.SetValue("SubjectNo", value); }
		}

		/// <summary>
		/// 余额。
		/// </summary>
		public double Balance {
			// Balance is only stored under its key; setting it touches no other property or change
			// record in this class.
			get { return x.GetDouble("Balance"); }
			set { x.SetValue("Balance", value); }
		}

	}

}
