/*
 * Header of a member's gift exchange: member, operator, warehouse, date and total points. The
 * constructor hands the class name to x.Init. Each property reads through the x getter matching
 * its type and writes through x.SetValue, both keyed by a string equal to the property name. The
 * setters pass values straight through without any checks.
 */
using System;
using Leopard.Data;

namespace SolroTia.PSIF.Core
{
	/// <summary>
	/// 会员赠品兑换
	/// </summary>
	[Serializable]
	public class BSC_LargessExchange : BaseEntity
	{
		public BSC_LargessExchange()
		{
			x.Init("BSC_LargessExchange");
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
		/// 会员赠品兑换ID
		/// </summary>
		public int LargessExchangeID
		{
			get { return x.GetInt32("LargessExchangeID"); }
			// BSC_LargessExchangeItem has a property of the same name and type.
			set { x.SetValue("LargessExchangeID", value); }
		}
		/// <summary>
		/// 兑换单号
		/// </summary>
		public string LargessExchangeNo
		{
			get { return x.GetString("LargessExchangeNo"); }
			set { x.SetValue("LargessExchangeNo", value); }
		}
		/// <summary>
		/// 会员ID
		/// </summary>
		public int MemberID
		{
			get { return x.GetInt32("MemberID"); }
			set { x.SetValue("MemberID", value); }
		}
		/// <summary>
		/// 总积分值
		/// </summary>
		public double TotalPointValue
		{
			get { return x.GetDouble("TotalPointValue"); }
			// A double, the same type as PointValue on BSC_Largess; nothing here sums or checks
			// it.
			set { x.SetValue("TotalPointValue", value); }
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
		/// 兑换日期
		/// </summary>
		public string ExchangeDate
		{
			// Stored as a string through GetString, unlike OperatorTime, which goes through
			// GetDateTime; its format is whatever callers store.
			get { return x.GetString("ExchangeDate"); }
			set { x.SetValue("ExchangeDate", value); }
		}
		/// <summary>
		/// 操作时间
		/// </summary>
		public DateTime OperatorTime
		{
			get { return x.GetDateTime("OperatorTime"); }
			set { x.SetValue("OperatorTime", value); }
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
		/// 商品ID
		/// </summary>
		public int ProductID
		{
			get { return x.GetInt32("ProductID"); }
			// ProductID and ProductSpecID appear on this header as well as on each
			// BSC_LargessExchangeItem.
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
		#endregion Model
	}
}
