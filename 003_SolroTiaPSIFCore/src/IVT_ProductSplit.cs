/*
 * Mirrors IVT_ProductCombine for a split: header identifiers, branch and warehouse, the spec,
 * product and quantity being split, operator, status, audit fields and a string date, each reached
 * through x with a key equal to the property name. The constructor's x.Init call with the type
 * name comes first. Its lines in IVT_ProductSplitItem link back only by a matching ProductSplitID;
 * none are held here.
 */
using System;
using Leopard.Data;

namespace SolroTia.PSIF.Core
{
	/// <summary>
	/// 商品拆分单
	/// </summary>
	[Serializable]
	public class IVT_ProductSplit : BaseEntity
	{
		public IVT_ProductSplit()
		{
			x.Init("IVT_ProductSplit");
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
		/// 商品拆分单ID
		/// </summary>
		public int ProductSplitID
		{
			get { return x.GetInt32("ProductSplitID"); }
			set { x.SetValue("ProductSplitID", value); }
		}
		/// <summary>
		/// 商品拆分单号
		/// </summary>
		public string ProductSplitNo
		{
			get { return x.GetString("ProductSplitNo"); }
			set { x.SetValue("ProductSplitNo", value); }
		}
		/// <summary>
		/// 机构ID
		/// </summary>
		public int BranchID
		{
			get { return x.GetInt32("BranchID"); }
			set { x.SetValue("BranchID", value); }
		}
		/// <summary>
		/// 仓库ID
		/// </summary>
		public int WarehouseID
		{
			get { return x.GetInt32("WarehouseID"); }
			set { x.SetValue("WarehouseID", value); }
		}
		/// <summary>
		/// 拆分商品规格ID
		/// </summary>
		public int ProductSpecID
		{
			// The spec and product ids sit side by side with no consistency check, as in the
			// combine header.
			get { return x.GetInt32("ProductSpecID"); }
			set { x.SetValue("ProductSpecID", value); }
		}
		/// <summary>
		/// 拆分数量
		/// </summary>
		public double Quantity
		{
			// No bound is applied to this double; zero or negative quantities are passed on
			// unchanged.
			get { return x.GetDouble("Quantity"); }
			set { x.SetValue("Quantity", value); }
		}
		/// <summary>
		/// 操作员ID
		/// </summary>
		public int OperatorID
		{
			get { return x.GetInt32("OperatorID"); }
			set { x.SetValue("OperatorID", value); }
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
		/// 审核人ID
		/// </summary>
		public int AuditorID
		{
			get { return x.GetInt32("AuditorID"); }
			set { x.SetValue("AuditorID", value); }
		}
		/// <summary>
		/// 审核时间
		/// </summary>
		public DateTime AuditTime
		{
			get { return x.GetDateTime("AuditTime"); }
			set { x.SetValue("AuditTime", value); }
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
		/// 拆分日期
		/// </summary>
		public string ProductSplitDate
		{
			// Kept as text while AuditTime is a DateTime, so the two dates on one record use
			// different representations.
			get { return x.GetString("ProductSplitDate"); }
			set { x.SetValue("ProductSplitDate", value); }
		}
		#endregion Model
	}
}
