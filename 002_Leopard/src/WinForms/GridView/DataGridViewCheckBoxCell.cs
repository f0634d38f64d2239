/*
 * Draws a grid cell as a centred check box instead of text, and toggles its value on a left click.
 * IsChecked decides the box state from several kinds of value. The click handler writes back a
 * value of the same kind it found, either bool or 1/0.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

namespace Leopard.WinForms.GridView
{
    /// <summary>
    /// 复选单元格:在文本单元格上绘制复选框，点击时在选中/未选中之间切换(值为1/0或true/false)
    /// </summary>
    public class DataGridViewCheckBoxCell : DataGridViewTextBoxCell
    {
        /// <summary>
        /// 值是否表示选中(true、非0数字、"1"、"true")
        /// </summary>
        public static bool IsChecked(object Value)
        {
            if (Value == null || Value is DBNull) return false;
            if (Value is bool) return (bool)Value;
            string text = Value.ToString().Trim();
            double number;
            // Numbers are parsed in the current culture: "0" is unchecked and "2.5" is checked.
            // Other text counts as checked only if it reads true in any letter case, so "yes" is
            // unchecked.
            if (double.TryParse(text, out number)) return number != 0;
            return string.Compare(text, "true", StringComparison.OrdinalIgnoreCase) == 0;
        }

        protected override object GetFormattedValue(object value, int rowIndex, ref DataGridViewCellStyle cellStyle,
            TypeConverter valueTypeConverter, TypeConverter formattedValueTypeConverter, DataGridViewDataErrorContexts context)
        {
            // An empty formatted value keeps the raw value from ever appearing as text in the
            // cell.
            return string.Empty;
        }

        protected override void Paint(Graphics graphics, Rectangle clipBounds, Rectangle cellBounds, int rowIndex,
            DataGridViewElementStates cellState, object value, object formattedValue, string errorText,
            DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle advancedBorderStyle, DataGridViewPaintParts paintParts)
        {
            // Paints the background, borders and selection but leaves out the content foreground,
            // which the check box replaces.
            base.Paint(graphics, clipBounds, cellBounds, rowIndex, cellState, value, string.Empty, errorText, cellStyle, advancedBorderStyle,
                paintParts & ~DataGridViewPaintParts.ContentForeground);
            if ((paintParts & DataGridViewPaintParts.ContentForeground) == 0) return;

            Size glyph = new Size(13, 13);
            // Centres a 13x13 glyph, e.g. a 100x22 cell puts it 43 pixels in and 4 pixels down.
            Point location = new Point(cellBounds.Left + (cellBounds.Width - glyph.Width) / 2, cellBounds.Top + (cellBounds.Height - glyph.Height) / 2);
            ButtonState state = IsChecked(value) ? ButtonState.Checked : ButtonState.Normal;
            if (ReadOnly) state |= ButtonState.Inactive;
            ControlPaint.DrawCheckBox(graphics, new Rectangle(location, glyph), state | ButtonState.Flat);
        }

        protected override void OnMouseClick(DataGridViewCellMouseEventArgs e)
        {
            base.OnMouseClick(e);
            if (ReadOnly || DataGridView == null || e.Button != MouseButtons.Left || e.RowIndex < 0) return;

            object value = GetValue(e.RowIndex);
            bool check = !IsChecked(value);
            object newValue;
            // Keeps the stored kind: a bool value or a bool ValueType gets true/false, and
            // anything else gets 1 or 0, e.g. "1" toggles to 0.
            if (value is bool || ValueType == typeof(bool)) newValue = check;
            else newValue = check ? 1 : 0;

            SetValue(e.RowIndex, newValue);
            // Repaints the cell so the new state shows at once.
            DataGridView.InvalidateCell(this);
        }
    }
}
