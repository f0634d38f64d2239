namespace Leopard.WinForms.FormEditor
{
    /// <summary>
    /// 表单数据项的数据提供者类型
    /// </summary>
    public enum EFormEditorDataProviderType
    {
        /// <summary>
        /// 未指定
        /// </summary>
        Empty,
        /// <summary>
        /// 实体字段
        /// </summary>
        Entity,
        /// <summary>
        /// 私有变量
        /// </summary>
        Individual
    }
}
