/*
 * Grid column whose cells hold tree-dictionary keys. LoadColumn sets up a text-box column, and
 * GetDisplayText looks up each key, as a string, in the shared tree cache under TreeCode.
 */
using System.Windows.Forms;
using System.Xml;

using Leopard.Cache;

namespace Leopard.WinForms.GridView
{
    /// <summary>
    /// 树字典列:值为树字典项键，显示树字典项值(TreeCode)
    /// </summary>
    public class GridViewTreeColumn : GridViewBaseColumn
    {
        public GridViewTreeColumn()
            : base()
        {
            ColumnType = EGridViewColumnType.Tree;
        }

        /// <summary>
        /// 树字典编码
        /// </summary>
        public string TreeCode
        {
            // Empty string when the TreeCode attribute is absent.
            get { return m_Attributes.Contains("TreeCode") ? (string)m_Attributes["TreeCode"] : string.Empty; }
        }

        public override void LoadColumn(GridView Owner, XmlElement xmlElement)
        {
            DetailColumn = new DataGridViewTextBoxColumn();
            base.LoadColumn(Owner, xmlElement);
        }

        public override string GetDisplayText(object objValue)
        {
            string text = LeopardFactory.GetTreeCache().GetTreeItemValue(TreeCode, objValue.ToString());
            // A null or empty lookup falls back to the raw key text, e.g. an unmatched key "0102"
            // displays "0102".
            return string.IsNullOrEmpty(text) ? objValue.ToString() : text;
        }
    }
}
