/*
 * The update steps the update thread reports to the window, Prepare through Finish, plus Failed.
 */
namespace Leopard.Update
{
    /// <summary>
    /// 更新控制码：更新线程通知窗口当前所处的步骤
    /// </summary>
    public enum EUpdateControlCode
    {
        Prepare,
        UpdateTableSchema,
        UpdateTableData,
        UpdateProgram,
        Finish,
        Failed
    }
}
