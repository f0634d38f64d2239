using System.ComponentModel;
using System.Windows.Forms;

namespace Leopard.WinForms.Base
{
	public class DoubleBufferPanel : System.Windows.Forms.Panel
	{
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		public DoubleBufferPanel()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			// Painting everything in WM_PAINT into an off-screen buffer avoids the flicker of a
			// separate background erase. UpdateStyles applies the new styles to the existing
			// window.
			this.SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer, true);
			this.UpdateStyles();
		}

	
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
		}
		#endregion
	}
}
