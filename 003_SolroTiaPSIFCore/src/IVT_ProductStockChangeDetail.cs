/*
 * Pairs one stock change with one batch, holding the change quantity, the batch quantity before
 * and after, and a status; each property goes through x by a key equal to its name once x.Init has
 * run in the constructor.
 */
using System;
using Leopard.Data;

namespace SolroTia.PSIF.Core
{
	/// <summary>
	/// 商品库存变动批次明细
	/// </summary>
	[Serializable]
	public class IVT_ProductStockChangeDetail : BaseEntity
	{
		public IVT_ProductStockChangeDetail()
		{
			x.Init("IVT_ProductStockChangeDetail");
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
		/// 库存批次ID
		/// </summary>
		public int ProductStockDetailID
		{
			// Together with ProductStockChangeID this names a change and batch pair; the class has
			// no id of its own and does not enforce that a pair appears once.
			get { return x.GetInt32("ProductStockDetailID"); }
			set { x.SetValue("ProductStockDetailID", value); }
		}
		/// <summary>
		/// 变动数量
		/// </summary>
		public double ChangeQuantity
		{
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
			// AfterQuantity is not computed from BeforeQuantity and ChangeQuantity; all three are
			// assigned separately.
			get { return x.GetDouble("AfterQuantity"); }
			set { x.SetValue("AfterQuantity", value); }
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
