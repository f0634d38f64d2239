namespace Leopard.WinForms.GridView.Designer
{
    /// <summary>
    /// 文本列单元(TextBox元素)
    /// </summary>
    public class GridViewTextBoxColumnItem : GridViewBaseColumnItem
    {
    }
}
