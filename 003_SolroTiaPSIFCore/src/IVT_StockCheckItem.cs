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
			get { return x.GetDouble("ProfitLossQuantity"); }
			set { x.SetValue("ProfitLossQuantity", value); }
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
