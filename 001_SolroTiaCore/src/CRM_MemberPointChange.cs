/*
 * Defines a serializable record of one member point change. It holds the member, date, kind,
 * amount, resulting total, reason, linked voucher and operator as separate values, each keyed by
 * its property name through x. The class does no arithmetic, so AfterPointValue is never derived
 * from ChangePointValue here and must be set by whoever builds the record.
 */
using System;
using Leopard.Data;

namespace SolroTia.Core {
	/// <summary>
	/// 会员积分变动记录。
	/// </summary>
	[Serializable]
	public class CRM_MemberPointChange : BaseEntity {

		/// <summary>
		/// 构造函数。
		/// </summary>
		public CRM_MemberPointChange() {
			x.Init("CRM_MemberPointChange");
		}

		/// <summary>
		/// 数据域ID。
		/// </summary>
		public int DomainID {
			get { return x.GetInt32("DomainID"); }
			set { x.SetValue("DomainID", value); }
		}

		/// <summary>
		/// 会员积分变动ID。
		/// </summary>
		public int MemberPointChangeID {
			get { return x.GetInt32("MemberPointChangeID"); }
			set { x.SetValue("MemberPointChangeID", value); }
		}

		/// <summary>
		/// 会员ID。
		/// </summary>
		public int MemberID {
			get { return x.GetInt32("MemberID"); }
			set { x.SetValue("MemberID", value); }
		}

		/// <summary>
		/// 变动日期。
		/// </summary>
		public string ChangeDate {
			// ChangeDate is read with GetString, while CreateTime below uses GetDateTime, so the
			// two dates are held as different types.
			get { return x.GetString("ChangeDate"); }
			set { x.SetValue("ChangeDate", value); }
		}

		/// <summary>
		/// 变动类型。
		/// </summary>
		public int ChangeType {
			get { return x.GetInt32("ChangeType"); }
			set { x.SetValue("ChangeType", value); }
		}

		/// <summary>
		/// 变动积分值。
		/// </summary>
		public double ChangePointValue {
			// A double, so a point change need not be a whole number.
			get { return x.GetDouble("ChangePointValue"); }
			set { x.SetValue("ChangePointValue", value); }
		}

		/// <summary>
		/// 变动后积分值。
		/// </summary>
		public double AfterPointValue {
			get { return x.GetDouble("AfterPointValue"); }
			set { x.SetValue("AfterPointValue", value); }
		}

		/// <summary>
		/// 变动原因。
		/// </summary>
		public string ChangeReason {
			get { return x.GetString("ChangeReason"); }
			set { x.SetValue("ChangeReason", value); }
		}

		/// <summary>
		/// 关联凭单类型。
		/// </summary>
		public int AssoVoucherType {
			// The linked voucher is described by three separate keys (type, number and ID), and
			// nothing here keeps them in agreement.
			get { return x.GetInt32("AssoVoucherType"); }
			set { x.SetValue("AssoVoucherType", value); }
		}

		/// <summary>
		/// 关联凭单号。
		/// </summary>
		public string AssoVoucherNo {
			get { return x.GetString("AssoVoucherNo"); }
			set { x.SetValue("AssoVoucherNo", value); }
		}

		/// <summary>
		/// 关联凭单ID。
		/// </summary>
		public int AssoVoucherID {
			get { return x.GetInt32("AssoVoucherID"); }
			set { x.SetValue("AssoVoucherID", value); }
		}

		/// <summary>
		/// 操作员ID。
		/// </summary>
		public int OperatorID {
			get { return x.GetInt32("OperatorID"); }
			set { x.SetValue("OperatorID", value); }
		}

		/// <summary>
		/// 创建时间。
		/// </summary>
		public DateTime CreateTime {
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
