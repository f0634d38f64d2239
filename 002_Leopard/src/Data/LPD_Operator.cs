/*
 * Entity for the LPD_Operator table. The constructor binds the inherited helper x to that table
 * name, and each property forwards to x using its own name as the column key. The integer columns,
 * such as OperatorID, BranchID, WarehouseID and EmployeeID, go through GetInt32, and text columns
 * go through GetString.
 */
using System;
namespace Leopard.Data
{
	/// <summary>
	/// LPD_Operator
	/// </summary>
	[Serializable]
	public class LPD_Operator : BaseEntity
	{
		public LPD_Operator() {
			x.Init("LPD_Operator");
		}
		#region Model
		public int DomainID {
			get { return x.GetInt32("DomainID"); }
			set { x.SetValue("DomainID", value); }
		}
		public int OperatorID {
			get { return x.GetInt32("OperatorID"); }
			set { x.SetValue("OperatorID", value); }
		}
		public string OperatorNo {
			get { return x.GetString("OperatorNo"); }
			set { x.SetValue("OperatorNo", value); }
		}
		public string OperatorName {
			get { return x.GetString("OperatorName"); }
			set { x.SetValue("OperatorName", value); }
		}
		/// <summary>
		/// Password is read and written like any other text column; this class does not transform
		/// it.
		/// </summary>
		public string Password {
			get { return x.GetString("Password"); }
			set { x.SetValue("Password", value); }
		}
		public string RoleCode {
			get { return x.GetString("RoleCode"); }
			set { x.SetValue("RoleCode", value); }
		}
		public int BranchID {
			get { return x.GetInt32("BranchID"); }
			set { x.SetValue("BranchID", value); }
		}
		public int WarehouseID {
			get { return x.GetInt32("WarehouseID"); }
			set { x.SetValue("WarehouseID", value); }
		}
		public int EmployeeID {
			get { return x.GetInt32("EmployeeID"); }
			set { x.SetValue("EmployeeID", value); }
		}
		public string UserName {
			get { return x.GetString("UserName"); }
			set { x.SetValue("UserName", value); }
		}
		#endregion Model

	}
}
