/*
 * Wraps a LeopardVoucherNumberBox as a form input item whose numbering rule is named by the
 * VoucherNumberCode attribute. InitControl applies that rule and wires text changes to the item's
 * change notification. It must run before the other members, which use m_Editor. Read-only state
 * only toggles the box's ReadOnly flag, and values are handled as plain text.
 */
using System;

using Leopard.Data;
using Leopard.Util;
using Leopard.WinForms.Base;

namespace Leopard.WinForms.FormEditor
{
    /// <summary>
    /// 表单输入项——凭证编号框，编号规则取VoucherNumberCode
    /// </summary>
    public class FormEditorVoucherNumberControl : FormEditorBaseEditorControl
    {
        public LeopardVoucherNumberBox m_Editor;

        /// <summary>
        /// 凭证编号代码
        /// </summary>
        public string VoucherNumberCode
        {
            get { return GetAttributeStringValue("VoucherNumberCode", string.Empty); }
            set { SetAttributeValue("VoucherNumberCode", value); }
        }

        public FormEditorVoucherNumberControl()
        {
        }

        public override bool InitControl()
        {
            base.InitControl();

            m_Editor = new LeopardVoucherNumberBox();
            m_Editor.TabIndex = ItemIndex + 1;
            // The rule is applied only when a code is set and the form is not open in the Visual
            // Studio designer.
            if (VoucherNumberCode.Length > 0 && !SystemUtil.IsVsDesignMode)
            {
                LeopardReturn ret = m_Editor.SetVoucherNumberCode(VoucherNumberCode);
                // A failure is only logged; initialisation still returns true.
                if (ret.IsUnSuccess()) LeopardLog.Error(ret.ReturnMessage);
            }
            m_Editor.TextChanged += new EventHandler(m_Editor_TextChanged);
            m_Panel.Controls.Add(m_Editor);

            // Applies the initial ReadOnly state now that the editor exists; earlier calls return
            // at the null check.
            OnReadOnlyChanged();
            return true;
        }

        public override LeopardReturn DoLayout()
        {
            base.DoLayout();

            m_Editor.Left = EditorStyle.Left;
            m_Editor.Width = EditorStyle.Width;
            // Centres the box vertically in the panel, e.g. a panel 30 high and a box 20 high give
            // Top 5.
            m_Editor.Top = (m_Panel.Height - m_Editor.Height) / 2;

            return LeopardReturn.ReturnNewSccess();
        }

        private void m_Editor_TextChanged(object sender, EventArgs e)
        {
            FireEditorControlValueChanged();
        }

        protected override void OnReadOnlyChanged()
        {
            if (m_Editor == null) return;
            m_Editor.ReadOnly = ReadOnly;
        }

        public override void ResetControl()
        {
            m_Editor.Text = string.Empty;
        }

        public override object GetControlValue()
        {
            return m_Editor.Text;
        }

        public override void SetControlValue(object controlValue)
        {
            m_Editor.Text = controlValue == null ? string.Empty : controlValue.ToString();
        }

        public override string GetText()
        {
            return m_Editor.Text;
        }

        public override bool RequiredCheck()
        {
            // Whitespace-only text fails the required check.
            return m_Editor.Text.Trim().Length > 0;
        }

        public override void SetFocus()
        {
            m_Editor.Focus();
        }
    }
}
