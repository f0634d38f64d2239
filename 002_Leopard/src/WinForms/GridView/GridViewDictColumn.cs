/*
 * Grid column whose cells hold dictionary keys. LoadColumn sets up a text-box column, and
 * GetDisplayText turns each key into its dictionary text through the shared dictionary cache,
 * using the DictCode attribute.
 */
using System.Windows.Forms;
using System.Xml;

using Leopard.Cache;

namespace Leopard.WinForms.GridView
{
    /// <summary>
    /// 字典列:值为字典项键，显示字典项值(DictCode)
    /// </summary>
    public class GridViewDictColumn : GridViewBaseColumn
    {
        public GridViewDictColumn()
            : base()
        {
            ColumnType = EGridViewColumnType.Dict;
        }

        /// <summary>
        /// 字典编码
        /// </summary>
        public string DictCode
        {
            // Yields an empty string when the attribute is absent; a present entry is cast to
            // string.
            get { return m_Attributes.Contains("DictCode") ? (string)m_Attributes["DictCode"] : string.Empty; }
        }

        public override void LoadColumn(GridView Owner, XmlElement xmlElement)
        {
            DetailColumn = new DataGridViewTextBoxColumn();
            base.LoadColumn(Owner, xmlElement);
        }

        public override string GetDisplayText(object objValue)
        {
            string text = LeopardFactory.GetDictCache().GetDictItemValue(DictCode, objValue);
            // An empty lookup falls back to the raw value, e.g. key 7 with no matching item
            // displays "7".
            return text.Length > 0 ? text : objValue.ToString();
        }
    }
}
