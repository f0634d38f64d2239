/*
 * A fixed-size modal dialog for entering one line of text, built in code. The static ShowInputBox
 * creates, shows and disposes it and returns the trimmed text.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Leopard.WinForms.Base
{
    /// <summary>
    /// 单行文本输入对话框
    /// </summary>
    public class LeopardInputDialog : Form
    {
        private Label m_Label;
        private TextBox m_TextBox;
        private Button m_ButtonOK;
        private Button m_ButtonCancel;

        /// <summary>
        /// Private, so the dialog can be created only through ShowInputBox.
        /// </summary>
        private LeopardInputDialog(string Title, string DefaultText)
        {
            Text = Title;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(320, 100);

            m_Label = new Label();
            // The title also serves as the prompt label.
            m_Label.Text = Title;
            m_Label.AutoSize = true;
            m_Label.Location = new Point(12, 12);

            m_TextBox = new TextBox();
            m_TextBox.Text = DefaultText;
            m_TextBox.SetBounds(12, 32, 296, 21);

            m_ButtonOK = new Button();
            m_ButtonOK.Text = "确 定";
            m_ButtonOK.DialogResult = DialogResult.OK;
            m_ButtonOK.SetBounds(152, 66, 75, 25);

            m_ButtonCancel = new Button();
            m_ButtonCancel.Text = "取 消";
            m_ButtonCancel.DialogResult = DialogResult.Cancel;
            m_ButtonCancel.SetBounds(233, 66, 75, 25);

            Controls.AddRange(new Control[] { m_Label, m_TextBox, m_ButtonOK, m_ButtonCancel });
            // Enter triggers OK and Esc triggers Cancel. The buttons' DialogResult values close
            // the modal dialog without any click handlers.
            AcceptButton = m_ButtonOK;
            CancelButton = m_ButtonCancel;
        }

        /// <summary>
        /// 显示输入框
        /// </summary>
        /// <param name="Title">标题</param>
        /// <param name="DefaultText">默认文本</param>
        /// <returns>输入的文本(已去掉首尾空格)，取消时返回空串</returns>
        public static string ShowInputBox(string Title, string DefaultText)
        {
            using (LeopardInputDialog dialog = new LeopardInputDialog(Title, DefaultText))
            {
                // Any result other than OK, including closing the window, gives an empty string.
                // This is the same result as confirming blank or all-space input.
                if (dialog.ShowDialog() != DialogResult.OK) return string.Empty;
                return dialog.m_TextBox.Text.Trim();
            }
        }
    }
}
