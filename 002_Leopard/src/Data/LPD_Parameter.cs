/*
 * Describes one configuration parameter for a domain: its name, value and default as strings, plus
 * a data type name, a length, a decimal length, a CanNull flag, a category and a description. Each
 * property maps straight onto x under its own name, so any type or length check against these
 * settings happens outside this class.
 */
using System;
namespace Leopard.Data
{
	/// <summary>
	/// LPD_Parameter
	/// </summary>
	[Serializable]
	public class LPD_Parameter : BaseEntity
	{
		public LPD_Parameter() {
			x.Init("LPD_Parameter");
		}
		#region Model
		public int DomainID {
			get { return x.GetInt32("DomainID"); }
			set { x.SetValue("DomainID", value); }
		}
		public string ParameterName {
			get { return x.GetString("ParameterName"); }
			set { x.SetValue("ParameterName", value); }
		}
		/// <summary>
		/// ParameterValue stays a string whatever DataType says, and converting it is left to the
		/// caller.
		/// </summary>
		public string ParameterValue {
			get { return x.GetString("ParameterValue"); }
			set { x.SetValue("ParameterValue", value); }
		}
		public string DataType {
			get { return x.GetString("DataType"); }
			set { x.SetValue("DataType", value); }
		}
		public int DecimalLength {
			get { return x.GetInt32("DecimalLength"); }
			set { x.SetValue("DecimalLength", value); }
		}
		public string DefaultValue {
			get { return x.GetString("DefaultValue"); }
			set { x.SetValue("DefaultValue", value); }
		}
		public int CanNull {
			get { return x.GetInt32("CanNull"); }
			set { x.SetValue("CanNull", value); }
		}
		public int Length {
			get { return x.GetInt32("Length"); }
			set { x.SetValue("Length", value); }
		}
		public string ParameterCategory {
			get { return x.GetString("ParameterCategory"); }
			set { x.SetValue("ParameterCategory", value); }
		}
		public string ParameterDescription {
			get { return x.GetString("ParameterDescription"); }
			set { x.SetValue("ParameterDescription", value); }
		}
		#endregion Model

	}
}
