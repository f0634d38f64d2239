/*
 * Defines a serializable member level entity with four properties. Each passes a string key equal
 * to its own name to a typed getter or to SetValue on x.
 */
using System;
using Leopard.Data;

namespace SolroTia.Core {
	/// <summary>
	/// 会员级别。
	/// </summary>
	[Serializable]
	public class CRM_MemberCategory : BaseEntity {

		/// <summary>
		/// 构造函数。
		/// </summary>
		public CRM_MemberCategory() {
			x.Init("CRM_MemberCategory");
		}

		/// <summary>
		/// 数据域ID。
		/// </summary>
		public int DomainID {
			get { return x.GetInt32("DomainID"); }
			set { x.SetValue("DomainID", value); }
		}

		/// <summary>
		/// 会员级别ID。
		/// </summary>
		public int MemberCategoryID {
			get { return x.GetInt32("MemberCategoryID"); }
			set { x.SetValue("MemberCategoryID", value); }
		}

		/// <summary>
		/// 会员级别名称。
		/// </summary>
		public string MemberCategoryName {
			get { return x.GetString("MemberCategoryName"); }
			set { x.SetValue("MemberCategoryName", value); }
		}

		/// <summary>
		/// 价格优惠组ID。
		/// </summary>
		public int PriceConcessionGroupID {
			// Kept as a plain int; this class neither looks up nor checks the group it names.
			get { return x.GetInt32("PriceConcessionGroupID"); }
			set { x.SetValue("PriceConcessionGroupID", value); }
		}

	}

}
