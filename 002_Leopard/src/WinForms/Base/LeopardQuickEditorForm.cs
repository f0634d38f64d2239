/*
 * A dialog that stacks a list of editable items above an OK/Cancel row and sizes itself to fit
 * them. Callers add items with AddItem, may set the title, call DoLayout, show the form, and then
 * read the values back by code with GetItemText. OK and Cancel set DialogResult before closing, so
 * the caller can tell which one ended the dialog. Each item is created with a reference to the
 * form itself, which is how it reaches the form's layout sizes and panels.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

using Leopard.Cache;
using Leopard.Data;
using Leopard.Util;

namespace Leopard.WinForms.Base
{
    /// <summary>
    /// 快速编辑表单窗口。
    /// </summary>
    public class LeopardQuickEditorForm : BaseLeopardForm
    {

#region Private Constructs

        #region UI组件相关变量

        public Size ItemSize;
        public Size TextBoxSize;
        public Size ButtonSize;

        /// <summary>
        /// The constructor reads MyMargin for the edit panel position and width, so changing it
        /// afterwards affects only the spacing that DoLayout computes.
        /// </summary>
        public int MyMargin = 10;
        public ArrayList Items;

        private Panel m_EditPanel;

        private Panel m_ButtonPanel;
        private LeopardRichButton m_ButtonOK;
        private LeopardRichButton m_ButtonCancel;

        #endregion

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if( components != null )
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // LeopardQuickEditorForm
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF( 6F, 12F );
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size( 394, 275 );
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "LeopardQuickEditorForm";
            this.Text = "快速编辑窗口";
            this.ResumeLayout( false );

        }
        #endregion

#endregion

#region Constructions

        /// <summary>
        /// 构造函数，初始化界面。
        /// </summary>
        public LeopardQuickEditorForm()
        {
            InitializeComponent();

            Items = new ArrayList();

            ItemSize = new Size( 300, 30 );
            TextBoxSize = new Size( 200, 21 );
            ButtonSize = new Size( 100, 35 );

            m_EditPanel = new Panel();
            m_EditPanel.Location = new Point( MyMargin, MyMargin );
            // With the defaults this is 300 + 2*10 = 320 wide, and the button panel below is given
            // the same width.
            m_EditPanel.Width = ItemSize.Width + MyMargin * 2;

            m_ButtonPanel = new Panel();
            m_ButtonPanel.Width = m_EditPanel.Width;

            m_ButtonOK = new LeopardRichButton();
            m_ButtonOK.ButtonText = "确 定";
            m_ButtonOK.Top = 0;
            // 100 by 35 matches ButtonSize, which DoLayout uses to center the two buttons.
            m_ButtonOK.Width = 100;
            m_ButtonOK.Height = 35;
            m_ButtonOK.ClickEvent += new LeopardRichButtonClickEventHandler( m_ButtonOK_ClickEvent );
            LeopardRichButton.SetDefaultStyle( m_ButtonOK );

            m_ButtonCancel = new LeopardRichButton();
            m_ButtonCancel.ButtonText = "取 消";
            m_ButtonCancel.Top = 0;
            m_ButtonCancel.Width = 100;
            m_ButtonCancel.Height = 35;
            m_ButtonCancel.ClickEvent += new LeopardRichButtonClickEventHandler( m_ButtonCancel_ClickEvent );
            LeopardRichButton.SetDefaultStyle( m_ButtonCancel );

            m_ButtonPanel.Height = ButtonSize.Height;
            m_ButtonPanel.Controls.Add( m_ButtonOK );
            m_ButtonPanel.Controls.Add( m_ButtonCancel );

            this.Controls.Add( m_EditPanel );
            this.Controls.Add( m_ButtonPanel );
        }

        private void m_ButtonOK_ClickEvent( object sender, EventArgs e )
        {
            DialogResult = DialogResult.OK;
            Close();
        }

        private void m_ButtonCancel_ClickEvent( object sender, EventArgs e )
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

#endregion

#region Public Functions

        public void AddEditorControl( Control control )
        {
            m_EditPanel.Controls.Add( control );
        }

        public void AddItem( string Code, string Title, string DefaultText )
        {
            LeopardQuickEditorFormItem item = new LeopardQuickEditorFormItem( this, Code, Title, DefaultText );

            Items.Add( item );
        }

        public string GetItemText( string Code )
        {
            // The first item whose Code matches wins; an unknown code returns an empty string, the
            // same as an empty entry.
            foreach( LeopardQuickEditorFormItem item in Items )
            {
                if( item.Code == Code )
                {
                    return item.Text;
                }
            }

            return string.Empty;
        }

        public void SetFormTitle( string FormTitle )
        {
            this.Text = FormTitle;
        }

        public LeopardReturn DoLayout()
        {
            // The panel is cleared first so that a repeated DoLayout call starts from an empty
            // panel.
            m_EditPanel.Controls.Clear();

            Rectangle rect = new Rectangle();
            for( int i = 0; i < Items.Count; i++ )
            {
                LeopardQuickEditorFormItem item = (LeopardQuickEditorFormItem)Items[i];

                // Index is set just before the item lays itself out, so each item knows its
                // current place in Items.
                item.Index = i;

                rect = item.DoLayout();
            }

            // rect keeps only the bounds of the last item, so that item sets the panel height.
            // With no items rect is empty and the panel is just MyMargin high.
            m_EditPanel.Height = rect.Bottom + MyMargin;

            m_ButtonPanel.Top = m_EditPanel.Bottom + MyMargin;

            this.ClientSize = new Size( m_EditPanel.Width + MyMargin * 2, m_ButtonPanel.Bottom + MyMargin );

            // With the defaults the client width is 320 + 20 = 340, so OK goes to (340 - 200 -
            // 10)/2 = 65 and Cancel to 65 + 100 + 10 = 175.
            m_ButtonOK.Left = ( this.ClientSize.Width - ButtonSize.Width * 2 - MyMargin ) / 2;
            m_ButtonCancel.Left = m_ButtonOK.Right + MyMargin;

            return LeopardReturn.ReturnNewSccess();
        }

#endregion
    }
}
