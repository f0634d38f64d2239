using System;
using System.Collections;
using Leopard.Util;

namespace Leopard.Data
{
    /// <summary>
    /// 内存实体对象
    /// </summary>
    public class LeopardMemoryEntity
    {
        /// <summary>
        /// 构造方法
        /// </summary>
        public LeopardMemoryEntity()
        {
            //实例化成员变量
            m_Values = new Hashtable();
        }
        /// <summary>
        /// 构造方法
        /// </summary>
        /// <param name="values">数值</param>
        public LeopardMemoryEntity(Hashtable values)
        {
            //实例化成员变量
            m_Values = values;
        }

        #region 属性

        /// <summary>
        /// 数值列表
        /// </summary>
        private Hashtable m_Values;
        /// <summary>
        /// 数值列表
        /// </summary>
        public Hashtable Values
        {
            // Returns the live table, not a copy. Changes made through it are seen by every getter
            // and setter of this entity.
            get { return m_Values; }
        }

        #endregion

        #region 实例方法

        /// <summary>
        /// 设置数值
        /// </summary>
        /// <param name="Name">数值名称</param>
        /// <param name="Value">数值</param>
        public void SetValue(string Name, object Value)
        {
            // Adds the name or overwrites it. A null Name makes the Hashtable indexer throw
            // ArgumentNullException. A null Value is stored as an entry, so ExistValue returns
            // true while GetValue returns null.
            m_Values[Name] = Value;
        }

        /// <summary>
        /// 获取数值
        /// </summary>
        /// <param name="Name">数值名称</param>
        public object GetValue(string Name)
        {
            //遍历所有的键
            foreach (string ItemKey in m_Values.Keys)
            {
                //找到该键存在
                if (ItemKey == Name)
                    return (m_Values[ItemKey]);
            }
            //返回结果
            return (null);
        }

        /// <summary>
        /// 获取整数数值
        /// </summary>
        /// <param name="Name">名称</param>
        /// <returns>结果</returns>
        public int GetIntValue(string Name)
        {
            return GetIntValue(Name, 0);
        }
        /// <summary>
        /// 获取整数数值
        /// </summary>
        /// <param name="Name">名称</param>
        /// <param name="DefaultValue">默认数值</param>
        /// <returns>结果</returns>
        public int GetIntValue(string Name, int DefaultValue)
        {
            // GetValue returns null both for an absent name and for a name stored with a null
            // value. The conversion cannot tell the two apart.
            object Value = GetValue(Name);
            // This initial value is always overwritten, because an out argument must be assigned
            // by the called method.
            int I32Value = 0;
            ConvertUtil.SafeToInt32(Value, out I32Value, DefaultValue);
            return (I32Value);
        }
        /// <summary>
        /// 获取双精度浮点数数值
        /// </summary>
        /// <param name="Name">名称</param>
        /// <returns>结果</returns>
        public double GetDoubleValue(string Name)
        {
            return GetDoubleValue(Name, 0);
        }
        /// <summary>
        /// 获取双精度浮点数数值
        /// </summary>
        /// <param name="Name">名称</param>
        /// <param name="DefaultValue">默认数值</param>
        /// <returns>结果</returns>
        public double GetDoubleValue(string Name, double DefaultValue)
        {
            object Value = GetValue(Name);
            double F64Value = 0;
            ConvertUtil.SafeToDouble(Value, out F64Value, DefaultValue);
            return (F64Value);
        }
        /// <summary>
        /// 获取字符串数值
        /// </summary>
        /// <param name="Name">名称</param>
        /// <returns>结果</returns>
        public string GetStringValue(string Name)
        {
            // The fallback string is empty, never null.
            return GetStringValue(Name, string.Empty);
        }
        /// <summary>
        /// 获取字符串数值
        /// </summary>
        /// <param name="Name">名称</param>
        /// <param name="DefaultValue">默认数值</param>
        /// <returns>结果</returns>
        public string GetStringValue(string Name, string DefaultValue)
        {
            object Value = GetValue(Name);
            string StrValue = string.Empty;
            ConvertUtil.SafeToString(Value, out StrValue, DefaultValue);
            return (StrValue);
        }
        /// <summary>
        /// 获取日期时间数值
        /// </summary>
        /// <param name="Name">名称</param>
        /// <returns>结果</returns>
        public DateTime GetDateTimeValue(string Name)
        {
            // DateTime.MinValue is the fallback, so callers test against it to detect a missing
            // time.
            return GetDateTimeValue(Name, DateTime.MinValue);
        }
        /// <summary>
        /// 获取日期时间数值
        /// </summary>
        /// <param name="Name">名称</param>
        /// <param name="DefaultValue">默认数值</param>
        /// <returns>结果</returns>
        public DateTime GetDateTimeValue(string Name, DateTime DefaultValue)
        {
            object Value = GetValue(Name);
            DateTime DtValue = DateTime.MinValue;
            ConvertUtil.SafeToDateTime(Value, out DtValue, DefaultValue);
            return (DtValue);
        }
        /// <summary>
        /// 获取逻辑数值
        /// </summary>
        /// <param name="Name">名称</param>
        /// <returns>结果</returns>
        public bool GetBooleanValue(string Name)
        {
            object Value = GetValue(Name);
            bool FlagValue = false;
            // This getter has no overload that takes a default; false is always the fallback.
            ConvertUtil.SafeToBoolean(Value, out FlagValue, false);
            return (FlagValue);
        }
        /// <summary>
        /// 获取列表数值
        /// </summary>
        /// <param name="Name">名称</param>
        /// <returns>结果</returns>
        public ArrayList GetArrayListValue(string Name)
        {
            //获取关联的数值
            object Value = GetValue(Name);
            //类型为列表
            if (Value is ArrayList)
            {
                //转换类型返回该列表
                return (Value as ArrayList);
            }
            else
            //其他类型
            {
                //返回空列表
                return (null);
            }
        }
        /// <summary>
        /// 获取列表数值
        /// </summary>
        /// <param name="Name">名称</param>
        /// <returns>结果</returns>
        public Hashtable GetHashtableValue(string Name)
        {
            //获取关联的数值
            object Value = GetValue(Name);
            //类型为列表
            if (Value is Hashtable)
            {
                //转换类型返回该列表
                return (Value as Hashtable);
            }
            else
            //其他类型
            {
                //返回空列表
                return (null);
            }
        }
        /// <summary>
        /// 获取实体数值
        /// </summary>
        /// <param name="Name">名称</param>
        /// <returns>结果</returns>
        public BaseEntity GetEntityValue(string Name)
        {
            // The is check makes a missing value, a null value or a value of another type return
            // null instead of throwing InvalidCastException. Subclasses of BaseEntity pass the
            // check.
            object Value = GetValue(Name);
            if (Value is BaseEntity)
            {
                return (Value as BaseEntity);
            }
            else
            {
                return (null);
            }
        }
        /// <summary>
        /// 获取表格数值
        /// </summary>
        /// <param name="Name">名称</param>
        /// <returns>结果</returns>
        public System.Data.DataTable GetDataTableValue(string Name)
        {
            // Same rule as GetEntityValue: anything that is not a DataTable yields null.
            object Value = GetValue(Name);
            if (Value is System.Data.DataTable)
            {
                return (Value as System.Data.DataTable);
            }
            else
            {
                return (null);
            }
        }
        /// <summary>
        /// 存在数值
        /// </summary>
        /// <param name="Name">名称</param>
        /// <returns>结果</returns>
        public bool ExistValue(string Name)
        {
            //判断关键字是否包含了该数值
            return (m_Values.ContainsKey(Name));
        }
        /// <summary>
        /// 从另一个哈希表中复制数值
        /// </summary>
        /// <param name="FromTable">哈希表</param>
        public void CopyFrom(Hashtable FromTable)
        {
            //清除内部数值
            m_Values.Clear();
            //哈希表不为空值
            if (FromTable != null)
            {
                //遍历键值
                foreach (string ItemKey in FromTable.Keys)
                {
                    //复制数值
                    m_Values[ItemKey] = FromTable[ItemKey];
                }
            }
        }
        #endregion
    }
}
