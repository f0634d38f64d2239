/*
 * Designer item for a LeopardSplitButton. The constructor tags the item type, and UpdateControl
 * copies Name, Text, OrderNo and RightCode onto the bound control.
 */
using System.Windows.Forms;
using System.ComponentModel;

namespace Leopard.WinForms.Base.Designer
{
    internal class LeopardButtonPanelSplitButtonItem : LeopardButtonPanelBaseItem
    {
        public LeopardButtonPanelSplitButtonItem(Control control)
            : base(control)
        {
            m_ItemType = LeopardButtonPanelItemType.LeopardSplitButton;
        }

        public override void UpdateControl()
        {
            // The bound control must be a LeopardSplitButton, or the cast gives null and the next
            // line throws.
            LeopardSplitButton button = m_BingdingControl as LeopardSplitButton;
            button.Name = this.Name;
            button.Text = this.Text;
            button.OrderNo = this.OrderNo;
            button.RightCode = this.RightCode;
        }
    
    }
}
