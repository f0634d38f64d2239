/*
 * Product master record: identity, category and brand links, spec settings, prices, cost figures,
 * status and audit stamps. The constructor passes the class name to x.Init. Each getter calls the
 * x accessor for its type (GetInt32, GetDouble, GetString, GetDateTime), and each setter calls
 * x.SetValue, both keyed by a string equal to the property name. Setters pass values through as
 * given, so valid ranges for the flags and modes are not enforced here.
 */
using System;
using Leopard.Data;

namespace SolroTia.PSIF.Core
{
	/// <summary>
	/// 商品
	/// </summary>
	[Serializable]
	public class BSC_Product : BaseEntity
	{
		public BSC_Product()
		{
			x.Init("BSC_Product");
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
		/// 商品ID
		/// </summary>
		public int ProductID
		{
			get { return x.GetInt32("ProductID"); }
			set { x.SetValue("ProductID", value); }
		}
		/// <summary>
		/// 商品编号
		/// </summary>
		public string ProductNo
		{
			get { return x.GetString("ProductNo"); }
			set { x.SetValue("ProductNo", value); }
		}
		/// <summary>
		/// 商品名称
		/// </summary>
		public string ProductName
		{
			get { return x.GetString("ProductName"); }
			set { x.SetValue("ProductName", value); }
		}
		/// <summary>
		/// 商品类型ID
		/// </summary>
		public int ProductCategoryID
		{
			get { return x.GetInt32("ProductCategoryID"); }
			set { x.SetValue("ProductCategoryID", value); }
		}
		/// <summary>
		/// 商品品牌ID
		/// </summary>
		public int ProductBrandID
		{
			get { return x.GetInt32("ProductBrandID"); }
			set { x.SetValue("ProductBrandID", value); }
		}
		/// <summary>
		/// 默认规格ID
		/// </summary>
		public int DefaultProductSpecID
		{
			get { return x.GetInt32("DefaultProductSpecID"); }
			// An int spec ID; BSC_ProductSpec carries ProductSpecID and a DefaultFlag of its own,
			// and nothing here keeps the two in step.
			set { x.SetValue("DefaultProductSpecID", value); }
		}
		/// <summary>
		/// 多规格标志
		/// </summary>
		public int MultiSpecFlag
		{
			get { return x.GetInt32("MultiSpecFlag"); }
			// A plain int flag; its allowed values are not checked here.
			set { x.SetValue("MultiSpecFlag", value); }
		}
		/// <summary>
		/// 使用规格价格标志
		/// </summary>
		public int UseSpecPriceFlag
		{
			get { return x.GetInt32("UseSpecPriceFlag"); }
			// Another int flag, independent of MultiSpecFlag in this class.
			set { x.SetValue("UseSpecPriceFlag", value); }
		}
		/// <summary>
		/// 采购价
		/// </summary>
		public double PurchasePrice
		{
			get { return x.GetDouble("PurchasePrice"); }
			// Product-level purchase price; BSC_ProductSpec has its own PurchasePrice double.
			set { x.SetValue("PurchasePrice", value); }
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
		/// 成本计价方式
		/// </summary>
		public int CostPriceMode
		{
			get { return x.GetInt32("CostPriceMode"); }
			// An int mode stored beside four cost price fields; this class does not pick a price
			// by mode.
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
			// Each cost price is a separate double entry; none is derived from another here.
			set { x.SetValue("LastCostPrice", value); }
		}
		/// <summary>
		/// 平均成本价
		/// </summary>
		public double AverageCostPrice
		{
			get { return x.GetDouble("AverageCostPrice"); }
			set { x.SetValue("AverageCostPrice", value); }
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
		/// 拼音助记码
		/// </summary>
		public string WordKey
		{
			get { return x.GetString("WordKey"); }
			// Stored as a string exactly as given; no conversion happens in this class.
			set { x.SetValue("WordKey", value); }
		}
		/// <summary>
		/// 状态
		/// </summary>
		public int Status
		{
			get { return x.GetInt32("Status"); }
			// Status is a plain int with no range check here.
			set { x.SetValue("Status", value); }
		}
		/// <summary>
		/// 创建操作员ID
		/// </summary>
		public int CreateOperatorID
		{
			get { return x.GetInt32("CreateOperatorID"); }
			set { x.SetValue("CreateOperatorID", value); }
		}
		/// <summary>
		/// 创建时间
		/// </summary>
		public DateTime CreateTime
		{
			get { return x.GetDateTime("CreateTime"); }
			// Creation and last-update stamps use GetDateTime, while the operator IDs beside them
			// are ints.
			set { x.SetValue("CreateTime", value); }
		}
		/// <summary>
		/// 最后修改操作员ID
		/// </summary>
		public int LastUpdateOperatorID
		{
			get { return x.GetInt32("LastUpdateOperatorID"); }
			set { x.SetValue("LastUpdateOperatorID", value); }
		}
		/// <summary>
		/// 最后修改时间
		/// </summary>
		public DateTime LastUpdateTime
		{
			get { return x.GetDateTime("LastUpdateTime"); }
			set { x.SetValue("LastUpdateTime", value); }
		}
		/// <summary>
		/// 商品单位
		/// </summary>
		public string ProductUnit
		{
			get { return x.GetString("ProductUnit"); }
			// A string; BSC_ProductSpec has its own ProductUnit.
			set { x.SetValue("ProductUnit", value); }
		}
		/// <summary>
		/// 条码
		/// </summary>
		public string BarCode
		{
			get { return x.GetString("BarCode"); }
			// Stored as a string.
			set { x.SetValue("BarCode", value); }
		}
		/// <summary>
		/// 常用标志
		/// </summary>
		public int CommonFlag
		{
			get { return x.GetInt32("CommonFlag"); }
			set { x.SetValue("CommonFlag", value); }
		}
		/// <summary>
		/// 商品颜色组ID
		/// </summary>
		public int ProductColorGroupID
		{
			get { return x.GetInt32("ProductColorGroupID"); }
			// Colour and size group IDs are separate int entries.
			set { x.SetValue("ProductColorGroupID", value); }
		}
		/// <summary>
		/// 商品尺码组ID
		/// </summary>
		public int ProductSizeGroupID
		{
			get { return x.GetInt32("ProductSizeGroupID"); }
			set { x.SetValue("ProductSizeGroupID", value); }
		}
		#endregion Model
	}
}
