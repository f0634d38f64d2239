/*
 * A right-aligned text column whose cells are DataGridViewNumericCell and whose values are shown
 * with a fixed number of decimals. FormatValue is used both by the cells and by GridView totals,
 * and subclasses change only the format letter.
 */
using System;
using System.Globalization;
using System.Windows.Forms;

namespace Leopard.WinForms.GridView
{
    /// <summary>
    /// 数字列:右对齐，按小数位数四舍五入显示
    /// </summary>
    public class DataGridViewNumericColumn : DataGridViewTextBoxColumn
    {
        private int m_DecimalLength = 2;

        public DataGridViewNumericColumn()
        {
            CellTemplate = new DataGridViewNumericCell();
            DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
        }

        /// <summary>
        /// 小数位数
        /// </summary>
        public int DecimalLength
        {
            get { return m_DecimalLength; }
            set
            {
                // Negative counts become 0, and the column is repainted so that existing cells use
                // the new rounding.
                m_DecimalLength = Math.Max(0, value);
                if (DataGridView != null) DataGridView.InvalidateColumn(Index);
            }
        }

        /// <summary>
        /// 格式化数值:空值显示为空，不是数字时原样显示
        /// </summary>
        public string FormatValue(object Value)
        {
            if (Value == null || Value is DBNull) return string.Empty;
            decimal number;
            try
            {
                number = Convert.ToDecimal(Value, CultureInfo.CurrentCulture);
            }
            catch (Exception)
            {
                // Values that are not numbers, such as "abc", are shown as they are.
                return Value.ToString();
            }
            number = Math.Round(number, m_DecimalLength, MidpointRounding.AwayFromZero);
            // Rounds half away from zero before formatting, e.g. 2.345 with two decimals gives
            // 2.35 and the text "2.35" under "F2".
            return number.ToString(NumberFormat + m_DecimalLength.ToString(), CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// 数字格式符:F为不分组
        /// </summary>
        protected virtual string NumberFormat
        {
            get { return "F"; }
        }

        public override object Clone()
        {
            DataGridViewNumericColumn column = (DataGridViewNumericColumn)base.Clone();
            // Copies the private decimal count so that a cloned column formats values the same
            // way.
            column.m_DecimalLength = m_DecimalLength;
            return column;
        }
    }
}
