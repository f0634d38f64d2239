namespace Leopard.WinForms.FormEditor
{
    /// <summary>
    /// 表单数据项的数据类型
    /// </summary>
    public enum EFormEditorDataType
    {
        /// <summary>
        /// 未指定，不转换
        /// </summary>
        Empty,
        /// <summary>
        /// 整数
        /// </summary>
        Int,
        /// <summary>
        /// 双精度
        /// </summary>
        Double,
        /// <summary>
        /// 浮点
        /// </summary>
        Float,
        /// <summary>
        /// 日期时间
        /// </summary>
        DateTime,
        /// <summary>
        /// 字符串
        /// </summary>
        String
    }
}
