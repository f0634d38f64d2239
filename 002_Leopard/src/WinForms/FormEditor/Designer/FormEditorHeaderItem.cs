namespace Leopard.WinForms.FormEditor.Designer
{
    /// <summary>
    /// 表单头单元(Header元素)
    /// </summary>
    public class FormEditorHeaderItem : FormEditorBaseContainerItem
    {
    }
}
