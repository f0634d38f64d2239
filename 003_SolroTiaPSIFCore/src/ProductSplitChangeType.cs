namespace SolroTia.PSIF.Core
{
    /// <summary>
    /// 商品拆分库存变动类型(取值与 EProductStockChangeType 一致)
    /// </summary>
    public enum ProductSplitChangeType
    {
        /// <summary>拆分所得入库</summary>
        SplitTarget = 2,
        /// <summary>拆分源出库</summary>
        SplitSource = 3,
    }
}
