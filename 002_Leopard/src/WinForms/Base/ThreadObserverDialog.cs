/*
 * Shows a progress window for a worker thread. The caller assigns TaskThread, and optionally
 * TaskName and AutoCloseFlag, and the Shown handler resets the display and starts that thread. The
 * worker reports back through the InvokeSend* methods, which marshal each call onto the UI thread
 * with Control.Invoke and land in the matching OnReceive* handler. Those handlers update the log
 * label and progress bar and move ThreadStatus from Run to Cancel, Success or Error, which decides
 * whether the close button may close the window.
 */
using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using System.ComponentModel;

using Leopard.Util;
using Leopard.Data;

namespace Leopard.WinForms.Base
{
    /// <summary>
    /// 线程观察窗体
    /// </summary>
    public class ThreadObserverDialog : Form, IThreadObserver
    {
        /// <summary>
        /// 标题文本框
        /// </summary>
        private Label lblTitle;
        /// <summary>
        /// 进度条
        /// </summary>
        private ProgressBar pgbTask;
        /// <summary>
        /// 任务进度标签
        /// </summary>
        private Label label1;
        /// <summary>
        /// 运行日志标签
        /// </summary>
        private Label lblLog;
        /// <summary>
        /// 组件集合
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// 释放组件资源内存空间
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The component container is released only on an explicit Dispose, and then the base
            // form cleans up its controls.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// 初始化窗体
        /// </summary>
        private void InitializeComponent()
        {
            lblTitle = new System.Windows.Forms.Label();
            pgbTask = new System.Windows.Forms.ProgressBar();
            label1 = new System.Windows.Forms.Label();
            lblLog = new System.Windows.Forms.Label();
            btnClose = new System.Windows.Forms.Button();
            btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lblTitle
            // 
            lblTitle.AutoSize = true;
            lblTitle.Font = new System.Drawing.Font("新宋体", 10F, System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            lblTitle.Location = new System.Drawing.Point(48, 20);
            lblTitle.Name = "lblTitle";
            lblTitle.Size = new System.Drawing.Size(67, 14);
            lblTitle.TabIndex = 0;
            lblTitle.Text = "任务名称";
            // 
            // pgbTask
            // 
            pgbTask.Location = new System.Drawing.Point(50, 50);
            pgbTask.Name = "pgbTask";
            pgbTask.Size = new System.Drawing.Size(220, 23);
            pgbTask.Style = System.Windows.Forms.ProgressBarStyle.Continuous;
            pgbTask.TabIndex = 1;
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Location = new System.Drawing.Point(17, 56);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(29, 12);
            label1.TabIndex = 2;
            label1.Text = "进度";
            // 
            // lblLog
            // 
            lblLog.AutoSize = true;
            lblLog.Location = new System.Drawing.Point(50, 89);
            lblLog.Name = "lblLog";
            lblLog.Size = new System.Drawing.Size(53, 12);
            lblLog.TabIndex = 3;
            lblLog.Text = "运行日志";
            // 
            // btnClose
            // 
            btnClose.Location = new System.Drawing.Point(50, 124);
            btnClose.Name = "btnClose";
            btnClose.Size = new System.Drawing.Size(75, 23);
            btnClose.TabIndex = 6;
            btnClose.Text = "关 闭";
            btnClose.UseVisualStyleBackColor = true;
            btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // btnCancel
            // 
            btnCancel.Location = new System.Drawing.Point(195, 124);
            btnCancel.Name = "btnCancel";
            btnCancel.Size = new System.Drawing.Size(75, 23);
            btnCancel.TabIndex = 7;
            btnCancel.Text = "终 止";
            btnCancel.UseVisualStyleBackColor = true;
            btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // ThreadObserverDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(292, 166);
            this.Controls.Add(pgbTask);
            this.Controls.Add(lblTitle);
            this.Controls.Add(label1);
            this.Controls.Add(btnCancel);
            this.Controls.Add(btnClose);
            this.Controls.Add(lblLog);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ThreadObserverDialog";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "任务运行中";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        /// <summary>
        /// 任务线程属性
        /// </summary>
        public Thread TaskThread
        {
            get
            {
                return m_TaskThread;
            }
            set
            {
                // Must be assigned before the form is shown, because the Shown handler starts the
                // thread stored here, and a thread that has already been started cannot be started
                // again.
                m_TaskThread = value;
            }
        }
        /// <summary>
        /// 任务名称属性
        /// </summary>
        public string TaskName
        {
            get
            {
                return m_TaskName;
            }
            set
            {
                m_TaskName = value;
                // Assigning a name rewrites the title and recentres it using the form's outer
                // width; a width of 300 and a preferred label width of 120 put the label at 90.
                lblTitle.Text = m_TaskName + ",请稍等...";
                lblTitle.Left = (this.Width - lblTitle.PreferredWidth) / 2;
            }
        }
        /// <summary>
        /// 线程状态属性
        /// </summary>
        public EThreadStatus ThreadStatus
        {
            get
            {
                // Read-only from outside; after construction it changes only in the Shown handler
                // and in OnReceiveControl.
                return m_ThreadStatus;
            }
        }
        /// <summary>
        /// 自动关闭标记
        /// </summary>
        public bool AutoCloseFlag
        {
            get
            {
                return m_AutoCloseFlag;
            }
            set
            {
                // Read only when completion code 8 arrives.
                m_AutoCloseFlag = value;
            }
        }
        /// <summary>
        /// 线程对象
        /// </summary>
        private Thread m_TaskThread;
        /// <summary>
        /// 任务名称
        /// </summary>
        private string m_TaskName;
        /// <summary>
        /// 线程状态
        /// </summary>
        private EThreadStatus m_ThreadStatus;
        /// <summary>
        /// 自动关闭标记
        /// </summary>
        private bool m_AutoCloseFlag;
        /// <summary>
        /// 终止任务按钮
        /// </summary>
        private Button btnCancel;
        /// <summary>
        /// 关闭按钮
        /// </summary>
        private Button btnClose;
        /// <summary>
        /// 线程通知委托
        /// </summary>
        /// <param name="MessageContent">消息内容</param>
        /// <param name="NewLine">新行标识</param>
        protected delegate void ThreadMessageDelegate(string MessageContent, bool NewLine);
        /// <summary>
        /// 线程通知委托
        /// </summary>
        /// <param name="ControlCode">控制代码</param>
        /// <param name="Return">线程返回结果</param>
        protected delegate void ThreadControlDelegate(int ControlCode, LeopardReturn Return);
        /// <summary>
        /// 线程通知委托
        /// </summary>
        /// <param name="Maximum">最大值</param>
        /// <param name="Value">数值</param>
        protected delegate void ThreadProgressDelegate(int Maximum, int Value);
        /// <summary>
        /// 构造方法
        /// </summary>
        public ThreadObserverDialog()
        {
            //初始化组件
            InitializeComponent();
            //线程对象为空
            m_TaskThread = null;
            //线程状态为初始化
            m_ThreadStatus = EThreadStatus.Init;
            //禁用自动关闭标记
            m_AutoCloseFlag = false;
            //终止按钮不可用
            btnCancel.Enabled = false;
            //绑定窗体显示事件
            this.Shown += new EventHandler(ThreadObserverDialog_Shown);
        }
        /// <summary>
        /// 显示窗体事件
        /// </summary>
        /// <param name="sender">事件触发对象</param>
        /// <param name="e">事件对象</param>
        private void ThreadObserverDialog_Shown(object sender, EventArgs e)
        {
            //初始化组件属性
            pgbTask.Maximum = 100;
            // The bar is reset to 0 of 100 before the worker starts, so any earlier progress is
            // cleared.
            pgbTask.Value = 0;
            lblLog.Text = string.Empty;
            //线程存在
            if (m_TaskThread != null)
            {
                //线程状态为运行中
                m_ThreadStatus = EThreadStatus.Run;
                //失能关闭按钮
                btnClose.Enabled = false;
                //开始运行
                m_TaskThread.Start();
            }
        }
        /// <summary>
        /// 线程发送消息通知
        /// </summary>
        /// <param name="MessageContent">消息内容</param>
        /// <param name="NewLine">新行标识</param>
        public virtual void OnReceiveMessage(string MessageContent, bool NewLine)
        {
            // NewLine true replaces the log text with the message and false appends it, so
            // "Copying" followed by "..." with NewLine false shows "Copying...".
            if (NewLine)
                lblLog.Text = MessageContent;
            else
                lblLog.Text += MessageContent;
        }
        /// <summary>
        /// 线程发送控制通知
        /// </summary>
        /// <param name="ControlCode">控制代码</param>
        /// <param name="Return">线程返回结果</param>
        public virtual void OnReceiveControl(int ControlCode, LeopardReturn Return)
        {
            // Codes other than 7, 8 and 9 leave the dialog unchanged; code 1 is handled explicitly
            // but also does nothing, and no code inspects Return.
            switch (ControlCode)
            {
                //控制状态通知
                case 1:
                    break;
                //线程被用户终止
                case 7:
                    //开启关闭按钮
                    btnClose.Enabled = true;
                    //线程状态为终止
                    m_ThreadStatus = EThreadStatus.Cancel;
                    break;
                //线程运行完成
                case 8:
                    //进度置为100%
                    if (pgbTask.Maximum != pgbTask.Value)
                    {
                        // On completion the bar is filled to its current maximum even if the
                        // worker never sent a final progress value.
                        pgbTask.Value = pgbTask.Maximum;
                    }
                    //开启关闭按钮
                    btnClose.Enabled = true;
                    //线程状态为完成
                    m_ThreadStatus = EThreadStatus.Success;
                    //启动自动关闭
                    if (AutoCloseFlag)
                    {
                        // With AutoCloseFlag set, the window closes on success only; after a
                        // cancel or an error it stays open for the user.
                        Close();
                    }
                    break;
                //线程运行错误
                case 9:
                    //开启关闭按钮
                    btnClose.Enabled = true;
                    //线程状态为错误
                    m_ThreadStatus = EThreadStatus.Error;
                    break;
            }
        }
        /// <summary>
        /// 线程发送进度通知
        /// </summary>
        /// <param name="Maximum">最大值</param>
        /// <param name="Value">数值</param>
        public virtual void OnReceiveProgress(int Maximum, int Value)
        {
            //校准参数
            if (Maximum < 10) Maximum = 10;
            // Maximum is raised to at least 10 and Value is then held between 0 and that maximum,
            // so (5, 7) becomes (10, 7) and (50, 80) becomes (50, 50).
            if (Value < 0) Value = 0;
            if (Value > Maximum) Value = Maximum;
            //刷新进度
            pgbTask.Maximum = Maximum;
            // Maximum is set first, so the clamped Value never exceeds the bar's maximum, which
            // would make ProgressBar throw.
            pgbTask.Value = Value;
        }
        /// <summary>
        /// 线程发送消息通知
        /// </summary>
        /// <param name="MessageContent">消息内容</param>
        /// <param name="NewLine">新行标识</param>
        public virtual void InvokeSendThreadNotify(string MessageContent, bool NewLine)
        {
            ThreadMessageDelegate Delegate;
            Delegate = new ThreadMessageDelegate(OnReceiveMessage);
            // Control.Invoke runs OnReceiveMessage on the thread that owns the form and blocks the
            // worker until the handler returns, so the worker thread never touches the label.
            this.Invoke(Delegate, new object[] { MessageContent, NewLine });
        }
        /// <summary>
        /// 线程发送控制通知
        /// </summary>
        /// <param name="ControlCode">控制代码</param>
        /// <param name="Return">线程返回结果</param>
        public virtual void InvokeSendThreadControl(int ControlCode, LeopardReturn Return)
        {
            ThreadControlDelegate Delegate;
            Delegate = new ThreadControlDelegate(OnReceiveControl);
            // Control codes use the same marshalling; because Invoke waits, the status change is
            // complete before the worker continues.
            this.Invoke(Delegate, new object[] { ControlCode, Return });
        }
        /// <summary>
        /// 线程发送进度通知
        /// </summary>
        /// <param name="Maximum">最大值</param>
        /// <param name="Value">数值</param>
        public virtual void InvokeSendThreadProgress(int Maximum, int Value)
        {
            ThreadProgressDelegate Delegate;
            Delegate = new ThreadProgressDelegate(OnReceiveProgress);
            // Progress values go through the same blocking Invoke, and the clamping happens on the
            // UI thread inside OnReceiveProgress.
            this.Invoke(Delegate, new object[] { Maximum, Value });
        }
        /// <summary>
        /// 关闭按钮
        /// </summary>
        /// <param name="sender">事件触发对象</param>
        /// <param name="e">事件对象</param>
        private void btnClose_Click(object sender, EventArgs e)
        {
            // While the status is Run the window refuses to close; Run is set only when the Shown
            // handler starts the thread and is left only through control codes 7, 8 or 9.
            if (m_ThreadStatus == EThreadStatus.Run)
            {
                MessageBox.Show("任务正常执行中，请稍后再试！");
                return;
            }
            else
                Close();
        }
        /// <summary>
        /// 终止按钮
        /// </summary>
        /// <param name="sender">事件触发对象</param>
        /// <param name="e">事件对象</param>
        private void btnCancel_Click(object sender, EventArgs e)
        {

        }
    }
}
