/*
 * A grid column for numbers that creates its numeric cell column before base loading and formats
 * values with a fixed number of decimals, two by default.
 */
using System;
using System.Windows.Forms;
using System.Xml;

namespace Leopard.WinForms.GridView
{
	public class GridViewNumericColumn : GridViewBaseColumn
	{
		private DataGridViewNumericColumn _DetailColumn
		{
			get
			{
				return DetailColumn as DataGridViewNumericColumn;
			}
		}
		public GridViewNumericColumn() : base()
		{
			ColumnType = EGridViewColumnType.Numeric;
			DecimalLength = 2;
		}
		public override void LoadColumn(Leopard.WinForms.GridView.GridView Owner, XmlElement xmlElement)
		{
			DetailColumn = new DataGridViewNumericColumn();
			base.LoadColumn(Owner, xmlElement);
			// Runs after base loading so the detail column gets the column's final DecimalLength.
			_DetailColumn.DecimalLength = DecimalLength;
		}

		public override string GetDisplayText(object objValue)
		{
			decimal d = Convert.ToDecimal(objValue);			
			// Formats with fixed decimals and rounding; with DecimalLength 2, the value 3.14159
			// shows as "3.14", and null converts to 0 and shows as "0.00".
			return d.ToString("F"+DecimalLength.ToString());
		}

	}
}
