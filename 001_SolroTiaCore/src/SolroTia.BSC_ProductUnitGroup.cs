/*
 * Names a group of measurement units by ProductUnitGroupID and ProductUnitGroupName within a
 * DomainID. Each property forwards to x under its own name, using GetInt32 or GetString to match
 * the declared type.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using Leopard.Data;

namespace SolroTia.Core {
	/// <summary>
	/// 商品计量单位组。
	/// </summary>
	[Serializable]
	public class BSC_ProductUnitGroup : BaseEntity {

		/// <summary>
		/// 构造函数。
		/// </summary>
		public BSC_ProductUnitGroup() {
			x.Init("BSC_ProductUnitGroup");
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
			// Group item entries carry this same ID in their own ProductUnitGroupID field.
			get { return x.GetInt32("ProductUnitGroupID"); }
			set { x.SetValue("ProductUnitGroupID", value); }
		}

		/// <summary>
		/// 商品计量单位组名称。
		/// </summary>
		public string ProductUnitGroupName {
			get { return x.GetString("ProductUnitGroupName"); }
			set { x.SetValue("ProductUnitGroupName", value); }
		}

	}

}
