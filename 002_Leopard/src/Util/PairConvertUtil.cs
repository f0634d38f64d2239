/*
 * Parses text of the form key1:value1;key2:value2 into a Hashtable of trimmed string keys and
 * values, and reports a malformed pair through a LeopardReturn.
 */
using System;
using System.Collections;
using Leopard.Data;

namespace Leopard.Util
{
    /// <summary>
    /// 键值对字符串转换工具
    /// <para>格式：键1:值1;键2:值2</para>
    /// </summary>
    public class PairConvertUtil
    {
        /// <summary>
        /// 把键值对字符串转换为哈希表(键、值均为字符串)
        /// </summary>
        /// <param name="PairString">键值对字符串，如 "1:3;2:7"</param>
        /// <param name="PairHashtable">返回的哈希表</param>
        public static LeopardReturn ConvertPairStringToHashtable(string PairString, ref Hashtable PairHashtable)
        {
            LeopardReturn ret = new LeopardReturn();
            // The output table is replaced on every call, so after a format error the caller holds
            // the pairs parsed before the bad one.
            PairHashtable = new Hashtable();
            if (string.IsNullOrEmpty(PairString))
            {
                return ret.ReturnSuccess();
            }
            foreach (string pair in PairString.Split(';'))
            {
                if (pair.Trim().Length == 0) continue;
                // A pair must split into exactly two parts: "1:3;2:7" gives 1→3 and 2→7, while
                // "a:b:c" or "x" stops with an error; blank pieces, such as the one after a
                // trailing ';', are skipped above.
                string[] keyValue = pair.Split(':');
                if (keyValue.Length != 2)
                {
                    return ret.ReturnError(string.Format("键值对[{0:S}]格式不正确", pair));
                }
                // A repeated key keeps its last value.
                PairHashtable[keyValue[0].Trim()] = keyValue[1].Trim();
            }
            return ret.ReturnSuccess();
        }
    }
}
