namespace SolroTia.Core
{
    /// <summary>
    /// 会计科目变动类型
    /// </summary>
    public enum ESubjectChangeType
    {
        /// <summary>
        /// 变动生效
        /// </summary>
        OK = 1
    }
}
