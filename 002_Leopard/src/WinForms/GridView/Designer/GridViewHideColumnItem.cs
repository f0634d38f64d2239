namespace Leopard.WinForms.GridView.Designer
{
    /// <summary>
    /// 隐藏列单元(Hide元素)
    /// </summary>
    public class GridViewHideColumnItem : GridViewBaseColumnItem
    {
    }
}
