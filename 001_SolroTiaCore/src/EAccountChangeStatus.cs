namespace SolroTia.Core
{
    /// <summary>
    /// 账户款项变动状态
    /// </summary>
    public enum EAccountChangeStatus
    {
        /// <summary>
        /// 正常
        /// </summary>
        AccountChangeStatus_Normal = 1,
        /// <summary>
        /// 撤消
        /// </summary>
        AccountChangeStatus_Cancel = 2
    }
}
