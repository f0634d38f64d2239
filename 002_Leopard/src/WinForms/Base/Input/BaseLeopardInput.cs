/*
 * Base for the input controls: it owns a one-pixel gray bottom line and the shared appearance
 * state, and subclasses build the real editor in InitInputControl and apply that state through the
 * On...Changed hooks. Each property setter stores its field and calls the matching hooks. The
 * WinForms size and padding events both funnel into the parameterless OnSizeChanged, so layout
 * lives in one place. Values flow through SetValue, GetValue and ResetValue, and subclasses report
 * edits with FireValueChanged.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Leopard.WinForms.Base.Input
{
    /// <summary>
    /// 输入控件基类:内部输入控件由子类在InitInputControl中创建，底线控件由基类提供
    /// </summary>
    public class BaseLeopardInput : UserControl
    {
        /// <summary>
        /// 底线控件(BottomLine外观时显示)
        /// </summary>
        protected Control m_LineControl;
        /// <summary>
        /// 输入区背景色
        /// </summary>
        protected Color m_InputBackColor = ControlColor.Default;
        /// <summary>
        /// 只读时的背景色
        /// </summary>
        protected Color m_BackgroundColor = SystemColors.Control;

        private ELeopardInputControlStyle m_ControlStyle = ELeopardInputControlStyle.BottomLine;
        private bool m_ReadOnly = false;
        private bool m_KeepBackColorWhenReadOnly = false;

        /// <summary>
        /// 值改变事件
        /// </summary>
        public event EventHandler ValueChanged;

        public BaseLeopardInput()
        {
            // The line is created first, so every hook a subclass runs, including the layout
            // triggered by setting Size below, can rely on m_LineControl existing.
            m_LineControl = new Label();
            m_LineControl.BackColor = Color.Gray;
            m_LineControl.Height = 1;
            Controls.Add(m_LineControl);

            // Setting Size raises OnSizeChanged before InitInputControl has run, so subclass hooks
            // must tolerate a missing inner control at this point.
            Size = new Size(200, 23);
            // The order matters: the inner control is created first, then style, colour and layout
            // are applied to it. ReadOnly starts false, so the colour hook alone sets the initial
            // background.
            InitInputControl();
            OnControlStyleChanged();
            OnInputBackColorChanged();
            OnSizeChanged();
        }

        /// <summary>
        /// 外观
        /// </summary>
        [Category("Appearance"), Description("输入控件外观"), DefaultValue(ELeopardInputControlStyle.BottomLine)]
        public ELeopardInputControlStyle ControlStyle
        {
            get { return m_ControlStyle; }
            set
            {
                m_ControlStyle = value;
                OnControlStyleChanged();
                OnSizeChanged();
            }
        }

        /// <summary>
        /// 输入区背景色
        /// </summary>
        [Category("Appearance"), Description("输入区背景色")]
        public Color InputBackColor
        {
            get { return m_InputBackColor; }
            set
            {
                m_InputBackColor = value;
                OnInputBackColorChanged();
                // Read-only state is reapplied after the colour. While the control is read-only,
                // the read-only background therefore wins over the new input colour unless
                // KeepBackColorWhenReadOnly is set.
                OnReadOnlyChanged();
            }
        }

        /// <summary>
        /// 是否只读
        /// </summary>
        [Category("Behavior"), Description("是否只读"), DefaultValue(false)]
        public bool ReadOnly
        {
            get { return m_ReadOnly; }
            set
            {
                m_ReadOnly = value;
                OnReadOnlyChanged();
            }
        }

        /// <summary>
        /// 只读时是否保持输入区背景色
        /// </summary>
        [Category("Appearance"), Description("只读时是否保持输入区背景色"), DefaultValue(false)]
        public bool KeepBackColorWhenReadOnly
        {
            get { return m_KeepBackColorWhenReadOnly; }
            set
            {
                m_KeepBackColorWhenReadOnly = value;
                OnReadOnlyChanged();
            }
        }

        /// <summary>
        /// 创建内部输入控件
        /// </summary>
        protected virtual void InitInputControl()
        {
        }

        /// <summary>
        /// 外观改变
        /// </summary>
        protected virtual void OnControlStyleChanged()
        {
        }

        /// <summary>
        /// 输入区背景色改变
        /// </summary>
        protected virtual void OnInputBackColorChanged()
        {
        }

        /// <summary>
        /// 大小改变，布置内部控件
        /// </summary>
        protected virtual void OnSizeChanged()
        {
        }

        /// <summary>
        /// 只读状态改变
        /// </summary>
        protected virtual void OnReadOnlyChanged()
        {
        }

        /// <summary>
        /// This override and OnPaddingChanged both route into the parameterless OnSizeChanged,
        /// because the inner layout depends on both Size and Padding.
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            OnSizeChanged();
        }

        protected override void OnPaddingChanged(EventArgs e)
        {
            base.OnPaddingChanged(e);
            OnSizeChanged();
        }

        /// <summary>
        /// 设置值
        /// </summary>
        public virtual void SetValue(object value)
        {
        }

        /// <summary>
        /// 获取值
        /// </summary>
        public virtual object GetValue()
        {
            // The base returns null; subclasses supply the typed value.
            return null;
        }

        /// <summary>
        /// 重置值
        /// </summary>
        public virtual void ResetValue()
        {
        }

        /// <summary>
        /// 触发值改变事件
        /// </summary>
        protected void FireValueChanged(EventArgs e)
        {
            // Raised with this wrapper as sender rather than the inner editor.
            if (ValueChanged != null) ValueChanged(this, e);
        }
    }
}
