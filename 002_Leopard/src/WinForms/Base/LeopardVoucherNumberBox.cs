/*
 * A text box tied to a voucher number definition, which SetVoucherNumberCode looks up by code in
 * the voucher number cache. Key/value pairs stored through SetValue are handed to that definition
 * when generating a number or reading the current one. When the definition's type is "Auto", the
 * box is made read-only, and OnReadOnlyChanged turns ReadOnly back on whenever KeepReadOnly is
 * set. SetVoucherNumberCode has to succeed before GenerateVoucherNumber or GetCurrentVoucherNumber
 * is called, since both use the looked-up definition.
 */
using System;
using System.Windows.Forms;

using Leopard.Data;
using Leopard.Util;
using Leopard.Cache; 

namespace Leopard.WinForms.Base
{
	public class LeopardVoucherNumberBox : System.Windows.Forms.TextBox
	{
		protected System.Collections.Hashtable m_Values; 
		protected string m_VoucherNumberCode; 
		public string VoucherNumberCode
		{
			get
			{
				return m_VoucherNumberCode; 
			}
		}
		private bool m_KeepReadOnly = false;
		public bool KeepReadOnly
		{
			get
			{
				return m_KeepReadOnly; 
			}
			set
			{
				m_KeepReadOnly = value; 
			}
		}
		
		private LPD_VoucherNumberExt m_VoucherNumberExt; 
		
		public LeopardVoucherNumberBox()
		{
			m_Values = new System.Collections.Hashtable(); 
		}
		
		public LeopardVoucherNumberBox(string VoucherNumberCode)
		{
			m_Values = new System.Collections.Hashtable();
			// In the designer no lookup happens, so the box keeps no code and no definition.
			if (!SystemUtil.IsVsDesignMode) 
			{
				SetVoucherNumberCode(VoucherNumberCode); 
			}
		}
		
		public LeopardReturn SetVoucherNumberCode(string VoucherNumberCode)
		{
			LeopardReturn LR = new LeopardReturn(); 
			
			// The code is stored even when the lookup below fails.
			m_VoucherNumberCode = VoucherNumberCode; 
			
			m_VoucherNumberExt = LeopardFactory.GetVoucherNumberCache().GetVoucherNumberExt(m_VoucherNumberCode); 
			if (m_VoucherNumberExt == null) 
			{
				return LR.ReturnError(string.Format("没有找到凭证编号[{0:S}]", VoucherNumberCode));
			}
			
			if (m_VoucherNumberExt.VoucherNumber.VoucherNumberType == "Auto") 
			{
				this.ReadOnly = true; 
				KeepReadOnly = true; 
			}
			return LR.ReturnSuccess(); 
		}

		protected override void OnReadOnlyChanged(EventArgs e)
		{
			base.OnReadOnlyChanged (e);
			// Setting ReadOnly back raises this handler again, which then does nothing because
			// ReadOnly is already true.
			if (KeepReadOnly && ! this.ReadOnly) 
			{
				this.ReadOnly = true; 
			}
		}
		
		public string GenerateVoucherNumber()
		{
			return m_VoucherNumberExt.GenerateVoucherNumber(m_Values); 
		}
		
		public string GetCurrentVoucherNumber()
		{
			return m_VoucherNumberExt.GetCurrentVoucherNumber(m_Values); 
		}
		
		public void SetValue(string Key, string Value)
		{
			m_Values[Key] = Value; 
		}
	}
}
