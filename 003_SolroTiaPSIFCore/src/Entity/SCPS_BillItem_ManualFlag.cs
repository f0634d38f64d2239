namespace SolroTia.PSIF.Entity
{
	/// <summary>
	/// 销售明细手工改价标志
	/// </summary>
	public enum SCPS_BillItem_ManualFlag
	{
		/// <summary>自动计价</summary>
		Auto = 0,
		/// <summary>手工改价</summary>
		Manual = 1
	}
}
