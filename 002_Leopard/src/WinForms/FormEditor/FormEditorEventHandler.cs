namespace Leopard.WinForms.FormEditor
{
    /// <summary>
    /// 编辑控件值改变事件处理器
    /// </summary>
    public delegate void EditorControlValueChangedEventHandler(object sender, EditorControlValueChangedEventArgs e);

    /// <summary>
    /// 私有变量值改变事件处理器
    /// </summary>
    public delegate void IndividualValueChangedEventHandler(object sender, IndividualValueChangedEventArgs e);

    /// <summary>
    /// 数据项值改变事件处理器
    /// </summary>
    public delegate void DataItemValueChangedEventHandler(object sender, DataItemValueChangedEventArgs e);
}
