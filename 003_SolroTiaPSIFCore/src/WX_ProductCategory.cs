/*
 * Entity that keeps one category record in a field store. Each property passes a fixed field name
 * to x, which reads or writes the value. ParentID, NodeLevel, OrderNo, IsLeaf and FullPath give
 * each record its place under a parent.
 */
using System;
using Leopard.Data;

namespace SolroTia.PSIF.Core
{
	/// <summary>
	/// 微信商品类型
	/// </summary>
	[Serializable]
	public class WX_ProductCategory : BaseEntity
	{
		public WX_ProductCategory()
		{
			// Init names the store WX_ProductCategory before any property touches it. Getters and
			// setters key on string literals, so renaming a property does not rename the field it
			// reads and writes.
			x.Init("WX_ProductCategory");
		}

		#region Model
		/// <summary>
		/// 微信商品类型ID
		/// </summary>
		public string WeiXinProductCategoryID
		{
			get { return x.GetString("WeiXinProductCategoryID"); }
			set { x.SetValue("WeiXinProductCategoryID", value); }
		}
		/// <summary>
		/// 微信商品类型名称
		/// </summary>
		public string WeiXinProductCategoryName
		{
			get { return x.GetString("WeiXinProductCategoryName"); }
			set { x.SetValue("WeiXinProductCategoryName", value); }
		}
		/// <summary>
		/// 上级类型ID
		/// </summary>
		public string ParentID
		{
			get { return x.GetString("ParentID"); }
			set { x.SetValue("ParentID", value); }
		}
		/// <summary>
		/// 层级
		/// </summary>
		public int NodeLevel
		{
			get { return x.GetInt32("NodeLevel"); }
			set { x.SetValue("NodeLevel", value); }
		}
		/// <summary>
		/// 顺序号
		/// </summary>
		public int OrderNo
		{
			get { return x.GetInt32("OrderNo"); }
			set { x.SetValue("OrderNo", value); }
		}
		/// <summary>
		/// 是否叶子节点
		/// </summary>
		public int IsLeaf
		{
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
		#endregion Model
	}
}
