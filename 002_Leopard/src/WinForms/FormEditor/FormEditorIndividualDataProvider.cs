/*
 * Keeps named values in a Hashtable and raises IndividaulValueChangedEvent when SetValue actually
 * changes an existing entry. AddIndividual creates or overwrites entries without raising the
 * event, and SetValue changes only names that already exist.
 */
using System;
using System.Collections;

namespace Leopard.WinForms.FormEditor
{
    /// <summary>
    /// 表单设计器数据提供器
    /// </summary>
	public class FormEditorIndividualDataProvider
	{
        /// <summary>
        /// 私有数据
        /// </summary>
        private Hashtable _individuals;
        /// <summary>
        /// 私有变量值改变事件
        /// </summary>
        public event IndividualValueChangedEventHandler IndividaulValueChangedEvent;

        /// <summary>
        /// 构造函数
        /// </summary>
		public FormEditorIndividualDataProvider()
		{
			_individuals = new Hashtable();
		}

        /// <summary>
        /// 增加变量名
        /// </summary>
        /// <param name="Name">名称</param>
        /// <param name="Value">值</param>
		public void AddIndividual( string Name, object Value ){
            // The indexer overwrites an existing name without raising the change event.
            _individuals[Name] = Value;
		}

        /// <summary>
        /// 获取私有变量的值
        /// </summary>
        /// <param name="Name">名</param>
        /// <returns>值</returns>
		public object GetValue( string Name ){
			// Returns null both for a missing name and for a name stored with a null value.
			return _individuals[Name];
		}

        /// <summary>
        /// 设置私有变量的值
        /// </summary>
        /// <param name="Name">名</param>
        /// <param name="NewValue">值</param>
        public bool SetValue(string Name, object NewValue)
        {
            // Unknown names and null values are rejected with false, and the value is not stored.
            if (!ExistIndividual(Name)) return false;
            if (NewValue == null) return false;

            object oldValue = GetValue(Name);
            // An equal value returns true without raising the event. For example, setting 5 over 5
            // is silent, while 6 over 5 stores 6 and fires with old 5 and new 6.
            if (oldValue != null)
            {
                if (oldValue.Equals(NewValue))
                {
                    return true;
                }
            }
            
            _individuals[Name] = NewValue;
            FireIndividualValueChangedEvent(Name, oldValue, NewValue);

            return true;
        }

        /// <summary>
        /// 判断是否存在
        /// </summary>
        /// <param name="Name">名</param>
        /// <returns>布尔值</returns>
        public bool ExistIndividual(string Name)
        {
            return _individuals.Contains(Name);
        }

        // 触发单个变量修改后产生的事件
        protected void FireIndividualValueChangedEvent(string IndividualName, object OldValue, object NewValue)
        {
            // The event is skipped when there are no subscribers, but the new value has already
            // been stored.
            if (IndividaulValueChangedEvent != null)
            {
                IndividualValueChangedEventArgs arg = new IndividualValueChangedEventArgs();
                arg.IndividualName = IndividualName;
                arg.OldValue = OldValue;
                arg.NewValue = NewValue;
                IndividaulValueChangedEvent(this, arg);
            }
        }
	}
}
