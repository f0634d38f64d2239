namespace Leopard.WinForms.FormEditor.Designer
{
    /// <summary>
    /// 多行文本框单元(RichTextBox元素)
    /// </summary>
    public class FormEditorRichTextBoxControlItem : FormEditorBaseEditorControlItem
    {
    }
}
