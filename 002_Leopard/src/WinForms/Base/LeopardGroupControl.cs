/*
 * Base user control for an editor that is embedded in a host window instead of being shown on its
 * own. Derived controls receive parameters through Values, override InitForm and LoadForm, and
 * call SetChanged when something is edited, so the host can ask HasChanged. Close only raises
 * CloseEvent, and the control never closes itself, so removing or hiding it is left to whoever
 * subscribed.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Leopard.Data;
using Leopard.Cache;
using Leopard.Util;

namespace Leopard.WinForms.Base
{
    public delegate void LeopardGroupControlClosedEvnetHandler( object sender, EventArgs e );

    public class BaseLeopardGroupControl : BaseLeopardUserControl
    {
#region Public Constructs

        /// <summary>
        /// 组件代码。用于扩展组件时生成窗口类名
        /// </summary>
        public const string TransCode = "BaseLeopardGroupControl";

        /// <summary>
        /// 参数集合。参数代码=value
        /// </summary>
        public Hashtable Values;

        public event LeopardGroupControlClosedEvnetHandler CloseEvent;
#endregion

#region Private Constructs

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Left to derived classes; no member of this class reads or sets it.
        /// </summary>
        protected EEditMode m_EditMode;
        /// <summary>
        /// Starts false, and only SetChanged sets it; no member of this class clears it.
        /// </summary>
        protected bool m_HasChanged;

#endregion

#region 构造函数和窗口初始化函数

        
        /// <summary>
        /// 构造函数，初始化界面。
        /// </summary>
        public BaseLeopardGroupControl()
        {
            InitializeComponent();
            Values = new Hashtable();
        }

        /// <summary>
        /// 初始化界面函数
        /// </summary>
        protected virtual void InitForm()
        {
        }

        public virtual bool LoadForm()
        {
            // The base version loads nothing and always returns true.
            return true;
        }
#endregion

        protected void SetChanged()
        {
            m_HasChanged = true;
        }

        public bool HasChanged()
        {
            return m_HasChanged;
        }

        protected void Close()
        {
            // With no subscriber, Close has no effect at all.
            if( CloseEvent != null )
            {
                CloseEvent( this, new EventArgs() );
            }
        }

#region Windows Form Designer generated code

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

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // BaseLeopardGroupControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(292, 266);
            this.Name = BaseLeopardGroupControl.TransCode;
            this.Text = "EditorControl";
            this.ResumeLayout(false);

        }
#endregion
    }
}
