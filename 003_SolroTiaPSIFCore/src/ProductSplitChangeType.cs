namespace SolroTia.PSIF.Core
{
    /// <summary>
    /// 商品拆分库存变动类型(取值与 EProductStockChangeType 一致)
    /// </summary>
    public enum ProductSplitChangeType
    {
        /// <summary>拆分的单据商品出库</summary>
        SplitTarget = 3,
        /// <summary>拆分所得的明细商品入库</summary>
        SplitSource = 2,
    }
}
