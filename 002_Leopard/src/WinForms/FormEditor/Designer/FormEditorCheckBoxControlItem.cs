namespace Leopard.WinForms.FormEditor.Designer
{
    /// <summary>
    /// 复选框单元(CheckBox元素)
    /// </summary>
    public class FormEditorCheckBoxControlItem : FormEditorBaseEditorControlItem
    {
    }
}
