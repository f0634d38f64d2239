using System;
using Leopard.Data;

namespace SolroTia.Core {
	/// <summary>
	/// 商品类型关联品牌。
	/// </summary>
	[Serializable]
	public class BSC_ProductCategoryBrand : BaseEntity {

		/// <summary>
		/// 构造函数。
		/// </summary>
		public BSC_ProductCategoryBrand() {
			x.Init("BSC_ProductCategoryBrand");
		}

		/// <summary>
		/// 数据域ID。
		/// </summary>
		public int DomainID {
			get { return x.GetInt32("DomainID"); }
			set { x.SetValue("DomainID", value); }
		}

		/// <summary>
		/// 商品类型ID。
		/// </summary>
		public int ProductCategoryID {
			get { return x.GetInt32("ProductCategoryID"); }
			set { x.SetValue("ProductCategoryID", value); }
		}

		/// <summary>
		/// 商品品牌ID。
		/// </summary>
		public int ProductBrandID {
			get { return x.GetInt32("ProductBrandID"); }
			set { x.SetValue("ProductBrandID", value); }
		}

		/// <summary>
		/// 商品类型(品牌查询的过滤条件)。
		/// </summary>
		public string ProductCategory {
			get { return x.GetString("ProductCategory"); }
			set { x.SetValue("ProductCategory", value); }
		}

	}

}
