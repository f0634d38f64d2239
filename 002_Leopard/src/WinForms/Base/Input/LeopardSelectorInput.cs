/*
 * Adapts a LeopardSelectorBox to the BaseLeopardInput contract. Value reads, writes and resets go
 * straight to the inner selector box, and each selection it reports is re-raised as ValueChanged.
 * The appearance hooks match the numeric input, except that layout uses a fixed 21-pixel height.
 */
using System;
using System.Windows.Forms;

namespace Leopard.WinForms.Base.Input
{
    /// <summary>
    /// 选择输入框:内部为选择框LeopardSelectorBox
    /// </summary>
    public class LeopardSelectorInput : BaseLeopardInput
    {
        /// <summary>
        /// 内部选择框
        /// </summary>
        protected LeopardSelectorBox m_InputControl;

        /// <summary>
        /// 获取内部选择框
        /// </summary>
        public LeopardSelectorBox InputControl
        {
            // Exposed so callers can load a selector and set its attributes on the inner box.
            get { return m_InputControl; }
        }

        protected override void InitInputControl()
        {
            m_InputControl = new LeopardSelectorBox();
            m_InputControl.SelectBoxEvent += new SelectorBoxEventHandler(m_InputControl_SelectBoxEvent);
            Controls.Add(m_InputControl);
        }

        private void m_InputControl_SelectBoxEvent(object sender, SelectorEventArgs e)
        {
            // The SelectorEventArgs is passed on unchanged, so ValueChanged listeners can cast it
            // to reach the selector.
            FireValueChanged(e);
        }

        public override object GetValue()
        {
            return m_InputControl.GetSelectorValue();
        }

        public override void SetValue(object value)
        {
            m_InputControl.SetSelectorValue(value);
        }

        public override void ResetValue()
        {
            m_InputControl.ResetControl();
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
            // The height is fixed at 21, the selector box's default, and clipped to the wrapper.
            // For example, Height 23 gives top 1. Height 15 gives top 0, because -3 is clamped,
            // and a box height of 15.
            m_InputControl.SetBounds(Padding.Left, Math.Max(0, (Height - 21) / 2), width, Math.Min(21, Height));
            m_LineControl.SetBounds(Padding.Left, Height - 1, width, 1);
        }
    }
}
