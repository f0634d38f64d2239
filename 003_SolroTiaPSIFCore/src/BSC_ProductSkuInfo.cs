/*
 * Describes one SKU of a product: its domain, product and SKU IDs, a sort order, and the list of
 * attribute values that define it, stored as one string. Properties use their own names as keys
 * into x.
 */
using System;
using Leopard.Data;
 
namespace SolroTia.PSIF.Core
{
	[System.Serializable]
	public class BSC_ProductSkuInfo : BaseEntity
	{		
		
		public int DomainID
		{
			get { return x.GetInt32("DomainID"); }
			set { x.SetValue("DomainID", value); }
		}
		
		public int ProductID
		{
			get { return x.GetInt32("ProductID"); }
			set { x.SetValue("ProductID", value); }
		}
		
		public int ProductSkuID
		{
			get { return x.GetInt32("ProductSkuID"); }
			set { x.SetValue("ProductSkuID", value); }
		}
		
		public int OrderNo
		{
			get { return x.GetInt32("OrderNo"); }
			set { x.SetValue("OrderNo", value); }
		}
		
		/// <summary>
		/// 产品SKU值列表[{'SkuAttributeID':1,'ProductSkuValueID':11}],同一个产品，各个SKU属性对应的SKU值不能相同
		/// </summary>
		public string ProductSkuValueList
		{
			// The value list stays a plain string here. This class neither parses it nor enforces
			// the per-product uniqueness rule given in the summary.
			get { return x.GetString("ProductSkuValueList"); }
			set { x.SetValue("ProductSkuValueList", value); }
		}
		
		public BSC_ProductSkuInfo()
		{
			x.Init("BSC_ProductSkuInfo");
		}
	}
}
