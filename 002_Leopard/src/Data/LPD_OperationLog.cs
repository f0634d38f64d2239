/*
 * Records one logged operation: the domain, operator ID, operation code, time and a remark, each
 * read from and written to x under its own name.
 */
using System;
namespace Leopard.Data
{
	/// <summary>
	/// LPD_OperationLog
	/// </summary>
	[Serializable]
	public class LPD_OperationLog : BaseEntity
	{
		public LPD_OperationLog() {
			x.Init("LPD_OperationLog");
		}
		#region Model
		public int DomainID {
			get { return x.GetInt32("DomainID"); }
			set { x.SetValue("DomainID", value); }
		}
		public int OperatorID {
			get { return x.GetInt32("OperatorID"); }
			set { x.SetValue("OperatorID", value); }
		}
		public string OperationCode {
			get { return x.GetString("OperationCode"); }
			set { x.SetValue("OperationCode", value); }
		}
		/// <summary>
		/// LogDateTime goes through GetDateTime and is the only field in this class that is neither
		/// a string nor an int.
		/// </summary>
		public DateTime LogDateTime {
			get { return x.GetDateTime("LogDateTime"); }
			set { x.SetValue("LogDateTime", value); }
		}
		public string Remark {
			get { return x.GetString("Remark"); }
			set { x.SetValue("Remark", value); }
		}
		#endregion Model

	}
}
