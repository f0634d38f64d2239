namespace Leopard.WinForms.GridView
{
    /// <summary>
    /// 网格视图列选择器的选择事件处理器
    /// </summary>
    public delegate void GridViewSelectorEventHandler(object sender, GridViewSelectorEventArgs e);
}
