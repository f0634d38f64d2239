/*
 * Designer item for a numeric column; it adds DecimalLength, which reads as 2 when the attribute
 * is not set.
 */
using System.ComponentModel;

namespace Leopard.WinForms.GridView.Designer
{
    /// <summary>
    /// 数字列单元(Numeric元素)
    /// </summary>
    public class GridViewNumericColumnItem : GridViewBaseColumnItem
    {
        [Category("模型"), Description("小数位数")]
        public int DecimalLength
        {
            get { return GetIntValue("DecimalLength", 2); }
            set { SetValue("DecimalLength", value.ToString()); }
        }
    }
}
