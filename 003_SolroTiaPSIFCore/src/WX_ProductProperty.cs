/*
 * Entity linking a product, by its integer ProductID, to one property and one property value
 * identified by string IDs, stored through x by field name.
 */
using System;
using Leopard.Data;

namespace SolroTia.PSIF.Core
{
	/// <summary>
	/// 微信商品属性
	/// </summary>
	[Serializable]
	public class WX_ProductProperty : BaseEntity
	{
		public WX_ProductProperty()
		{
			x.Init("WX_ProductProperty");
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
		/// 微信属性ID
		/// </summary>
		public string WeiXinProductPropertyID
		{
			// One product with several properties needs several rows sharing its ProductID, and
			// nothing here limits how many.
			get { return x.GetString("WeiXinProductPropertyID"); }
			set { x.SetValue("WeiXinProductPropertyID", value); }
		}
		/// <summary>
		/// 微信属性值ID
		/// </summary>
		public string WeiXinProductPropertyValueID
		{
			get { return x.GetString("WeiXinProductPropertyValueID"); }
			set { x.SetValue("WeiXinProductPropertyValueID", value); }
		}
		#endregion Model
	}
}
