/*
 * Records one change to a product for a merchant domain: a change category, a text description,
 * the operator's ID and when the change happened. Each property maps to a key of the same name in
 * x and is read with GetInt32, GetString or GetDateTime according to its type.
 */
using System;
using Leopard.Data;
 
namespace SolroTia.PSIF.Core
{
	[System.Serializable]
	public class BSC_ProductPriceChange : BaseEntity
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
		/// 商品编号
		/// </summary>
		public int ProductID
		{
			get { return x.GetInt32("ProductID"); }
			set { x.SetValue("ProductID", value); }
		}
		
		/// <summary>
		/// 变更类型
		/// </summary>
		public string ChangeCategory
		{
			get { return x.GetString("ChangeCategory"); }
			set { x.SetValue("ChangeCategory", value); }
		}
		
		/// <summary>
		/// 变更内容描述
		/// </summary>
		public string ChangeContent
		{
			get { return x.GetString("ChangeContent"); }
			set { x.SetValue("ChangeContent", value); }
		}
		
		/// <summary>
		/// 操作者
		/// </summary>
		public int OperatorID
		{
			get { return x.GetInt32("OperatorID"); }
			set { x.SetValue("OperatorID", value); }
		}
		
		/// <summary>
		/// 变更时间
		/// </summary>
		public DateTime CreateTime
		{
			// Per its summary this is the time of the change. It is the only DateTime property
			// across these entity classes.
			get { return x.GetDateTime("CreateTime"); }
			set { x.SetValue("CreateTime", value); }
		}
		
		public BSC_ProductPriceChange()
		{
			x.Init("BSC_ProductPriceChange");
		}
	}
}
