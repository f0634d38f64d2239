/*
 * Keeps a label placed just to the left of another control and aligned vertically with it.
 * Assigning BindControl stores the control, positions the label at once, and subscribes to the
 * control's location and size changes. After that, moving or resizing the control moves the label
 * too. A text change resizes the label to its preferred size. That resize raises SizeChanged,
 * which runs the same placement again, and changing Offset or VerticalAlignment also repositions
 * at once.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Windows.Forms;

namespace Leopard.WinForms.Base
{
    public class LeopardBoundLabel : System.Windows.Forms.Label
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;
        /// <summary>
        /// The control this label sits beside; null until BindControl is given a non-null value.
        /// </summary>
        private Control m_BindControl;
        /// <summary>
        /// Horizontal gap in pixels between the label's right edge and the bound control's left
        /// edge.
        /// </summary>
        private int m_Offset=1;
        private LeopardVerticalAlignment m_VerticalAlignment=LeopardVerticalAlignment.Middle;
        [Category("Appearance"), Description("绑定控件")]
        public Control BindControl
        {
            get
            {
                return m_BindControl;
            }
            set
            {
                // A null value is ignored, so assigning null leaves the previous control bound.
                if (value != null)
                {
                    m_BindControl = value;
                    UpdateLocation();

                    // Each non-null assignment adds these handlers to the assigned control.
                    m_BindControl.LocationChanged += new EventHandler(m_BindControl_LocationChanged);
                    m_BindControl.SizeChanged += new EventHandler(m_BindControl_SizeChanged);
                }
            }
        }
        [Description("偏移量"),Category("Appearance"),DefaultValue(1)]
        public int Offset
        {
            get
            {
                return m_Offset;
            }
            set
            {
                m_Offset = value;
                UpdateLocation();
            }
        }
        [Category("Appearance"), DefaultValue(LeopardVerticalAlignment.Middle), Description("垂直对齐")]
        public LeopardVerticalAlignment VerticalAlignment
        {
            get
            {
                return m_VerticalAlignment;
            }
            set
            {
                m_VerticalAlignment = value;
                UpdateLocation();
            }
        }
        public LeopardBoundLabel()
        {
            // The constructor hooks the label's own events so that text and size changes feed back
            // into placement.
            InitializeComponent();

            this.TextChanged += new EventHandler(LeopardBoundLabel_TextChanged);
            this.SizeChanged += new EventHandler(LeopardBoundLabel_SizeChanged);
        }

        private void LeopardBoundLabel_TextChanged(object sender, System.EventArgs e)
        {
            // Setting Size raises SizeChanged when the size differs, which in turn calls
            // UpdateLocation, so new text keeps the label right-aligned against the control.
            this.Size = this.PreferredSize;
        }

        private void LeopardBoundLabel_SizeChanged(object sender, EventArgs e)
        {
            UpdateLocation();
        }

        private void m_BindControl_LocationChanged(object sender, System.EventArgs e)
        {
            UpdateLocation();
        }

        private void m_BindControl_SizeChanged(object sender, System.EventArgs e)
        {
            UpdateLocation();
        }

        private void UpdateLocation()
        {
            // Before a control is bound, placement does nothing and the label stays where it is.
            if (m_BindControl != null)
            {
                // The label's right edge ends Offset pixels before the control. For example, with
                // control Left 200, label Width 60 and Offset 1, the label's Left becomes 139.
                this.Left = m_BindControl.Left - this.Width - m_Offset;
                if (VerticalAlignment == LeopardVerticalAlignment.Top)
                {
                    this.Top = m_BindControl.Top;
                }
                else if (VerticalAlignment == LeopardVerticalAlignment.Bottom)
                {
                    // Bottom puts the label's top edge at the control's bottom edge, so the label
                    // sits below the control's lower edge.
                    this.Top = m_BindControl.Bottom;
                }
                else
                {
                    // This centres the label vertically using integer division. For example, with
                    // control Top 100, control Height 30 and label Height 12, the label's Top
                    // becomes 100 + 9 = 109.
                    this.Top = m_BindControl.Top + (m_BindControl.Height - this.Height) / 2;
                }
            }
        }
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            // Managed components are released only on an explicit Dispose; base.Dispose always
            // runs last.
            if( disposing )
            {
                if(components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }
        #endregion
    }
}
