/*
 * A non-editing form item that keeps its options in the attribute set and falls back to a 200×30
 * size while no positive size is stored.
 */
using System.Windows.Forms;

namespace Leopard.WinForms.FormEditor
{
	public class FormEditorBaseStaticControl : FormEditorBaseControl
	{
		public int ItemIndex = 0;
		public FormEditorBaseStaticControl() : base()
		{
		}

		public override int Width
		{			
			get 
			{ 
				// A stored width of zero or less is reported as 200.
				return base.Width > 0 ? base.Width : 200;
			}
			set 
			{ 
				base.Width = value; 
			}
		}
		public override int Height 
		{ 
			get 
			{ 
				return base.Height > 0 ? base.Height : 30; 
			}
			set 
			{ 
				base.Height = value;
			}
		}
		public bool WrapFlag
		{
			get
			{
				return GetAttributeBooleanValue("WrapFlag",false);
			}
			set
			{
				SetAttributeValue("WrapFlag",value);
			}
		}
		public FormEditorLayerControl Layer
		{
			get
			{
				// The explicit cast throws InvalidCastException if the parent is not a layer
				// control.
				return (FormEditorLayerControl)m_Parent;
			}
		}
	}
}
