/*
 * Shows a combo box element's dictionary code in the designer's property grid, reading and writing
 * it under the key DictCode through the inherited GetValue and SetValue.
 */
using System.ComponentModel;

namespace Leopard.WinForms.FormEditor.Designer
{
    /// <summary>
    /// 下拉框单元(ComboBox元素)
    /// </summary>
    public class FormEditorComboxControlItem : FormEditorBaseEditorControlItem
    {
        /// <summary>
        /// 字典编码
        /// </summary>
        [Category("模型"), Description("字典编码")]
        public string DictCode
        {
            get { return GetValue("DictCode"); }
            set { SetValue("DictCode", value); }
        }
    }
}
