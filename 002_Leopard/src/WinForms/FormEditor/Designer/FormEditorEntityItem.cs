/*
 * Designer item for an Entity element of a data source, exposing its entity class name under the
 * key EntityName through the inherited GetValue and SetValue.
 */
using System.ComponentModel;

namespace Leopard.WinForms.FormEditor.Designer
{
    /// <summary>
    /// 数据源中的实体单元(Entity元素)
    /// </summary>
    public class FormEditorEntityItem : FormEditorBaseControlItem
    {
        /// <summary>
        /// 实体类名
        /// </summary>
        [Category("模型"), Description("实体类名，如Leopard.Data.LPD_ExpressFee")]
        public string EntityName
        {
            get { return GetValue("EntityName"); }
            set { SetValue("EntityName", value); }
        }
    }
}
