using Leopard.Data;
using Leopard.Cache;
using Leopard.WinForms.Base; 

using System.Windows.Forms;
using System.Drawing;
using System.Collections; 
using System.ComponentModel;

namespace Leopard.WinForms.Base
{
	/// <summary>
	///  The BaseReportForm class is the base class of all report forms.
	/// </summary>
	public class BaseReportForm :  BaseLeopardForm 
	{
		/// <summary>
		/// Also used as the form's Name in InitializeComponent.
		/// </summary>
		public const string TransCode = "BaseReportForm";
		public bool CloseAfterSave; 
		public Hashtable Values; 
		
		private IContainer components = null;

		public BaseReportForm()
		{
			// 该调用是 Windows.Forms 窗体设计器所必需的。
			InitializeComponent();
			// Created in the constructor, so subclasses can add entries as soon as the form
			// exists.
			Values = new Hashtable(); 
		}
		
		/// <summary>
		/// Initialize form of some special components.
		/// </summary>
		protected virtual void InitForm()
		{
		}

		/// <summary>
		/// Load All data in this form!
		/// </summary>
		public virtual bool LoadForm()
		{
			// The base form has nothing to load, so this always reports success.
			return true;
		}

		/// <summary>
		/// 清理所有正在使用的资源。
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing && components != null )
			{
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager (typeof (BaseReportForm));
			this.SuspendLayout ();
			// 
			// BaseReportForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF (6F, 12F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size (292, 266);
			this.FormBorderStyle = FormBorderStyle.FixedSingle;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject ("$this.Icon")));
			this.Name = TransCode;
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterScreen;
			this.Text = "FormEditor";
			this.ResumeLayout (false);

		}
		#endregion
	}
}
