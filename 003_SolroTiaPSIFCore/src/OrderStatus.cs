namespace SolroTia.PSIF.Core
{
    /// <summary>
    /// 订单状态(取值与 EPurchaseOrderStatus 一致)
    /// </summary>
    public enum OrderStatus
    {
        /// <summary>保存</summary>
        Save = 1,
    }
}
