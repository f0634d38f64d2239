/*
 * Base designer item for one grid column, exposing its layout attributes as properties grouped for
 * a property grid. Each property reads and writes a string value by name. Numbers are therefore
 * stored as text and booleans as lowercase "true" or "false".
 */
using System.ComponentModel;

namespace Leopard.WinForms.GridView.Designer
{
    /// <summary>
    /// 列单元基类
    /// </summary>
    public class GridViewBaseColumnItem : GridViewBaseItem
    {
        [Category("行为"), Description("列名")]
        public string Name
        {
            get { return GetValue("Name"); }
            set { SetValue("Name", value); }
        }

        [Category("外观"), Description("列标题")]
        public string Header
        {
            get { return GetValue("Header"); }
            set { SetValue("Header", value); }
        }

        [Category("模型"), Description("数据名，为空时取列名")]
        public string DataName
        {
            get { return GetValue("DataName"); }
            set { SetValue("DataName", value); }
        }

        [Category("模型"), Description("数据类型:Int、String、Double、DateTime、Float")]
        public string DataType
        {
            get { return GetValue("DataType"); }
            set { SetValue("DataType", value); }
        }

        [Category("外观"), Description("列宽度")]
        public int Width
        {
            get { return GetIntValue("Width"); }
            set { SetValue("Width", value.ToString()); }
        }

        [Category("行为"), Description("是否只读")]
        public bool ReadOnly
        {
            get { return GetBooleanValue("ReadOnly"); }
            // ToString of a bool yields "True" or "False", so the text is lowered before it is
            // stored.
            set { SetValue("ReadOnly", value.ToString().ToLower()); }
        }

        [Category("行为"), Description("是否参与合计")]
        public bool SummaryFlag
        {
            get { return GetBooleanValue("SummaryFlag"); }
            set { SetValue("SummaryFlag", value.ToString().ToLower()); }
        }

        public override string GetText()
        {
            // Labels the item by its type, adding the name in brackets when one is set, e.g. type
            // Numeric and name Amount give Numeric[Amount].
            string text = ItemType;
            if (Name != string.Empty) text += string.Format("[{0:S}]", Name);
            return text;
        }
    }
}
