namespace Leopard.WinForms.FormEditor.Designer
{
    /// <summary>
    /// 表单布局文件的根单元(FormEditor元素)
    /// </summary>
    public class FormEditorRootItem : FormEditorBaseContainerItem
    {
    }
}
