namespace Leopard.WinForms.FormEditor.Designer
{
    /// <summary>
    /// 数据源单元(DataSource元素)，子单元为实体
    /// </summary>
    public class FormEditorDataSourceItem : FormEditorBaseContainerItem
    {
    }
}
