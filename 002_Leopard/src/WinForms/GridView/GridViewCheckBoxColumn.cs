/*
 * Grid column for check-box values, shown as the text 是 or 否. LoadColumn creates the WinForms
 * check-box column before calling the base loader, so the column already exists when the base
 * loader runs.
 */
using System.Xml;

namespace Leopard.WinForms.GridView
{
    /// <summary>
    /// 复选列:值为1/0或true/false
    /// </summary>
    public class GridViewCheckBoxColumn : GridViewBaseColumn
    {
        public GridViewCheckBoxColumn()
            : base()
        {
            ColumnType = EGridViewColumnType.CheckBox;
        }

        public override void LoadColumn(GridView Owner, XmlElement xmlElement)
        {
            DetailColumn = new DataGridViewCheckBoxColumn();
            base.LoadColumn(Owner, xmlElement);
        }

        public override string GetDisplayText(object objValue)
        {
            return DataGridViewCheckBoxCell.IsChecked(objValue) ? "是" : "否";
        }
    }
}
