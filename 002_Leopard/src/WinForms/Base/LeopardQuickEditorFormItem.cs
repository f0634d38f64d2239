/*
 * Pairs a caption label with a TextBox for one field of LeopardQuickEditorForm. Once Index is set,
 * DoLayout sizes both controls from the form's metrics, adds them to the form and returns the row
 * rectangle.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Leopard.WinForms.Base
{
    /// <summary>
    /// 快速编辑窗口的一个编辑项:标题标签和文本框
    /// </summary>
    public class LeopardQuickEditorFormItem
    {
        private LeopardQuickEditorForm m_Form;
        private Label m_Label;
        private TextBox m_TextBox;

        /// <summary>
        /// 编辑项代码
        /// </summary>
        public string Code;
        /// <summary>
        /// 编辑项在窗口中的序号
        /// </summary>
        public int Index;

        /// <summary>
        /// The controls are only created here; they are added to the form in DoLayout.
        /// </summary>
        public LeopardQuickEditorFormItem(LeopardQuickEditorForm Form, string Code, string Title, string DefaultText)
        {
            m_Form = Form;
            this.Code = Code;

            m_Label = new Label();
            m_Label.Text = Title;
            m_Label.TextAlign = ContentAlignment.MiddleRight;

            m_TextBox = new TextBox();
            m_TextBox.Text = DefaultText;
        }

        /// <summary>
        /// 输入的文本
        /// </summary>
        public string Text
        {
            get { return m_TextBox.Text; }
        }

        /// <summary>
        /// 按序号布置在编辑面板中，返回占用的区域
        /// </summary>
        public Rectangle DoLayout()
        {
            Size itemSize = m_Form.ItemSize;
            Size textBoxSize = m_Form.TextBoxSize;
            // Rows stack by Index: with MyMargin 10 and an item height of 30, Index 2 starts at y
            // = 70.
            int top = m_Form.MyMargin + Index * itemSize.Height;

            // The label fills the row to the left of the text box, less a 5-pixel gap, and its
            // right-aligned text sits next to the box.
            m_Label.SetBounds(m_Form.MyMargin, top, itemSize.Width - textBoxSize.Width - 5, itemSize.Height);
            m_TextBox.SetBounds(m_Form.MyMargin + itemSize.Width - textBoxSize.Width, top + (itemSize.Height - textBoxSize.Height) / 2,
                textBoxSize.Width, textBoxSize.Height);
            // TabIndex follows Index, so Tab moves down the rows.
            m_TextBox.TabIndex = Index;

            m_Form.AddEditorControl(m_Label);
            m_Form.AddEditorControl(m_TextBox);

            return new Rectangle(m_Form.MyMargin, top, itemSize.Width, itemSize.Height);
        }
    }
}
