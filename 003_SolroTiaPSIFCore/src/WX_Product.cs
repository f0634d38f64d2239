/*
 * Holds the WeChat listing details for a product: its WeChat-side ID and name, category, images,
 * purchase limit, shipping setup, location and service flags. ProductID is an int, while
 * WeiXinProductID and WeiXinProductCategoryID are strings, so the local and WeChat identifiers
 * take different forms. Each property reads through a typed x getter and writes through x.SetValue
 * under a key equal to its name. Unlike the inventory and sales entities, it has no DomainID.
 */
using System;
using Leopard.Data;

namespace SolroTia.PSIF.Core
{
	/// <summary>
	/// 微信商品
	/// </summary>
	[Serializable]
	public class WX_Product : BaseEntity
	{
		public WX_Product()
		{
			// Calls x.Init with the class's own name before any property is used.
			x.Init("WX_Product");
		}

		#region Model
		/// <summary>
		/// 商品ID
		/// </summary>
		public int ProductID
		{
			get { return x.GetInt32("ProductID"); }
			set { x.SetValue("ProductID", value); }
		}
		/// <summary>
		/// 微信商品ID
		/// </summary>
		public string WeiXinProductID
		{
			get { return x.GetString("WeiXinProductID"); }
			set { x.SetValue("WeiXinProductID", value); }
		}
		/// <summary>
		/// 微信商品名称
		/// </summary>
		public string WeiXinProductName
		{
			get { return x.GetString("WeiXinProductName"); }
			set { x.SetValue("WeiXinProductName", value); }
		}
		/// <summary>
		/// 微信商品类型ID
		/// </summary>
		public string WeiXinProductCategoryID
		{
			get { return x.GetString("WeiXinProductCategoryID"); }
			set { x.SetValue("WeiXinProductCategoryID", value); }
		}
		/// <summary>
		/// 主图片ID
		/// </summary>
		public int MainImageID
		{
			// MainImageID is a single int, while ImageList holds image IDs in one string.
			get { return x.GetInt32("MainImageID"); }
			set { x.SetValue("MainImageID", value); }
		}
		/// <summary>
		/// 图片ID列表
		/// </summary>
		public string ImageList
		{
			get { return x.GetString("ImageList"); }
			set { x.SetValue("ImageList", value); }
		}
		/// <summary>
		/// 限购数量
		/// </summary>
		public int BuyLimit
		{
			// Stored as an int; no special meaning or range is applied here.
			get { return x.GetInt32("BuyLimit"); }
			set { x.SetValue("BuyLimit", value); }
		}
		/// <summary>
		/// 运费类型
		/// </summary>
		public int DeliveryType
		{
			// DeliveryType, ExpressTemplateID and IsPostFree are stored separately, and nothing
			// here checks that they agree.
			get { return x.GetInt32("DeliveryType"); }
			set { x.SetValue("DeliveryType", value); }
		}
		/// <summary>
		/// 邮费模板ID
		/// </summary>
		public int ExpressTemplateID
		{
			get { return x.GetInt32("ExpressTemplateID"); }
			set { x.SetValue("ExpressTemplateID", value); }
		}
		/// <summary>
		/// 所在国家
		/// </summary>
		public string LocationCountry
		{
			// The location is split into country, province, city and address strings, each stored
			// as given.
			get { return x.GetString("LocationCountry"); }
			set { x.SetValue("LocationCountry", value); }
		}
		/// <summary>
		/// 所在省份
		/// </summary>
		public string LocationProvince
		{
			get { return x.GetString("LocationProvince"); }
			set { x.SetValue("LocationProvince", value); }
		}
		/// <summary>
		/// 所在城市
		/// </summary>
		public string LocationCity
		{
			get { return x.GetString("LocationCity"); }
			set { x.SetValue("LocationCity", value); }
		}
		/// <summary>
		/// 所在地址
		/// </summary>
		public string LocationAddress
		{
			get { return x.GetString("LocationAddress"); }
			set { x.SetValue("LocationAddress", value); }
		}
		/// <summary>
		/// 是否包邮
		/// </summary>
		public int IsPostFree
		{
			// IsPostFree, IsHasReceipt, IsUnderGuaranty and IsSupportReplace are integer flags,
			// not booleans.
			get { return x.GetInt32("IsPostFree"); }
			set { x.SetValue("IsPostFree", value); }
		}
		/// <summary>
		/// 是否提供发票
		/// </summary>
		public int IsHasReceipt
		{
			get { return x.GetInt32("IsHasReceipt"); }
			set { x.SetValue("IsHasReceipt", value); }
		}
		/// <summary>
		/// 是否保修
		/// </summary>
		public int IsUnderGuaranty
		{
			get { return x.GetInt32("IsUnderGuaranty"); }
			set { x.SetValue("IsUnderGuaranty", value); }
		}
		/// <summary>
		/// 是否支持退换货
		/// </summary>
		public int IsSupportReplace
		{
			get { return x.GetInt32("IsSupportReplace"); }
			set { x.SetValue("IsSupportReplace", value); }
		}
		/// <summary>
		/// 微信商品编号
		/// </summary>
		public string WeiXinProductNo
		{
			get { return x.GetString("WeiXinProductNo"); }
			set { x.SetValue("WeiXinProductNo", value); }
		}
		/// <summary>
		/// 条形码
		/// </summary>
		public string BarCode
		{
			get { return x.GetString("BarCode"); }
			set { x.SetValue("BarCode", value); }
		}
		/// <summary>
		/// 常用标志
		/// </summary>
		public int CommonFlag
		{
			// CommonFlag is an integer flag, while WordKey and BarCode are plain strings kept as
			// written.
			get { return x.GetInt32("CommonFlag"); }
			set { x.SetValue("CommonFlag", value); }
		}
		/// <summary>
		/// 助记码
		/// </summary>
		public string WordKey
		{
			get { return x.GetString("WordKey"); }
			set { x.SetValue("WordKey", value); }
		}
		#endregion Model
	}
}
