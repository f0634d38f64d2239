/*
 * Designer item for a numeric box: the decimal count is stored as text through ToString and read
 * back as an int by GetIntValue, so 2 round-trips as "2".
 */
using System.ComponentModel;

namespace Leopard.WinForms.FormEditor.Designer
{
    /// <summary>
    /// 数字框单元(NumericBox元素)
    /// </summary>
    public class FormEditorNumericBoxControlItem : FormEditorBaseEditorControlItem
    {
        /// <summary>
        /// 小数位数
        /// </summary>
        [Category("模型"), Description("小数位数")]
        public int DecimalLength
        {
            get { return GetIntValue("DecimalLength"); }
            set { SetValue("DecimalLength", value.ToString()); }
        }
    }
}
