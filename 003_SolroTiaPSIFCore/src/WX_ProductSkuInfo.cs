/*
 * Entity recording one SKU of a product: the SKU ID and its value IDs, read and written through x
 * by field name.
 */
using System;
using Leopard.Data;

namespace SolroTia.PSIF.Core
{
	/// <summary>
	/// 微信商品SKU信息
	/// </summary>
	[Serializable]
	public class WX_ProductSkuInfo : BaseEntity
	{
		public WX_ProductSkuInfo()
		{
			x.Init("WX_ProductSkuInfo");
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
		/// 微信SKU ID
		/// </summary>
		public string WeiXinProductSkuID
		{
			get { return x.GetString("WeiXinProductSkuID"); }
			set { x.SetValue("WeiXinProductSkuID", value); }
		}
		/// <summary>
		/// 微信SKU值ID列表
		/// </summary>
		public string WeiXinProductSkuValueList
		{
			// The value IDs are held together in one string. This class neither splits nor checks
			// it, so its format is whatever the writer used.
			get { return x.GetString("WeiXinProductSkuValueList"); }
			set { x.SetValue("WeiXinProductSkuValueList", value); }
		}
		#endregion Model
	}
}
