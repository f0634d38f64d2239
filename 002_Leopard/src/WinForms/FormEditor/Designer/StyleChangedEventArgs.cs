using System;

namespace Leopard.WinForms.FormEditor.Designer
{
    /// <summary>
    /// 样式改变事件参数
    /// </summary>
    public class StyleChangedEventArgs : EventArgs
    {
        /// <summary>
        /// 样式类别(即XML属性名，如EditorStyle)
        /// </summary>
        public string StyleCategory;
        /// <summary>
        /// 改变的样式名
        /// </summary>
        public string StyleName;
    }
}
