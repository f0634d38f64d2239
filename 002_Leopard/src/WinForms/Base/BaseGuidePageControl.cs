/*
 * Serves as the base for one page of a step-by-step guide hosted by a BaseGuideForm. The host
 * first calls InitForm to hand itself in, then drives the page through LoadForm, OnPrepareShow,
 * OnPrepareHide and OnFinish. By default each of these returns success and is meant to be
 * overridden. Setting CanForward or CanBack to a different value calls a change hook. That hook
 * asks the host form to refresh its navigation buttons, but only once InitForm has stored the
 * host. PageCode and PageName are read-only from outside and come from protected fields that
 * subclasses assign.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Leopard.Data;

namespace Leopard.WinForms.Base
{
    public class BaseGuidePageControl : BaseLeopardUserControl
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;
        /// <summary>
        /// Navigation permission flags; the constructor sets both to true, and changes should go
        /// through the properties so the host is told.
        /// </summary>
        protected bool m_CanForward;
        protected bool m_CanBack;
        /// <summary>
        /// Position of this page in the guide, assigned by whoever sets PageIndex; this class never
        /// reads it.
        /// </summary>
        protected int m_PageIndex;
        /// <summary>
        /// Starts false in the constructor; this class never sets it to true itself, so it changes
        /// only when something sets LoadFlag.
        /// </summary>
        protected bool m_LoadFlag;
        /// <summary>
        /// The guide form passed to InitForm; stays null until then, and every notification to the
        /// host checks for that.
        /// </summary>
        protected BaseGuideForm m_Parent;
        protected Leopard.Util.EEditMode m_EditMode;

        /// <summary>
        /// 页面代号
        /// </summary>
        protected string m_PageCode = "BaseGuidePageControl";
        /// <summary>
        /// 页面名称
        /// </summary>
        protected string m_PageName = "导航页控件基类";
        /// <summary>
        /// 标题面板
        /// </summary>
        protected Panel m_TitlePanel;

        /// <summary>
        /// The defaults are assigned after InitializeComponent, so a page starts unloaded with both
        /// directions allowed.
        /// </summary>
        public BaseGuidePageControl():base()
        {
            InitializeComponent();

            m_LoadFlag = false;
            m_CanBack = true;
            m_CanForward = true;
        }
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            // Managed components are released only on an explicit Dispose, not when called from a
            // finalizer; base.Dispose always runs last.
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
            this.SuspendLayout();
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "BaseGuidePageControl";
            this.Size = new System.Drawing.Size(770, 400);
            this.ResumeLayout(false);
        }
        #endregion

        /// <summary>
        /// 是否能向前，如果否则禁止上一页按钮
        /// </summary>
        public bool CanForward
        {
            get { return m_CanForward;}
            set
            {
                // Comparing first means that assigning the current value does not make the host
                // refresh its buttons.
                if(m_CanForward != value)
                {
                    m_CanForward = value;
                    OnCanForwardChanged();
                }
            }
        }
        /// <summary>
        /// 是否能后退，如果否则禁止下一页按钮
        /// </summary>
        public bool CanBack
        {
            get { return m_CanBack;}
            set
            {
                // Same change-only rule as CanForward: the hook fires only when the stored value
                // actually flips.
                if(m_CanBack != value)
                {
                    m_CanBack = value;
                    OnCanBackChanged();
                }
            }
        }
        /// <summary>
        /// 显示的页面索引
        /// </summary>
        public int PageIndex
        {
            get { return m_PageIndex;}
            set { m_PageIndex = value;}
        }
        /// <summary>
        /// 页面代号
        /// </summary>
        public string PageCode
        {
            get { return m_PageCode;}

        }
        /// <summary>
        /// 页面名称
        /// </summary>
        public string PageName
        {
            get { return m_PageName;}
        }
        /// <summary>
        /// 窗体是否已经加载过
        /// </summary>
        public bool LoadFlag
        {
            get{return m_LoadFlag;}
            set{m_LoadFlag=value;}
        }
        /// <summary>
        /// 父节点
        /// </summary>
        public new BaseGuideForm Parent
        {
            // Hides Control.Parent: this returns the guide form given to InitForm, not the
            // WinForms container the page sits in, and it is null before InitForm.
            get{return m_Parent;}
        }
        /// <summary>
        /// 标题面板
        /// </summary>
        public Panel TitlePanel
        {
            get{return m_TitlePanel;}
            set{m_TitlePanel=value;}
        }
        /// <summary>
        /// 初始化窗体
        /// </summary>
        /// <param name="parent"></param>
        public virtual void InitForm(BaseGuideForm parent)
        {
            // Must happen before any CanBack or CanForward change that the host should react to;
            // earlier changes only update the fields.
            m_Parent = parent;
        }

        /// <summary>
        /// 加载数据
        /// </summary>
        /// <returns></returns>
        public virtual LeopardReturn LoadForm()
        {
            // The default load does nothing and reports success; subclasses override it to fill
            // the page.
            LeopardReturn ret = new LeopardReturn();
            return ret.ReturnSuccess();
        }

        /// <summary>
        /// 通知这具导航页，能否后退
        /// </summary>
        protected virtual void OnCanBackChanged()
        {
            // Without a host nothing can be refreshed, so the flag change is only stored.
            if(Parent!=null)
            {
                Parent.UpdateButtonStatus();
            }
        }
        /// <summary>
        /// 通知这具导航页，能否向前
        /// </summary>
        protected virtual void OnCanForwardChanged()
        {
            if (Parent != null)
            {
                Parent.UpdateButtonStatus();
            }
        }


        /// <summary>
        /// 触发前一页或者后一页前的动作
        /// </summary>
        /// <returns></returns>
        public virtual LeopardReturn OnPrepareShow(EGuidePageAction Action)
        {
            // By default the page always agrees to be shown for whatever action is passed;
            // overrides can return a failure result instead.
            LeopardReturn ret = new LeopardReturn();
            return ret.ReturnSuccess();
        }
        /// <summary>
        /// 触发隐藏当前页之前的动作
        /// </summary>
        /// <returns></returns>
        public virtual LeopardReturn OnPrepareHide(EGuidePageAction Action)
        {
            // By default the page never objects to being hidden; overrides can return a failure
            // result instead.
            LeopardReturn ret = new LeopardReturn();
            return ret.ReturnSuccess();
        }
        /// <summary>
        /// 处理当前页的结束动作
        /// </summary>
        /// <returns></returns>
        public virtual LeopardReturn OnFinish()
        {
            // By default finishing does nothing and succeeds.
            LeopardReturn ret = new LeopardReturn();
            return ret.ReturnSuccess();
        }
    }
}
