/*
 * Runs a step-by-step wizard form: pages are added with AddPage or InsertPage, each gets a
 * clickable-looking title tile in pnlTitle, and only the current page is hosted in pnlContent.
 * Navigation goes through SelectPage, which asks the old page to hide, clears the content panel,
 * raises PageSelectingEvent, shows the new page and only then updates CurrentPageIndex. Changing
 * CurrentPageIndex refreshes the Previous/Next/Finish buttons and the title highlight. Page
 * positions come from each page's PageIndex, so every change to m_Pages is followed by renumbering
 * and title repositioning. LoadForm must be called to show the first page.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing.Imaging;

using Leopard.Cache;
using Leopard.Util;
using Leopard.Data;

namespace Leopard.WinForms.Base
{
    /// <summary>
    /// 导航窗体基类
    /// </summary>
    public class BaseGuideForm : BaseLeopardForm
    {
        /// <summary>
        /// 窗体编码，用于窗体权限管理
        /// </summary>
        public new const string TransCode = "BaseGuideForm";
        /// <summary>
        /// 当前页的页索引，首页为0
        /// </summary>
        protected int m_CurrentPageIndex;
        /// <summary>
        /// 用户可以点击Title区域来跳转到目标页面，但是点击不是每次都能成功的，以这个变量来标识当前点击能否成功
        /// </summary>
        protected bool m_CanSelectTabPage;
        /// <summary>
        /// 当前页面
        /// </summary>
        protected BaseGuidePageControl m_CurrentPage;
        /// <summary>
        /// 页面集合，每个页面设置自己的页码便于查找
        /// </summary>
        protected ArrayList m_Pages;

        /// <summary>
        /// 页面标题背景色
        /// </summary>
        protected Color m_TitleBackColor;
        /// <summary>
        /// 页面标题选择状态背景色
        /// </summary>
        protected Color m_SelectedTitleBackColor;
        /// <summary>
        /// 页面标题大小
        /// </summary>
        private Size m_TitleSize;

        #region 属性

        /// <summary>
        /// 页面数量
        /// </summary>
        public int PageCount
        {
            get
            {
                // The count comes from m_Pages, so it includes pages added before the form is
                // shown.
                return m_Pages.Count;
            }
        }

        /// <summary>
        /// 当前页面页码
        /// </summary>
        public int CurrentPageIndex
        {
            get
            {
                // Holds -1 until a page has been selected, so callers must not use it as an index
                // before LoadForm runs.
                return m_CurrentPageIndex;
            }
            set
            {
                // Only a real change refreshes buttons and titles, so assigning the same index
                // again does nothing.
                if (m_CurrentPageIndex != value)
                {
                    // The field is stored before the refresh so UpdateButtonStatus and
                    // UpdateTitleStatus read the new index.
                    m_CurrentPageIndex = value;
                    OnCurrentPageIndexChanged();
                }
            }
        }
        #endregion

        #region 事件定义

        /// <summary>
        /// 用户选择新的页面事件
        /// </summary>
        public event GuideFormPageSelectingEvnetHandler PageSelectingEvent;

        #endregion

        #region 窗体设计器生成代码
        private LeopardRichButton btnFinish;
        private LeopardRichButton btnPreviousStep;
        private LeopardRichButton btnClose;
        private LeopardRichButton btnNextStep;
        private System.Windows.Forms.Panel pnlContent;
        private System.Windows.Forms.Panel pnlTitle;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Panel pnlButton;
        protected LeopardFormHeader leopardFormHeader;
        private System.Windows.Forms.Panel pnlContentFrame;

        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 设计器支持所需的方法
        /// </summary>
        private void InitializeComponent()
        {
            this.btnFinish = new LeopardRichButton();
            this.btnPreviousStep = new LeopardRichButton();
            this.btnClose = new LeopardRichButton();
            this.btnNextStep = new LeopardRichButton();
            this.pnlContent = new System.Windows.Forms.Panel();
            this.pnlTitle = new System.Windows.Forms.Panel();
            this.label1 = new System.Windows.Forms.Label();
            this.pnlButton = new System.Windows.Forms.Panel();
            this.leopardFormHeader = new LeopardFormHeader();
            this.pnlContentFrame = new System.Windows.Forms.Panel();
            this.pnlButton.SuspendLayout();
            this.pnlContentFrame.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnFinish
            // 
            this.btnFinish.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnFinish.ButtonText = "完 成";
            this.btnFinish.Location = new System.Drawing.Point(785, 0);
            this.btnFinish.Name = "btnFinish";
            this.btnFinish.Size = new System.Drawing.Size(100, 35);
            this.btnFinish.TabIndex = 118;
            // 
            // btnPreviousStep
            // 
            this.btnPreviousStep.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnPreviousStep.ButtonText = "上一步";
            this.btnPreviousStep.Location = new System.Drawing.Point(565, 0);
            this.btnPreviousStep.Name = "btnPreviousStep";
            this.btnPreviousStep.Size = new System.Drawing.Size(100, 35);
            this.btnPreviousStep.TabIndex = 117;
            // 
            // btnClose
            // 
            this.btnClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnClose.ButtonText = "关 闭";
            this.btnClose.Location = new System.Drawing.Point(895, 0);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(100, 35);
            this.btnClose.TabIndex = 116;
            // 
            // btnNextStep
            // 
            this.btnNextStep.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnNextStep.ButtonText = "下一步";
            this.btnNextStep.Location = new System.Drawing.Point(675, 0);
            this.btnNextStep.Name = "btnNextStep";
            this.btnNextStep.Size = new System.Drawing.Size(100, 35);
            this.btnNextStep.TabIndex = 115;
            // 
            // pnlContent
            // 
            this.pnlContent.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlContent.Location = new System.Drawing.Point(3, 3);
            this.pnlContent.Margin = new System.Windows.Forms.Padding(0);
            this.pnlContent.Name = "pnlContent";
            this.pnlContent.Size = new System.Drawing.Size(994, 454);
            this.pnlContent.TabIndex = 119;
            // 
            // pnlTitle
            // 
            this.pnlTitle.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlTitle.Location = new System.Drawing.Point(0, 50);
            this.pnlTitle.Name = "pnlTitle";
            this.pnlTitle.Size = new System.Drawing.Size(1000, 25);
            this.pnlTitle.TabIndex = 120;
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(0, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(100, 23);
            this.label1.TabIndex = 0;
            // 
            // pnlButton
            // 
            this.pnlButton.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlButton.Controls.Add(this.btnFinish);
            this.pnlButton.Controls.Add(this.btnNextStep);
            this.pnlButton.Controls.Add(this.btnClose);
            this.pnlButton.Controls.Add(this.btnPreviousStep);
            this.pnlButton.Location = new System.Drawing.Point(0, 538);
            this.pnlButton.Name = "pnlButton";
            this.pnlButton.Size = new System.Drawing.Size(1000, 35);
            this.pnlButton.TabIndex = 121;
            // 
            // leopardFormHeader
            // 
            this.leopardFormHeader.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.leopardFormHeader.BackColor = System.Drawing.Color.FromArgb(86, 159, 254);
            this.leopardFormHeader.Location = new System.Drawing.Point(0, 0);
            this.leopardFormHeader.Name = "leopardFormHeader";
            this.leopardFormHeader.Size = new System.Drawing.Size(1000, 40);
            this.leopardFormHeader.TabIndex = 222;
            this.leopardFormHeader.TitleText = "导航标题";
            // 
            // pnlContentFrame
            // 
            this.pnlContentFrame.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlContentFrame.Controls.Add(this.pnlContent);
            this.pnlContentFrame.Location = new System.Drawing.Point(0, 75);
            this.pnlContentFrame.Margin = new System.Windows.Forms.Padding(0);
            this.pnlContentFrame.Name = "pnlContentFrame";
            this.pnlContentFrame.Size = new System.Drawing.Size(1000, 460);
            this.pnlContentFrame.TabIndex = 223;
            // 
            // BaseGuideForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CanMaximize = true;
            this.ClientSize = new System.Drawing.Size(1000, 575);
            this.Controls.Add(this.pnlContentFrame);
            this.Controls.Add(this.leopardFormHeader);
            this.Controls.Add(this.pnlButton);
            this.Controls.Add(this.pnlTitle);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = TransCode;
            this.Text = TransCode;
            this.pnlButton.ResumeLayout(false);
            this.pnlContentFrame.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion

        public BaseGuideForm()
        {
            //
            // Windows 窗体设计器支持所必需的
            //
            InitializeComponent();

            //设置高亮显示资源
            btnPreviousStep.SetHoverImage("button_bg.png", "button_bg_hover.png");
            btnNextStep.SetHoverImage("button_bg.png", "button_bg_hover.png");
            btnFinish.SetHoverImage("button_bg.png", "button_bg_hover.png");
            btnClose.SetHoverImage("button_bg.png", "button_bg_hover.png");

            // Each title tile is 100 by 25 pixels, matching the 25-pixel height of pnlTitle, so
            // tiles for pages 0, 1 and 2 sit at Left 0, 100 and 200.
            m_TitleSize = new Size(100, 25);
            // Starting at -1 means the first SelectPage(First) moves the index to 0, which differs
            // from the old value and so triggers the first button and title refresh.
            m_CurrentPageIndex = -1;
            m_TitleBackColor = Color.LavenderBlush;
            m_SelectedTitleBackColor = Color.LightSalmon;

            // Pages are kept in display order, and their position in this list becomes their
            // PageIndex through UpdatePageIndex.
            m_Pages = new ArrayList();

            // The content frame draws only its own gray outline, and pnlContent sits 3 pixels
            // inside it so the line stays visible.
            pnlContentFrame.Paint += new PaintEventHandler(pnlContentFrame_Paint);
            // The four buttons only forward to the protected navigation methods, so subclasses can
            // reuse the same guards from their own code.
            btnNextStep.ClickEvent += new LeopardRichButtonClickEventHandler(btnNextStep_ClickEvent);
            btnPreviousStep.ClickEvent += new LeopardRichButtonClickEventHandler(btnPreviousStep_ClickEvent);
            btnFinish.ClickEvent += new LeopardRichButtonClickEventHandler(btnFinish_ClickEvent);
            btnClose.ClickEvent += new LeopardRichButtonClickEventHandler(btnClose_ClickEvent);
        }

        private void pnlContentFrame_Paint(object sender, PaintEventArgs e)
        {
            // The border is redrawn on every paint, so it follows the frame when the form is
            // resized.
            ControlPaint.DrawBorder(e.Graphics, pnlContentFrame.ClientRectangle, Color.Gray, ButtonBorderStyle.Solid);
        }

        /// <summary>
        /// 初始化窗体
        /// </summary>
        protected virtual void InitForm()
        {
        }

        /// <summary>
        /// 窗体装载时的虚拟方法
        /// </summary>
        public virtual bool LoadForm()
        {
            // The result of SelectPage is ignored here, so LoadForm reports true even when the
            // first page refuses to show.
            SelectPage(EGuidePageAction.First);

            return true;
        }

        #region 按钮事件

        private void btnPreviousStep_ClickEvent(object sender, EventArgs e)
        {
            OnPreviousPage();
        }

        private void btnNextStep_ClickEvent(object sender, EventArgs e)
        {
            OnNextPage();
        }

        private void btnFinish_ClickEvent(object sender, EventArgs e)
        {
            OnFinish();
        }

        private void btnClose_ClickEvent(object sender, EventArgs e)
        {
            OnClose();
        }

        #endregion

        #region 页面管理操作

        /// <summary>
        /// 添加一个页面
        /// </summary>
        /// <param name="Page">页面对象</param>
        public void AddPage(BaseGuidePageControl Page)
        {
            // The title tile is built before renumbering, then UpdatePageIndex and
            // UpdateTitleStatus fix every tile's position and colour from the final indices.
            m_Pages.Add(Page);
            AddTitleItem(Page);
            UpdatePageIndex();
            UpdateTitleStatus();
        }

        /// <summary>
        /// 插入一个页面
        /// </summary>
        /// <param name="Index">下标</param>
        /// <param name="Page">页面对象</param>
        public void InsertPage(int Index, BaseGuidePageControl Page)
        {
            // AddTitleItem places the new tile using the page's old PageIndex, so the renumbering
            // and UpdateTitleStatus that follow are required. For example, inserting at 0 into [A,
            // B] renumbers to new=0, A=1, B=2 and moves the tiles of A and B to Left 100 and 200.
            m_Pages.Insert(Index, Page);
            AddTitleItem(Page);
            UpdatePageIndex();
            UpdateTitleStatus();
        }

        /// <summary>
        /// 根据页索引获取页面对象
        /// </summary>
        /// <param name="Index">页索引</param>
        /// <returns>页面对象</returns>
        public BaseGuidePageControl GetPage(int Index)
        {
            // An out-of-range index, including -1 before any page is shown, gives null instead of
            // throwing.
            if (Index < 0 || Index >= PageCount) return null;

            return (BaseGuidePageControl)m_Pages[Index];
        }

        #endregion

        #region 标题栏管理操作

        /// <summary>
        /// 添加一个标题项目
        /// </summary>
        protected void AddTitleItem(BaseGuidePageControl Page)
        {
            Panel item = new Panel();
            item.BackColor = m_TitleBackColor;
            item.Top = 0;
            item.Size = m_TitleSize;
            // PageIndex 2 gives Left 200. UpdateTitleStatus recomputes this after each
            // renumbering.
            item.Left = Page.PageIndex * m_TitleSize.Width;
            item.Name = string.Format("pnlTitleItem_{0:S}", Page.PageCode);
            // Tag links the tile back to its page, and the paint handler, GetTitleItem and
            // UpdateTitleStatus all depend on this link.
            item.Tag = Page;
            Page.TitlePanel = item;
            item.Paint += new PaintEventHandler(TitlePanel_Paint);

            pnlTitle.Controls.Add(item);

            Label txtPageName = new Label();
            txtPageName.Text = Page.PageName;
            // The label is centred using its preferred size. A 60-pixel-wide text in a 100-pixel
            // tile gets Left (100 - 60) / 2 = 20.
            txtPageName.Left = (item.Width - txtPageName.PreferredWidth) / 2;
            txtPageName.Top = (item.Height - txtPageName.PreferredHeight) / 2;
            txtPageName.Size = txtPageName.PreferredSize;
            item.Controls.Add(txtPageName);
        }

        private void TitlePanel_Paint(object sender, PaintEventArgs e)
        {
            Panel pnl = (Panel)sender;
            BaseGuidePageControl page = (BaseGuidePageControl)pnl.Tag;

            // The borders are given as left, top, right and bottom. Only the first tile draws a
            // left edge, and each tile draws its right edge, so neighbouring tiles share a single
            // divider line and none draws a bottom edge.
            if (page.PageIndex == 0)
            {
                //绘制方框
                ControlPaint.DrawBorder(e.Graphics, pnl.ClientRectangle, Color.Silver, 1, ButtonBorderStyle.Solid,
                    Color.Silver, 1, ButtonBorderStyle.Solid,
                    Color.Silver, 1, ButtonBorderStyle.Solid,
                    Color.Silver, 0, ButtonBorderStyle.Solid);
            }
            else
            {
                //绘制方框
                ControlPaint.DrawBorder(e.Graphics, pnl.ClientRectangle, Color.Silver, 0, ButtonBorderStyle.Solid,
                    Color.Silver, 1, ButtonBorderStyle.Solid,
                    Color.Silver, 1, ButtonBorderStyle.Solid,
                    Color.Silver, 0, ButtonBorderStyle.Solid);
            }
        }

        /// <summary>
        /// 根据页索引获取页面标题项
        /// </summary>
        /// <param name="PageIndex">页索引</param>
        /// <returns>页面标题项</returns>
        protected Panel GetTitleItem(int PageIndex)
        {
            Panel tabTitlePage;
            BaseGuidePageControl frmPage;

            // This linear search assumes every child of pnlTitle is a Panel whose Tag is a page,
            // which holds because only AddTitleItem adds controls there. It returns null when no
            // tile has the requested index.
            foreach (Panel objItem in pnlTitle.Controls)
            {
                tabTitlePage = objItem;
                frmPage = (BaseGuidePageControl)(tabTitlePage.Tag);
                if (frmPage.PageIndex == PageIndex)
                {
                    return tabTitlePage;
                }
            }

            return null;
        }

        /// <summary>
        /// 更新页面索引
        /// </summary>
        protected void UpdatePageIndex()
        {
            BaseGuidePageControl Page;
            // The position in m_Pages is the single source of truth for PageIndex, so this must
            // run after any add or insert.
            for (int i = 0; i < m_Pages.Count; i++)
            {
                Page = (BaseGuidePageControl)m_Pages[i];
                Page.PageIndex = i;
            }
        }

        /// <summary>
        /// 更新页面标题状态
        /// </summary>
        protected void UpdateTitleStatus()
        {
            BaseGuidePageControl Page;
            // Each tile is repositioned from its page's current index and highlighted only when
            // that index equals CurrentPageIndex.
            foreach (Panel pnl in pnlTitle.Controls)
            {
                Page = (BaseGuidePageControl)pnl.Tag;
                pnl.Left = Page.PageIndex * m_TitleSize.Width;
                pnl.BackColor = (CurrentPageIndex == Page.PageIndex ? m_SelectedTitleBackColor : m_TitleBackColor);
            }
        }
        #endregion

        #region 窗体功能导航
        /// <summary>
        /// 跳转到下一页面
        /// </summary>
        protected void OnNextPage()
        {
            // Going forward is refused on the last page and when there are no pages. With 3 pages,
            // index 2 stops here.
            if (PageCount > 0 && CurrentPageIndex < PageCount - 1)
            {
                SelectPage(EGuidePageAction.Forward);
            }
        }

        /// <summary>
        /// 跳转到上一页面
        /// </summary>
        protected void OnPreviousPage()
        {
            // This also covers the -1 state before any page is shown.
            if (CurrentPageIndex > 0)
            {
                SelectPage(EGuidePageAction.Back);
            }
        }

        /// <summary>
        /// 完成
        /// </summary>
        protected void OnFinish()
        {
            LeopardReturn ret;

            //当前页需要提交数据
            BaseGuidePageControl pageControl = (BaseGuidePageControl)m_Pages[CurrentPageIndex];
            // Only the current page is asked to commit. The form closes on success, and otherwise
            // stays open and shows the returned message.
            ret = pageControl.OnFinish();
            if (ret.IsSuccess())
            {
                Close();
            }
            else
            {
                ret.ShowMessageBox();
            }
        }

        protected override void OnClose()
        {
            Close();
        }

        /// <summary>
        /// 切换页面
        /// </summary>
        /// <param name="Action"></param>
        /// <returns></returns>
        protected LeopardReturn SelectPage(EGuidePageAction Action)
        {
            LeopardReturn ret;
            LeopardReturn hr = new LeopardReturn();

            BaseGuidePageControl oldPageControl = null;
            BaseGuidePageControl newPageControl = null;

            int oldPageIndex = -1;
            int newPageIndex = -1;
            // First always targets index 0 with no old page. Forward from index 1 gives old 1 and
            // new 2, and Back from 1 gives old 1 and new 0.
            switch (Action)
            {
                case EGuidePageAction.First:
                    oldPageIndex = -1;
                    newPageIndex = 0;
                    break;
                case EGuidePageAction.Forward:
                    oldPageIndex = m_CurrentPageIndex;
                    newPageIndex = m_CurrentPageIndex + 1;
                    break;
                case EGuidePageAction.Back:
                    oldPageIndex = m_CurrentPageIndex;
                    newPageIndex = m_CurrentPageIndex - 1;
                    break;
            }

            //准备关闭当前页面
            if (oldPageIndex >= 0 && oldPageIndex < PageCount)
            {
                oldPageControl = (BaseGuidePageControl)m_Pages[oldPageIndex];
                ret = oldPageControl.OnPrepareHide(Action);
                if (ret.IsUnSuccess())
                {
                    return hr.ReturnError(ret);
                }
            }

            //显示页面选择事件
            pnlContent.Controls.Clear();
            TriggerPageSelectingEvent(oldPageIndex, newPageIndex, Action);

            //显示新页面
            if (newPageIndex >= 0 && newPageIndex < PageCount)
            {
                newPageControl = (BaseGuidePageControl)m_Pages[newPageIndex];
                pnlContent.Controls.Add(newPageControl);
                ret = newPageControl.OnPrepareShow(Action);
                if (ret.IsUnSuccess())
                {
                    return hr.ReturnError(ret);
                }
            }

            //将窗口加载在Location(1,1)位置
            newPageControl.Location = new Point(1, 1);

            //保存并更新状态
            CurrentPageIndex = newPageIndex;

            return hr.ReturnSuccess();
        }

        /// <summary>
        /// 触发页面转换事件
        /// </summary>
        protected void OnCurrentPageIndexChanged()
        {
            // The buttons are updated before the titles. Both read the already-stored
            // CurrentPageIndex.
            UpdateButtonStatus();
            UpdateTitleStatus();
        }

        /// <summary>
        /// 更新按钮状态
        /// </summary>
        public void UpdateButtonStatus()
        {
            //检查“上一步”按钮的状态
            if (PageCount <= 1 || CurrentPageIndex == 0)
            {
                btnPreviousStep.Enabled = false;
            }
            else
            {
                btnPreviousStep.Enabled = true;
            }

            //检查“下一步”按钮的状态
            if (PageCount <= 1 || CurrentPageIndex == PageCount - 1)
            {
                btnNextStep.Enabled = false;
            }
            else
            {
                btnNextStep.Enabled = true;
            }

            //检查“完成”按钮的状态
            if (PageCount >= 1 && CurrentPageIndex == PageCount - 1)
            {
                btnFinish.Enabled = true;
            }
            else
            {
                btnFinish.Enabled = false;
            }

            //检查当前页面的按钮状态
            if (CurrentPageIndex >= 0)
            {
                BaseGuidePageControl Page = GetPage(CurrentPageIndex);
                if (!Page.CanBack) btnPreviousStep.Enabled = false;
                if (!Page.CanForward) btnNextStep.Enabled = false;
            }
        }

        /// <summary>
        /// 触发选择新的页面事件
        /// </summary>
        /// <param name="OldPageIndex">旧的页面下标</param>
        /// <param name="NewPageIndex">新的页面下标</param>
        /// <param name="Action">动作</param>
        private void TriggerPageSelectingEvent(int OldPageIndex, int NewPageIndex, EGuidePageAction Action)
        {
            // Handlers run synchronously in the middle of SelectPage, between hiding the old page
            // and showing the new one.
            if (PageSelectingEvent != null)
            {
                GuideFormPageSelectingEventArgs arg = new GuideFormPageSelectingEventArgs(OldPageIndex, NewPageIndex, Action);
                PageSelectingEvent(this, arg);
            }
        }

        #endregion

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Only the designer container is disposed here. The controls added to the form are
            // left to the base class.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
    }

    #region GuideFormPageSelectingEventArgs

    /// <summary>
    /// 导航窗体页面选择事件参数
    /// </summary>
    public class GuideFormPageSelectingEventArgs : EventArgs
    {
        /// <summary>
        /// 原来的页面下标
        /// </summary>
        public int OldPageIndex;
        /// <summary>
        /// 新的页面下标
        /// </summary>
        public int NewPageIndex;
        /// <summary>
        /// 用户操作
        /// </summary>
        public EGuidePageAction Action;

        /// <summary>
        /// 构造函数
        /// </summary>
        public GuideFormPageSelectingEventArgs()
        {
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        public GuideFormPageSelectingEventArgs(int oldPageIndex, int newPageIndex, EGuidePageAction action)
        {
            // For the First action OldPageIndex is -1. NewPageIndex may also be outside the page
            // range when the form has no pages.
            OldPageIndex = oldPageIndex;
            NewPageIndex = newPageIndex;
            Action = action;
        }
    }
    #endregion
}
