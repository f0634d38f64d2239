/*
 * Stores a word with its head letter and its transliteration, each read from and written to x
 * under its own name; unlike most classes here, it has no DomainID.
 */
using System;
namespace Leopard.Data
{
	/// <summary>
	/// LPD_WordKey
	/// </summary>
	[Serializable]
	public class LPD_WordKey : BaseEntity
	{
		public LPD_WordKey() {
			x.Init("LPD_WordKey");
		}
		#region Model

		public string Word {
			get { return x.GetString("Word"); }
			set { x.SetValue("Word", value); }
		}
		public string HeadLetter {
			get { return x.GetString("HeadLetter"); }
			set { x.SetValue("HeadLetter", value); }
		}
		public string Transliterate {
			get { return x.GetString("Transliterate"); }
			set { x.SetValue("Transliterate", value); }
		}
		#endregion Model
	}
}
