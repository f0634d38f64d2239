/*
 * Header values for a combine operation are kept on a serializable entity: identifiers, branch and
 * warehouse, the spec, product and quantity being built, operator, status, audit data and a date.
 * Each is read and written through x under a key equal to the property name, after the
 * constructor's x.Init call with the type name. Lines in IVT_ProductCombineItem point back here
 * only through a matching ProductCombineID int; this class holds no collection of them.
 */
using System;
using Leopard.Data;

namespace SolroTia.PSIF.Core
{
	/// <summary>
	/// 商品组装单
	/// </summary>
	[Serializable]
	public class IVT_ProductCombine : BaseEntity
	{
		public IVT_ProductCombine()
		{
			x.Init("IVT_ProductCombine");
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
		/// 商品组装单ID
		/// </summary>
		public int ProductCombineID
		{
			get { return x.GetInt32("ProductCombineID"); }
			set { x.SetValue("ProductCombineID", value); }
		}
		/// <summary>
		/// 商品组装单号
		/// </summary>
		public string ProductCombineNo
		{
			get { return x.GetString("ProductCombineNo"); }
			set { x.SetValue("ProductCombineNo", value); }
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
		/// 组装商品规格ID
		/// </summary>
		public int ProductSpecID
		{
			// ProductSpecID and ProductID are stored separately, and nothing here checks that the
			// spec belongs to the product.
			get { return x.GetInt32("ProductSpecID"); }
			set { x.SetValue("ProductSpecID", value); }
		}
		/// <summary>
		/// 组装数量
		/// </summary>
		public double Quantity
		{
			// A double quantity, so fractional values are allowed; zero or negative values pass
			// straight to SetValue without a check.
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
		/// 组装日期
		/// </summary>
		public string ProductCombineDate
		{
			// The date is a string whereas AuditTime is a DateTime; the setter keeps whatever
			// format the caller passes.
			get { return x.GetString("ProductCombineDate"); }
			set { x.SetValue("ProductCombineDate", value); }
		}
		#endregion Model
	}
}
