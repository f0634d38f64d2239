namespace SolroTia.PSIF.Core
{
    /// <summary>
    /// 变动方向(取值与 SolroTia.Core.EAccountChangeType 一致：1增加，2减少)
    /// </summary>
    public enum InOutChangeTypeDefine
    {
        /// <summary>增加</summary>
        In = 1,
    }
}
