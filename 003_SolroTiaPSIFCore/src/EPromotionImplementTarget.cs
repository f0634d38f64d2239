namespace SolroTia.PSIF.Core
{
    /// <summary>
    /// 促销执行对象(取值与 EPromotionTarget 一致)
    /// </summary>
    public enum EPromotionImplementTarget
    {
        /// <summary>订单</summary>
        Bill = 1,
        /// <summary>订单明细</summary>
        BillItem = 2,
    }
}
