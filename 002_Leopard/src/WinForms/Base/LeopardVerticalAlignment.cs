namespace Leopard.WinForms.Base
{
    /// <summary>
    /// 垂直对齐方式
    /// </summary>
    public enum LeopardVerticalAlignment
    {
        /// <summary>
        /// 顶端对齐
        /// </summary>
        Top,
        /// <summary>
        /// 居中
        /// </summary>
        Middle,
        /// <summary>
        /// 底端对齐
        /// </summary>
        Bottom
    }
}
