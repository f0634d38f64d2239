/*
 * A batch belonging to a stock record is held on a serializable entity: batch number and text
 * date, initial and remaining quantity, cost price and amount, a text update date, creation time
 * and status. Each accessor passes a key equal to its property name to x, after the constructor's
 * x.Init with the type name. No value is derived here: Quantity is not bounded by InitQuantity,
 * and CostAmount is not computed from CostPrice.
 */
using System;
using Leopard.Data;

namespace SolroTia.PSIF.Core
{
	/// <summary>
	/// 商品库存批次
	/// </summary>
	[Serializable]
	public class IVT_ProductStockDetail : BaseEntity
	{
		public IVT_ProductStockDetail()
		{
			x.Init("IVT_ProductStockDetail");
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
		/// 库存批次ID
		/// </summary>
		public int ProductStockDetailID
		{
			get { return x.GetInt32("ProductStockDetailID"); }
			set { x.SetValue("ProductStockDetailID", value); }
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
		/// 批次号
		/// </summary>
		public string BatchNo
		{
			get { return x.GetString("BatchNo"); }
			set { x.SetValue("BatchNo", value); }
		}
		/// <summary>
		/// 批次日期
		/// </summary>
		public string DetailDate
		{
			get { return x.GetString("DetailDate"); }
			set { x.SetValue("DetailDate", value); }
		}
		/// <summary>
		/// 初始数量
		/// </summary>
		public double InitQuantity
		{
			// InitQuantity and Quantity have independent setters; lowering Quantity from 10 to 6
			// leaves InitQuantity at 10, so the consumed part, 4, can be read as their difference.
			get { return x.GetDouble("InitQuantity"); }
			set { x.SetValue("InitQuantity", value); }
		}
		/// <summary>
		/// 剩余数量
		/// </summary>
		public double Quantity
		{
			get { return x.GetDouble("Quantity"); }
			set { x.SetValue("Quantity", value); }
		}
		/// <summary>
		/// 成本价
		/// </summary>
		public double CostPrice
		{
			get { return x.GetDouble("CostPrice"); }
			set { x.SetValue("CostPrice", value); }
		}
		/// <summary>
		/// 成本金额
		/// </summary>
		public double CostAmount
		{
			// Set directly; with CostPrice 2.5 and Quantity 6 it keeps whatever the caller last
			// assigned rather than becoming 15.
			get { return x.GetDouble("CostAmount"); }
			set { x.SetValue("CostAmount", value); }
		}
		/// <summary>
		/// 最后更新日期
		/// </summary>
		public string LastUpdateDate
		{
			get { return x.GetString("LastUpdateDate"); }
			set { x.SetValue("LastUpdateDate", value); }
		}
		/// <summary>
		/// 创建时间
		/// </summary>
		public DateTime CreateTime
		{
			// CreateTime is a DateTime while DetailDate and LastUpdateDate are strings.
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
