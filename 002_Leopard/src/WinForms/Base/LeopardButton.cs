/*
 * A Button that carries two extra designer-visible settings, a sort position and a permission
 * code, without acting on either itself.
 */
using System.ComponentModel;
using System.Windows.Forms;

namespace Leopard.WinForms.Base
{
    /// <summary>
    /// 带排列序号和权限代码的按钮
    /// </summary>
    public class LeopardButton : Button
    {
        private int m_OrderNo = 0;
        private string m_RightCode = string.Empty;

        /// <summary>
        /// 在按钮面板中的排列序号
        /// </summary>
        [Category("Behavior"), Description("排列序号"), DefaultValue(0)]
        public int OrderNo
        {
            get { return m_OrderNo; }
            set { m_OrderNo = value; }
        }

        /// <summary>
        /// 权限代码，为空时不检查权限
        /// </summary>
        [Category("Behavior"), Description("权限代码"), DefaultValue("")]
        public string RightCode
        {
            get { return m_RightCode; }
            // Null is stored as an empty string, so readers can test RightCode.Length without a
            // null check.
            set { m_RightCode = value == null ? string.Empty : value; }
        }
    }
}
