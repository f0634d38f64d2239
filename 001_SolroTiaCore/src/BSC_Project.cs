using System;
using Leopard.Data;

namespace SolroTia.Core {
	/// <summary>
	/// 项目资料。
	/// </summary>
	[Serializable]
	public class BSC_Project : BaseEntity {

		/// <summary>
		/// 构造函数。
		/// </summary>
		public BSC_Project() {
			x.Init("BSC_Project");
		}

		/// <summary>
		/// 数据域ID。
		/// </summary>
		public int DomainID {
			get { return x.GetInt32("DomainID"); }
			set { x.SetValue("DomainID", value); }
		}

		/// <summary>
		/// 项目ID。
		/// </summary>
		public int ProjectID {
			get { return x.GetInt32("ProjectID"); }
			set { x.SetValue("ProjectID", value); }
		}

		/// <summary>
		/// 项目编号。
		/// </summary>
		public string ProjectNo {
			get { return x.GetString("ProjectNo"); }
			set { x.SetValue("ProjectNo", value); }
		}

		/// <summary>
		/// 项目名称。
		/// </summary>
		public string ProjectName {
			get { return x.GetString("ProjectName"); }
			set { x.SetValue("ProjectName", value); }
		}

		/// <summary>
		/// 项目负责人ID。
		/// </summary>
		public int ManagerID {
			get { return x.GetInt32("ManagerID"); }
			set { x.SetValue("ManagerID", value); }
		}

		/// <summary>
		/// 客户ID。
		/// </summary>
		public int CustomerID {
			get { return x.GetInt32("CustomerID"); }
			set { x.SetValue("CustomerID", value); }
		}

		/// <summary>
		/// 联系人ID。
		/// </summary>
		public int ContactID {
			get { return x.GetInt32("ContactID"); }
			set { x.SetValue("ContactID", value); }
		}

	}

}
