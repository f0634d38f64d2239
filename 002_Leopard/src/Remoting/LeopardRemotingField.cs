/*
 * Holds one named field value with a flag marking it as a reference field, plus a static lookup
 * that finds a value by name in a list of such entries.
 */
using System.Data.Common;
using System.Collections;

namespace Leopard.Remoting
{
	/// <summary>
	/// LeopardRemotingField 的摘要说明。
	/// </summary>
	public class LeopardRemotingField
	{
		public string FieldName;
		public object FieldValue;
		public bool IsRefField;

		/// <summary>
		/// Scans in list order and returns the value of the first entry whose name is exactly
		/// equal. It returns null when no name matches, so a missing name and a stored null look
		/// the same. Any list item that is not a LeopardRemotingField makes the foreach cast throw.
		/// </summary>
		public static object GetFieldValue(ArrayList Fields, string FieldName)
		{
			foreach(LeopardRemotingField field in Fields)
			{
				if(field.FieldName == FieldName)
				{
					return field.FieldValue;
				}
			}
			return (null);

		}
		public LeopardRemotingField()
		{
			IsRefField = false;
		}

		public LeopardRemotingField(string fieldName,object fieldValue,bool isRefField)
		{
			FieldName = fieldName;
			FieldValue = fieldValue;
			IsRefField = isRefField;
		}
	}
}
