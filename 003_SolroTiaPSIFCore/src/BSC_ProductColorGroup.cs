/*
 * Holds one named colour group for a merchant domain. Its group ID is the same key that
 * BSC_ProductColor carries, and each property passes its own name as the key to x.
 */
using System;
using Leopard.Data;
 
namespace SolroTia.PSIF.Core
{
	[System.Serializable]
	public class BSC_ProductColorGroup : BaseEntity
	{		
		
		/// <summary>
		/// 商户编号
		/// </summary>
		public int DomainID
		{
			get { return x.GetInt32("DomainID"); }
			set { x.SetValue("DomainID", value); }
		}
		
		/// <summary>
		/// 商品颜色分组编号
		/// </summary>
		public int ProductColorGroupID
		{
			get { return x.GetInt32("ProductColorGroupID"); }
			set { x.SetValue("ProductColorGroupID", value); }
		}
		
		/// <summary>
		/// 分组名称
		/// </summary>
		public string ProductColorGroupName
		{
			get { return x.GetString("ProductColorGroupName"); }
			set { x.SetValue("ProductColorGroupName", value); }
		}
		
		public string Remark
		{
			get { return x.GetString("Remark"); }
			set { x.SetValue("Remark", value); }
		}
		
		public BSC_ProductColorGroup()
		{
			// The name passed to Init matches the class name, as it does in each entity class
			// here.
			x.Init("BSC_ProductColorGroup");
		}
	}
}
