namespace Leopard.Data
{
    /// <summary>
    /// 实体值变化事件处理器
    /// </summary>
    public delegate void EntityValueChangedEventHandler(object sender, EntityValueChangedEventArgs e);
}
