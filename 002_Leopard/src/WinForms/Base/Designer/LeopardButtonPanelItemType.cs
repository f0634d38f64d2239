namespace Leopard.WinForms.Base.Designer
{
    /// <summary>
    /// 按钮面板项目类型
    /// </summary>
    public enum LeopardButtonPanelItemType
    {
        /// <summary>
        /// 普通按钮
        /// </summary>
        LeopardButton,
        /// <summary>
        /// 图文按钮
        /// </summary>
        LeopardRichButton,
        /// <summary>
        /// 分割按钮
        /// </summary>
        LeopardSplitButton
    }
}
