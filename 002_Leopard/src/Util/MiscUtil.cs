using System;

namespace Leopard.Util
{
    /// <summary>
    /// 杂项工具
    /// </summary>
    public class MiscUtil
    {
        /// <summary>
        /// 字符串是否为空(null、空串或全为空白)
        /// </summary>
        /// <param name="Value">字符串</param>
        public static bool IsEmpty(string Value)
        {
            return string.IsNullOrEmpty(Value) || Value.Trim().Length == 0;
        }
    }
}
