namespace Leopard.WinForms.FormEditor.Designer
{
    /// <summary>
    /// 数据绑定单元(DataBinding元素)，子单元为数据项
    /// </summary>
    public class FormEditorDataBindingItem : FormEditorBaseContainerItem
    {
    }
}
