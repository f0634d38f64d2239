using System;

using Leopard.WinForms.Base;

namespace Leopard.WinForms.GridView
{
    /// <summary>
    /// 网格视图列选择器的选择事件参数
    /// </summary>
    public class GridViewSelectorEventArgs : EventArgs
    {
        /// <summary>
        /// 行号
        /// </summary>
        public int RowIndex;
        /// <summary>
        /// 列名
        /// </summary>
        public string ColumnName;
        /// <summary>
        /// 选择器
        /// </summary>
        public BaseLeopardSelector Selector;
    }
}
