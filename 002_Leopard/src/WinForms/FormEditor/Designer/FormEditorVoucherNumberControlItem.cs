/*
 * Designer item for a voucher number box, exposing its code under the key VoucherNumberCode
 * through the inherited GetValue and SetValue.
 */
using System.ComponentModel;

namespace Leopard.WinForms.FormEditor.Designer
{
    /// <summary>
    /// 凭证编号框单元(VoucherNumber元素)
    /// </summary>
    public class FormEditorVoucherNumberControlItem : FormEditorBaseEditorControlItem
    {
        /// <summary>
        /// 凭证编号代码
        /// </summary>
        [Category("模型"), Description("凭证编号代码")]
        public string VoucherNumberCode
        {
            get { return GetValue("VoucherNumberCode"); }
            set { SetValue("VoucherNumberCode", value); }
        }
    }
}
