/*
 * Provides a text input item built on TextBoxBase, whose concrete editor comes from CreateEditor
 * so that subclasses can substitute another box. InitControl creates and wires the editor and must
 * run before the other members, which all use m_Editor. Every text change raises the item's change
 * notification. Read-only state is shown by the box itself and its background colour rather than
 * by a separate label.
 */
using System;
using System.Windows.Forms;

using Leopard.Data;

namespace Leopard.WinForms.FormEditor
{
    /// <summary>
    /// 表单输入项——文本框
    /// </summary>
    public class FormEditorTextBoxControl : FormEditorBaseEditorControl
    {
        public TextBoxBase m_Editor;

        /// <summary>
        /// 最大长度，0为不限
        /// </summary>
        public int MaxLength
        {
            get { return GetAttributeIntValue("MaxLength", 0); }
        }

        public FormEditorTextBoxControl()
        {
        }

        public override bool InitControl()
        {
            base.InitControl();

            m_Editor = CreateEditor();
            m_Editor.TabIndex = ItemIndex + 1;
            // Only a positive attribute is applied, so 0 leaves the box's own default limit.
            if (MaxLength > 0) m_Editor.MaxLength = MaxLength;
            m_Editor.TextChanged += new EventHandler(m_Editor_TextChanged);
            m_Panel.Controls.Add(m_Editor);

            OnReadOnlyChanged();
            return true;
        }

        /// <summary>
        /// 生成编辑框
        /// </summary>
        protected virtual TextBoxBase CreateEditor()
        {
            // Subclasses override this to supply a different TextBoxBase while keeping all the
            // wiring in InitControl.
            return new TextBox();
        }

        public override LeopardReturn DoLayout()
        {
            base.DoLayout();

            m_Editor.Left = EditorStyle.Left;
            m_Editor.Width = EditorStyle.Width;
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
            // The read-only colour wins over the required colour, so a required field that is
            // read-only shows as read-only.
            m_Editor.BackColor = ReadOnly ? ControlColor.ReadOnly : (IsRequired ? ControlColor.Required : ControlColor.Default);
        }

        public override void ResetControl()
        {
            m_Editor.Text = string.Empty;
        }

        public override void SetEnabled(bool bEnabled)
        {
            m_Editor.Enabled = bEnabled;
        }

        public override object GetControlValue()
        {
            return m_Editor.Text;
        }

        public override void SetControlValue(object controlValue)
        {
            // Null clears the box; any other value is shown through ToString.
            m_Editor.Text = controlValue == null ? string.Empty : controlValue.ToString();
        }

        public override string GetText()
        {
            return m_Editor.Text;
        }

        public override bool SetText(string strText)
        {
            m_Editor.Text = strText;
            return true;
        }

        public override bool RequiredCheck()
        {
            // Text made only of spaces counts as missing.
            return m_Editor.Text.Trim().Length > 0;
        }

        public override void SetFocus()
        {
            m_Editor.Focus();
        }
    }
}
