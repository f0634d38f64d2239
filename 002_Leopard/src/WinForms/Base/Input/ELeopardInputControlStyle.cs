namespace Leopard.WinForms.Base.Input
{
    /// <summary>
    /// 输入控件外观
    /// </summary>
    public enum ELeopardInputControlStyle
    {
        /// <summary>
        /// 带边框的文本框
        /// </summary>
        TextBox,
        /// <summary>
        /// 无边框，底部一条横线
        /// </summary>
        BottomLine
    }
}
