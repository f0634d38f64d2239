/*
 * Places one table cell in a form editor layout and sizes it from the widths and heights of the
 * columns and rows it spans in its owning table.
 */
using System.Windows.Forms;
using Leopard.Data;
using Leopard.Util;

namespace Leopard.WinForms.FormEditor
{
    public class FormEditorCellControl
         : FormEditorLayerControl
    {
        public int ColumnIndex;
        public int RowIndex;
        public FormEditorTableControl Table;

        public override int Height
        {
            get
            {
                // Without an explicit Height attribute, the cell takes its parent's height.
                if (ExistAttribute("Height"))
                    return base.Height;
                else
                    return m_Parent.Height;
            }
            set
            {
                SetAttributeValue("Height", value);
            }
        }

        public FormEditorCellControl()
        {
        }

        override public bool InitControl()
        {
            base.InitControl();
            // Table must be assigned before InitControl, because the cell registers itself with it
            // here.
            Table.AddCellControl(this);
            return true;
        }

        override public LeopardReturn DoLayout()
        {
            int width = 0;
            int height = 0;
            TableLayoutPanel pnlTable = (TableLayoutPanel)Table.GetControl();

            // The span starts at ColumnIndex: with ColumnIndex 1, ColSpan 2 and widths 80, 100,
            // 120, the width is 100 + 120 = 220. ColumnIndex + ColSpan must not exceed the column
            // count.
            for (int i = 0; i < ColSpan; i++)
            {
                width += (int)Table.ColumnWidthes[ColumnIndex + i];
            }
            this.Width = width;

            for (int i = 0; i < RowSpan; i++)
            {
                height += (int)Table.RowHeights[RowIndex + i];
            }
            // This is stored as the Height attribute, so afterwards the getter no longer falls
            // back to the parent's height.
            this.Height = height;

            // The spanned width and height are set before the base layout runs, so it works with
            // the cell's full size.
            base.DoLayout();
            return LeopardReturn.ReturnNewSccess();
        }
    }
}
