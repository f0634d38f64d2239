/*
 * Holds one area record (code, name, level and parent code), and every read and write goes through
 * x, keyed by the property's own name.
 */
using System;
namespace Leopard.Data
{
	/// <summary>
	/// LPD_AreaInfo
	/// </summary>
	[Serializable]
	public class LPD_AreaInfo : BaseEntity
	{
		/// <summary>
		/// The constructor hands the class's own name to x.Init before any property is used.
		/// </summary>
		public LPD_AreaInfo() {
			x.Init("LPD_AreaInfo");
		}
		#region Model

		public string AreaCode {
			get { return x.GetString("AreaCode"); }
			set { x.SetValue("AreaCode", value); }
		}
		public string AreaName {
			get { return x.GetString("AreaName"); }
			set { x.SetValue("AreaName", value); }
		}
		public int AreaLevel {
			get { return x.GetInt32("AreaLevel"); }
			set { x.SetValue("AreaLevel", value); }
		}
		public string ParentCode {
			get { return x.GetString("ParentCode"); }
			set { x.SetValue("ParentCode", value); }
		}
		#endregion Model
	}
}
