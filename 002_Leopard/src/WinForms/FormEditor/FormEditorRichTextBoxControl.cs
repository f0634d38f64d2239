/*
 * Turns the text box item into a multi-line rich text box by overriding CreateEditor, with a
 * default item height of 60.
 */
using System;
using System.Windows.Forms;

using Leopard.Data;

namespace Leopard.WinForms.FormEditor
{
    /// <summary>
    /// 表单输入项——多行文本框，高度取控件高度
    /// </summary>
    public class FormEditorRichTextBoxControl : FormEditorTextBoxControl
    {
        public FormEditorRichTextBoxControl()
        {
        }

        public override int Height
        {
            get { return GetAttributeIntValue("Height", 60); }
            set { SetAttributeValue("Height", value); }
        }

        protected override TextBoxBase CreateEditor()
        {
            return new RichTextBox();
        }

        public override LeopardReturn DoLayout()
        {
            base.DoLayout();

            m_Editor.Top = 2;
            // The base centring is replaced: the editor is pinned 2 pixels from the top and
            // stretched, e.g. a panel 60 high gives a height of 56, never below 20. The header
            // moves to 4 to line up with the first line of text.
            m_Editor.Height = Math.Max(20, m_Panel.Height - 4);
            m_Header.Top = 4;

            return LeopardReturn.ReturnNewSccess();
        }
    }
}
