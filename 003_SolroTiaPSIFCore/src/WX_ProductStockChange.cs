/*
 * Entity for one change to a stock record. It holds the stock record (by WeiXinProductStockID),
 * the change type and quantity, the reason, the voucher it came from and a status, all stored
 * through x by field name.
 */
using System;
using Leopard.Data;

namespace SolroTia.PSIF.Core
{
	/// <summary>
	/// 微信商品库存变动
	/// </summary>
	[Serializable]
	public class WX_ProductStockChange : BaseEntity
	{
		public WX_ProductStockChange()
		{
			x.Init("WX_ProductStockChange");
		}

		#region Model
		/// <summary>
		/// 微信商品库存ID
		/// </summary>
		public int WeiXinProductStockID
		{
			get { return x.GetInt32("WeiXinProductStockID"); }
			set { x.SetValue("WeiXinProductStockID", value); }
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
			// ChangeDate is a string while CreateTime is a DateTime. The date keeps whatever text
			// format the writer chose and does not sort or compare as a date.
			get { return x.GetString("ChangeDate"); }
			set { x.SetValue("ChangeDate", value); }
		}
		/// <summary>
		/// 变动数量
		/// </summary>
		public double ChangeQuantity
		{
			// ChangeQuantity is a double, and no sign rule is applied to it here.
			get { return x.GetDouble("ChangeQuantity"); }
			set { x.SetValue("ChangeQuantity", value); }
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
			// AssoVoucherType, AssoVoucherNo and AssoVoucherID together name the source voucher
			// and its detail line. Each is set on its own, and none is checked against the others.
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
		/// 创建时间
		/// </summary>
		public DateTime CreateTime
		{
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
