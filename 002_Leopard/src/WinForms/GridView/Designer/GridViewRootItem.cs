namespace Leopard.WinForms.GridView.Designer
{
    /// <summary>
    /// 网格视图布局文件的根单元(GridView元素)
    /// </summary>
    public class GridViewRootItem : GridViewBaseContainerItem
    {
    }
}
