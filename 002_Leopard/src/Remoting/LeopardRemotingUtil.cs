/*
 * Maps between .NET types and the type names used in remote-call messages, and parses message text
 * back into typed values. Entities, memory records, data tables, ArrayList and Hashtable get fixed
 * names; any other type is written under its short Name and read back by looking that name up in
 * the System namespace. The two lookups treat unknown names differently: GetObjectTypeFromName
 * falls back to string, while ConvertStringToObject by name reports failure.
 */
using System;
using System.Data;
using System.Collections;
using System.Globalization;

using Leopard.Data;

namespace Leopard.Remoting
{
    /// <summary>
    /// Leopard远程调用工具:报文中数据类型名称与对象的相互转换
    /// </summary>
    public class LeopardRemotingUtil
    {
        /// <summary>
        /// 获取类型在报文中的名称:
        /// 实体为Entity,内存记录为MemoryEntity,数据表为DataTable,数组为ArrayList,哈希表为Hashtable,
        /// 其余为System下的类型名(Int32、String、Double、DateTime、Boolean、Int64、Decimal、DBNull…)
        /// </summary>
        /// <param name="type">类型</param>
        /// <returns>类型名称</returns>
        public static string GetObjectTypeName(Type type)
        {
            // The checks run in this order, so a subclass of one of these types is written under
            // its base name; a class derived from ArrayList becomes "ArrayList".
            if (typeof(BaseEntity).IsAssignableFrom(type))
                return "Entity";
            if (typeof(LeopardMemoryEntity).IsAssignableFrom(type))
                return "MemoryEntity";
            if (typeof(DataTable).IsAssignableFrom(type))
                return "DataTable";
            if (typeof(ArrayList).IsAssignableFrom(type))
                return "ArrayList";
            if (typeof(Hashtable).IsAssignableFrom(type))
                return "Hashtable";
            // Only types whose full name is System plus this short name can be found again by
            // FindType.
            return type.Name;
        }

        /// <summary>
        /// 根据报文中的类型名称获取类型,无法识别时为String
        /// </summary>
        /// <param name="typeName">类型名称</param>
        /// <returns>类型</returns>
        public static Type GetObjectTypeFromName(string typeName)
        {
            Type type = FindType(typeName);
            return type ?? typeof(string);
        }

        /// <summary>
        /// 根据报文中的类型名称获取类型,无法识别时为null
        /// </summary>
        private static Type FindType(string typeName)
        {
            if (string.IsNullOrEmpty(typeName))
                return null;

            switch (typeName)
            {
                case "Entity": return typeof(BaseEntity);
                case "MemoryEntity": return typeof(LeopardMemoryEntity);
                case "DataTable": return typeof(DataTable);
                case "ArrayList": return typeof(ArrayList);
                case "Hashtable": return typeof(Hashtable);
            }
            // "Int32" becomes "System.Int32"; with throwOnError false, an unknown name gives null
            // instead of throwing.
            return Type.GetType("System." + typeName, false);
        }

        /// <summary>
        /// 将报文文本按类型名称转换为对象
        /// </summary>
        /// <param name="text">文本</param>
        /// <param name="typeName">类型名称</param>
        /// <param name="value">对象</param>
        /// <param name="message">失败信息</param>
        /// <returns>是否转换成功</returns>
        public static bool ConvertStringToObject(string text, string typeName, out object value, out string message)
        {
            Type type = FindType(typeName);
            if (type == null)
            {
                value = null;
                message = string.Format("不支持的数据类型[{0:S}]", typeName);
                return false;
            }
            return ConvertStringToObject(text, type, out value, out message);
        }

        /// <summary>
        /// 将报文文本按类型转换为对象(文本为对象ToString()的结果;非字符串类型的空文本为DBNull)
        /// </summary>
        /// <param name="text">文本</param>
        /// <param name="type">类型</param>
        /// <param name="value">对象</param>
        /// <param name="message">失败信息</param>
        /// <returns>是否转换成功</returns>
        public static bool ConvertStringToObject(string text, Type type, out object value, out string message)
        {
            value = null;
            message = string.Empty;

            // Strings never fail, and null text becomes an empty string.
            if (type == typeof(string))
            {
                value = text ?? string.Empty;
                return true;
            }

            // Empty text for any non-string type becomes DBNull.Value instead of an error; "" for
            // Int32 gives DBNull, and so does any text when the type is DBNull.
            if (type == typeof(DBNull) || string.IsNullOrEmpty(text))
            {
                value = DBNull.Value;
                return true;
            }

            try
            {
                if (type == typeof(bool))
                {
                    string flag = text.Trim();
                    // "1" and "0" are accepted besides bool.Parse's "True" and "False"; " 1 " is
                    // trimmed first, giving true.
                    if (flag == "1") value = true;
                    else if (flag == "0") value = false;
                    else value = bool.Parse(flag);
                }
                else if (type == typeof(DateTime))
                {
                    DateTime dateTime;
                    // The current culture is tried first, then the invariant culture, so a text in
                    // either format parses.
                    if (!DateTime.TryParse(text, CultureInfo.CurrentCulture, DateTimeStyles.None, out dateTime)
                        && !DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.None, out dateTime))
                    {
                        message = string.Format("[{0:S}]不是有效的日期时间", text);
                        return false;
                    }
                    value = dateTime;
                }
                else if (type == typeof(Guid))
                {
                    // Malformed text throws here and is turned into a failure message by the catch
                    // below.
                    value = new Guid(text);
                }
                else if (type == typeof(TimeSpan))
                {
                    value = TimeSpan.Parse(text);
                }
                else if (typeof(IConvertible).IsAssignableFrom(type))
                {
                    // Numbers are parsed with the current culture, so the decimal separator that
                    // is accepted depends on the server's culture setting.
                    value = Convert.ChangeType(text, type, CultureInfo.CurrentCulture);
                }
                else
                {
                    //实体、内存实体等对象在返回值集合中只以其文本传送
                    value = text;
                }
            }
            catch (Exception e)
            {
                // Any parse exception gives false with value reset to null and a message naming
                // the text, the target type and the cause.
                value = null;
                message = string.Format("[{0:S}]转换为数据类型[{1:S}]失败,{2:S}", text, type.Name, e.Message);
                return false;
            }
            return true;
        }
    }
}
