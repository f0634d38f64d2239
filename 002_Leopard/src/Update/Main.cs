/*
 * Windows form that runs an update: the user picks a .rar package, and the start button hands its
 * path to an UpdateManager that was given this form as its Owner. Progress comes back through two
 * public methods. ReceiveUpdateLog appends lines to the log box. ReceiveUpdateControlCode
 * highlights the panel for the current stage and clears or replaces the log. The five stage panels
 * sit in a column on the left, and the designer settings start with Prepare highlighted.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace Leopard.Update
{
	/// <summary>
	/// Main 的摘要说明。
	/// </summary>
	public class Main : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Button btnStartUpdate;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.Button btnSelectUpdateFile;
		private System.Windows.Forms.TextBox tbxUpdateFilePath;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.GroupBox groupBox2;
		private System.Windows.Forms.Panel pnlTableSchemaUpdate;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.RichTextBox rtbUpdateLog;
		private System.Windows.Forms.Panel pnlProgramUpdate;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Panel pnlTableDataUpdate;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Panel pnlFinish;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.Panel pnlPrepare;
		private System.Windows.Forms.Label label6;
		private UpdateManager m_UpdateManager;
		/// <summary>
		/// 清理所有正在使用的资源。
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if( components != null )
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Windows 窗体设计器生成的代码
		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{
            this.btnStartUpdate = new System.Windows.Forms.Button();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.btnSelectUpdateFile = new System.Windows.Forms.Button();
            this.tbxUpdateFilePath = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.pnlFinish = new System.Windows.Forms.Panel();
            this.label5 = new System.Windows.Forms.Label();
            this.pnlProgramUpdate = new System.Windows.Forms.Panel();
            this.label4 = new System.Windows.Forms.Label();
            this.pnlTableDataUpdate = new System.Windows.Forms.Panel();
            this.label3 = new System.Windows.Forms.Label();
            this.rtbUpdateLog = new System.Windows.Forms.RichTextBox();
            this.pnlTableSchemaUpdate = new System.Windows.Forms.Panel();
            this.label2 = new System.Windows.Forms.Label();
            this.pnlPrepare = new System.Windows.Forms.Panel();
            this.label6 = new System.Windows.Forms.Label();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.pnlFinish.SuspendLayout();
            this.pnlProgramUpdate.SuspendLayout();
            this.pnlTableDataUpdate.SuspendLayout();
            this.pnlTableSchemaUpdate.SuspendLayout();
            this.pnlPrepare.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnStartUpdate
            // 
            this.btnStartUpdate.Location = new System.Drawing.Point(470, 25);
            this.btnStartUpdate.Name = "btnStartUpdate";
            this.btnStartUpdate.Size = new System.Drawing.Size(75, 23);
            this.btnStartUpdate.TabIndex = 0;
            this.btnStartUpdate.Text = "开始更新";
            this.btnStartUpdate.UseVisualStyleBackColor = true;
            this.btnStartUpdate.Click += new System.EventHandler(this.btnStartUpdate_Click);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.btnSelectUpdateFile);
            this.groupBox1.Controls.Add(this.tbxUpdateFilePath);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Controls.Add(this.btnStartUpdate);
            this.groupBox1.Location = new System.Drawing.Point(10, 10);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(575, 60);
            this.groupBox1.TabIndex = 1;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "更新设置";
            // 
            // btnSelectUpdateFile
            // 
            this.btnSelectUpdateFile.Location = new System.Drawing.Point(405, 25);
            this.btnSelectUpdateFile.Name = "btnSelectUpdateFile";
            this.btnSelectUpdateFile.Size = new System.Drawing.Size(35, 23);
            this.btnSelectUpdateFile.TabIndex = 3;
            this.btnSelectUpdateFile.Text = "...";
            this.btnSelectUpdateFile.UseVisualStyleBackColor = true;
            this.btnSelectUpdateFile.Click += new System.EventHandler(this.btnSelectUpdateFile_Click);
            // 
            // tbxUpdateFilePath
            // 
            this.tbxUpdateFilePath.Location = new System.Drawing.Point(80, 25);
            this.tbxUpdateFilePath.Name = "tbxUpdateFilePath";
            this.tbxUpdateFilePath.ReadOnly = true;
            this.tbxUpdateFilePath.Size = new System.Drawing.Size(320, 21);
            this.tbxUpdateFilePath.TabIndex = 2;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(23, 29);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(53, 12);
            this.label1.TabIndex = 1;
            this.label1.Text = "更新文件";
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.pnlPrepare);
            this.groupBox2.Controls.Add(this.pnlFinish);
            this.groupBox2.Controls.Add(this.pnlProgramUpdate);
            this.groupBox2.Controls.Add(this.pnlTableDataUpdate);
            this.groupBox2.Controls.Add(this.rtbUpdateLog);
            this.groupBox2.Controls.Add(this.pnlTableSchemaUpdate);
            this.groupBox2.Location = new System.Drawing.Point(12, 97);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(573, 257);
            this.groupBox2.TabIndex = 2;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "更新状态";
            // 
            // pnlFinish
            // 
            this.pnlFinish.BackColor = System.Drawing.Color.Honeydew;
            this.pnlFinish.Controls.Add(this.label5);
            this.pnlFinish.Location = new System.Drawing.Point(10, 140);
            this.pnlFinish.Name = "pnlFinish";
            this.pnlFinish.Size = new System.Drawing.Size(100, 30);
            this.pnlFinish.TabIndex = 4;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(10, 8);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(53, 12);
            this.label5.TabIndex = 0;
            this.label5.Text = "更新完成";
            // 
            // pnlProgramUpdate
            // 
            this.pnlProgramUpdate.BackColor = System.Drawing.Color.Honeydew;
            this.pnlProgramUpdate.Controls.Add(this.label4);
            this.pnlProgramUpdate.Location = new System.Drawing.Point(10, 110);
            this.pnlProgramUpdate.Name = "pnlProgramUpdate";
            this.pnlProgramUpdate.Size = new System.Drawing.Size(100, 30);
            this.pnlProgramUpdate.TabIndex = 2;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(10, 8);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(53, 12);
            this.label4.TabIndex = 0;
            this.label4.Text = "程序更新";
            // 
            // pnlTableDataUpdate
            // 
            this.pnlTableDataUpdate.BackColor = System.Drawing.Color.Honeydew;
            this.pnlTableDataUpdate.Controls.Add(this.label3);
            this.pnlTableDataUpdate.Location = new System.Drawing.Point(10, 80);
            this.pnlTableDataUpdate.Name = "pnlTableDataUpdate";
            this.pnlTableDataUpdate.Size = new System.Drawing.Size(100, 30);
            this.pnlTableDataUpdate.TabIndex = 3;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(10, 8);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(65, 12);
            this.label3.TabIndex = 0;
            this.label3.Text = "表数据更新";
            // 
            // rtbUpdateLog
            // 
            this.rtbUpdateLog.Location = new System.Drawing.Point(120, 20);
            this.rtbUpdateLog.Name = "rtbUpdateLog";
            this.rtbUpdateLog.ReadOnly = true;
            this.rtbUpdateLog.Size = new System.Drawing.Size(440, 225);
            this.rtbUpdateLog.TabIndex = 2;
            this.rtbUpdateLog.Text = "";
            // 
            // pnlTableSchemaUpdate
            // 
            this.pnlTableSchemaUpdate.BackColor = System.Drawing.Color.Honeydew;
            this.pnlTableSchemaUpdate.Controls.Add(this.label2);
            this.pnlTableSchemaUpdate.Location = new System.Drawing.Point(10, 50);
            this.pnlTableSchemaUpdate.Name = "pnlTableSchemaUpdate";
            this.pnlTableSchemaUpdate.Size = new System.Drawing.Size(100, 30);
            this.pnlTableSchemaUpdate.TabIndex = 1;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(10, 8);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(65, 12);
            this.label2.TabIndex = 0;
            this.label2.Text = "表结构更新";
            // 
            // pnlPrepare
            // 
            this.pnlPrepare.BackColor = System.Drawing.Color.LightGreen;
            this.pnlPrepare.Controls.Add(this.label6);
            this.pnlPrepare.Location = new System.Drawing.Point(10, 20);
            this.pnlPrepare.Name = "pnlPrepare";
            this.pnlPrepare.Size = new System.Drawing.Size(100, 30);
            this.pnlPrepare.TabIndex = 5;
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(10, 8);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(53, 12);
            this.label6.TabIndex = 0;
            this.label6.Text = "准备更新";
            // 
            // Main
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(592, 366);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Main";
            this.Text = "更新";
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.pnlFinish.ResumeLayout(false);
            this.pnlFinish.PerformLayout();
            this.pnlProgramUpdate.ResumeLayout(false);
            this.pnlProgramUpdate.PerformLayout();
            this.pnlTableDataUpdate.ResumeLayout(false);
            this.pnlTableDataUpdate.PerformLayout();
            this.pnlTableSchemaUpdate.ResumeLayout(false);
            this.pnlTableSchemaUpdate.PerformLayout();
            this.pnlPrepare.ResumeLayout(false);
            this.pnlPrepare.PerformLayout();
            this.ResumeLayout(false);

		}
		#endregion
		private System.ComponentModel.IContainer components = null;

		public Main()
		{
			//
			// Windows 窗体设计器支持所必需的
			//
			InitializeComponent();

			// Database managers are registered before the UpdateManager is created and linked to
			// this form as its Owner.
			Leopard.Data.DatabaseFactory.RegisterDatabaseManager();
			m_UpdateManager = new UpdateManager();
			m_UpdateManager.Owner = this;
		}

		/// <summary>
		/// Each call reassigns the whole Text with the message and a newline appended, e.g. "a\n"
		/// and then "a\nb\n".
		/// </summary>
		public void ReceiveUpdateLog(string message)
		{
			this.rtbUpdateLog.Text += message + "\n";
		}

		/// <summary>
		/// Each stage code turns its own panel LightGreen and the other four Honeydew, so only one
		/// stage is highlighted at a time.
		/// </summary>
		public void ReceiveUpdateControlCode(EUpdateControlCode status)
		{
			switch(status)
			{
				case EUpdateControlCode.Prepare:
						pnlPrepare.BackColor = Color.LightGreen;
						pnlTableSchemaUpdate.BackColor = Color.Honeydew;
						pnlTableDataUpdate.BackColor = Color.Honeydew;
						pnlProgramUpdate.BackColor = Color.Honeydew;
						pnlFinish.BackColor = Color.Honeydew;
						// Clearing on every stage change leaves the log showing only the current
						// stage's messages.
						rtbUpdateLog.Clear();
						break;

				case EUpdateControlCode.UpdateTableSchema:
						pnlPrepare.BackColor = Color.Honeydew;
						pnlTableSchemaUpdate.BackColor = Color.LightGreen;
						pnlTableDataUpdate.BackColor = Color.Honeydew;
						pnlProgramUpdate.BackColor = Color.Honeydew;
						pnlFinish.BackColor = Color.Honeydew;
						rtbUpdateLog.Clear();
						break;
				
				case EUpdateControlCode.UpdateTableData:
						pnlPrepare.BackColor = Color.Honeydew;
						pnlTableSchemaUpdate.BackColor = Color.Honeydew;
						pnlTableDataUpdate.BackColor = Color.LightGreen;
						pnlProgramUpdate.BackColor = Color.Honeydew;
						pnlFinish.BackColor = Color.Honeydew;
						rtbUpdateLog.Clear();
						break;

				case EUpdateControlCode.UpdateProgram:
						pnlPrepare.BackColor = Color.Honeydew;
						pnlTableSchemaUpdate.BackColor = Color.Honeydew;
						pnlTableDataUpdate.BackColor = Color.Honeydew;
						pnlProgramUpdate.BackColor = Color.LightGreen;
						pnlFinish.BackColor = Color.Honeydew;
						rtbUpdateLog.Clear();
						break;

				case EUpdateControlCode.Finish:
						pnlPrepare.BackColor = Color.Honeydew;
						pnlTableSchemaUpdate.BackColor = Color.Honeydew;
						pnlTableDataUpdate.BackColor = Color.Honeydew;
						pnlProgramUpdate.BackColor = Color.Honeydew;
						pnlFinish.BackColor = Color.LightGreen;
						// Finish replaces the log with a completion message instead of clearing
						// it.
						rtbUpdateLog.Text = "更新完毕！";
						break;
		
				// Failed changes nothing, so the last highlighted stage and its log messages stay
				// visible.
				case EUpdateControlCode.Failed:
						break;
			}
		}
		private void btnSelectUpdateFile_Click(object sender, System.EventArgs e)
		{
			// Only *.rar files are offered. RestoreDirectory puts the current directory back after
			// the dialog closes, and cancelling keeps the previous path.
			OpenFileDialog openFileDialog = new OpenFileDialog();
			openFileDialog.Filter = "更新包|*.rar";
			openFileDialog.RestoreDirectory = true;
			DialogResult dialogResult = openFileDialog.ShowDialog();
			if (dialogResult == DialogResult.OK)
			{
				tbxUpdateFilePath.Text = openFileDialog.FileName;
			}
		
		}

		private void btnStartUpdate_Click(object sender, System.EventArgs e)
		{
			// The path box is read-only, so its text comes only from the file dialog. A blank path
			// shows a prompt and starts nothing.
			string filePath = this.tbxUpdateFilePath.Text.Trim();
			if (filePath == "")
			{
				MessageBox.Show("请选择更新包！");
			}
			else
			{
				// The path must be set on the manager before its update thread is started.
				m_UpdateManager.PackageFilePath = filePath;
				m_UpdateManager.StartUpdateThread();
			}
		}
	
	}
}
