/*
 * A Button whose right 16 pixels act as a drop-down arrow. A left press there opens its
 * ContextMenuStrip beneath the button instead of reaching normal mouse handling. The arrow and a
 * separator line are painted over the normal face. It also carries the same order number and
 * permission code as LeopardButton.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Leopard.WinForms.Base
{
    /// <summary>
    /// 分割按钮:右侧箭头区域弹出ContextMenuStrip，其余区域为普通点击
    /// </summary>
    public class LeopardSplitButton : Button
    {
        private const int ArrowWidth = 16;
        private int m_OrderNo = 0;
        private string m_RightCode = string.Empty;

        /// <summary>
        /// 在按钮面板中的排列序号
        /// </summary>
        [Category("Behavior"), Description("排列序号"), DefaultValue(0)]
        public int OrderNo
        {
            get { return m_OrderNo; }
            set { m_OrderNo = value; }
        }

        /// <summary>
        /// 权限代码，为空时不检查权限
        /// </summary>
        [Category("Behavior"), Description("权限代码"), DefaultValue("")]
        public string RightCode
        {
            get { return m_RightCode; }
            set { m_RightCode = value == null ? string.Empty : value; }
        }

        private Rectangle ArrowRectangle
        {
            get { return new Rectangle(Width - ArrowWidth, 0, ArrowWidth, Height); }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            // If there is no ContextMenuStrip, or the press uses another button or falls outside
            // the arrow area, it goes to the normal button behaviour.
            if (e.Button == MouseButtons.Left && ContextMenuStrip != null && ArrowRectangle.Contains(e.Location))
            {
                ContextMenuStrip.Show(this, new Point(0, Height));
                return;
            }
            base.OnMouseDown(e);
        }

        protected override void OnPaint(PaintEventArgs pevent)
        {
            base.OnPaint(pevent);
            Rectangle arrow = ArrowRectangle;
            int x = arrow.Left + arrow.Width / 2;
            int y = arrow.Top + arrow.Height / 2;
            // A downward triangle 8 wide and 4 high around the arrow area's centre. On a 75x23
            // button that centre is (67, 11).
            Point[] points = { new Point(x - 4, y - 2), new Point(x + 4, y - 2), new Point(x, y + 2) };
            using (Brush brush = new SolidBrush(Enabled ? ForeColor : SystemColors.GrayText))
            {
                pevent.Graphics.FillPolygon(brush, points);
            }
            using (Pen pen = new Pen(SystemColors.ControlDark))
            {
                // The separator runs from y=4 to Height-5 along the arrow area's left edge.
                pevent.Graphics.DrawLine(pen, arrow.Left, 4, arrow.Left, Height - 5);
            }
        }
    }
}
