namespace SolroTia.PSIF.Core.WeiXin
{
    /// <summary>
    /// 微信商品库存变动类型(取值与 EProductStockChangeType 一致)
    /// </summary>
    public enum EWeiXinProductStockChangeType
    {
        /// <summary>增加(入库)</summary>
        EIncrease = 2,
    }
}
