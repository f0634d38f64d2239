/*
 * Builds an editable form field as a Panel holding a header label, a tail label and a hidden
 * read-only label, with subclasses adding the actual editor. LoadXml extends the base load by
 * turning each child of a DataBinding element into a data item through the data manager and a
 * named binding. It also parses the EditorStyle string and registers the control as an editor. The
 * expected order is SetFormEditor and SetParent, then LoadXml, then InitControl, which creates the
 * panel and hands it to the parent, then DoLayout, which positions the labels around the editor
 * area given by EditorStyle. Property changes after InitControl update the panel through
 * OnAtrributeValueChanged, and FireEditorControlValueChanged raises the value-changed event
 * without re-entry.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Xml;
using Leopard.Data;
using Leopard.Util;
using Leopard.WinForms;
using Leopard.WinForms.Base;

namespace Leopard.WinForms.FormEditor
{
	public class FormEditorBaseEditorControl : FormEditorBaseControl
	{
        #region Public Property

		public string Header
		{
			get { return GetAttributeStringValue("Header", string.Empty); }
			set { SetAttributeValue("Header", value); }
		}

		public string Tail
		{
			get { return GetAttributeStringValue("Tail", string.Empty); }
			set { SetAttributeValue("Tail", value); }
		}

		public override int Width
		{
			get { return GetAttributeIntValue("Width", 200); }
			set { SetAttributeValue("Width", value); }
		}

		public override int Height
		{
			get { return GetAttributeIntValue("Height", 30); }
			set { SetAttributeValue("Height", value); }
		}

        public override string ControlStyle
		{
			get { return GetAttributeStringValue("ControlStyle", string.Empty); }
			set { SetAttributeValue("ControlStyle", value); }
		}

		public string DataName
		{
			// Without a DataName entry, the control's Name is used.
			get { return GetAttributeStringValue("DataName", Name); }
			set { SetAttributeValue("DataName", value); }
		}

		public string DataType
		{
			get { return GetAttributeStringValue("DataType", string.Empty); }
			set { SetAttributeValue("DataType", value); }
		}

		public int DecimalLength
		{
			get { return GetAttributeIntValue("DecimalLength", 0); }
			set { SetAttributeValue("DecimalLength", value); }
		}

		public string DataMapping
		{
			get { return GetAttributeStringValue("DataMapping", string.Empty); }
			set { SetAttributeValue("DataMapping", value); }
		}

		public string EntityName
		{
			get { return GetAttributeStringValue("EntityName", string.Empty); }
			set { SetAttributeValue("EntityName", value); }
		}

		public bool IsRequired
		{
			get { return GetAttributeBooleanValue("IsRequired", false); }
			set { SetAttributeValue("IsRequired", value); }
		}

		public bool ReadOnly
		{
			get
			{
				// A read-only form editor forces every field to read-only, whatever the field's
				// own setting.
				if (m_FormEditor.ReadOnly)
				{
					return true;
				}
				return GetAttributeBooleanValue("ReadOnly", false);
			}
			set
			{
				// OnReadOnlyChanged runs on every assignment, even when SetAttributeValue found
				// the value unchanged.
				SetAttributeValue("ReadOnly", value);

				OnReadOnlyChanged();
			}
		}

		public bool WrapFlag
		{
			get { return GetAttributeBooleanValue("WrapFlag", false); }
			set { SetAttributeValue("WrapFlag", value); } 
		}

		public FormEditorLayerControl Layer
		{
			// The explicit cast gives null when there is no parent and throws InvalidCastException
			// when the parent is another control type.
			get { return (FormEditorLayerControl)m_Parent; }
		}

        #endregion

        #region Protect Member Variables

        protected Panel						m_Panel;
		protected Label						m_Header;
		protected Label						m_Tail;
		protected LeopardLabel				m_ReadOnlyLabel;

		protected bool						m_KeepSilence = false;
		/// <summary>
		/// Set while the value-changed event is being raised, so nested raises from handlers are
		/// skipped.
		/// </summary>
		protected bool						m_Locked = false;

		/// <summary>
		/// Maps a binding name to its FormEditorDataBinding, and is rebuilt by each LoadXml.
		/// </summary>
		protected Hashtable					m_DataBindings;

        #endregion

        #region Events

        public event EditorControlValueChangedEventHandler EditorControlValueChangedEvent;

		public int							ItemIndex = 0;

        #endregion

        #region Public Functions

		public FormEditorBaseEditorControl()
		{
			m_DataBindings = new Hashtable();
			EditorStyle = new FormEditorEditorStyle(this);
		}

		public override void LoadXml(XmlElement xmlElement)
		{
			base.LoadXml(xmlElement);

			m_DataBindings.Clear();

			XmlElement dataBindingElement = (XmlElement)xmlElement.SelectSingleNode("DataBinding");
			if (dataBindingElement != null)
			{
				foreach (XmlElement dataBindingItemElement in dataBindingElement.ChildNodes)
				{
					// The data item is added to the data manager before the name check. An entry
					// without DataBindingName therefore still creates its item but gets no binding
					// here.
					FormEditorBaseDataItem formEditorDataItem = GetDataManager().AddDataItemByXmlElement(dataBindingItemElement);
					if (formEditorDataItem == null)
					{
						continue;
					}

					// GetAttribute returns an empty string for a missing attribute. A repeated
					// name replaces the earlier binding.
					string dataBindingName = dataBindingItemElement.GetAttribute("DataBindingName");
					if (dataBindingName == null || dataBindingName == string.Empty)
					{
						continue;
					}

					FormEditorDataBinding formEditorDataBinding = new FormEditorDataBinding(dataBindingName, this, formEditorDataItem);
					m_DataBindings[dataBindingName] = formEditorDataBinding;
				}
			}

			EditorStyle.Parse(GetAttributeStringValue("EditorStyle", string.Empty));
			// Hashtable.Add throws if "EditorStyle" is already present, so LoadXml can run only
			// once per instance, unlike the indexer used for padding.
			m_StyleGroups.Add("EditorStyle", EditorStyle.GetStyles());

			GetControlManager().AppendEditorControl(this);
		}

		public override bool InitControl()
		{
			base.InitControl();

			// m_Parent must be set before this runs. The panel starts with the current Visible
			// value and the read-only label hidden.
			m_Panel = new Panel();
			m_Panel.Visible = Visible;

			m_Header = new Label();
			m_Header.Text = Header;

			m_Tail = new Label();
			m_Tail.Text = Tail;

			m_ReadOnlyLabel = new LeopardLabel();
			m_ReadOnlyLabel.Hide();

			m_Panel.Controls.Add(m_Header);
			m_Panel.Controls.Add(m_Tail);
            m_Panel.Controls.Add(m_ReadOnlyLabel);

			m_Parent.AddChildControl(m_Panel);

			return true;
		}

        public override LeopardReturn DoLayout(int MaxWidth, int MaxHeight)
		{
			// Only positive limits are applied. They are stored as attributes, which also resizes
			// the panel through OnAtrributeValueChanged, while zero or negative limits keep the
			// current size.
			if (MaxWidth > 0) Width = MaxWidth;
			if (MaxHeight > 0) Height = MaxHeight;

			return DoLayout();
		}

        public override LeopardReturn DoLayout()
		{
			m_Panel.Left = OffsetLeft + Left + MarginStyle.Left;
			m_Panel.Top = OffsetTop + Top + MarginStyle.Top;
			m_Panel.Width = Width;
            // An explicit Height attribute wins, then the LineHeight style, then the default of
            // 30.
            m_Panel.Height = (ExistAttribute("Height") || (!EditorStyle.ExistStyle("LineHeight"))) ? Height : EditorStyle.LineHeight;

			m_Header.Width = m_Header.PreferredWidth;
			m_Header.Height = m_Header.PreferredHeight;
			// The header ends 3 pixels left of the editor area: with EditorStyle.Left 80 and a
			// preferred width of 40 it starts at 37. Vertical centring uses integer division, so a
			// 30-pixel panel and a 13-pixel label give a Top of 8.
			m_Header.Left = EditorStyle.Left - m_Header.Width - 3;
			m_Header.Top = (m_Panel.Height-m_Header.PreferredHeight)/2;

			m_Tail.Width = m_Tail.PreferredWidth;
			m_Tail.Height = m_Tail.PreferredHeight;
			// The tail starts 3 pixels past the right edge of the editor area.
			m_Tail.Left = EditorStyle.Left + EditorStyle.Width + 3;
			m_Tail.Top = (m_Panel.Height - m_Tail.PreferredHeight)/2;

			return base.DoLayout();
		}

		public override void FitChildren(EFitChildrenPolicy WidthFitPolicy, EFitChildrenPolicy HeightFitPolicy)
		{
			// The size needed is the furthest right and bottom edge of any child plus the right
			// and bottom padding. For example, children reaching 250 with padding 5 need 255.
			int usedWidth = 0;
			int usedHeight = 0;

			foreach (Control control in m_Panel.Controls)
			{
                if (control.Right > usedWidth)
                {
                    usedWidth = control.Right;
                }

                if (control.Bottom > usedHeight)
                {
                    usedHeight = control.Bottom;
                }
			}

			usedWidth += PaddingStyle.Right;
			usedHeight += PaddingStyle.Bottom;

			// Without AutoSize nothing changes. Shrinking applies for ShrinkOnly or Both, and
			// growing for StretchOnly or Both. With Width 200 and a need of 255, only StretchOnly
			// and Both set Width to 255.
			if (AutoSize)
			{
                if (usedWidth < Width)
                {
                    if (WidthFitPolicy == EFitChildrenPolicy.ShrinkOnly || WidthFitPolicy == EFitChildrenPolicy.Both)
                    {
                        Width = usedWidth;
                    }
                }
				else if (usedWidth > Width)
				{
					if (WidthFitPolicy == EFitChildrenPolicy.StretchOnly || WidthFitPolicy == EFitChildrenPolicy.Both)
					{
						Width = usedWidth;
					}
				}

				if (usedHeight < Height)
				{
					if (HeightFitPolicy == EFitChildrenPolicy.ShrinkOnly || HeightFitPolicy == EFitChildrenPolicy.Both)
					{
						Height = usedHeight;
					}
				}
				else if (usedHeight > Height)
				{
					if (HeightFitPolicy == EFitChildrenPolicy.StretchOnly || HeightFitPolicy == EFitChildrenPolicy.Both)
					{
						Height = usedHeight;
					}
				}
			}
		}

		public FormEditorDataBinding GetDataBinding(string DataBindingName)
		{
			return m_DataBindings.Contains(DataBindingName) ? m_DataBindings[DataBindingName] as FormEditorDataBinding : null;
		}

		/// <summary>
		/// Nothing happens when there are no subscribers or the event is already being raised. The
		/// lock stops value changes made inside a handler from raising the event again.
		/// </summary>
		public void FireEditorControlValueChanged()
		{
			if (EditorControlValueChangedEvent == null)
			{
				return;
			}

			if (m_Locked)
			{
				return;
			}

			EditorControlValueChangedEventArgs e = new EditorControlValueChangedEventArgs();
			m_Locked = true;
			EditorControlValueChangedEvent(this, e);
			m_Locked = false;
		}

		public bool IsLocked()
		{
			return m_Locked;
		}

		public void CheckReadOnlyChanged()
		{
			OnReadOnlyChanged();
		}

		public virtual LeopardReturn PostCommand(string CommandCode, object[] Arguments)
		{
			return LeopardReturn.ReturnNewSccess();
		}

        public virtual void ResetControl() { }

        public virtual Object GetControlValue()
        { 
            return null;
        }

        public virtual void SetControlValue(Object controlValue)
        { }

        public virtual string GetText()
		{
			return string.Empty;
		}

		public virtual bool SetText(string strText)
		{
			return true;
		}

		public virtual bool RequiredCheck()
		{
			return true;
		}

		public virtual void SetEnabled(bool bEnabled)
		{
		}

		public virtual void SetFocus()
		{
		}

        #endregion

        #region  Protect Functions

		protected virtual void OnReadOnlyChanged() {}

        /// <summary>
        /// Needs m_Panel, which InitControl creates.
        /// </summary>
        protected override void OnVisibleChanged()
        {
            if (Visible)
            {
                m_Panel.Show();
            }
            else
            {
                m_Panel.Hide();
            }
            base.OnVisibleChanged();
        }

        protected override void OnAtrributeValueChanged(string AttributeName)
		{
			// Each listed key returns without calling the base class, so Visible and any other
			// keys reach the base handler. The null checks cover attribute writes during LoadXml,
			// which happen before InitControl creates the controls.
			switch (AttributeName)
			{                  
				case "Header":
					if (m_Header != null)
					{
						m_Header.Text = Header;
						// New header text changes the label's preferred width, so the whole layout
						// is rerun to reposition it.
						DoLayout();
                    }
                    return;
				case "Width":
					if (m_Panel != null)
					{
						m_Panel.Width = Width;
					}
					return;
				case "Height":
					if (m_Panel != null)
					{
						m_Panel.Height = Height;
					}
					return;
				case "OffsetLeft":
					if (m_Panel != null)
					{
                        // Uses the same formula as DoLayout, so the panel keeps its place when
                        // only the offset changes.
                        m_Panel.Left = OffsetLeft + Left + MarginStyle.Left;
					}
					return;
				case "OffsetTop":
					if (m_Panel != null)
					{
                        m_Panel.Top = OffsetTop + Top + MarginStyle.Top; 
					}
					return;
			}
            base.OnAtrributeValueChanged(AttributeName);
		}

		#endregion

		/// <summary>
		/// Created in the constructor and filled by LoadXml from the EditorStyle attribute. Its
		/// Left and Width values mark the editor area between the header and the tail.
		/// </summary>
		public FormEditorEditorStyle		EditorStyle;
    }
}
