/*
 * Entity for the LPD_RoleRight table; each property gets or sets its same-named column through the
 * helper x, which the constructor binds to that table.
 */
using System;
namespace Leopard.Data
{
	/// <summary>
	/// LPD_RoleRight
	/// </summary>
	[Serializable]
	public class LPD_RoleRight : BaseEntity
	{
		public LPD_RoleRight() {
			x.Init("LPD_RoleRight");
		}
		#region Model
		public int DomainID {
			get { return x.GetInt32("DomainID"); }
			set { x.SetValue("DomainID", value); }
		}
		public string RoleCode {
			get { return x.GetString("RoleCode"); }
			set { x.SetValue("RoleCode", value); }
		}
		public string RightCode {
			get { return x.GetString("RightCode"); }
			set { x.SetValue("RightCode", value); }
		}
		#endregion Model

	}
}
