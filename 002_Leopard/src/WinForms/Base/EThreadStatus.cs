namespace Leopard.WinForms.Base
{
    /// <summary>
    /// 任务线程状态
    /// </summary>
    public enum EThreadStatus
    {
        /// <summary>
        /// 初始化
        /// </summary>
        Init,
        /// <summary>
        /// 运行中
        /// </summary>
        Run,
        /// <summary>
        /// 被用户终止
        /// </summary>
        Cancel,
        /// <summary>
        /// 运行完成
        /// </summary>
        Success,
        /// <summary>
        /// 运行错误
        /// </summary>
        Error
    }
}
