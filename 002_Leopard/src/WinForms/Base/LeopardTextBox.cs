/*
 * A TextBox that can show placeholder text in italics while it is empty. Focusing the box clears
 * the placeholder and restores the regular font, and leaving it blank puts the placeholder back.
 * It also raises a hook for every command key before the base handling runs.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace Leopard.WinForms.Base
{
	public delegate void LeopardTextBoxProcessCmdKeyEventHandler(ref Message msg, Keys keyData);

	public class LeopardTextBox : System.Windows.Forms.TextBox
	{
		public event LeopardTextBoxProcessCmdKeyEventHandler ProcessCmdKeyEvent;
		public LeopardTextBox():base()
		{
		}
		protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
		{
			// The handler gets the message by ref and can change it, but it cannot stop the base
			// processing or change its result.
			if(ProcessCmdKeyEvent != null)
				ProcessCmdKeyEvent(ref msg,keyData);			
			return base.ProcessCmdKey (ref msg, keyData);
		}

		private string m_EmptyEmpty = string.Empty;
		[System.ComponentModel.Description("文本框输入为空时的默认文本")]
		[System.ComponentModel.Category("Appearance")]
		public string EmptyText
		{
			get
			{
				return m_EmptyEmpty;
			}
			set
			{
				// The shown text is replaced only while the box holds the old placeholder or
				// nothing, so text the user typed is kept.
				if ((Text == m_EmptyEmpty) || (Text == string.Empty))
				{
					Text = value.Trim();
					this.Font = new Font(this.Font.FontFamily,this.Font.Size,FontStyle.Italic,this.Font.Unit,this.Font.GdiCharSet);
				}
				m_EmptyEmpty = value.Trim();
			}
		}
		protected override void OnGotFocus(EventArgs e)
		{
			// Text that merely equals the placeholder is treated as the placeholder and is cleared
			// on focus.
			if (Text == m_EmptyEmpty)
			{
				Text = string.Empty;
				this.Font = new Font(this.Font.FontFamily,this.Font.Size,FontStyle.Regular,this.Font.Unit,this.Font.GdiCharSet);
			}
			base.OnGotFocus (e);		
		}

		protected override void OnLostFocus(EventArgs e)
		{
			if(Text.Trim().Length == 0)
			{
				Text = m_EmptyEmpty;
				this.Font = new Font(this.Font.FontFamily,this.Font.Size,FontStyle.Italic,this.Font.Unit,this.Font.GdiCharSet);
			}
			base.OnLostFocus (e);		
		}

	}
}
