/*
 * Keeps the express-fee rules read from the LPD_ExpressFee table in one shared instance and prices
 * a delivery from them. The instance is created on first access, and LoadCache must run before
 * CalculateExpressFee; until then the rule list is empty and every fee comes out as 0. A fee is
 * found by resolving the city to its parent province, picking a rule by company, weight and area,
 * and adding stepped surcharges to the base fee.
 */
using System;
using System.Collections;
using Leopard.Data;

namespace Leopard.Cache
{
	/// <summary>
	/// 快递规则缓存
	/// </summary>
	public class ExpressCache
	{
		static ExpressCache m_Instance = null;          //静态实例
		
		public static ExpressCache Current
		{
			get
			{
				return GetInstance();
			}
		}
		/// <summary>
		/// Creates the instance on the first call and returns that same object on every later call.
		/// </summary>
		public static ExpressCache GetInstance()
		{
			if(m_Instance == null)
			{
				m_Instance = new ExpressCache();
			}
			return m_Instance;
		}
	
		protected ArrayList m_ExpressFees;
    
		public ExpressCache()
		{
			m_ExpressFees = new ArrayList();
		}
		public LeopardReturn LoadCache()
		{
			LeopardReturn Return;
            
			LeopardReturn ret = new LeopardReturn();
			//加载所有的Table
			EntityQueryer exp = new EntityQueryer("LPD_ExpressFee");
			Return = exp.Query();
			if (Return.IsUnSuccess())
				return ret.ReturnError(Return, "查询快递费用表失败");
			// Each entity is trimmed before it is stored, so area codes and company codes compare
			// without stray padding.
			foreach (LPD_ExpressFee fee in exp.EntityList)
			{
				fee.x.TrimEntity();
				m_ExpressFees.Add(fee);
			}

			return ret.ReturnSuccess();
		}		

		/// <summary>
		/// 计算派送费用
		/// </summary>
		/// <param name="ExpressCompanyCode">配送快递公司</param>
		/// <param name="Weight">重量(单位：KG)</param>
		/// <param name="CityCode">城市编码</param>
		/// <returns></returns>
		/// 
		/// <remarks>
		/// 计算规则为：
		/// 1、按快递公司和重量区间匹配配送公式，优先匹配城市，其次匹配省份
		/// 2、如果没有匹配的配送公式，费用为0
		/// 
		/// </remarks>
		public LeopardReturn CalculateExpressFee(string ExpressCompanyCode, double Weight, string CityCode)
		{
			double ExpressFee = 0; //默认为0


            //获取指定城市，获取相应的省
			LPD_ExpressFee fee = null;
			LPD_AreaInfo area1, area2;
			LeopardReturn r = new LeopardReturn();

			area1 = LeopardFactory.GetAreaInfoCache().GetAreaInfo(CityCode);
			if (area1 == null)
				return r.ReturnError("获取城市区域对象不存在");

			area2 = LeopardFactory.GetAreaInfoCache().GetAreaInfo(area1.ParentCode);
			if (area2 == null)
				return r.ReturnError("获取省份区域对象不存在");
			foreach (LPD_ExpressFee f in m_ExpressFees)
			{
				// Both weight bounds are inclusive, so a weight equal to FromWeight or ToWeight
				// matches the rule.
				if (f.ExpressCompanyCode == ExpressCompanyCode && Weight >= f.FromWeight && Weight <= f.ToWeight)
				{
					// A city match ends the search at once. A province match is only recorded and
					// the scan goes on, so a later city rule can replace it; among several
					// province-only matches, the last one wins.
					if (f.AreaCodeList.IndexOf(area1.AreaCode) >= 0)
					{
						fee = f;
						break;
					}
					else if (f.AreaCodeList.IndexOf(area2.AreaCode) >= 0)
					{
						fee = f;
					}
				}
			}
			if (fee != null)
			{
				/*
				 * 根据重量的区间计算基础费用
				*/
				ExpressFee = fee.BaseFee;
				// Any started step above BaseWeight is charged in full. Example: BaseFee 10,
				// BaseWeight 1, IncreaseWeight 0.5, IncreaseFee 2, Weight 2.2 gives c2 1.2, c 2
				// and remainder 0.2, so c becomes 3 and the fee is 10 + 6 = 16.
				if (Weight > fee.BaseWeight)
				{
					/*
					 * 超出基础重量的部分
					 */
					double c2 = Weight - fee.BaseWeight;
					/*
					 * 整除数
					 */
					int c = (int)(c2 / fee.IncreaseWeight);
					/*
					 * 余数
					 */
					double m = c2 % fee.IncreaseWeight;
					if (m > 0)
						c++;
					double f = c * fee.IncreaseFee;
					ExpressFee += f;
				}
			}
			// When no rule matches, this is still a success with the value 0.
			r.ReturnValue = ExpressFee;
			return r.ReturnSuccess();
		}
	}
}
