/*
 * Stores a mobile message template for a domain: its code, name and content text, a parameter pair
 * list kept as one string, and enable and status flags. All reads and writes go through x under
 * the property's own name.
 */
using System;
namespace Leopard.Data
{
	/// <summary>
	/// LPD_MobileMessageTemplate
	/// </summary>
	[Serializable]
	public class LPD_MobileMessageTemplate : BaseEntity
	{
		public LPD_MobileMessageTemplate() {
			x.Init("LPD_MobileMessageTemplate");
		}
		#region Model
		public int DomainID {
			get { return x.GetInt32("DomainID"); }
			set { x.SetValue("DomainID", value); }
		}
		public string TemplateCode {
			get { return x.GetString("TemplateCode"); }
			set { x.SetValue("TemplateCode", value); }
		}
		public string TemplateName {
			get { return x.GetString("TemplateName"); }
			set { x.SetValue("TemplateName", value); }
		}
		public string TemplateContent {
			get { return x.GetString("TemplateContent"); }
			set { x.SetValue("TemplateContent", value); }
		}
		/// <summary>
		/// ParameterPairList is one string; this class neither parses the pairs nor applies them to
		/// TemplateContent.
		/// </summary>
		public string ParameterPairList {
			get { return x.GetString("ParameterPairList"); }
			set { x.SetValue("ParameterPairList", value); }
		}
		public int EnableFlag {
			get { return x.GetInt32("EnableFlag"); }
			set { x.SetValue("EnableFlag", value); }
		}
		public int Status {
			get { return x.GetInt32("Status"); }
			set { x.SetValue("Status", value); }
		}
		#endregion Model

	}
}
