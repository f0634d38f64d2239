/*
 * Describes an express fee row: a company code, an area code list kept as one string, a weight
 * range, and base and increment amounts, all of them doubles. Every property reads through a typed
 * getter on x and writes through x.SetValue, keyed by its own name, so this class applies no fee
 * rule itself.
 */
using System;
namespace Leopard.Data
{
	/// <summary>
	/// LPD_ExpressFee
	/// </summary>
	[Serializable]
	public class LPD_ExpressFee : BaseEntity
	{
		public LPD_ExpressFee() {
			x.Init("LPD_ExpressFee");
		}
		#region Model
		public int DomainID {
			get { return x.GetInt32("DomainID"); }
			set { x.SetValue("DomainID", value); }
		}
		public int ExpressFeeID {
			get { return x.GetInt32("ExpressFeeID"); }
			set { x.SetValue("ExpressFeeID", value); }
		}
		public string ExpressCompanyCode {
			get { return x.GetString("ExpressCompanyCode"); }
			set { x.SetValue("ExpressCompanyCode", value); }
		}
		/// <summary>
		/// AreaCodeList is a single string, and this class does not split it.
		/// </summary>
		public string AreaCodeList {
			get { return x.GetString("AreaCodeList"); }
			set { x.SetValue("AreaCodeList", value); }
		}
		/// <summary>
		/// FromWeight and ToWeight are stored as given; nothing here checks that FromWeight is
		/// below ToWeight.
		/// </summary>
		public double FromWeight {
			get { return x.GetDouble("FromWeight"); }
			set { x.SetValue("FromWeight", value); }
		}
		public double ToWeight {
			get { return x.GetDouble("ToWeight"); }
			set { x.SetValue("ToWeight", value); }
		}
		public double BaseWeight {
			get { return x.GetDouble("BaseWeight"); }
			set { x.SetValue("BaseWeight", value); }
		}
		public double BaseFee {
			get { return x.GetDouble("BaseFee"); }
			set { x.SetValue("BaseFee", value); }
		}
		public double IncreaseWeight {
			get { return x.GetDouble("IncreaseWeight"); }
			set { x.SetValue("IncreaseWeight", value); }
		}
		public double IncreaseFee {
			get { return x.GetDouble("IncreaseFee"); }
			set { x.SetValue("IncreaseFee", value); }
		}
		public string Remark {
			get { return x.GetString("Remark"); }
			set { x.SetValue("Remark", value); }
		}
		#endregion Model

	}
}
