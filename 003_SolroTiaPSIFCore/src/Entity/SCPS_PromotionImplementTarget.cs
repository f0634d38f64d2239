namespace SolroTia.PSIF.Entity
{
	/// <summary>
	/// 促销执行对象(与 EPromotionTarget 取值一致)
	/// </summary>
	public enum SCPS_PromotionImplementTarget
	{
		/// <summary>订单</summary>
		Bill = 1,
		/// <summary>订单明细</summary>
		BillItem = 2
	}
}
