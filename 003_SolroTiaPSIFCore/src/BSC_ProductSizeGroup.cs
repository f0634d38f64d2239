/*
 * Holds one named size group for a merchant domain. It is the parent side of the
 * ProductSizeGroupID carried by BSC_ProductSize, and each property reads and writes x under its
 * own name.
 */
using System;
using Leopard.Data;
 
namespace SolroTia.PSIF.Core
{
	[System.Serializable]
	public class BSC_ProductSizeGroup : BaseEntity
	{		
		
		/// <summary>
		/// 商家租户编号
		/// </summary>
		public int DomainID
		{
			get { return x.GetInt32("DomainID"); }
			set { x.SetValue("DomainID", value); }
		}
		
		/// <summary>
		/// 商品尺码分组编号
		/// </summary>
		public int ProductSizeGroupID
		{
			get { return x.GetInt32("ProductSizeGroupID"); }
			set { x.SetValue("ProductSizeGroupID", value); }
		}
		
		/// <summary>
		/// 分组名称
		/// </summary>
		public string ProductSizeGroupName
		{
			get { return x.GetString("ProductSizeGroupName"); }
			set { x.SetValue("ProductSizeGroupName", value); }
		}
		
		public string Remark
		{
			get { return x.GetString("Remark"); }
			set { x.SetValue("Remark", value); }
		}
		
		public BSC_ProductSizeGroup()
		{
			// Passes the class name to Init, as the other entities do.
			x.Init("BSC_ProductSizeGroup");
		}
	}
}
