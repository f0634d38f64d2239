/*
 * Entity for one detail item of a product, read and written through x by field name.
 */
using System;
using Leopard.Data;

namespace SolroTia.PSIF.Core
{
	/// <summary>
	/// 微信商品详情
	/// </summary>
	[Serializable]
	public class WX_ProductDetail : BaseEntity
	{
		public WX_ProductDetail()
		{
			x.Init("WX_ProductDetail");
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
		/// 详情类型(1图片,2文字)
		/// </summary>
		public int DetailType
		{
			get { return x.GetInt32("DetailType"); }
			set { x.SetValue("DetailType", value); }
		}
		/// <summary>
		/// 图片ID
		/// </summary>
		public int ImageID
		{
			// Nothing here ties ImageID or DetailText to DetailType. Both can be set on any
			// record, and the getters return whatever is stored.
			get { return x.GetInt32("ImageID"); }
			set { x.SetValue("ImageID", value); }
		}
		/// <summary>
		/// 文字
		/// </summary>
		public string DetailText
		{
			get { return x.GetString("DetailText"); }
			set { x.SetValue("DetailText", value); }
		}
		#endregion Model
	}
}
