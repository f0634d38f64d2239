namespace Leopard.WinForms.GridView.Designer
{
    /// <summary>
    /// 合计单元(Summary元素)，存在时网格底部显示SummaryFlag列的合计
    /// </summary>
    public class GridViewSummaryItem : GridViewBaseItem
    {
    }
}
