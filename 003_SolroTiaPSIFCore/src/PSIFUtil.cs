/*
 * Rounds prices, amounts and quantities with Math.Round, using the digit counts from PSIFParameter
 * read at each call. For example, two price digits turn 12.3456 into 12.35.
 */
using Leopard.Data;
using Leopard.Cache;

namespace SolroTia.PSIF.Core
{
	/// <summary>
	/// PSIFUtil 应用系统工具类
	/// </summary>
	public class PSIFUtil
	{
        public static double CutToPrice(double FromDouble)
        {
            return System.Math.Round(FromDouble, PSIFParameter.PriceDecimalDigits);
        }

        public static double CutToAmount(double FromDouble)
        {
            return System.Math.Round(FromDouble, PSIFParameter.AmountDecimalDigits);
        }

        public static double CutToQuantity(double FromDouble)
        {
            return System.Math.Round(FromDouble, PSIFParameter.QuantityDecimalDigits);
        }
	}
}
