/*
 * Wraps a WinForms CheckBox as a form-editor field whose value is the integer 1 when checked and 0
 * otherwise. InitControl creates the box and adds it to the panel, and it must run before layout
 * or any value call. Layout uses the header as the box's own caption, and each check change is
 * reported as an editor value change.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.CompilerServices;

using Leopard.Data;
using Leopard.Util;
using Leopard.WinForms;
using Leopard.WinForms.Base;


namespace Leopard.WinForms.FormEditor
{
	public class FormEditorCheckBoxControl : FormEditorBaseEditorControl
	{
		public CheckBox m_Editor;

		public FormEditorCheckBoxControl()
			:
			base()
		{
		}

		protected FormEditorDataBinding DefaultDataBinding
		{
			get
			{
				return this.GetDataBinding("Default");
			}
		}

		public override bool InitControl()
		{
			base.InitControl();

			m_Editor = new CheckBox();
			m_Editor.TabIndex = ItemIndex+1;
			m_Editor.Enabled = !this.ReadOnly;
			m_Editor.CheckedChanged +=new EventHandler(m_Editor_CheckedChanged);
			this.m_Panel.Controls.Add(m_Editor);

			return true;
		}

        public override LeopardReturn DoLayout()
        {
            base.DoLayout();

			m_Editor.Left=this.EditorStyle.Left;
			m_Editor.AutoSize=false;
			m_Editor.Text =this.Header;
			// Text is set before measuring so the fixed size fits the caption. For example, a
			// panel height of 30 and a box height of 17 give Top 6.
			m_Editor.Size =m_Editor.PreferredSize;
			m_Editor.Top=(this.m_Panel.Height-m_Editor.Height)/2;
			this.m_Header.Visible=false;

            return LeopardReturn.ReturnNewSccess();
        }

        protected override void OnReadOnlyChanged()
        {
            // Enabled only when neither the form editor nor this field is read-only.
            this.m_Editor.Enabled=(!m_FormEditor.ReadOnly && !this.ReadOnly)?true:false;
        }

		private void m_Editor_CheckedChanged(object sender, EventArgs e)
		{
			this.FireEditorControlValueChanged();
		}

		public override void ResetControl()
		{
			m_Editor.Checked=false;
		}

		public override void SetEnabled(bool bEnabled)
		{
			m_Editor.Enabled = bEnabled;
		}

		public override object GetControlValue()
		{
			return m_Editor.Checked?1:0;
		}

		public override void SetControlValue(object controlValue)
		{
			// Only a boxed int 1 checks the box; long 1 or "1" leave it unchecked. controlValue
			// must not be null.
			m_Editor.Checked=controlValue.Equals(1)?true:false;
		}

		public override string GetText()
		{
			return m_Editor.Checked?"是":"否";
		}

		public override void SetFocus()
		{
			this.m_Editor.Focus();
		}
	}
}
