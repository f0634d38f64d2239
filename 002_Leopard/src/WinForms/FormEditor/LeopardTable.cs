/*
 * Maps provider and data type names from the form editor's XML to enum values, and builds the
 * editor's table container on a TableLayoutPanel. InitControl takes the column count from the
 * first row, adds absolute-size column and row styles, initializes each row and requires it to
 * have the same column count, applies the widths and heights from ColumnWidthes and RowHeights,
 * and then hands the panel to the parent. Cells are placed through AddCellControl, and m_Cells
 * looks them up by row and column.
 */
using System;
using Leopard.Data;
using Leopard.WinForms.Base;
using System.Windows.Forms;
using System.Collections;
using System.Xml;

namespace Leopard.WinForms.FormEditor
{
    public class FormEditorUtil
    {
        public static EFormEditorDataProviderType GetDataProviderType(string strDataProviderType)
        {
            // Matching is exact and case-sensitive; any other text, including null, maps to Empty.
            switch (strDataProviderType)
            {
                case "Entity": return EFormEditorDataProviderType.Entity;
                case "Individual": return EFormEditorDataProviderType.Individual;
                default: return EFormEditorDataProviderType.Empty;
            }
        }

        public static EFormEditorDataType GetDataType(string strDataType)
        {
            switch (strDataType)
            {
                case "Int": return EFormEditorDataType.Int;
                case "Double": return EFormEditorDataType.Double;
                case "Float": return EFormEditorDataType.Float;
                case "DateTime": return EFormEditorDataType.DateTime;
                case "String": return EFormEditorDataType.String;
                default: return EFormEditorDataType.Empty;
            }
        }
    }


    #region TableControl

    public class FormEditorTableControl : FormEditorContainerControl
    {
        public FormEditorTableControl()
        {
            ColumnWidthes = new Hashtable();
            RowHeights = new Hashtable();
            m_Cells = new Hashtable();

            m_TableLayoutPanel = new TableLayoutPanel();
            m_TableLayoutPanel.Margin = new Padding(0);
            // FixedSize keeps the grid at RowCount by ColumnCount; adding a control to a full grid
            // throws instead of adding rows.
            m_TableLayoutPanel.GrowStyle = TableLayoutPanelGrowStyle.FixedSize;
        }

        public int ColumnCount = 0;
        public int RowCount = 0;
        /// <summary>
        /// Looked up by column index boxed as int; an entry stored under a string key such as "0"
        /// is not found.
        /// </summary>
        public Hashtable ColumnWidthes = null;
        public Hashtable RowHeights = null;
        private Hashtable m_Cells = null;
        private TableLayoutPanel m_TableLayoutPanel = null;

        public override void LoadXml(XmlElement xmlElement)
        {
            base.LoadXml(xmlElement);
        }

        public override bool InitControl()
        {
            // The table needs at least one row, since Items[0] is read. Example: a first row whose
            // cells have ColSpan 1, 2 and 1 gives 4 columns.
            int ColumnCount = 0;

            int RowCount = this.Items.Count;

            FormEditorRowControl row = (FormEditorRowControl)this.Items[0];
            foreach (FormEditorCellControl cell in row.Items)
            {
                ColumnCount += cell.ColSpan;
            }

            this.m_TableLayoutPanel.ColumnCount = ColumnCount;
            for (int i = 0; i < ColumnCount; i++)
            {
                this.m_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute));
            }

            this.m_TableLayoutPanel.RowCount = RowCount;
            for (int i = 0; i < RowCount; i++)
            {
                this.m_TableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute));
            }

            for (int i = 0; i < RowCount; i++)
            {
                FormEditorRowControl rowControl = (FormEditorRowControl)this.Items[i];
                // RowIndex is assigned before the row's own InitControl runs.
                rowControl.RowIndex = i;
                if (!rowControl.InitControl())
                {
                    return false;
                }

                // A row that fails to initialize, has no columns, or has a column count different
                // from the first row's makes the whole table fail, and the panel is not added to
                // the parent.
                if (rowControl.ColumnCount == 0 || ColumnCount != rowControl.ColumnCount) return false;
            }

            for (int i = 0; i < ColumnCount; i++)
            {
                // A missing index yields null, which Convert.ToSingle turns into 0, so that column
                // gets width 0; the same holds for row heights.
                this.m_TableLayoutPanel.ColumnStyles[i].Width = Convert.ToSingle(this.ColumnWidthes[i]);
            }

            for (int i = 0; i < RowCount; i++)
            {
                this.m_TableLayoutPanel.RowStyles[i].Height = Convert.ToSingle(this.RowHeights[i]);
            }

            m_Parent.AddChildControl(m_TableLayoutPanel);
            return true;
        }

        public override LeopardReturn DoLayout()
        {
            this.m_TableLayoutPanel.Left = 0;
            this.m_TableLayoutPanel.Top = 0;
            // The panel fills this control's whole area before base.DoLayout runs.
            this.m_TableLayoutPanel.Width = this.Width;
            this.m_TableLayoutPanel.Height = this.Height;
            base.DoLayout();

            return LeopardReturn.ReturnNewSccess();
        }

        public override Control GetControl()
        {
            return m_TableLayoutPanel;
        }

        #region Cell Operator
        public FormEditorCellControl GetCell(int rowIndex, int columnIndex)
        {
            // The key is "row_column", so row 2, column 3 gives "2_3"; an unset position returns
            // null.
            string key = string.Format("{0:D}_{1:D}", rowIndex, columnIndex);
            return (FormEditorCellControl)m_Cells[key];
        }

        public bool SetCell(int rowIndex, int columnIndex, FormEditorCellControl cell)
        {
            string key = string.Format("{0:D}_{1:D}", rowIndex, columnIndex);
            // Replaces any cell already stored at that position and always reports true.
            m_Cells[key] = cell;
            return true;
        }

        public bool AddCellControl(FormEditorCellControl cell)
        {
            this.m_TableLayoutPanel.Controls.Add(cell.GetControl(), cell.ColumnIndex, cell.RowIndex);
            // Spans are set only above 1, which is the panel's default; a cell spanning columns
            // covers the positions to its right.
            if (cell.ColSpan > 1) this.m_TableLayoutPanel.SetColumnSpan(cell.GetControl(), cell.ColSpan);
            if (cell.RowSpan > 1) this.m_TableLayoutPanel.SetRowSpan(cell.GetControl(), cell.RowSpan);
            return true;
        }
        #endregion
    }

    #endregion
}
