namespace Leopard.WinForms.Base
{
    /// <summary>
    /// 选择框选择事件处理器
    /// </summary>
    public delegate void SelectorBoxEventHandler(object sender, SelectorEventArgs e);
}
