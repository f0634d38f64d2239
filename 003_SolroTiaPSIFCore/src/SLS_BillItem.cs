/*
 * Holds one line of a sales document: quantity, list price, discount, actual price, cost and
 * profit for a product spec drawn from a stock batch. Each property reads through a typed x getter
 * and writes through x.SetValue under its own name. No pricing value here is derived from another,
 * so the code that fills a line keeps them in step.
 */
using System;
using Leopard.Data;

namespace SolroTia.PSIF.Core
{
	/// <summary>
	/// 销售单明细
	/// </summary>
	[Serializable]
	public class SLS_BillItem : BaseEntity
	{
		public SLS_BillItem()
		{
			// Calls x.Init with the class's own name before any property is used.
			x.Init("SLS_BillItem");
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
		/// 销售单明细ID
		/// </summary>
		public int BillItemID
		{
			get { return x.GetInt32("BillItemID"); }
			set { x.SetValue("BillItemID", value); }
		}
		/// <summary>
		/// 销售单ID
		/// </summary>
		public int BillID
		{
			get { return x.GetInt32("BillID"); }
			set { x.SetValue("BillID", value); }
		}
		/// <summary>
		/// 机构ID(同销售单)
		/// </summary>
		public int BranchID
		{
			get { return x.GetInt32("BranchID"); }
			set { x.SetValue("BranchID", value); }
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
		/// 库存批次ID
		/// </summary>
		public int ProductStockDetailID
		{
			// Points the line at a specific stock batch, not only at the product spec.
			get { return x.GetInt32("ProductStockDetailID"); }
			set { x.SetValue("ProductStockDetailID", value); }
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
		/// 销售价
		/// </summary>
		public double SalesPrice
		{
			get { return x.GetDouble("SalesPrice"); }
			set { x.SetValue("SalesPrice", value); }
		}
		/// <summary>
		/// 折扣
		/// </summary>
		public double Agio
		{
			// Agio and AgioAmount are stored separately. Setting a discount here does not change
			// AgioAmount or ActualPrice.
			get { return x.GetDouble("Agio"); }
			set { x.SetValue("Agio", value); }
		}
		/// <summary>
		/// 折扣额
		/// </summary>
		public double AgioAmount
		{
			get { return x.GetDouble("AgioAmount"); }
			set { x.SetValue("AgioAmount", value); }
		}
		/// <summary>
		/// 实际单价
		/// </summary>
		public double ActualPrice
		{
			get { return x.GetDouble("ActualPrice"); }
			set { x.SetValue("ActualPrice", value); }
		}
		/// <summary>
		/// 金额
		/// </summary>
		public double Amount
		{
			// Amount is stored, not computed. For example, ActualPrice 9 and Quantity 3 do not by
			// themselves make Amount 27 here.
			get { return x.GetDouble("Amount"); }
			set { x.SetValue("Amount", value); }
		}
		/// <summary>
		/// 成本价
		/// </summary>
		public double CostPrice
		{
			get { return x.GetDouble("CostPrice"); }
			set { x.SetValue("CostPrice", value); }
		}
		/// <summary>
		/// 成本金额
		/// </summary>
		public double CostAmount
		{
			get { return x.GetDouble("CostAmount"); }
			set { x.SetValue("CostAmount", value); }
		}
		/// <summary>
		/// 毛利
		/// </summary>
		public double Profit
		{
			// Profit and ProfitRate are set by the caller. Nothing here subtracts CostAmount from
			// Amount.
			get { return x.GetDouble("Profit"); }
			set { x.SetValue("Profit", value); }
		}
		/// <summary>
		/// 毛利率
		/// </summary>
		public double ProfitRate
		{
			get { return x.GetDouble("ProfitRate"); }
			set { x.SetValue("ProfitRate", value); }
		}
		/// <summary>
		/// 促销信息
		/// </summary>
		public string PromotionInfo
		{
			// Free text, read back through GetString as written.
			get { return x.GetString("PromotionInfo"); }
			set { x.SetValue("PromotionInfo", value); }
		}
		/// <summary>
		/// 手工改价标志
		/// </summary>
		public int ManualFlag
		{
			// ManualFlag, LimitSalesFlag and LargessFlag are plain integers, not booleans, so any
			// integer can be stored.
			get { return x.GetInt32("ManualFlag"); }
			set { x.SetValue("ManualFlag", value); }
		}
		/// <summary>
		/// 限购标志
		/// </summary>
		public int LimitSalesFlag
		{
			get { return x.GetInt32("LimitSalesFlag"); }
			set { x.SetValue("LimitSalesFlag", value); }
		}
		/// <summary>
		/// 赠品标志
		/// </summary>
		public int LargessFlag
		{
			get { return x.GetInt32("LargessFlag"); }
			set { x.SetValue("LargessFlag", value); }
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
