/*
 * A GroupBox that places children in an inner Panel inset from the frame and caption, and resizes
 * that panel whenever the box resizes.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Leopard.WinForms.Base
{
    /// <summary>
    /// 分组框，子控件放在边框内的用户区
    /// </summary>
    public class LeopardGroupBox : GroupBox
    {
        private const int BorderLeft = 3;
        /// <summary>
        /// The top inset is larger to leave room for the caption text.
        /// </summary>
        private const int BorderTop = 17;
        private const int BorderRight = 3;
        private const int BorderBottom = 3;

        private Panel m_ClientPanel;

        public LeopardGroupBox()
        {
            m_ClientPanel = new Panel();
            Controls.Add(m_ClientPanel);
            UpdateClientBounds();
        }

        /// <summary>
        /// 用户区大小(不含边框和标题)
        /// </summary>
        public Size UserSize
        {
            get { return m_ClientPanel.Size; }
            // Setting the user area adds the insets back; for example, 200x100 gives a box of
            // 206x120. The panel then follows through OnSizeChanged.
            set { Size = new Size(value.Width + BorderLeft + BorderRight, value.Height + BorderTop + BorderBottom); }
        }

        /// <summary>
        /// 设置标题
        /// </summary>
        public void SetHeader(string Header)
        {
            Text = Header == null ? string.Empty : Header;
        }

        /// <summary>
        /// 向用户区添加控件
        /// </summary>
        public void AddControl(Control control)
        {
            m_ClientPanel.Controls.Add(control);
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            UpdateClientBounds();
        }

        private void UpdateClientBounds()
        {
            // Guards calls made before m_ClientPanel is created. Sizes smaller than the insets
            // clamp to 0.
            if (m_ClientPanel == null) return;
            m_ClientPanel.Bounds = new Rectangle(BorderLeft, BorderTop,
                Math.Max(0, Width - BorderLeft - BorderRight), Math.Max(0, Height - BorderTop - BorderBottom));
        }
    }
}
