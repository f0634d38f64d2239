/*
 * Places this row's cells into the parent table's grid. Each cell takes the next free column, then
 * claims every position covered by its column and row spans, and then it is initialized.
 * InitControl returns false when a claimed position is already taken. Afterwards the row height is
 * recorded and ColumnCount is set past any trailing occupied positions.
 */
using System;

namespace Leopard.WinForms.FormEditor
{
	public class FormEditorRowControl : FormEditorContainerControl
	{
		public int RowIndex; 
		public int ColumnCount; 

		protected FormEditorTableControl Table
		{
			get
			{
				return (FormEditorTableControl)m_Parent; 
			}
		}
		public FormEditorRowControl() 
		{
		}
		
		public override bool InitControl()
		{
			int ColumnIndex = 0; 
			foreach (FormEditorCellControl Cell in this.Items)
			{
				// Skips positions filled by cells spanning down from earlier rows. For example, if
				// columns 0 and 1 are held, ColumnIndex moves on to 2.
				for (;;) 
				{
					FormEditorCellControl CurrentCell = Table.GetCell(RowIndex, ColumnIndex); 
					if (CurrentCell == null) 
					{
						break; 
					}
					ColumnIndex ++ ; 
				}
						
				Cell.Table = Table; 
				Cell.RowIndex = RowIndex; 
				Cell.ColumnIndex = ColumnIndex; 
				for (int i = ColumnIndex; i < ColumnIndex + Cell.ColSpan; i ++ )
				{
					for (int j = RowIndex; j < RowIndex + Cell.RowSpan; j ++ )
					{
						FormEditorCellControl CurrentCell = Table.GetCell(j, i); 
						if (CurrentCell != null) return false; 
						Table.SetCell(j, i, Cell); 
					}
				}

				// Only single-column cells set a column width, and the first such cell for a
				// column wins.
				if (Cell.ColSpan == 1) 
				{
					if (!Table.ColumnWidthes.Contains(Cell.ColumnIndex) ) 
					{
						Table.ColumnWidthes.Add(Cell.ColumnIndex, Cell.Width); 
					}
				}
				
				Cell.InitControl(); 
				ColumnIndex += Cell.ColSpan; 
			}
			Table.RowHeights.Add(RowIndex, Height); 
			
			while (Table.GetCell(RowIndex, ColumnIndex) != null) ColumnIndex ++ ; 
			ColumnCount = ColumnIndex; 
			return true; 
		}

	}
}
