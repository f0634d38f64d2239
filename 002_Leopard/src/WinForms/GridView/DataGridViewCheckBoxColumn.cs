/*
 * Grid column that uses a DataGridViewCheckBoxCell as its cell template, sorts automatically and
 * aligns cells middle-right by default. The CellTemplate override rejects any non-null template of
 * another type, and CheckBoxCellTemplate returns the template already cast.
 */
using System;
using System.Globalization;
using System.Windows.Forms;
using System.ComponentModel;
using System.Security.Permissions;

namespace Leopard.WinForms.GridView
{
	/// <summary>
	/// Summary description for DataGridViewCheckBoxColumn.
	/// </summary>
	public class DataGridViewCheckBoxColumn : DataGridViewTextBoxColumn
	{
		public DataGridViewCheckBoxCell EditingCheckBoxCell;

		public DataGridViewCheckBoxColumn()
		{
			DataGridViewCheckBoxCell checkBoxCell = new DataGridViewCheckBoxCell();
			this.CellTemplate = checkBoxCell;
			this.SortMode = DataGridViewColumnSortMode.Automatic;
			this.DefaultCellStyle.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
		}
		
		private DataGridViewCheckBoxCell CheckBoxCellTemplate
		{
			get
			{
				// Throws InvalidOperationException when the template is null or not a
				// DataGridViewCheckBoxCell.
				DataGridViewCheckBoxCell cell = this.CellTemplate as DataGridViewCheckBoxCell;
				if ((cell == null))
				{
					throw new System.InvalidOperationException("CheckBoxDataGridViewColumn does not have a CellTemplate.");
				}
				return cell;
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public override DataGridViewCell CellTemplate
		{
			get
			{
				return base.CellTemplate;
			}
			set
			{
				DataGridViewCheckBoxCell checkBoxCell = value as DataGridViewCheckBoxCell;
				// Null is passed through to the base. Any other value must be a
				// DataGridViewCheckBoxCell, or an InvalidCastException is thrown.
				if (((value != null)
					&& (checkBoxCell == null)))
				{
					throw new System.InvalidCastException("Value provided for CellTemplate must be of type TEditNumDataGridViewCell or derive from it.");
				}
				base.CellTemplate = value;
			}
		}

		public override string ToString()
		{
			System.Text.StringBuilder sb = new System.Text.StringBuilder(100);
			// Produces, e.g., "CheckBoxDataGridViewColumn { Name=colDone, Index=3 }", with the
			// index formatted in the current culture.
			sb.Append("CheckBoxDataGridViewColumn { Name=");
			sb.Append(this.Name);
			sb.Append(", Index=");
			sb.Append(this.Index.ToString(System.Globalization.CultureInfo.CurrentCulture));
			sb.Append(" }");
			return sb.ToString();
		}		

	}
}
