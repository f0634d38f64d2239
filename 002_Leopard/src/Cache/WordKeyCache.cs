/*
 * Builds initial-letter abbreviations of Chinese names from a word dictionary. LoadCache keeps
 * each non-empty word with its LPD_WordKey record and notes the longest word length.
 * GetWordKeyDigest walks the text and, at each position, tries the longest dictionary word first,
 * shrinking by one character until a match is found.
 */
using System.Collections;
using System.Data;
using System.Text;
using Leopard.Data;
using Leopard.Util;

namespace Leopard.Cache
{
    /// <summary>
    /// 汉字拼音词库缓存
    /// </summary>
    public class WordKeyCache
    {
        /// <summary>
        /// 词库(汉字或词组 -> LPD_WordKey)
        /// </summary>
        private Hashtable m_WordKeyList;

        /// <summary>
        /// 词库中最长词组的字数
        /// </summary>
        private int m_MaxWordLength;

        /// <summary>
        /// 构造函数
        /// </summary>
        public WordKeyCache()
        {
            m_WordKeyList = new Hashtable();
            m_MaxWordLength = 0;
        }

        /// <summary>
        /// 装载缓存
        /// </summary>
        /// <returns></returns>
        public LeopardReturn LoadCache()
        {
            LeopardReturn ret = new LeopardReturn();

            LeopardReturn queryRet = LeopardFactory.GetLeopardImpl().QueryWordKeyes();
            if (queryRet.IsUnSuccess())
                return ret.ReturnError(queryRet, "查询汉字拼音词库失败");

            Hashtable wordKeyList = new Hashtable();
            int maxWordLength = 0;
            foreach (DataRow row in queryRet.ReturnTable.Rows)
            {
                LPD_WordKey lpdWordKey = new LPD_WordKey();
                lpdWordKey.x.CopyFrom(row);
                lpdWordKey.x.TrimEntity();

                // Empty words are skipped, so an empty key never enters the table; a repeated word
                // overwrites the earlier entry.
                if (string.IsNullOrEmpty(lpdWordKey.Word)) continue;

                wordKeyList[lpdWordKey.Word] = lpdWordKey;
                if (lpdWordKey.Word.Length > maxWordLength) maxWordLength = lpdWordKey.Word.Length;
            }

            m_WordKeyList = wordKeyList;
            m_MaxWordLength = maxWordLength;

            return ret.ReturnSuccess();
        }

        /// <summary>
        /// 获取名称的拼音首字母缩写，词库中优先匹配最长的词组，词库中没有的字符原样保留
        /// </summary>
        /// <param name="Text">名称，如"张三"</param>
        /// <returns>拼音首字母缩写，如"ZS"</returns>
        public string GetWordKeyDigest(string Text)
        {
            if (string.IsNullOrEmpty(Text)) return string.Empty;

            Hashtable wordKeyList = m_WordKeyList;
            StringBuilder digest = new StringBuilder();
            int index = 0;
            while (index < Text.Length)
            {
                LPD_WordKey lpdWordKey = null;
                // The search length is capped both by the longest word and by the characters left,
                // so Substring never runs past the end.
                int length = System.Math.Min(m_MaxWordLength, Text.Length - index);
                // If nothing has been loaded the maximum length is 0, this loop never runs and the
                // text is returned unchanged.
                for (; length > 0; length--)
                {
                    lpdWordKey = wordKeyList[Text.Substring(index, length)] as LPD_WordKey;
                    if (lpdWordKey != null) break;
                }

                if (lpdWordKey != null)
                {
                    digest.Append(lpdWordKey.HeadLetter);
                    index += length;
                }
                else
                {
                    // Unmatched characters pass through unchanged. For example, with only "张" and
                    // "三" in the dictionary and a maximum length of 1, "张三A" becomes their two
                    // head letters followed by "A".
                    digest.Append(Text[index]);
                    index++;
                }
            }

            return digest.ToString();
        }
    }
}
