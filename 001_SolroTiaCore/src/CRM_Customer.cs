using System;
using Leopard.Data;

namespace SolroTia.Core {
	/// <summary>
	/// 客户资料。
	/// </summary>
	[Serializable]
	public class CRM_Customer : BaseEntity {

		/// <summary>
		/// 构造函数。
		/// </summary>
		public CRM_Customer() {
			x.Init("CRM_Customer");
		}

		/// <summary>
		/// 数据域ID。
		/// </summary>
		public int DomainID {
			get { return x.GetInt32("DomainID"); }
			set { x.SetValue("DomainID", value); }
		}

		/// <summary>
		/// 客户ID(即账户ID)。
		/// </summary>
		public int CustomerID {
			get { return x.GetInt32("CustomerID"); }
			set { x.SetValue("CustomerID", value); }
		}

		/// <summary>
		/// 客户类别。
		/// </summary>
		public string CustomerCategory {
			get { return x.GetString("CustomerCategory"); }
			set { x.SetValue("CustomerCategory", value); }
		}

		/// <summary>
		/// 客户级别。
		/// </summary>
		public string CustomerLevel {
			get { return x.GetString("CustomerLevel"); }
			set { x.SetValue("CustomerLevel", value); }
		}

		/// <summary>
		/// 客户状态。
		/// </summary>
		public int CustomerStatus {
			get { return x.GetInt32("CustomerStatus"); }
			set { x.SetValue("CustomerStatus", value); }
		}

	}

}
