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
		#endregion Model
	}
}
