/*
 * Base borderless popup that picks a value for an input control. The caller places it under the
 * control with ShowSelector, and a derived selector stores its choice with SetData and calls
 * AcceptSelect. The caller is notified through SelectEvent and reads the choice with GetData under
 * the Value and Text names. m_Attributes holds settings from the caller, and Values carries caller
 * context such as a grid row index. The popup hides without selecting when it loses focus, on
 * Escape or through its close button.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace Leopard.WinForms.Base
{
    /// <summary>
    /// 选择器基类:弹出在输入控件下方的无边框窗体，选择后以数据项(GetData)返回结果
    /// </summary>
    public class BaseLeopardSelector : Form
    {
        /// <summary>
        /// 选择值的数据项名
        /// </summary>
        public const string ValueDataName = "Value";
        /// <summary>
        /// 选择文本的数据项名
        /// </summary>
        public const string TextDataName = "Text";

        protected Panel pnlFrame;
        protected Panel pnlHeader;
        protected Panel pnlOperation;
        protected Label lblTitle;
        protected Button btnClose;

        /// <summary>
        /// 选择结果数据项
        /// </summary>
        protected Hashtable m_Datas;
        /// <summary>
        /// 选择器属性
        /// </summary>
        protected Hashtable m_Attributes;
        /// <summary>
        /// 是否已经选择
        /// </summary>
        protected bool m_IsSelected;
        /// <summary>
        /// 调用方附带的参数(如网格行号RowIndex)
        /// </summary>
        public Hashtable Values;

        /// <summary>
        /// 选择事件
        /// </summary>
        public event SelectorEventHandler SelectEvent;

        public BaseLeopardSelector()
        {
            m_Datas = new Hashtable();
            m_Attributes = new Hashtable();
            Values = new Hashtable();
            InitializeComponent();
            btnClose.Click += new EventHandler(btnClose_Click);
        }

        /// <summary>
        /// 是否已经选择
        /// </summary>
        public bool IsSelected
        {
            get { return m_IsSelected; }
        }

        /// <summary>
        /// 获取选择结果数据项
        /// </summary>
        public object GetData(string DataName)
        {
            // An unknown name returns null rather than throwing, as with any Hashtable lookup.
            return m_Datas[DataName];
        }

        /// <summary>
        /// 设置选择结果数据项
        /// </summary>
        protected void SetData(string DataName, object DataValue)
        {
            m_Datas[DataName] = DataValue;
        }

        /// <summary>
        /// 设置选择器属性
        /// </summary>
        public void SetAttribute(string AttributeKey, object AttributeValue)
        {
            m_Attributes[AttributeKey] = AttributeValue;
        }

        /// <summary>
        /// 获取选择器属性
        /// </summary>
        protected object GetAttribute(string AttributeKey)
        {
            return m_Attributes[AttributeKey];
        }

        /// <summary>
        /// 在屏幕区域Bounds的下方弹出选择器
        /// </summary>
        public virtual void ShowSelector(Control Owner, Rectangle Bounds)
        {
            Rectangle screen = Screen.FromRectangle(Bounds).WorkingArea;
            // Keeps the popup inside the working area of the control's screen: x is clamped, and y
            // flips above the control when there is no room below it.
            int x = Math.Max(screen.Left, Math.Min(Bounds.Left, screen.Right - Width));
            // E.g. working area bottom 1040, control Top 980 and Bottom 1000, popup height 240:
            // 1000+240 exceeds 1040, so y = max(top, 980−240) = 740.
            int y = Bounds.Bottom + Height <= screen.Bottom ? Bounds.Bottom : Math.Max(screen.Top, Bounds.Top - Height);
            Location = new Point(x, y);
            if (!Visible)
            {
                // The popup is owned by the owner's form, so it stays in front of it; an already
                // visible popup is only moved.
                Show(Owner == null ? null : Owner.FindForm());
            }
            // Activation is needed so that losing focus later raises OnDeactivate, which hides the
            // popup.
            Activate();
        }

        /// <summary>
        /// 隐藏选择器
        /// </summary>
        public virtual void HideSelector()
        {
            Hide();
        }

        /// <summary>
        /// 确认选择:隐藏选择器并触发选择事件
        /// </summary>
        protected virtual void AcceptSelect()
        {
            m_IsSelected = true;
            // The flag is set and the popup hidden before the event fires, so handlers already see
            // IsSelected true and a hidden popup.
            HideSelector();
            if (SelectEvent != null)
            {
                SelectEvent(this, new SelectorEventArgs(this));
            }
        }

        /// <summary>
        /// 按值选择(由值设置选择结果)，子类可按自己的数据查找文本
        /// </summary>
        public virtual bool SelectValue(object Value)
        {
            // Sets the result without hiding or raising SelectEvent, and the base uses ToString as
            // the text, e.g. 42 gives Text "42". A null value leaves the current result unchanged.
            if (Value == null) return false;
            SetData(ValueDataName, Value);
            SetData(TextDataName, Value.ToString());
            m_IsSelected = true;
            return true;
        }

        /// <summary>
        /// 清除选择结果
        /// </summary>
        public virtual void ClearSelect()
        {
            m_Datas.Clear();
            m_IsSelected = false;
        }

        protected override void OnDeactivate(EventArgs e)
        {
            base.OnDeactivate(e);
            // Clicking elsewhere hides the popup and leaves IsSelected as it was.
            if (Visible) HideSelector();
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // Escape hides the popup without touching the current result.
            if (keyData == Keys.Escape)
            {
                HideSelector();
                return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            HideSelector();
        }

        private void InitializeComponent()
        {
            this.pnlFrame = new Panel();
            this.pnlHeader = new Panel();
            this.lblTitle = new Label();
            this.btnClose = new Button();
            this.pnlOperation = new Panel();
            this.pnlFrame.SuspendLayout();
            this.pnlHeader.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlFrame
            // 
            this.pnlFrame.BorderStyle = BorderStyle.FixedSingle;
            this.pnlFrame.Controls.Add(this.pnlOperation);
            this.pnlFrame.Controls.Add(this.pnlHeader);
            this.pnlFrame.Dock = DockStyle.Fill;
            this.pnlFrame.Name = "pnlFrame";
            // 
            // pnlHeader
            // 
            this.pnlHeader.BackColor = Color.FromArgb(220, 232, 250);
            this.pnlHeader.Controls.Add(this.btnClose);
            this.pnlHeader.Controls.Add(this.lblTitle);
            this.pnlHeader.Dock = DockStyle.Top;
            this.pnlHeader.Height = 24;
            this.pnlHeader.Name = "pnlHeader";
            // 
            // lblTitle
            // 
            this.lblTitle.AutoSize = true;
            this.lblTitle.Location = new Point(4, 6);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Text = "请选择";
            // 
            // btnClose
            // 
            this.btnClose.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.btnClose.FlatStyle = FlatStyle.Flat;
            this.btnClose.Location = new Point(172, 1);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new Size(22, 22);
            this.btnClose.Text = "×";
            this.btnClose.TabStop = false;
            // 
            // pnlOperation
            // 
            this.pnlOperation.Dock = DockStyle.Bottom;
            this.pnlOperation.Height = 30;
            this.pnlOperation.Name = "pnlOperation";
            // 
            // BaseLeopardSelector
            // 
            this.ClientSize = new Size(200, 240);
            this.Controls.Add(this.pnlFrame);
            this.FormBorderStyle = FormBorderStyle.None;
            this.KeyPreview = true;
            this.Name = "BaseLeopardSelector";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.Manual;
            this.Text = "BaseLeopardSelector";
            this.pnlHeader.ResumeLayout(false);
            this.pnlHeader.PerformLayout();
            this.pnlFrame.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
