/*
 * Designer item for a tree dictionary column; it adds the TreeCode attribute to the common column
 * properties.
 */
using System.ComponentModel;

namespace Leopard.WinForms.GridView.Designer
{
    /// <summary>
    /// 树字典列单元(Tree元素)
    /// </summary>
    public class GridViewTreeColumnItem : GridViewBaseColumnItem
    {
        [Category("模型"), Description("树字典编码")]
        public string TreeCode
        {
            get { return GetValue("TreeCode"); }
            set { SetValue("TreeCode", value); }
        }
    }
}
