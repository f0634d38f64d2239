/*
 * Combo box input for a form. InitControl builds a drop-down list, fills it from the dictionary
 * cache when a dictionary code is set, and adds it to the inherited panel. DoLayout puts the combo
 * and the read-only label in the same spot, and read-only mode swaps which of the two is visible.
 * Selection changes copy the text to the label and raise the editor's value-changed event, which
 * Default bindings use to write back.
 */
using System;
using System.Windows.Forms;

using Leopard.Cache;
using Leopard.Data;

namespace Leopard.WinForms.FormEditor
{
    /// <summary>
    /// 表单输入项——下拉框，选项取字典DictCode
    /// </summary>
    public class FormEditorComboBoxControl : FormEditorBaseEditorControl
    {
        public ComboBox m_Editor;

        /// <summary>
        /// 字典编码
        /// </summary>
        public string DictCode
        {
            get { return GetAttributeStringValue("DictCode", string.Empty); }
            set { SetAttributeValue("DictCode", value); }
        }

        public FormEditorComboBoxControl()
        {
        }

        public override bool InitControl()
        {
            base.InitControl();

            m_Editor = new ComboBox();
            // DropDownList forbids typed text, so the user can pick only items that were filled
            // in.
            m_Editor.DropDownStyle = ComboBoxStyle.DropDownList;
            // ItemIndex is assigned by the parent container from 0, so the first editor gets
            // TabIndex 1.
            m_Editor.TabIndex = ItemIndex + 1;
            if (DictCode.Length > 0) LeopardFactory.GetDictCache().FillComboBox(m_Editor, DictCode);
            // Subscribed after the fill, so selection changes made while filling raise no value
            // change.
            m_Editor.SelectedIndexChanged += new EventHandler(m_Editor_SelectedIndexChanged);
            m_Panel.Controls.Add(m_Editor);

            // Applies the current read-only state now that m_Editor exists; the override returns
            // early while it is null.
            OnReadOnlyChanged();
            return true;
        }

        public override LeopardReturn DoLayout()
        {
            base.DoLayout();

            m_Editor.Left = EditorStyle.Left;
            m_Editor.Width = EditorStyle.Width;
            // Centres vertically; a panel 30 high with a combo 21 high gives Top 4 by integer
            // division.
            m_Editor.Top = (m_Panel.Height - m_Editor.Height) / 2;

            m_ReadOnlyLabel.Left = EditorStyle.Left;
            m_ReadOnlyLabel.Top = m_Editor.Top;
            m_ReadOnlyLabel.Width = EditorStyle.Width;
            m_ReadOnlyLabel.Height = m_Editor.Height;

            return LeopardReturn.ReturnNewSccess();
        }

        private void m_Editor_SelectedIndexChanged(object sender, EventArgs e)
        {
            m_ReadOnlyLabel.Text = m_Editor.Text;
            FireEditorControlValueChanged();
        }

        protected override void OnReadOnlyChanged()
        {
            if (m_Editor == null) return;
            // Resyncs the label text, which otherwise changes only on selection.
            m_ReadOnlyLabel.Text = m_Editor.Text;
            m_Editor.Visible = !ReadOnly;
            m_ReadOnlyLabel.Visible = ReadOnly;
            // Required editors get the required colour regardless of read-only state.
            m_Editor.BackColor = IsRequired ? ControlColor.Required : ControlColor.Default;
        }

        public override void ResetControl()
        {
            // Reset selects the first item; an empty list is left unchanged.
            if (m_Editor.Items.Count > 0) m_Editor.SelectedIndex = 0;
        }

        public override void SetEnabled(bool bEnabled)
        {
            m_Editor.Enabled = bEnabled;
        }

        public override object GetControlValue()
        {
            // With a ValueMember the bound value is returned; otherwise the selected item itself
            // is returned.
            return m_Editor.ValueMember.Length > 0 ? m_Editor.SelectedValue : m_Editor.SelectedItem;
        }

        public override void SetControlValue(object controlValue)
        {
            // Null is ignored and leaves the current selection in place.
            if (controlValue == null) return;
            // Under a ValueMember the value's string form is passed to SelectedValue.
            if (m_Editor.ValueMember.Length > 0) m_Editor.SelectedValue = controlValue.ToString();
            else m_Editor.SelectedItem = controlValue;
        }

        public override string GetText()
        {
            return m_Editor.Text;
        }

        public override bool RequiredCheck()
        {
            // Required means some item is selected; index -1 fails.
            return m_Editor.SelectedIndex >= 0;
        }

        public override void SetFocus()
        {
            m_Editor.Focus();
        }
    }
}
