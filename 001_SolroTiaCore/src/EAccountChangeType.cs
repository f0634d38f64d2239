namespace SolroTia.Core
{
    /// <summary>
    /// 账户款项变动类型
    /// </summary>
    public enum EAccountChangeType
    {
        /// <summary>
        /// 增加
        /// </summary>
        AccountChange_Add = 1
    }
}
