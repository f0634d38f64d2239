/*
 * One component line of a combine operation, holding its own id, the parent ProductCombineID, spec
 * and product ids, a quantity and a status, all read and written through x by keys equal to the
 * property names.
 */
using System;
using Leopard.Data;

namespace SolroTia.PSIF.Core
{
	/// <summary>
	/// 商品组装单明细
	/// </summary>
	[Serializable]
	public class IVT_ProductCombineItem : BaseEntity
	{
		public IVT_ProductCombineItem()
		{
			x.Init("IVT_ProductCombineItem");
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
		/// 商品组装单明细ID
		/// </summary>
		public int ProductCombineItemID
		{
			get { return x.GetInt32("ProductCombineItemID"); }
			set { x.SetValue("ProductCombineItemID", value); }
		}
		/// <summary>
		/// 商品组装单ID
		/// </summary>
		public int ProductCombineID
		{
			// This int is the only link to the parent header; nothing in this class reacts if the
			// parent is removed or renumbered.
			get { return x.GetInt32("ProductCombineID"); }
			set { x.SetValue("ProductCombineID", value); }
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
			// This quantity is independent of the header's Quantity; no ratio or total between
			// them is computed in this class.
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
