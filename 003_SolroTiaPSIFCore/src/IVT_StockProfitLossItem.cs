/*
 * Holds one line of a stock loss-or-overflow document as a serializable entity. Each property
 * reads through a typed x getter and writes through x.SetValue, keyed by the property's own name.
 * Unlike the stock-out line it stores no Price, only a Quantity against a product and spec.
 */
using System;
using Leopard.Data;

namespace SolroTia.PSIF.Core
{
	/// <summary>
	/// 库存报损报溢明细
	/// </summary>
	[Serializable]
	public class IVT_StockProfitLossItem : BaseEntity
	{
		public IVT_StockProfitLossItem()
		{
			// The key given to x.Init matches the class name, as in the other entities of this
			// namespace.
			x.Init("IVT_StockProfitLossItem");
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
		/// 报损报溢明细ID
		/// </summary>
		public int StockProfitLossItemID
		{
			get { return x.GetInt32("StockProfitLossItemID"); }
			set { x.SetValue("StockProfitLossItemID", value); }
		}
		/// <summary>
		/// 报损报溢单ID
		/// </summary>
		public int StockProfitLossID
		{
			get { return x.GetInt32("StockProfitLossID"); }
			set { x.SetValue("StockProfitLossID", value); }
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
			set { x.SetValue("Quantity", value); }
		}
		/// <summary>
		/// 状态
		/// </summary>
		public int Status
		{
			get { return x.GetInt32("Status"); }
			set { x.SetValue("Status", value); }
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
