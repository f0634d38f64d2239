using System;
using Leopard.Data;

namespace SolroTia.Core {
	/// <summary>
	/// 会计科目。
	/// </summary>
	[Serializable]
	public class FNC_Subject : BaseEntity {

		/// <summary>
		/// 构造函数。
		/// </summary>
		public FNC_Subject() {
			x.Init("FNC_Subject");
		}

		/// <summary>
		/// 数据域ID。
		/// </summary>
		public int DomainID {
			get { return x.GetInt32("DomainID"); }
			set { x.SetValue("DomainID", value); }
		}

		/// <summary>
		/// 科目编号。
		/// </summary>
		public string SubjectNo {
			get { return x.GetString("SubjectNo"); }
			set { x.SetValue("SubjectNo", value); }
		}

		/// <summary>
		/// 科目名称。
		/// </summary>
		public string SubjectName {
			get { return x.GetString("SubjectName"); }
			set { x.SetValue("SubjectName", value); }
		}

		/// <summary>
		/// 上级科目编号。
		/// </summary>
		public string ParentNo {
			get { return x.GetString("ParentNo"); }
			set { x.SetValue("ParentNo", value); }
		}

		/// <summary>
		/// 科目级次。
		/// </summary>
		public int SubjectLevel {
			get { return x.GetInt32("SubjectLevel"); }
			set { x.SetValue("SubjectLevel", value); }
		}

		/// <summary>
		/// 科目类别。
		/// </summary>
		public int SubjectCategory {
			get { return x.GetInt32("SubjectCategory"); }
			set { x.SetValue("SubjectCategory", value); }
		}

		/// <summary>
		/// 增加方借贷标志(D/C)。
		/// </summary>
		public string IncreaseDCFlag {
			get { return x.GetString("IncreaseDCFlag"); }
			set { x.SetValue("IncreaseDCFlag", value); }
		}

		/// <summary>
		/// 余额。
		/// </summary>
		public double Balance {
			get { return x.GetDouble("Balance"); }
			set { x.SetValue("Balance", value); }
		}

	}

}
