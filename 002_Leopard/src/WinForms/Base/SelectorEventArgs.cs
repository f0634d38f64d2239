/*
 * Event data naming the selector that made a choice, so handlers can read its selected data.
 */
using System;

namespace Leopard.WinForms.Base
{
    /// <summary>
    /// 选择器选择事件参数
    /// </summary>
    public class SelectorEventArgs : EventArgs
    {
        /// <summary>
        /// 发生选择的选择器
        /// </summary>
        public BaseLeopardSelector Selector;

        public SelectorEventArgs(BaseLeopardSelector selector)
        {
            Selector = selector;
        }
    }
}
