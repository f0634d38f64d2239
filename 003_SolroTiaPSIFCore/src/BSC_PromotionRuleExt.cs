/*
 * Groups a promotion rule with a condition scope, an implement scope and a parameter parser for
 * each, and tests whether today falls inside the rule's date range.
 */
using System;
using Leopard.Data;
using Leopard.Util;

namespace SolroTia.PSIF.Core
{
    /// <summary>
    /// Promotion Rule Ext
    /// </summary>
    public class BSC_PromotionRuleExt
    {
        public BSC_PromotionRule PromotionRule;
        public BSC_ProductScopeExt ConditionProductScopeExt;
        public BSC_ProductScopeExt ImplementProductScopeExt;
        public SingleParameterParser ConditionParameterParser;
        public SingleParameterParser ImplementParameterParser;
        /// <summary>
        /// Only the two parsers are created here, so PromotionRule and both scopes stay null until
        /// the caller assigns them.
        /// </summary>
        public BSC_PromotionRuleExt()
        {
            ConditionParameterParser = new SingleParameterParser();
            ImplementParameterParser = new SingleParameterParser();
        }

        /// <summary>
        /// Compares the current date string against BeginDate and EndDate with string CompareTo, so
        /// both ends count as in range, and the stored dates must sort as text the same way
        /// GetDateString output does. PromotionRule must be set first or this throws.
        /// </summary>
        public bool CheckDate()
        {
            string Current = DateTimeUtil.GetDateString();
            if (Current.CompareTo(PromotionRule.BeginDate) < 0 || Current.CompareTo(PromotionRule.EndDate) > 0)
            {
                return false;
            }
            return true;
        }
    }
}
