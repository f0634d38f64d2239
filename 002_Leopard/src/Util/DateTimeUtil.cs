/*
 * Date and time helpers: current date text, a fixed placeholder date, parsing of common date
 * strings, and conversion between DateTime and millisecond counts from the 1970 UTC epoch. The
 * epoch field and the format list are read-only statics shared by the methods. The timestamp pair
 * converts through UTC, so a local time maps to the same instant both ways.
 */
using System;
using System.Globalization;

namespace Leopard.Util
{
    /// <summary>
    /// 日期时间工具
    /// </summary>
    public class DateTimeUtil
    {
        /// <summary>
        /// Java时间戳起点(1970-01-01 00:00:00 UTC)
        /// </summary>
        private static readonly DateTime m_JavaEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        /// <summary>
        /// 可识别的日期字符串格式
        /// </summary>
        private static readonly string[] m_DateFormats = new string[]
        {
            "yyyy-MM-dd",
            "yyyyMMdd",
            "yyyy-MM-dd HH:mm:ss",
            "yyyy-MM-dd HH:mm",
            "yyyyMMddHHmmss",
            "yyyy/MM/dd",
            "yyyy/MM/dd HH:mm:ss",
            "yyyy-M-d",
            "yyyy/M/d"
        };

        /// <summary>
        /// 最小日期(1900-01-01),用于表示未设置的日期,可存入数据库
        /// </summary>
        public static DateTime MinDay
        {
            // The value has Unspecified kind, so the timestamp conversion below treats it as local
            // time.
            get { return new DateTime(1900, 1, 1); }
        }

        /// <summary>
        /// 获取当前日期字符串,格式yyyy-MM-dd
        /// </summary>
        /// <returns>日期字符串</returns>
        public static string GetDateString()
        {
            // Invariant culture fixes the Gregorian calendar and digits regardless of the user's
            // regional settings.
            return DateTime.Now.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// 获取当前日期时间
        /// </summary>
        /// <returns>日期时间</returns>
        public static DateTime GetDateTime()
        {
            return DateTime.Now;
        }

        /// <summary>
        /// 字符串转换为日期时间(yyyy-MM-dd、yyyyMMdd等),无法识别时返回DateTime.MinValue
        /// </summary>
        /// <param name="dateString">日期字符串</param>
        /// <returns>日期时间</returns>
        public static DateTime ConvertStringToDateTime(string dateString)
        {
            if (string.IsNullOrEmpty(dateString))
                return DateTime.MinValue;

            string text = dateString.Trim();
            DateTime result;
            // The exact formats come first, so compact strings like yyyyMMdd are read
            // unambiguously, and 'yyyy-M-d' lets single-digit months and days through. The
            // culture-dependent parses run only after all of these fail.
            if (DateTime.TryParseExact(text, m_DateFormats, CultureInfo.InvariantCulture, DateTimeStyles.None, out result))
                return result;
            // Trying the current culture before the invariant one means ambiguous day/month orders
            // are read by the user's regional settings.
            if (DateTime.TryParse(text, CultureInfo.CurrentCulture, DateTimeStyles.None, out result))
                return result;
            if (DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.None, out result))
                return result;

            return DateTime.MinValue;
        }

        /// <summary>
        /// Java时间戳(自1970-01-01 UTC起的毫秒数)转换为本地日期时间
        /// </summary>
        /// <param name="javaTicks">毫秒数</param>
        /// <returns>本地日期时间</returns>
        public static DateTime GetDateTimeFromJavaTicks(long javaTicks)
        {
            // Example: 86400000 gives one day after the epoch in UTC, then shifted to local time.
            // Negative values give times before the epoch, and results outside DateTime's range
            // make AddMilliseconds throw ArgumentOutOfRangeException.
            return m_JavaEpoch.AddMilliseconds(javaTicks).ToLocalTime();
        }

        /// <summary>
        /// 日期时间转换为Java时间戳(自1970-01-01 UTC起的毫秒数)
        /// </summary>
        /// <param name="dateTime">日期时间(未指定类型时按本地时间)</param>
        /// <returns>毫秒数</returns>
        public static long GetJavaTicksFromDateTime(DateTime dateTime)
        {
            // The cast truncates toward zero, dropping any sub-millisecond part: 1.9 ms past the
            // epoch gives 1.
            return (long)(dateTime.ToUniversalTime() - m_JavaEpoch).TotalMilliseconds;
        }
    }
}
