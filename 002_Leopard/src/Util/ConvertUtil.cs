/*
 * Converts loosely typed values to int, double, string, bool and DateTime, reporting success as a
 * bool. Each two-argument overload forwards to a three-argument one with a fixed default. Every
 * three-argument method first stores the default in result and returns false for null or DBNull.
 * The string converter then simply calls ToString. The others take a value already of the target
 * type as is, parse trimmed strings, and hand any other type to System.Convert, catching its
 * exceptions. Whenever false is returned, result holds the default.
 */
using System;
using System.Globalization;

namespace Leopard.Util
{
    /// <summary>
    /// 安全类型转换工具,转换失败时返回false并给出默认值
    /// </summary>
    public class ConvertUtil
    {
        /// <summary>
        /// 判断对象是否为空值(null或DBNull)
        /// </summary>
        private static bool IsNullValue(object value)
        {
            // DBNull counts as empty too, so database nulls fail conversion and yield the default.
            return value == null || value is DBNull;
        }

        #region Int32
        /// <summary>
        /// 安全转换为整数,失败时结果为0
        /// </summary>
        /// <param name="value">待转换对象</param>
        /// <param name="result">转换结果</param>
        /// <returns>是否转换成功</returns>
        public static bool SafeToInt32(object value, out int result)
        {
            return SafeToInt32(value, out result, 0);
        }

        /// <summary>
        /// 安全转换为整数
        /// </summary>
        /// <param name="value">待转换对象</param>
        /// <param name="result">转换结果</param>
        /// <param name="defaultValue">失败时的默认值</param>
        /// <returns>是否转换成功</returns>
        public static bool SafeToInt32(object value, out int result, int defaultValue)
        {
            // The default is stored before any check, so result is already set on every early
            // return.
            result = defaultValue;
            if (IsNullValue(value))
                return false;

            // Only a boxed int takes this fast path. A boxed long or short is not an int and goes
            // to Convert.ToInt32 below.
            if (value is int)
            {
                result = (int)value;
                return true;
            }

            string text = value as string;
            if (text != null)
            {
                int parsed;
                // Invariant culture with NumberStyles.Integer accepts only an optional sign and
                // digits. For example, ' -42 ' gives -42, while '1,000' or '3.0' fail.
                if (int.TryParse(text.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out parsed))
                {
                    result = parsed;
                    return true;
                }
                // A string that does not parse returns false without ever reaching
                // Convert.ToInt32.
                return false;
            }

            try
            {
                // Convert.ToInt32 rounds fractional values to the nearest even integer, so 2.5
                // becomes 2 and 3.5 becomes 4. Out-of-range values, such as a long above
                // int.MaxValue, throw and are caught below.
                result = Convert.ToInt32(value);
                return true;
            }
            catch (Exception)
            {
                result = defaultValue;
                return false;
            }
        }
        #endregion

        #region Double
        /// <summary>
        /// 安全转换为双精度浮点数,失败时结果为0
        /// </summary>
        /// <param name="value">待转换对象</param>
        /// <param name="result">转换结果</param>
        /// <returns>是否转换成功</returns>
        public static bool SafeToDouble(object value, out double result)
        {
            return SafeToDouble(value, out result, 0);
        }

        /// <summary>
        /// 安全转换为双精度浮点数
        /// </summary>
        /// <param name="value">待转换对象</param>
        /// <param name="result">转换结果</param>
        /// <param name="defaultValue">失败时的默认值</param>
        /// <returns>是否转换成功</returns>
        public static bool SafeToDouble(object value, out double result, double defaultValue)
        {
            result = defaultValue;
            if (IsNullValue(value))
                return false;

            if (value is double)
            {
                result = (double)value;
                return true;
            }

            string text = value as string;
            if (text != null)
            {
                double parsed;
                text = text.Trim();
                // The current culture is tried first and the invariant culture only if it fails.
                // In a culture using ',' as the decimal mark, '1,234.5' fails there and the
                // invariant retry gives 1234.5. NumberStyles.Float also admits exponents, so '1e3'
                // gives 1000.
                if (double.TryParse(text, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.CurrentCulture, out parsed)
                    || double.TryParse(text, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out parsed))
                {
                    result = parsed;
                    return true;
                }
                return false;
            }

            try
            {
                result = Convert.ToDouble(value);
                return true;
            }
            catch (Exception)
            {
                result = defaultValue;
                return false;
            }
        }
        #endregion

        #region String
        /// <summary>
        /// 安全转换为字符串,失败时结果为空字符串
        /// </summary>
        /// <param name="value">待转换对象</param>
        /// <param name="result">转换结果</param>
        /// <returns>是否转换成功</returns>
        public static bool SafeToString(object value, out string result)
        {
            return SafeToString(value, out result, string.Empty);
        }

        /// <summary>
        /// 安全转换为字符串
        /// </summary>
        /// <param name="value">待转换对象</param>
        /// <param name="result">转换结果</param>
        /// <param name="defaultValue">失败时的默认值</param>
        /// <returns>是否转换成功</returns>
        public static bool SafeToString(object value, out string result, string defaultValue)
        {
            result = defaultValue;
            if (IsNullValue(value))
                return false;

            // Any other value succeeds through its own ToString, so numbers and dates come out in
            // the current culture's format.
            result = value.ToString();
            return true;
        }
        #endregion

        #region Boolean
        /// <summary>
        /// 安全转换为逻辑值,失败时结果为false
        /// </summary>
        /// <param name="value">待转换对象</param>
        /// <param name="result">转换结果</param>
        /// <returns>是否转换成功</returns>
        public static bool SafeToBoolean(object value, out bool result)
        {
            return SafeToBoolean(value, out result, false);
        }

        /// <summary>
        /// 安全转换为逻辑值("true"/"false"/"1"/"0"及数值)
        /// </summary>
        /// <param name="value">待转换对象</param>
        /// <param name="result">转换结果</param>
        /// <param name="defaultValue">失败时的默认值</param>
        /// <returns>是否转换成功</returns>
        public static bool SafeToBoolean(object value, out bool result, bool defaultValue)
        {
            result = defaultValue;
            if (IsNullValue(value))
                return false;

            if (value is bool)
            {
                result = (bool)value;
                return true;
            }

            string text = value as string;
            if (text != null)
            {
                text = text.Trim();
                bool parsed;
                // bool.TryParse ignores case, so 'TRUE' and 'false' both parse. After that only
                // the exact strings '1' and '0' are accepted; '2' or 'yes' return false.
                if (bool.TryParse(text, out parsed))
                {
                    result = parsed;
                    return true;
                }
                if (text == "1")
                {
                    result = true;
                    return true;
                }
                if (text == "0")
                {
                    result = false;
                    return true;
                }
                return false;
            }

            try
            {
                // For numbers, Convert.ToBoolean gives true for any non-zero value, so 5 maps to
                // true and 0 to false.
                result = Convert.ToBoolean(value);
                return true;
            }
            catch (Exception)
            {
                result = defaultValue;
                return false;
            }
        }
        #endregion

        #region DateTime
        /// <summary>
        /// 安全转换为日期时间,失败时结果为DateTime.MinValue
        /// </summary>
        /// <param name="value">待转换对象</param>
        /// <param name="result">转换结果</param>
        /// <returns>是否转换成功</returns>
        public static bool SafeToDateTime(object value, out DateTime result)
        {
            return SafeToDateTime(value, out result, DateTime.MinValue);
        }

        /// <summary>
        /// 安全转换为日期时间
        /// </summary>
        /// <param name="value">待转换对象</param>
        /// <param name="result">转换结果</param>
        /// <param name="defaultValue">失败时的默认值</param>
        /// <returns>是否转换成功</returns>
        public static bool SafeToDateTime(object value, out DateTime result, DateTime defaultValue)
        {
            result = defaultValue;
            if (IsNullValue(value))
                return false;

            if (value is DateTime)
            {
                result = (DateTime)value;
                return true;
            }

            string text = value as string;
            if (text != null)
            {
                text = text.Trim();
                DateTime parsed;
                // The two culture-based parses run first. The exact compact digit-only forms are
                // the last resort for strings those parses reject.
                if (DateTime.TryParse(text, CultureInfo.CurrentCulture, DateTimeStyles.None, out parsed)
                    || DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.None, out parsed)
                    || DateTime.TryParseExact(text, new string[] { "yyyyMMdd", "yyyyMMddHHmmss" }, CultureInfo.InvariantCulture, DateTimeStyles.None, out parsed))
                {
                    result = parsed;
                    return true;
                }
                return false;
            }

            try
            {
                // Convert.ToDateTime accepts only strings and DateTime. Other types, such as
                // numbers, throw InvalidCastException, which is caught below.
                result = Convert.ToDateTime(value);
                return true;
            }
            catch (Exception)
            {
                result = defaultValue;
                return false;
            }
        }
        #endregion
    }
}
