namespace Leopard.WinForms.GridView.Designer
{
    /// <summary>
    /// 列集合单元(Columns元素)
    /// </summary>
    public class GridViewColumnsItem : GridViewBaseContainerItem
    {
    }
}
