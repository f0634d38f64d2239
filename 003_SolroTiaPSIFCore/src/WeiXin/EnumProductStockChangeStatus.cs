namespace SolroTia.PSIF.Core.WeiXin
{
    /// <summary>
    /// 微信商品库存变动状态(取值与 EProductStockChangeStatus 一致)
    /// </summary>
    public enum EnumProductStockChangeStatus
    {
        /// <summary>正常</summary>
        Auditing = 1,
        /// <summary>作废</summary>
        Cancelled = 2,
    }
}
