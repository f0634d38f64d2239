/*
 * Grid column that binds data but keeps its detail column hidden: the constructor, LoadColumn and
 * OnVisibleChanged each force visibility off.
 */
using System.Windows.Forms;
using System.Xml;

namespace Leopard.WinForms.GridView
{
    /// <summary>
    /// 隐藏列:绑定数据但不显示
    /// </summary>
    public class GridViewHideColumn : GridViewBaseColumn
    {
        public GridViewHideColumn()
            : base()
        {
            ColumnType = EGridViewColumnType.Hide;
            Visible = false;
        }

        public override void LoadColumn(GridView Owner, XmlElement xmlElement)
        {
            DetailColumn = new DataGridViewTextBoxColumn();
            base.LoadColumn(Owner, xmlElement);
            // Set after base.LoadColumn, so any visibility applied during base loading is
            // overridden.
            DetailColumn.Visible = false;
        }

        public override void OnVisibleChanged()
        {
            // The null check covers a visibility change that arrives before LoadColumn has created
            // DetailColumn.
            if (DetailColumn != null) DetailColumn.Visible = false;
        }
    }
}
