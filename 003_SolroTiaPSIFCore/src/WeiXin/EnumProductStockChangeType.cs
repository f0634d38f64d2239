namespace SolroTia.PSIF.Core.WeiXin
{
    /// <summary>
    /// 微信商品库存变动类型(取值与 EProductStockChangeType 一致)
    /// </summary>
    public enum EnumProductStockChangeType
    {
        /// <summary>出库</summary>
        StockOut = 3,
    }
}
