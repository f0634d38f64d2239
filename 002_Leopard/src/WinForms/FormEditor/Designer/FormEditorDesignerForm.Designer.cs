namespace Leopard.WinForms.FormEditor.Designer
{
    partial class FormEditorDesignerForm
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.treeView1 = new System.Windows.Forms.TreeView();
            this.cmsFormEditorTreeView = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.smiNewEntityNode = new System.Windows.Forms.ToolStripMenuItem();
            this.smiNewNode = new System.Windows.Forms.ToolStripMenuItem();
            this.smiNewTextBoxNode = new System.Windows.Forms.ToolStripMenuItem();
            this.smiNewComboBoxNode = new System.Windows.Forms.ToolStripMenuItem();
            this.smiNewRichTextBoxNode = new System.Windows.Forms.ToolStripMenuItem();
            this.smiNewDateTimePickerNode = new System.Windows.Forms.ToolStripMenuItem();
            this.smiNewNumericBoxNode = new System.Windows.Forms.ToolStripMenuItem();
            this.smiNewSelectorNode = new System.Windows.Forms.ToolStripMenuItem();
            this.smiNewCheckBoxNode = new System.Windows.Forms.ToolStripMenuItem();
            this.smiNewVoucherNumberNode = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.smiNewDivNode = new System.Windows.Forms.ToolStripMenuItem();
            this.smiNewTableNode = new System.Windows.Forms.ToolStripMenuItem();
            this.smiNewRowNode = new System.Windows.Forms.ToolStripMenuItem();
            this.smiNewCellNode = new System.Windows.Forms.ToolStripMenuItem();
            this.smiDeleteNode = new System.Windows.Forms.ToolStripMenuItem();
            this.propertyGrid1 = new System.Windows.Forms.PropertyGrid();
            this.btnSave = new System.Windows.Forms.Button();
            this.btnMoveUp = new System.Windows.Forms.Button();
            this.btnMoveDown = new System.Windows.Forms.Button();
            this.cmsFormEditorTreeView.SuspendLayout();
            this.SuspendLayout();
            // 
            // treeView1
            // 
            this.treeView1.ContextMenuStrip = this.cmsFormEditorTreeView;
            this.treeView1.HideSelection = false;
            this.treeView1.Location = new System.Drawing.Point(10, 10);
            this.treeView1.Name = "treeView1";
            this.treeView1.Size = new System.Drawing.Size(280, 419);
            this.treeView1.TabIndex = 0;
            this.treeView1.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeView1_AfterSelect);
            // 
            // cmsFormEditorTreeView
            // 
            this.cmsFormEditorTreeView.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.smiNewEntityNode,
            this.smiNewNode,
            this.smiDeleteNode});
            this.cmsFormEditorTreeView.Name = "cmsSelectNodeType";
            this.cmsFormEditorTreeView.Size = new System.Drawing.Size(153, 92);
            // 
            // smiNewEntityNode
            // 
            this.smiNewEntityNode.Name = "smiNewEntityNode";
            this.smiNewEntityNode.Size = new System.Drawing.Size(152, 22);
            this.smiNewEntityNode.Text = "新增实体节点";
            // 
            // smiNewNode
            // 
            this.smiNewNode.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.smiNewTextBoxNode,
            this.smiNewComboBoxNode,
            this.smiNewRichTextBoxNode,
            this.smiNewDateTimePickerNode,
            this.smiNewNumericBoxNode,
            this.smiNewSelectorNode,
            this.smiNewCheckBoxNode,
            this.smiNewVoucherNumberNode,
            this.toolStripSeparator1,
            this.smiNewDivNode,
            this.smiNewTableNode,
            this.smiNewRowNode,
            this.smiNewCellNode});
            this.smiNewNode.Name = "smiNewNode";
            this.smiNewNode.Size = new System.Drawing.Size(152, 22);
            this.smiNewNode.Text = "新增元素节点";
            // 
            // smiNewTextBoxNode
            // 
            this.smiNewTextBoxNode.Name = "smiNewTextBoxNode";
            this.smiNewTextBoxNode.Size = new System.Drawing.Size(118, 22);
            this.smiNewTextBoxNode.Text = "文本框";
            // 
            // smiNewComboBoxNode
            // 
            this.smiNewComboBoxNode.Name = "smiNewComboBoxNode";
            this.smiNewComboBoxNode.Size = new System.Drawing.Size(118, 22);
            this.smiNewComboBoxNode.Text = "下拉框";
            // 
            // smiNewRichTextBoxNode
            // 
            this.smiNewRichTextBoxNode.Name = "smiNewRichTextBoxNode";
            this.smiNewRichTextBoxNode.Size = new System.Drawing.Size(118, 22);
            this.smiNewRichTextBoxNode.Text = "富文本框";
            // 
            // smiNewDateTimePickerNode
            // 
            this.smiNewDateTimePickerNode.Name = "smiNewDateTimePickerNode";
            this.smiNewDateTimePickerNode.Size = new System.Drawing.Size(118, 22);
            this.smiNewDateTimePickerNode.Text = "日期框";
            // 
            // smiNewNumericBoxNode
            // 
            this.smiNewNumericBoxNode.Name = "smiNewNumericBoxNode";
            this.smiNewNumericBoxNode.Size = new System.Drawing.Size(118, 22);
            this.smiNewNumericBoxNode.Text = "数字框";
            // 
            // smiNewSelectorNode
            // 
            this.smiNewSelectorNode.Name = "smiNewSelectorNode";
            this.smiNewSelectorNode.Size = new System.Drawing.Size(118, 22);
            this.smiNewSelectorNode.Text = "选择框";
            // 
            // smiNewCheckBoxNode
            // 
            this.smiNewCheckBoxNode.Name = "smiNewCheckBoxNode";
            this.smiNewCheckBoxNode.Size = new System.Drawing.Size(118, 22);
            this.smiNewCheckBoxNode.Text = "复选框";
            // 
            // smiNewVoucherNumberNode
            // 
            this.smiNewVoucherNumberNode.Name = "smiNewVoucherNumberNode";
            this.smiNewVoucherNumberNode.Size = new System.Drawing.Size(118, 22);
            this.smiNewVoucherNumberNode.Text = "凭证编号";
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(115, 6);
            // 
            // smiNewDivNode
            // 
            this.smiNewDivNode.Name = "smiNewDivNode";
            this.smiNewDivNode.Size = new System.Drawing.Size(118, 22);
            this.smiNewDivNode.Text = "面板";
            // 
            // smiNewTableNode
            // 
            this.smiNewTableNode.Name = "smiNewTableNode";
            this.smiNewTableNode.Size = new System.Drawing.Size(118, 22);
            this.smiNewTableNode.Text = "表格";
            // 
            // smiNewRowNode
            // 
            this.smiNewRowNode.Name = "smiNewRowNode";
            this.smiNewRowNode.Size = new System.Drawing.Size(118, 22);
            this.smiNewRowNode.Text = "表格行";
            // 
            // smiNewCellNode
            // 
            this.smiNewCellNode.Name = "smiNewCellNode";
            this.smiNewCellNode.Size = new System.Drawing.Size(118, 22);
            this.smiNewCellNode.Text = "表格单元";
            // 
            // smiDeleteNode
            // 
            this.smiDeleteNode.Name = "smiDeleteNode";
            this.smiDeleteNode.Size = new System.Drawing.Size(152, 22);
            this.smiDeleteNode.Text = "删除节点";
            this.smiDeleteNode.Click += new System.EventHandler(this.smiDeleteNode_Click);
            // 
            // propertyGrid1
            // 
            this.propertyGrid1.Location = new System.Drawing.Point(300, 10);
            this.propertyGrid1.Name = "propertyGrid1";
            this.propertyGrid1.Size = new System.Drawing.Size(280, 450);
            this.propertyGrid1.TabIndex = 1;
            // 
            // btnSave
            // 
            this.btnSave.Location = new System.Drawing.Point(201, 435);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new System.Drawing.Size(90, 26);
            this.btnSave.TabIndex = 4;
            this.btnSave.Text = "保存并关闭";
            this.btnSave.UseVisualStyleBackColor = true;
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            // 
            // btnMoveUp
            // 
            this.btnMoveUp.Location = new System.Drawing.Point(10, 435);
            this.btnMoveUp.Name = "btnMoveUp";
            this.btnMoveUp.Size = new System.Drawing.Size(90, 26);
            this.btnMoveUp.TabIndex = 5;
            this.btnMoveUp.Text = "节点上移";
            this.btnMoveUp.UseVisualStyleBackColor = true;
            this.btnMoveUp.Click += new System.EventHandler(this.btnMoveUp_Click);
            // 
            // btnMoveDown
            // 
            this.btnMoveDown.Location = new System.Drawing.Point(106, 435);
            this.btnMoveDown.Name = "btnMoveDown";
            this.btnMoveDown.Size = new System.Drawing.Size(90, 26);
            this.btnMoveDown.TabIndex = 6;
            this.btnMoveDown.Text = "节点下移";
            this.btnMoveDown.UseVisualStyleBackColor = true;
            this.btnMoveDown.Click += new System.EventHandler(this.btnMoveDown_Click);
            // 
            // FormEditorDesignerForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(584, 465);
            this.Controls.Add(this.btnMoveDown);
            this.Controls.Add(this.btnMoveUp);
            this.Controls.Add(this.propertyGrid1);
            this.Controls.Add(this.btnSave);
            this.Controls.Add(this.treeView1);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormEditorDesignerForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "表单编辑设计器";
            this.cmsFormEditorTreeView.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.TreeView treeView1;
        private System.Windows.Forms.PropertyGrid propertyGrid1;
        private System.Windows.Forms.Button btnSave;
        private System.Windows.Forms.Button btnMoveUp;
        private System.Windows.Forms.Button btnMoveDown;
        private System.Windows.Forms.ContextMenuStrip cmsFormEditorTreeView;
        private System.Windows.Forms.ToolStripMenuItem smiNewEntityNode;
        private System.Windows.Forms.ToolStripMenuItem smiNewNode;
        private System.Windows.Forms.ToolStripMenuItem smiNewTextBoxNode;
        private System.Windows.Forms.ToolStripMenuItem smiNewComboBoxNode;
        private System.Windows.Forms.ToolStripMenuItem smiNewRichTextBoxNode;
        private System.Windows.Forms.ToolStripMenuItem smiNewDateTimePickerNode;
        private System.Windows.Forms.ToolStripMenuItem smiNewNumericBoxNode;
        private System.Windows.Forms.ToolStripMenuItem smiNewSelectorNode;
        private System.Windows.Forms.ToolStripMenuItem smiNewCheckBoxNode;
        private System.Windows.Forms.ToolStripMenuItem smiNewVoucherNumberNode;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripMenuItem smiNewDivNode;
        private System.Windows.Forms.ToolStripMenuItem smiNewTableNode;
        private System.Windows.Forms.ToolStripMenuItem smiNewRowNode;
        private System.Windows.Forms.ToolStripMenuItem smiNewCellNode;
        private System.Windows.Forms.ToolStripMenuItem smiDeleteNode;
    }
}
