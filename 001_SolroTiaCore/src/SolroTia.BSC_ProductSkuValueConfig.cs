/*
 * Holds one value under a product specification, linked to it by ProductSkuID, with its own
 * ProductSkuValueID, a name and a remark. All of these are read and written through x under keys
 * that equal the property names, after the constructor calls x.Init. Setters add no validation.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using Leopard.Data;

namespace SolroTia.Core {
	/// <summary>
	/// 商品规格值设置。
	/// </summary>
	[Serializable]
	public class BSC_ProductSkuValueConfig : BaseEntity {

		/// <summary>
		/// 构造函数。
		/// </summary>
		public BSC_ProductSkuValueConfig() {
			x.Init("BSC_ProductSkuValueConfig");
		}


		/// <summary>
		/// 数据域ID。
		/// </summary>
		public int DomainID {
			get { return x.GetInt32("DomainID"); }
			set { x.SetValue("DomainID", value); }
		}

		/// <summary>
		/// 商品规格ID。
		/// </summary>
		public int ProductSkuID {
			// Nothing in this class checks that this ProductSkuID exists or stops two values from
			// sharing one.
			get { return x.GetInt32("ProductSkuID"); }
			set { x.SetValue("ProductSkuID", value); }
		}

		/// <summary>
		/// 商品规格值ID。
		/// </summary>
		public int ProductSkuValueID {
			get { return x.GetInt32("ProductSkuValueID"); }
			set { x.SetValue("ProductSkuValueID", value); }
		}

		/// <summary>
		/// 商品规格值名称。
		/// </summary>
		public string ProductSkuValueName {
			get { return x.GetString("ProductSkuValueName"); }
			set { x.SetValue("ProductSkuValueName", value); }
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
