using System;
using Leopard.Data;

namespace SolroTia.Core {
	/// <summary>
	/// 供应商资料。
	/// </summary>
	[Serializable]
	public class CRM_Provider : BaseEntity {

		/// <summary>
		/// 构造函数。
		/// </summary>
		public CRM_Provider() {
			x.Init("CRM_Provider");
		}

		/// <summary>
		/// 数据域ID。
		/// </summary>
		public int DomainID {
			get { return x.GetInt32("DomainID"); }
			set { x.SetValue("DomainID", value); }
		}

		/// <summary>
		/// 供应商ID(即账户ID)。
		/// </summary>
		public int ProviderID {
			get { return x.GetInt32("ProviderID"); }
			set { x.SetValue("ProviderID", value); }
		}

		/// <summary>
		/// 供应商类别。
		/// </summary>
		public string ProviderCategory {
			get { return x.GetString("ProviderCategory"); }
			set { x.SetValue("ProviderCategory", value); }
		}

		/// <summary>
		/// 供应商级别。
		/// </summary>
		public string ProviderLevel {
			get { return x.GetString("ProviderLevel"); }
			set { x.SetValue("ProviderLevel", value); }
		}

		/// <summary>
		/// 供应商状态。
		/// </summary>
		public int ProviderStatus {
			get { return x.GetInt32("ProviderStatus"); }
			set { x.SetValue("ProviderStatus", value); }
		}

	}

}
