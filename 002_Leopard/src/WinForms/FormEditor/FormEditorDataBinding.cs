/*
 * Links one editor control to one data item. The item's change event is always subscribed, and the
 * control's change event only for the Default binding name, so other bindings flow one way, from
 * data to control. m_Updating blocks loops: while UpdateControl writes to the control, the
 * control's change event is ignored instead of writing the same value back.
 */
namespace Leopard.WinForms.FormEditor
{
    /// <summary>
    /// 数据绑定:编辑控件与数据项双向同步。
    /// 数据项的值改变时写到控件；Default绑定在控件值改变时把控件的值(按数据类型转换)写回数据项
    /// </summary>
    public class FormEditorDataBinding
    {
        /// <summary>
        /// 缺省绑定名
        /// </summary>
        public const string DefaultBindingName = "Default";

        private bool m_Updating = false;

        /// <summary>
        /// 绑定名
        /// </summary>
        public string DataBindingName;
        /// <summary>
        /// 编辑控件
        /// </summary>
        public FormEditorBaseEditorControl EditorControl;
        /// <summary>
        /// 数据项
        /// </summary>
        public FormEditorBaseDataItem DataItem;

        public FormEditorDataBinding(string dataBindingName, FormEditorBaseEditorControl editorControl, FormEditorBaseDataItem dataItem)
        {
            DataBindingName = dataBindingName;
            EditorControl = editorControl;
            DataItem = dataItem;

            DataItem.DataItemValueChangedEvent += new DataItemValueChangedEventHandler(DataItem_ValueChanged);
            if (DataBindingName == DefaultBindingName)
            {
                EditorControl.EditorControlValueChangedEvent += new EditorControlValueChangedEventHandler(EditorControl_ValueChanged);
            }
        }

        /// <summary>
        /// 把数据项的值显示到控件
        /// </summary>
        public void UpdateControl()
        {
            object value = DataItem.GetValue();
            // A null value leaves the control untouched, so missing data does not clear it.
            if (value == null) return;

            m_Updating = true;
            try
            {
                EditorControl.SetControlValue(value);
            }
            finally
            {
                // Reset in finally, so an exception in SetControlValue does not leave the
                // control's change events ignored from then on.
                m_Updating = false;
            }
        }

        /// <summary>
        /// 把控件的值写回数据项
        /// </summary>
        public void UpdateDataItem()
        {
            // Values that cannot be converted come back as null and are dropped, so the data item
            // keeps its old value.
            object value = DataItem.ConvertValue(EditorControl.GetControlValue());
            if (value != null) DataItem.SetValue(value);
        }

        private void DataItem_ValueChanged(object sender, DataItemValueChangedEventArgs e)
        {
            // Data changes are not shown while an update is in progress or while the control
            // reports itself locked.
            if (m_Updating || EditorControl.IsLocked()) return;
            UpdateControl();
        }

        private void EditorControl_ValueChanged(object sender, EditorControlValueChangedEventArgs e)
        {
            if (m_Updating) return;
            // Records on the event args which binding handled the change.
            e.DataBinding = this;
            UpdateDataItem();
        }
    }
}
