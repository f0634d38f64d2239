using Leopard.Data;

namespace Leopard.Util
{
    /// <summary>
    /// 线程观察者接口:任务线程通过它向界面发送消息与控制通知
    /// </summary>
    public interface IThreadObserver
    {
        /// <summary>
        /// 线程发送消息通知
        /// </summary>
        /// <param name="MessageContent">消息内容</param>
        /// <param name="NewLine">新行标识</param>
        void InvokeSendThreadNotify(string MessageContent, bool NewLine);

        /// <summary>
        /// 线程发送控制通知(1开始,7终止,8完成,9错误)
        /// </summary>
        /// <param name="ControlCode">控制代码</param>
        /// <param name="Return">线程返回结果</param>
        void InvokeSendThreadControl(int ControlCode, LeopardReturn Return);
    }
}
