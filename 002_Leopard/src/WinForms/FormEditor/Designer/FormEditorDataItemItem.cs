/*
 * Describes a data item element for the designer. Five string properties are each read and written
 * under a key of their own name through the inherited GetValue and SetValue, and all are grouped
 * under one property-grid category. GetText builds the label shown for the item from its item type
 * and binding name.
 */
using System.ComponentModel;

namespace Leopard.WinForms.FormEditor.Designer
{
    /// <summary>
    /// 数据项单元(DataItem元素)
    /// </summary>
    public class FormEditorDataItemItem : FormEditorBaseItem
    {
        /// <summary>
        /// 绑定名
        /// </summary>
        [Category("模型"), Description("绑定名，Default为编辑控件的值")]
        public string DataBindingName
        {
            get { return GetValue("DataBindingName"); }
            set { SetValue("DataBindingName", value); }
        }

        /// <summary>
        /// 数据提供者类型
        /// </summary>
        [Category("模型"), Description("数据提供者类型:Entity或Individual")]
        public string DataProviderType
        {
            get { return GetValue("DataProviderType"); }
            set { SetValue("DataProviderType", value); }
        }

        /// <summary>
        /// 实体名
        /// </summary>
        [Category("模型"), Description("数据源中的实体名")]
        public string EntityName
        {
            get { return GetValue("EntityName"); }
            set { SetValue("EntityName", value); }
        }

        /// <summary>
        /// 数据名
        /// </summary>
        [Category("模型"), Description("实体字段名或私有变量名")]
        public string DataName
        {
            get { return GetValue("DataName"); }
            set { SetValue("DataName", value); }
        }

        /// <summary>
        /// 数据类型
        /// </summary>
        [Category("模型"), Description("数据类型:Int、Double、Float、DateTime、String")]
        public string DataType
        {
            get { return GetValue("DataType"); }
            set { SetValue("DataType", value); }
        }

        public override string GetText()
        {
            // The S format specifier has no effect on strings, so plain concatenation results; an
            // item type of DataItem with binding name Default gives "DataItem[Default]".
            return string.Format("{0:S}[{1:S}]", ItemType, DataBindingName);
        }
    }
}
