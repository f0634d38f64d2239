using System;
using Leopard.Data;

namespace SolroTia.Core {
	/// <summary>
	/// 机构资料。
	/// </summary>
	[Serializable]
	public class BSC_Branch : BaseEntity {

		/// <summary>
		/// 构造函数。
		/// </summary>
		public BSC_Branch() {
			x.Init("BSC_Branch");
		}

		/// <summary>
		/// 数据域ID。
		/// </summary>
		public int DomainID {
			get { return x.GetInt32("DomainID"); }
			set { x.SetValue("DomainID", value); }
		}

		/// <summary>
		/// 机构ID。
		/// </summary>
		public int BranchID {
			get { return x.GetInt32("BranchID"); }
			set { x.SetValue("BranchID", value); }
		}

		/// <summary>
		/// 机构名称。
		/// </summary>
		public string BranchName {
			get { return x.GetString("BranchName"); }
			set { x.SetValue("BranchName", value); }
		}

		/// <summary>
		/// 上级机构ID。
		/// </summary>
		public int ParentID {
			get { return x.GetInt32("ParentID"); }
			set { x.SetValue("ParentID", value); }
		}

		/// <summary>
		/// 节点层级。
		/// </summary>
		public int NodeLevel {
			get { return x.GetInt32("NodeLevel"); }
			set { x.SetValue("NodeLevel", value); }
		}

		/// <summary>
		/// 是否叶子节点。
		/// </summary>
		public int IsLeaf {
			get { return x.GetInt32("IsLeaf"); }
			set { x.SetValue("IsLeaf", value); }
		}

		/// <summary>
		/// 排列序号。
		/// </summary>
		public int OrderNo {
			get { return x.GetInt32("OrderNo"); }
			set { x.SetValue("OrderNo", value); }
		}

		/// <summary>
		/// 机构全路径。
		/// </summary>
		public string FullPath {
			get { return x.GetString("FullPath"); }
			set { x.SetValue("FullPath", value); }
		}

		/// <summary>
		/// 默认仓库ID。
		/// </summary>
		public int WarehouseID {
			get { return x.GetInt32("WarehouseID"); }
			set { x.SetValue("WarehouseID", value); }
		}

		/// <summary>
		/// 默认财务账户ID。
		/// </summary>
		public int FinanceAccountID {
			get { return x.GetInt32("FinanceAccountID"); }
			set { x.SetValue("FinanceAccountID", value); }
		}

	}

}
