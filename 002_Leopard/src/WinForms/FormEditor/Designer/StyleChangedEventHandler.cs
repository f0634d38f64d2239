namespace Leopard.WinForms.FormEditor.Designer
{
    /// <summary>
    /// 样式改变事件处理器
    /// </summary>
    public delegate void StyleChangedEventHandler(object sender, StyleChangedEventArgs e);
}
