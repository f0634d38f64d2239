/*
 * One counted line of a stock check, holding the parent StockCheckID, spec and product ids, the
 * recorded stock quantity, the counted quantity, a profit-loss quantity and a status, each through
 * x by a key equal to its name.
 */
using System;
using Leopard.Data;

namespace SolroTia.PSIF.Core
{
	/// <summary>
	/// 盘点单明细
	/// </summary>
	[Serializable]
	public class IVT_StockCheckItem : BaseEntity
	{
		public IVT_StockCheckItem()
		{
			x.Init("IVT_StockCheckItem");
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
		/// 盘点单ID
		/// </summary>
		public int StockCheckID
		{
			get { return x.GetInt32("StockCheckID"); }
			set { x.SetValue("StockCheckID", value); }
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
		/// 盈亏数量
		/// </summary>
		public double ProfitLossQuantity
		{
			// Stored, not computed: with StockQuantity 10 and CheckQuantity 8 this class does not
			// set it to their difference; it keeps whatever the caller assigns.
			get { return x.GetDouble("ProfitLossQuantity"); }
			set { x.SetValue("ProfitLossQuantity", value); }
		}
		/// <summary>
		/// 库存数量
		/// </summary>
		public double StockQuantity
		{
			get { return x.GetDouble("StockQuantity"); }
			set { x.SetValue("StockQuantity", value); }
		}
		/// <summary>
		/// 盘点数量
		/// </summary>
		public double CheckQuantity
		{
			// CheckQuantity and StockQuantity are both doubles with no check that either is
			// non-negative.
			get { return x.GetDouble("CheckQuantity"); }
			set { x.SetValue("CheckQuantity", value); }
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
		/// 商品ID
		/// </summary>
		public int ProductID
		{
			get { return x.GetInt32("ProductID"); }
			set { x.SetValue("ProductID", value); }
		}
		#endregion Model
	}
}
