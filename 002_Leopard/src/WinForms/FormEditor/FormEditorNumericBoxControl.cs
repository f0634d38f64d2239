/*
 * Numeric form-editor field that wraps a LeopardNumericInput in the base panel, sizes it from
 * EditorStyle, and reports each text change as an editor value change. InitControl creates the
 * editor, so it must run before DoLayout or any getter, setter or read-only change, since all of
 * these use m_Editor.
 */
using System;
using System.Windows.Forms;

using Leopard.WinForms.Base.Input;
using Leopard.Util;
using Leopard.Data;

namespace Leopard.WinForms.FormEditor
{
    public class FormEditorNumericBoxControl : FormEditorBaseEditorControl
    {
        public LeopardNumericInput m_Editor = null;

        protected FormEditorDataBinding DefaultDataBinding
        {
            get { return GetDataBinding("Default"); }
        }

        public FormEditorNumericBoxControl()
        { 
        }

        override public bool InitControl()
        {
            base.InitControl();

            m_Editor = new LeopardNumericInput();
            // Tab order follows the item position offset by one; for example, ItemIndex 3 gives
            // TabIndex 4.
            m_Editor.TabIndex = ItemIndex + 1;
            m_Editor.DecimalLength = DecimalLength;
            
            m_Editor.TextChanged += new EventHandler(m_Editor_TextChanged);
     
            m_Editor.InputBackColor = IsRequired ? ControlColor.Required : ControlColor.Default;
            // ControlStyle is a string, so it is compared with the enum name; any other value
            // leaves the editor's default style.
            if (ControlStyle == ELeopardInputControlStyle.TextBox.ToString())
                m_Editor.ControlStyle = ELeopardInputControlStyle.TextBox;
            m_Panel.Controls.Add(m_Editor);

            // Applies the current ReadOnly state to the new editor; this must come after m_Editor
            // is assigned.
            OnReadOnlyChanged();

            return true;
        }

        public override LeopardReturn DoLayout()
        {
            base.DoLayout();

            m_Editor.Width = EditorStyle.Width;
            m_Editor.Left = EditorStyle.Left;

            // Centers the editor vertically; for example, a 30-pixel panel and a 20-pixel editor
            // give Top 5.
            m_Editor.Top = (m_Panel.Height - m_Editor.Height) / 2;

            m_ReadOnlyLabel.Left = EditorStyle.Left;
            m_ReadOnlyLabel.Top = 0;
            m_ReadOnlyLabel.Width = EditorStyle.Width;
            // The read-only label covers the editor's horizontal span and height, starting at the
            // panel top.
            m_ReadOnlyLabel.Height = m_Editor.Height;

            return LeopardReturn.ReturnNewSccess();
        }

        void m_Editor_TextChanged(object sender, EventArgs e)
        {
            FireEditorControlValueChanged();
        }

        protected override void OnReadOnlyChanged()
        {
            base.OnReadOnlyChanged();

            m_Editor.ReadOnly = ReadOnly;

            // Read-only always uses the bottom-line style, whatever ControlStyle says.
            if (ReadOnly)
            {
                m_Editor.ControlStyle = ELeopardInputControlStyle.BottomLine;
            }
            else
            {
                if (ControlStyle == ELeopardInputControlStyle.TextBox.ToString())
                {
                    m_Editor.ControlStyle = ELeopardInputControlStyle.TextBox;
                }
                else
                {
                    m_Editor.ControlStyle = ELeopardInputControlStyle.BottomLine;
                }
            }
        }

        public override void ResetControl()
        {
            // If the text is already empty, the value-changed notification is raised directly
            // instead of through a text change.
            if (m_Editor.InputText != string.Empty)
            {
                m_Editor.InputText = string.Empty;
            }
            else
            {
                FireEditorControlValueChanged();
            }
        }

        public override void SetEnabled(bool bEnabled)
        {
            m_Editor.Enabled = bEnabled;
        }

        public override object GetControlValue()
        {
            return m_Editor.GetValue();
        }

        public override void SetControlValue(object controlValue)
        {
            // controlValue must not be null, because ToString is called on it.
            m_Editor.InputText = controlValue.ToString();

            // Keeps the read-only label in step with the editor's displayed text.
            m_ReadOnlyLabel.Text = m_Editor.Text;
        }

        public override string GetText()
        {
            return m_Editor.InputText;
        }

        public override void SetFocus()
        {
            m_Editor.Focus();
        }

        public void SetDecimalLength(int DecimalLength)
        {
            m_Editor.DecimalLength = DecimalLength;
        }

        public override bool RequiredCheck()
        {
            // Reports success regardless of the entered value.
            return true;
        }
    }
}
