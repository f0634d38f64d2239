/*
 * Entity mapped to the LPD_Dict table. The constructor binds the inherited helper x to that table
 * name, and each property reads or writes one column through x by name, so a property's string key
 * must match a column the helper knows. Integer columns go through GetInt32 and text columns
 * through GetString.
 */
using System;
namespace Leopard.Data
{
	/// <summary>
	/// LPD_Dict
	/// </summary>
	[Serializable]
	public class LPD_Dict : BaseEntity
	{
		public LPD_Dict() {
			x.Init("LPD_Dict");
		}
		#region Model
		public int DomainID {
			get { return x.GetInt32("DomainID"); }
			set { x.SetValue("DomainID", value); }
		}
		public string DictCode {
			get { return x.GetString("DictCode"); }
			set { x.SetValue("DictCode", value); }
		}
		public string DictName {
			get { return x.GetString("DictName"); }
			set { x.SetValue("DictName", value); }
		}
		public int DictType {
			get { return x.GetInt32("DictType"); }
			set { x.SetValue("DictType", value); }
		}
		public int DataType {
			get { return x.GetInt32("DataType"); }
			set { x.SetValue("DataType", value); }
		}
		public int LockFlag {
			get { return x.GetInt32("LockFlag"); }
			set { x.SetValue("LockFlag", value); }
		}
		public string DefaultValue {
			get { return x.GetString("DefaultValue"); }
			set { x.SetValue("DefaultValue", value); }
		}
		#endregion Model

	}
}
