/*
 * Base class for form data items. LoadXml fills the name and data type from a data item element,
 * and subclasses supply GetValue, SetValue and Detach against their provider. ConvertValue coerces
 * incoming control values to the declared type. FireDataItemValueChanged raises the change event
 * only while the owning data manager is active, so bindings hear nothing while controls are still
 * being built. The manager passed to the constructor must not be null, because firing reads its
 * Active flag.
 */
using System;
using System.Globalization;
using System.Xml;

namespace Leopard.WinForms.FormEditor
{
    /// <summary>
    /// 表单数据项基类:按名称读写某个数据提供者中的值，值改变时通知绑定
    /// </summary>
    public class FormEditorBaseDataItem
    {
        /// <summary>
        /// 所属数据管理器
        /// </summary>
        protected FormEditorDataManager m_DataManager;

        /// <summary>
        /// 数据提供者类型
        /// </summary>
        public EFormEditorDataProviderType DataProviderType;
        /// <summary>
        /// 数据名(实体字段名或私有变量名)
        /// </summary>
        public string DataName;
        /// <summary>
        /// 数据类型，写入的值按它转换
        /// </summary>
        public EFormEditorDataType DataType;

        /// <summary>
        /// 值改变事件
        /// </summary>
        public event DataItemValueChangedEventHandler DataItemValueChangedEvent;

        public FormEditorBaseDataItem(FormEditorDataManager DataManager)
        {
            m_DataManager = DataManager;
            DataName = string.Empty;
        }

        /// <summary>
        /// 读取数据项元素的属性:DataName(缺省取所属编辑控件的DataName或Name)、DataType
        /// </summary>
        public virtual void LoadXml(XmlElement xmlElement)
        {
            DataName = xmlElement.GetAttribute("DataName");
            // With no DataName of its own, the name falls back to the grandparent element: first
            // its DataName, then its Name.
            if (DataName.Length == 0)
            {
                XmlElement editorElement = xmlElement.ParentNode == null ? null : xmlElement.ParentNode.ParentNode as XmlElement;
                if (editorElement != null)
                {
                    DataName = editorElement.GetAttribute("DataName");
                    if (DataName.Length == 0) DataName = editorElement.GetAttribute("Name");
                }
            }
            DataType = FormEditorUtil.GetDataType(xmlElement.GetAttribute("DataType"));
        }

        /// <summary>
        /// 获取值
        /// </summary>
        public virtual object GetValue()
        {
            // Base items have no provider, so they report no value; bindings and RefreshDataItems
            // treat null as nothing to show.
            return null;
        }

        /// <summary>
        /// 设置值
        /// </summary>
        public virtual bool SetValue(object Value)
        {
            // False tells callers the value was not stored.
            return false;
        }

        /// <summary>
        /// 解除与数据提供者的关联
        /// </summary>
        public virtual void Detach()
        {
        }

        /// <summary>
        /// 把值转换为数据项的数据类型，转换不了时返回null
        /// </summary>
        public object ConvertValue(object Value)
        {
            // Both null and DBNull map to null, which UpdateDataItem reads as nothing to write.
            if (Value == null || Value is DBNull) return null;
            try
            {
                switch (DataType)
                {
                    case EFormEditorDataType.Int:
                        // Blank or whitespace-only strings count as 0, so "" gives 0, " 12 " gives
                        // 12, and "abc" throws and ends up as null.
                        return Convert.ToInt32(IsBlank(Value) ? 0 : Value, CultureInfo.CurrentCulture);
                    case EFormEditorDataType.Double:
                    // Float shares the Double path, so a Float item yields a double.
                    case EFormEditorDataType.Float:
                        return Convert.ToDouble(IsBlank(Value) ? 0 : Value, CultureInfo.CurrentCulture);
                    case EFormEditorDataType.DateTime:
                        // DateTime has no blank case, so an empty string fails to convert and
                        // gives null.
                        return Convert.ToDateTime(Value, CultureInfo.CurrentCulture);
                    case EFormEditorDataType.String:
                        return Convert.ToString(Value, CultureInfo.CurrentCulture);
                    default:
                        return Value;
                }
            }
            catch (Exception)
            {
                // Every conversion failure returns null; for example, 3000000000 for an Int item
                // overflows Int32 and returns null.
                return null;
            }
        }

        private static bool IsBlank(object Value)
        {
            return Value is string && ((string)Value).Trim().Length == 0;
        }

        /// <summary>
        /// 触发值改变事件(控件初始化之前不触发)
        /// </summary>
        public void FireDataItemValueChanged(object OldValue, object NewValue)
        {
            // Nothing is raised when no handler is attached or the manager is inactive;
            // RefreshDataItems activates the manager and refires every non-null value, so values
            // set earlier still reach the controls.
            if (DataItemValueChangedEvent == null || !m_DataManager.Active) return;

            DataItemValueChangedEventArgs e = new DataItemValueChangedEventArgs();
            e.DataItem = this;
            e.OldValue = OldValue;
            e.NewValue = NewValue;
            DataItemValueChangedEvent(this, e);
        }
    }
}
