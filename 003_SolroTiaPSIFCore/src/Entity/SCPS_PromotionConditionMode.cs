namespace SolroTia.PSIF.Entity
{
	/// <summary>
	/// 促销条件方式(与 EPromotionConditionMode 取值一致)
	/// </summary>
	public enum SCPS_PromotionConditionMode
	{
		/// <summary>超过数量</summary>
		OverQuantity = 1,
		/// <summary>超过金额</summary>
		OverAmount = 2
	}
}
