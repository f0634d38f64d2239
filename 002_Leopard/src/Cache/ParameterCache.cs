/*
 * Caches system parameters in memory and converts their text to int, double or bool on request.
 * LoadCache trims every LPD_Parameter row and stores it under the key category.name in a new
 * table, which replaces the current one after a successful query. Each typed getter goes through
 * GetParameterValue, which yields the parameter's value, its default value or an empty string.
 */
using System.Collections;
using Leopard.Data;
using Leopard.Util;

namespace Leopard.Cache
{
    /// <summary>
    /// 系统参数缓存
    /// </summary>
    public class ParameterCache
    {
        /// <summary>
        /// 参数列表(参数类别.参数名称 -> LPD_Parameter)
        /// </summary>
        private Hashtable m_ParameterList;

        /// <summary>
        /// 构造函数
        /// </summary>
        public ParameterCache()
        {
            m_ParameterList = new Hashtable();
        }

        /// <summary>
        /// 装载缓存
        /// </summary>
        /// <returns></returns>
        public LeopardReturn LoadCache()
        {
            LeopardReturn ret = new LeopardReturn();

            EntityQueryer queryer = new EntityQueryer("LPD_Parameter");
            LeopardReturn queryRet = queryer.Query();
            if (queryRet.IsUnSuccess())
                return ret.ReturnError(queryRet, "查询系统参数失败");

            Hashtable parameterList = new Hashtable();
            foreach (LPD_Parameter lpdParameter in queryer.EntityList)
            {
                lpdParameter.x.TrimEntity();
                // Rows with the same category and name overwrite each other silently, and the last
                // one loaded is kept.
                parameterList[GetParameterKey(lpdParameter.ParameterCategory, lpdParameter.ParameterName)] = lpdParameter;
            }
            m_ParameterList = parameterList;

            return ret.ReturnSuccess();
        }

        /// <summary>
        /// 获取整型参数值
        /// </summary>
        /// <param name="ParameterCategory">参数类别</param>
        /// <param name="ParameterName">参数名称</param>
        /// <returns>参数值，参数不存在时为0</returns>
        public int GetParameterIntValue(string ParameterCategory, string ParameterName)
        {
            int value;
            // A missing parameter arrives here as an empty string, and 0 is passed as the fallback
            // to the conversion.
            ConvertUtil.SafeToInt32(GetParameterValue(ParameterCategory, ParameterName), out value, 0);
            return value;
        }

        /// <summary>
        /// 获取浮点型参数值
        /// </summary>
        /// <param name="ParameterCategory">参数类别</param>
        /// <param name="ParameterName">参数名称</param>
        /// <returns>参数值，参数不存在时为0</returns>
        public double GetParameterDoubleValue(string ParameterCategory, string ParameterName)
        {
            double value;
            ConvertUtil.SafeToDouble(GetParameterValue(ParameterCategory, ParameterName), out value, 0);
            return value;
        }

        /// <summary>
        /// 获取布尔型参数值("1"/"true"为真，"0"/"false"为假)
        /// </summary>
        /// <param name="ParameterCategory">参数类别</param>
        /// <param name="ParameterName">参数名称</param>
        /// <returns>参数值，参数不存在时为false</returns>
        public bool GetParameterBooleanValue(string ParameterCategory, string ParameterName)
        {
            // GetParameterValue never returns null, so Trim cannot fail here.
            string text = GetParameterValue(ParameterCategory, ParameterName).Trim();

            int intValue;
            // Numeric text is tested first: "1" or "5" gives true and "0" gives false.
            if (int.TryParse(text, out intValue)) return intValue != 0;

            bool boolValue;
            // Otherwise bool.TryParse accepts "true" or "false" in any letter case; any other
            // text, including an empty string, leaves the result false.
            bool.TryParse(text, out boolValue);
            return boolValue;
        }

        /// <summary>
        /// 获取参数值文本，参数值为空时取默认值
        /// </summary>
        private string GetParameterValue(string ParameterCategory, string ParameterName)
        {
            LPD_Parameter lpdParameter = m_ParameterList[GetParameterKey(ParameterCategory, ParameterName)] as LPD_Parameter;
            if (lpdParameter == null)
            {
                LeopardLog.Error(string.Format("系统参数[{0:S}.{1:S}]不存在", ParameterCategory, ParameterName));
                return string.Empty;
            }

            string value = lpdParameter.ParameterValue;
            // An empty value falls back to the default, e.g. ParameterValue "" with DefaultValue
            // "3" gives "3"; a null default becomes an empty string below.
            if (string.IsNullOrEmpty(value)) value = lpdParameter.DefaultValue;

            return value ?? string.Empty;
        }

        /// <summary>
        /// 参数键
        /// </summary>
        private static string GetParameterKey(string ParameterCategory, string ParameterName)
        {
            // Category "Sale" and name "Round" give the key "Sale.Round". Loading and lookup both
            // build their keys here, so the two always agree.
            return ParameterCategory + "." + ParameterName;
        }
    }
}
