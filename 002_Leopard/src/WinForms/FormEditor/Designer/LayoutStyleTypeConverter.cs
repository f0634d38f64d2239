/*
 * Exposes layout settings as typed, grid-editable properties stored in the base style table under
 * the same names, so they also appear in the combined style text. Each getter returns a fixed
 * default until its property is set, and each setter raises StyleChanged with the "LayoutStyle"
 * category.
 */
using System;
using System.ComponentModel;


namespace Leopard.WinForms.FormEditor.Designer
{
    [Serializable()]
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class LayoutStyleTypeConverter : BaseStyleTypeConverter
    {
        [Description("控件类型")]
        [TypeConverter(typeof(LayoutStyleControlTypeConverter))]
        [DefaultValue("Panel")]
        public string ControlType
        {
            set { this.SetStyle("ControlType", value); }
            get { return this.GetStyle("ControlType", "Panel"); }
        }


        [Description("位置")]
        [DefaultValue("Flow")]
        [TypeConverter(typeof(LayoutStylePostionConverter))]
        public string Position
        {
            set { this.SetStyle("Position", value); }
            get { return this.GetStyle("Position", "Flow"); }
        }
        [Description("标题")]
        [DefaultValue("")]
        public string Title
        {
            set { this.SetStyle("Title", value); }
            // Without a default, an unset title reads as an empty string.
            get { return this.GetStyle("Title"); }
        }
        [Description("行高度")]
        [DefaultValue(20)]
        public int LineHeight
        {
            set { this.SetStyle("LineHeight", value.ToString()); }
            // Numbers are stored as their decimal text; a stored value that does not parse returns
            // 0 rather than 20.
            get { return this.GetIntStyle("LineHeight", 20); }
        }
        [Description("列数目")]
        [DefaultValue(1)]
        public int ColumnCount
        {
            set { this.SetStyle("ColumnCount", value.ToString()); }
            get { return this.GetIntStyle("ColumnCount", 1); }
        }

        [Description("列宽度")]
        [DefaultValue(0)]
        public int ColumnWidth
        {
            set { this.SetStyle("ColumnWidth", value.ToString()); }
            get { return this.GetIntStyle("ColumnWidth", 0); }
        }



        public LayoutStyleTypeConverter()
        {
            m_StyleCategory = "LayoutStyle";
        }

        /// <summary>
        /// Shown as the collapsed summary in the property grid, e.g. "Panel,Flow" when nothing has
        /// been set.
        /// </summary>
        public override string ToString()
        {
            return string.Format("{0},{1}", ControlType, Position);
        }
    }
}
