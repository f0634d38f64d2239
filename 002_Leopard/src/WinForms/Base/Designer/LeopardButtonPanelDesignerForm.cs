/*
 * Dialog that edits the buttons of a LeopardButtonPanel. LoadForm wraps each supported button in
 * an item and lists it, and choosing a list entry shows that item in the property grid. The save
 * button writes every item back to its button and closes with OK.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using Leopard.Data;

namespace Leopard.WinForms.Base.Designer
{
    /// <summary>
    /// 按钮面板设计器窗口:列出面板中的按钮，编辑后写回
    /// </summary>
    public class LeopardButtonPanelDesignerForm : Form
    {
        private ListBox lstItems;
        private PropertyGrid propertyGrid1;
        private Button btnSave;
        private LeopardButtonPanel m_ButtonPanel;

        public LeopardButtonPanelDesignerForm()
        {
            lstItems = new ListBox();
            lstItems.SetBounds(10, 10, 220, 400);
            lstItems.SelectedIndexChanged += new EventHandler(lstItems_SelectedIndexChanged);

            propertyGrid1 = new PropertyGrid();
            propertyGrid1.SetBounds(240, 10, 280, 400);

            btnSave = new Button();
            btnSave.Text = "保存并关闭";
            btnSave.SetBounds(430, 420, 90, 26);
            btnSave.Click += new EventHandler(btnSave_Click);

            Controls.AddRange(new Control[] { lstItems, propertyGrid1, btnSave });
            ClientSize = new Size(530, 456);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            Text = "按钮面板设计器";
        }

        /// <summary>
        /// 载入按钮面板中的按钮
        /// </summary>
        public LeopardReturn LoadForm(LeopardButtonPanel ButtonPanel)
        {
            LeopardReturn ret = new LeopardReturn();
            // A null panel returns an error and leaves the current list as it was.
            if (ButtonPanel == null) return ret.ReturnError("按钮面板不存在");

            m_ButtonPanel = ButtonPanel;
            // Clears the list first, so each call shows only the given panel's buttons.
            lstItems.Items.Clear();
            // Children are listed in the panel's Controls order; controls of other types are not
            // listed, so they are never written back.
            foreach (Control control in ButtonPanel.Controls)
            {
                if (control is LeopardButton) lstItems.Items.Add(new LeopardButtonPanelButtonItem(control));
                else if (control is LeopardRichButton)
                {
                    LeopardButtonPanelRichButtonItem item = new LeopardButtonPanelRichButtonItem(control);
                    // ButtonText is copied here because the shared item constructor reads only
                    // name, text, order number and right code.
                    item.ButtonText = ((LeopardRichButton)control).ButtonText;
                    lstItems.Items.Add(item);
                }
                else if (control is LeopardSplitButton) lstItems.Items.Add(new LeopardButtonPanelSplitButtonItem(control));
            }
            // Selecting the first entry raises SelectedIndexChanged, which fills the property grid
            // at once.
            if (lstItems.Items.Count > 0) lstItems.SelectedIndex = 0;

            return ret.ReturnSuccess();
        }

        private void lstItems_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The grid edits the item object, not the button, so edits reach the panel only on
            // save, and closing the form another way leaves them unapplied.
            propertyGrid1.SelectedObject = lstItems.SelectedItem;
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            // Every item is written back, whether or not it was edited.
            foreach (LeopardButtonPanelBaseItem item in lstItems.Items)
            {
                item.UpdateControl();
            }
            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
