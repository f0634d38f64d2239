namespace SolroTia.PSIF.Core
{
    /// <summary>
    /// 销售库存变动类型(取值与 EProductStockChangeType 一致)
    /// </summary>
    public enum StockChangeTypeDefine
    {
        /// <summary>销售退货入库</summary>
        SalesRefundedIn = 2,
        /// <summary>销售出库</summary>
        SalesOut = 3,
    }
}
