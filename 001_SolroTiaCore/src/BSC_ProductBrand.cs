/*
 * Defines a serializable product brand entity. Its constructor passes a name to x.Init, and each
 * property reads or writes one value through x. Every key is a string equal to the property's own
 * name.
 */
using System;
using Leopard.Data;

namespace SolroTia.Core {
	/// <summary>
	/// 商品品牌。
	/// </summary>
	[Serializable]
	public class BSC_ProductBrand : BaseEntity {

		/// <summary>
		/// 构造函数。
		/// </summary>
		public BSC_ProductBrand() {
			// This string matches the class name, as in each entity constructor here; renaming the
			// class does not change it.
			x.Init("BSC_ProductBrand");
		}

		/// <summary>
		/// 数据域ID。
		/// </summary>
		public int DomainID {
			get { return x.GetInt32("DomainID"); }
			set { x.SetValue("DomainID", value); }
		}

		/// <summary>
		/// 商品品牌ID。
		/// </summary>
		public int ProductBrandID {
			get { return x.GetInt32("ProductBrandID"); }
			set { x.SetValue("ProductBrandID", value); }
		}

		/// <summary>
		/// 商品品牌编码。
		/// </summary>
		public string ProductBrandCode {
			get { return x.GetString("ProductBrandCode"); }
			set { x.SetValue("ProductBrandCode", value); }
		}

		/// <summary>
		/// 商品品牌名称。
		/// </summary>
		public string ProductBrandName {
			get { return x.GetString("ProductBrandName"); }
			set { x.SetValue("ProductBrandName", value); }
		}

		/// <summary>
		/// 指定商品类型ID。
		/// </summary>
		public int AppointProductCategoryID {
			// Holds a plain int under its own key; nothing in this class checks it against any
			// BSC_ProductCategory.
			get { return x.GetInt32("AppointProductCategoryID"); }
			set { x.SetValue("AppointProductCategoryID", value); }
		}

	}

}
