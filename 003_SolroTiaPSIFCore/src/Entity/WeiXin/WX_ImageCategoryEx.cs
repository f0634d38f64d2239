using System;
using System.Collections;
using SolroTia.PSIF.Core;

namespace SolroTia.PSIF.Entity.WeiXin
{
	/// <summary>
	/// WX_ImageCategoryEx 微信图片类型扩展类(缓存中的树节点)
	/// </summary>
	public class WX_ImageCategoryEx
	{
		/// <summary>
		/// 微信图片类型
		/// </summary>
		public WX_ImageCategory ImageCategory;
		/// <summary>
		/// 子类型列表(WX_ImageCategoryEx)
		/// </summary>
		public ArrayList Children;

		/// <summary>
		/// 构造函数
		/// </summary>
		public WX_ImageCategoryEx()
		{
			ImageCategory = new WX_ImageCategory();
			Children = new ArrayList();
		}
	}
}
