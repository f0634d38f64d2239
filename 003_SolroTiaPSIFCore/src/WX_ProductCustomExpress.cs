/*
 * Entity holding one freight charge for a product and an express type, read and written through x
 * by field name.
 */
using System;
using Leopard.Data;

namespace SolroTia.PSIF.Core
{
	/// <summary>
	/// 微信商品自定义运费
	/// </summary>
	[Serializable]
	public class WX_ProductCustomExpress : BaseEntity
	{
		public WX_ProductCustomExpress()
		{
			x.Init("WX_ProductCustomExpress");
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
		/// 快递类型
		/// </summary>
		public int ExpressType
		{
			get { return x.GetInt32("ExpressType"); }
			set { x.SetValue("ExpressType", value); }
		}
		/// <summary>
		/// 运费
		/// </summary>
		public double Price
		{
			// Price is kept as a double, so sums of freight charges can pick up binary rounding.
			get { return x.GetDouble("Price"); }
			set { x.SetValue("Price", value); }
		}
		#endregion Model
	}
}
