/*
 * A single stock change is recorded on a serializable entity: the stock record and batch it
 * touched, the type, date, price and quantity of the change, quantities before and after, cost
 * mode, price and amount, a reason, the linked voucher's type, number and id, operator, creation
 * time and status. Each property reads and writes through x under a key equal to its name, after
 * the constructor's x.Init call. No arithmetic happens here: AfterQuantity is not derived from
 * BeforeQuantity and ChangeQuantity, nor CostAmount from CostPrice. Per-batch rows in
 * IVT_ProductStockChangeDetail link back by ProductStockChangeID.
 */
using System;
using Leopard.Data;

namespace SolroTia.PSIF.Core
{
	/// <summary>
	/// 商品库存变动
	/// </summary>
	[Serializable]
	public class IVT_ProductStockChange : BaseEntity
	{
		public IVT_ProductStockChange()
		{
			x.Init("IVT_ProductStockChange");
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
		/// 库存变动ID
		/// </summary>
		public int ProductStockChangeID
		{
			get { return x.GetInt32("ProductStockChangeID"); }
			set { x.SetValue("ProductStockChangeID", value); }
		}
		/// <summary>
		/// 商品库存ID
		/// </summary>
		public int ProductStockID
		{
			get { return x.GetInt32("ProductStockID"); }
			set { x.SetValue("ProductStockID", value); }
		}
		/// <summary>
		/// 库存批次ID
		/// </summary>
		public int ProductStockDetailID
		{
			// A single batch id sits here although IVT_ProductStockChangeDetail can hold several
			// batch rows for one change; this class does not decide which of the two is filled.
			get { return x.GetInt32("ProductStockDetailID"); }
			set { x.SetValue("ProductStockDetailID", value); }
		}
		/// <summary>
		/// 变动类型
		/// </summary>
		public int ChangeType
		{
			get { return x.GetInt32("ChangeType"); }
			set { x.SetValue("ChangeType", value); }
		}
		/// <summary>
		/// 变动日期
		/// </summary>
		public string ChangeDate
		{
			get { return x.GetString("ChangeDate"); }
			set { x.SetValue("ChangeDate", value); }
		}
		/// <summary>
		/// 变动单价
		/// </summary>
		public double ChangePrice
		{
			get { return x.GetDouble("ChangePrice"); }
			set { x.SetValue("ChangePrice", value); }
		}
		/// <summary>
		/// 变动数量
		/// </summary>
		public double ChangeQuantity
		{
			// Stored as given with no sign rule; a caller keeping before plus change equal to
			// after, e.g. 10 + (-3) = 7, must set all three values itself.
			get { return x.GetDouble("ChangeQuantity"); }
			set { x.SetValue("ChangeQuantity", value); }
		}
		/// <summary>
		/// 变动前数量
		/// </summary>
		public double BeforeQuantity
		{
			get { return x.GetDouble("BeforeQuantity"); }
			set { x.SetValue("BeforeQuantity", value); }
		}
		/// <summary>
		/// 变动后数量
		/// </summary>
		public double AfterQuantity
		{
			get { return x.GetDouble("AfterQuantity"); }
			set { x.SetValue("AfterQuantity", value); }
		}
		/// <summary>
		/// 成本计价方式
		/// </summary>
		public int CostPriceMode
		{
			get { return x.GetInt32("CostPriceMode"); }
			set { x.SetValue("CostPriceMode", value); }
		}
		/// <summary>
		/// 成本价
		/// </summary>
		public double CostPrice
		{
			// CostPrice and ChangePrice are separate keys; neither is copied into the other here.
			get { return x.GetDouble("CostPrice"); }
			set { x.SetValue("CostPrice", value); }
		}
		/// <summary>
		/// 成本金额
		/// </summary>
		public double CostAmount
		{
			get { return x.GetDouble("CostAmount"); }
			set { x.SetValue("CostAmount", value); }
		}
		/// <summary>
		/// 变动原因
		/// </summary>
		public string ChangeReason
		{
			get { return x.GetString("ChangeReason"); }
			set { x.SetValue("ChangeReason", value); }
		}
		/// <summary>
		/// 关联凭单类型
		/// </summary>
		public int AssoVoucherType
		{
			// The voucher type, number and id are three independent values; nothing checks that
			// the number and id refer to the same voucher.
			get { return x.GetInt32("AssoVoucherType"); }
			set { x.SetValue("AssoVoucherType", value); }
		}
		/// <summary>
		/// 关联凭单号
		/// </summary>
		public string AssoVoucherNo
		{
			get { return x.GetString("AssoVoucherNo"); }
			set { x.SetValue("AssoVoucherNo", value); }
		}
		/// <summary>
		/// 关联凭单明细ID
		/// </summary>
		public int AssoVoucherID
		{
			get { return x.GetInt32("AssoVoucherID"); }
			set { x.SetValue("AssoVoucherID", value); }
		}
		/// <summary>
		/// 操作员ID
		/// </summary>
		public int OperatorID
		{
			get { return x.GetInt32("OperatorID"); }
			set { x.SetValue("OperatorID", value); }
		}
		/// <summary>
		/// 创建时间
		/// </summary>
		public DateTime CreateTime
		{
			// CreateTime is a DateTime while ChangeDate is a string.
			get { return x.GetDateTime("CreateTime"); }
			set { x.SetValue("CreateTime", value); }
		}
		/// <summary>
		/// 状态
		/// </summary>
		public int Status
		{
			get { return x.GetInt32("Status"); }
			set { x.SetValue("Status", value); }
		}
		#endregion Model
	}
}
