/*
 * Defines a serializable product category entity that reads and writes each field through x. Each
 * key is a string equal to the property name, and GetInt32 or GetString is chosen to match the
 * property type. The tree fields ParentID, NodeLevel, IsLeaf and FullPath are stored
 * independently. Setting one leaves the others unchanged, so the class does nothing to keep them
 * consistent.
 */
using System;
using Leopard.Data;

namespace SolroTia.Core {
	/// <summary>
	/// 商品类型。
	/// </summary>
	[Serializable]
	public class BSC_ProductCategory : BaseEntity {

		/// <summary>
		/// 构造函数。
		/// </summary>
		public BSC_ProductCategory() {
			x.Init("BSC_ProductCategory");
		}

		/// <summary>
		/// 数据域ID。
		/// </summary>
		public int DomainID {
			get { return x.GetInt32("DomainID"); }
			set { x.SetValue("DomainID", value); }
		}

		/// <summary>
		/// 商品类型ID。
		/// </summary>
		public int ProductCategoryID {
			get { return x.GetInt32("ProductCategoryID"); }
			set { x.SetValue("ProductCategoryID", value); }
		}

		/// <summary>
		/// 商品类型名称。
		/// </summary>
		public string ProductCategoryName {
			get { return x.GetString("ProductCategoryName"); }
			set { x.SetValue("ProductCategoryName", value); }
		}

		/// <summary>
		/// 上级商品类型ID。
		/// </summary>
		public int ParentID {
			get { return x.GetInt32("ParentID"); }
			set { x.SetValue("ParentID", value); }
		}

		/// <summary>
		/// 节点层级。
		/// </summary>
		public int NodeLevel {
			get { return x.GetInt32("NodeLevel"); }
			set { x.SetValue("NodeLevel", value); }
		}

		/// <summary>
		/// 是否叶子节点。
		/// </summary>
		public int IsLeaf {
			// IsLeaf is an int, not a bool, so callers compare it with numbers rather than true or
			// false.
			get { return x.GetInt32("IsLeaf"); }
			set { x.SetValue("IsLeaf", value); }
		}

		/// <summary>
		/// 排列序号。
		/// </summary>
		public int ProductCategoryOrder {
			// Ordering here uses the key ProductCategoryOrder, not OrderNo as in BSC_Branch, so
			// any shared sorting code must use the right name.
			get { return x.GetInt32("ProductCategoryOrder"); }
			set { x.SetValue("ProductCategoryOrder", value); }
		}

		/// <summary>
		/// 商品类型全路径。
		/// </summary>
		public string FullPath {
			get { return x.GetString("FullPath"); }
			set { x.SetValue("FullPath", value); }
		}

		/// <summary>
		/// 规格选择方式。
		/// </summary>
		public int SelectorType {
			get { return x.GetInt32("SelectorType"); }
			set { x.SetValue("SelectorType", value); }
		}

		/// <summary>
		/// 商品单位分组ID。
		/// </summary>
		public int ProductUnitGroupID {
			get { return x.GetInt32("ProductUnitGroupID"); }
			set { x.SetValue("ProductUnitGroupID", value); }
		}

	}

}
