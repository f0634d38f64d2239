/*
 * Caches area records keyed by area code and loads them on first lookup. LoadCache copies each
 * returned row into an LPD_AreaInfo, trims it and collects it into a new table, which replaces the
 * current one only when the query succeeds. GetAreaInfo calls LoadCache while nothing has been
 * loaded yet, then looks the code up and returns null for an empty or unknown code.
 */
using System.Collections;
using System.Data;
using Leopard.Data;
using Leopard.Util;

namespace Leopard.Cache
{
    /// <summary>
    /// 地区信息缓存
    /// </summary>
    public class AreaInfoCache
    {
        /// <summary>
        /// 地区列表(地区代码 -> LPD_AreaInfo)
        /// </summary>
        private Hashtable m_AreaInfoList;

        /// <summary>
        /// 是否已装载
        /// </summary>
        private bool m_Loaded;

        /// <summary>
        /// 构造函数
        /// </summary>
        public AreaInfoCache()
        {
            m_AreaInfoList = new Hashtable();
            m_Loaded = false;
        }

        /// <summary>
        /// 装载缓存
        /// </summary>
        /// <returns></returns>
        public LeopardReturn LoadCache()
        {
            LeopardReturn ret = new LeopardReturn();

            LeopardReturn queryRet = LeopardFactory.GetLeopardImpl().QueryAreaList(string.Empty, string.Empty, 0);
            if (queryRet.IsUnSuccess())
                return ret.ReturnError(queryRet, "查询地区信息失败");

            Hashtable areaInfoList = new Hashtable();
            foreach (DataRow row in queryRet.ReturnTable.Rows)
            {
                LPD_AreaInfo lpdAreaInfo = new LPD_AreaInfo();
                lpdAreaInfo.x.CopyFrom(row);
                lpdAreaInfo.x.TrimEntity();

                if (areaInfoList.ContainsKey(lpdAreaInfo.AreaCode))
                {
                    // A duplicate area code is only logged; the later row then overwrites the
                    // earlier one.
                    LeopardLog.Error(string.Format("地区[{0:S}]已经存在", lpdAreaInfo.AreaCode));
                }
                areaInfoList[lpdAreaInfo.AreaCode] = lpdAreaInfo;
            }

            m_AreaInfoList = areaInfoList;
            // The flag is set only after a successful load, so a failed load is retried on the
            // next GetAreaInfo call.
            m_Loaded = true;

            return ret.ReturnSuccess();
        }

        /// <summary>
        /// 获取地区信息(首次使用时装载缓存)
        /// </summary>
        /// <param name="AreaCode">地区代码</param>
        /// <returns>地区信息，不存在时为null</returns>
        public LPD_AreaInfo GetAreaInfo(string AreaCode)
        {
            if (!m_Loaded)
            {
                LeopardReturn ret = LoadCache();
                if (ret.IsUnSuccess())
                {
                    LeopardLog.Error("装载地区信息缓存失败");
                    return null;
                }
            }

            // This check comes after the load, so even an empty code triggers the first load.
            if (string.IsNullOrEmpty(AreaCode)) return null;

            return m_AreaInfoList[AreaCode] as LPD_AreaInfo;
        }
    }
}
