namespace Leopard.Data
{
    /// <summary>
    /// 数据类型
    /// </summary>
    public enum EDataType
    {
        /// <summary>
        /// 整数
        /// </summary>
        Int,
        /// <summary>
        /// 字符串
        /// </summary>
        String,
        /// <summary>
        /// 双精度浮点
        /// </summary>
        Double,
        /// <summary>
        /// 日期时间
        /// </summary>
        DateTime,
        /// <summary>
        /// 单精度浮点
        /// </summary>
        Float,
        /// <summary>
        /// 十进制数
        /// </summary>
        Decimal,
    }
}
