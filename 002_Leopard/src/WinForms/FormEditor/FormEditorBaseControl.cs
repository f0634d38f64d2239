/*
 * Holds a form element's settings as a name-to-value table filled from an XML element. Typed
 * properties read each entry through a converter and fall back to a default when the entry is
 * missing or cannot be converted. LoadXml copies the element's name and attributes into the table,
 * splits the extension string into its own table, and parses the margin and padding strings. It
 * then registers the control with the form editor's control manager, so SetFormEditor has to be
 * called before it. Writes go through SetAttributeValue, which raises OnAtrributeValueChanged for
 * subclasses to react to, while style values live in separate per-category tables.
 * CreateItemInstance maps XML element names to concrete control types, and layout, child handling
 * and native control access are left as empty virtual members here.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using Leopard.Data;
using Leopard.Util;

namespace Leopard.WinForms.FormEditor
{
	public class FormEditorBaseControl
	{
        #region Public Property

        public string Name
		{
			get { return GetAttributeStringValue("Name", string.Empty); }
			set { SetAttributeValue("Name", value); }
		}

		public int Left
		{
			get { return GetAttributeIntValue("Left", 0); }
			set { SetAttributeValue("Left", value); }
		}

		public int Top
		{
			get { return GetAttributeIntValue("Top", 0); }
			set { SetAttributeValue("Top", value); }
		}

        public int OffsetLeft
		{
			get { return GetAttributeIntValue("OffsetLeft", 0); }
			set { SetAttributeValue("OffsetLeft", value); }
		}

		public int OffsetTop
		{
			get { return GetAttributeIntValue("OffsetTop", 0); }
			set { SetAttributeValue("OffsetTop", value); }
		}

		public virtual int Width
		{
			get { return GetAttributeIntValue("Width", 200); }
			set { SetAttributeValue("Width", value); }
		}

		public virtual int Height
		{
			get { return GetAttributeIntValue("Height", 100); }
			set { SetAttributeValue("Height", value); }
		}

        public virtual string ControlStyle
		{
			get { return GetAttributeStringValue("ControlStyle", string.Empty); }
			set { SetAttributeValue("ControlStyle", value); }
		}

        public int ClientLeft
        {
            get { return GetAttributeIntValue("ClientLeft", 0); }
            set { SetAttributeValue("ClientLeft", value); }
        }

        public int ClientTop
        {
            get { return GetAttributeIntValue("ClientTop", 0); }
            set { SetAttributeValue("ClientTop", value); }
        }

        public virtual int ClientWidth
        {
            // When there is no ClientWidth entry, the current Width is used instead. With Width
            // 300 and no ClientWidth this returns 300, and with neither set it returns 200.
            get { return GetAttributeIntValue("ClientWidth", Width); }
            set { SetAttributeValue("ClientWidth", value); }
        }

        public virtual int ClientHeight
        {
            // Uses the same fallback as ClientWidth, falling back to Height, whose own default is
            // 100.
            get { return GetAttributeIntValue("ClientHeight", Height); }
            set { SetAttributeValue("ClientHeight", value); }
        }

        public int RowSpan
		{
			get { return GetAttributeIntValue("RowSpan", 1); }
			set { SetAttributeValue("RowSpan", value); }
		}

		public int ColSpan
		{
			get { return GetAttributeIntValue("ColSpan", 1); }
			set { SetAttributeValue("ColSpan", value); }
		}

		public bool NewLine
		{
			get { return GetAttributeBooleanValue("NewLine", false); }
			set { SetAttributeValue("NewLine", value); }
		}

		public bool Wrap
		{
			get { return GetAttributeBooleanValue("Warp", false); }
			set { SetAttributeValue("Warp", value); }
		}

		public bool AutoSize
		{
			get { return GetAttributeBooleanValue("AutoSize", true); }
			set { SetAttributeValue("AutoSize", value); }
		}

        public bool AutoWidth
        {
            get 
            {
                // An explicit AutoWidth entry wins. Without one, the value follows AutoSize, which
                // defaults to true.
                if (ExistAttribute("AutoWidth"))
                {
                    return GetAttributeBooleanValue("AutoWidth", true);
                }
                return AutoSize;
            }
            set { SetAttributeValue("AutoWidth", value); }
        }

        public bool AutoHeight
        {
            get 
            {
                // Uses the same rule as AutoWidth, falling back to AutoSize when no AutoHeight
                // entry exists.
                if (ExistAttribute("AutoHeight"))
                {
                    return GetAttributeBooleanValue("AutoHeight", true);
                }
                return AutoSize;
            }
            set { SetAttributeValue("AutoHeight", value); }
        }

		public bool Visible
		{
			get { return GetAttributeBooleanValue("Visible", true); }
			set { SetAttributeValue("Visible", value); }
		}

		public string ItemType
		{
			get { return GetAttributeStringValue("ItemType", string.Empty); }
			set { SetAttributeValue("ItemType", value); }
		}

		public string ExtensionAttributes
		{
			get { return GetAttributeStringValue("ExtensionAttributes", string.Empty); }
			set { SetAttributeValue("ExtensionAttributes", value); }
		}
        #endregion

        #region Protect Member Variables

        /// <summary>
        /// Owner of the control and data managers. GetControlManager and GetDataManager go through
        /// it, so it must be set before LoadXml runs.
        /// </summary>
        protected FormEditor					m_FormEditor;
        /// <summary>
        /// Set through SetParent, and used by editor controls to attach their panel to the parent.
        /// </summary>
        protected FormEditorBaseControl			m_Parent;
		/// <summary>
		/// Holds every setting keyed by attribute name. Values loaded from XML stay strings, while
		/// values set through the properties keep their own type.
		/// </summary>
		protected Hashtable						m_Attributes;
		/// <summary>
		/// Maps a style category name to a Hashtable of style names and values. Only categories
		/// registered here can be read or written through the style accessors.
		/// </summary>
		protected Hashtable						m_StyleGroups;

		/// <summary>
		/// Name-to-value pairs split out of the ExtensionAttributes string by
		/// ParseExtensionAttributes.
		/// </summary>
		protected Hashtable						m_ExtensionAttributes;

        #endregion

        #region Public Functions

		/// <summary>
		/// Returns null for a missing key, which every typed getter treats as a reason to use the
		/// default.
		/// </summary>
		protected Object GetAttributeValue(string AttributeName)
		{
			return m_Attributes[AttributeName];
		}

		protected string GetAttributeStringValue(string AttributeName, string DefaultValue)
		{
			Object objectValue = GetAttributeValue(AttributeName);
			if (objectValue == null)
			{
				return DefaultValue;
			}

			string result;
			if (!ConvertUtil.SafeToString(objectValue, out result))
			{
				return DefaultValue;
			}

			return result;
		}

		/// <summary>
		/// A missing entry and an entry that SafeToInt32 reports as unconvertible both give
		/// DefaultValue. For Width that means 200 is read back instead of an error.
		/// </summary>
		protected int GetAttributeIntValue(string AttributeName, int DefaultValue)
		{
			Object objectValue = GetAttributeValue(AttributeName);
			if (objectValue == null)
			{
				return DefaultValue;
			}

			int result;
			if (!ConvertUtil.SafeToInt32(objectValue, out result))
			{
				return DefaultValue;
			}

			return result;
		}

		protected double GetAttributeDoubleValue(string AttributeName, double DefaultValue)
		{
			Object objectValue = GetAttributeValue(AttributeName);
			if (objectValue == null)
			{
				return DefaultValue;
			}

			double result;
			if (!ConvertUtil.SafeToDouble(objectValue, out result))
			{
				return DefaultValue;
			}

			return result;
		}

		protected DateTime GetAttributeDateTimeValue(string AttributeName, DateTime DefaultValue)
		{
			Object objectValue = GetAttributeValue(AttributeName);
			if (objectValue == null)
			{
				return DefaultValue;
			}

			DateTime result;
			if (!ConvertUtil.SafeToDateTime(objectValue, out result))
			{
				return DefaultValue;
			}

			return result;
		}

		protected bool GetAttributeBooleanValue(string AttributeName, bool DefaultValue)
		{
			Object objectValue = GetAttributeValue(AttributeName);
			if (objectValue == null)
			{
				return DefaultValue;
			}

			bool result;
			if (!ConvertUtil.SafeToBoolean(objectValue, out result))
			{
				return DefaultValue;
			}

			return result;
		}

		/// <summary>
		/// Null values are dropped, so an entry can never be cleared through this method. An equal
		/// value returns before the notification, so OnAtrributeValueChanged fires only on real
		/// changes. Equality depends on type: after LoadXml stores the string "5", setting the int
		/// 5 still counts as a change.
		/// </summary>
		public void SetAttributeValue(string AttributeName, Object AttributeValue)
		{
			if (AttributeValue == null)
			{
				return;
			}
			if (ExistAttribute(AttributeName))
			{
				Object attributeValue = GetAttributeValue(AttributeName);
				if (AttributeValue.Equals(attributeValue))
				{
					return;
				}
			}

			// The value is stored before notifying, so handlers that read the property through the
			// getters see the new value.
			m_Attributes[AttributeName] = AttributeValue;
			OnAtrributeValueChanged(AttributeName);
		}

		private void SetAttributeValueChangeLock()
		{
		}

        /// <summary>
        /// The three tables are created first so every getter and setter can use them from the
        /// start.
        /// </summary>
        public FormEditorBaseControl()
        {
            m_Attributes = new Hashtable();
            m_StyleGroups = new Hashtable();
            m_ExtensionAttributes = new Hashtable();

            MarginStyle = new FormEditorMarginStyle(this);
            PaddingStyle = new FormEditorPaddingStyle(this);
        }

		public bool ExistAttribute(string AttributeName)
		{
			return m_Attributes.Contains(AttributeName);
		}

		/// <summary>
		/// The base class reacts only to Visible. Subclasses override this to handle further keys
		/// and pass the rest down.
		/// </summary>
		protected virtual void OnAtrributeValueChanged(string AttributeName)
		{
			switch (AttributeName)
			{
				case "Visible":
					OnVisibleChanged();
					break;
			}
		}

		public virtual void LoadXml(XmlElement xmlElement)
		{
			// ItemType is set before the attribute loop, so an ItemType attribute on the element
			// replaces the element name. Every XML attribute is stored as a string, and conversion
			// is left to the getters.
			SetAttributeValue("ItemType", xmlElement.Name);
			foreach (XmlAttribute xmlAttribute in xmlElement.Attributes)
			{
				SetAttributeValue(xmlAttribute.Name, xmlAttribute.Value);
			}

			// This must run after the attribute loop because it reads the ExtensionAttributes
			// entry just stored.
			ParseExtensionAttributes();

			MarginStyle.Parse(GetAttributeStringValue("MarginStyle", string.Empty));
			PaddingStyle.Parse(GetAttributeStringValue("PaddingStyle", string.Empty));
			// Only the padding styles are registered as a category here, and the indexer replaces
			// an earlier entry rather than throwing. Margin values stay reachable through the
			// MarginStyle field.
			m_StyleGroups["PaddingStyle"] = PaddingStyle.GetStyles();

			// Requires SetFormEditor to have been called, since GetControlManager goes through
			// m_FormEditor.
			GetControlManager().AppendControl(this);
		}

		/// <summary>
		/// Returns null for a category that was never registered, which every style accessor below
		/// treats as missing.
		/// </summary>
		public Hashtable GetStyles(string StyleCategory)
		{
			if (!m_StyleGroups.Contains(StyleCategory))
			{
				return null;
			}

			return (Hashtable)m_StyleGroups[StyleCategory];
		}

		public object GetStyleValue(string StyleCategory, string StyleName)
		{
			Hashtable styles = GetStyles(StyleCategory);
			if (styles == null)
			{
				return null;
			}

			return styles[StyleName];
		}

		public string GetStyleStringValue(string StyleCategory, string StyleName, string DefaultValue)
		{
			object objectValue = GetStyleValue(StyleCategory, StyleName);
			if (objectValue == null)
			{
				return DefaultValue;
			}

			string result;
			if (!ConvertUtil.SafeToString(objectValue, out result))
			{
				return DefaultValue;
			}

			return result;
		}

		/// <summary>
		/// The style getters follow the attribute getters. A missing category, a missing name or an
		/// unconvertible value all yield DefaultValue.
		/// </summary>
		public int GetStyleIntValue(string StyleCategory, string StyleName, int DefaultValue)
		{
			object objectValue = GetStyleValue(StyleCategory, StyleName);
			if (objectValue == null)
			{
				return DefaultValue;
			}

			int result;
			if (!ConvertUtil.SafeToInt32(objectValue, out result))
			{
				return DefaultValue;
			}

			return result;
		}

		public double GetStyleDoubleValue(string StyleCategory, string StyleName, double DefaultValue)
		{
			object objectValue = GetStyleValue(StyleCategory, StyleName);
			if (objectValue == null)
			{
				return DefaultValue;
			}

			double result;
			if (!ConvertUtil.SafeToDouble(objectValue, out result))
			{
				return DefaultValue;
			}

			return result;
		}

		public DateTime GetStyleDateTimeValue(string StyleCategory, string StyleName, DateTime DefaultValue)
		{
			object objectValue = GetStyleValue(StyleCategory, StyleName);
			if (objectValue == null)
			{
				return DefaultValue;
			}

			DateTime result;
			if (!ConvertUtil.SafeToDateTime(objectValue, out result))
			{
				return DefaultValue;
			}

			return result;
		}

		public bool GetStyleBooleanValue(string StyleCategory, string StyleName, bool DefaultValue)
		{
			object objectValue = GetStyleValue(StyleCategory, StyleName);
			if (objectValue == null)
			{
				return DefaultValue;
			}

			bool result;
			if (!ConvertUtil.SafeToBoolean(objectValue, out result))
			{
				return DefaultValue;
			}

			return result;
		}

		/// <summary>
		/// Values can only be written into an existing category. An unknown category is ignored
		/// rather than created.
		/// </summary>
		public void SetStyleValue(string StyleCategory, string StyleName, object StyleValue)
		{
			Hashtable styles = GetStyles(StyleCategory);
			if (styles == null)
			{
				return;
			}

			styles[StyleName] = StyleValue;
		}

		public bool ExistStyle(string StyleCategory, string StyleName)
		{
			Hashtable styles = GetStyles(StyleCategory);
			if (styles == null)
			{
				return false;
			}

			return styles.Contains(StyleName);
		}

		public virtual bool InitControl()
		{
			return true;
		}

		public virtual LeopardReturn DoLayout()
		{
			return LeopardReturn.ReturnNewSccess();
		}

        public virtual LeopardReturn DoLayout(int MaxWidth, int MaxHeight)
		{
			return LeopardReturn.ReturnNewSccess();
		}

		public virtual Size GetUserSize()
		{
			return new Size(Width, Height);
		}

		/// <summary>
		/// The base GetControl returns null, so this works only in subclasses that override
		/// GetControl.
		/// </summary>
		public virtual void SetUserSize(Size size)
		{
			GetControl().Size = size;
		}

        public virtual void AddChildControl(Control control)
		{
		}

        public virtual Control GetControl()
		{
			return null;
		}

		public virtual Control GetControl(string name)
		{
			return null;
		}

		protected virtual void OnVisibleChanged()
		{
		}

		public virtual void FitChildren(EFitChildrenPolicy WidthFitPolicy, EFitChildrenPolicy HeightFitPolicy)
		{
		}

		public virtual void FitChildren()
		{
			// Shorthand that lets both width and height shrink and stretch.
			FitChildren(EFitChildrenPolicy.Both, EFitChildrenPolicy.Both);
		}

		public void SetParent(FormEditorBaseControl parent)
		{
			m_Parent = parent;
		}

		public FormEditorBaseControl GetParent()
		{
			return m_Parent;
		}

		public void SetFormEditor(FormEditor formEditor)
		{
			m_FormEditor = formEditor;
		}

		protected FormEditor GetFormEditor()
		{
			return m_FormEditor;
		}

		protected FormEditorControlManager GetControlManager()
		{
			return GetFormEditor().GetControlManager();
		}

		protected FormEditorDataManager GetDataManager()
		{
			return GetFormEditor().GetDataManager();
		}

		/// <summary>
		/// Clears earlier results so a second parse keeps no stale pairs. The format is
		/// "name:value" pairs separated by semicolons, so "A:1;B:2" gives A="1" and B="2". Parsing
		/// stops at the first pair that does not split into exactly two parts and keeps the pairs
		/// already read. For example, "A:1;B;C:3" yields only A, and a value containing a colon
		/// also stops it.
		/// </summary>
		public bool ParseExtensionAttributes()
		{
			m_ExtensionAttributes.Clear();

			if (ExtensionAttributes != string.Empty)
			{
				string[] extensionAttributesArray = ExtensionAttributes.Split(';');
				foreach (string attribute in extensionAttributesArray)
				{
					string[] attributeArray = attribute.Split(':');
					if (attributeArray.Length != 2)
					{
						break;
					}

					m_ExtensionAttributes[attributeArray[0]] = attributeArray[1];
				}
			}

			return false; 
		}

        /// <summary>
        /// Matching is case-sensitive on the XML element name. Any name not listed gives null, so
        /// callers must check the result.
        /// </summary>
        public static FormEditorBaseControl CreateItemInstance(string ElementName)
        {
            switch (ElementName)
            {
                case "Body":
                    return new FormEditorBodyControl();

                case "Div":
                    return new FormEditorDivControl();

                case "Table":
                    return new FormEditorTableControl();

                case "Row":
                    return new FormEditorRowControl();

                case "Cell":
                    return new FormEditorCellControl();

                case "Label":
                    return new FormEditorLabelControl();

                case "TextBox":
                    return new FormEditorTextBoxControl();

                case "ComboBox":
                    return new FormEditorComboBoxControl();

                case "CheckBox":
                    return new FormEditorCheckBoxControl();

                case "RadioGroup":
                    return new FormEditorRadioGroupControl();

                case "NumericBox":
                    return new FormEditorNumericBoxControl();

                case "DateTimePicker":
                    return new FormEditorDateTimePickerControl();

                case "Selector":
                    return new FormEditorSelectorControl();

                case "VoucherNumber":
                    return new FormEditorVoucherNumberControl();

                case "RichTextBox":
                    return new FormEditorRichTextBoxControl();

                case "StaticLabel":
                    return new FormEditorStaticLabelControl();
            }

            return null;
        }

        #endregion

		/// <summary>
		/// Created in the constructor and filled by LoadXml from the MarginStyle attribute. Its
		/// Left and Top values offset the panel position in editor controls.
		/// </summary>
		public FormEditorMarginStyle MarginStyle;

		public FormEditorPaddingStyle PaddingStyle;
	}
}
