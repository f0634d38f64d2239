/*
 * Designer item for a dictionary column; it adds the DictCode attribute to the common column
 * properties.
 */
using System.ComponentModel;

namespace Leopard.WinForms.GridView.Designer
{
    /// <summary>
    /// 字典列单元(Dict元素)
    /// </summary>
    public class GridViewDictColumnItem : GridViewBaseColumnItem
    {
        [Category("模型"), Description("字典编码")]
        public string DictCode
        {
            get { return GetValue("DictCode"); }
            set { SetValue("DictCode", value); }
        }
    }
}
