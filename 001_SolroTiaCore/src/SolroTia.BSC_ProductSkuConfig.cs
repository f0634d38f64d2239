/*
 * Maps a product specification entry to named fields held through the inherited x member. The
 * constructor passes the entity name to x.Init, and each property then reads and writes one key
 * that equals its own name. Every property passes values straight through with no checks, so
 * values such as an empty ProductSkuCode or a zero ProductCategoryID are stored as given.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using Leopard.Data;

namespace SolroTia.Core {
	/// <summary>
	/// 商品规格设置。
	/// </summary>
	[Serializable]
	public class BSC_ProductSkuConfig : BaseEntity {

		/// <summary>
		/// 构造函数。
		/// </summary>
		public BSC_ProductSkuConfig() {
			// Runs before any property is used on the instance, and every property goes through x.
			x.Init("BSC_ProductSkuConfig");
		}


		/// <summary>
		/// 数据域ID。
		/// </summary>
		public int DomainID {
			get { return x.GetInt32("DomainID"); }
			set { x.SetValue("DomainID", value); }
		}

		/// <summary>
		/// 商品类目ID。
		/// </summary>
		public int ProductCategoryID {
			get { return x.GetInt32("ProductCategoryID"); }
			set { x.SetValue("ProductCategoryID", value); }
		}

		/// <summary>
		/// 商品规格ID。
		/// </summary>
		public int ProductSkuID {
			get { return x.GetInt32("ProductSkuID"); }
			set { x.SetValue("ProductSkuID", value); }
		}

		/// <summary>
		/// 商品规格编号。
		/// </summary>
		public string ProductSkuCode {
			get { return x.GetString("ProductSkuCode"); }
			set { x.SetValue("ProductSkuCode", value); }
		}

		/// <summary>
		/// 商品规格名称。
		/// </summary>
		public string ProductSkuName {
			get { return x.GetString("ProductSkuName"); }
			set { x.SetValue("ProductSkuName", value); }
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
