/*
 * Stores the state of a named counter for a domain: its current, start and maximum values, and its
 * recycle settings with the last recycle date. The class only passes each value to and from x
 * under its own name; it does not advance CurrentValue, and it does not reset it when MaxValue or
 * a recycle point is reached.
 */
using System;
namespace Leopard.Data
{
	/// <summary>
	/// LPD_Sequence
	/// </summary>
	[Serializable]
	public class LPD_Sequence : BaseEntity
	{
		public LPD_Sequence() {
			x.Init("LPD_Sequence");
		}
		#region Model
		public int DomainID {
			get { return x.GetInt32("DomainID"); }
			set { x.SetValue("DomainID", value); }
		}
		public string SequenceCode {
			get { return x.GetString("SequenceCode"); }
			set { x.SetValue("SequenceCode", value); }
		}
		public string SequenceName {
			get { return x.GetString("SequenceName"); }
			set { x.SetValue("SequenceName", value); }
		}
		public string SequenceText {
			get { return x.GetString("SequenceText"); }
			set { x.SetValue("SequenceText", value); }
		}
		public int CurrentValue {
			get { return x.GetInt32("CurrentValue"); }
			set { x.SetValue("CurrentValue", value); }
		}
		public int StartValue {
			get { return x.GetInt32("StartValue"); }
			set { x.SetValue("StartValue", value); }
		}
		public int MaxValue {
			get { return x.GetInt32("MaxValue"); }
			set { x.SetValue("MaxValue", value); }
		}
		public int RecycleFlag {
			get { return x.GetInt32("RecycleFlag"); }
			set { x.SetValue("RecycleFlag", value); }
		}
		public int RecycleCount {
			get { return x.GetInt32("RecycleCount"); }
			set { x.SetValue("RecycleCount", value); }
		}
		public int RecycleUnit {
			get { return x.GetInt32("RecycleUnit"); }
			set { x.SetValue("RecycleUnit", value); }
		}
		/// <summary>
		/// RecycleLastDate is read and written as a string, not a DateTime, unlike the date fields
		/// in the send request and operation log classes.
		/// </summary>
		public string RecycleLastDate {
			get { return x.GetString("RecycleLastDate"); }
			set { x.SetValue("RecycleLastDate", value); }
		}
		#endregion Model

	}
}
