/*
 * Holds one product colour: its merchant domain, the colour group it belongs to, a colour code and
 * a remark. Each property reads and writes x under a key equal to its own name.
 */
using System;
using Leopard.Data;
 
namespace SolroTia.PSIF.Core
{
	[System.Serializable]
	public class BSC_ProductColor : BaseEntity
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
			// This key has the same name as the group ID on BSC_ProductColorGroup, which links a
			// colour to its group.
			get { return x.GetInt32("ProductColorGroupID"); }
			set { x.SetValue("ProductColorGroupID", value); }
		}
		
		/// <summary>
		/// 商品颜色编码
		/// </summary>
		public string ProductColorCode
		{
			get { return x.GetString("ProductColorCode"); }
			set { x.SetValue("ProductColorCode", value); }
		}
		
		public string Remark
		{
			get { return x.GetString("Remark"); }
			set { x.SetValue("Remark", value); }
		}
		
		public BSC_ProductColor()
		{
			x.Init("BSC_ProductColor");
		}
	}
}
