namespace SolroTia.PSIF.Entity
{
	/// <summary>
	/// 销售明细限购标志
	/// </summary>
	public enum SCPS_BillItem_LimitSalesFlag
	{
		/// <summary>非限购</summary>
		NotLimitSales = 0,
		/// <summary>限购</summary>
		IsLimitSales = 1
	}
}
