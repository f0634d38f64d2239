/*
 * Ties a click source and an optional shortcut key to a method on a target object, which is found
 * by name and called through reflection. The constructor subscribes to the bound object's click
 * event, and ProcessCmdKey handles keys forwarded from outside. Both paths pass through the
 * Enabled gate and end in InvokeMethod, which looks the method up again on each call.
 */
using System;
using System.Reflection;
using System.Windows.Forms;

using Leopard.Util;

namespace Leopard.WinForms.Base
{
    /// <summary>
    /// 事件绑定项:把按钮/菜单的点击和快捷键绑定到目标对象的方法
    /// </summary>
    public class EventBindingItem
    {
        private object m_BindingTarget;
        private string m_BindingName;
        private Keys m_FastKey;
        private object m_BindingObject;
        private string m_MethodName;
        private bool m_Enabled = true;

        public EventBindingItem(object BindingTarget, string BindingName, Keys FastKey, object BindingObject, string MethodName)
        {
            m_BindingTarget = BindingTarget;
            m_BindingName = BindingName;
            m_FastKey = FastKey;
            m_BindingObject = BindingObject;
            m_MethodName = MethodName;

            // Only the first matching type is subscribed, so an object is wired once. An object of
            // any other type gets no click binding and can fire only through the shortcut key.
            if (BindingObject is LeopardRichButton)
            {
                ((LeopardRichButton)BindingObject).ClickEvent += new LeopardRichButtonClickEventHandler(BindingObject_Click);
            }
            else if (BindingObject is ToolStripItem)
            {
                ((ToolStripItem)BindingObject).Click += new EventHandler(BindingObject_Click);
            }
            else if (BindingObject is Control)
            {
                ((Control)BindingObject).Click += new EventHandler(BindingObject_Click);
            }
        }

        /// <summary>
        /// 是否可用，同时设置绑定对象的可用状态
        /// </summary>
        public bool Enabled
        {
            get { return m_Enabled; }
            set
            {
                m_Enabled = value;
                // m_Enabled gates both invocation paths even when the bound object is neither kind
                // and keeps its own enabled state.
                if (m_BindingObject is Control) ((Control)m_BindingObject).Enabled = value;
                else if (m_BindingObject is ToolStripItem) ((ToolStripItem)m_BindingObject).Enabled = value;
            }
        }

        /// <summary>
        /// 处理快捷键:按下绑定的快捷键时调用方法
        /// </summary>
        public void ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // keyData includes modifier bits, so Ctrl+S matches only an m_FastKey of Keys.Control
            // | Keys.S. Keys.None turns the shortcut off.
            if (m_Enabled && m_FastKey != Keys.None && keyData == m_FastKey)
            {
                InvokeMethod();
            }
        }

        private void BindingObject_Click(object sender, EventArgs e)
        {
            if (m_Enabled) InvokeMethod();
        }

        /// <summary>
        /// 调用目标方法:无参数，或(object sender, EventArgs e)
        /// </summary>
        private void InvokeMethod()
        {
            // Non-public methods are included, so a private handler on a form can be bound. A
            // missing name is logged with the binding name and nothing is thrown.
            MethodInfo method = m_BindingTarget.GetType().GetMethod(m_MethodName,
                BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (method == null)
            {
                LeopardLog.Error(string.Format("事件绑定[{0:S}]的方法[{1:S}]不存在", m_BindingName, m_MethodName));
                return;
            }
            // A two-parameter method receives the bound button or menu item as sender, plus
            // EventArgs.Empty. For any other parameter count a null argument array is passed.
            object[] arguments = method.GetParameters().Length == 2 ? new object[] { m_BindingObject, EventArgs.Empty } : null;
            method.Invoke(m_BindingTarget, arguments);
        }
    }
}
