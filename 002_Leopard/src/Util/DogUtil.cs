namespace Leopard.Util
{
	/// <summary>
	/// DogUtil 的摘要说明。
	/// </summary>
	public class DogUtil
	{
		/// <summary>
		/// Holds no state, and the constructor does nothing.
		/// </summary>
		public DogUtil()
		{

		}
	}
}
