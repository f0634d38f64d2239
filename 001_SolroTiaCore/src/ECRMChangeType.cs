namespace SolroTia.Core
{
    /// <summary>
    /// 会员积分变动类型
    /// </summary>
    public enum ECRMChangeType
    {
        /// <summary>
        /// 增加
        /// </summary>
        CRMChangeType_Increase = 1,
        /// <summary>
        /// 减少
        /// </summary>
        CRMChangeType_Decrease = 2,
        /// <summary>
        /// 消费
        /// </summary>
        CRMChangeType_Consume = 3
    }
}
