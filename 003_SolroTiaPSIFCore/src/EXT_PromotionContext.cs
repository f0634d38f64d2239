/*
 * Builds the working state a promotion pass reads for one bill. Create wraps every bill item with
 * a product record, then chooses a price concession group: for retail sales out, from the member
 * category when the bill has an account, otherwise from the parameter cache, and for batch sales
 * out always from the cache. It then runs SelectByIdentity on that group. AppendLargess adds gift
 * lines to a separate list that leaves the bill's own items untouched. Any failed step returns at
 * once with a wrapped error, leaving whatever was filled so far in place.
 */
using System.Linq;
using Leopard.Data;

namespace SolroTia.PSIF.Core
{
    /// <summary>
    /// 订单上下文
    /// </summary>
    public class EXT_PromotionContext
    {
        public SLS_Bill Bill;
        public SolroTia.Core.CRM_Member Member;
        public SolroTia.Core.CRM_MemberCategory MemberCategory;
        public BSC_PriceConcessionGroup PriceConcessionGroup;

        /// <summary>
        /// Holds EXT_PromotionBillItem entries, one per bill item, in the order Create received
        /// them.
        /// </summary>
        public System.Collections.ArrayList PromotionBillItemList;
        /// <summary>
        /// Holds EXT_PromotionLargess entries added by AppendLargess; Create never writes to it.
        /// </summary>
        public System.Collections.ArrayList PromotionLargessList;

        /// <summary>
        /// Member, MemberCategory and PriceConcessionGroup are created up front, so they are never
        /// null even when Create skips the member or group steps or stops early.
        /// </summary>
        public EXT_PromotionContext()
        {
            PromotionBillItemList = new System.Collections.ArrayList();
            PromotionLargessList = new System.Collections.ArrayList();
            Member = new SolroTia.Core.CRM_Member();
            MemberCategory = new SolroTia.Core.CRM_MemberCategory();
            PriceConcessionGroup = new BSC_PriceConcessionGroup();
        }

        /// <summary>
        /// Fills the item list and picks the concession group; the lists are never cleared, so
        /// calling Create twice on one context appends a second copy of every item.
        /// </summary>
        public LeopardReturn Create(SLS_Bill pBill, System.Collections.ArrayList pBillItems)
        {
            LeopardReturn leopardReturn;
            // Fresh result object used only to build the returned value, wrapping the inner
            // leopardReturn when a step fails.
            LeopardReturn errLeopardReturn = new LeopardReturn();

            // Zero means no group chosen yet; later steps fill it in only while it is still zero
            // or for a matching bill type.
            int PriceConcessionGroupID = 0;

            Bill = pBill;

            // An empty pBillItems list adds nothing and moves straight to the group choice.
            foreach (SLS_BillItem billItem in pBillItems)
            {
                BSC_Product product = new BSC_Product();
                product.ProductID = billItem.ProductID;
                // Only ProductID is set before SelectByIdentity, and the first failure ends the
                // whole call with items up to that point already in the list.
                leopardReturn = product.x.SelectByIdentity();
                if (leopardReturn.IsUnSuccess())
                {
                    return errLeopardReturn.ReturnError(leopardReturn, "查询商品失败");
                }
                EXT_PromotionBillItem promotionBillItem = new EXT_PromotionBillItem();
                promotionBillItem.BillItem = billItem;
                promotionBillItem.Product = product;
                PromotionBillItemList.Add(promotionBillItem);
            }
            // Bill types other than RetailSalesOut and BatchSalesOut leave the ID at zero, so no
            // group step runs.
            if (pBill.BillType == (int)BillType.RetailSalesOut)
            {
                // A zero or negative AccountID skips the member and category steps and goes to the
                // cache fallback.
                if (Bill.AccountID > 0)
                {
                    Member.MemberID = Bill.AccountID;
                    leopardReturn = Member.x.Select();
                    if (leopardReturn.IsUnSuccess())
                    {
                        return errLeopardReturn.ReturnError(leopardReturn, string.Format("会员[{0:D}]无记录", Bill.AccountID));
                    }
                    MemberCategory.MemberCategoryID = Member.MemberCategoryID;
                    leopardReturn = MemberCategory.x.SelectByIdentity();
                    if (leopardReturn.IsUnSuccess())
                    {
                        return errLeopardReturn.ReturnError(leopardReturn, string.Format("会员类型[{0:D}]无记录", Member.MemberCategoryID));
                    }
                    // A category whose group ID is 0 leaves the ID at zero, which lets the retail
                    // parameter take over below.
                    if (MemberCategory.PriceConcessionGroupID != 0)
                    {
                        PriceConcessionGroupID = MemberCategory.PriceConcessionGroupID;
                    }
                }
                // Example: AccountID 0, or a member whose category has group 0, reads
                // RetailSalesPriceConcessionGroupID from the Price section instead.
                if (PriceConcessionGroupID == 0)
                {
                    PriceConcessionGroupID = Leopard.Cache.LeopardFactory.GetParameterCache().GetParameterIntValue("Price", "RetailSalesPriceConcessionGroupID");
                }
            }
            else if (pBill.BillType == (int)BillType.BatchSalesOut)
            {
                PriceConcessionGroupID = Leopard.Cache.LeopardFactory.GetParameterCache().GetParameterIntValue("Price", "BatchSalesPriceConcessionGroupID");
            }
            // A group ID of 0 or below, from the cache or because the type matched neither branch,
            // skips the group step and leaves PriceConcessionGroup as the default object built in
            // the constructor.
            if (PriceConcessionGroupID > 0)
            {
                PriceConcessionGroup.PriceConcessionGroupID = PriceConcessionGroupID;
                leopardReturn = PriceConcessionGroup.x.SelectByIdentity();
                if (leopardReturn.IsUnSuccess())
                {
                    return errLeopardReturn.ReturnError(leopardReturn, string.Format("优惠方案[{0:D}]无记录", PriceConcessionGroup.PriceConcessionGroupID));
                }
            }

            return errLeopardReturn.ReturnSuccess();
        }
        /// <summary>
        /// 增加赠品
        /// </summary>
        /// <param name="ProductNo"></param>
        /// <param name="Quantity"></param>
        /// <returns></returns>
        public LeopardReturn AppendLargess(string ProductNo, int Quantity)
        {
            // Builds a gift line for the product found by ProductNo through Select, unlike Create,
            // which uses ProductID with SelectByIdentity; if that fails nothing is appended.
            LeopardReturn leopardReturn;
            LeopardReturn errLeopardReturn = new LeopardReturn();

            BSC_Product product = new BSC_Product();
            product.ProductNo = ProductNo;
            leopardReturn = product.x.Select();
            if (leopardReturn.IsUnSuccess())
            {
                return errLeopardReturn.ReturnError(leopardReturn, "赠品不存在");
            }

            SLS_BillItem billItem = new SLS_BillItem();
            billItem.ProductID = product.ProductID;
            // The spec comes from the product's DefaultProductSpecID, as there is no parameter to
            // pick another.
            billItem.ProductSpecID = product.DefaultProductSpecID;
            // Quantity is stored as given with no range check, so zero or negative values pass
            // through.
            billItem.Quantity = Quantity;
            // Sets LargessFlag to 1 on the new line; no other code here reads the flag.
            billItem.LargessFlag = 1;
            EXT_PromotionLargess promotionLargess = new EXT_PromotionLargess();
            promotionLargess.BillItem = billItem;
            promotionLargess.Product = product;

            PromotionLargessList.Add(promotionLargess);

            return errLeopardReturn.ReturnSuccess();
        }
    }
}
