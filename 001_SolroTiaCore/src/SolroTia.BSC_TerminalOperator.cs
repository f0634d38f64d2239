using System;
using System.Data;
using System.Data.SqlClient;
using Leopard.Data;

namespace SolroTia.Core {
	/// <summary>
	/// 终端操作员。
	/// </summary>
	[Serializable]
	public class BSC_TerminalOperator : BaseEntity {

		/// <summary>
		/// 构造函数。
		/// </summary>
		public BSC_TerminalOperator() {
			// Keep this literal matching the class name when renaming.
			x.Init("BSC_TerminalOperator");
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
			// Each row pairs one terminal with one operator, and nothing here rejects a duplicate
			// pair.
			get { return x.GetInt32("TerminalID"); }
			set { x.SetValue("TerminalID", value); }
		}

		/// <summary>
		/// 操作员ID。
		/// </summary>
		public int OperatorID {
			get { return x.GetInt32("OperatorID"); }
			set { x.SetValue("OperatorID", value); }
		}

	}

}
