/*
 * Shows a LeopardReturn's code, message and trace in a read-only, scrolling text box, with an OK
 * button, inside a modal window centred on screen.
 */
using System.Drawing;
using System.Windows.Forms;
using Leopard.Data;

namespace Leopard.Util
{
    /// <summary>
    /// 显示调用结果信息的对话框
    /// </summary>
    public class ReturnMessageDialog : Form
    {
        protected TextBox m_MessageTextBox;

        public ReturnMessageDialog()
        {
            Text = "信息";
            StartPosition = FormStartPosition.CenterScreen;
            ClientSize = new Size(420, 220);
            m_MessageTextBox = new TextBox();
            m_MessageTextBox.Multiline = true;
            m_MessageTextBox.ReadOnly = true;
            m_MessageTextBox.ScrollBars = ScrollBars.Vertical;
            m_MessageTextBox.Dock = DockStyle.Fill;
            Button okButton = new Button();
            okButton.Text = "确定";
            okButton.Dock = DockStyle.Bottom;
            okButton.DialogResult = DialogResult.OK;
            // The fill-docked text box is added before the bottom-docked button, so the button
            // gets its strip first and the text box takes the remaining space.
            Controls.Add(m_MessageTextBox);
            Controls.Add(okButton);
            AcceptButton = okButton;
        }

        /// <summary>
        /// 显示调用结果
        /// </summary>
        public void Display(LeopardReturn Return)
        {
            // The code in brackets and the message form the first line, and the trace follows on
            // the next line.
            m_MessageTextBox.Text = string.Format("[{0:S}] {1:S}\r\n{2:S}", Return.ReturnCode, Return.ReturnMessage, Return.TraceRoute);
            // Blocks until the user closes the dialog; Enter presses OK through AcceptButton.
            ShowDialog();
        }
    }
}
