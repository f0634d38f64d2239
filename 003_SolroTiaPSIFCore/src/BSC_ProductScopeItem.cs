/*
 * One row of a product scope: a mode plus category, brand and product IDs, keyed to its scope by
 * ProductScopeID. The constructor passes the class name to x.Init, and each property is read and
 * written through x under a key equal to its name.
 */
using System;
using Leopard.Data;

namespace SolroTia.PSIF.Core
{
	/// <summary>
	/// 商品范围项目
	/// </summary>
	[Serializable]
	public class BSC_ProductScopeItem : BaseEntity
	{
		public BSC_ProductScopeItem()
		{
			x.Init("BSC_ProductScopeItem");
		}

		#region Model
		/// <summary>
		/// 域ID
		/// </summary>
		public int DomainID
		{
			get { return x.GetInt32("DomainID"); }
			set { x.SetValue("DomainID", value); }
		}
		/// <summary>
		/// 商品范围项目ID
		/// </summary>
		public int ProductScopeItemID
		{
			get { return x.GetInt32("ProductScopeItemID"); }
			set { x.SetValue("ProductScopeItemID", value); }
		}
		/// <summary>
		/// 商品范围ID
		/// </summary>
		public int ProductScopeID
		{
			get { return x.GetInt32("ProductScopeID"); }
			set { x.SetValue("ProductScopeID", value); }
		}
		/// <summary>
		/// 项目方式(1包含,2排除)
		/// </summary>
		public int ProductScopeItemMode
		{
			get { return x.GetInt32("ProductScopeItemMode"); }
			// Stored as a raw int; the setter does not restrict the value.
			set { x.SetValue("ProductScopeItemMode", value); }
		}
		/// <summary>
		/// 商品类型ID
		/// </summary>
		public int ProductCategoryID
		{
			get { return x.GetInt32("ProductCategoryID"); }
			// Category, brand and product IDs sit side by side as separate ints; which of them a
			// row uses is left to callers.
			set { x.SetValue("ProductCategoryID", value); }
		}
		/// <summary>
		/// 商品品牌ID
		/// </summary>
		public int ProductBrandID
		{
			get { return x.GetInt32("ProductBrandID"); }
			set { x.SetValue("ProductBrandID", value); }
		}
		/// <summary>
		/// 商品ID
		/// </summary>
		public int ProductID
		{
			get { return x.GetInt32("ProductID"); }
			set { x.SetValue("ProductID", value); }
		}
		#endregion Model
	}
}
