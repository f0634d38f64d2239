using System;
using Leopard.Data;

namespace SolroTia.Core {
	/// <summary>
	/// 银行账户。
	/// </summary>
	[Serializable]
	public class FNC_BankAccount : BaseEntity {

		/// <summary>
		/// 构造函数。
		/// </summary>
		public FNC_BankAccount() {
			x.Init("FNC_BankAccount");
		}

		/// <summary>
		/// 数据域ID。
		/// </summary>
		public int DomainID {
			get { return x.GetInt32("DomainID"); }
			set { x.SetValue("DomainID", value); }
		}

		/// <summary>
		/// 银行账户ID。
		/// </summary>
		public int BankAccountID {
			get { return x.GetInt32("BankAccountID"); }
			set { x.SetValue("BankAccountID", value); }
		}

		/// <summary>
		/// 银行账号。
		/// </summary>
		public string BankAccountNo {
			get { return x.GetString("BankAccountNo"); }
			set { x.SetValue("BankAccountNo", value); }
		}

		/// <summary>
		/// 银行账户名称。
		/// </summary>
		public string BankAccountName {
			get { return x.GetString("BankAccountName"); }
			set { x.SetValue("BankAccountName", value); }
		}

		/// <summary>
		/// 助记码。
		/// </summary>
		public string WordKey {
			get { return x.GetString("WordKey"); }
			set { x.SetValue("WordKey", value); }
		}

		/// <summary>
		/// 开户省份。
		/// </summary>
		public string Province {
			get { return x.GetString("Province"); }
			set { x.SetValue("Province", value); }
		}

		/// <summary>
		/// 开户城市。
		/// </summary>
		public string City {
			get { return x.GetString("City"); }
			set { x.SetValue("City", value); }
		}

		/// <summary>
		/// 开户网点。
		/// </summary>
		public string OpenBranch {
			get { return x.GetString("OpenBranch"); }
			set { x.SetValue("OpenBranch", value); }
		}

	}

}
