namespace SolroTia.PSIF.Core.WeiXin
{
    /// <summary>
    /// 微信商品库存变动状态(取值与 EProductStockChangeStatus 一致)
    /// </summary>
    public enum EWeiXinProductStockChangeStatus
    {
        /// <summary>正常</summary>
        EChanging = 1,
    }
}
