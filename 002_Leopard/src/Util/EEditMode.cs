namespace Leopard.Util
{
    /// <summary>
    /// 编辑模式(新增的几个名称同值，修改的几个名称同值)
    /// </summary>
    public enum EEditMode
    {
        /// <summary>
        /// 新增
        /// </summary>
        Add = 1,
        /// <summary>
        /// 新增
        /// </summary>
        New = Add,
        /// <summary>
        /// 新增(插入)
        /// </summary>
        Insert = Add,
        /// <summary>
        /// 新增
        /// </summary>
        eAdd = Add,
        /// <summary>
        /// 修改
        /// </summary>
        Edit = 2,
        /// <summary>
        /// 修改
        /// </summary>
        eEdit = Edit
    }
}
