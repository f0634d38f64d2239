/*
 * Holds one part of a voucher number definition: the VoucherNumberCode it belongs to, its own code
 * and type, its alignment, fill character, length and order, a sequence code, and a text with a
 * format. Each property reads and writes x under its own name, so this class builds no number
 * itself; OrderNo and Length are only stored here.
 */
using System;
namespace Leopard.Data
{
	/// <summary>
	/// LPD_VoucherNumberItem
	/// </summary>
	[Serializable]
	public class LPD_VoucherNumberItem : BaseEntity
	{
		public LPD_VoucherNumberItem() {
			x.Init("LPD_VoucherNumberItem");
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
		public string VoucherNumberItemCode {
			get { return x.GetString("VoucherNumberItemCode"); }
			set { x.SetValue("VoucherNumberItemCode", value); }
		}
		public string VoucherNumberItemType {
			get { return x.GetString("VoucherNumberItemType"); }
			set { x.SetValue("VoucherNumberItemType", value); }
		}
		public string Align {
			get { return x.GetString("Align"); }
			set { x.SetValue("Align", value); }
		}
		/// <summary>
		/// DefaultFillCharacter is a string, so nothing here limits it to one character.
		/// </summary>
		public string DefaultFillCharacter {
			get { return x.GetString("DefaultFillCharacter"); }
			set { x.SetValue("DefaultFillCharacter", value); }
		}
		public int Length {
			get { return x.GetInt32("Length"); }
			set { x.SetValue("Length", value); }
		}
		public int OrderNo {
			get { return x.GetInt32("OrderNo"); }
			set { x.SetValue("OrderNo", value); }
		}
		/// <summary>
		/// SequenceCode has the same name as the code field in the sequence class.
		/// </summary>
		public string SequenceCode {
			get { return x.GetString("SequenceCode"); }
			set { x.SetValue("SequenceCode", value); }
		}
		public string Text {
			get { return x.GetString("Text"); }
			set { x.SetValue("Text", value); }
		}
		public string TextFormat {
			get { return x.GetString("TextFormat"); }
			set { x.SetValue("TextFormat", value); }
		}
		public string Remark {
			get { return x.GetString("Remark"); }
			set { x.SetValue("Remark", value); }
		}
		#endregion Model

	}
}
