/*
 * Builds and drives a form editor's controls. LoadControls reads the header, then the data source,
 * then the body from XML, and the controls they create register themselves through the Append
 * methods. The two registered lists then serve name lookups, read-only propagation, required-field
 * checks and text export. Layout sizes the body and then adjusts the editor's height to fit it.
 */
using System;
using System.Windows.Forms;
using System.Xml;
using System.Data;
using System.Collections;

using Leopard.Data;
using Leopard.Util;

namespace Leopard.WinForms.FormEditor
{
	public class FormEditorControlManager
	{
		private FormEditor m_FormEditor = null;
		/// <summary>
		/// All registered controls, searched by GetControl and DoLayoutControl; it is filled only
		/// through AppendControl.
		/// </summary>
		private ArrayList m_Controls = null;
		/// <summary>
		/// Registered editing controls, kept in registration order, which sets the order of
		/// required checks and table columns.
		/// </summary>
		private ArrayList m_EditorControls = null;
		private FormEditorBodyControl m_BodyControl = null;
		private FormEditorHeaderControl m_HeaderControl = null;
		/// <summary>
		/// The first control that failed the latest RequiredCheck; null after a passing check.
		/// </summary>
		private FormEditorBaseEditorControl m_RequireEditorControl = null;

		public FormEditorBaseEditorControl RequireEditorControl
		{
			get 
			{ 
				return m_RequireEditorControl; 
			}
		}

		private bool m_ReadOnly = false;


		public bool ReadOnly
		{
			get
			{
				return m_ReadOnly;
			}
			set
			{
				// Controls are notified only on a real change, so setting the same value twice
				// does nothing.
				if (m_ReadOnly != value)
				{
					m_ReadOnly = value;
					OnReadOnlyChanged();
				}
			}
		}
		public FormEditorControlManager(FormEditor formEditor)
		{
			m_FormEditor = formEditor;
			m_ReadOnly = false;
			// The editor must be assigned first, because the reset clears its child controls.
			ResetControlManager();
		}
		
		public void ResetControlManager()
		{
			m_HeaderControl = new FormEditorHeaderControl();
			m_BodyControl = new FormEditorBodyControl();
			m_Controls = new ArrayList();
			m_EditorControls = new ArrayList();
			// Drops the old header, body and lists and removes every child control from the
			// editor, leaving nothing registered.
			m_FormEditor.Controls.Clear();
		}
		public LeopardReturn LoadControls(string xmlContent)
		{
			LeopardReturn ret = new LeopardReturn();
			XmlDocument doc = new XmlDocument();
			try 
			{
				doc.LoadXml(xmlContent);
			}
			catch(Exception e)
			{
				// Malformed XML returns an error carrying the parser message instead of throwing.
				return ret.ReturnError(e.Message);
			}
			XmlElement Element = (XmlElement)doc.SelectSingleNode("FormEditor/Header");
			if (Element == null)
				return ret.ReturnError("获取Header元素失败");
			// Parts are loaded in order. If a later element is missing, the parts already loaded
			// stay loaded while the call reports an error.
			m_HeaderControl.SetFormEditor (m_FormEditor);
			m_HeaderControl.LoadXml(Element);

			Element = (XmlElement)doc.SelectSingleNode("FormEditor/DataSource");
			if (Element == null)
				return ret.ReturnError("获取DataSource元素失败");
			GetDataManager().LoadDataSource(Element);
			
			Element = (XmlElement)doc.SelectSingleNode("FormEditor/Body");
			if (Element == null)
				return ret.ReturnError("获取Body元素失败");
			m_BodyControl.SetFormEditor (m_FormEditor);
			m_BodyControl.LoadXml(Element);
			// InitControl runs only after the whole body XML is read.
			m_BodyControl.InitControl();
			return ret.ReturnSuccess();
		}
		public bool Layout()
		{
			// The body is laid out within the editor's current size and shrunk to its children.
			// The editor height then becomes the margins plus the body height; for example,
			// margins 5 and 5 with a body height of 300 give 310.
			m_BodyControl.DoLayout(m_FormEditor.Width,m_FormEditor.Height);
			m_BodyControl.FitChildren();
			int w = m_BodyControl.MarginStyle.Left + m_BodyControl.Width + m_BodyControl.MarginStyle.Right;
			int h = m_BodyControl.MarginStyle.Top + m_BodyControl.Height + m_BodyControl.MarginStyle.Bottom;
			if (h != m_FormEditor.Height)
			{
				m_FormEditor.Height = h;
			}
			return true;
		}
		
		public void AppendControl(FormEditorBaseControl Control)
		{
			m_Controls.Add(Control);
		}

		public void AppendEditorControl(FormEditorBaseEditorControl EditorControl)
		{
			m_EditorControls.Add(EditorControl);
		}
		
		
		/// <summary>
		/// Hidden, read-only and optional controls are skipped. The check stops at the first empty
		/// required control, so each call shows at most one message.
		/// </summary>
		public bool RequiredCheck(bool SetFocusFlag)
		{
			m_RequireEditorControl = null;

			string msg;
			foreach (FormEditorBaseEditorControl c in m_EditorControls)
			{
				if (!c.Visible)
				{continue;}
				if (c.ReadOnly)
				{continue;}
				if (! c.IsRequired)
				{continue;}
				if (! c.RequiredCheck())
				{
					msg = c.Header + "不能为空！";
					System.Windows.Forms.MessageBox.Show(msg);
					m_RequireEditorControl = c;
					if (SetFocusFlag)
					{
						m_RequireEditorControl.SetFocus();
					}
					return false;
				}
			}
			return true;
		}

		public void ResetEditorControls()
		{
			foreach (FormEditorBaseEditorControl c in m_EditorControls)
			{
				c.ResetControl ();
			}
		}

		public void OnReadOnlyChanged()
		{
			foreach (FormEditorBaseEditorControl c in m_EditorControls)
			{
				c.CheckReadOnlyChanged();
			}			
		}

		public void GetAllControlTexts(System.Collections.Hashtable Texts) 
		{
			foreach (FormEditorBaseEditorControl c in m_EditorControls)
			{
			}
		}
		/// <summary>
		/// Builds one string column per editor control, named after the control, and a single row
		/// of their texts. With no controls, the table has no columns and one empty row.
		/// </summary>
		public DataTable GetTextTable()
		{
			DataTable table = new DataTable();
			foreach (Object c in m_EditorControls)
			{
				FormEditorBaseEditorControl control = (FormEditorBaseEditorControl)c;
				// Two controls with the same name make Columns.Add throw DuplicateNameException.
				table.Columns.Add( new System.Data.DataColumn(control.Name,typeof(string)));
			}
			DataRow row = table.NewRow();
			foreach (Object c in m_EditorControls)
			{
				FormEditorBaseEditorControl control = (FormEditorBaseEditorControl)c;
				row[control.Name] = control.GetText();
			}
			table.Rows.Add(row);
			return table;
		}
		
		/// <summary>
		/// Linear search that returns the first control with a matching name, or null.
		/// </summary>
		public FormEditorBaseControl GetControl(string Name)
		{
			foreach(FormEditorBaseControl c  in m_Controls)
			{
				if (c.Name == Name)
				{
					return c;
				}
			}
			return null;
		}
		
		public FormEditorBaseEditorControl GetEditorControl(string Name)
		{
			foreach(FormEditorBaseEditorControl c in m_EditorControls)
			{
				if (c.Name == Name)
				{
					return c;
				}
			}
			return null;
		}
		
		/// <summary>
		/// A missing control and an empty one both yield an empty string.
		/// </summary>
		public string GetEditorControlText(string Name)
		{
			FormEditorBaseEditorControl c = GetEditorControl(Name);
			if (c != null)
				return c.GetText();
			return string.Empty;
		}

		/// <summary>
		/// Returns false for an unknown name; otherwise it returns the control's own SetText
		/// result.
		/// </summary>
		public bool SetEditorControlText(string Name, string strText)
		{
			FormEditorBaseEditorControl c = GetEditorControl(Name);
			if (c != null)
				return c.SetText(strText);
			return false;
		}

		public bool SetEditorControlAttribute(string Name, string AttributeKey, object AttributeValue)
		{
			FormEditorBaseEditorControl c = GetEditorControl(Name);
			if (c != null)
			{
				c.SetAttributeValue(AttributeKey,AttributeValue);
				return true;
			}			
			return false;
		}
		public LeopardReturn PostControlCommand(string Name,string CommandCode,object[] Arguments)
		{
			FormEditorBaseEditorControl c = GetEditorControl(Name);
			if (c == null)
			{
				return LeopardReturn.ReturnNewError(string.Format("编辑控件[{0:S}]不存在",Name));
			}
			return c.PostCommand(CommandCode,Arguments);
		}
		/// <summary>
		/// Looks in all registered controls, not only the editing ones.
		/// </summary>
		public LeopardReturn DoLayoutControl(string Name,int MaxWidth,int MaxHeight)
		{
			FormEditorBaseControl c = GetControl(Name);
			if (c == null)
			{
				return LeopardReturn.ReturnNewError(string.Format("编辑控件[{0:S}]不存在",Name));
			}
			return c.DoLayout(MaxWidth,MaxHeight);
		}		
		/// <summary>
		/// An unknown name is ignored without any signal, unlike the sibling setters that return
		/// false.
		/// </summary>
		public void SetEditorControlReadOnly(string name,bool readOnly)
		{
			FormEditorBaseEditorControl c = GetEditorControl(name);
			if (c!=null) c.ReadOnly = readOnly;
		}

		public bool SetEditorControlVisible(string name,bool visible)
		{
			FormEditorBaseEditorControl c = GetEditorControl(name);			
			if (c != null)
			{
				c.Visible = visible;
				return true;
			}
			return false;
		}

		/// <summary>
		/// An unknown name reads the same as a hidden control.
		/// </summary>
		public bool GetEditorControlVisible(string name)
		{
			FormEditorBaseEditorControl c = GetEditorControl(name);
			if (c != null)
			{
				return c.Visible;
			}
			return false;
		}
		public bool SetEditorControlHeader(string name,string header)
		{
			FormEditorBaseEditorControl c = GetEditorControl(name);
			if (c != null)
			{
				c.Header = header;
				return true;
			}
			return false;
		}
		public bool ResetEditorControl(string Name)
		{
			FormEditorBaseEditorControl c = GetEditorControl(Name);
			if (c != null)
			{
				c.ResetControl();
				return true;
			}
			return false;
		}
		private FormEditorDataManager GetDataManager()
		{
			return m_FormEditor.GetDataManager();
		}

		/// <summary>
		/// Dumps the body's control tree to a message box in debug mode, and to the log otherwise.
		/// </summary>
		private void OutputControlInfo(bool DebugMode)
		{
			string strInfo = ReadControlInfo(m_BodyControl.GetControl(),0);
			if (DebugMode)
			{
				System.Windows.Forms.MessageBox.Show(m_FormEditor.FormEditorCode + "\n" + strInfo);
			}
			else
			{
				Leopard.Util.LeopardLog.Info(m_FormEditor.FormEditorCode + "\n" + strInfo);
			}
		}

		/// <summary>
		/// Recursively writes one line per control with its type name and bounds, indented one tab
		/// per depth; a grandchild of the root gets two tabs.
		/// </summary>
		private string ReadControlInfo(Control control,int level)
		{
			System.Type t = control.GetType();
			string Name = t.Name;
			string Blank = string.Empty;
			for(int i=0;i<level;i++)
			{
				Blank = Blank + "\t";
			}



			string Info = string.Format("{0:S}{1:S}[L:{2:D} T:{3:D} W:{4:D} H:{5:D}]\n",Blank,Name,control.Left,control.Top,control.Width,control.Height);
			
			foreach (Control c in control.Controls)
			{
				Info  = Info + ReadControlInfo(c,level+1);
			}
			
			return Info;
		}
	}    
}
