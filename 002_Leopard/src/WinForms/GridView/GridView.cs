/*
 * Shows tabular data in a DataGridView whose columns are built from an XML layout, with an
 * optional totals bar docked below. A caller sets GridViewCode and calls OpenGridView, or passes
 * XML to LoadGridView, and then assigns DataSource. Loading rebuilds the columns and selectors and
 * decides whether totals are shown. After that the grid's events drive everything: formatting
 * turns Dict and Tree values into display text, double-clicks open a column's selector, and value
 * changes or finished binding recompute the totals. ReadOnly is passed to every loaded column and
 * also blocks selectors.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Xml;

using Leopard.Cache;
using Leopard.Data;

namespace Leopard.WinForms.GridView
{
    /// <summary>
    /// 网格视图:按布局文件(Leopard/GridView/编码.xml)生成列，显示数据，底部显示合计
    /// </summary>
    public class GridView : UserControl
    {
        private string m_GridViewCode = string.Empty;
        private bool m_ReadOnly = false;
        private DataGridView m_DetailGridView;
        private Label m_SummaryLabel;
        /// <summary>
        /// Holds the layout columns in file order. Their positions can differ from the grid's own
        /// column indexes, which GetColumnByDetailIndex maps.
        /// </summary>
        private ArrayList m_Columns;
        /// <summary>
        /// Cleared on every load, so entries from an earlier layout do not survive.
        /// </summary>
        private Hashtable m_Selectors;
        private bool m_ShowSummary = false;

        /// <summary>
        /// 列选择器的选择事件
        /// </summary>
        public event GridViewSelectorEventHandler SelectorEvent;

        public GridView()
        {
            m_Columns = new ArrayList();
            m_Selectors = new Hashtable();

            m_DetailGridView = new DataGridView();
            m_DetailGridView.Dock = DockStyle.Fill;
            // Only columns from the layout appear; the data source's own fields do not create
            // columns.
            m_DetailGridView.AutoGenerateColumns = false;
            m_DetailGridView.AllowUserToAddRows = false;
            m_DetailGridView.BackgroundColor = SystemColors.Window;
            m_DetailGridView.RowHeadersWidth = 24;
            m_DetailGridView.CellFormatting += new DataGridViewCellFormattingEventHandler(DetailGridView_CellFormatting);
            m_DetailGridView.CellDoubleClick += new DataGridViewCellEventHandler(DetailGridView_CellDoubleClick);
            m_DetailGridView.CellValueChanged += new DataGridViewCellEventHandler(DetailGridView_Changed);
            m_DetailGridView.DataBindingComplete += new DataGridViewBindingCompleteEventHandler(DetailGridView_DataBindingComplete);

            m_SummaryLabel = new Label();
            m_SummaryLabel.Dock = DockStyle.Bottom;
            m_SummaryLabel.Height = 24;
            m_SummaryLabel.TextAlign = ContentAlignment.MiddleLeft;
            m_SummaryLabel.BackColor = Color.FromArgb(235, 243, 255);
            m_SummaryLabel.Visible = false;

            Controls.Add(m_DetailGridView);
            // The Fill grid is added before the Bottom label, so the label is docked first and the
            // grid takes the remaining space.
            Controls.Add(m_SummaryLabel);
        }

        /// <summary>
        /// 网格视图编码，即布局文件名(不含扩展名)
        /// </summary>
        public string GridViewCode
        {
            get { return m_GridViewCode; }
            // Null is stored as an empty string, so OpenGridView can always build a file name.
            set { m_GridViewCode = value == null ? string.Empty : value; }
        }

        /// <summary>
        /// 明细网格
        /// </summary>
        public DataGridView DetailGridView
        {
            get { return m_DetailGridView; }
        }

        /// <summary>
        /// 列名 -> 列选择器
        /// </summary>
        public Hashtable Selectors
        {
            get { return m_Selectors; }
        }

        /// <summary>
        /// 是否只读
        /// </summary>
        public bool ReadOnly
        {
            get { return m_ReadOnly; }
            set
            {
                m_ReadOnly = value;
                // Each loaded column is told to update itself; the flag also blocks selectors in
                // the double-click handler.
                foreach (GridViewBaseColumn column in m_Columns)
                {
                    column.OnReadOnlyChanged();
                }
            }
        }

        /// <summary>
        /// 数据源
        /// </summary>
        public object DataSource
        {
            get { return m_DetailGridView.DataSource; }
            set { m_DetailGridView.DataSource = value; }
        }

        /// <summary>
        /// 按编码打开布局文件
        /// </summary>
        public LeopardReturn OpenGridView()
        {
            LeopardReturn ret = new LeopardReturn();

            // For example, the code Order asks LeopardConfigs for the path of Order.xml; the file
            // is then read as UTF-8.
            string fileName = LeopardConfigs.GetLeopardGridViewPath(m_GridViewCode + ".xml");
            if (!File.Exists(fileName))
            {
                return ret.ReturnError(string.Format("网格视图布局文件[{0:S}]不存在", fileName));
            }
            return LoadGridView(File.ReadAllText(fileName, Encoding.UTF8));
        }

        /// <summary>
        /// 按布局内容生成列:根元素GridView，Columns下每个元素为一列(元素名为列类型)，有Summary元素时显示合计
        /// </summary>
        public LeopardReturn LoadGridView(string XmlContent)
        {
            LeopardReturn ret = new LeopardReturn();
            XmlDocument doc = new XmlDocument();
            try
            {
                doc.LoadXml(XmlContent);
            }
            catch (Exception e)
            {
                // Malformed XML is returned as the parser's message instead of throwing.
                return ret.ReturnError(e.Message);
            }

            XmlElement root = doc.SelectSingleNode("GridView") as XmlElement;
            if (root == null) return ret.ReturnError("获取GridView元素失败");

            // Everything from a previous layout is dropped before rebuilding, so loading twice
            // replaces the columns rather than adding to them.
            m_DetailGridView.Columns.Clear();
            m_Columns.Clear();
            m_Selectors.Clear();

            XmlElement columnsElement = root.SelectSingleNode("Columns") as XmlElement;
            if (columnsElement != null)
            {
                foreach (XmlNode node in columnsElement.ChildNodes)
                {
                    XmlElement element = node as XmlElement;
                    if (element == null) continue;

                    GridViewBaseColumn column = GridViewBaseColumn.CreateInstance(element.Name);
                    // When CreateInstance returns null for an element name, that element is
                    // skipped.
                    if (column == null) continue;

                    column.LoadColumn(this, element);
                    // ColumnIndex is the position among the loaded columns, not the grid's column
                    // index.
                    column.ColumnIndex = m_Columns.Count;
                    if (column.AutoWidth) column.DetailColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
                    m_Columns.Add(column);
                }
            }

            // An empty Summary element is enough to turn totals on; its content is not read.
            m_ShowSummary = root.SelectSingleNode("Summary") != null;
            m_SummaryLabel.Visible = m_ShowSummary;
            UpdateSummary();
            return ret.ReturnSuccess();
        }

        /// <summary>
        /// 触发列选择器的选择事件
        /// </summary>
        public void RaiseSelectorEvent(GridViewBaseColumn Column, GridViewSelectorEventArgs e)
        {
            if (SelectorEvent != null) SelectorEvent(Column, e);
        }

        /// <summary>
        /// 合计文本:SummaryFlag列的合计，按列的显示规则格式化
        /// </summary>
        public string GetSummaryText()
        {
            StringBuilder text = new StringBuilder("合计");
            foreach (GridViewBaseColumn column in m_Columns)
            {
                if (!column.SummaryFlag || column.DetailColumn == null) continue;

                decimal sum = 0m;
                // Reads this column's cell in every row, skipping the new-row placeholder. The
                // cost grows with rows times flagged columns, and it is paid on each cell value
                // change.
                foreach (DataGridViewRow row in m_DetailGridView.Rows)
                {
                    if (row.IsNewRow) continue;
                    object value = row.Cells[column.DetailColumn.Index].Value;
                    decimal number;
                    // Each value is parsed as text in the current culture. Null, DBNull and
                    // unparsable cells add nothing, e.g. 1200.50, 300 and "abc" total 1500.50.
                    if (value != null && !(value is DBNull) && decimal.TryParse(Convert.ToString(value),
                        System.Globalization.NumberStyles.Number, System.Globalization.CultureInfo.CurrentCulture, out number))
                    {
                        sum += number;
                    }
                }

                DataGridViewNumericColumn numericColumn = column.DetailColumn as DataGridViewNumericColumn;
                // Numeric columns format the total with their own decimals and rounding; other
                // columns use GetDisplayText.
                string sumText = numericColumn != null ? numericColumn.FormatValue(sum) : column.GetDisplayText(sum);
                // Each total is appended after four spaces as the column header, a colon and the
                // value.
                text.AppendFormat("    {0}: {1}", column.Header, sumText);
            }
            return text.ToString();
        }

        private void UpdateSummary()
        {
            // Does nothing when the layout has no Summary element, leaving the label text
            // untouched.
            if (m_ShowSummary) m_SummaryLabel.Text = GetSummaryText();
        }

        private GridViewBaseColumn GetColumnByDetailIndex(int DetailIndex)
        {
            foreach (GridViewBaseColumn column in m_Columns)
            {
                // Matches on the grid's column index, because grid events report that index and it
                // need not equal a position in m_Columns.
                if (column.DetailColumn != null && column.DetailColumn.Index == DetailIndex) return column;
            }
            return null;
        }

        private void DetailGridView_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            if (e.Value == null || e.Value is DBNull) return;
            GridViewBaseColumn column = GetColumnByDetailIndex(e.ColumnIndex);
            if (column != null && (column.ColumnType == EGridViewColumnType.Dict || column.ColumnType == EGridViewColumnType.Tree))
            {
                e.Value = column.GetDisplayText(e.Value);
                // Marks the text as final so the grid does not format the value again.
                e.FormattingApplied = true;
            }
        }

        private void DetailGridView_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            // Header cells report an index of -1, so they are ignored, as is every cell in
            // read-only mode.
            if (m_ReadOnly || e.RowIndex < 0 || e.ColumnIndex < 0) return;
            GridViewBaseColumn column = GetColumnByDetailIndex(e.ColumnIndex);
            if (column == null || column.Selector == null) return;

            // The row is stored on the selector before it opens, so whoever handles the selection
            // can tell which row was clicked.
            column.Selector.Values["RowIndex"] = e.RowIndex;
            Rectangle cell = m_DetailGridView.GetCellDisplayRectangle(e.ColumnIndex, e.RowIndex, false);
            // Converts the cell rectangle to screen coordinates for placing the selector.
            column.Selector.ShowSelector(this, m_DetailGridView.RectangleToScreen(cell));
        }

        private void DetailGridView_Changed(object sender, DataGridViewCellEventArgs e)
        {
            // Any edited cell recomputes all the totals.
            UpdateSummary();
        }

        private void DetailGridView_DataBindingComplete(object sender, DataGridViewBindingCompleteEventArgs e)
        {
            // Rebinding or resetting the data source also refreshes the totals.
            UpdateSummary();
        }
    }
}
