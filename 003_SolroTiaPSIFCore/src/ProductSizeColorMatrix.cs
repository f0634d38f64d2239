/*
 * Builds a size-by-colour grid of SKU value IDs whose cells live in a hashtable keyed by a string,
 * and DataType decides how SetValue converts each incoming value. Sizes and colours are added as
 * trimmed, non-empty, de-duplicated strings kept in insertion order. Cell keys are not checked
 * against those lists. Set DataType before calling SetValue, because a later change leaves values
 * already stored in their old type.
 */
using System;
using System.Collections;
using Leopard.Data;

namespace SolroTia.PSIF.Core
{
    /// <summary>
    /// 商品尺码颜色矩阵
    /// <para>行为尺码、列为颜色(均为SKU值ID)，单元格键为 "尺码ID_颜色ID"</para>
    /// </summary>
    [Serializable]
    public class ProductSizeColorMatrix
    {
        /// <summary>
        /// 单元格数据类型
        /// </summary>
        public EDataType DataType;

        /// <summary>
        /// 尺码列表(SKU值ID)
        /// </summary>
        private ArrayList m_ProductSizeList;
        /// <summary>
        /// 颜色列表(SKU值ID)
        /// </summary>
        private ArrayList m_ProductColorList;
        /// <summary>
        /// 单元格值
        /// </summary>
        private Hashtable m_Values;

        /// <summary>
        /// 构造函数
        /// </summary>
        public ProductSizeColorMatrix()
        {
            // Defaults to String, so unless a caller changes it every cell is stored through
            // Convert.ToString.
            DataType = EDataType.String;
            m_ProductSizeList = new ArrayList();
            m_ProductColorList = new ArrayList();
            m_Values = new Hashtable();
        }

        /// <summary>
        /// 增加颜色
        /// </summary>
        /// <param name="ProductColorID">颜色SKU值ID</param>
        public void AddProductColor(string ProductColorID)
        {
            // A null ID becomes empty and surrounding spaces are dropped, so " 12 " and "12" count
            // as the same colour. An empty or all-space ID is ignored. AddProductSize follows the
            // same rule.
            ProductColorID = (ProductColorID ?? string.Empty).Trim();
            if (ProductColorID.Length > 0 && !m_ProductColorList.Contains(ProductColorID))
            {
                m_ProductColorList.Add(ProductColorID);
            }
        }

        /// <summary>
        /// 增加尺码
        /// </summary>
        /// <param name="ProductSizeID">尺码SKU值ID</param>
        public void AddProductSize(string ProductSizeID)
        {
            ProductSizeID = (ProductSizeID ?? string.Empty).Trim();
            if (ProductSizeID.Length > 0 && !m_ProductSizeList.Contains(ProductSizeID))
            {
                m_ProductSizeList.Add(ProductSizeID);
            }
        }

        /// <summary>
        /// 设置单元格值(按 DataType 转换)
        /// </summary>
        /// <param name="Key">单元格键 "尺码ID_颜色ID"</param>
        /// <param name="Value">值</param>
        public void SetValue(string Key, object Value)
        {
            // Null or DBNull removes the cell instead of storing a value, so the key disappears
            // rather than holding null.
            if (Value == null || Value is DBNull)
            {
                m_Values.Remove(Key);
                return;
            }
            switch (DataType)
            {
                case EDataType.Int:
                    // Convert.ToInt32 rounds a fractional number to the nearest even integer, so
                    // 2.5 becomes 2 and 3.5 becomes 4. It throws on text that is not a number.
                    m_Values[Key] = Convert.ToInt32(Value);
                    break;
                case EDataType.Double:
                case EDataType.Float:
                    m_Values[Key] = Convert.ToDouble(Value);
                    break;
                case EDataType.Decimal:
                    m_Values[Key] = Convert.ToDecimal(Value);
                    break;
                case EDataType.DateTime:
                    m_Values[Key] = Convert.ToDateTime(Value);
                    break;
                default:
                    m_Values[Key] = Convert.ToString(Value);
                    break;
            }
        }
    }
}
