/*
 * Holds the header of a voucher number definition for a domain: its code, name and type, each read
 * from and written to x under its own name. The item class carries a VoucherNumberCode field of
 * the same name.
 */
using System;
namespace Leopard.Data
{
	/// <summary>
	/// LPD_VoucherNumber
	/// </summary>
	[Serializable]
	public class LPD_VoucherNumber : BaseEntity
	{
		public LPD_VoucherNumber() {
			x.Init("LPD_VoucherNumber");
		}
		#region Model
		public int DomainID {
			get { return x.GetInt32("DomainID"); }
			set { x.SetValue("DomainID", value); }
		}
		public string VoucherNumberCode {
			get { return x.GetString("VoucherNumberCode"); }
			set { x.SetValue("VoucherNumberCode", value); }
		}
		public string VoucherNumberName {
			get { return x.GetString("VoucherNumberName"); }
			set { x.SetValue("VoucherNumberName", value); }
		}
		public string VoucherNumberType {
			get { return x.GetString("VoucherNumberType"); }
			set { x.SetValue("VoucherNumberType", value); }
		}
		#endregion Model

	}
}
