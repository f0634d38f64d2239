/*
 * Builds one grid column from an XML element and keeps its settings as string-keyed entries in a
 * Hashtable, which typed properties parse on each read, falling back to defaults. LoadColumn
 * stores the element's attributes, copies them onto a WinForms DataGridViewColumn and adds that
 * column to the owner's detail grid. It then optionally creates a selector and applies read-only
 * styling. Subclasses must create DetailColumn before calling the base LoadColumn, and
 * CreateInstance picks the subclass from a type string. OpenLock and CloseLock toggle a per-column
 * flag.
 */
using System;
using System.Collections;
using System.Xml;
using System.Windows.Forms;
using System.Drawing;

using Leopard.Data;
using Leopard.Util;
using Leopard.WinForms.Base;

namespace Leopard.WinForms.GridView
{
    /// <summary>
    /// Holds a column's settings in m_Attributes and applies them to DetailColumn; subclasses
    /// supply the concrete DataGridViewColumn.
    /// </summary>
    public class GridViewBaseColumn
    {
        #region Attributes

        /// <summary>
        /// Set to -1 by the constructor; nothing in this class assigns it otherwise.
        /// </summary>
        public int ColumnIndex;
        /// <summary>
        /// Set by subclass constructors; LoadColumn uses it to choose cell alignment.
        /// </summary>
        public EGridViewColumnType ColumnType;
        /// <summary>
        /// Stays null until a subclass creates it; LoadColumn skips all column setup while it is
        /// null.
        /// </summary>
        public DataGridViewColumn DetailColumn;
        /// <summary>
        /// Created by CreateSelector and registered in the owner's Selectors under this column's
        /// Name.
        /// </summary>
        public BaseLeopardSelector Selector;

        /// <summary>
        /// Assigned only in LoadColumn, so ReadOnly, OnReadOnlyChanged, CreateSelector and the
        /// select handler need LoadColumn to have run first.
        /// </summary>
        protected Leopard.WinForms.GridView.GridView m_Owner;
        /// <summary>
        /// Values arrive as strings from XML through SetAttribute or as typed values from property
        /// setters, so getters parse ToString() of the entry and use a default when the key is
        /// missing or unparsable.
        /// </summary>
        protected Hashtable m_Attributes;
        protected bool m_ColumnLock;

        public string Name
        {
            // Yields null when the key is missing or the entry is not a string.
            get { return m_Attributes["Name"] as string; }
            set { m_Attributes["Name"] = value; }
        }

        public string Header
        {
            get { return m_Attributes["Header"] as string; }
            set { m_Attributes["Header"] = value; }
        }

        public string DataName
        {
            get
            {
                // Falls back to Name when DataName is missing or empty; for example, XML with
                // Name="Qty" and no DataName binds to property "Qty".
                if (m_Attributes.Contains("DataName"))
                {
                    string strValue = (string)m_Attributes["DataName"];
                    if (!string.IsNullOrEmpty(strValue))
                    {
                        return strValue;
                    }
                }

                return Name;
            }
            set { m_Attributes["DataName"] = value; }
        }

        public EDataType DataType
        {
            get
            {
                if (m_Attributes.Contains("DataType"))
                {
                    // Matching is case-sensitive, so "int" from XML reads as String, as does any
                    // missing or unknown text.
                    string strType = m_Attributes["DataType"].ToString();
                    switch (strType)
                    {
                        case "Int":
                            return EDataType.Int;
                        case "String":
                            return EDataType.String;
                        case "Double":
                            return EDataType.Double;
                        case "DateTime":
                            return EDataType.DateTime;
                        case "Float":
                            return EDataType.Float;
                        default:
                            break;
                    }
                }

                return EDataType.String;
            }
            set
            {
                // A value outside the five listed cases leaves the stored entry unchanged.
                switch (value)
                {
                    case EDataType.Int:
                        m_Attributes["DataType"] = "Int";
                        break;
                    case EDataType.String:
                        m_Attributes["DataType"] = "String";
                        break;
                    case EDataType.Double:
                        m_Attributes["DataType"] = "Double";
                        break;
                    case EDataType.DateTime:
                        m_Attributes["DataType"] = "DateTime";
                        break;
                    case EDataType.Float:
                        m_Attributes["DataType"] = "Float";
                        break;
                    default:
                        break;
                }
            }
        }

        public int DecimalLength
        {
            get
            {
                int nLen;
                // Yields 0 for a missing or non-integer entry.
                if (m_Attributes.Contains("DecimalLength")
                    && int.TryParse(m_Attributes["DecimalLength"].ToString(), out nLen))
                {
                    return nLen;
                }

                return 0;
            }
            set { m_Attributes["DecimalLength"] = value; }
        }

        /// <summary>
        /// Width 0 means unset; LoadColumn then copies the DetailColumn's own width back here.
        /// </summary>
        public int Width
        {
            get
            {
                int nWidth;
                if (m_Attributes.Contains("Width") && int.TryParse(m_Attributes["Width"].ToString(), out nWidth))
                {
                    return nWidth;
                }

                return 0;
            }
            set { m_Attributes["Width"] = value; }
        }

        public bool AutoWidth
        {
            get
            {
                bool bAuto;
                if (m_Attributes.Contains("AutoWidth") &&
                    bool.TryParse(m_Attributes["AutoWidth"].ToString(), out bAuto))
                {
                    return bAuto;
                }

                return false;
            }
            set { m_Attributes["AutoWidth"] = value; }
        }

        public bool ReadOnly
        {
            get
            {
                // The owner's read-only state overrides the column's own flag; with the owner
                // ReadOnly set, ReadOnly="false" still reads as true.
                if (m_Owner.ReadOnly)
                {
                    return true;
                }
                else
                {
                    bool bReadOnly;
                    // bool.TryParse ignores case, so both XML "true" and a stored true (text
                    // "True") parse.
                    if (m_Attributes.Contains("ReadOnly") && bool.TryParse(m_Attributes["ReadOnly"].ToString(), out bReadOnly))
                    {
                        return bReadOnly;
                    }

                    return false;
                }
            }
            set
            {
                m_Attributes["ReadOnly"] = value;
                // The setter pushes the result to DetailColumn and recolors it, so DetailColumn
                // and m_Owner must already be set.
                OnReadOnlyChanged();
            }
        }

        public bool Visible
        {
            get
            {
                bool bVisible;
                if (m_Attributes.Contains("Visible") && bool.TryParse(m_Attributes["Visible"].ToString(), out bVisible))
                {
                    return bVisible;
                }

                // Unlike the other flags, this one defaults to true when the entry is missing or
                // unparsable.
                return true;
            }
            set
            {
                m_Attributes["Visible"] = value;
                OnVisibleChanged();
            }
        }

        public bool SummaryFlag
        {
            get
            {
                bool bSummary;
                if (m_Attributes.Contains("SummaryFlag") && bool.TryParse(m_Attributes["SummaryFlag"].ToString(), out bSummary))
                {
                    return bSummary;
                }

                return false;
            }
            set { m_Attributes["SummaryFlag"] = value; }
        }

        public string SelectorType
        {
            // An empty string means the column has no selector.
            get { return m_Attributes.Contains("SelectorType") ? (string)m_Attributes["SelectorType"] : string.Empty; }
            set { m_Attributes["SelectorType"] = value; }
        }

        #endregion

        #region Construction Func

        /// <summary>
        /// Starts with an empty attribute table, no column or selector, an index of -1 and the lock
        /// released.
        /// </summary>
        public GridViewBaseColumn()
        {
            m_Attributes = new Hashtable();

            DetailColumn = null;
            Selector = null;

            ColumnIndex = -1;

            m_ColumnLock = false;
        }

        #endregion

        #region Public Func

        public virtual void LoadColumn(Leopard.WinForms.GridView.GridView Owner, XmlElement xmlElement)
        {
            // m_Owner is set first because ReadOnly reads it further down.
            m_Owner = Owner;

            // Every attribute is stored as a string, overwriting any earlier entry under the same
            // key, including attributes this class never reads.
            foreach (XmlAttribute attr in xmlElement.Attributes)
            {
                SetAttribute(attr.Name, attr.Value);
            }

            if (null != DetailColumn)
            {
                DetailColumn.DataPropertyName = DataName;
                DetailColumn.HeaderText = Header;
                DetailColumn.Name = Name;

                // A positive configured width wins; otherwise the grid column's current width is
                // recorded so later reads of Width return the real value.
                if (Width > 0)
                    DetailColumn.Width = Width;
                else
                    Width = DetailColumn.Width;

                DetailColumn.ReadOnly = ReadOnly;
                // Sorting is disabled for every column.
                DetailColumn.SortMode = DataGridViewColumnSortMode.NotSortable;

                // Dict, Tree and CheckBox columns are centered whatever their DataType; otherwise
                // numeric types go right, e.g. a TextBox column with DataType="Double" gets
                // MiddleRight, and all others go left.
                if (ColumnType == EGridViewColumnType.Dict
                    || ColumnType == EGridViewColumnType.Tree
                    || ColumnType == EGridViewColumnType.CheckBox)
                {
                    DetailColumn.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
                }
                else
                {
                    if (DataType == EDataType.Double
                        || DataType == EDataType.Float
                        || DataType == EDataType.Int)
                    {
                        DetailColumn.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
                    }
                    else
                    {
                        DetailColumn.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
                    }
                }

                // The column is added only after it is fully configured.
                m_Owner.DetailGridView.Columns.Add(DetailColumn);
            }

            // Selectors are skipped in the Visual Studio designer; a failure is shown in a message
            // box and loading continues.
            if (!SystemUtil.IsVsDesignMode && SelectorType != string.Empty)
            {
                LeopardReturn ret = CreateSelector(SelectorType);
                if (ret.IsUnSuccess())
                {
                    ret.ShowMessageBox();
                }
            }

            // Runs with or without a selector, so the final back color reflects the selector and
            // read-only state.
            OnReadOnlyChanged();
        }

        public LeopardReturn CreateSelector(string selectorType)
        {
            // Returns an error result if the factory yields no selector; on success it records the
            // type, subscribes to the select event, registers the selector under Name and colors
            // the column.
            LeopardReturn ret = new LeopardReturn();

            Selector = AssemblyClassFactory.CreateSelector(selectorType);

            if (null == Selector)
            {
                return ret.ReturnError("创建选择器对象失败");
            }

            SelectorType = selectorType;

            Selector.SelectEvent += new SelectorEventHandler(Selector_SelectEvent);

            // Removing first lets a later call for the same Name replace the earlier selector.
            if (m_Owner.Selectors.Contains(Name))
            {
                m_Owner.Selectors.Remove(Name);
            }
            m_Owner.Selectors.Add(Name, Selector);

            DetailColumn.DefaultCellStyle.BackColor = ControlColor.Selector;

            return ret.ReturnSuccess();
        }

        public void SetBackColor(System.Drawing.Color backColor)
        {
            DetailColumn.DefaultCellStyle.BackColor = backColor;
        }

        public virtual void OnReadOnlyChanged()
        {
            // When the owner is read-only the column gets the default color; otherwise a selector
            // column gets the selector color, then a read-only column gets the read-only color,
            // and an editable column without a selector keeps its current color.
            DetailColumn.ReadOnly = ReadOnly;

            if (m_Owner.ReadOnly)
            {
                DetailColumn.DefaultCellStyle.BackColor = ControlColor.Default;
            }
            else
            {
                if (SelectorType != string.Empty)
                {
                    DetailColumn.DefaultCellStyle.BackColor = ControlColor.Selector;
                }
                else if (ReadOnly)
                {
                    DetailColumn.DefaultCellStyle.BackColor = ControlColor.ReadOnly;
                }
            }
        }

        public virtual void OnVisibleChanged()
        {
            DetailColumn.Visible = Visible;
        }

        /// <summary>
        /// The base version returns the value's own text; subclasses can override it.
        /// </summary>
        public virtual string GetDisplayText(object objValue)
        {
            return objValue.ToString();
        }

        /// <summary>
        /// Reports the column lock flag whatever lock ID is passed.
        /// </summary>
        public bool CheckLock(GridViewLock nLockID)
        {
            return m_ColumnLock;
        }

        /// <summary>
        /// Returns false if ColumnLock is already held, so a second opener fails until CloseLock
        /// runs; other IDs return true without changing state.
        /// </summary>
        public bool OpenLock(GridViewLock nLockID)
        {
            switch (nLockID)
            {
                case GridViewLock.ColumnLock:
                    if (m_ColumnLock)
                    {
                        return false;
                    }
                    m_ColumnLock = true;
                    break;
                default:
                    break;
            }

            return true;
        }

        /// <summary>
        /// Returns false if ColumnLock is not held; other IDs return true without changing state.
        /// </summary>
        public bool CloseLock(GridViewLock nLockID)
        {
            switch (nLockID)
            {
                case GridViewLock.ColumnLock:
                    if (!m_ColumnLock)
                    {
                        return false;
                    }
                    m_ColumnLock = false;
                    break;
                default:
                    break;
            }

            return true;
        }

        public void SetAttribute(string AttributeKey, object AttributeValue)
        {
            // No parsing happens here; the typed getters parse the entry on read.
            m_Attributes[AttributeKey] = AttributeValue;
        }

        public object GetSelectorValue(string strKey)
        {
            // Returns null when no selector exists.
            return (null == Selector) ? null : Selector.GetData(strKey);
        }

        public void SetSelectorAttribute(string AttributeKey, object AttributeValue)
        {
            // Ignored when no selector exists.
            if (null != Selector)
            {
                Selector.SetAttribute(AttributeKey, AttributeValue);
            }
        }

        #endregion

        /// <summary>
        /// Turns the selector's event into a grid event naming this column; the selector's Values
        /// must hold an int under "RowIndex" when it fires.
        /// </summary>
        void Selector_SelectEvent(object sender, SelectorEventArgs e)
        {
            GridViewSelectorEventArgs args = new GridViewSelectorEventArgs();
            args.RowIndex = (int)Selector.Values["RowIndex"];
            args.Selector = Selector;
            args.ColumnName = Name;

            m_Owner.RaiseSelectorEvent(this, args);
        }

        public static GridViewBaseColumn CreateInstance(string ColumnType)
        {
            GridViewBaseColumn newColumn = null;

            // Matching is case-sensitive, and unknown text returns null, so callers must check the
            // result.
            switch (ColumnType)
            {
                case "Hide":
                    newColumn = new GridViewHideColumn();
                    break;
                case "TextBox":
                    newColumn = new GridViewTextBoxColumn();
                    break;
                case "CheckBox":
                    newColumn = new GridViewCheckBoxColumn();
                    break;
                case "Dict":
                    newColumn = new GridViewDictColumn();
                    break;
                case "Tree":
                    newColumn = new GridViewTreeColumn();
                    break;
                case "Numeric":
                    newColumn = new GridViewNumericColumn();
                    break;
                case "Amount":
                    newColumn = new GridViewAmountColumn();
                    break;
                default:
                    return null;
            }

            return newColumn;
        }
    }

    /// <summary>
    /// A plain text column backed by a DataGridViewTextBoxColumn.
    /// </summary>
    public class GridViewTextBoxColumn : GridViewBaseColumn
    {
        public GridViewTextBoxColumn()
            : base()
        {
            ColumnType = EGridViewColumnType.TextBox;
        }

        public override void LoadColumn(GridView Owner, XmlElement xmlElement)
        {
            // Must be created before base.LoadColumn, which configures and adds DetailColumn only
            // when it is non-null.
            DetailColumn = new DataGridViewTextBoxColumn();

            base.LoadColumn(Owner, xmlElement);
        }
    }
}
