namespace Leopard.WinForms.FormEditor.Designer
{
    /// <summary>
    /// 日期框单元(DateTimePicker元素)
    /// </summary>
    public class FormEditorDateTimePickerControlItem : FormEditorBaseEditorControlItem
    {
    }
}
