/*
 * Links a product and its spec to a purchase order through OrderID, with no quantity or price of
 * its own. The properties read through typed x getters and write through x.SetValue under their
 * own names.
 */
using System;
using Leopard.Data;

namespace SolroTia.PSIF.Core
{
	/// <summary>
	/// 采购订单明细
	/// </summary>
	[Serializable]
	public class PCS_OrderItem : BaseEntity
	{
		public PCS_OrderItem()
		{
			// The key given to x.Init matches the class name.
			x.Init("PCS_OrderItem");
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
		/// 采购订单ID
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
