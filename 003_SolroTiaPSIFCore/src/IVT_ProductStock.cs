/*
 * Stock values are held per warehouse, product and spec on a serializable entity: on-hand and
 * frozen quantities, a cost-pricing mode, three separate cost prices, a cost amount, a text update
 * date and a status. Each is read and written through x under a key equal to the property name,
 * after the constructor's x.Init call with the type name. Nothing here subtracts FrozenQuantity
 * from Quantity, picks a price by CostPriceMode or computes CostAmount; those values are only
 * stored.
 */
using System;
using Leopard.Data;

namespace SolroTia.PSIF.Core
{
	/// <summary>
	/// 商品库存
	/// </summary>
	[Serializable]
	public class IVT_ProductStock : BaseEntity
	{
		public IVT_ProductStock()
		{
			x.Init("IVT_ProductStock");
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
		/// 商品库存ID
		/// </summary>
		public int ProductStockID
		{
			get { return x.GetInt32("ProductStockID"); }
			set { x.SetValue("ProductStockID", value); }
		}
		/// <summary>
		/// 仓库ID
		/// </summary>
		public int WarehouseID
		{
			get { return x.GetInt32("WarehouseID"); }
			set { x.SetValue("WarehouseID", value); }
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
		/// <summary>
		/// 库存数量
		/// </summary>
		public double Quantity
		{
			get { return x.GetDouble("Quantity"); }
			set { x.SetValue("Quantity", value); }
		}
		/// <summary>
		/// 冻结数量
		/// </summary>
		public double FrozenQuantity
		{
			// FrozenQuantity has its own key and is never subtracted from Quantity in this class,
			// so any available figure is left to the caller.
			get { return x.GetDouble("FrozenQuantity"); }
			set { x.SetValue("FrozenQuantity", value); }
		}
		/// <summary>
		/// 成本计价方式
		/// </summary>
		public int CostPriceMode
		{
			// CostPriceMode is a bare int; this class holds no mapping from its values to the
			// three prices below, and all three are stored whatever the mode.
			get { return x.GetInt32("CostPriceMode"); }
			set { x.SetValue("CostPriceMode", value); }
		}
		/// <summary>
		/// 固定成本价
		/// </summary>
		public double FixedCostPrice
		{
			get { return x.GetDouble("FixedCostPrice"); }
			set { x.SetValue("FixedCostPrice", value); }
		}
		/// <summary>
		/// 最近成本价
		/// </summary>
		public double LastCostPrice
		{
			get { return x.GetDouble("LastCostPrice"); }
			set { x.SetValue("LastCostPrice", value); }
		}
		/// <summary>
		/// 移动平均成本价
		/// </summary>
		public double ShiftAverageCostPrice
		{
			get { return x.GetDouble("ShiftAverageCostPrice"); }
			set { x.SetValue("ShiftAverageCostPrice", value); }
		}
		/// <summary>
		/// 成本金额
		/// </summary>
		public double CostAmount
		{
			// CostAmount is set directly rather than derived: changing Quantity from 4 to 6 leaves
			// CostAmount at whatever value it last held.
			get { return x.GetDouble("CostAmount"); }
			set { x.SetValue("CostAmount", value); }
		}
		/// <summary>
		/// 最后更新日期
		/// </summary>
		public string LastUpdateDate
		{
			// The update date is text, so its format is whatever the caller assigns.
			get { return x.GetString("LastUpdateDate"); }
			set { x.SetValue("LastUpdateDate", value); }
		}
		/// <summary>
		/// 状态
		/// </summary>
		public int Status
		{
			get { return x.GetInt32("Status"); }
			set { x.SetValue("Status", value); }
		}
		#endregion Model
	}
}
