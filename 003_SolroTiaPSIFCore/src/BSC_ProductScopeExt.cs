using System.Collections;

namespace SolroTia.PSIF.Core
{
	/// <summary>
	/// 商品范围扩展
	/// </summary>
	public class BSC_ProductScopeExt
	{
		/// <summary>
		/// 商品范围
		/// </summary>
		public BSC_ProductScope ProductScope;
		/// <summary>
		/// 范围项目
		/// </summary>
		public ArrayList Items;
		/// <summary>
		/// 包含项目
		/// </summary>
		public ArrayList InclusionItems;
		/// <summary>
		/// 排除项目
		/// </summary>
		public ArrayList ExclusionItems;

		/// <summary>
		/// Every list starts empty rather than null, so callers can add to or enumerate any of them
		/// without a null check.
		/// </summary>
		public BSC_ProductScopeExt()
		{
			ProductScope = new BSC_ProductScope();
			Items = new ArrayList();
			InclusionItems = new ArrayList();
			ExclusionItems = new ArrayList();
		}
	}
}
