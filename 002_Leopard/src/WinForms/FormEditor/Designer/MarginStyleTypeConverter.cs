/*
 * Expandable margin editor for the property grid. Each of the four sides is an int stored as a
 * string style named Left, Top, Right or Bottom through SetStyle, and read back by GetIntStyle
 * with 0 as the default. The constructor tags the converter with the MarginStyle category.
 */
using System;
using System.ComponentModel;

namespace Leopard.WinForms.FormEditor.Designer
{
    /// <summary>
    /// 外边距样式(MarginStyle)的属性编辑器
    /// </summary>
    [Serializable()]
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class MarginStyleTypeConverter : BaseStyleTypeConverter
    {
        [Description("左边距")]
        [DefaultValue(0)]
        public int Left
        {
            set { this.SetStyle("Left", value.ToString()); }
            get { return this.GetIntStyle("Left", 0); }
        }

        [Description("上边距")]
        [DefaultValue(0)]
        public int Top
        {
            set { this.SetStyle("Top", value.ToString()); }
            get { return this.GetIntStyle("Top", 0); }
        }

        [Description("右边距")]
        [DefaultValue(0)]
        public int Right
        {
            set { this.SetStyle("Right", value.ToString()); }
            get { return this.GetIntStyle("Right", 0); }
        }

        [Description("下边距")]
        [DefaultValue(0)]
        public int Bottom
        {
            set { this.SetStyle("Bottom", value.ToString()); }
            get { return this.GetIntStyle("Bottom", 0); }
        }

        public MarginStyleTypeConverter()
        {
            // Category name carried by this converter, set before any side is edited.
            m_StyleCategory = "MarginStyle";
        }

        public override string ToString()
        {
            // Grid summary in left, top, right, bottom order; a left margin of 5 and a top margin
            // of 10, with the other sides unset, show as 5,10,0,0.
            return string.Format("{0},{1},{2},{3}", Left, Top, Right, Bottom);
        }
    }
}
