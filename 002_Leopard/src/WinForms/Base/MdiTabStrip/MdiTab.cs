/*
 * A tool strip button standing for one MDI child form, whose caption follows the form's Text
 * through TextChanged.
 */
using System;
using System.Windows.Forms;

namespace Leopard.WinForms.Base.MdiTabStrip
{
    /// <summary>
    /// MDI标签条上的一个标签，对应一个MDI子窗体
    /// </summary>
    public class MdiTab : ToolStripButton
    {
        private Form m_Form;

        public MdiTab(Form form)
        {
            m_Form = form;
            Text = form.Text;
            // Through this subscription, the form holds a reference to the tab for as long as the
            // form lives.
            form.TextChanged += new EventHandler(Form_TextChanged);
        }

        /// <summary>
        /// 标签对应的窗体
        /// </summary>
        public Form Form
        {
            get { return m_Form; }
        }

        private void Form_TextChanged(object sender, EventArgs e)
        {
            Text = m_Form.Text;
        }
    }
}
