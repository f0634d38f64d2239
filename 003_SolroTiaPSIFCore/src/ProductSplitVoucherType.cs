namespace SolroTia.PSIF.Core
{
    /// <summary>
    /// 商品拆分凭单类型(取值与 EVoucherType 一致)
    /// </summary>
    public enum ProductSplitVoucherType
    {
        /// <summary>商品拆分单</summary>
        ProductSplit = 34,
    }
}
