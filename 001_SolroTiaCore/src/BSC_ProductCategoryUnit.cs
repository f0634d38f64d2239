using System;
using Leopard.Data;

namespace SolroTia.Core {
	/// <summary>
	/// 商品类型关联商品单位。
	/// </summary>
	[Serializable]
	public class BSC_ProductCategoryUnit : BaseEntity {

		/// <summary>
		/// 构造函数。
		/// </summary>
		public BSC_ProductCategoryUnit() {
			x.Init("BSC_ProductCategoryUnit");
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
		/// 商品单位。
		/// </summary>
		public string ProductUnit {
			get { return x.GetString("ProductUnit"); }
			set { x.SetValue("ProductUnit", value); }
		}

	}

}
