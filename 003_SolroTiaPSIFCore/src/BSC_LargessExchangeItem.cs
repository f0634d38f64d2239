/*
 * Detail row of a gift exchange: one product spec and its quantity. The row carries
 * LargessExchangeID like the header. The constructor passes the class name to x.Init, and every
 * property is read and written through x under its own name.
 */
using System;
using Leopard.Data;

namespace SolroTia.PSIF.Core
{
	/// <summary>
	/// 会员赠品兑换明细
	/// </summary>
	[Serializable]
	public class BSC_LargessExchangeItem : BaseEntity
	{
		public BSC_LargessExchangeItem()
		{
			x.Init("BSC_LargessExchangeItem");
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
		/// 会员赠品兑换ID
		/// </summary>
		public int LargessExchangeID
		{
			get { return x.GetInt32("LargessExchangeID"); }
			set { x.SetValue("LargessExchangeID", value); }
		}
		/// <summary>
		/// 商品规格ID
		/// </summary>
		public int ProductSpecID
		{
			get { return x.GetInt32("ProductSpecID"); }
			set { x.SetValue("ProductSpecID", value); }
		}
		/// <summary>
		/// 数量
		/// </summary>
		public double Quantity
		{
			get { return x.GetDouble("Quantity"); }
			// A double, so fractional quantities such as 1.5 pass through unchanged.
			set { x.SetValue("Quantity", value); }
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
