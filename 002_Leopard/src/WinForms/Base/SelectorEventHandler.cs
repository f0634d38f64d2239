namespace Leopard.WinForms.Base
{
    /// <summary>
    /// 选择器选择事件处理器
    /// </summary>
    public delegate void SelectorEventHandler(object sender, SelectorEventArgs e);
}
