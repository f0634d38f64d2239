/*
 * Holds one product size with its merchant domain, size group, size code and remark. It has the
 * same shape as BSC_ProductColor, with size keys in place of colour keys, and each property uses
 * its own name as its key into x.
 */
using System;
using Leopard.Data;
 
namespace SolroTia.PSIF.Core
{
	[System.Serializable]
	public class BSC_ProductSize : BaseEntity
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
		/// 商品尺码分组编号
		/// </summary>
		public int ProductSizeGroupID
		{
			// This key has the same name as BSC_ProductSizeGroup.ProductSizeGroupID, which links a
			// size to its group.
			get { return x.GetInt32("ProductSizeGroupID"); }
			set { x.SetValue("ProductSizeGroupID", value); }
		}
		
		/// <summary>
		/// 商品尺码编码
		/// </summary>
		public string ProductSizeCode
		{
			get { return x.GetString("ProductSizeCode"); }
			set { x.SetValue("ProductSizeCode", value); }
		}
		
		public string Remark
		{
			get { return x.GetString("Remark"); }
			set { x.SetValue("Remark", value); }
		}
		
		public BSC_ProductSize()
		{
			x.Init("BSC_ProductSize");
		}
	}
}
