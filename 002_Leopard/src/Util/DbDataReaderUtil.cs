/*
 * Wraps a data reader so that database NULLs come back as default values (empty string, 0, 0.0,
 * DateTime.MinValue) instead of reaching the reader's typed getters.
 */
using System;
using System.Text;

namespace Leopard.Util
{
	public class DbDataReaderUtil
	{
		/// <summary>
		/// This field is public and can be replaced, and every getter reads the current row of
		/// whatever reader it holds, by column index.
		/// </summary>
		public System.Data.Common.DbDataReader DataReader;

        public DbDataReaderUtil(System.Data.Common.DbDataReader dr)
		{
            DataReader = dr;
		}

        public string GetString(int i)
		{
            if( DataReader.IsDBNull(i) )
				return string.Empty;
			
            return DataReader.GetString(i);
		}

		public int GetInt32(int i)
		{
            if (DataReader.IsDBNull(i))
				return 0;

            object value = DataReader.GetValue(i);
            if (value == null)
			{
				System.Windows.Forms.MessageBox.Show("空值！");
				return 0;
			}

            Type type = value.GetType();
            // Both Int32 and Int64 columns are accepted, but an Int64 outside the int range makes
            // Convert.ToInt32 throw OverflowException.
            if (type == typeof(System.Int32) || type == typeof(System.Int64))
            {
                return Convert.ToInt32(value);
            }
            else
            {
                // Any other column type shows a message box and returns 0 instead of throwing, so
                // the caller cannot tell this case from a stored 0.
                System.Data.DataTable dt = DataReader.GetSchemaTable();
                string errMsg = string.Format("获取表[{0:S}]字段[{1:S}]错误，类型不一致！", dt.TableName, dt.Columns[i].ColumnName);
                System.Windows.Forms.MessageBox.Show(errMsg);
                return 0;
            }
		}

		public double GetDouble(int i)
		{
			if( DataReader.IsDBNull(i) )
				return 0.0;

			return DataReader.GetDouble(i);
		}

		public float GetFloat(int i)
		{
			if( DataReader.IsDBNull(i) )
				return 0.0f;

			return DataReader.GetFloat(i);
		}

		public decimal GetDecimal(int i)
		{
			if( DataReader.IsDBNull(i) )
				return new decimal(0.0);

			return DataReader.GetDecimal(i);
		}

		public System.DateTime GetDateTime(int i)
		{
			if( DataReader.IsDBNull(i) )
				return DateTime.MinValue;

			return DataReader.GetDateTime(i);
		}

	}
}
