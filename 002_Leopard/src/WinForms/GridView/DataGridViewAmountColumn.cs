/*
 * A numeric column for money with two decimal places and the N format. FormatValue therefore
 * produces N2 text with the current culture's group separators.
 */
namespace Leopard.WinForms.GridView
{
    /// <summary>
    /// 金额列:两位小数，千位分组(如1,234.50)
    /// </summary>
    public class DataGridViewAmountColumn : DataGridViewNumericColumn
    {
        public DataGridViewAmountColumn()
        {
            DecimalLength = 2;
        }

        /// <summary>
        /// 数字格式符:N为千位分组
        /// </summary>
        protected override string NumberFormat
        {
            get { return "N"; }
        }
    }
}
