namespace SolroTia.Core
{
    /// <summary>
    /// 记录状态
    /// </summary>
    public enum ERecordStatus
    {
        /// <summary>
        /// 正常
        /// </summary>
        Status_Normal = 1,
        /// <summary>
        /// 撤消
        /// </summary>
        Status_Cancel = 2
    }
}
