/*
 * Represents a node in a tree of image categories, with ParentID pointing to the parent node and
 * FullPath, NodeLevel and IsLeaf stored alongside it. Nothing here keeps those three in step with
 * ParentID. Each property reads through a typed x getter and writes through x.SetValue under its
 * own name.
 */
using System;
using Leopard.Data;

namespace SolroTia.PSIF.Core
{
	/// <summary>
	/// 微信图片类型
	/// </summary>
	[Serializable]
	public class WX_ImageCategory : BaseEntity
	{
		public WX_ImageCategory()
		{
			x.Init("WX_ImageCategory");
		}

		#region Model
		/// <summary>
		/// 微信图片类型ID
		/// </summary>
		public int WeiXinImageCategoryID
		{
			get { return x.GetInt32("WeiXinImageCategoryID"); }
			set { x.SetValue("WeiXinImageCategoryID", value); }
		}
		/// <summary>
		/// 微信图片类型名称
		/// </summary>
		public string WeiXinImageCategoryName
		{
			get { return x.GetString("WeiXinImageCategoryName"); }
			set { x.SetValue("WeiXinImageCategoryName", value); }
		}
		/// <summary>
		/// 上级类型ID
		/// </summary>
		public int ParentID
		{
			get { return x.GetInt32("ParentID"); }
			set { x.SetValue("ParentID", value); }
		}
		/// <summary>
		/// 是否叶子节点
		/// </summary>
		public int IsLeaf
		{
			// An int rather than a bool, so any integer can be stored.
			get { return x.GetInt32("IsLeaf"); }
			set { x.SetValue("IsLeaf", value); }
		}
		/// <summary>
		/// 全路径
		/// </summary>
		public string FullPath
		{
			get { return x.GetString("FullPath"); }
			set { x.SetValue("FullPath", value); }
		}
		/// <summary>
		/// 层级
		/// </summary>
		public int NodeLevel
		{
			get { return x.GetInt32("NodeLevel"); }
			set { x.SetValue("NodeLevel", value); }
		}
		#endregion Model
	}
}
