/*
 * Exposes fixed configuration values as static integer properties. Each getter reads its value
 * from the Leopard parameter cache by a group name and a key, on every access, and keeps no copy
 * in this class. A value therefore reflects whatever the parameter cache last loaded;
 * PSIFServerCacheManager reloads that cache as part of a domain cache load.
 */
using Leopard.Cache;

namespace SolroTia.PSIF.Core
{
    /// <summary>
    /// PSIFParameter 配置ID
    /// </summary>
    public class PSIFParameter
    {
        // 启用商品SKU
        public static int EnableProductSku
        {
            get
            {
                return LeopardFactory.GetParameterCache().GetParameterIntValue("Product", "EnableProductSku");
            }
        }

        // 强制使用商品SKU
        public static int ForceUseProductSku
        {
            get
            {
                return LeopardFactory.GetParameterCache().GetParameterIntValue("Product", "ForceUseProductSku");
            }
        }

        // 成本价计算方式
        public static int CostPriceMode
        {
            get
            {
                return LeopardFactory.GetParameterCache().GetParameterIntValue("Inventory", "CostPriceMode");
            }
        }
            
        // 金额小数点位数
        public static int AmountDecimalDigits
        {
            get
            {
                // PSIFUtil reads this value and the two digit settings below on every rounding
                // call and passes them to Math.Round as the number of fractional digits.
                return LeopardFactory.GetParameterCache().GetParameterIntValue("System", "AmountDecimalDigits");
            }
        }

        // 单价小数点位数
        public static int PriceDecimalDigits
        {
            get
            {
                return LeopardFactory.GetParameterCache().GetParameterIntValue("System", "PriceDecimalDigits");
            }
        }

        // 数量小数点位数
        public static int QuantityDecimalDigits
        {
            get
            {
                return LeopardFactory.GetParameterCache().GetParameterIntValue("System", "QuantityDecimalDigits");
            }
        }

        // 是否启动库存明细账（0启动，1不启动）
        public static int EnableStockDetail
        {
            get
            {
                return LeopardFactory.GetParameterCache().GetParameterIntValue("System", "EnableStockDetail");
            }
        }
        
        // 是否启用单据审核（0启动，1不启动）
        public static int EnableBillAuditMode
        {
            get
            {
                return LeopardFactory.GetParameterCache().GetParameterIntValue("System", "EnableBillAuditMode");
            }
        }
    }
}
