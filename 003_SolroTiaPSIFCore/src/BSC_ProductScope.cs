/*
 * Named product scope per domain; the scope's rows are BSC_ProductScopeItem entities, which carry
 * the same ProductScopeID. Properties go through x under their own names after the constructor's
 * x.Init call with the class name.
 */
using System;
using Leopard.Data;

namespace SolroTia.PSIF.Core
{
	/// <summary>
	/// 商品范围
	/// </summary>
	[Serializable]
	public class BSC_ProductScope : BaseEntity
	{
		public BSC_ProductScope()
		{
			x.Init("BSC_ProductScope");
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
		/// 商品范围ID
		/// </summary>
		public int ProductScopeID
		{
			get { return x.GetInt32("ProductScopeID"); }
			// BSC_PromotionRule refers to scopes through its condition and implement scope IDs.
			set { x.SetValue("ProductScopeID", value); }
		}
		/// <summary>
		/// 商品范围名称
		/// </summary>
		public string ProductScopeName
		{
			get { return x.GetString("ProductScopeName"); }
			set { x.SetValue("ProductScopeName", value); }
		}
		/// <summary>
		/// 操作员ID
		/// </summary>
		public int OperatorID
		{
			get { return x.GetInt32("OperatorID"); }
			set { x.SetValue("OperatorID", value); }
		}
		#endregion Model
	}
}
