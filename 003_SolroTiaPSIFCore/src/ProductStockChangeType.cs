namespace SolroTia.PSIF.Core
{
    /// <summary>
    /// 采购库存变动类型(取值与 EProductStockChangeType 一致)
    /// </summary>
    public enum ProductStockChangeType
    {
        /// <summary>采购入库</summary>
        Intake = 2,
        /// <summary>采购退货出库</summary>
        Refund = 3,
    }
}
