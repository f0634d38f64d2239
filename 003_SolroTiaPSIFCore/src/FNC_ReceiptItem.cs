/*
 * The same shape as FNC_PaymentItem, holding domain, receipt and bill ids plus an amount, each
 * passed to x under a key equal to the property name after the constructor's x.Init call.
 */
using System;
using Leopard.Data;

namespace SolroTia.PSIF.Core
{
	/// <summary>
	/// 收款单明细
	/// </summary>
	[Serializable]
	public class FNC_ReceiptItem : BaseEntity
	{
		public FNC_ReceiptItem()
		{
			x.Init("FNC_ReceiptItem");
		}

		#region Model
		/// <summary>
		/// 域ID
		/// </summary>
		public int DomainID
		{
			get { return x.GetInt32("DomainID"); }
			set { x.SetValue("DomainID", value); }
		}
		/// <summary>
		/// 收款单ID
		/// </summary>
		public int ReceiptID
		{
			get { return x.GetInt32("ReceiptID"); }
			set { x.SetValue("ReceiptID", value); }
		}
		/// <summary>
		/// 销售单ID
		/// </summary>
		public int BillID
		{
			get { return x.GetInt32("BillID"); }
			set { x.SetValue("BillID", value); }
		}
		/// <summary>
		/// 金额
		/// </summary>
		public double Amount
		{
			// Amount is a double, so a sum of many item amounts can differ in its last digits from
			// an exact decimal total.
			get { return x.GetDouble("Amount"); }
			set { x.SetValue("Amount", value); }
		}
		#endregion Model
	}
}
