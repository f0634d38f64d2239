/*
 * Shows a field's value as label text placed in the editor area between the inherited header and
 * tail. The label's text serves as the control's value for getting, setting, resetting and the
 * required check.
 */
using System;
using System.Windows.Forms;
using Leopard.Data;
using Leopard.WinForms;

namespace Leopard.WinForms.FormEditor
{
	/// <summary>
	/// Description of FormEditorLabelControl.
	/// </summary>
	public class FormEditorLabelControl : FormEditorBaseEditorControl
	{
		public Label						m_Editor;

        #region Private Property

        protected FormEditorDataBinding DefaultDataBinding
        {
            // The binding declared under the name "Default" in the DataBinding element, or null
            // when none was declared.
            get { return GetDataBinding("Default"); }
        }

        #endregion

		public FormEditorLabelControl()
		{
		}

		public override bool InitControl()
		{
			base.InitControl();

			m_Editor = new Label();
            m_Editor.TabIndex = 0;

			m_Panel.Controls.Add(m_Editor);

			return true;
		}

        public override LeopardReturn DoLayout()
		{
			base.DoLayout();

			// Only position and width are set here. The height stays at the Label's own value, and
			// the inherited layout has already placed the header and tail.
			m_Editor.Left = EditorStyle.Left;
			m_Editor.Top = 0;
			m_Editor.Width = EditorStyle.Width;

			return LeopardReturn.ReturnNewSccess();
		}

		public override void ResetControl()
		{
			SetControlValue(string.Empty);
		}

		public override object GetControlValue()
		{
			return m_Editor.Text;
		}

        public override void SetControlValue(Object controlValue)
        { 
            // controlValue must not be null, since ToString is called on it. ResetControl passes
            // an empty string to clear the text.
            m_Editor.Text = controlValue.ToString(); 
        }

		public override string GetText()
		{
			return GetControlValue().ToString();
		}

		public override void SetFocus()
		{
			m_Editor.Focus();
		}

		public override bool RequiredCheck()
		{
			// Passes only when the label shows non-empty text.
			return (m_Editor.Text != string.Empty);
		}
	}
}
