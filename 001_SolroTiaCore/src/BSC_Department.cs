using System;
using Leopard.Data;

namespace SolroTia.Core {
	/// <summary>
	/// 部门资料。
	/// </summary>
	[Serializable]
	public class BSC_Department : BaseEntity {

		/// <summary>
		/// 构造函数。
		/// </summary>
		public BSC_Department() {
			x.Init("BSC_Department");
		}

		/// <summary>
		/// 数据域ID。
		/// </summary>
		public int DomainID {
			get { return x.GetInt32("DomainID"); }
			set { x.SetValue("DomainID", value); }
		}

		/// <summary>
		/// 部门ID。
		/// </summary>
		public int DepartmentID {
			get { return x.GetInt32("DepartmentID"); }
			set { x.SetValue("DepartmentID", value); }
		}

		/// <summary>
		/// 部门名称。
		/// </summary>
		public string DepartmentName {
			get { return x.GetString("DepartmentName"); }
			set { x.SetValue("DepartmentName", value); }
		}

	}

}
