namespace SolroTia.PSIF.Entity
{
	/// <summary>
	/// 促销执行方式
	/// <para>执行对象为订单时取值同 EPromotionImplementBillMode，为订单明细时取值同 EPromotionImplementBillItemMode</para>
	/// </summary>
	public enum SCPS_PromotionImplementMode
	{
		/// <summary>订单：减金额</summary>
		BillCutAmount = 1,
		/// <summary>订单：折扣</summary>
		BillAgio = 2,
		/// <summary>订单：超过金额部分折扣</summary>
		BillOverAmountAgio = 3,
		/// <summary>订单：消费X赠送赠品Y</summary>
		Larger_ConsumeX_Largess_Y_GoodsZ = 4,

		/// <summary>明细：折扣</summary>
		BillItemAgio = 1,
		/// <summary>明细：减价</summary>
		BillItemAgioAmount = 2,
		/// <summary>明细：特价</summary>
		BillItemActualPrice = 3,
		/// <summary>明细：超过数量部分折扣</summary>
		BillOverQuantityItemAgio = 4,
		/// <summary>明细：超过数量部分减价</summary>
		BillOverQuantityItemAgioAmount = 5,
		/// <summary>明细：超过数量部分特价</summary>
		BillOverQuantityItemActualPrice = 6,
		/// <summary>明细：买N送M</summary>
		Larger_ConsumeN_FreeM_Item = 7
	}
}
