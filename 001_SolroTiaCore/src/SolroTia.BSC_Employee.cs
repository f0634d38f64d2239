using System;
using System.Data;
using System.Data.SqlClient;
using Leopard.Data;

namespace SolroTia.Core {
	/// <summary>
	/// 员工资料设置。
	/// </summary>
	[Serializable]
	public class BSC_Employee : BaseEntity {

		/// <summary>
		/// 构造函数。
		/// </summary>
		public BSC_Employee() {
			// The literal repeats the class name, and renaming the class will not change it, so
			// update both together.
			x.Init("BSC_Employee");
		}


		/// <summary>
		/// 数据域ID。
		/// </summary>
		public int DomainID {
			// This property is typed int, so the getter cannot return null. The same holds for
			// every int property in this class.
			get { return x.GetInt32("DomainID"); }
			// The getter and setter use the same key literal. Keep the two identical when
			// renaming, because they name one field.
			set { x.SetValue("DomainID", value); }
		}

		/// <summary>
		/// 员工ID。
		/// </summary>
		public int EmployeeID {
			get { return x.GetInt32("EmployeeID"); }
			set { x.SetValue("EmployeeID", value); }
		}

		/// <summary>
		/// 员工编号。
		/// </summary>
		public string EmployeeNo {
			get { return x.GetString("EmployeeNo"); }
			set { x.SetValue("EmployeeNo", value); }
		}

		/// <summary>
		/// 员工姓名。
		/// </summary>
		public string EmployeeName {
			get { return x.GetString("EmployeeName"); }
			set { x.SetValue("EmployeeName", value); }
		}

		/// <summary>
		/// 助记码。
		/// </summary>
		public string WordKey {
			get { return x.GetString("WordKey"); }
			set { x.SetValue("WordKey", value); }
		}

		/// <summary>
		/// 分公司ID。
		/// </summary>
		public int BranchID {
			get { return x.GetInt32("BranchID"); }
			set { x.SetValue("BranchID", value); }
		}

		/// <summary>
		/// 部门ID。
		/// </summary>
		public int DepartmentID {
			get { return x.GetInt32("DepartmentID"); }
			set { x.SetValue("DepartmentID", value); }
		}

		/// <summary>
		/// 员工类别。
		/// </summary>
		public string EmployeeCategory {
			get { return x.GetString("EmployeeCategory"); }
			set { x.SetValue("EmployeeCategory", value); }
		}

		/// <summary>
		/// 出生日期。
		/// </summary>
		public string Birthday {
			// This date is held as a string, not a DateTime, so the property checks no date format
			// and callers must parse it themselves.
			get { return x.GetString("Birthday"); }
			set { x.SetValue("Birthday", value); }
		}

		/// <summary>
		/// 电子邮箱地址。
		/// </summary>
		public string EMail {
			get { return x.GetString("EMail"); }
			set { x.SetValue("EMail", value); }
		}

		/// <summary>
		/// 性别。
		/// </summary>
		public string Gender {
			get { return x.GetString("Gender"); }
			set { x.SetValue("Gender", value); }
		}

		/// <summary>
		/// 家庭地址。
		/// </summary>
		public string HomeAddress {
			get { return x.GetString("HomeAddress"); }
			set { x.SetValue("HomeAddress", value); }
		}

		/// <summary>
		/// 家庭电话。
		/// </summary>
		public string HomeTelphone {
			get { return x.GetString("HomeTelphone"); }
			set { x.SetValue("HomeTelphone", value); }
		}

		/// <summary>
		/// 手机。
		/// </summary>
		public string MobilePhone {
			get { return x.GetString("MobilePhone"); }
			set { x.SetValue("MobilePhone", value); }
		}

		/// <summary>
		/// 办公电话。
		/// </summary>
		public string OfficeTelphone {
			get { return x.GetString("OfficeTelphone"); }
			set { x.SetValue("OfficeTelphone", value); }
		}

		/// <summary>
		/// 身份证号码。
		/// </summary>
		public string IdentityNo {
			get { return x.GetString("IdentityNo"); }
			set { x.SetValue("IdentityNo", value); }
		}

		/// <summary>
		/// 职务。
		/// </summary>
		public string JobTitle {
			get { return x.GetString("JobTitle"); }
			set { x.SetValue("JobTitle", value); }
		}

		/// <summary>
		/// 入职日期。
		/// </summary>
		public string JoinDate {
			// Like Birthday, this is a string. Parse values before comparing them, because string
			// order need not match date order.
			get { return x.GetString("JoinDate"); }
			set { x.SetValue("JoinDate", value); }
		}

		/// <summary>
		/// 是否允许登录。
		/// </summary>
		public int LoginFlag {
			get { return x.GetInt32("LoginFlag"); }
			set { x.SetValue("LoginFlag", value); }
		}

		/// <summary>
		/// 登录状态。
		/// </summary>
		public int LoginStatus {
			get { return x.GetInt32("LoginStatus"); }
			set { x.SetValue("LoginStatus", value); }
		}

		/// <summary>
		/// 登录密码。
		/// </summary>
		public string Password {
			get { return x.GetString("Password"); }
			// The setter passes the value through with no change of its own.
			set { x.SetValue("Password", value); }
		}

		/// <summary>
		/// 状态。
		/// </summary>
		public int Status {
			get { return x.GetInt32("Status"); }
			set { x.SetValue("Status", value); }
		}

		/// <summary>
		/// 备注。
		/// </summary>
		public string Remark {
			get { return x.GetString("Remark"); }
			set { x.SetValue("Remark", value); }
		}

	}

}
