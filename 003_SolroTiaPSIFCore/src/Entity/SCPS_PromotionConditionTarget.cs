namespace SolroTia.PSIF.Entity
{
	/// <summary>
	/// 促销条件对象(与 EPromotionTarget 取值一致)
	/// </summary>
	public enum SCPS_PromotionConditionTarget
	{
		/// <summary>订单</summary>
		Bill = 1,
		/// <summary>订单明细</summary>
		BillItem = 2
	}
}
