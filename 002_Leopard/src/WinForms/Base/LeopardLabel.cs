/*
 * A label that ellipsizes overflowing text and, after normal painting, draws a one-pixel line in
 * the dark control colour along its bottom edge.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Leopard.WinForms.Base
{
    /// <summary>
    /// 只读显示标签:文本下方绘制一条底线
    /// </summary>
    public class LeopardLabel : Label
    {
        public LeopardLabel()
        {
            AutoEllipsis = true;
            TextAlign = ContentAlignment.MiddleLeft;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            using (Pen pen = new Pen(SystemColors.ControlDark))
            {
                e.Graphics.DrawLine(pen, 0, Height - 1, Width, Height - 1);
            }
        }
    }
}
