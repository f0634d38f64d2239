using System;
using Leopard.Data;

namespace SolroTia.Core {
	/// <summary>
	/// 往来账户。
	/// </summary>
	[Serializable]
	public class CRM_Account : BaseEntity {

		/// <summary>
		/// 构造函数。
		/// </summary>
		public CRM_Account() {
			x.Init("CRM_Account");
		}

		/// <summary>
		/// 数据域ID。
		/// </summary>
		public int DomainID {
			get { return x.GetInt32("DomainID"); }
			set { x.SetValue("DomainID", value); }
		}

		/// <summary>
		/// 账户ID。
		/// </summary>
		public int AccountID {
			get { return x.GetInt32("AccountID"); }
			set { x.SetValue("AccountID", value); }
		}

		/// <summary>
		/// 账户编号。
		/// </summary>
		public string AccountNo {
			get { return x.GetString("AccountNo"); }
			set { x.SetValue("AccountNo", value); }
		}

		/// <summary>
		/// 账户名称。
		/// </summary>
		public string AccountName {
			get { return x.GetString("AccountName"); }
			set { x.SetValue("AccountName", value); }
		}

		/// <summary>
		/// 助记码。
		/// </summary>
		public string WordKey {
			get { return x.GetString("WordKey"); }
			set { x.SetValue("WordKey", value); }
		}

		/// <summary>
		/// 客户标志。
		/// </summary>
		public int CustomerFlag {
			get { return x.GetInt32("CustomerFlag"); }
			set { x.SetValue("CustomerFlag", value); }
		}

		/// <summary>
		/// 供应商标志。
		/// </summary>
		public int ProviderFlag {
			get { return x.GetInt32("ProviderFlag"); }
			set { x.SetValue("ProviderFlag", value); }
		}

		/// <summary>
		/// 会员标志。
		/// </summary>
		public int MemberFlag {
			get { return x.GetInt32("MemberFlag"); }
			set { x.SetValue("MemberFlag", value); }
		}

		/// <summary>
		/// 默认标志。
		/// </summary>
		public int DefaultFlag {
			get { return x.GetInt32("DefaultFlag"); }
			set { x.SetValue("DefaultFlag", value); }
		}

		/// <summary>
		/// 启用标志。
		/// </summary>
		public int EnabledFlag {
			get { return x.GetInt32("EnabledFlag"); }
			set { x.SetValue("EnabledFlag", value); }
		}

		/// <summary>
		/// 应收款余额。
		/// </summary>
		public double AccountReceivableBalance {
			get { return x.GetDouble("AccountReceivableBalance"); }
			set { x.SetValue("AccountReceivableBalance", value); }
		}

		/// <summary>
		/// 应付款余额。
		/// </summary>
		public double AccountPayableBalance {
			get { return x.GetDouble("AccountPayableBalance"); }
			set { x.SetValue("AccountPayableBalance", value); }
		}

		/// <summary>
		/// 创建时间。
		/// </summary>
		public DateTime CreateTime {
			get { return x.GetDateTime("CreateTime"); }
			set { x.SetValue("CreateTime", value); }
		}

		/// <summary>
		/// 状态。
		/// </summary>
		public int Status {
			get { return x.GetInt32("Status"); }
			set { x.SetValue("Status", value); }
		}

	}

}
