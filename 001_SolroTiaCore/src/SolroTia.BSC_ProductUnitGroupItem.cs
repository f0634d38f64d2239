/*
 * Records one unit within a measurement unit group. ProductUnitGroupID ties it to a group and
 * ProductUnit holds the unit as text, both stored through x under keys that equal the property
 * names.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using Leopard.Data;

namespace SolroTia.Core {
	/// <summary>
	/// 商品计量单位组项目。
	/// </summary>
	[Serializable]
	public class BSC_ProductUnitGroupItem : BaseEntity {

		/// <summary>
		/// 构造函数。
		/// </summary>
		public BSC_ProductUnitGroupItem() {
			x.Init("BSC_ProductUnitGroupItem");
		}


		/// <summary>
		/// 数据域ID。
		/// </summary>
		public int DomainID {
			get { return x.GetInt32("DomainID"); }
			set { x.SetValue("DomainID", value); }
		}

		/// <summary>
		/// 商品计量单位组ID。
		/// </summary>
		public int ProductUnitGroupID {
			get { return x.GetInt32("ProductUnitGroupID"); }
			set { x.SetValue("ProductUnitGroupID", value); }
		}

		/// <summary>
		/// 商品计量单位。
		/// </summary>
		public string ProductUnit {
			// The item has no ID field of its own, so only the group ID together with this text
			// tells items apart.
			get { return x.GetString("ProductUnit"); }
			set { x.SetValue("ProductUnit", value); }
		}

	}

}
