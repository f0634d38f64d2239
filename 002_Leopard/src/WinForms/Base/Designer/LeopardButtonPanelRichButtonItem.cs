/*
 * Designer item for a LeopardRichButton. It adds a ButtonText property, separate from Text, that
 * is edited in the designer. UpdateControl copies Name, Text, ButtonText, OrderNo and RightCode
 * onto the bound control.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;

namespace Leopard.WinForms.Base.Designer
{
    internal class LeopardButtonPanelRichButtonItem : LeopardButtonPanelBaseItem
    {
        protected string m_ButtonText;
        [Category("行为"), Description("按钮文本")]
        public string ButtonText
        {
            get
            {
                return m_ButtonText;
            }
            set
            {
                m_ButtonText = value;
            }
        }

        public LeopardButtonPanelRichButtonItem(Control control)
            : base(control)
        {
            m_ItemType = LeopardButtonPanelItemType.LeopardRichButton;
        }

        public override void UpdateControl()
        {
            // The bound control must be a LeopardRichButton, or the cast gives null and the next
            // line throws.
            LeopardRichButton button = m_BingdingControl as LeopardRichButton;
            button.Name = this.Name;
            button.Text = this.Text;
            button.ButtonText = this.ButtonText;
            // Writes the control's current OrderNo and the item's new value before overwriting it.
            // Debug.WriteLine is compiled only in DEBUG builds.
            System.Diagnostics.Debug.WriteLine(String.Format("{0:D}-{1:D}", button.OrderNo, OrderNo));
            button.OrderNo = this.OrderNo;
            button.RightCode = this.RightCode;

        }
    
    }
}
