/*
 * Splits a comma-separated parameter string once, then hands out its parts by 1-based position as
 * text, int or double. Each Parse call clears the previous list, so the parser holds only the last
 * string given. Before any Parse, every getter returns false. The getters report failure through
 * their bool result and leave the out value at its default.
 */
using System;
using System.Collections;
using Leopard.Data;
using Leopard.Util;

namespace SolroTia.PSIF.Core
{
    /// <summary>
    /// 单值参数列表解析器
    /// <para>参数列表为逗号分隔的值，如 "100,0.9"；按序号(从1开始)取参数</para>
    /// </summary>
    [Serializable]
    public class SingleParameterParser
    {
        /// <summary>
        /// 参数值列表
        /// </summary>
        private ArrayList m_Parameters;

        /// <summary>
        /// 构造函数
        /// </summary>
        public SingleParameterParser()
        {
            m_Parameters = new ArrayList();
        }

        /// <summary>
        /// 解析参数列表
        /// </summary>
        /// <param name="ParameterList">逗号分隔的参数列表</param>
        public LeopardReturn Parse(string ParameterList)
        {
            LeopardReturn ret = new LeopardReturn();
            // Cleared first, so a null or empty input leaves no parameters from an earlier call.
            m_Parameters.Clear();
            if (string.IsNullOrEmpty(ParameterList))
            {
                return ret.ReturnSuccess();
            }
            // Empty pieces are kept: "100,,0.9" gives three parameters, the second an empty
            // string, so position 3 still reads 0.9.
            foreach (string value in ParameterList.Split(','))
            {
                m_Parameters.Add(value.Trim());
            }
            return ret.ReturnSuccess();
        }

        /// <summary>
        /// 取字符串参数
        /// </summary>
        /// <param name="Index">参数序号(从1开始)</param>
        /// <param name="Value">参数值</param>
        public bool GetStringParameterValue(int Index, out string Value)
        {
            Value = string.Empty;
            // Positions run from 1. With two parameters, Index 1 and 2 succeed, while 0 or 3
            // return false.
            if (Index < 1 || Index > m_Parameters.Count)
            {
                return false;
            }
            Value = (string)m_Parameters[Index - 1];
            return true;
        }

        /// <summary>
        /// 取整数参数
        /// </summary>
        /// <param name="Index">参数序号(从1开始)</param>
        /// <param name="Value">参数值</param>
        public bool GetIntParameterValue(int Index, out int Value)
        {
            Value = 0;
            string strValue;
            if (!GetStringParameterValue(Index, out strValue))
            {
                return false;
            }
            // "0.9" is not an integer, so TryParse fails, Value becomes 0 and false is returned.
            return int.TryParse(strValue, out Value);
        }

        /// <summary>
        /// 取浮点参数
        /// </summary>
        /// <param name="Index">参数序号(从1开始)</param>
        /// <param name="Value">参数值</param>
        public bool GetDoubleParameterValue(int Index, out double Value)
        {
            Value = 0;
            string strValue;
            if (!GetStringParameterValue(Index, out strValue))
            {
                return false;
            }
            // The invariant culture makes the dot the decimal separator, so "0.9" reads as 0.9
            // whatever the machine's locale.
            return double.TryParse(strValue, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out Value);
        }
    }
}
