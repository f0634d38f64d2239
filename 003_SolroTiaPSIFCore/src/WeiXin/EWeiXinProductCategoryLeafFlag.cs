namespace SolroTia.PSIF.Core.WeiXin
{
    /// <summary>
    /// 微信商品类型叶子节点标志
    /// </summary>
    public enum EWeiXinProductCategoryLeafFlag
    {
        /// <summary>非叶子节点</summary>
        EIsNotLeaf = 0,
        /// <summary>叶子节点</summary>
        EIsLeaf = 1,
    }
}
