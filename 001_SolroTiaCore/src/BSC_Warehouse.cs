using System;
using Leopard.Data;

namespace SolroTia.Core {
	/// <summary>
	/// 仓库资料。
	/// </summary>
	[Serializable]
	public class BSC_Warehouse : BaseEntity {

		/// <summary>
		/// 构造函数。
		/// </summary>
		public BSC_Warehouse() {
			x.Init("BSC_Warehouse");
		}

		/// <summary>
		/// 数据域ID。
		/// </summary>
		public int DomainID {
			get { return x.GetInt32("DomainID"); }
			set { x.SetValue("DomainID", value); }
		}

		/// <summary>
		/// 仓库ID。
		/// </summary>
		public int WarehouseID {
			get { return x.GetInt32("WarehouseID"); }
			set { x.SetValue("WarehouseID", value); }
		}

		/// <summary>
		/// 仓库编号。
		/// </summary>
		public string WarehouseNo {
			get { return x.GetString("WarehouseNo"); }
			set { x.SetValue("WarehouseNo", value); }
		}

		/// <summary>
		/// 仓库名称。
		/// </summary>
		public string WarehouseName {
			get { return x.GetString("WarehouseName"); }
			set { x.SetValue("WarehouseName", value); }
		}

		/// <summary>
		/// 助记码。
		/// </summary>
		public string WordKey {
			get { return x.GetString("WordKey"); }
			set { x.SetValue("WordKey", value); }
		}

		/// <summary>
		/// 仓库负责人ID。
		/// </summary>
		public int ManagerID {
			get { return x.GetInt32("ManagerID"); }
			set { x.SetValue("ManagerID", value); }
		}

		/// <summary>
		/// 状态。
		/// </summary>
		public int Status {
			get { return x.GetInt32("Status"); }
			set { x.SetValue("Status", value); }
		}

	}

}
