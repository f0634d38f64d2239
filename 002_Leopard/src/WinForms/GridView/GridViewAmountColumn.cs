/*
 * An amount column that marks itself as Amount and, on each load, assigns a new
 * DataGridViewAmountColumn before the base load runs with the same owner and XML element.
 */
using System.Windows.Forms;
using System.Xml;

namespace Leopard.WinForms.GridView
{
	public class GridViewAmountColumn : GridViewBaseColumn
	{
		public GridViewAmountColumn()
			: base()
		{
			ColumnType = EGridViewColumnType.Amount;
		}
		public override void LoadColumn(GridView Owner, XmlElement xmlElement)
		{
			DetailColumn = new DataGridViewAmountColumn();
			base.LoadColumn(Owner, xmlElement);
		}
	}
}
