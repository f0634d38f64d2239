using System;
using Leopard.Data;

namespace SolroTia.Core {
	/// <summary>
	/// 会员资料。
	/// </summary>
	[Serializable]
	public class CRM_Member : BaseEntity {

		/// <summary>
		/// 构造函数。
		/// </summary>
		public CRM_Member() {
			x.Init("CRM_Member");
		}

		/// <summary>
		/// 数据域ID。
		/// </summary>
		public int DomainID {
			get { return x.GetInt32("DomainID"); }
			set { x.SetValue("DomainID", value); }
		}

		/// <summary>
		/// 会员ID(即账户ID)。
		/// </summary>
		public int MemberID {
			get { return x.GetInt32("MemberID"); }
			set { x.SetValue("MemberID", value); }
		}

		/// <summary>
		/// 会员编号。
		/// </summary>
		public string MemberNo {
			get { return x.GetString("MemberNo"); }
			set { x.SetValue("MemberNo", value); }
		}

		/// <summary>
		/// 会员级别ID。
		/// </summary>
		public int MemberCategoryID {
			get { return x.GetInt32("MemberCategoryID"); }
			set { x.SetValue("MemberCategoryID", value); }
		}

		/// <summary>
		/// 电话。
		/// </summary>
		public string Telphone {
			get { return x.GetString("Telphone"); }
			set { x.SetValue("Telphone", value); }
		}

		/// <summary>
		/// 手机。
		/// </summary>
		public string MobilePhone {
			get { return x.GetString("MobilePhone"); }
			set { x.SetValue("MobilePhone", value); }
		}

		/// <summary>
		/// 生日。
		/// </summary>
		public string Birthday {
			get { return x.GetString("Birthday"); }
			set { x.SetValue("Birthday", value); }
		}

		/// <summary>
		/// 入会日期。
		/// </summary>
		public string AddDate {
			get { return x.GetString("AddDate"); }
			set { x.SetValue("AddDate", value); }
		}

		/// <summary>
		/// 积分值。
		/// </summary>
		public double PointValue {
			get { return x.GetDouble("PointValue"); }
			set { x.SetValue("PointValue", value); }
		}

		/// <summary>
		/// 启用标志。
		/// </summary>
		public int EnabledFlag {
			get { return x.GetInt32("EnabledFlag"); }
			set { x.SetValue("EnabledFlag", value); }
		}

		/// <summary>
		/// 会员状态。
		/// </summary>
		public int MemberStatus {
			get { return x.GetInt32("MemberStatus"); }
			set { x.SetValue("MemberStatus", value); }
		}

	}

}
