/*
 * Describes one line of an other stock-out document as a serializable entity, where every property
 * reads and writes through x with a key string equal to the property's name. Getters call the
 * typed reader that matches the C# type: GetInt32 for int and GetDouble for double. Setters call
 * x.SetValue, passing the same key and the new value.
 */
using System;
using Leopard.Data;

namespace SolroTia.PSIF.Core
{
	/// <summary>
	/// 其他出库单明细
	/// </summary>
	[Serializable]
	public class IVT_StockOutItem : BaseEntity
	{
		public IVT_StockOutItem()
		{
			// Calls x.Init with the text IVT_StockOutItem, spelled the same as the class. C# runs
			// this before the new object is returned, so no property can be used earlier.
			x.Init("IVT_StockOutItem");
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
		/// 其他出库单明细ID
		/// </summary>
		public int StockOutItemID
		{
			get { return x.GetInt32("StockOutItemID"); }
			set { x.SetValue("StockOutItemID", value); }
		}
		/// <summary>
		/// 其他出库单ID
		/// </summary>
		public int StockOutID
		{
			get { return x.GetInt32("StockOutID"); }
			set { x.SetValue("StockOutID", value); }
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
		/// 单价
		/// </summary>
		public double Price
		{
			get { return x.GetDouble("Price"); }
			set { x.SetValue("Price", value); }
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
