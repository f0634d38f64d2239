namespace Leopard.WinForms.GridView.Designer
{
    /// <summary>
    /// 下拉框列单元(ComboBox元素)
    /// </summary>
    public class GridViewComboBoxColumnItem : GridViewBaseColumnItem
    {
    }
}
