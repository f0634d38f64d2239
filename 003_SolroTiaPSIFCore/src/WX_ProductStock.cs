/*
 * Entity for one stock record of a product, keyed by WeiXinProductStockID and tied to a pair
 * value, a spec and a warehouse. WX_ProductStockChange rows point back at it through a field of
 * the same name.
 */
using System;
using Leopard.Data;

namespace SolroTia.PSIF.Core
{
	/// <summary>
	/// 微信商品库存
	/// </summary>
	[Serializable]
	public class WX_ProductStock : BaseEntity
	{
		public WX_ProductStock()
		{
			x.Init("WX_ProductStock");
		}

		#region Model
		/// <summary>
		/// 微信商品库存ID
		/// </summary>
		public int WeiXinProductStockID
		{
			// An int identifier, unlike the string IDs on the other WX_ entities.
			get { return x.GetInt32("WeiXinProductStockID"); }
			set { x.SetValue("WeiXinProductStockID", value); }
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
		/// 微信SKU对值
		/// </summary>
		public string WeiXinProductSkuPairValue
		{
			get { return x.GetString("WeiXinProductSkuPairValue"); }
			set { x.SetValue("WeiXinProductSkuPairValue", value); }
		}
		/// <summary>
		/// 库存数量
		/// </summary>
		public double Quantity
		{
			// Quantity and FrozenQuantity are separate doubles. Nothing here subtracts one from
			// the other or keeps FrozenQuantity at or below Quantity.
			get { return x.GetDouble("Quantity"); }
			set { x.SetValue("Quantity", value); }
		}
		/// <summary>
		/// 冻结数量
		/// </summary>
		public double FrozenQuantity
		{
			get { return x.GetDouble("FrozenQuantity"); }
			set { x.SetValue("FrozenQuantity", value); }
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
		/// 仓库ID
		/// </summary>
		public int WarehouseID
		{
			get { return x.GetInt32("WarehouseID"); }
			set { x.SetValue("WarehouseID", value); }
		}
		#endregion Model
	}
}
