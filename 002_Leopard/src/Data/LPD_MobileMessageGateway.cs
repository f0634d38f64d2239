/*
 * Holds one mobile message gateway entry for a domain: its code, name, address, account name and
 * password, a default flag and a status. Each property is a pass-through to x, keyed by its own
 * name, and the integer flags are read back through GetInt32.
 */
using System;
namespace Leopard.Data
{
	/// <summary>
	/// LPD_MobileMessageGateway
	/// </summary>
	[Serializable]
	public class LPD_MobileMessageGateway : BaseEntity
	{
		public LPD_MobileMessageGateway() {
			x.Init("LPD_MobileMessageGateway");
		}
		#region Model
		public int DomainID {
			get { return x.GetInt32("DomainID"); }
			set { x.SetValue("DomainID", value); }
		}
		public string GatewayCode {
			get { return x.GetString("GatewayCode"); }
			set { x.SetValue("GatewayCode", value); }
		}
		public string GatewayName {
			get { return x.GetString("GatewayName"); }
			set { x.SetValue("GatewayName", value); }
		}
		public string GatewayAddress {
			get { return x.GetString("GatewayAddress"); }
			set { x.SetValue("GatewayAddress", value); }
		}
		public string AccountName {
			get { return x.GetString("AccountName"); }
			set { x.SetValue("AccountName", value); }
		}
		public string AccountPassword {
			get { return x.GetString("AccountPassword"); }
			set { x.SetValue("AccountPassword", value); }
		}
		/// <summary>
		/// DefaultFlag is a plain int, so nothing here stops several gateways in one domain from
		/// holding the same value.
		/// </summary>
		public int DefaultFlag {
			get { return x.GetInt32("DefaultFlag"); }
			set { x.SetValue("DefaultFlag", value); }
		}
		public int Status {
			get { return x.GetInt32("Status"); }
			set { x.SetValue("Status", value); }
		}
		#endregion Model

	}
}
