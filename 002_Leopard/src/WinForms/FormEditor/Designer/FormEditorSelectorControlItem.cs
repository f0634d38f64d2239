/*
 * Designer item for a selector element, exposing the selector class name under the key
 * SelectorType through the inherited GetValue and SetValue.
 */
using System.ComponentModel;

namespace Leopard.WinForms.FormEditor.Designer
{
    /// <summary>
    /// 选择框单元(Selector元素)
    /// </summary>
    public class FormEditorSelectorControlItem : FormEditorBaseEditorControlItem
    {
        /// <summary>
        /// 选择器类名
        /// </summary>
        [Category("模型"), Description("选择器类名")]
        public string SelectorType
        {
            get { return GetValue("SelectorType"); }
            set { SetValue("SelectorType", value); }
        }
    }
}
