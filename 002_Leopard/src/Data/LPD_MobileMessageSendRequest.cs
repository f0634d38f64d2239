/*
 * Represents one request to send a mobile message: the gateway, a list of phones held in one
 * string, the content, the send time, the operator, the error text and the status, plus a message
 * number with an index and a count. Every property passes through x under its own name, and
 * SendTime is the only value read back as a DateTime.
 */
using System;
namespace Leopard.Data
{
	/// <summary>
	/// LPD_MobileMessageSendRequest
	/// </summary>
	[Serializable]
	public class LPD_MobileMessageSendRequest : BaseEntity
	{
		public LPD_MobileMessageSendRequest() {
			x.Init("LPD_MobileMessageSendRequest");
		}
		#region Model
		public int DomainID {
			get { return x.GetInt32("DomainID"); }
			set { x.SetValue("DomainID", value); }
		}
		public string MobileMessageNo {
			get { return x.GetString("MobileMessageNo"); }
			set { x.SetValue("MobileMessageNo", value); }
		}
		/// <summary>
		/// MobileMessageIndex and MobileMessageCount are independent ints, and nothing here keeps
		/// the index within the count.
		/// </summary>
		public int MobileMessageIndex {
			get { return x.GetInt32("MobileMessageIndex"); }
			set { x.SetValue("MobileMessageIndex", value); }
		}
		public int MobileMessageCount {
			get { return x.GetInt32("MobileMessageCount"); }
			set { x.SetValue("MobileMessageCount", value); }
		}
		public string GatewayCode {
			get { return x.GetString("GatewayCode"); }
			set { x.SetValue("GatewayCode", value); }
		}
		public string MobilePhoneList {
			get { return x.GetString("MobilePhoneList"); }
			set { x.SetValue("MobilePhoneList", value); }
		}
		public string MobileMessageContent {
			get { return x.GetString("MobileMessageContent"); }
			set { x.SetValue("MobileMessageContent", value); }
		}
		public DateTime SendTime {
			get { return x.GetDateTime("SendTime"); }
			set { x.SetValue("SendTime", value); }
		}
		public int OperatorID {
			get { return x.GetInt32("OperatorID"); }
			set { x.SetValue("OperatorID", value); }
		}
		/// <summary>
		/// ErrorInfo and Status are set like any other field, and no rule here ties one to the
		/// other.
		/// </summary>
		public string ErrorInfo {
			get { return x.GetString("ErrorInfo"); }
			set { x.SetValue("ErrorInfo", value); }
		}
		public int Status {
			get { return x.GetInt32("Status"); }
			set { x.SetValue("Status", value); }
		}
		#endregion Model

	}
}
