/*
 * Shows the current choice of a pluggable selector in a read-only TextBox next to a small button;
 * the button, or a double-click on the text, opens the selector over this control. LoadSelectorBox
 * must run first to create the selector by type name. Until then, opening does nothing and value
 * reads return null or an empty string. When the selector reports a selection, the shown text is
 * refreshed from its text data and SelectBoxEvent is raised. The selector is disposed along with
 * this control.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using Leopard.Data;

namespace Leopard.WinForms.Base
{
    /// <summary>
    /// 选择框:显示选择结果的文本框和打开选择器的按钮
    /// </summary>
    public class LeopardSelectorBox : UserControl
    {
        private TextBox m_TextBox;
        private Button m_Button;
        private BaseLeopardSelector m_Selector;
        private bool m_ReadOnly;

        /// <summary>
        /// 选择事件
        /// </summary>
        public event SelectorBoxEventHandler SelectBoxEvent;

        public LeopardSelectorBox()
        {
            m_TextBox = new TextBox();
            // The text box stays read-only; its text is set only from the selector or cleared by
            // ResetControl.
            m_TextBox.ReadOnly = true;
            m_TextBox.BorderStyle = BorderStyle.None;
            m_TextBox.BackColor = SystemColors.Window;
            m_TextBox.DoubleClick += new EventHandler(OpenSelector);

            m_Button = new Button();
            m_Button.FlatStyle = FlatStyle.Flat;
            m_Button.FlatAppearance.BorderColor = SystemColors.ControlDark;
            m_Button.Paint += new PaintEventHandler(m_Button_Paint);
            // Kept out of the tab order, so Tab moves past the box instead of stopping on the
            // button.
            m_Button.TabStop = false;
            m_Button.Click += new EventHandler(OpenSelector);

            Controls.Add(m_TextBox);
            Controls.Add(m_Button);
            Size = new Size(200, 21);
            LayoutSelectorBox();
        }

        /// <summary>
        /// 选择器
        /// </summary>
        public BaseLeopardSelector Selector
        {
            get { return m_Selector; }
        }

        /// <summary>
        /// 是否只读，只读时不能打开选择器
        /// </summary>
        public bool ReadOnly
        {
            get { return m_ReadOnly; }
            set
            {
                m_ReadOnly = value;
                // Read-only disables the button, and OpenSelector also checks the flag, so a
                // double-click on the text cannot open the selector either.
                m_Button.Enabled = !value;
            }
        }

        /// <summary>
        /// 按类名创建选择器
        /// </summary>
        public LeopardReturn LoadSelectorBox(string SelectorType)
        {
            LeopardReturn ret = new LeopardReturn();
            // Failures are reported in the returned LeopardReturn rather than thrown. A failed
            // creation leaves m_Selector null.
            if (string.IsNullOrEmpty(SelectorType)) return ret.ReturnError("选择器类型为空");

            m_Selector = AssemblyClassFactory.CreateSelector(SelectorType);
            if (m_Selector == null) return ret.ReturnError(string.Format("创建选择器[{0:S}]失败", SelectorType));

            m_Selector.SelectEvent += new SelectorEventHandler(Selector_SelectEvent);
            return ret.ReturnSuccess();
        }

        /// <summary>
        /// 设置选择器属性
        /// </summary>
        public void SetSelectorAttribute(string AttributeKey, object AttributeValue)
        {
            if (m_Selector != null) m_Selector.SetAttribute(AttributeKey, AttributeValue);
        }

        /// <summary>
        /// 按当前大小布置文本框和按钮
        /// </summary>
        public void LayoutSelectorBox()
        {
            int buttonWidth = Math.Min(Height, Width);
            m_Button.SetBounds(Width - buttonWidth, 0, buttonWidth, Height);
            // The button is a square with side Height at the right edge, limited by Width, and the
            // text box gets the rest minus 2-pixel margins. For example, at 200x21 the button is
            // 21 wide at x=179, and the text box starts at x=2 with width 175.
            m_TextBox.SetBounds(2, Math.Max(0, (Height - m_TextBox.PreferredHeight) / 2), Math.Max(0, Width - buttonWidth - 4), m_TextBox.PreferredHeight);
        }

        /// <summary>
        /// 清除选择
        /// </summary>
        public void ResetControl()
        {
            if (m_Selector != null) m_Selector.ClearSelect();
            m_TextBox.Text = string.Empty;
        }

        /// <summary>
        /// 获取选择值，未选择时返回null
        /// </summary>
        public object GetSelectorValue()
        {
            return HasSelected() ? m_Selector.GetData(BaseLeopardSelector.ValueDataName) : null;
        }

        /// <summary>
        /// 按值设置选择
        /// </summary>
        public void SetSelectorValue(object Value)
        {
            if (m_Selector == null) return;
            // The text is refreshed only when the selector accepts the value; otherwise the shown
            // text is left as it was.
            if (m_Selector.SelectValue(Value))
            {
                m_TextBox.Text = GetSelectorText();
            }
        }

        /// <summary>
        /// 获取选择文本
        /// </summary>
        public string GetSelectorText()
        {
            return HasSelected() ? Convert.ToString(m_Selector.GetData(BaseLeopardSelector.TextDataName)) : string.Empty;
        }

        /// <summary>
        /// 是否已经选择
        /// </summary>
        public bool HasSelected()
        {
            return m_Selector != null && m_Selector.IsSelected;
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            LayoutSelectorBox();
        }

        protected override void OnBackColorChanged(EventArgs e)
        {
            base.OnBackColorChanged(e);
            // The text box follows this control's back colour, which is how the wrapper's input
            // and read-only colours reach it.
            m_TextBox.BackColor = BackColor;
        }

        private void m_Button_Paint(object sender, PaintEventArgs e)
        {
            // Draws three 2x2 dots 4 pixels apart, centred on the button; on a 21-pixel button x
            // starts at 5 and y at 9. The dots are gray when the button is disabled.
            int y = m_Button.Height / 2 - 1;
            int x = m_Button.Width / 2 - 5;
            using (Brush brush = new SolidBrush(m_Button.Enabled ? SystemColors.ControlText : SystemColors.GrayText))
            {
                for (int i = 0; i < 3; i++) e.Graphics.FillRectangle(brush, x + i * 4, y, 2, 2);
            }
        }

        private void OpenSelector(object sender, EventArgs e)
        {
            if (m_ReadOnly || m_Selector == null) return;
            m_Selector.ShowSelector(this, RectangleToScreen(ClientRectangle));
        }

        private void Selector_SelectEvent(object sender, SelectorEventArgs e)
        {
            m_TextBox.Text = GetSelectorText();
            if (SelectBoxEvent != null) SelectBoxEvent(this, e);
        }

        protected override void Dispose(bool disposing)
        {
            // The selector belongs to this box and is disposed only on an explicit dispose, not on
            // the finalizer path.
            if (disposing && m_Selector != null)
            {
                m_Selector.Dispose();
                m_Selector = null;
            }
            base.Dispose(disposing);
        }
    }
}
