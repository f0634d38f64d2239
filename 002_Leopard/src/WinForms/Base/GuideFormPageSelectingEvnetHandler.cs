namespace Leopard.WinForms.Base
{
    /// <summary>
    /// 导航窗体页面选择事件处理器
    /// </summary>
    public delegate void GuideFormPageSelectingEvnetHandler(object sender, GuideFormPageSelectingEventArgs e);
}
