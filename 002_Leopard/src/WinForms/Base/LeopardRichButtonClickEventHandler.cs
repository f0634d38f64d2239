using System;

namespace Leopard.WinForms.Base
{
    /// <summary>
    /// 图文按钮点击事件处理器
    /// </summary>
    public delegate void LeopardRichButtonClickEventHandler(object sender, EventArgs e);
}
