using System;

namespace Leopard.Data
{
	/// <summary>
	/// EntityValueChangedEventArgs 的摘要说明。
	/// </summary>
	public class EntityValueChangedEventArgs: EventArgs
	{

		/// <summary>
		/// 字段
		/// </summary>
		public EntityField Field;

		/// <summary>
		/// Carries the field whose value changed; the argument is stored as given.
		/// </summary>
		public EntityValueChangedEventArgs(EntityField iField)
		{
			Field = iField;
		}
	}
}
