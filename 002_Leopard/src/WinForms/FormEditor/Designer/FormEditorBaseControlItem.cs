/*
 * Adds a Name, Width and Height to an editor item, each stored as an attribute on the bound XML
 * element. Width and Height are read through GetIntValue, so a missing or non-numeric value gives
 * 0. GetText shows the item type, and adds the name in brackets when a name is set.
 */
using System.ComponentModel;

using Leopard.Util;

namespace Leopard.WinForms.FormEditor.Designer
{
    /// <summary>
    /// 基本数据库表单控件元素模型
    /// </summary>
    public class FormEditorBaseControlItem : FormEditorBaseContainerItem
    {
        /// <summary>
        /// 名称
        /// </summary>
        [Category("行为"), Description("名称")]
        public string Name
        {
            get { return GetValue("Name"); }
            set { SetValue("Name", value); }
        }

        /// <summary>
        /// 宽度
        /// </summary>
        [Category("外观"), Description("宽度")]
        public int Width
        {
            get { return GetIntValue("Width"); }
            // The value is written as decimal text, which GetIntValue parses back.
            set { SetValue("Width", value.ToString()); }
        }

        /// <summary>
        /// 高度
        /// </summary>
        [Category("外观"), Description("高度")]
        public int Height
        {
            get { return GetIntValue("Height"); }
            set { SetValue("Height", value.ToString()); }
        }

        public FormEditorBaseControlItem()
        {
        }

        public override string GetText()
        {
            string ret = ItemType;
            // For example, a TextBox element whose Name is txtCode displays as "TextBox[txtCode]";
            // without a name it shows just "TextBox".
            if (Name != string.Empty) ret += string.Format("[{0:S}]", Name);
            return ret;
        }

    }
}
