/*
 * Holds one column value of an entity together with its FieldConfig and two flags. Holding means
 * the value was loaded from or committed to the database; dirty means code changed it since. Every
 * stored value is converted to the config's field type, and null or DBNull becomes that type's
 * default. SetValue marks the field dirty and notifies the owning BaseEntityEx, while SetDbValue
 * and CommitField clear the dirty flag without notifying.
 */
using System;

namespace Leopard.Data
{
    /// <summary>
    /// 实体栏位
    /// </summary>
    [Serializable]
    public class EntityField
    {
        /// <summary>
        /// 所属实体
        /// </summary>
        protected BaseEntityEx m_Owner;
        /// <summary>
        /// 栏位配置
        /// </summary>
        public FieldConfig Config;
        /// <summary>
        /// 栏位值
        /// </summary>
        protected object m_Value;
        /// <summary>
        /// 是否持有数据
        /// </summary>
        protected bool m_IsHolding;
        /// <summary>
        /// 是否有修改
        /// </summary>
        protected bool m_IsDirty;

        /// <summary>
        /// 是否持有数据
        /// </summary>
        public bool IsHolding
        {
            get { return m_IsHolding; }
        }
        /// <summary>
        /// 是否有修改
        /// </summary>
        public bool IsDirty
        {
            get { return m_IsDirty; }
        }

        /// <summary>
        /// 构造方法
        /// </summary>
        public EntityField(BaseEntityEx owner)
        {
            m_Owner = owner;
        }

        /// <summary>
        /// 栏位类型的默认值
        /// </summary>
        protected object GetDefaultValue()
        {
            // Config must be assigned before this runs; any type outside the three listed gets an
            // empty string.
            switch (Config.FieldType)
            {
                case BaseEntityEx.TInt32: return 0;
                case BaseEntityEx.TDouble: return 0.0;
                case BaseEntityEx.TDateTime: return DateTime.MinValue;
                default: return string.Empty;
            }
        }

        /// <summary>
        /// 转换成栏位类型的值
        /// </summary>
        protected object ConvertValue(object value)
        {
            // For an Int32 field, DBNull stores 0, "12" stores 12, and "abc" makes Convert throw
            // FormatException.
            if (value == null || value is DBNull) return GetDefaultValue();
            switch (Config.FieldType)
            {
                case BaseEntityEx.TInt32: return Convert.ToInt32(value);
                case BaseEntityEx.TDouble: return Convert.ToDouble(value);
                case BaseEntityEx.TDateTime: return Convert.ToDateTime(value);
                default: return Convert.ToString(value);
            }
        }

        /// <summary>
        /// 重置栏位
        /// </summary>
        public void Reset()
        {
            // The field returns to a never-loaded, unchanged state but holds the type default
            // rather than null.
            m_Value = GetDefaultValue();
            m_IsHolding = false;
            m_IsDirty = false;
        }
        /// <summary>
        /// 获取栏位值
        /// </summary>
        public object GetValue()
        {
            return m_Value;
        }
        /// <summary>
        /// 设置栏位值
        /// </summary>
        public bool SetValue(object value)
        {
            try
            {
                // If the value cannot be converted, the old value and flags stay as they were and
                // false is returned.
                m_Value = ConvertValue(value);
            }
            catch (Exception)
            {
                return false;
            }
            m_IsDirty = true;
            // The owner is told only after a successful conversion; with a null owner no
            // notification is sent.
            if (m_Owner != null) m_Owner.FireValueChanged(this);
            return true;
        }
        /// <summary>
        /// 设置从数据库读取的栏位值
        /// </summary>
        public void SetDbValue(object value)
        {
            // Conversion errors are not caught here, unlike in SetValue, so a value that cannot be
            // converted throws to the caller.
            m_Value = ConvertValue(value);
            m_IsHolding = true;
            m_IsDirty = false;
        }
        /// <summary>
        /// 提交栏位变更
        /// </summary>
        public void CommitField()
        {
            // Marks the current value as stored and unchanged without altering it or notifying the
            // owner.
            m_IsHolding = true;
            m_IsDirty = false;
        }
        /// <summary>
        /// 除去前后空格
        /// </summary>
        public void Trim()
        {
            // Non-string values stay as they are; like ToLower and ToUpper, this changes the value
            // without setting the dirty flag.
            if (m_Value is string) m_Value = ((string)m_Value).Trim();
        }
        /// <summary>
        /// 转换成小写
        /// </summary>
        public void ToLower()
        {
            if (m_Value is string) m_Value = ((string)m_Value).ToLower();
        }
        /// <summary>
        /// 转换成大写
        /// </summary>
        public void ToUpper()
        {
            if (m_Value is string) m_Value = ((string)m_Value).ToUpper();
        }
    }
}
