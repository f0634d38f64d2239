/*
 * Formats numeric cells through the owning DataGridViewNumericColumn, so rounding and format
 * follow that column's settings.
 */
using System.ComponentModel;
using System.Windows.Forms;

namespace Leopard.WinForms.GridView
{
    /// <summary>
    /// 数字单元格:显示时按所在数字列的规则格式化
    /// </summary>
    public class DataGridViewNumericCell : DataGridViewTextBoxCell
    {
        protected override object GetFormattedValue(object value, int rowIndex, ref DataGridViewCellStyle cellStyle,
            TypeConverter valueTypeConverter, TypeConverter formattedValueTypeConverter, DataGridViewDataErrorContexts context)
        {
            DataGridViewNumericColumn column = OwningColumn as DataGridViewNumericColumn;
            if (column == null)
            {
                // Outside a numeric column, the cell falls back to normal text box formatting.
                return base.GetFormattedValue(value, rowIndex, ref cellStyle, valueTypeConverter, formattedValueTypeConverter, context);
            }
            return column.FormatValue(value);
        }
    }
}
