namespace SolroTia.PSIF.Core.WeiXin
{
    /// <summary>
    /// 微信商品库存变动关联凭单类型
    /// </summary>
    public enum EWeiXinProductStockVoucherType
    {
        /// <summary>无</summary>
        ENone = 0,
    }
}
