/*
 * Adds a smart-tag entry to the FormEditor control in the Windows Forms designer that opens a
 * designer form for the control's form definition. When that definition changes, it calls
 * OpenFormEditor on the control again. As with the button panel designer, the action list and its
 * items are built once and cached.
 */
using System.ComponentModel;
using System.Windows.Forms.Design;
using System.ComponentModel.Design;
using System.Windows.Forms;
using Leopard.WinForms;
using System.Windows.Forms.Design.Behavior;
using Leopard.Data;

namespace Leopard.WinForms.FormEditor.Designer
{
    public class FormEditorDesigner
        : ControlDesigner
    {
        /// <summary>
        /// Built on first access and reused afterwards.
        /// </summary>
        private DesignerActionListCollection m_ActionLists = null;
        public override DesignerActionListCollection ActionLists
        {
            get
            {
                if (m_ActionLists == null)
                {
                    m_ActionLists = new DesignerActionListCollection();
                    m_ActionLists.Add(new FormEditorDesignerActionList(this.Component));
                }

                return m_ActionLists;
            }
        }

        public override void Initialize(System.ComponentModel.IComponent component)
        {
            base.Initialize(component);
        }
    }

    public class FormEditorDesignerActionList
        : DesignerActionList
    {
        private DesignerActionUIService _uiService = null;
        private DesignerActionItemCollection _actionItems = null;

        public FormEditorDesignerActionList(IComponent component) : base(component)
        {
            _uiService = (DesignerActionUIService)GetService(typeof(DesignerActionUIService));
        }

        public override DesignerActionItemCollection GetSortedActionItems()
        {
            if (_actionItems == null)
            {
                _actionItems = new DesignerActionItemCollection();
                if (this.Editor != null)
                {
                    // The string names the private method that the designer calls through
                    // reflection, so it must match OpenInactiveTabEditor exactly.
                    _actionItems.Add(new DesignerActionMethodItem(this, "OpenInactiveTabEditor", "打开设计器", "Appearance", "打开表单编辑设计器."));
                }
            }

            return _actionItems;
        }
        public FormEditor Editor
        {
            get
            {
                return (FormEditor)Component;
            }
        }

        private void OpenInactiveTabEditor()
        {
            FormEditorDesignerForm editor = new FormEditorDesignerForm();

            // The designer form loads by FormEditorCode rather than by the control itself, so that
            // code must already be set on the control.
            LeopardReturn ret = editor.LoadForm(this.Editor.FormEditorCode);
            if (ret.IsUnSuccess())
            {
                ret.ShowMessageBox();
                return;
            }

            editor.ShowDialog();
            // Only a changed definition leads to OpenFormEditor on the control, and errors from
            // that call are displayed but not passed back.
            if (editor.HasChanged())
            {
                ret = Editor.OpenFormEditor();
                if (ret.IsUnSuccess())
                    ret.ShowMessageBox();
            }
        }
    }
}
