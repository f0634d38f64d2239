using System;
using System.Data;
using System.Data.SqlClient;
using Leopard.Data;

namespace SolroTia.Core {
	/// <summary>
	/// 终端。
	/// </summary>
	[Serializable]
	public class BSC_Terminal : BaseEntity {

		/// <summary>
		/// 构造函数。
		/// </summary>
		public BSC_Terminal() {
			// Keep this literal matching the class name, because a class rename leaves it as it
			// is.
			x.Init("BSC_Terminal");
		}


		/// <summary>
		/// 数据域ID。
		/// </summary>
		public int DomainID {
			get { return x.GetInt32("DomainID"); }
			set { x.SetValue("DomainID", value); }
		}

		/// <summary>
		/// 终端ID。
		/// </summary>
		public int TerminalID {
			get { return x.GetInt32("TerminalID"); }
			set { x.SetValue("TerminalID", value); }
		}

		/// <summary>
		/// 终端编号。
		/// </summary>
		public string TerminalCode {
			get { return x.GetString("TerminalCode"); }
			set { x.SetValue("TerminalCode", value); }
		}

		/// <summary>
		/// 终端名称。
		/// </summary>
		public string TerminalName {
			get { return x.GetString("TerminalName"); }
			set { x.SetValue("TerminalName", value); }
		}

		/// <summary>
		/// 终端类型。
		/// </summary>
		public int TerminalType {
			// TerminalType is a plain int, and this class defines or checks no allowed values for
			// it.
			get { return x.GetInt32("TerminalType"); }
			set { x.SetValue("TerminalType", value); }
		}

		/// <summary>
		/// 分公司ID。
		/// </summary>
		public int BranchID {
			get { return x.GetInt32("BranchID"); }
			set { x.SetValue("BranchID", value); }
		}

		/// <summary>
		/// 财务账户ID。
		/// </summary>
		public int FinanceAccountID {
			// The finance, warehouse and branch links are held only as int IDs, and this class
			// loads none of them.
			get { return x.GetInt32("FinanceAccountID"); }
			set { x.SetValue("FinanceAccountID", value); }
		}

		/// <summary>
		/// 仓库ID。
		/// </summary>
		public int WarehouseID {
			get { return x.GetInt32("WarehouseID"); }
			set { x.SetValue("WarehouseID", value); }
		}

		/// <summary>
		/// 终端地址。
		/// </summary>
		public string Address {
			get { return x.GetString("Address"); }
			set { x.SetValue("Address", value); }
		}

		/// <summary>
		/// 终端描述。
		/// </summary>
		public string Description {
			get { return x.GetString("Description"); }
			set { x.SetValue("Description", value); }
		}

		/// <summary>
		/// 创建时间。
		/// </summary>
		public DateTime CreateTime {
			// DateTime is a value type, so this getter always returns a DateTime and never null.
			// This differs from the string dates in BSC_Employee.
			get { return x.GetDateTime("CreateTime"); }
			set { x.SetValue("CreateTime", value); }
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
