/*
 * Adds a smart-tag entry to LeopardButtonPanel in the Windows Forms designer that opens a separate
 * designer form for the panel. The designer builds its action list once and caches it. The action
 * list also builds its items once, and its single item calls OpenInactiveTabEditor by name when
 * chosen.
 */
using System.ComponentModel;
using System.Windows.Forms.Design;
using System.ComponentModel.Design;
using System.Windows.Forms;
using Leopard.WinForms;
using System.Windows.Forms.Design.Behavior;
using Leopard.Data;

namespace Leopard.WinForms.Base.Designer
{
    public class LeopardButtonPanelDesigner
        : ControlDesigner
    {
        /// <summary>
        /// Created on first access and reused for every later request from the designer host.
        /// </summary>
        private DesignerActionListCollection m_ActionLists = null;
        public override DesignerActionListCollection ActionLists
        {
            get
            {
                if (m_ActionLists == null)
                {
                    m_ActionLists = new DesignerActionListCollection();
                    m_ActionLists.Add(new LeopardButtonPanelDesignerActionList(this.Component));
                }

                return m_ActionLists;
            }
        }

        public override void Initialize(System.ComponentModel.IComponent component)
        {
            base.Initialize(component);
        }
    }

    public class LeopardButtonPanelDesignerActionList
        : DesignerActionList
    {
        private DesignerActionUIService _uiService = null;
        private DesignerActionItemCollection _actionItems = null;

        public LeopardButtonPanelDesignerActionList(IComponent component)
            : base(component)
        {
            _uiService = (DesignerActionUIService)GetService(typeof(DesignerActionUIService));
        }

        public override DesignerActionItemCollection GetSortedActionItems()
        {
            if (_actionItems == null)
            {
                _actionItems = new DesignerActionItemCollection();
                // The item is added only when a component is attached, and the cast in Editor
                // means that component must be a LeopardButtonPanel.
                if (this.Editor != null)
                {
                    // The designer calls the method named in this string through reflection, so
                    // renaming OpenInactiveTabEditor would break the smart-tag entry.
                    _actionItems.Add(new DesignerActionMethodItem(this, "OpenInactiveTabEditor", "打开设计器", "Appearance", "打开按钮集合面板设计器."));
                }
            }

            return _actionItems;
        }
        public LeopardButtonPanel Editor
        {
            get
            {
                return (LeopardButtonPanel)Component;
            }
        }

        private void OpenInactiveTabEditor()
        {
            LeopardButtonPanelDesignerForm editor = new LeopardButtonPanelDesignerForm();

            // The form is filled from the panel before it is shown; if that fails, the error is
            // displayed and no dialog opens.
            LeopardReturn ret = editor.LoadForm(Editor);
            if (ret.IsUnSuccess())
            {
                ret.ShowMessageBox();
                return;
            }

            // ShowDialog is modal, so the call returns only after the designer form is closed.
            editor.ShowDialog();
        }
    }
}
