/*
 * Links a product and its spec to a sales order through OrderID, carrying no quantity or price.
 * Every property reads through a typed x getter and writes through x.SetValue keyed by its name.
 */
using System;
using Leopard.Data;

namespace SolroTia.PSIF.Core
{
	/// <summary>
	/// 销售订单明细
	/// </summary>
	[Serializable]
	public class SLS_OrderItem : BaseEntity
	{
		public SLS_OrderItem()
		{
			// The key given to x.Init matches the class name.
			x.Init("SLS_OrderItem");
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
		/// 销售订单ID
		/// </summary>
		public int OrderID
		{
			get { return x.GetInt32("OrderID"); }
			set { x.SetValue("OrderID", value); }
		}
		/// <summary>
		/// 商品ID
		/// </summary>
		public int ProductID
		{
			get { return x.GetInt32("ProductID"); }
			set { x.SetValue("ProductID", value); }
		}
		/// <summary>
		/// 商品规格ID
		/// </summary>
		public int ProductSpecID
		{
			get { return x.GetInt32("ProductSpecID"); }
			set { x.SetValue("ProductSpecID", value); }
		}
		#endregion Model
	}
}
