using System.Drawing;

namespace Leopard.WinForms
{
    /// <summary>
    /// 控件配色:编辑控件按状态使用的背景色
    /// </summary>
    public class ControlColor
    {
        /// <summary>
        /// 默认背景色
        /// </summary>
        public static readonly Color Default = Color.White;
        /// <summary>
        /// 必填项背景色
        /// </summary>
        public static readonly Color Required = Color.FromArgb(255, 250, 205);
        /// <summary>
        /// 选择器项背景色
        /// </summary>
        public static readonly Color Selector = Color.FromArgb(225, 238, 255);
        /// <summary>
        /// 只读项背景色
        /// </summary>
        public static readonly Color ReadOnly = Color.FromArgb(240, 240, 240);
    }
}
