/*
 * Presents an editor style's layout settings as typed, expandable properties in a property grid.
 * Each value is stored as a string through the base class's SetStyle and read back as an integer,
 * with a default used as fallback.
 */
using System;
using System.ComponentModel;

namespace Leopard.WinForms.FormEditor.Designer
{
    /// <summary>
    /// 编辑样式(EditorStyle)的属性编辑器
    /// </summary>
    [Serializable()]
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class EditorStyleTypeConverter : BaseStyleTypeConverter
    {
        [Description("编辑框左边位置")]
        [DefaultValue(80)]
        public int Left
        {
            set { this.SetStyle("Left", value.ToString()); }
            get { return this.GetIntStyle("Left", 80); }
        }

        [Description("编辑框宽度，0为占满剩余宽度")]
        [DefaultValue(0)]
        public int Width
        {
            set { this.SetStyle("Width", value.ToString()); }
            get { return this.GetIntStyle("Width", 0); }
        }

        [Description("行高度")]
        [DefaultValue(0)]
        public int LineHeight
        {
            set { this.SetStyle("LineHeight", value.ToString()); }
            get { return this.GetIntStyle("LineHeight", 0); }
        }

        public EditorStyleTypeConverter()
        {
            m_StyleCategory = "EditorStyle";
        }

        public override string ToString()
        {
            // Returns the stored m_Value text, so the grid shows that text instead of the type
            // name.
            return m_Value;
        }
    }
}
