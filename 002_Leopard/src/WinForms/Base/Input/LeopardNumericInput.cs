/*
 * Wraps a right-aligned TextBox that accepts only a decimal number in the current culture's
 * format. Keystrokes are filtered as they arrive, and the text is rewritten to a fixed number of
 * decimal places when focus leaves, when DecimalLength changes, or when text is set from code.
 * FormatText and GetValue share TryParse and the same away-from-zero rounding, so the shown text
 * and the returned value agree. Inner text changes surface as both TextChanged and ValueChanged on
 * the wrapper.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Forms;

namespace Leopard.WinForms.Base.Input
{
    /// <summary>
    /// 数字输入框:只接受数字，离开时按小数位数四舍五入格式化(按当前区域的数字格式)
    /// </summary>
    public class LeopardNumericInput : BaseLeopardInput
    {
        /// <summary>
        /// 内部文本框
        /// </summary>
        protected TextBox m_InputControl;

        /// <summary>
        /// Field initializers run before the base constructor, so DecimalLength is already 2 when
        /// InitInputControl and the layout hooks run.
        /// </summary>
        private int m_DecimalLength = 2;

        /// <summary>
        /// 小数位数
        /// </summary>
        [Category("Behavior"), Description("小数位数"), DefaultValue(2)]
        public int DecimalLength
        {
            get { return m_DecimalLength; }
            set
            {
                // Negative values clamp to 0, which makes the "F0" format show whole numbers.
                // Existing text is reformatted at once; for example, 1.5 becomes 2 when the length
                // drops to 0.
                m_DecimalLength = Math.Max(0, value);
                if (m_InputControl != null && m_InputControl.Text.Length > 0)
                {
                    m_InputControl.Text = FormatText(m_InputControl.Text);
                }
            }
        }

        /// <summary>
        /// 输入文本，设置时按小数位数格式化，不是数字时置空
        /// </summary>
        [Browsable(false)]
        public string InputText
        {
            get { return m_InputControl.Text; }
            set { m_InputControl.Text = FormatText(value); }
        }

        [Browsable(true), DefaultValue("")]
        public override string Text
        {
            // The null checks cover calls that arrive before InitInputControl has created the
            // inner box.
            get { return m_InputControl != null ? m_InputControl.Text : string.Empty; }
            set { if (m_InputControl != null) InputText = value; }
        }

        /// <summary>
        /// 把文本按小数位数四舍五入格式化，不是数字时返回空串
        /// </summary>
        public string FormatText(string text)
        {
            decimal value;
            if (!TryParse(text, out value)) return string.Empty;
            // Example with DecimalLength 2: "3.14159" rounds to 3.14 and formats as "3.14", while
            // "2.005" rounds away from zero to "2.01". Blank or unparsable text returns an empty
            // string.
            value = Math.Round(value, m_DecimalLength, MidpointRounding.AwayFromZero);
            return value.ToString("F" + m_DecimalLength.ToString(), CultureInfo.CurrentCulture);
        }

        private static bool TryParse(string text, out decimal value)
        {
            value = 0m;
            if (text == null || text.Trim().Length == 0) return false;
            // NumberStyles.Number allows surrounding white space, a sign, group separators and one
            // decimal point in the current culture, so "1,234.5" parses under en-US.
            return decimal.TryParse(text.Trim(), NumberStyles.Number, CultureInfo.CurrentCulture, out value);
        }

        /// <summary>
        /// 获取值(decimal)，为空时返回0
        /// </summary>
        public override object GetValue()
        {
            decimal value;
            // Blank or unparsable text yields 0m rather than null, so callers cannot tell an empty
            // box from a zero.
            if (!TryParse(m_InputControl.Text, out value)) return 0m;
            return Math.Round(value, m_DecimalLength, MidpointRounding.AwayFromZero);
        }

        public override void SetValue(object value)
        {
            // The value is converted with the current culture, so FormatText parses it back with
            // the same separators.
            InputText = value == null ? string.Empty : Convert.ToString(value, CultureInfo.CurrentCulture);
        }

        public override void ResetValue()
        {
            InputText = string.Empty;
        }

        protected override void InitInputControl()
        {
            m_InputControl = new TextBox();
            m_InputControl.TextAlign = HorizontalAlignment.Right;
            m_InputControl.KeyPress += new KeyPressEventHandler(m_InputControl_KeyPress);
            m_InputControl.Leave += new EventHandler(m_InputControl_Leave);
            m_InputControl.TextChanged += new EventHandler(m_InputControl_TextChanged);
            Controls.Add(m_InputControl);
        }

        private void m_InputControl_KeyPress(object sender, KeyPressEventArgs e)
        {
            char c = e.KeyChar;
            if (char.IsControl(c) || char.IsDigit(c)) return;
            int start = m_InputControl.SelectionStart;
            // This is the text as it will be once the keystroke replaces the selection, so typing
            // over a selected separator or sign is allowed.
            string text = m_InputControl.Text.Remove(start, m_InputControl.SelectionLength);
            string separator = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
            // A decimal separator is accepted only when decimals are allowed and none remains. A
            // minus is accepted only at position 0 and only once. Every other non-digit,
            // non-control character is swallowed.
            if (c.ToString() == separator && m_DecimalLength > 0 && text.IndexOf(separator) < 0) return;
            if (c == '-' && start == 0 && text.IndexOf('-') < 0) return;
            e.Handled = true;
        }

        private void m_InputControl_Leave(object sender, EventArgs e)
        {
            if (m_InputControl.Text.Length > 0)
            {
                m_InputControl.Text = FormatText(m_InputControl.Text);
            }
        }

        private void m_InputControl_TextChanged(object sender, EventArgs e)
        {
            // The wrapper raises its own TextChanged and then ValueChanged for every inner text
            // change, including the reformatting done on Leave.
            OnTextChanged(e);
            FireValueChanged(e);
        }

        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            m_InputControl.Focus();
        }

        protected override void OnControlStyleChanged()
        {
            if (m_InputControl == null) return;
            bool textBox = ControlStyle == ELeopardInputControlStyle.TextBox;
            m_InputControl.BorderStyle = textBox ? BorderStyle.FixedSingle : BorderStyle.None;
            m_LineControl.Visible = !textBox;
        }

        protected override void OnInputBackColorChanged()
        {
            if (m_InputControl == null) return;
            m_InputControl.BackColor = m_InputBackColor;
        }

        protected override void OnReadOnlyChanged()
        {
            if (m_InputControl == null) return;
            m_InputControl.ReadOnly = ReadOnly;
            m_InputControl.BackColor = (ReadOnly && !KeepBackColorWhenReadOnly) ? m_BackgroundColor : m_InputBackColor;
        }

        protected override void OnSizeChanged()
        {
            if (m_InputControl == null) return;
            int width = Math.Max(0, Width - Padding.Left - Padding.Right);
            int height = m_InputControl.PreferredHeight;
            // The box keeps its preferred height and is centred vertically. For example, Height 23
            // with a preferred height of 20 gives top (23-20)/2 = 1. The bottom line spans the
            // same width on the last pixel row.
            m_InputControl.SetBounds(Padding.Left, Math.Max(0, (Height - height) / 2), width, height);
            m_LineControl.SetBounds(Padding.Left, Height - 1, width, 1);
        }
    }
}
