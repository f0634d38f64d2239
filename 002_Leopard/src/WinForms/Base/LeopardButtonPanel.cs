/*
 * Lays out its button children in one horizontal row and hides the buttons the current role has no
 * right to use. On load, each LeopardButton, LeopardSplitButton or LeopardRichButton with a
 * nonempty RightCode gets its Visible value from the role-right cache. DoLayout then sorts the
 * visible children by OrderNo, places them left to right ButtonSpace apart, centers each one
 * vertically and shifts the whole row for center or right alignment. Changing the panel size,
 * ButtonAlign or ButtonSpace reruns the layout.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

using Leopard;
using Leopard.Cache;
using Leopard.Util;

namespace Leopard.WinForms.Base
{
    /// <summary>
    /// 按钮面板控件，实现了权限控制
    /// </summary>
    public class LeopardButtonPanel : System.Windows.Forms.UserControl
    {
        protected const int Header_Height = 23;
        protected const int Header_Width = 100;
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Read by DoLayout; with Left the buttons stay where the left-to-right pass puts them,
        /// other values shift the whole row.
        /// </summary>
        private HorizontalAlignment m_ButtonAlign = HorizontalAlignment.Left;
        /// <summary>
        /// Gap in pixels added after each placed button; the gap after the last button is not
        /// counted in the row width used for alignment.
        /// </summary>
        private int m_ButtonSpace = 10;

#region 构造函数

        public LeopardButtonPanel()
        {
            InitializeComponent();
        }

        protected override void Dispose( bool disposing )
        {
            if( disposing && ( components != null ) )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        // Required method for Designer support - do not modify
        // the contents of this method with the code editor.
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // LeopardButtonPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "LeopardButtonPanel";
            this.Size = new System.Drawing.Size(400, 30);
            this.ResumeLayout(false);

        }

#endregion

#region 按钮水平对齐方式

        [System.ComponentModel.Category("Appearance"), System.ComponentModel.Description("按钮水平对齐方式"), System.ComponentModel.DefaultValue(HorizontalAlignment.Left)]
        public HorizontalAlignment ButtonAlign
        {
            get
            {
                return m_ButtonAlign;
            }
            set
            {
                // The layout reruns only when the value really changes.
                if( m_ButtonAlign != value )
                {
                    m_ButtonAlign = value;
                    DoLayout();
                }
            }
        }

#endregion

#region 按钮之间的间隔距离

        [System.ComponentModel.Category("Appearance"), System.ComponentModel.Description("按钮水平对齐方式"), System.ComponentModel.DefaultValue(10)]
        public int ButtonSpace
        {
            get
            {
                return m_ButtonSpace;
            }
            set
            {
                if( m_ButtonSpace != value )
                {
                    m_ButtonSpace = value;
                    DoLayout();
                }
            }
        }

#endregion

#region 重载实现控件添加和删除消息响应函数
        protected override void OnSizeChanged( EventArgs e )
        {
            base.OnSizeChanged( e );

            // Rerun on resize because center and right alignment depend on the panel width, and
            // vertical centering depends on its height.
            DoLayout();
        }

        protected override void OnControlAdded( ControlEventArgs e )
        {
            base.OnControlAdded( e );

            e.Control.SizeChanged += new EventHandler( Control_SizeChanged );

            if( e.Control is LeopardRichButton )
            {
            }
            else if( e.Control is LeopardSplitButton )
            {
                LeopardSplitButton button = e.Control as LeopardSplitButton;
            }
        }

        private void Control_SizeChanged( object sender, EventArgs e )
        {
        }

        protected override void OnControlRemoved( ControlEventArgs e )
        {
            base.OnControlRemoved( e );
        }

        protected override void OnLoad( EventArgs e )
        {
            base.OnLoad( e );

            // In the Visual Studio designer the rights check and layout are skipped, so every
            // button stays visible there.
            if( ( Leopard.Util.SystemUtil.IsVsDesignMode ) ) return;

            //判断按钮权限
            {
                LeopardButton button;
                LeopardSplitButton splitButton;
                LeopardRichButton richButton;

                // Only direct children are checked; buttons nested inside another container keep
                // their visibility.
                foreach( Control control in Controls )
                {
                    if( control is LeopardButton )
                    {
                        button = control as LeopardButton;
                        // An empty RightCode means no right is required, and the button keeps the
                        // Visible value it already had.
                        if( button.RightCode != string.Empty )
                        {
                            button.Visible = LeopardFactory.GetRoleRightCache().CheckRoleRight( button.RightCode );
                        }
                    }
                    else if( control is LeopardSplitButton )
                    {
                        splitButton = control as LeopardSplitButton;
                        if( splitButton.RightCode != string.Empty )
                        {
                            splitButton.Visible = LeopardFactory.GetRoleRightCache().CheckRoleRight( splitButton.RightCode );
                        }
                    }
                    else if( control is LeopardRichButton )
                    {
                        richButton = control as LeopardRichButton;
                        if( richButton.RightCode != string.Empty )
                        {
                            richButton.Visible = LeopardFactory.GetRoleRightCache().CheckRoleRight( richButton.RightCode );
                        }
                    }
                }
            }

            // Layout runs after visibility is decided because DoLayout skips hidden controls, so
            // buttons without rights leave no gap in the row.
            DoLayout();
        }

#endregion

        /// <summary>
        /// 控件布局函数
        /// </summary>
        private void DoLayout()
        {
            // buttonOrder gets the visible children in display order by insertion: controls with
            // OrderNo 0, or of other types, are appended as they are met, and a positive OrderNo
            // goes in front of the first listed control with a larger positive OrderNo. Example:
            // A(0), B(3), C(1) met in that order give [A, C, B]. Equal OrderNos keep the order in
            // which they occur in Controls.
            ArrayList buttonOrder = new ArrayList();
            int iOrderNo;
            bool isAdded;

            //按顺序重新整理
            foreach( Control control in this.Controls )
            {
                iOrderNo = 0;
                isAdded = false;
                if( !control.Visible ) continue;

                if( control is LeopardButton )
                {
                    iOrderNo = ( control as LeopardButton ).OrderNo;
                }
                else if( control is LeopardSplitButton )
                {
                    iOrderNo = ( control as LeopardSplitButton ).OrderNo;
                }
                else if( control is LeopardRichButton )
                {
                    iOrderNo = ( control as LeopardRichButton ).OrderNo;
                }

                if( iOrderNo > 0 )
                {
                    for( int i = 0; i < buttonOrder.Count; i++ )
                    {
                        int index = 0;
                        Control ButtonOrdered = buttonOrder[i] as System.Windows.Forms.Control;

                        if( ButtonOrdered is LeopardButton )
                        {
                            index = ( ButtonOrdered as LeopardButton ).OrderNo;
                        }
                        else if( ButtonOrdered is LeopardSplitButton )
                        {
                            index = ( ButtonOrdered as LeopardSplitButton ).OrderNo;
                        }
                        else if( ButtonOrdered is LeopardRichButton )
                        {
                            index = ( ButtonOrdered as LeopardRichButton ).OrderNo;
                        }

                        // Listed controls with OrderNo 0 are passed over in this comparison, so
                        // they keep their place and never cause a numbered button to be inserted
                        // ahead of them.
                        if( index > 0 && iOrderNo < index )
                        {
                            buttonOrder.Insert( i, control );
                            isAdded = true;
                            break;
                        }
                    }
                }

                if( !isAdded )
                {
                    buttonOrder.Add( control );
                }
            }

            //设置按钮坐标
            int dwLeft = 0;
            int iLeft = 0;
            int iRight = 0;
            foreach( object obj in buttonOrder )
            {
                Control button = (Control)obj;

                // Controls of other types stay in the list but are neither moved nor counted in
                // the row width.
                if( button is Button || button is LeopardButton || button is LeopardSplitButton || button is LeopardRichButton )
                {
                    button.Left = dwLeft;
                    // Integer division: a 25-high button in a 30-high panel gets Top 2, and a
                    // 35-high button gets Top -2, so it overhangs both edges.
                    button.Top = ( this.Height - button.Height ) / 2;

                    dwLeft += button.Width + this.ButtonSpace;

                    // Placement starts at 0, so iLeft stays 0 and the row span iRight - iLeft
                    // equals the right edge of the last placed button.
                    if( button.Left < iLeft ) iLeft = button.Left;
                    if( button.Right > iRight ) iRight = button.Right;
                }
            }

            if( ButtonAlign != System.Windows.Forms.HorizontalAlignment.Left )
            {
                // Example: panel width 400, two 100-wide buttons with ButtonSpace 10 sit at 0 and
                // 110, giving a span of 210. Center shifts them by (400-210)/2 = 95 to 95 and 205,
                // and Right shifts them by 190 to 190 and 300. A row wider than the panel gives a
                // negative shift.
                dwLeft = ButtonAlign == System.Windows.Forms.HorizontalAlignment.Center ? ( this.Width - ( iRight - iLeft ) ) / 2 : this.Width - ( iRight - iLeft );

                foreach( object obj in buttonOrder )
                {
                    Control button = (Control)obj;
                    if( button is Button || button is LeopardButton || button is LeopardSplitButton || button is LeopardRichButton )
                    {
                        button.Left += dwLeft;
                    }
                }
            }
        }
    }
}
