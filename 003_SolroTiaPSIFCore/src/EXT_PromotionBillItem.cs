/*
 * Holds one SLS_BillItem alongside the BSC_Product prepared for it.
 */
using Leopard.Data;

namespace SolroTia.PSIF.Core
{
    /// <summary>
    /// 订单明细
    /// </summary>
    public class EXT_PromotionBillItem
    {
        public SLS_BillItem BillItem;
        public BSC_Product Product;
    }
}
