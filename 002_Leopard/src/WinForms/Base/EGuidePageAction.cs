namespace Leopard.WinForms.Base
{
    /// <summary>
    /// 导航页面动作
    /// </summary>
    public enum EGuidePageAction
    {
        /// <summary>
        /// 显示首页
        /// </summary>
        First,
        /// <summary>
        /// 下一页
        /// </summary>
        Forward,
        /// <summary>
        /// 上一页
        /// </summary>
        Back
    }
}
