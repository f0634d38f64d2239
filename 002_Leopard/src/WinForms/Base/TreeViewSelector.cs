/*
 * A selector window that shows its choices in a TreeView. When a node is double-clicked, it stores
 * that node in SelectedNode and then calls the base class's AcceptSelect. FillResultView is an
 * empty hook for subclasses to fill the tree.
 */
using System;
using System.Windows.Forms;
using System.Data;
using System.ComponentModel;
using System.Drawing;
using System.ComponentModel.Design.Serialization;
using System.ComponentModel.Design;
using Leopard.Data;

namespace Leopard.WinForms.Base
{
    /// <summary>
    /// TreeViewSelector ==> 树形选择框类
    /// </summary>
    public class TreeViewSelector
        : Leopard.WinForms.Base.BaseLeopardSelector
    {
        protected DataTable m_Results;
        /// <summary>
        /// Set just before AcceptSelect runs, so code called from AcceptSelect can read the chosen
        /// node.
        /// </summary>
        protected TreeNode SelectedNode;

        /// <summary>
        /// patten方法构造函数，这时候的构造函数实际上继承了基类的构造函数的内容。
        /// 由后续的实际类的构造函数调用本构造函数
        /// </summary>
        public TreeViewSelector()
        {
            InitTreeViewSelector();
        }

        protected void InitTreeViewSelector()
        {
            InitializeComponent();

            // The handler is attached after InitializeComponent because trvResult exists only once
            // that method has run.
            trvResult.DoubleClick += new EventHandler(trvResult_DoubleClick);
        }

        public override void HideSelector()
        {
            base.HideSelector();
        }

        private void trvResult_DoubleClick(object sender, EventArgs e)
        {
            this.SelectedNode = trvResult.SelectedNode;

            AcceptSelect();
        }

        /// <summary>
        /// This handler is not subscribed here, so a subclass must attach it to an event for it to
        /// run.
        /// </summary>
        protected virtual void dgvResult_AfterSelect(object sender, TreeViewEventArgs e)
        {
            this.SelectedNode = e.Node;

            AcceptSelect();
        }

        protected virtual void FillResultView()
        {

        }

        #region 窗口设计

        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates the tree and puts it inside pnlFrame, which the base selector provides. Moving
        /// each child to index 0 in turn leaves the z-order as header, then operation panel, then
        /// tree.
        /// </summary>
        private void InitializeComponent()
        {
            this.trvResult = new System.Windows.Forms.TreeView();
            this.pnlFrame.SuspendLayout();
            this.pnlHeader.SuspendLayout();
            this.SuspendLayout();
            this.pnlFrame.Controls.Add(this.trvResult);

            this.pnlFrame.Controls.SetChildIndex(this.trvResult, 0);
            this.pnlFrame.Controls.SetChildIndex(this.pnlOperation, 0);
            this.pnlFrame.Controls.SetChildIndex(this.pnlHeader, 0);
            // btnClose
            // 
            this.btnClose.FlatAppearance.BorderColor = System.Drawing.Color.Gray;
            // pnlOperation
            // 
            this.pnlOperation.Size = new System.Drawing.Size(596, 0);
            // trvResult
            // 
            this.trvResult.ItemHeight = 18;
            this.trvResult.Location = new System.Drawing.Point(2, 25);
            this.trvResult.Name = "trvResult";
            this.trvResult.Size = new System.Drawing.Size(596, 370);
            this.trvResult.TabIndex = 10;
            // 
            // TreeViewSelector
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(601, 401);
            this.Name = "TreeViewSelector";
            this.Text = "TreeViewSelector";
            this.pnlFrame.ResumeLayout(false);
            this.pnlHeader.ResumeLayout(false);
            this.pnlHeader.PerformLayout();
            this.ResumeLayout(false);

        }

        protected System.Windows.Forms.TreeView trvResult;

        #endregion
    }


}
