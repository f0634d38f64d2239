using System;
using Leopard.Data;

namespace SolroTia.Core {
	/// <summary>
	/// 商品类型SKU配置。
	/// </summary>
	[Serializable]
	public class BSC_ProductCategorySkuConfig : BaseEntity {

		/// <summary>
		/// 构造函数。
		/// </summary>
		public BSC_ProductCategorySkuConfig() {
			x.Init("BSC_ProductCategorySkuConfig");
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
		/// 商品SKU参数ID。
		/// </summary>
		public int ProductSkuID {
			get { return x.GetInt32("ProductSkuID"); }
			set { x.SetValue("ProductSkuID", value); }
		}

		/// <summary>
		/// 排列序号。
		/// </summary>
		public int OrderNo {
			get { return x.GetInt32("OrderNo"); }
			set { x.SetValue("OrderNo", value); }
		}

	}

}
