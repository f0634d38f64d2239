/*
 * Declares integer-backed enumerations for voucher kinds, document statuses, inventory costing
 * modes, product scope, promotions and stock changes. Every member here is given an explicit
 * value, so the integers, not the declaration order, identify each member. Six status enums share
 * one numbering: New 0, Save 1, Cancel 2, Aduit 3, Submit 6, Clear 8 and Fail 9. A few members are
 * aliases that share a value with another member.
 */
namespace SolroTia.PSIF.Core
{
    /// <summary>
    /// The tens digit groups the kinds, so integer division by 10 yields the family. For example,
    /// StockShift 35 / 10 = 3, which is the stock group, and Payment 42 / 10 = 4.
    /// </summary>
    public enum EVoucherType
    {
        SalesOrder = 11,// 10+1
        SalesRetailBill = 12,// 10+2
        SalesBill = 13,// 10+3
        SalesRefundBill = 14,// 10+4
        LargessExchange = 15,// 10+5  
        PurchaseOrder = 21, // 20+1
        PurchaseBill = 22, // 20+2
        PurchaseRefundBill = 23, // 20+3
        OtherStockIn = 31, // 30+1
        OtherStockOut = 32, //  30+2
        ProductCombine = 33, // 30+3
        ProductSplit = 34, // 30+4
        StockShift = 35, // 30+5
        StockCheck = 36, // 30+6
        StockProfitLoss = 37, // 30+7
        Receipt = 41, // 40+1
        Payment = 42, // 40+2
    } 

    public enum ESalesOrderStatus
    {
        New = 0,
        Save = 1,
        Cancel = 2, 
    }
 
    /// <summary>
    /// There is no member for 0, as in the other OK/Cancel status enums below. A default or unset
    /// field of this type therefore holds an unnamed value, and Enum.IsDefined returns false for
    /// it.
    /// </summary>
    public enum ESalesRefundStatus
    {
        OK = 1,
        Cancel = 2,
    }

    public enum ELargessExchangeStatus
    {
        OK = 1,
        Cancel = 2,
    }
 
    public enum EPurchaseOrderStatus
    {
        New = 0,
        Save = 1,
        Cancel = 2,
    } 

    public enum EPurchaseRefundStatus
    {
        OK = 1,
        Cancel = 2,
    }
    public enum EOtherStockInStatus
    {
        New = 0,
        Save = 1,
        Cancel = 2,
        /// <summary>
        /// The values skip 4, 5 and 7. Casting one of those integers to this type still succeeds,
        /// but it gives a value with no name.
        /// </summary>
        Aduit = 3,
        Submit = 6,
        Clear = 8,
        Fail = 9,
    }
    public enum EOtherStockOutStatus
    {
        New = 0,
        Save = 1,
        Cancel = 2,
        Aduit = 3,
        Submit = 6,
        Clear = 8,
        Fail = 9,
    }
    public enum EProductCombineStatus
    {
        New = 0,
        Save = 1,
        Cancel = 2,
        Aduit = 3,
        Submit = 6,
        Clear = 8,
        Fail = 9,
    }
    public enum EProductSplitStatus
    {
        New = 0,
        Save = 1,
        Cancel = 2,
        Aduit = 3,
        Submit = 6,
        Clear = 8,
        Fail = 9,
    } 
    public enum EStockShiftStatus
    {
        New = 0,
        Save = 1,
        Cancel = 2,
        Aduit = 3,
        Submit = 6,
        Clear = 8,
        Fail = 9,
    }
    public enum EStockCheckStatus
    {
        /// <summary>
        /// Created is 0, so a field of this type that is default-initialized reads as Created.
        /// </summary>
        Created = 0,
        Doing = 1,
        Finish = 2,
    }

    public enum EStockProfitLossStatus
    {
        New = 0,
        Save = 1,
        Cancel = 2,
        Aduit = 3,
        Submit = 6,
        Clear = 8,
        Fail = 9,
    }
    public enum EInventoryCostPriceMode
    { 
        FiexdCostPrice = 1, // 固定成本价 
        LastCostPrice = 2, // 最近成本价
        ShiftAverageCostPrice = 3, // 移动平均价 
        SingleSpecifyCostPrice = 4, // 指定价
        FirstInFirstOut = 5, // 批次进价，先进先出
    }
    public enum EProductScopeItemMode
    {
        Inclusion = 1,
        Exclusion = 2,
        /// <summary>
        /// Include is an alias of Inclusion and has the same value, 1. ToString on that value may
        /// return either name, so compare values and not names.
        /// </summary>
        Include = Inclusion,
    }
    public enum EProductScopeItemType
    {
        All = 1,
        ProductCategory = 2,
        Product = 3
    }
    public enum EProductSpecSelectorType
    {
        ProductSpec = 0,
        ProductSizeColor = 1
    }
    public enum EProductStatus
    {
        Enabled = 1, 
        Disabled = 9,
    }
    /* 商品销售调价 */
    public enum EPromotionTarget
    {
        Bill = 1,
        BillItem = 2
    }
    public enum EPromotionConditionMode
    {
        OverQuantity = 1,
        OverAmount = 2
    }
    public enum EPromotionImplementBillMode
    {
        CutAmount = 1,
        Agio = 2,
        MoreThenAgio = 3,
        Largess = 4
    }
    public enum EPromotionImplementBillItemMode
    {
        Agio = 1,
        CutPrice = 2,
        BargainPrice = 3,
        MoreThenAgio = 4,
        MoreThenCutPrice = 5,
        MoreThenBargainPrice = 6,
        SomeThenFree = 7,
        Largess = 8,
    }
    public enum EProductAgioType
    {
        Agio = 1,
        AgioAmount = 2,
        ActualAmount = 3
    }
    public enum EProductStockChangeType
    {
        /// <summary>
        /// The three members on this line are numbered 1 to 3 in order, and CostPriceCorrect
        /// continues at 4.
        /// </summary>
        StockInit = 1, StockIn = 2, StockOut = 3,
        CostPriceCorrect = 4,
    }
    public enum EProductStockChangeStatus
    {
        OK = 1,
        Cancel = 2,
        /// <summary>
        /// Normal and Cancelled are aliases of OK and Cancel, so Normal == OK is true.
        /// </summary>
        Normal = OK, Cancelled = Cancel,
    }
    public enum EStockProfitLossType
    {
        StockProfit = 1, StockLoss = 2
    }

    public enum EStockAlarmStatus
    {
        LowerStock = 1,
        NormalStock = 2,
        UpperStock = 3
    }
}
