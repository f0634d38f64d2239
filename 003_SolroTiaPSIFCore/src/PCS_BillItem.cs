/*
 * Holds one line of a purchase document. It ties a product and spec either to an existing stock
 * batch by ProductStockDetailID or to a new batch number given as text. Each property reads
 * through a typed x getter and writes through x.SetValue under its own name. Price, Quantity and
 * Amount are three separately stored doubles, so any link between them is up to the code that sets
 * them.
 */
using System;
using Leopard.Data;

namespace SolroTia.PSIF.Core
{
	/// <summary>
	/// 采购单明细
	/// </summary>
	[Serializable]
	public class PCS_BillItem : BaseEntity
	{
		public PCS_BillItem()
		{
			// Calls x.Init with the class's own name, as every entity here does in its
			// constructor.
			x.Init("PCS_BillItem");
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
		/// 采购单明细ID
		/// </summary>
		public int BillItemID
		{
			get { return x.GetInt32("BillItemID"); }
			set { x.SetValue("BillItemID", value); }
		}
		/// <summary>
		/// 采购单ID
		/// </summary>
		public int BillID
		{
			get { return x.GetInt32("BillID"); }
			set { x.SetValue("BillID", value); }
		}
		/// <summary>
		/// 商品ID
		/// </summary>
		public int ProductID
		{
			get { return x.GetInt32("ProductID"); }
			set { x.SetValue("ProductID", value); }
		}
		/// <summary>
		/// 商品规格ID
		/// </summary>
		public int ProductSpecID
		{
			get { return x.GetInt32("ProductSpecID"); }
			set { x.SetValue("ProductSpecID", value); }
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
		/// 新库存批次号
		/// </summary>
		public string NewStockDetailBatchNo
		{
			get { return x.GetString("NewStockDetailBatchNo"); }
			set { x.SetValue("NewStockDetailBatchNo", value); }
		}
		/// <summary>
		/// 单价
		/// </summary>
		public double Price
		{
			get { return x.GetDouble("Price"); }
			set { x.SetValue("Price", value); }
		}
		/// <summary>
		/// 数量
		/// </summary>
		public double Quantity
		{
			get { return x.GetDouble("Quantity"); }
			set { x.SetValue("Quantity", value); }
		}
		/// <summary>
		/// 状态
		/// </summary>
		public int Status
		{
			get { return x.GetInt32("Status"); }
			set { x.SetValue("Status", value); }
		}
		/// <summary>
		/// 金额
		/// </summary>
		public double Amount
		{
			// Amount is stored as given, not derived. For example, Price 2.5 and Quantity 4 do not
			// by themselves make Amount 10 here.
			get { return x.GetDouble("Amount"); }
			set { x.SetValue("Amount", value); }
		}
		#endregion Model
	}
}
