/*
 * Base window that adds an opt-in maximize for MDI children. It also lets worker threads hand a
 * coded message with a Hashtable of values to the form's UI thread, where a derived form handles
 * it by overriding OnReceiveThreadMessage.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;

namespace Leopard.WinForms.Base
{
    /// <summary>
    /// Leopard窗体基类
    /// </summary>
    public class BaseLeopardForm : Form
    {
        /// <summary>
        /// 窗体编码，用于窗体权限管理
        /// </summary>
        public const string TransCode = "BaseLeopardForm";

        /// <summary>
        /// 线程消息委托
        /// </summary>
        protected delegate void ThreadMessageDelegate(int MessageCode, Hashtable Values);

        private bool m_CanMaximize = false;

        /// <summary>
        /// 作为MDI子窗体打开时是否最大化显示
        /// </summary>
        [Category("Behavior"), Description("作为MDI子窗体打开时是否最大化显示"), DefaultValue(false)]
        public bool CanMaximize
        {
            get { return m_CanMaximize; }
            set { m_CanMaximize = value; }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // This runs in OnLoad after the base Load handlers and only for MDI children, so a
            // standalone form ignores CanMaximize.
            if (m_CanMaximize && IsMdiChild)
            {
                WindowState = FormWindowState.Maximized;
            }
        }

        /// <summary>
        /// 关闭窗体
        /// </summary>
        protected virtual void OnClose()
        {
            Close();
        }

        /// <summary>
        /// 其他线程向窗体发送消息，在界面线程中调用OnReceiveThreadMessage
        /// </summary>
        /// <param name="MessageCode">消息代码</param>
        /// <param name="Values">消息参数</param>
        public void InvokeSendThreadMessage(int MessageCode, Hashtable Values)
        {
            if (IsDisposed) return;
            if (InvokeRequired)
            {
                // BeginInvoke needs a window handle, so a message sent before the handle exists,
                // or after disposal above, is dropped silently.
                if (!IsHandleCreated) return;
                // Posts without waiting, so the handler runs later on the UI thread. It gets the
                // same Hashtable object, so later changes by the sender are visible to it.
                BeginInvoke(new ThreadMessageDelegate(OnReceiveThreadMessage), new object[] { MessageCode, Values });
            }
            else
            {
                // On the UI thread the handler runs synchronously before this method returns.
                OnReceiveThreadMessage(MessageCode, Values);
            }
        }

        /// <summary>
        /// 接收线程消息
        /// </summary>
        /// <param name="MessageCode">消息代码</param>
        /// <param name="Values">消息参数</param>
        protected virtual void OnReceiveThreadMessage(int MessageCode, Hashtable Values)
        {
        }
    }
}
