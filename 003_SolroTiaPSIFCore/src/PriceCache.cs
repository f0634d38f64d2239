/*
 * Computes sales prices and promotion discounts for single bill items and for whole bills, using
 * promotion rules held in memory. LoadCache reads every rule ordered by descending Priority, links
 * each to its product scopes and parsed parameter lists, and stores them in m_PromotionRuleExts;
 * every calculation then walks that list in that order. Item pricing resets an item to the
 * product's list price, applies any current limit-sales price from the database, then tries
 * bill-item rules until one writes PromotionInfo. Bill pricing reprices the Auto items, totals the
 * bill, lets bill-target rules replace TotalAmount, and finally adds gift entries. Results travel
 * in LeopardReturn, whose ReturnValue carries a price or a boolean.
 */
using System;
using System.Collections;
using Leopard.Cache;
using Leopard.Data;
using Leopard.Util;
using SolroTia.PSIF.Entity;

namespace SolroTia.PSIF.Core
{
    /// <summary>
    /// 价格缓存业务类
    /// </summary>
    public class PriceCache
    {
		/// <summary>促销规则扩展列表</summary>
		private ArrayList m_PromotionRuleExts;

		/// <summary>构造方法
		/// </summary>
		public PriceCache()
		{
			// The list starts empty, so until LoadCache succeeds every calculation finds no rules
			// and applies only the list price and any limit-sales price.
			m_PromotionRuleExts = new ArrayList();
		}

		/// <summary>加载缓存
		/// </summary>
		/// <returns></returns>
		public LeopardReturn LoadCache()
		{
			LeopardReturn r, r2 = new LeopardReturn();

			// Clearing first makes a reload replace the rules. If a later rule fails to load, the
			// list keeps only the rules added before it.
			m_PromotionRuleExts.Clear();

			EntityQueryer eq = new EntityQueryer("BSC_PromotionRule");
			// Descending Priority sets the order of every loop over the cached list; for bill
			// items the first rule that writes PromotionInfo stops the search, so the higher
			// priority wins.
			eq.OrderBy = "Priority DESC";
			r = eq.Query();
			if( r.IsUnSuccess() == true )
				return r2.ReturnError(r, "查询促销规则失败");

			BSC_PromotionRuleExt pre;
			foreach( BSC_PromotionRule pr in eq.EntityList )
			{
				pre = new BSC_PromotionRuleExt();
				pre.PromotionRule = pr;

				// A scope ID of 0 or less means the rule has no scope of that kind, and the
				// matching Ext field is not set here.
				if ( pr.ConditionProductScopeID > 0 )
					pre.ConditionProductScopeExt = PSIFFactory.GetProductScopeCache().GetProductScopeExt(pr.ConditionProductScopeID);

				if ( pr.ImplementProductScopeID > 0 )
					pre.ImplementProductScopeExt = PSIFFactory.GetProductScopeCache().GetProductScopeExt(pr.ImplementProductScopeID);

				// Both parameter lists are parsed once at load time, so the calculation methods
				// can read values by position (1, 2) through the parsers. One parse failure aborts
				// the whole load.
				r = pre.ConditionParameterParser.Parse(pr.ConditionParameterList);
				if ( r.IsUnSuccess() == true )
					return r2.ReturnError(r, "解析条件参数列表失败");

				r = pre.ImplementParameterParser.Parse(pr.ImplementParameterList);
				if ( r.IsUnSuccess() == true )
					return r2.ReturnError(r, "解析执行参数列表失败");

				m_PromotionRuleExts.Add(pre);
			}

			return r2.ReturnSuccess();
		}


		/// <summary>计算订单明细金额
		/// </summary>
		/// <param name="Bill">订单</param>
		/// <param name="BillItems">订单明细数组列表[SLS_BillItem]</param>
		/// <param name="ImplementBillItem">执行促销订单明细</param>
		/// <returns></returns>
		public LeopardReturn CalculateBillItemAmount(SLS_Bill Bill, ArrayList BillItems, SLS_BillItem ImplementBillItem)
		{
			LeopardReturn r, r2 = new LeopardReturn();
			EXT_PromotionContext Prm = new EXT_PromotionContext();

			// A context is built from the bill and all its items so that bill-level conditions can
			// be checked while this single item is priced.
			r = Prm.Create(Bill, BillItems);
			if( r.IsUnSuccess() == true )
				return r2.ReturnError(r, "创建促销上下文失败");

			r = CalculateBillItemAmount(Prm, ImplementBillItem);
			if( r.IsUnSuccess() == true )
				return r2.ReturnError(r);

            return r2.ReturnSuccess();
		}

		/// <summary>计算订单明细金额
		/// </summary>
		/// <param name="PromotionContext">促销上下文</param>
		/// <param name="ImplementBillItem">执行明细</param>
		/// <returns></returns>
		public LeopardReturn CalculateBillItemAmount(EXT_PromotionContext PromotionContext, SLS_BillItem ImplementBillItem)
		{
			LeopardReturn r, r2 = new LeopardReturn();
			// ProductID is set before SelectByIdentity so the call has its key; the pricing path
			// reads Product.SalesPrice, and the scope checks take the product object.
			BSC_Product Product = new BSC_Product();
			Product.ProductID = ImplementBillItem.ProductID;
			r = Product.x.SelectByIdentity();
			if( r.IsUnSuccess() == true )
				return r2.ReturnError(r, "查询商品失败");

			// Item and product are wrapped together in the form that the core overload, the
			// condition checks and the scope checks take.
			EXT_PromotionBillItem ImplementPromotionBillItem = new EXT_PromotionBillItem();
			ImplementPromotionBillItem.BillItem = ImplementBillItem;
			ImplementPromotionBillItem.Product = Product;

			return CalculateBillItemAmount(PromotionContext, ImplementPromotionBillItem);
		}

		/// <summary>计算订单明细金额
		/// </summary>
		/// <param name="PromotionContext">促销上下文</param>
		/// <param name="ImplementPromotionBillItem">执行明细</param>
		/// <returns></returns>
		public LeopardReturn CalculateBillItemAmount(EXT_PromotionContext PromotionContext, EXT_PromotionBillItem ImplementPromotionBillItem)
		{
			LeopardReturn r, r2 = new LeopardReturn();

			// 执行促销前，先清空促销执行明细，以保证每笔明细只执行一次促销
			SLS_BillItem BillItem = ImplementPromotionBillItem.BillItem;
			BSC_Product Product = ImplementPromotionBillItem.Product;
			// Each call restarts from the undiscounted price, so repeated runs never stack
			// discounts. Example: SalesPrice 12.5, Quantity 3 gives ActualPrice 12.5, Agio 1,
			// AgioAmount 0, Amount 37.5.
			BillItem.SalesPrice = Product.SalesPrice;
			BillItem.Agio = 1;
			BillItem.AgioAmount = 0;
			BillItem.ActualPrice = Product.SalesPrice;
			BillItem.Amount = Math.Round(BillItem.ActualPrice * BillItem.Quantity, 2);
			// An empty PromotionInfo marks the item as not yet promoted;
			// BillItem_SubmitPromotionImplement returns at once for any item whose PromotionInfo
			// is not empty.
			BillItem.PromotionInfo = string.Empty;

			// A current limit-sales price is applied before any rule is tried, and it can lower
			// ActualPrice and Amount and set LimitSalesFlag.
			r = BillItem_SubmitLimitSalesImplement(ImplementPromotionBillItem);
			if( r.IsUnSuccess() == true )
				return r2.ReturnError(r, "提交订单明细限购执行失败");

			foreach( BSC_PromotionRuleExt PromotionRuleExt in m_PromotionRuleExts )
			{
				// Rules that fail CheckDate are skipped for this call only; the cached list itself
				// is not changed.
				if ( PromotionRuleExt.CheckDate() == false )
					continue;

				// 执行目标必须为[订单明细]，保证不会执行两次
				if ( PromotionRuleExt.PromotionRule.ImplementTarget != (int)SCPS_PromotionImplementTarget.BillItem )
					continue;

				// A ConditionTarget of 0 or less means the rule has no condition and goes straight
				// to execution. A BillItem target tests this item's own quantity or amount, and
				// any other target sums over the whole context. Any ConditionMode other than
				// OverAmount is treated as OverQuantity.
				if ( PromotionRuleExt.PromotionRule.ConditionTarget > 0 )
				{
					// 必须包含[订单明细]对象
					if ( PromotionRuleExt.PromotionRule.ConditionTarget == (int)SCPS_PromotionConditionTarget.BillItem )
					{
						if ( PromotionRuleExt.PromotionRule.ConditionMode == (int)SCPS_PromotionConditionMode.OverAmount )
							r = BillItem_CheckPromotionCondition_OverAmount(PromotionRuleExt, ImplementPromotionBillItem);
						else
							r = BillItem_CheckPromotionCondition_OverQuantity(PromotionRuleExt, ImplementPromotionBillItem);
					}
					// 必须包含[订单]对象
					else
					{
						if ( PromotionRuleExt.PromotionRule.ConditionMode == (int)SCPS_PromotionConditionMode.OverAmount )
							r = Bill_CheckPromotionCondition_OverAmount(PromotionRuleExt, PromotionContext);
						else
							r = Bill_CheckPromotionCondition_OverQuantity(PromotionRuleExt, PromotionContext);
					}

					// Only a true boolean value in the check result lets the rule run.
					bool BooleanValue = r.GetBooleanValue();
					if ( BooleanValue == false )
						continue;
				}

				// 重新计算限购促销
				r = BillItem_SubmitLimitSalesImplement(ImplementPromotionBillItem);
				// The limit-sales query runs again before each matching rule, so when the rule
				// executes, ActualPrice and Amount reflect the limit price if there is one.
				if( r.IsUnSuccess() == true )
					return r2.ReturnError(r, "提交订单明细限购执行失败");

				// 执行促销
				r = BillItem_SubmitPromotionImplement(PromotionRuleExt, PromotionContext, ImplementPromotionBillItem);
				// A rule whose implement scope excludes the product, or whose computed total is
				// not positive, leaves PromotionInfo empty, so the loop moves on to the next rule.
				if( r.IsUnSuccess() == true )
					return r2.ReturnError(r, "提交订单明细促销执行失败");

				// 相同促销组一条规则命中后，其他规则不再检测
				if ( BillItem.PromotionInfo != string.Empty )
					break;
			}

            return r2.ReturnSuccess();
		}


		/// <summary>计算商品价格
		/// </summary>
		/// <param name="MemberID">会员ID, 0-非会员</param>
		/// <param name="ProductID">商品ID</param>
		/// <param name="ProductSpecID">商品规格ID, 0-未知规格</param>
		/// <returns></returns>
		public LeopardReturn CalculateProductPrice(int MemberID, int ProductID, int ProductSpecID)
		{
			// Quantity 1 is used when the caller gives none. That suits a plain unit price, but
			// quantity-based rules then see only one unit.
			return CalculateProductPrice(MemberID, ProductID, ProductSpecID, 1);
		}

		/// <summary>计算商品价格
		/// </summary>
		/// <param name="MemberID">会员ID, 0-非会员</param>
		/// <param name="ProductID">商品ID</param>
		/// <param name="ProductSpecID">商品规格ID, 0-未知规格</param>
		/// <param name="Quantity">商品数量, 无促销时可保留默认值，会员价格时须按正常计量</param>
		/// <returns></returns>
		public LeopardReturn CalculateProductPrice(int MemberID, int ProductID, int ProductSpecID, double Quantity)
		{
			LeopardReturn r, r2 = new LeopardReturn();
			// A new bill item carries the inputs through the item pricing path, and its fields
			// hold the result afterwards.
			SLS_BillItem BillItem = new SLS_BillItem();
			BillItem.ProductID = ProductID;
			BillItem.ProductSpecID = ProductSpecID;
			BillItem.Quantity = Quantity;

			r = CalculateProductPrice(MemberID, BillItem);
			if ( r.IsUnSuccess() == true )
				return r2.ReturnError(r, "计算商品价格失败");

			// Both prices are returned as named values, and ActualPrice also as ReturnValue, so
			// callers can read either the list price or the final price.
			r2.SetValue("SalesPrice", BillItem.SalesPrice);
			r2.SetValue("ActualPrice", BillItem.ActualPrice);
			r2.ReturnValue = BillItem.ActualPrice;

			return r2.ReturnSuccess();
		}

		/// <summary>计算商品价格
		/// </summary>
		/// <param name="MemberID">会员ID, 0-非会员</param>
		/// <param name="BillItem">执行促销订单明细</param>
		/// <returns></returns>
		public LeopardReturn CalculateProductPrice(int MemberID, SLS_BillItem BillItem)
		{
			LeopardReturn r, r2 = new LeopardReturn();
			BSC_Product Product = new BSC_Product();
			Product.ProductID = BillItem.ProductID;
			r = Product.x.SelectByIdentity();
			if ( r.IsUnSuccess() == true )
				return r2.ReturnError(r, "查询商品失败");

			// Both prices are seeded with the product's list price, so with no limit price and no
			// applying rule ActualPrice equals that list price. Amount is left as the caller set
			// it, and item OverAmount conditions compare against that value.
			BillItem.SalesPrice = Product.SalesPrice; 
			BillItem.ActualPrice = Product.SalesPrice; 

			EXT_PromotionBillItem PromotionBillItem = new EXT_PromotionBillItem();
			PromotionBillItem.BillItem = BillItem;
			PromotionBillItem.Product = Product;

			return CalculateProductPrice(MemberID, PromotionBillItem);
		}

		/// <summary>计算商品价格
		/// </summary>
		/// <param name="MemberID">会员ID, 0-非会员</param>
		/// <param name="PromotionBillItem">促销订单明细</param>
		/// <returns></returns>
		public LeopardReturn CalculateProductPrice(int MemberID, EXT_PromotionBillItem PromotionBillItem)
		{
			LeopardReturn r, r2 = new LeopardReturn();

			// Limit-sales pricing is applied first. When it marks the item IsLimitSales, no
			// promotion rule is tried and the limit price is returned.
			r = BillItem_SubmitLimitSalesImplement(PromotionBillItem);
			if ( r.IsUnSuccess() == true )
				return r2.ReturnError(r, "提交订单明细限购执行失败");

			if ( PromotionBillItem.BillItem.LimitSalesFlag == (int)SCPS_BillItem_LimitSalesFlag.NotLimitSales )
			{
				foreach( BSC_PromotionRuleExt PromotionRuleExt in m_PromotionRuleExts )
				{
					if ( PromotionRuleExt.CheckDate() == false )
						continue;

					// 执行目标必须为[订单明细]
					if ( PromotionRuleExt.PromotionRule.ImplementTarget != (int)SCPS_PromotionImplementTarget.BillItem )
						continue;

					// Rules conditioned on the whole bill are skipped, because this path has no
					// bill context and passes null as the context below.
					if (PromotionRuleExt.PromotionRule.ConditionTarget == (int)SCPS_PromotionConditionTarget.Bill)
						continue;

					// A BillItem condition is checked only when ConditionMode is above 0. With a
					// mode of 0 or less, or with a target that is neither Bill nor BillItem, the
					// rule executes without a check.
					if ( PromotionRuleExt.PromotionRule.ConditionTarget == (int)SCPS_PromotionConditionTarget.BillItem && PromotionRuleExt.PromotionRule.ConditionMode > 0 )
					{
						if ( PromotionRuleExt.PromotionRule.ConditionMode == (int)SCPS_PromotionConditionMode.OverAmount )
							r = BillItem_CheckPromotionCondition_OverAmount(PromotionRuleExt, PromotionBillItem);
						else
							r = BillItem_CheckPromotionCondition_OverQuantity(PromotionRuleExt, PromotionBillItem);
						bool BooleanValue = r.GetBooleanValue();
						if ( BooleanValue == false )
							continue;
					}

					// 执行促销
					r = BillItem_SubmitPromotionImplement(PromotionRuleExt, null, PromotionBillItem);
					// This loop has no break. Later rules still call the submit method, which
					// returns at once once PromotionInfo is set, so the first rule that applies
					// decides the price.
					if( r.IsUnSuccess() == true )
						return r2.ReturnError(r, "提交订单明细促销执行失败");
				}
			}

			// When no rule applies, the returned value stays the list price or the limit price.
			r2.ReturnValue = PromotionBillItem.BillItem.ActualPrice;
			return r2.ReturnSuccess();
		}

		/// <summary>检测超过数量的促销条件
		/// </summary>
		/// <param name="PromotionRuleExt">促销规则扩展对象</param>
		/// <param name="PromotionBillItem">促销订单明细对象</param>
		/// <returns></returns>
		protected LeopardReturn BillItem_CheckPromotionCondition_OverQuantity(BSC_PromotionRuleExt PromotionRuleExt, EXT_PromotionBillItem PromotionBillItem)
		{
			LeopardReturn r, r2 = new LeopardReturn();
			bool BooleanValue = false;

			double OverQuantity = 0;
			BSC_PromotionRule PromotionRule = PromotionRuleExt.PromotionRule;
			SLS_BillItem BillItem = PromotionBillItem.BillItem;
			BSC_Product Product = PromotionBillItem.Product;

			// Position 1 of the condition parameters holds the threshold. When the parser cannot
			// supply it, the method returns an error instead of false.
			bool b = PromotionRuleExt.ConditionParameterParser.GetDoubleParameterValue(1, out OverQuantity);
			if ( b == false )
				return r2.ReturnError("获取条件参数失败");

			// With a condition scope, the product must be inside the scope and also reach the
			// threshold; without a scope, quantity alone decides. Example: threshold 3, Quantity 3
			// passes because the comparison is >=.
			if ( PromotionRule.ConditionProductScopeID > 0 )
			{
				r = PSIFFactory.GetProductScopeCache().CheckProductScope(PromotionRule.ConditionProductScopeID, Product);
				if( r.IsUnSuccess() == true )
					return r2.ReturnError(r, "检查商品范围失败");
				bool b1 = r.GetBooleanValue();
				if ( b1 == true )
				{
					if ( BillItem.Quantity >= OverQuantity )
						BooleanValue = true;
				}
			}
			else if ( BillItem.Quantity >= OverQuantity )
				BooleanValue = true;

			r2.ReturnValue = BooleanValue;
			return r2.ReturnSuccess();
		}


		/// <summary>检测超过金额的促销条件
		/// </summary>
		/// <param name="PromotionRuleExt">促销规则扩展对象</param>
		/// <param name="PromotionBillItem">促销订单明细对象</param>
		/// <returns></returns>
		protected LeopardReturn BillItem_CheckPromotionCondition_OverAmount(BSC_PromotionRuleExt PromotionRuleExt, EXT_PromotionBillItem PromotionBillItem)
		{
			LeopardReturn r, r2 = new LeopardReturn();
			bool BooleanValue = false;

			double OverAmount = 0;
			BSC_PromotionRule PromotionRule = PromotionRuleExt.PromotionRule;
			SLS_BillItem BillItem = PromotionBillItem.BillItem;
			BSC_Product Product = PromotionBillItem.Product;

			// This has the same shape as the quantity check but compares BillItem.Amount, so the
			// result depends on the amount already on the item: the reset list amount, the limit
			// amount, or the caller's value.
			bool b = PromotionRuleExt.ConditionParameterParser.GetDoubleParameterValue(1, out OverAmount);
			if ( b == false )
				return r2.ReturnError("获取条件参数失败");

			if ( PromotionRule.ConditionProductScopeID > 0 )
			{
				r = PSIFFactory.GetProductScopeCache().CheckProductScope(PromotionRule.ConditionProductScopeID, Product);
				if( r.IsUnSuccess() == true )
					return r2.ReturnError(r, "检查商品范围失败");
				bool b1 = r.GetBooleanValue();
				if ( b1 == true )
				{
					if ( BillItem.Amount >= OverAmount )
						BooleanValue = true;
				}
			}
			else if ( BillItem.Amount >= OverAmount )
				BooleanValue = true;

			r2.ReturnValue = BooleanValue;
			return r2.ReturnSuccess();
		}

		/// <summary>提交订单明细执行限购促销</summary>
		/// <param name="PromotionBillItem">促销明细</param>
		/// <returns>LeopardReturn</returns>
		protected LeopardReturn BillItem_SubmitLimitSalesImplement(EXT_PromotionBillItem PromotionBillItem)
		{
			LeopardReturn r, r2 = new LeopardReturn();

			SLS_BillItem BillItem = PromotionBillItem.BillItem;

			// Finds the lowest limit-sales price for this product in the current domain whose time
			// window contains the current moment. MIN is wrapped in the function named by
			// SqlKeyword.IsNull with 0, so when no row matches the result is 0; the same timestamp
			// fills both {3} slots.
			string s = @"select {0:S}(Min(LimitSalesPrice),0) from BSC_LimitSalesProduct where DomainID={1:D} and ProductID={2:D} and BeginTime<='{3:S}' and EndTime>='{3:S}'";
			// The current local time is formatted as yyyy-MM-dd HH:mm:ss for the comparison
			// against BeginTime and EndTime.
			s = string.Format(s, SqlKeyword.IsNull, LeopardFactory.GetDomainID(), BillItem.ProductID, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
			r = DatabaseFactory.GetCurrent().ExecuteScalar(s);
			if (r.IsUnSuccess() == true)
				return r2.ReturnError(r, "查询限购商品价格失败");

			double LimitSalesPrice = r.GetDoubleValue();
			// Only a positive price is applied; with 0, ActualPrice, Amount and LimitSalesFlag are
			// left as they were. SalesPrice is not touched, so later discounts still measure
			// against it. Example: limit 8, Quantity 3 gives ActualPrice 8 and Amount 24.
			if (LimitSalesPrice > 0)
			{
				BillItem.ActualPrice = LimitSalesPrice;
				BillItem.Amount = BillItem.ActualPrice * BillItem.Quantity;
				BillItem.LimitSalesFlag = (int)SCPS_BillItem_LimitSalesFlag.IsLimitSales;
			}

			return r2.ReturnSuccess();
		}

		/// <summary>提交订单明细执行促销优惠</summary>
		/// <param name="PromotionRuleExt">促销规则扩展</param>
		/// <param name="PromotionContext">促销上下文</param>
		/// <param name="PromotionBillItem">促销明细</param>
		/// <returns>LeopardReturn</returns>
		protected LeopardReturn BillItem_SubmitPromotionImplement(BSC_PromotionRuleExt PromotionRuleExt, EXT_PromotionContext PromotionContext, EXT_PromotionBillItem PromotionBillItem)
		{
			LeopardReturn r, r2 = new LeopardReturn();

			// An item that already carries PromotionInfo is left untouched, which is what lets the
			// first applying rule win.
			if ( PromotionBillItem.BillItem.PromotionInfo != string.Empty )
				return r2.ReturnSuccess();

			// 初始化数据：本次[单价]、[数量]、[金额]的最大值来源于[会员价]、[商品数量]、[最大金额]
			SLS_BillItem BillItem = PromotionBillItem.BillItem;
			BSC_Product Product = PromotionBillItem.Product;
			BSC_PromotionRule PromotionRule = PromotionRuleExt.PromotionRule;
			SingleParameterParser ImplementParameterParser = PromotionRuleExt.ImplementParameterParser;
			SingleParameterParser ConditionParameterParser = PromotionRuleExt.ConditionParameterParser;

			// The implement-scope check decides whether this rule changes the item at all; when
			// the product is outside the scope, the item keeps its current prices.
			r = PSIFFactory.GetProductScopeCache().CheckProductScope(PromotionRule.ImplementProductScopeID, Product);
			if( r.IsUnSuccess() == true )
				return r2.ReturnError("检查商品范围失败");
			bool BooleanValue = r.GetBooleanValue();

			// An item whose SalesPrice, ActualPrice and Amount are all 0 is treated as never
			// priced and first receives the product's list price.
			if ( BillItem.SalesPrice == 0 && BillItem.ActualPrice == 0 && BillItem.Amount == 0 )
			{
				BillItem.SalesPrice = Product.SalesPrice;
				BillItem.Agio = 1;
				BillItem.ActualPrice = BillItem.SalesPrice;
				BillItem.Amount = Math.Round(BillItem.ActualPrice * BillItem.Quantity);
			}
			if ( BooleanValue == true )
			{
				double CurrentActualPrice = 0;
				// MaxActualPriceBase is the product's list price and MaxQuantityBase is the item
				// quantity. Every mode computes a total CurrentAmount from these, then sets
				// ActualPriceBase to that total divided by the quantity, rounded to 2 places. A
				// limit price already on the item is not used as the base.
				double MaxActualPriceBase = Product.SalesPrice;
				double ActualPriceBase = BillItem.SalesPrice;
				double MaxQuantityBase = BillItem.Quantity;
				double CurrentAmount = 0;
				// An ImplementMaxQuantity above 0 caps how many units get the promotional price,
				// and units past the cap are charged at list price.
				int PromotionMaxQuantity = PromotionRule.ImplementMaxQuantity;

				switch( PromotionRule.ImplementMode )
				{
					case (int)SCPS_PromotionImplementMode.BillItemAgio:
					{
						double Agio = 0;
						bool b1 = ImplementParameterParser.GetDoubleParameterValue(1, out Agio);
						if ( b1 == false )
							return r2.ReturnError("获取参数[Agio]失败");

						// Example: list 20, Agio 0.8, Quantity 5, cap 3 gives a unit price of 16
						// and a total of 3*16 + 2*20 = 88, so ActualPriceBase is 17.6. Without the
						// cap the total is 16*5 = 80.
						CurrentActualPrice = MaxActualPriceBase * Agio;
						CurrentActualPrice = Math.Round(CurrentActualPrice, 2);
						if ( PromotionMaxQuantity > 0 && MaxQuantityBase > PromotionMaxQuantity )
							CurrentAmount = PromotionMaxQuantity * CurrentActualPrice + (MaxQuantityBase - PromotionMaxQuantity) * MaxActualPriceBase;
						else
						{
							CurrentAmount = CurrentActualPrice * MaxQuantityBase;
							CurrentAmount = Math.Round(CurrentAmount, 2);
						}
						ActualPriceBase = Math.Round(CurrentAmount / MaxQuantityBase, 2);
						break;
					}
					case (int)SCPS_PromotionImplementMode.BillItemAgioAmount:
					{
						double AgioAmount = 0;
						bool b1 = ImplementParameterParser.GetDoubleParameterValue(1, out AgioAmount);
						if ( b1 == false )
							return r2.ReturnError("获取参数[AgioAmount]失败");

						// Example: list 20, AgioAmount 3, Quantity 4, no cap gives a unit price of
						// 17 and a total of 68. A reduction larger than the list price makes the
						// total negative, and the guard below then ignores the rule.
						CurrentActualPrice = MaxActualPriceBase - AgioAmount;
						CurrentActualPrice = Math.Round(CurrentActualPrice, 2);
						if ( PromotionMaxQuantity > 0 && MaxQuantityBase > PromotionMaxQuantity )
							CurrentAmount = PromotionMaxQuantity * CurrentActualPrice + (MaxQuantityBase - PromotionMaxQuantity) * MaxActualPriceBase;
						else
						{
							CurrentAmount = CurrentActualPrice * MaxQuantityBase;
							CurrentAmount = Math.Round(CurrentAmount, 2);
						}
						ActualPriceBase = Math.Round(CurrentAmount / MaxQuantityBase, 2);
						break;
					}
					case (int)SCPS_PromotionImplementMode.BillItemActualPrice:
					{
						double ActualPrice = 0;
						bool b1 = ImplementParameterParser.GetDoubleParameterValue(1, out ActualPrice);
						if ( b1 == false )
							return r2.ReturnError("获取参数[ActualPrice]失败");

						// The fixed price is used only when it is below the list price; otherwise
						// the list price stays. Example: fixed 15, list 20, Quantity 2, cap 1
						// gives a total of 15 + 20 = 35 and an ActualPriceBase of 17.5.
						CurrentActualPrice = ActualPrice < MaxActualPriceBase ? ActualPrice : MaxActualPriceBase;
						CurrentActualPrice = Math.Round(CurrentActualPrice, 2);
						if ( PromotionMaxQuantity > 0 && MaxQuantityBase > PromotionMaxQuantity )
							CurrentAmount = PromotionMaxQuantity * CurrentActualPrice + (MaxQuantityBase - PromotionMaxQuantity) * MaxActualPriceBase;
						else
						{
							CurrentAmount = CurrentActualPrice * MaxQuantityBase;
							CurrentAmount = Math.Round(CurrentAmount, 2);
						}
						ActualPriceBase = Math.Round(CurrentAmount / MaxQuantityBase, 2);
						break;
					}
					case (int)SCPS_PromotionImplementMode.BillOverQuantityItemAgio:
					{
						double Agio = 0;
						bool b1 = ImplementParameterParser.GetDoubleParameterValue(1, out Agio);
						if ( b1 == false )
							return r2.ReturnError("获取参数[Agio]失败");

						// 订单金额够
						if ( PromotionRule.ConditionMode == (int)SCPS_PromotionConditionMode.OverAmount )
						{
							double OverAmount = 0;
							b1 = ConditionParameterParser.GetDoubleParameterValue(1, out OverAmount);
							if( b1 == false )
								return r2.ReturnError("获取参数[OverAmount]失败");

							// With an amount condition, only the part of the gross amount above
							// OverAmount is discounted. Example: list 10, Quantity 5, OverAmount
							// 30, Agio 0.9 gives gross 50 and a total of 50 - 20*0.1 = 48, so
							// ActualPriceBase is 9.6.
							CurrentAmount = MaxActualPriceBase * MaxQuantityBase;
							CurrentAmount = CurrentAmount - (CurrentAmount - OverAmount) * (1 - Agio);
						}
						// 订单数量够
						else
						{
							double OverQuantity = 0;
							b1 = ConditionParameterParser.GetDoubleParameterValue(1, out OverQuantity);
							if( b1 == false )
								return r2.ReturnError("获取参数[OverQuantity]失败");

							// Here units up to OverQuantity pay the list price and the rest pay
							// the list price times Agio. Example: list 10, OverQuantity 2,
							// Quantity 5, Agio 0.5 gives 20 + 3*5 = 35 and an ActualPriceBase of
							// 7.
							CurrentAmount = MaxActualPriceBase * OverQuantity + (MaxQuantityBase - OverQuantity) * MaxActualPriceBase * Agio;
						}

						CurrentAmount = Math.Round(CurrentAmount, 2);
						ActualPriceBase = Math.Round(CurrentAmount / MaxQuantityBase, 2);
						break;
					}
					case (int)SCPS_PromotionImplementMode.BillOverQuantityItemAgioAmount:
					{
						double AgioAmount = 0;
						bool b1 = ImplementParameterParser.GetDoubleParameterValue(1, out AgioAmount);
						if ( b1 == false )
							return r2.ReturnError("获取参数[AgioAmount]失败");

						// 订单数量够
						if ( PromotionRule.ConditionMode == (int)SCPS_PromotionConditionMode.OverQuantity )
						{
							double OverQuantity = 0;
							b1 = ConditionParameterParser.GetDoubleParameterValue(1, out OverQuantity);
							if( b1 == false )
								return r2.ReturnError("获取参数[OverQuantity]失败");

							// Units beyond OverQuantity are charged the list price minus
							// AgioAmount. Example: list 10, OverQuantity 2, Quantity 4, AgioAmount
							// 3 gives 20 + 2*7 = 34 and an ActualPriceBase of 8.5. For any other
							// ConditionMode, CurrentAmount stays 0 and the guard below leaves the
							// item unchanged.
							CurrentAmount = MaxActualPriceBase * OverQuantity + (MaxQuantityBase - OverQuantity) * (MaxActualPriceBase - AgioAmount);
						}

						CurrentAmount = Math.Round(CurrentAmount, 2);
						ActualPriceBase = Math.Round(CurrentAmount / MaxQuantityBase, 2);
						break;
					}
					case (int)SCPS_PromotionImplementMode.BillOverQuantityItemActualPrice:
					{
						double ActualPrice = 0;
						bool b1 = ImplementParameterParser.GetDoubleParameterValue(1, out ActualPrice);
						if ( b1 == false )
							return r2.ReturnError("获取参数[ActualPrice]失败");

						// 订单数量够
						if ( PromotionRule.ConditionMode == (int)SCPS_PromotionConditionMode.OverQuantity )
						{
							double OverQuantity = 0;
							b1 = ConditionParameterParser.GetDoubleParameterValue(1, out OverQuantity);
							if( b1 == false )
								return r2.ReturnError("获取参数[OverQuantity]失败");

							// Units beyond OverQuantity are charged the fixed ActualPrice, which
							// is not compared with the list price here. Example: list 10,
							// OverQuantity 3, Quantity 5, ActualPrice 6 gives 30 + 12 = 42 and an
							// ActualPriceBase of 8.4. Other condition modes leave CurrentAmount at
							// 0.
							CurrentAmount = MaxActualPriceBase * OverQuantity + (MaxQuantityBase - OverQuantity) * ActualPrice;
						}

						CurrentAmount = Math.Round(CurrentAmount, 2);
						ActualPriceBase = Math.Round(CurrentAmount / MaxQuantityBase, 2);
						break;
					}
					case (int)SCPS_PromotionImplementMode.Larger_ConsumeN_FreeM_Item:
					{
						int OverQuantity = 0;
						// Parameters 1 and 2 of the implement list are read as integers, with
						// OverQuantity first and FreeQuantity second.
						bool b1 = ImplementParameterParser.GetIntParameterValue(1, out OverQuantity);
						if ( b1 == false )
							return r2.ReturnError("获取参数[OverQuantity]失败");
						int FreeQuantity = 0;
						b1 = ImplementParameterParser.GetIntParameterValue(2, out FreeQuantity);
						if ( b1 == false )
							return r2.ReturnError("获取参数[FreeQuantity]失败");

						b1 = true; // 由于本算法作用之前忽略目标范围条件

						// 最大计费数目
						double MaxChargeQuantity = MaxQuantityBase / (FreeQuantity + OverQuantity); 
						// Counts the complete groups of OverQuantity + FreeQuantity units and
						// charges the list price for all units except FreeQuantity per group.
						// Example: 2 plus 1, Quantity 7 gives 7/3 floored to 2 groups, so 5 units
						// are charged; at list 10 the total is 50 and ActualPriceBase is 7.14.
						MaxChargeQuantity = Math.Floor(MaxChargeQuantity);
						CurrentAmount = MaxActualPriceBase * (MaxQuantityBase - FreeQuantity * MaxChargeQuantity);
						CurrentAmount = Math.Round(CurrentAmount, 2);
						ActualPriceBase = Math.Round(CurrentAmount / MaxQuantityBase, 2);
						break;
					}
				}

				// 计算结果必须为正数
				if ( CurrentAmount > 0 )
				{
					// A total of 0 or less leaves prices and PromotionInfo unchanged. Agio is the
					// ratio to SalesPrice rounded to 3 places: SalesPrice 20 with 17.6 gives
					// AgioAmount 2.4 and Agio 0.88. Amount keeps the exact total, so it can differ
					// from ActualPrice times Quantity, for example 50 against 7.14*7 = 49.98.
					BillItem.ActualPrice = ActualPriceBase;
					BillItem.AgioAmount = BillItem.SalesPrice - BillItem.ActualPrice;
					BillItem.Agio = Math.Round(BillItem.ActualPrice / BillItem.SalesPrice, 3);
					BillItem.Amount = CurrentAmount;
					BillItem.PromotionInfo =  PromotionRuleExt.PromotionRule.PromotionRuleName;
				}
			}

			return r2.ReturnSuccess();
		}


		/// <summary>计算订单金额
		/// </summary>
		/// <param name="Bill">订单</param>
		/// <param name="BillItems">订单明细数组列表[SLS_BillItem]</param>
		/// <param name="LargessItems">可返回:赠送赠品数组列表[EXT_PromotionLargess]</param>
		/// <returns></returns>
		public LeopardReturn CalculateBillAmount(SLS_Bill Bill, ArrayList BillItems, ArrayList LargessItems)
		{
			LeopardReturn r, r2 = new LeopardReturn();
			EXT_PromotionContext Prm = new EXT_PromotionContext();

			r = Prm.Create(Bill, BillItems);
			if( r.IsUnSuccess() == true )
				return r2.ReturnError(r, "创建促销上下文失败");

			r = CalculateBillAmount(Prm);
			if( r.IsUnSuccess() == true )
				return r2.ReturnError(r);

			// Gift entries gathered in the context are appended to the caller's list. That list is
			// not cleared first, so any entries already in it stay.
			foreach( EXT_PromotionLargess PromotionLargess in Prm.PromotionLargessList )
			{
				LargessItems.Add(PromotionLargess);
			}

            return r2.ReturnSuccess();
		}

		/// <summary>计算订单金额
		/// </summary>
		/// <param name="PromotionContext">促销上下文</param>
		/// <returns></returns>
		public LeopardReturn CalculateBillAmount(EXT_PromotionContext PromotionContext)
		{
			LeopardReturn r, r2 = new LeopardReturn();

			// 计算订单明细基础价格
			PromotionContext.Bill.TotalQuantity = 0;
			PromotionContext.Bill.TotalAmount = 0;
			// The first pass resets Auto items to list price. When item pricing later checks
			// bill-level conditions, items not yet reached therefore hold list amounts rather than
			// leftover discounts, while items already priced count at their new amounts. Items
			// with any other ManualFlag keep their prices but still count in the totals.
			foreach( EXT_PromotionBillItem PromotionBillItem in PromotionContext.PromotionBillItemList )
			{
				if ( PromotionBillItem.BillItem.ManualFlag == (int)SCPS_BillItem_ManualFlag.Auto )
				{
					SLS_BillItem BillItem = PromotionBillItem.BillItem;
					BSC_Product Product = PromotionBillItem.Product;
					BillItem.SalesPrice = Product.SalesPrice;
					BillItem.Agio = 1;
					BillItem.AgioAmount = 0;
					BillItem.ActualPrice = Product.SalesPrice;
					BillItem.Amount = Math.Round(BillItem.ActualPrice * BillItem.Quantity, 2);
					BillItem.PromotionInfo = string.Empty;
				}

				PromotionContext.Bill.TotalQuantity += PromotionBillItem.BillItem.Quantity;
				PromotionContext.Bill.TotalAmount += PromotionBillItem.BillItem.Amount;
			}

			// 计算订单明细金额
			foreach( EXT_PromotionBillItem PromotionBillItem in PromotionContext.PromotionBillItemList )
			{
				if ( PromotionBillItem.BillItem.ManualFlag == (int)SCPS_BillItem_ManualFlag.Auto )
				{
					// Each Auto item goes through the full item path: reset, limit price, then the
					// first bill-item rule that applies.
					r = CalculateBillItemAmount(PromotionContext, PromotionBillItem);
					if( r.IsUnSuccess() == true )
						return r2.ReturnError(r, "计算订单明细金额失败");
				}
			}


			// 重新统计订单合格数量、金额
			PromotionContext.Bill.TotalQuantity = 0;
			// The totals are rebuilt from the discounted item amounts before the bill-level rules
			// run.
			PromotionContext.Bill.TotalAmount = 0;
			foreach( EXT_PromotionBillItem PromotionBillItem in PromotionContext.PromotionBillItemList )
			{
				PromotionContext.Bill.TotalQuantity += PromotionBillItem.BillItem.Quantity;
				PromotionContext.Bill.TotalAmount += PromotionBillItem.BillItem.Amount;
			}

			// Bill-target rules are applied in priority order, and every one that passes runs.
			// Each run recomputes Bill.TotalAmount from the item amounts, so the last applying
			// rule decides the total. Gift rules are left to Bill_SubmitLargessImplement.
			foreach( BSC_PromotionRuleExt PromotionRuleExt in m_PromotionRuleExts )
			{
				if ( PromotionRuleExt.CheckDate() == false )
					continue;

				// 执行目标必须为[订单]
				if ( PromotionRuleExt.PromotionRule.ImplementTarget != (int)SCPS_PromotionImplementTarget.Bill )
					continue;

				// 排除的执行方式
				if ( PromotionRuleExt.PromotionRule.ImplementMode == (int)SCPS_PromotionImplementMode.Larger_ConsumeX_Largess_Y_GoodsZ )
					continue;

				// 必须包含[订单]对象
				if ( PromotionRuleExt.PromotionRule.ConditionTarget == (int)SCPS_PromotionConditionTarget.Bill && PromotionRuleExt.PromotionRule.ConditionMode > 0 )
				{
					// Only a Bill condition with ConditionMode above 0 is checked; rules with any
					// other condition target, or with no mode, run without a check.
					if ( PromotionRuleExt.PromotionRule.ConditionMode == (int)SCPS_PromotionConditionMode.OverAmount )
						r = Bill_CheckPromotionCondition_OverAmount(PromotionRuleExt, PromotionContext);
					else
						r = Bill_CheckPromotionCondition_OverQuantity(PromotionRuleExt, PromotionContext);

					bool BooleanValue = r.GetBooleanValue();
					if ( BooleanValue == false )
						continue;
				}

				// 执行促销
				r = Bill_SubmitPromotionImplement(PromotionRuleExt, PromotionContext);
				if( r.IsUnSuccess() == true )
					return r2.ReturnError(r, "提交订单促销执行失败");
			}

			// Gift rules run after all pricing, so their conditions see the final item amounts.
			r = Bill_SubmitLargessImplement(PromotionContext);
			if( r.IsUnSuccess() == true )
				return r2.ReturnError(r, "提交赠送赠品促销执行失败");


            return r2.ReturnSuccess();
		}


		/// <summary>检测超过数量的促销条件
		/// </summary>
		/// <param name="PromotionRuleExt">促销规则扩展对象</param>
		/// <param name="PromotionContext">促销上下文</param>
		/// <returns></returns>
		protected LeopardReturn Bill_CheckPromotionCondition_OverQuantity(BSC_PromotionRuleExt PromotionRuleExt, EXT_PromotionContext PromotionContext)
		{
			LeopardReturn r, r2 = new LeopardReturn();
			bool BooleanValue = false;

			// A missing bill or an empty item list yields false without reading any parameters.
			if( PromotionContext.Bill != null && PromotionContext.PromotionBillItemList.Count > 0 )
			{
				double OverQuantity  = 0;
				double BillQuantity  = 0;

				BSC_PromotionRule PromotionRule = PromotionRuleExt.PromotionRule;
				bool b = PromotionRuleExt.ConditionParameterParser.GetDoubleParameterValue(1, out OverQuantity);
				if ( b == false )
					return r2.ReturnError("获取条件参数失败");

				// Sums the quantities of items inside the condition scope, or of all items when no
				// scope is set, then compares with >=. Example: threshold 10 with in-scope items
				// of 4 and 7 gives 11, which passes.
				foreach( EXT_PromotionBillItem PromotionBillItem in PromotionContext.PromotionBillItemList )
				{
					if ( PromotionRule.ConditionProductScopeID > 0 )
					{
						r = PSIFFactory.GetProductScopeCache().CheckProductScope(PromotionRule.ConditionProductScopeID, PromotionBillItem.Product);
						if( r.IsUnSuccess() == true )
							return r2.ReturnError(r, "检查商品范围失败");
						bool b1 = r.GetBooleanValue();
						if ( b1 == false )
							continue;
					}
					BillQuantity += PromotionBillItem.BillItem.Quantity;
				}

				if ( BillQuantity >= OverQuantity )
					BooleanValue = true;
			}

			r2.ReturnValue = BooleanValue;
			return r2.ReturnSuccess();
		}


		/// <summary>检测超过金额的促销条件
		/// </summary>
		/// <param name="PromotionRuleExt">促销规则扩展对象</param>
		/// <param name="PromotionContext">促销上下文</param>
		/// <returns></returns>
		protected LeopardReturn Bill_CheckPromotionCondition_OverAmount(BSC_PromotionRuleExt PromotionRuleExt, EXT_PromotionContext PromotionContext)
		{
			LeopardReturn r, r2 = new LeopardReturn();
			bool BooleanValue = false;

			// This works like the quantity check but sums item Amount values, which are whatever
			// item pricing has written by the time of the call.
			if( PromotionContext.Bill != null && PromotionContext.PromotionBillItemList.Count > 0 )
			{
				double OverAmount  = 0;
				double BillAmount  = 0;

				BSC_PromotionRule PromotionRule = PromotionRuleExt.PromotionRule;
				bool b = PromotionRuleExt.ConditionParameterParser.GetDoubleParameterValue(1, out OverAmount);
				if ( b == false )
					return r2.ReturnError("获取条件参数失败");

				foreach( EXT_PromotionBillItem PromotionBillItem in PromotionContext.PromotionBillItemList )
				{
					if ( PromotionRule.ConditionProductScopeID > 0 )
					{
						r = PSIFFactory.GetProductScopeCache().CheckProductScope(PromotionRule.ConditionProductScopeID, PromotionBillItem.Product);
						if( r.IsUnSuccess() == true )
							return r2.ReturnError(r, "检查商品范围失败");
						bool b1 = r.GetBooleanValue();
						if ( b1 == false )
							continue;
					}
					BillAmount += PromotionBillItem.BillItem.Amount;
				}

				if ( BillAmount >= OverAmount )
					BooleanValue = true;
			}

			r2.ReturnValue = BooleanValue;
			return r2.ReturnSuccess();
		}


		/// <summary>提交订单执行促销优惠
		/// </summary>
		/// <param name="PromotionRuleExt">促销规则扩展</param>
		/// <param name="PromotionContext">促销上下文</param>
		/// <returns></returns>
		protected LeopardReturn Bill_SubmitPromotionImplement(BSC_PromotionRuleExt PromotionRuleExt, EXT_PromotionContext PromotionContext)
		{
			LeopardReturn r, r2 = new LeopardReturn();
			double BillAmount, BillQuantity, BillTargetQuantity, BillTargetAmount;
			ArrayList PromotionBillItems = new ArrayList();

			// 初始化数据：订单金额、数量(注意只有商品范围内的明细才计数)
			BSC_PromotionRule PromotionRule = PromotionRuleExt.PromotionRule;
			SingleParameterParser ConditionParameterParser = PromotionRuleExt.ConditionParameterParser;
			SingleParameterParser ImplementParameterParser = PromotionRuleExt.ImplementParameterParser;
			BillQuantity = 0;
			BillAmount = 0;
			BillTargetQuantity = 0;
			BillTargetAmount = 0;
			// BillQuantity counts every item, while the target totals and PromotionBillItems take
			// only items inside the implement scope, or all items when ImplementProductScopeID is
			// 0 or less.
			foreach( EXT_PromotionBillItem PromotionBillItem in PromotionContext.PromotionBillItemList )
			{
				BillQuantity += PromotionBillItem.BillItem.Quantity;

				if ( PromotionRule.ImplementProductScopeID > 0 )
				{
					r = PSIFFactory.GetProductScopeCache().CheckProductScope(PromotionRule.ImplementProductScopeID, PromotionBillItem.Product);
					if( r.IsUnSuccess() == true )
						return r2.ReturnError(r, "检查商品范围失败");
					bool b = r.GetBooleanValue();
					if ( b == false )
						continue;
				}

				BillTargetQuantity += PromotionBillItem.BillItem.Quantity;
				BillTargetAmount += PromotionBillItem.BillItem.Amount;
				PromotionBillItems.Add(PromotionBillItem.BillItem);
			}

			double CurrentAmount = 0;
			switch( PromotionRule.ImplementMode )
			{
				case (int)SCPS_PromotionImplementMode.BillAgio:
				{
					double Agio = 0;
					bool b = ImplementParameterParser.GetDoubleParameterValue(1, out Agio);
					if ( b == false )
						return r2.ReturnError("获取参数[Agio]失败");

					// Example: target amount 200 with Agio 0.9 gives 180.
					CurrentAmount = BillTargetAmount * Agio;
					break;
				}
				case (int)SCPS_PromotionImplementMode.BillCutAmount:
				{
					double CutAmount = 0;
					bool b = ImplementParameterParser.GetDoubleParameterValue(1, out CutAmount);
					if ( b == false )
						return r2.ReturnError("获取参数[CutAmount]失败");

					// Example: target amount 200 with CutAmount 30 gives 170; a cut larger than
					// the target amount gives a negative result here.
					CurrentAmount = BillTargetAmount - CutAmount;
					break;
				}
				case (int)SCPS_PromotionImplementMode.BillOverAmountAgio:
				{
					double Agio = 0;
					bool b = ImplementParameterParser.GetDoubleParameterValue(1, out Agio);
					if ( b == false )
						return r2.ReturnError("获取参数[Agio]失败");

					double OverAmount = 0;
					b = ConditionParameterParser.GetDoubleParameterValue(1, out OverAmount);
					if ( b == false )
						return r2.ReturnError("获取参数[OverAmount]失败");

					// Only the part above OverAmount is discounted. Example: target 300,
					// OverAmount 200, Agio 0.8 gives 200 + 100*0.8 = 280.
					CurrentAmount = OverAmount + (BillTargetAmount - OverAmount) * Agio;
					break;
				}
				// Gift mode, like any mode not listed, leaves CurrentAmount at 0;
				// CalculateBillAmount does not send gift rules here.
				case (int)SCPS_PromotionImplementMode.Larger_ConsumeX_Largess_Y_GoodsZ:
					break;
			}

			CurrentAmount = Math.Round(CurrentAmount, 2);

			// 根据 目标订单明细集合 将 订单金额 进行调减，计算出的结果直接保存在订单上。
			// 这样实际上本次计算的 CurrentAmount 作用只有一个，把不属于合法订单明细金额摘除出去了，在计算合法订单明细时作为追加金额还原到订单明细上！
			foreach( EXT_PromotionBillItem PromotionBillItem in PromotionContext.PromotionBillItemList )
			{
				// Amounts of out-of-scope items are added back unchanged, so the bill total is the
				// discounted target amount plus the rest. Example: a target of 200 at Agio 0.9
				// plus 50 outside the scope gives a TotalAmount of 230.
				if ( ! PromotionBillItems.Contains(PromotionBillItem.BillItem) )
				{
					CurrentAmount += PromotionBillItem.BillItem.Amount;
				}
			}

			PromotionContext.Bill.TotalQuantity = BillQuantity;
			// Only the bill totals change; item prices and amounts stay as the item pass left
			// them.
			PromotionContext.Bill.TotalAmount = CurrentAmount;

			return r2.ReturnSuccess();
		}


		/// <summary>提交订单执行赠送赠品促销</summary>
		/// <param name="PromotionContext">促销上下文</param>
		/// <returns>LeopardReturn</returns>
		private LeopardReturn Bill_SubmitLargessImplement(EXT_PromotionContext PromotionContext)
		{
			LeopardReturn r, r2 = new LeopardReturn();

			foreach ( BSC_PromotionRuleExt PromotionRuleExt in m_PromotionRuleExts )
			{
				if ( PromotionRuleExt.CheckDate() == false )
					continue;

				// 执行目标必须为[订单],并且执行模式必须为赠送赠品
				if ( PromotionRuleExt.PromotionRule.ImplementTarget != (int)SCPS_PromotionImplementTarget.Bill
					|| PromotionRuleExt.PromotionRule.ImplementMode != (int)SCPS_PromotionImplementMode.Larger_ConsumeX_Largess_Y_GoodsZ )
				{
					continue;
				}

				// 检查条件必须有效
				if ( PromotionRuleExt.PromotionRule.ConditionMode > 0 )
				{
					bool Proceed = false;

					// 必须包含[订单明细]对象
					if ( PromotionRuleExt.PromotionRule.ConditionTarget == (int)SCPS_PromotionConditionTarget.BillItem )
					{
						foreach( EXT_PromotionBillItem PromotionBillItem in PromotionContext.PromotionBillItemList )
						{
							if ( PromotionRuleExt.PromotionRule.ConditionMode == (int)SCPS_PromotionConditionMode.OverAmount )
								r = BillItem_CheckPromotionCondition_OverAmount(PromotionRuleExt, PromotionBillItem);
							else
								r = BillItem_CheckPromotionCondition_OverQuantity(PromotionRuleExt, PromotionBillItem);

							Proceed = r.GetBooleanValue();
							if ( Proceed == true )
								break;
						}
					}
					// 必须包含[订单]对象
					else
					{
						if ( PromotionRuleExt.PromotionRule.ConditionMode == (int)SCPS_PromotionConditionMode.OverAmount )
							r = Bill_CheckPromotionCondition_OverAmount(PromotionRuleExt, PromotionContext);
						else
							r = Bill_CheckPromotionCondition_OverQuantity(PromotionRuleExt, PromotionContext);
						Proceed = r.GetBooleanValue();
					}

					if ( Proceed == false )
						continue;
				}

				string ProductNo = string.Empty;
				// Parameter 1 of the implement list is read as the gift's product number and
				// passed to AppendLargess with 1. The loop does not stop after a match, so each
				// applying gift rule makes its own call.
				bool b = PromotionRuleExt.ImplementParameterParser.GetStringParameterValue(1, out ProductNo);
				if ( b == false )
					return r2.ReturnError("获取参数[ProductNo]失败");

				r = PromotionContext.AppendLargess(ProductNo, 1);
				if( r.IsUnSuccess() == true )
					return r2.ReturnError(r, "增加赠品失败");
			}

            return r2.ReturnSuccess();
		}
	}
}
