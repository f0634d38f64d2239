/*
 * Price scheme entity with an ID and name per domain. Its properties are read and written through
 * x under their own names after the constructor passes the class name to x.Init.
 */
using System;
using Leopard.Data;

namespace SolroTia.PSIF.Core
{
	/// <summary>
	/// 价格方案
	/// </summary>
	[Serializable]
	public class BSC_PriceConcessionGroup : BaseEntity
	{
		public BSC_PriceConcessionGroup()
		{
			x.Init("BSC_PriceConcessionGroup");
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
		/// 价格方案ID
		/// </summary>
		public int PriceConcessionGroupID
		{
			get { return x.GetInt32("PriceConcessionGroupID"); }
			// BSC_PromotionRule holds an int property of the same name.
			set { x.SetValue("PriceConcessionGroupID", value); }
		}
		/// <summary>
		/// 价格方案名称
		/// </summary>
		public string PriceConcessionGroupName
		{
			get { return x.GetString("PriceConcessionGroupName"); }
			set { x.SetValue("PriceConcessionGroupName", value); }
		}
		#endregion Model
	}
}
