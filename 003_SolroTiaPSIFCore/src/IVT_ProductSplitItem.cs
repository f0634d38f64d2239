/*
 * One output line of a split, carrying its own id, the parent ProductSplitID, spec and product
 * ids, a quantity and a status, each reached through x by a key equal to its property name.
 */
using System;
using Leopard.Data;

namespace SolroTia.PSIF.Core
{
	/// <summary>
	/// 商品拆分单明细
	/// </summary>
	[Serializable]
	public class IVT_ProductSplitItem : BaseEntity
	{
		public IVT_ProductSplitItem()
		{
			x.Init("IVT_ProductSplitItem");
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
		/// 商品拆分单明细ID
		/// </summary>
		public int ProductSplitItemID
		{
			get { return x.GetInt32("ProductSplitItemID"); }
			set { x.SetValue("ProductSplitItemID", value); }
		}
		/// <summary>
		/// 商品拆分单ID
		/// </summary>
		public int ProductSplitID
		{
			// The parent link is a bare int; nothing here verifies that a matching header exists.
			get { return x.GetInt32("ProductSplitID"); }
			set { x.SetValue("ProductSplitID", value); }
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
		/// 数量
		/// </summary>
		public double Quantity
		{
			// Independent of the header's Quantity: no ratio or total is computed in this class.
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
