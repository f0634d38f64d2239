/*
 * Entity for the LPD_Role table; each property gets or sets its same-named column through the
 * helper x bound in the constructor.
 */
using System;
namespace Leopard.Data
{
	/// <summary>
	/// LPD_Role
	/// </summary>
	[Serializable]
	public class LPD_Role : BaseEntity
	{
		public LPD_Role() {
			x.Init("LPD_Role");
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
		public string RoleName {
			get { return x.GetString("RoleName"); }
			set { x.SetValue("RoleName", value); }
		}
		#endregion Model

	}
}
