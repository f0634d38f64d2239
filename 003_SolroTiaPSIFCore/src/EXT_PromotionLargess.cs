/*
 * Holds one gift SLS_BillItem with its BSC_Product, built by AppendLargess.
 */
namespace SolroTia.PSIF.Core
{
    /// <summary>
    /// 赠送品
    /// </summary>
    public class EXT_PromotionLargess
    {
        public SLS_BillItem BillItem;
        public BSC_Product Product;

    }
}
