/*
 * Designer item for a LeopardButton. The constructor tags the item type, and UpdateControl copies
 * Name, Text, OrderNo and RightCode from the item onto the bound button.
 */
using System.Windows.Forms;
using System.ComponentModel;

namespace Leopard.WinForms.Base.Designer
{
    internal class LeopardButtonPanelButtonItem : LeopardButtonPanelBaseItem
    {
        public LeopardButtonPanelButtonItem(Control control)
            : base(control)
        {
            m_ItemType = LeopardButtonPanelItemType.LeopardButton;
        }

        public override void UpdateControl()
        {
            // The bound control must be a LeopardButton, or the cast gives null and the next line
            // throws.
            LeopardButton button = m_BingdingControl as LeopardButton;
            button.Name = this.Name;
            button.Text = this.Text;
            button.OrderNo = this.OrderNo;
            button.RightCode = this.RightCode;

        }
    
    }
}
