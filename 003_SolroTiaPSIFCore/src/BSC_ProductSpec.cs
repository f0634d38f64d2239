/*
 * One spec of a product, keyed by ProductSpecID and linked to its product by ProductID. It holds
 * the SKU pair text, price, opening stock and stock limits. The constructor passes the class name
 * to x.Init. Each getter calls the x accessor for its type, and each setter calls x.SetValue,
 * keyed by the property name.
 */
using System;
using Leopard.Data;

namespace SolroTia.PSIF.Core
{
	/// <summary>
	/// 商品规格
	/// </summary>
	[Serializable]
	public class BSC_ProductSpec : BaseEntity
	{
		public BSC_ProductSpec()
		{
			x.Init("BSC_ProductSpec");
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
		/// 商品规格ID
		/// </summary>
		public int ProductSpecID
		{
			get { return x.GetInt32("ProductSpecID"); }
			set { x.SetValue("ProductSpecID", value); }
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
		/// 默认规格标志
		/// </summary>
		public int DefaultFlag
		{
			get { return x.GetInt32("DefaultFlag"); }
			// A plain int flag; nothing here ensures only one spec of a product has it set.
			set { x.SetValue("DefaultFlag", value); }
		}
		/// <summary>
		/// 商品SKU对值
		/// </summary>
		public string ProductSkuPairValue
		{
			get { return x.GetString("ProductSkuPairValue"); }
			// Kept as one string; no parsing of the pairs happens in this class.
			set { x.SetValue("ProductSkuPairValue", value); }
		}
		/// <summary>
		/// 采购价
		/// </summary>
		public double PurchasePrice
		{
			get { return x.GetDouble("PurchasePrice"); }
			set { x.SetValue("PurchasePrice", value); }
		}
		/// <summary>
		/// 期初库存数量
		/// </summary>
		public double StockInitQuantity
		{
			get { return x.GetDouble("StockInitQuantity"); }
			// A double, so fractional opening stock is accepted.
			set { x.SetValue("StockInitQuantity", value); }
		}
		/// <summary>
		/// 商品规格描述文本
		/// </summary>
		public string ProductSpecText
		{
			get { return x.GetString("ProductSpecText"); }
			set { x.SetValue("ProductSpecText", value); }
		}
		/// <summary>
		/// 商品单位
		/// </summary>
		public string ProductUnit
		{
			get { return x.GetString("ProductUnit"); }
			set { x.SetValue("ProductUnit", value); }
		}
		/// <summary>
		/// 库存下限
		/// </summary>
		public double StockLowerLimit
		{
			get { return x.GetDouble("StockLowerLimit"); }
			// The lower and upper limits are independent doubles; nothing here requires the lower
			// limit to be at most the upper.
			set { x.SetValue("StockLowerLimit", value); }
		}
		/// <summary>
		/// 库存上限
		/// </summary>
		public double StockUpperLimit
		{
			get { return x.GetDouble("StockUpperLimit"); }
			set { x.SetValue("StockUpperLimit", value); }
		}
		#endregion Model
	}
}
