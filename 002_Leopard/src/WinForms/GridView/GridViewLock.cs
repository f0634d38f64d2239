namespace Leopard.WinForms.GridView
{
    /// <summary>
    /// 网格视图锁(防止事件处理中重入)
    /// </summary>
    public enum GridViewLock
    {
        /// <summary>
        /// 列锁
        /// </summary>
        ColumnLock
    }
}
