/*
 * Holds one node of a tree: the owning tree ID, its own ID, key and value strings, its order and
 * level, leaf and node type flags, a parent ID, a remark and a status. Every value goes through x
 * under its own name, so nothing here checks that ParentID, NodeLevel and IsLeaf agree with the
 * other nodes.
 */
using System;
using System.Text;
using System.Data;
using System.Windows.Forms;

namespace Leopard.Data
{
	/// <summary>
	/// LPD_TreeItem
	/// </summary>
	[Serializable]
	public class LPD_TreeItem : BaseEntity
	{
		public LPD_TreeItem() {
			x.Init("LPD_TreeItem");
		}
		#region Model

		public int DomainID {
			get { return x.GetInt32("DomainID"); }
			set { x.SetValue("DomainID", value); }
		}
		public int TreeID {
			get { return x.GetInt32("TreeID"); }
			set { x.SetValue("TreeID", value); }
		}
		public int TreeItemID {
			get { return x.GetInt32("TreeItemID"); }
			set { x.SetValue("TreeItemID", value); }
		}
		public string TreeItemKey {
			get { return x.GetString("TreeItemKey"); }
			set { x.SetValue("TreeItemKey", value); }
		}
		public string TreeItemValue {
			get { return x.GetString("TreeItemValue"); }
			set { x.SetValue("TreeItemValue", value); }
		}
		public int TreeItemOrder {
			get { return x.GetInt32("TreeItemOrder"); }
			set { x.SetValue("TreeItemOrder", value); }
		}
		public int NodeLevel {
			get { return x.GetInt32("NodeLevel"); }
			set { x.SetValue("NodeLevel", value); }
		}
		/// <summary>
		/// IsLeaf is kept as an int, not a bool, and how its values are read is decided outside
		/// this class.
		/// </summary>
		public int IsLeaf {
			get { return x.GetInt32("IsLeaf"); }
			set { x.SetValue("IsLeaf", value); }
		}
		public int NodeType {
			get { return x.GetInt32("NodeType"); }
			set { x.SetValue("NodeType", value); }
		}
		public int ParentID {
			get { return x.GetInt32("ParentID"); }
			set { x.SetValue("ParentID", value); }
		}
		public string Remark {
			get { return x.GetString("Remark"); }
			set { x.SetValue("Remark", value); }
		}
		public int Status {
			get { return x.GetInt32("Status"); }
			set { x.SetValue("Status", value); }
		}
		#endregion Model

	}
}
