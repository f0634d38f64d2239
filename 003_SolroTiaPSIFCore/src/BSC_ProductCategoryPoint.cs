/*
 * Points set for a product category within a domain. The constructor passes the class name to
 * x.Init, and each property is read and written through x under its own name.
 */
using System;
using Leopard.Data;

namespace SolroTia.PSIF.Core
{
	/// <summary>
	/// 商品类型积分
	/// </summary>
	[Serializable]
	public class BSC_ProductCategoryPoint : BaseEntity
	{
		public BSC_ProductCategoryPoint()
		{
			x.Init("BSC_ProductCategoryPoint");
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
		/// 商品类型ID
		/// </summary>
		public int ProductCategoryID
		{
			get { return x.GetInt32("ProductCategoryID"); }
			set { x.SetValue("ProductCategoryID", value); }
		}
		/// <summary>
		/// 积分值
		/// </summary>
		public double PointValue
		{
			get { return x.GetDouble("PointValue"); }
			// A double, the same type as PointValue on BSC_Largess.
			set { x.SetValue("PointValue", value); }
		}
		#endregion Model
	}
}
