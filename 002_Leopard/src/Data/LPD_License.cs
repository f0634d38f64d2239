/*
 * Entity for the LPD_License table; each of its three properties forwards by column name to the
 * helper x, which the constructor binds to that table.
 */
using System;
namespace Leopard.Data
{
	/// <summary>
	/// LPD_License
	/// </summary>
	[Serializable]
	public class LPD_License : BaseEntity
	{
		public LPD_License() {
			x.Init("LPD_License");
		}
		#region Model
		public int DomainID {
			get { return x.GetInt32("DomainID"); }
			set { x.SetValue("DomainID", value); }
		}
		public string ClientName {
			get { return x.GetString("ClientName"); }
			set { x.SetValue("ClientName", value); }
		}
		public string LicenseData {
			get { return x.GetString("LicenseData"); }
			set { x.SetValue("LicenseData", value); }
		}
		#endregion Model

	}
}
