/*
 * Loads the client's saved name/value pairs from UserData.xml under the Leopard data path into an
 * in-memory table, reached through a shared instance that is created lazily. Load reads into a
 * fresh table and swaps it in only after the whole file has been read, so a read or parse failure
 * returns an error and keeps the earlier values, while a missing file leaves the table empty.
 */
using System;
using System.Collections;
using System.IO;
using System.Xml;
using Leopard.Cache;
using Leopard.Data;

namespace Leopard.Entity
{
    /// <summary>
    /// 用户数据状态(客户端本机保存的用户数据：Data\UserData.xml 中的 Item Name/Value 项)
    /// </summary>
    public class UserDataState
    {
        #region 单一实例
        /// <summary>
        /// 默认用户数据状态
        /// </summary>
        public static UserDataState Default
        {
            get
            {
                // There is no lock here, so two threads arriving at once may each create an
                // instance, and the last assignment wins.
                if (m_Default == null)
                {
                    m_Default = new UserDataState();
                }
                return m_Default;
            }
        }
        /// <summary>
        /// 默认用户数据状态
        /// </summary>
        private static UserDataState m_Default = null;
        #endregion

        /// <summary>
        /// 用户数据项(名称 -> 值)
        /// </summary>
        private Hashtable m_Values = new Hashtable();

        /// <summary>
        /// 载入用户数据(文件不存在时为空数据)
        /// </summary>
        public LeopardReturn Load()
        {
            LeopardReturn ret = new LeopardReturn();
            Hashtable values = new Hashtable();
            string filePath = LeopardConfigs.GetLeopardDataPath("UserData.xml");
            if (File.Exists(filePath))
            {
                try
                {
                    XmlDocument doc = new XmlDocument();
                    doc.Load(filePath);
                    foreach (XmlElement item in doc.DocumentElement.SelectNodes("Item"))
                    {
                        // A later Item with the same Name overwrites an earlier one, and a missing
                        // attribute is read as an empty string, so an Item with no Name is stored
                        // under the empty key.
                        values[item.GetAttribute("Name")] = item.GetAttribute("Value");
                    }
                }
                catch (Exception e)
                {
                    return ret.ReturnError("读取用户数据文件[" + filePath + "]失败:" + e.Message);
                }
            }
            // The swap happens only on success, so callers never see a half-filled table.
            m_Values = values;
            return ret.ReturnSuccess();
        }
    }
}
