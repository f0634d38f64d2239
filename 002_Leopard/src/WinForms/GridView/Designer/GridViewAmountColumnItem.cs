namespace Leopard.WinForms.GridView.Designer
{
    /// <summary>
    /// 金额列单元(Amount元素)
    /// </summary>
    public class GridViewAmountColumnItem : GridViewBaseColumnItem
    {
    }
}
