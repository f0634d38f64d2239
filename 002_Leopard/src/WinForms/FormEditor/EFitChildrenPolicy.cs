namespace Leopard.WinForms.FormEditor
{
    /// <summary>
    /// 按子控件调整大小的策略
    /// </summary>
    public enum EFitChildrenPolicy
    {
        /// <summary>
        /// 不调整
        /// </summary>
        None,
        /// <summary>
        /// 只缩小
        /// </summary>
        ShrinkOnly,
        /// <summary>
        /// 只放大
        /// </summary>
        StretchOnly,
        /// <summary>
        /// 缩小和放大
        /// </summary>
        Both
    }
}
