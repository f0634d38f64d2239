/*
 * Records one work shift at a terminal: the operator who ran it and the operators before and after
 * hand-over, sales, refund and purchase totals, payment totals by method, opening and closing
 * balances, money in and out, and start and end times. The constructor calls x.Init with the
 * entity name. Every property then forwards to x with a key that equals its own name and a getter
 * typed to match. No property computes or checks anything, so every total is kept exactly as a
 * caller sets it.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using Leopard.Data;

namespace SolroTia.Core {
	/// <summary>
	/// 工作班次。
	/// </summary>
	[Serializable]
	public class BSC_WorkTerm : BaseEntity {

		/// <summary>
		/// 构造函数。
		/// </summary>
		public BSC_WorkTerm() {
			x.Init("BSC_WorkTerm");
		}


		/// <summary>
		/// 数据域ID。
		/// </summary>
		public int DomainID {
			get { return x.GetInt32("DomainID"); }
			set { x.SetValue("DomainID", value); }
		}

		/// <summary>
		/// 工作班次ID。
		/// </summary>
		public int WorkTermID {
			get { return x.GetInt32("WorkTermID"); }
			set { x.SetValue("WorkTermID", value); }
		}

		/// <summary>
		/// 终端ID。
		/// </summary>
		public int TerminalID {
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

		/// <summary>
		/// 交接前操作员ID。
		/// </summary>
		public int BeforeOperatorID {
			// BeforeOperatorID and AfterOperatorID are separate int fields from OperatorID, and
			// nothing here requires any of the three to differ or to be non-zero.
			get { return x.GetInt32("BeforeOperatorID"); }
			set { x.SetValue("BeforeOperatorID", value); }
		}

		/// <summary>
		/// 交接后操作员ID。
		/// </summary>
		public int AfterOperatorID {
			get { return x.GetInt32("AfterOperatorID"); }
			set { x.SetValue("AfterOperatorID", value); }
		}

		/// <summary>
		/// 销售数量合计。
		/// </summary>
		public double SalesTotalQuantity {
			// Quantities are double rather than int, so fractional quantities such as 1.5 can be
			// stored.
			get { return x.GetDouble("SalesTotalQuantity"); }
			set { x.SetValue("SalesTotalQuantity", value); }
		}

		/// <summary>
		/// 销售总金额。
		/// </summary>
		public double SalesTotalAmount {
			// Amounts are binary double values: adding 0.1 and 0.2 gives 0.30000000000000004, so
			// sums of amounts can need rounding before they are compared or displayed.
			get { return x.GetDouble("SalesTotalAmount"); }
			set { x.SetValue("SalesTotalAmount", value); }
		}

		/// <summary>
		/// 退货数量合计。
		/// </summary>
		public double SalesRefundTotalQuantity {
			get { return x.GetDouble("SalesRefundTotalQuantity"); }
			set { x.SetValue("SalesRefundTotalQuantity", value); }
		}

		/// <summary>
		/// 退货总金额。
		/// </summary>
		public double SalesRefundTotalAmount {
			get { return x.GetDouble("SalesRefundTotalAmount"); }
			set { x.SetValue("SalesRefundTotalAmount", value); }
		}

		/// <summary>
		/// 采购数量合计。
		/// </summary>
		public double PurchaseTotalQuantity {
			get { return x.GetDouble("PurchaseTotalQuantity"); }
			set { x.SetValue("PurchaseTotalQuantity", value); }
		}

		/// <summary>
		/// 采购总金额。
		/// </summary>
		public double PurchaseTotalAmount {
			get { return x.GetDouble("PurchaseTotalAmount"); }
			set { x.SetValue("PurchaseTotalAmount", value); }
		}

		/// <summary>
		/// 采购退货数量合计。
		/// </summary>
		public double PurchaseRefundTotalQuantity {
			get { return x.GetDouble("PurchaseRefundTotalQuantity"); }
			set { x.SetValue("PurchaseRefundTotalQuantity", value); }
		}

		/// <summary>
		/// 采购退货总金额。
		/// </summary>
		public double PurchaseRefundTotalAmount {
			get { return x.GetDouble("PurchaseRefundTotalAmount"); }
			set { x.SetValue("PurchaseRefundTotalAmount", value); }
		}

		/// <summary>
		/// 期初余额。
		/// </summary>
		public double BeginBalance {
			// Nothing here derives EndBalance from BeginBalance, InAmount, OutAmount or the
			// payment totals. Each is stored as set, so any relation between them is kept only by
			// the code that fills them in.
			get { return x.GetDouble("BeginBalance"); }
			set { x.SetValue("BeginBalance", value); }
		}

		/// <summary>
		/// POS付款总金额。
		/// </summary>
		public double PosPayTotalAmount {
			// PosPayTotalAmount, CouponPayTotalAmount and CashPayTotalAmount are separate fields,
			// and this class holds no combined total of them.
			get { return x.GetDouble("PosPayTotalAmount"); }
			set { x.SetValue("PosPayTotalAmount", value); }
		}

		/// <summary>
		/// 优惠券付款总金额。
		/// </summary>
		public double CouponPayTotalAmount {
			get { return x.GetDouble("CouponPayTotalAmount"); }
			set { x.SetValue("CouponPayTotalAmount", value); }
		}

		/// <summary>
		/// 现金付款总金额。
		/// </summary>
		public double CashPayTotalAmount {
			get { return x.GetDouble("CashPayTotalAmount"); }
			set { x.SetValue("CashPayTotalAmount", value); }
		}

		/// <summary>
		/// 期末余额。
		/// </summary>
		public double EndBalance {
			get { return x.GetDouble("EndBalance"); }
			set { x.SetValue("EndBalance", value); }
		}

		/// <summary>
		/// 收入合计。
		/// </summary>
		public double InAmount {
			get { return x.GetDouble("InAmount"); }
			set { x.SetValue("InAmount", value); }
		}

		/// <summary>
		/// 支出合计。
		/// </summary>
		public double OutAmount {
			get { return x.GetDouble("OutAmount"); }
			set { x.SetValue("OutAmount", value); }
		}

		/// <summary>
		/// 开始时间。
		/// </summary>
		public DateTime BeginTime {
			// DateTime is a non-nullable struct, so BeginTime and EndTime have no null state here,
			// and nothing checks that EndTime is not before BeginTime.
			get { return x.GetDateTime("BeginTime"); }
			set { x.SetValue("BeginTime", value); }
		}

		/// <summary>
		/// 结束时间。
		/// </summary>
		public DateTime EndTime {
			get { return x.GetDateTime("EndTime"); }
			set { x.SetValue("EndTime", value); }
		}

		/// <summary>
		/// 备注。
		/// </summary>
		public string Remark {
			get { return x.GetString("Remark"); }
			set { x.SetValue("Remark", value); }
		}

		/// <summary>
		/// 状态。
		/// </summary>
		public int Status {
			// Status is a plain int, and this class defines no named values for it.
			get { return x.GetInt32("Status"); }
			set { x.SetValue("Status", value); }
		}

	}

}
