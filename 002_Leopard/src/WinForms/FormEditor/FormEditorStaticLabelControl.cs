/*
 * A static form item that shows its Text attribute in a WinForms Label. InitControl creates the
 * label and adds it to the parent. DoLayout positions it, so InitControl must run first or
 * m_Editor is still null.
 */
using System.Windows.Forms;
using Leopard.Data;


namespace Leopard.WinForms.FormEditor
{
	public class FormEditorStaticLabelControl : FormEditorBaseStaticControl
	{
		public string Text
		{
			get
			{
				return GetAttributeStringValue("Text",string.Empty);
			}
			set
			{
				SetAttributeValue("Text",value);
			}
		}
		public Label m_Editor = null;
		public FormEditorStaticLabelControl():base()
		{
		}
		public override bool InitControl()
		{
			base.InitControl ();
			m_Editor = new Label();
			m_Editor.TabIndex = 0;
			// The label text is copied once here; later changes to the Text attribute do not reach
			// the label.
			m_Editor.Text = Text;
			m_Parent.AddChildControl(m_Editor);
			return true;
		}
		public override LeopardReturn DoLayout()
		{
			base.DoLayout();
			m_Editor.Left = Left;
			// The label sits at the top of its parent, and its height keeps the Label default.
			m_Editor.Top = 0;
			m_Editor.Width = Width;
			return LeopardReturn.ReturnNewSccess();
		}
	}
}
