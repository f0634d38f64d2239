namespace Leopard.WinForms.FormEditor.Designer
{
    /// <summary>
    /// 文本框单元(TextBox元素)
    /// </summary>
    public class FormEditorTextBoxControlItem : FormEditorBaseEditorControlItem
    {
    }
}
