/*
 * Input control that wraps a ComboBox inside the BaseLeopardInput frame, next to the base's bottom
 * line control. DropDownStyle and ItemHeight are stored in fields, so they can be set before the
 * combo exists. InitInputControl then creates the combo, applies both values, forwards
 * SelectedIndexChanged to FireValueChanged and adds the combo to Controls. The value is read and
 * written through the combo's SelectedValue. Every override first checks that the controls it uses
 * exist, so calls made earlier do nothing or return empty or null.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;

namespace Leopard.WinForms.Base.Input
{
	/// <summary>
	/// LeopardComboInput 的摘要说明。
	/// </summary>
	public class LeopardComboInput : BaseLeopardInput
	{
		/// <summary>
		/// 内部组件
		/// </summary>
		protected ComboBox m_InputControl;

		/// <summary>
		/// 内部串变量
		/// </summary>
		protected string m_Text;

		#region 其他

		[DefaultValue("")]
		[Category("外观")]
		[Description("获取或者设置文本")]
		public override string Text
		{
			get
			{
				// Before the inner combo exists, the text reads as an empty string.
				return m_InputControl != null ? m_InputControl.Text : string.Empty;
			}

			set
			{
				if (m_InputControl != null)
				{
					m_InputControl.Text = value;
				}
				// Layout reruns after every text assignment; if a control is still missing,
				// OnSizeChanged just returns.
				OnSizeChanged();
			}
		}

		#endregion

		[DefaultValue(ComboBoxStyle.DropDownList)]
		[Description("获取或者设置指定组合框的值")]
		[Category("外观")]
		public System.Windows.Forms.ComboBoxStyle DropDownStyle
		{
			get{return m_DropDownStyle;}
			// The style is kept even before the combo exists, and InitInputControl applies it
			// later.
			set
			{
				m_DropDownStyle = value;
				if (m_InputControl != null)
				{
					m_InputControl.DropDownStyle = value;
				}
			}
		}
		protected System.Windows.Forms.ComboBoxStyle m_DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;

		[Category("外观")]
		[Description("获取或者设置组合框中某项的高度")]
		[DefaultValue(15)]
		public int ItemHeight
		{
			get{return m_ItemHeight;}
			set
			{
				m_ItemHeight = value;
				if (m_InputControl != null)
				{
					m_InputControl.ItemHeight = value;
				}
			}
		}
		protected int m_ItemHeight = 15;

		#region 获取内部控件
		/// <summary>
		/// 获取输入控件
		/// </summary>
		public ComboBox InputControl
		{
			get
			{
				return m_InputControl;
			}
		}
		#endregion

		private System.ComponentModel.IContainer components = null;
		
		public LeopardComboInput()
		{
		}

		#region InitInputControl
		/// <summary>
		/// 初始化输入控件组合框
		/// </summary>
		protected override void InitInputControl()
		{
			m_InputControl = new System.Windows.Forms.ComboBox();
			m_InputControl.DropDownStyle = DropDownStyle;
			m_InputControl.ItemHeight = ItemHeight;
			// Any selection change, whether from the user, SetValue or ResetValue, raises the
			// value-changed notification.
			m_InputControl.SelectedIndexChanged += new EventHandler(m_InputControl_SelectedIndexChanged);
			this.Controls.Add(m_InputControl);
		}
		#endregion

		#region m_InputControl_SelectedIndexChanged

		protected void m_InputControl_SelectedIndexChanged(object sender, EventArgs e)
		{
			FireValueChanged(e);
		}
			#endregion

		#region 简便值设置与读取方法
		public override void SetValue(object value)
		{
			// A null value is ignored, so SetValue cannot clear the selection.
			if (m_InputControl == null || value == null)
			{
				return;
			}

			// The assignment is skipped when the current SelectedValue already equals the value.
			if(m_InputControl.SelectedValue == null || (!m_InputControl.SelectedValue.Equals(value)))
			{
				m_InputControl.SelectedValue = value;
			}
		}

		public override object GetValue()
		{
			if (m_InputControl == null)
			{
				return null;
			}
			
			return m_InputControl.SelectedValue;
		}
		#endregion
		
		#region OnControlStyleChanged
		protected override void OnControlStyleChanged()
		{
			// Both controls are needed. ControlStyle values other than TextBox and BottomLine
			// leave the look unchanged.
			if(m_LineControl == null || m_InputControl == null)
			{
				return;
			}

			// TextBox style gives a standard combo with no line. BottomLine gives a flat combo
			// over a visible one-pixel line.
			if(ControlStyle == ELeopardInputControlStyle.TextBox)
			{
				m_InputControl.FlatStyle = System.Windows.Forms.FlatStyle.Standard;
				m_LineControl.Visible = false;
			}else if(ControlStyle == ELeopardInputControlStyle.BottomLine)
			{
				m_InputControl.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
				m_LineControl.Visible = true;
			}
		}
		#endregion

		#region OnInputBackColorChanged
		protected override void OnInputBackColorChanged()
		{
			if (m_InputControl == null)
			{
				return;
			}
			m_InputControl.BackColor = m_InputBackColor;
		}
		#endregion

		#region OnSizeChanged
		protected override void OnSizeChanged()
		{
			if (m_LineControl == null || m_InputControl == null)
			{
				return;
			}

			// Example: Width 200, Height 23 and Padding 2 on every side give a combo 196 wide and
			// 19 high at left 2. The line is then at top 22, 196 wide and 1 high.
			m_InputControl.Width = this.Width - this.Padding.Left - this.Padding.Right;
			m_InputControl.Height = this.Height - this.Padding.Top - this.Padding.Bottom;
			m_InputControl.Left = this.Padding.Left;
			// Centering uses the height the combo reports after the assignment, e.g. (23 - 19) / 2
			// = 2.
			m_InputControl.Top = ((this.Height - m_InputControl.Height) / 2);

			m_LineControl.Left = this.Padding.Left;
			m_LineControl.Top = this.Height - 1;
			m_LineControl.Width = this.Width - this.Padding.Left - this.Padding.Right;
			m_LineControl.Height = 1;
		}
		#endregion

		#region OnReadOnlyChanged
		protected override void OnReadOnlyChanged()
		{
			if (m_LineControl == null || m_InputControl == null)
			{
				return;
			}

			// A read-only control takes the background color unless KeepBackColorWhenReadOnly is
			// set. In every other case the input back color is used.
			if (ReadOnly && (!KeepBackColorWhenReadOnly))
			{
				m_InputControl.BackColor = m_BackgroundColor;
			}
			else
			{
				m_InputControl.BackColor = m_InputBackColor;
			}
		}
		#endregion

		#region ResetValue
		/// <summary>
		/// 重置值
		/// </summary>
		public override void ResetValue()
		{
			if (m_InputControl == null)
			{
				return;
			}

			// With items present the first one is selected; an empty list leaves the selection as
			// it is.
			if (m_InputControl.Items != null && m_InputControl.Items.Count >0)
			{
				m_InputControl.SelectedIndex = 0;
			}
		}
		#endregion





		#region InitializeComponent
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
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
			this.BackColor = System.Drawing.Color.Transparent;
			this.Name = "LeopardComboInput";this.Size = new System.Drawing.Size(200, 23);
			
			this.ResumeLayout(false);
		}
		#endregion
		#endregion
	}
}
