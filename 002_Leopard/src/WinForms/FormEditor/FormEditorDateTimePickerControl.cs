/*
 * Hosts a DateTimePicker as a form input item, with a read-only label that takes its place when
 * the item is read-only. InitControl must run before layout or value calls, because every other
 * member uses m_Editor, which InitControl creates. The picker's display and GetText both use the
 * Format pattern, so the label shows exactly what the picker showed. Each value change refreshes
 * that label and then raises the item's change notification.
 */
using System;
using System.Windows.Forms;

using Leopard.Data;
using Leopard.Util;

namespace Leopard.WinForms.FormEditor
{
    /// <summary>
    /// 表单输入项——日期框，格式取Format属性(默认yyyy-MM-dd)
    /// </summary>
    public class FormEditorDateTimePickerControl : FormEditorBaseEditorControl
    {
        public DateTimePicker m_Editor;

        /// <summary>
        /// 日期格式
        /// </summary>
        public string Format
        {
            // Falls back to yyyy-MM-dd when the item has no Format attribute.
            get { return GetAttributeStringValue("Format", "yyyy-MM-dd"); }
        }

        public FormEditorDateTimePickerControl()
        {
        }

        public override bool InitControl()
        {
            base.InitControl();

            m_Editor = new DateTimePicker();
            m_Editor.Format = DateTimePickerFormat.Custom;
            m_Editor.CustomFormat = Format;
            m_Editor.TabIndex = ItemIndex + 1;
            m_Editor.ValueChanged += new EventHandler(m_Editor_ValueChanged);
            m_Panel.Controls.Add(m_Editor);

            // The editor exists only from here on, so this call applies the initial ReadOnly
            // state; the null check in OnReadOnlyChanged makes any earlier call do nothing.
            OnReadOnlyChanged();
            return true;
        }

        public override LeopardReturn DoLayout()
        {
            base.DoLayout();

            m_Editor.Left = EditorStyle.Left;
            m_Editor.Width = EditorStyle.Width;
            // Centres the picker vertically in the panel, e.g. a panel 30 high and a picker 20
            // high give Top 5. The label below takes the same rectangle, so switching to read-only
            // moves nothing.
            m_Editor.Top = (m_Panel.Height - m_Editor.Height) / 2;

            m_ReadOnlyLabel.Left = EditorStyle.Left;
            m_ReadOnlyLabel.Top = m_Editor.Top;
            m_ReadOnlyLabel.Width = EditorStyle.Width;
            m_ReadOnlyLabel.Height = m_Editor.Height;

            return LeopardReturn.ReturnNewSccess();
        }

        private void m_Editor_ValueChanged(object sender, EventArgs e)
        {
            m_ReadOnlyLabel.Text = GetText();
            FireEditorControlValueChanged();
        }

        protected override void OnReadOnlyChanged()
        {
            if (m_Editor == null) return;
            m_ReadOnlyLabel.Text = GetText();
            m_Editor.Visible = !ReadOnly;
            m_ReadOnlyLabel.Visible = ReadOnly;
        }

        public override void ResetControl()
        {
            // A DateTimePicker cannot be blank, so resetting sets today's date rather than an
            // empty value.
            m_Editor.Value = DateTime.Today;
        }

        public override void SetEnabled(bool bEnabled)
        {
            m_Editor.Enabled = bEnabled;
        }

        public override object GetControlValue()
        {
            return m_Editor.Value;
        }

        public override void SetControlValue(object controlValue)
        {
            DateTime value;
            if (!ConvertUtil.SafeToDateTime(controlValue, out value)) return;
            // Values outside the picker's MinDate to MaxDate range are dropped silently, like
            // unconvertible input, instead of letting the Value setter throw.
            if (value < m_Editor.MinDate || value > m_Editor.MaxDate) return;
            m_Editor.Value = value;
        }

        public override string GetText()
        {
            return m_Editor.Value.ToString(Format);
        }

        public override void SetFocus()
        {
            m_Editor.Focus();
        }
    }
}
