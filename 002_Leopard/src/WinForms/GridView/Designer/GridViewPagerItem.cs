/*
 * Designer item for the pager, whose PageSize reads as 20 rows when not set and is stored as text.
 */
using System.ComponentModel;

namespace Leopard.WinForms.GridView.Designer
{
    /// <summary>
    /// 分页单元(Pager元素)
    /// </summary>
    public class GridViewPagerItem : GridViewBaseItem
    {
        /// <summary>
        /// 每页行数
        /// </summary>
        [Category("行为"), Description("每页行数")]
        public int PageSize
        {
            get { return GetIntValue("PageSize", 20); }
            set { SetValue("PageSize", value.ToString()); }
        }
    }
}
