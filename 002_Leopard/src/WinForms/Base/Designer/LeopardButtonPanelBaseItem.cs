/*
 * Wraps one button of a button panel as an object a PropertyGrid can edit. The constructor copies
 * name, text, order number and right code from the control, and UpdateControl is the hook that
 * writes edited values back to the bound control.
 */
using System.ComponentModel;
using System.Windows.Forms;

namespace Leopard.WinForms.Base.Designer
{
    /// <summary>
    /// 按钮面板设计器中的按钮项目基类:编辑属性后由UpdateControl写回绑定的按钮
    /// </summary>
    public class LeopardButtonPanelBaseItem
    {
        /// <summary>
        /// 项目类型
        /// </summary>
        protected LeopardButtonPanelItemType m_ItemType;
        /// <summary>
        /// 绑定的按钮控件
        /// </summary>
        protected Control m_BingdingControl;

        public LeopardButtonPanelBaseItem(Control control)
        {
            // The control is kept for UpdateControl; a null control throws on the next line.
            m_BingdingControl = control;
            Name = control.Name;
            Text = control.Text;
            // Only the three known button types supply OrderNo and RightCode; any other control
            // leaves them at 0 and null.
            if (control is LeopardButton)
            {
                OrderNo = ((LeopardButton)control).OrderNo;
                RightCode = ((LeopardButton)control).RightCode;
            }
            else if (control is LeopardRichButton)
            {
                OrderNo = ((LeopardRichButton)control).OrderNo;
                RightCode = ((LeopardRichButton)control).RightCode;
            }
            else if (control is LeopardSplitButton)
            {
                OrderNo = ((LeopardSplitButton)control).OrderNo;
                RightCode = ((LeopardSplitButton)control).RightCode;
            }
        }

        /// <summary>
        /// 项目类型
        /// </summary>
        [Category("行为"), Description("按钮类型")]
        public LeopardButtonPanelItemType ItemType
        {
            // Read-only in the grid; it keeps the enum's default unless a derived class assigns
            // m_ItemType.
            get { return m_ItemType; }
        }

        /// <summary>
        /// 名称
        /// </summary>
        [Category("行为"), Description("名称")]
        public string Name { get; set; }

        /// <summary>
        /// 文本
        /// </summary>
        [Category("行为"), Description("文本")]
        public string Text { get; set; }

        /// <summary>
        /// 排列序号
        /// </summary>
        [Category("行为"), Description("排列序号")]
        public int OrderNo { get; set; }

        /// <summary>
        /// 权限代码
        /// </summary>
        [Category("行为"), Description("权限代码")]
        public string RightCode { get; set; }

        /// <summary>
        /// 把属性写回绑定的按钮
        /// </summary>
        public virtual void UpdateControl()
        {
        }

        public override string ToString()
        {
            // The designer's list box shows this text for the item: the item type, then the name
            // in brackets.
            return string.Format("{0}[{1}]", m_ItemType, Name);
        }
    }
}
