namespace SolroTia.PSIF.Core
{
    /// <summary>
    /// 仓库状态
    /// </summary>
    public enum EWarehouseStatus
    {
        /// <summary>正常</summary>
        Normal = 1,
    }
}
