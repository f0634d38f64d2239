namespace SolroTia.PSIF.Core
{
    /// <summary>
    /// 库存成本计价方式(取值与 EInventoryCostPriceMode 一致)
    /// </summary>
    public enum ECostPriceMode
    {
        /// <summary>固定成本价</summary>
        FixedCostPrice = 1,
        /// <summary>最近进价</summary>
        LastPurchasePrice = 2,
        /// <summary>移动加权平均价</summary>
        ShiftAverageCostPrice = 3,
        /// <summary>个别计价(指定批次)</summary>
        SpecificIdentification = 4,
        /// <summary>批次进价，先进先出</summary>
        FirstInFirstOut = 5,
    }
}
