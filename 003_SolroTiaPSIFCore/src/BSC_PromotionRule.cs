/*
 * Promotion rule: a date window, a condition side and an implement side, each with a target, a
 * mode, a product scope ID and a parameter string. It also holds a cap, a priority and a price
 * scheme link. The constructor passes the class name to x.Init. Every property reads through the x
 * getter matching its type and writes through x.SetValue, keyed by a string equal to its name.
 * This class neither evaluates nor validates rules.
 */
using System;
using Leopard.Data;

namespace SolroTia.PSIF.Core
{
	/// <summary>
	/// 促销规则
	/// </summary>
	[Serializable]
	public class BSC_PromotionRule : BaseEntity
	{
		public BSC_PromotionRule()
		{
			x.Init("BSC_PromotionRule");
		}

		#region Model
		/// <summary>
		/// 域ID
		/// </summary>
		public int DomainID
		{
			get { return x.GetInt32("DomainID"); }
			set { x.SetValue("DomainID", value); }
		}
		/// <summary>
		/// 促销规则ID
		/// </summary>
		public int PromotionRuleID
		{
			get { return x.GetInt32("PromotionRuleID"); }
			set { x.SetValue("PromotionRuleID", value); }
		}
		/// <summary>
		/// 促销规则名称
		/// </summary>
		public string PromotionRuleName
		{
			get { return x.GetString("PromotionRuleName"); }
			set { x.SetValue("PromotionRuleName", value); }
		}
		/// <summary>
		/// 开始日期
		/// </summary>
		public string BeginDate
		{
			get { return x.GetString("BeginDate"); }
			// Begin and end dates are strings, so no date parsing or ordering check happens here.
			set { x.SetValue("BeginDate", value); }
		}
		/// <summary>
		/// 结束日期
		/// </summary>
		public string EndDate
		{
			get { return x.GetString("EndDate"); }
			set { x.SetValue("EndDate", value); }
		}
		/// <summary>
		/// 条件对象
		/// </summary>
		public int ConditionTarget
		{
			get { return x.GetInt32("ConditionTarget"); }
			// The target and mode are plain ints whose meanings are not defined in this class.
			set { x.SetValue("ConditionTarget", value); }
		}
		/// <summary>
		/// 条件方式
		/// </summary>
		public int ConditionMode
		{
			get { return x.GetInt32("ConditionMode"); }
			set { x.SetValue("ConditionMode", value); }
		}
		/// <summary>
		/// 条件商品范围ID
		/// </summary>
		public int ConditionProductScopeID
		{
			get { return x.GetInt32("ConditionProductScopeID"); }
			// An int ProductScopeID as used on BSC_ProductScope.
			set { x.SetValue("ConditionProductScopeID", value); }
		}
		/// <summary>
		/// 条件参数列表
		/// </summary>
		public string ConditionParameterList
		{
			get { return x.GetString("ConditionParameterList"); }
			// The parameters are kept as one string and not parsed here.
			set { x.SetValue("ConditionParameterList", value); }
		}
		/// <summary>
		/// 执行对象
		/// </summary>
		public int ImplementTarget
		{
			get { return x.GetInt32("ImplementTarget"); }
			// The implement side mirrors the condition side field for field.
			set { x.SetValue("ImplementTarget", value); }
		}
		/// <summary>
		/// 执行方式
		/// </summary>
		public int ImplementMode
		{
			get { return x.GetInt32("ImplementMode"); }
			set { x.SetValue("ImplementMode", value); }
		}
		/// <summary>
		/// 执行商品范围ID
		/// </summary>
		public int ImplementProductScopeID
		{
			get { return x.GetInt32("ImplementProductScopeID"); }
			set { x.SetValue("ImplementProductScopeID", value); }
		}
		/// <summary>
		/// 执行参数列表
		/// </summary>
		public string ImplementParameterList
		{
			get { return x.GetString("ImplementParameterList"); }
			set { x.SetValue("ImplementParameterList", value); }
		}
		/// <summary>
		/// 执行最大数量
		/// </summary>
		public int ImplementMaxQuantity
		{
			get { return x.GetInt32("ImplementMaxQuantity"); }
			// An int, while quantities elsewhere, such as BSC_LargessExchangeItem.Quantity, are
			// doubles.
			set { x.SetValue("ImplementMaxQuantity", value); }
		}
		/// <summary>
		/// 优先级
		/// </summary>
		public int Priority
		{
			get { return x.GetInt32("Priority"); }
			// An int; how rules are ordered by it is not decided in this class.
			set { x.SetValue("Priority", value); }
		}
		/// <summary>
		/// 价格方案ID
		/// </summary>
		public int PriceConcessionGroupID
		{
			get { return x.GetInt32("PriceConcessionGroupID"); }
			// An int PriceConcessionGroupID as held by BSC_PriceConcessionGroup.
			set { x.SetValue("PriceConcessionGroupID", value); }
		}
		/// <summary>
		/// 操作员ID
		/// </summary>
		public int OperatorID
		{
			get { return x.GetInt32("OperatorID"); }
			set { x.SetValue("OperatorID", value); }
		}
		#endregion Model
	}
}
