namespace Leopard.WinForms.GridView
{
    /// <summary>
    /// 网格视图列类型
    /// </summary>
    public enum EGridViewColumnType
    {
        /// <summary>
        /// 隐藏列
        /// </summary>
        Hide,
        /// <summary>
        /// 文本列
        /// </summary>
        TextBox,
        /// <summary>
        /// 复选列
        /// </summary>
        CheckBox,
        /// <summary>
        /// 字典列
        /// </summary>
        Dict,
        /// <summary>
        /// 树字典列
        /// </summary>
        Tree,
        /// <summary>
        /// 数字列
        /// </summary>
        Numeric,
        /// <summary>
        /// 金额列
        /// </summary>
        Amount
    }
}
