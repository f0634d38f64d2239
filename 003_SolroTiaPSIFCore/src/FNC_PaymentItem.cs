/*
 * Four typed properties, each passing a fixed key string equal to its own name to x's typed getter
 * or to x.SetValue, on a serializable entity whose constructor hands x.Init the type name first.
 */
using System;
using Leopard.Data;

namespace SolroTia.PSIF.Core
{
	/// <summary>
	/// 付款单明细
	/// </summary>
	[Serializable]
	public class FNC_PaymentItem : BaseEntity
	{
		public FNC_PaymentItem()
		{
			x.Init("FNC_PaymentItem");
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
		/// 付款单ID
		/// </summary>
		public int PaymentID
		{
			get { return x.GetInt32("PaymentID"); }
			set { x.SetValue("PaymentID", value); }
		}
		/// <summary>
		/// 采购单ID
		/// </summary>
		public int BillID
		{
			// PaymentID and BillID are bare ints with no object reference, so nothing here checks
			// that they match existing records.
			get { return x.GetInt32("BillID"); }
			set { x.SetValue("BillID", value); }
		}
		/// <summary>
		/// 金额
		/// </summary>
		public double Amount
		{
			get { return x.GetDouble("Amount"); }
			set { x.SetValue("Amount", value); }
		}
		#endregion Model
	}
}
