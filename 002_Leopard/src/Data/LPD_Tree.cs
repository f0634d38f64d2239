/*
 * Describes one tree definition for a domain: its ID, code, name, type, root ID, data type,
 * maximum and decimal lengths, and a remark. Every property forwards to x under its own name, and
 * no property here holds the tree's items.
 */
using System;
using System.Text;
using System.Data;
using System.Windows.Forms;

namespace Leopard.Data
{
	/// <summary>
	/// LPD_Tree
	/// </summary>
	[Serializable]
	public class LPD_Tree : BaseEntity
	{
		public LPD_Tree() {
			x.Init("LPD_Tree");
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
		public string TreeCode {
			get { return x.GetString("TreeCode"); }
			set { x.SetValue("TreeCode", value); }
		}
		public string TreeName {
			get { return x.GetString("TreeName"); }
			set { x.SetValue("TreeName", value); }
		}
		public int TreeType {
			get { return x.GetInt32("TreeType"); }
			set { x.SetValue("TreeType", value); }
		}
		public int RootID {
			get { return x.GetInt32("RootID"); }
			set { x.SetValue("RootID", value); }
		}
		/// <summary>
		/// DataType here is an int, while the parameter class keeps its DataType as a string, so
		/// values do not carry over directly between the two.
		/// </summary>
		public int DataType {
			get { return x.GetInt32("DataType"); }
			set { x.SetValue("DataType", value); }
		}
		public int MaxLength {
			get { return x.GetInt32("MaxLength"); }
			set { x.SetValue("MaxLength", value); }
		}
		public int DecimalLength {
			get { return x.GetInt32("DecimalLength"); }
			set { x.SetValue("DecimalLength", value); }
		}
		public string Remark {
			get { return x.GetString("Remark"); }
			set { x.SetValue("Remark", value); }
		}
		#endregion Model

	}
}
