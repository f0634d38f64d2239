/*
 * Gift entity tying a product and its spec to a point value within a domain. The constructor
 * passes the class name to x.Init. Each property reads through the x getter for its type and
 * writes through x.SetValue, both keyed by the property's name, so the two key strings must stay
 * identical.
 */
using System;
using Leopard.Data;

namespace SolroTia.PSIF.Core
{
	/// <summary>
	/// 赠品
	/// </summary>
	[Serializable]
	public class BSC_Largess : BaseEntity
	{
		public BSC_Largess()
		{
			x.Init("BSC_Largess");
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
		/// 积分值
		/// </summary>
		public double PointValue
		{
			get { return x.GetDouble("PointValue"); }
			set { x.SetValue("PointValue", value); }
		}
		#endregion Model
	}
}
