/*
 * Entity for the LPD_DictItem table. Each property gets or sets the column of the same name
 * through the helper x, which the constructor binds to that table name. Integer columns use
 * GetInt32 and text columns use GetString.
 */
using System;
namespace Leopard.Data
{
	/// <summary>
	/// LPD_DictItem
	/// </summary>
	[Serializable]
	public class LPD_DictItem : BaseEntity
	{
		public LPD_DictItem() {
			x.Init("LPD_DictItem");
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
		public string DictItemKey {
			get { return x.GetString("DictItemKey"); }
			set { x.SetValue("DictItemKey", value); }
		}
		public string DictItemValue {
			get { return x.GetString("DictItemValue"); }
			set { x.SetValue("DictItemValue", value); }
		}
		public int DictItemOrder {
			get { return x.GetInt32("DictItemOrder"); }
			set { x.SetValue("DictItemOrder", value); }
		}
		#endregion Model

	}
}
