/*
 * Builds an in-memory copy of the product SKU configuration and uses it to translate SKU pair
 * strings into readable text. LoadCache fills two lists. The first holds one
 * BSC_ProductSkuConfigEx per SKU config, each carrying its value configs. The second holds one
 * BSC_ProductCategorySkuConfigEx per category, which reuses those same SKU objects rather than
 * copies. Every lookup is a linear scan of these lists, so LoadCache must run first; before that,
 * or after a failed load, lookups find less or nothing. GetProductSkuPairValueFromHash builds an
 * "id:value;id:value" string, ConvertProductSkuPairValueToText turns such a string into names, and
 * SupplyProductSkuPairTextToDataTable applies that conversion to every row of a table.
 */
using System;
using System.Collections;
using System.Data;

using Leopard;
using Leopard.Data;
using Leopard.Util;

using SolroTia.Core;

namespace SolroTia.PSIF.Core
{
	/// <summary>
	/// BSC_ProductSkuConfigEx
	/// </summary>
	public class BSC_ProductSkuConfigEx
	{
		///<summary>
		/// 商品SKU配置
		/// </summary>
		public BSC_ProductSkuConfig ProductSkuConfig ;
		
		///<summary>
		/// 商品SKU值配置列表
		///</summary>
		public ArrayList ProductSkuValueConfigList ;
		
		/// <summary>
		/// BSC_ProductSkuConfigEx
		/// </summary>
		public BSC_ProductSkuConfigEx()
		{
			// Both members start non-null, so callers can add values or scan the list without a
			// null check.
			ProductSkuConfig = new BSC_ProductSkuConfig();
			ProductSkuValueConfigList = new ArrayList();
		}
		
		/// <summary>
		/// 得到商品SKU值配置
		/// </summary>
		/// <param name="ProductSkuValueID">商品SKU值ID</param>
		/// <returns>BSC_ProductSkuValueConfig</returns>
		public BSC_ProductSkuValueConfig GetProductSkuValueConfig(int ProductSkuValueID)
		{
			// Linear scan that returns the first value whose ID matches. With duplicate IDs, later
			// entries are never returned, and a miss yields null.
			foreach(BSC_ProductSkuValueConfig ProductSkuValueConfig in ProductSkuValueConfigList)
			{
				if (ProductSkuValueConfig.ProductSkuValueID == ProductSkuValueID)
				{
					return ProductSkuValueConfig;
				}
			}	
			return null ;
		}
	}
	
	/// <summary>
	/// BSC_ProductCategorySkuConfigEx
	/// </summary>
	public class BSC_ProductCategorySkuConfigEx
	{
		///<summary>
		/// 商品类型ID
		/// </summary>
		public int ProductCategoryID ;
		
		///<summary>
		/// 商品SKU配置列表
		/// </summary>
		public ArrayList ProductSkuConfigExList ;
		
		/// <summary>
		/// BSC_ProductCategorySkuConfigEx
		/// </summary>
		public BSC_ProductCategorySkuConfigEx()
		{
			ProductSkuConfigExList = new ArrayList();
		}
	}
	
	/// <summary>
	/// 商品SKU配置缓存
	/// </summary>
	public class ProductSkuConfigCache
	{
		///<summary>
		/// 商品SKU配置扩展列表
		///</summary>
		protected ArrayList	m_ProductSkuConfigExList ;
		
		///<summary>
		/// 商品类型SKU配置扩展列表
		///</summary>
		protected ArrayList m_ProductCategorySkuConfigExList ;
		
		/// <summary>
		/// ProductSkuConfigCache
		/// </summary>
		public ProductSkuConfigCache()
		{
			m_ProductSkuConfigExList = new ArrayList();
			m_ProductCategorySkuConfigExList = new ArrayList();
		}

		/// <summary>
		/// 加载缓存
		/// </summary>
		/// <returns>返回结果</returns>
		public LeopardReturn LoadCache()
		{
			// Both lists are cleared before any query runs. If a later query fails, the method
			// returns early and the cache keeps only what was loaded up to that point.
			LeopardReturn leopardReturn = new LeopardReturn();
			m_ProductSkuConfigExList.Clear();
			m_ProductCategorySkuConfigExList.Clear();

			//BSC_ProductSkuConfig -- 商品SKU配置
			EntityQueryer ProductSkuConfigQueryer = new EntityQueryer("BSC_ProductSkuConfig");
			LeopardReturn leopardReturnQuerySkuConfig = ProductSkuConfigQueryer.Query();
			if (leopardReturnQuerySkuConfig.IsUnSuccess())
			{
				return leopardReturn.ReturnError(leopardReturnQuerySkuConfig,"查询商品SKU配置失败");
			}

			// 处理
			foreach(BSC_ProductSkuConfig ProductSkuConfig in ProductSkuConfigQueryer.EntityList)
			{
				BSC_ProductSkuConfigEx ProductSkuConfigEx = new BSC_ProductSkuConfigEx();
				ProductSkuConfigEx.ProductSkuConfig = ProductSkuConfig ; 
				
				//加载商品SKU值配置
				EntityQueryer ProductSkuValueConfigQueryer = new EntityQueryer("BSC_ProductSkuValueConfig");
				ProductSkuValueConfigQueryer.AddFilter("ProductSkuID",ProductSkuConfig.ProductSkuID);
				leopardReturnQuerySkuConfig = ProductSkuValueConfigQueryer.Query();
				if (leopardReturnQuerySkuConfig.IsUnSuccess())
				{
					return leopardReturn.ReturnError(leopardReturnQuerySkuConfig,"查询商品SKU值失败");
				}

				foreach(BSC_ProductSkuValueConfig ProductSkuValueConfig in ProductSkuValueConfigQueryer.EntityList)
				{
					ProductSkuConfigEx.ProductSkuValueConfigList.Add(ProductSkuValueConfig);
				}
		
				m_ProductSkuConfigExList.Add(ProductSkuConfigEx);
			}
			
			//ProductCategorySkuConfig  -- 商品类型SKU配置
			EntityQueryer ProductCategorySkuConfigQueryer = new EntityQueryer("BSC_ProductCategorySkuConfig");
			// Sorting by OrderNo makes each category's ProductSkuConfigExList follow that order,
			// because entries are appended in query order below.
			ProductCategorySkuConfigQueryer.OrderBy =  "OrderNo ASC " ;				
			leopardReturnQuerySkuConfig = ProductCategorySkuConfigQueryer.Query();
			if (leopardReturnQuerySkuConfig.IsUnSuccess())
			{
				return leopardReturn.ReturnError(leopardReturnQuerySkuConfig,"查询商品类型SKU配置失败");
			}

			// 处理
			BSC_ProductCategorySkuConfigEx ProductCategorySkuConfigEx ;
			foreach(BSC_ProductCategorySkuConfig ProductCategorySkuConfig in ProductCategorySkuConfigQueryer.EntityList)
			{

				// A category row pointing at a SKU config that was not loaded is logged and
				// skipped rather than failing the load. This is also why the lookup at 173 cannot
				// return null.
				if (!ExistProductSkuConfig(ProductCategorySkuConfig.ProductSkuID))
				{
					LeopardLog.Error(string.Format("商品类型[{0:D}]关联的商品SKU配置[{1:D}]不存在",ProductCategorySkuConfig.ProductCategoryID,ProductCategorySkuConfig.ProductSkuID));
					continue ;
				}
				
				// The first row seen for a category creates its entry, and later rows for the same
				// category append to it. Every row adds one element, so a repeated category/SKU
				// pair appears twice in the list.
				ProductCategorySkuConfigEx = GetProductCategorySkuConfigEx(ProductCategorySkuConfig.ProductCategoryID);
				if (ProductCategorySkuConfigEx == null)
				{
					ProductCategorySkuConfigEx = new BSC_ProductCategorySkuConfigEx();
					ProductCategorySkuConfigEx.ProductCategoryID = ProductCategorySkuConfig.ProductCategoryID ;
					m_ProductCategorySkuConfigExList.Add(ProductCategorySkuConfigEx);
				}

				BSC_ProductSkuConfigEx ProductSkuConfigEx = GetProductSkuConfigEx(ProductCategorySkuConfig.ProductSkuID);
				// The element added here is the same object held in m_ProductSkuConfigExList, so a
				// change made through one list is visible through the other.
				ProductCategorySkuConfigEx.ProductSkuConfigExList.Add(ProductSkuConfigEx);
			}
			
			return leopardReturn.ReturnSuccess();
		}
		
		/// <summary>
		/// 得到商品类型SKU配置扩展列表
		/// </summary>
		/// <returns>列表</returns>
		public ArrayList GetProductCategorySkuConfigExList()
		{
			// Returns the live internal list rather than a copy. Changes made by the caller alter
			// the cache, and the next LoadCache empties it in place.
			return m_ProductCategorySkuConfigExList ;
		}
		
		/// <summary>
		/// 得到商品SKU配置扩展列表
		/// </summary>
		/// <returns>列表</returns>
		public ArrayList GetProductSkuConfigExList()
		{
			return m_ProductSkuConfigExList ;
		}
		
		/// <summary>
		/// 得到商品SKU配置扩展
		/// </summary>
		/// <param name="ProductSkuID">商品SKUID</param>
		/// <returns>BSC_ProductSkuConfigEx</returns>
		public BSC_ProductSkuConfigEx GetProductSkuConfigEx(int ProductSkuID)
		{
			foreach(BSC_ProductSkuConfigEx ProductSkuConfigEx in m_ProductSkuConfigExList)
			{
				if (ProductSkuConfigEx.ProductSkuConfig.ProductSkuID == ProductSkuID)
				{
					return ProductSkuConfigEx ;
				}
			}	
			return null ;
		}
		
		/// <summary>
		/// 得到商品SKU配置扩展
		/// </summary>
		/// <param name="ProductSkuCode">商品SKU编码</param>
		/// <returns>BSC_ProductSkuConfigEx</returns>
		public BSC_ProductSkuConfigEx GetProductSkuConfigEx(string ProductSkuCode)
		{
			// Matches on ProductSkuCode with ordinal string equality, which is case-sensitive. If
			// codes repeat, the first loaded config wins.
			foreach(BSC_ProductSkuConfigEx ProductSkuConfigEx in m_ProductSkuConfigExList)
			{
				if (ProductSkuConfigEx.ProductSkuConfig.ProductSkuCode == ProductSkuCode)
				{
					return ProductSkuConfigEx ;
				}
			}	
			return null ;
		}
		
		/// <summary>
		/// 得到商品SKU配置
		/// </summary>
		/// <param name="ProductSkuID">商品SKUID</param>
		/// <returns>BSC_ProductSkuConfig</returns>
		public BSC_ProductSkuConfig GetProductSkuConfig(int ProductSkuID)
		{
			BSC_ProductSkuConfigEx ProductSkuConfigEx = GetProductSkuConfigEx(ProductSkuID) ;
			if (ProductSkuConfigEx != null)
			{
				return ProductSkuConfigEx.ProductSkuConfig ;
			}
			return null ;
		}

		/// <summary>
		/// 得到商品SKU值配置
		/// </summary>
		/// <param name="ProductSkuCode">商品SKU编码</param>
		/// <param name="ProductSkuValueID">商品SKU值ID</param>
		/// <returns>BSC_ProductSkuValueConfig</returns>
		public BSC_ProductSkuValueConfig GetProductSkuValueConfig(string ProductSkuCode, int ProductSkuValueID)
		{
			// Returns null when either the code or the value ID is not found, so callers cannot
			// tell which of the two was missing.
			BSC_ProductSkuConfigEx ProductSkuConfigEx = GetProductSkuConfigEx(ProductSkuCode);
			if (ProductSkuConfigEx == null)
			{
				return null ;
			}
			
			BSC_ProductSkuValueConfig ProductSkuValueConfig = ProductSkuConfigEx.GetProductSkuValueConfig(ProductSkuValueID);
			if (ProductSkuValueConfig == null)
			{
				return null ;
			}
			return ProductSkuValueConfig ;
		}

		/// <summary>
		/// 判断商品SKU配置是否存在
		/// </summary>
		/// <param name="ProductSkuID">商品SKUID</param>
		/// <returns>是否存在</returns>
		public bool ExistProductSkuConfig(int ProductSkuID)
		{
			return (GetProductSkuConfigEx(ProductSkuID)==null)?false:true;
		}

		/// <summary>
		/// 得到商品SKU值名称
		/// </summary>
		/// <param name="ProductSkuCode">商品SKU编码</param>
		/// <param name="ProductSkuValueID">商品SKU值ID</param>
		/// <returns>商品SKU值名称</returns>
		public string GetProductSkuValueName(string ProductSkuCode, int ProductSkuValueID)
		{
			BSC_ProductSkuValueConfig ProductSkuValueConfig = GetProductSkuValueConfig(ProductSkuCode,ProductSkuValueID);
			if (ProductSkuValueConfig == null)
			{
				// A missing config or value yields an empty string instead of null, so the result
				// can be concatenated directly.
				return string.Empty ;
			}
			return ProductSkuValueConfig.ProductSkuValueName ;
		}

		/// <summary>
		/// 判断商品类型SKU配置是否存在
		/// </summary>
		/// <param name="ProductCategoryID">商品类型ID</param>
		/// <returns>是否存在</returns>
		public bool ExistProductCategorySkuConfig(int ProductCategoryID)
		{
			return (GetProductCategorySkuConfigEx(ProductCategoryID)==null)?false:true;
		}

		/// <summary>
		/// 得到商品类型扩展
		/// </summary>
		/// <param name="ProductCategoryID">商品类型ID</param>
		/// <returns>BSC_ProductCategorySkuConfigEx</returns>
		public BSC_ProductCategorySkuConfigEx GetProductCategorySkuConfigEx(int ProductCategoryID)
		{
			foreach(BSC_ProductCategorySkuConfigEx ProductCategorySkuConfigEx in m_ProductCategorySkuConfigExList)
			{
				if (ProductCategorySkuConfigEx.ProductCategoryID == ProductCategoryID)
				{
					return ProductCategorySkuConfigEx;
				}
			}	
			return null ;
		}

		/// <summary>
		/// 转换商品SKU值
		/// </summary>
		/// <param name="ProductSkuPairValue">商品SKU值</param>
		/// <param name="ProductSkuPairText">商品SKU值文本[输出]</param>
		/// <param name="HasProductSkuName">是否有商品SKU名称</param>
		/// <returns>返回结果</returns>
		public LeopardReturn ConvertProductSkuPairValueToText(string ProductSkuPairValue, out string ProductSkuPairText,bool HasProductSkuName)
		{
			LeopardReturn leopardReturn = new LeopardReturn();
			// The out text is set empty up front and is replaced only after every pair has
			// converted. On any error the caller therefore receives an empty string alongside the
			// error return.
			ProductSkuPairText = string.Empty;
			
			//商品SKU对值格式-- 229:2503;299:3504
			if (!string.IsNullOrEmpty(ProductSkuPairValue))
			{
				string TempProductSkuPairText = string.Empty;
				// Example: "229:2503;299:3504" splits into two pairs. Each pair is checked against
				// the cache, and with HasProductSkuName the output is
				// "skuName229:valueName2503,skuName299:valueName3504"; without it, only the value
				// names are kept, joined by commas. Note that the input separator is ';' but the
				// output separator is ','.
				foreach(string TempProductSkuPairValue in ProductSkuPairValue.Split(';'))
				{
					string[] TempSkuPairValues = TempProductSkuPairValue.Split(':');
					// Each segment must split into exactly two parts. "229", "229:1:2", and the
					// empty segment left by a trailing ';' all fail here.
					if (TempSkuPairValues.Length != 2)
					{
						return leopardReturn.ReturnError("商品SKU值解析失败");
					}
						
					int ProductSkuID ;
					if (!ConvertUtil.SafeToInt32(TempSkuPairValues[0],out ProductSkuID))
					{
						return leopardReturn.ReturnError("转换商品SKUID失败");
					}
					
					int ProductSkuValueID ;
					if (!ConvertUtil.SafeToInt32(TempSkuPairValues[1],out ProductSkuValueID))
					{
						return leopardReturn.ReturnError("转换商品SKU值ID失败");
					}


					// Both the SKU ID and the value ID must exist in the loaded cache. Any unknown
					// ID aborts the whole conversion, not just that pair.
					BSC_ProductSkuConfigEx ProductSkuConfigEx = GetProductSkuConfigEx(ProductSkuID);
					if (ProductSkuConfigEx == null)
					{
						return leopardReturn.ReturnError(string.Format("商品SKU[{0:D}]配置不存在",ProductSkuID));
					}

					BSC_ProductSkuValueConfig ProductSkuValueConfig = ProductSkuConfigEx.GetProductSkuValueConfig(ProductSkuValueID);
					if (ProductSkuValueConfig == null)
					{
						return leopardReturn.ReturnError(string.Format("商品SKU[{0:D}]配置中的值[{1:D}]不存在",ProductSkuID,ProductSkuValueID));
					}
					
					// The comma goes in front of every item except the first, so the result has no
					// leading or trailing separator.
					if (!string.IsNullOrEmpty(TempProductSkuPairText))
						TempProductSkuPairText += ",";
						
					if (HasProductSkuName)
					{
						TempProductSkuPairText += string.Format("{0:S}:{1:S}",ProductSkuConfigEx.ProductSkuConfig.ProductSkuName,ProductSkuValueConfig.ProductSkuValueName);
					}
					else
					{
						TempProductSkuPairText += string.Format("{0:S}",ProductSkuValueConfig.ProductSkuValueName);
					}
				}

				ProductSkuPairText = TempProductSkuPairText ;
			}
			
			return leopardReturn.ReturnSuccess();
		}

		/// <summary>
		/// 从哈希值中得到商品SKU对值
		/// </summary>
		/// <param name="ProductID">商品ID</param>
		/// <param name="ProductSkuHash">商品SKU哈希值</param>
		/// <param name="ProductSkuPairValue">商品SKU对值</param>
		/// <returns>返回结果</returns>
		public LeopardReturn GetProductSkuPairValueFromHash(int ProductID, Hashtable ProductSkuHash, out string ProductSkuPairValue)
		{
			LeopardReturn leopardReturn = new LeopardReturn();
			ProductSkuPairValue = string.Empty;
			
			EntityQueryer ProductSkuInfoQueryer = new EntityQueryer("BSC_ProductSkuInfo");
			// Queries this product's SKU info rows, ordered by OrderNo, so the pair string lists
			// SKUs in that order no matter how the hash was filled.
			ProductSkuInfoQueryer.AddFilter("ProductID", ProductID);
			ProductSkuInfoQueryer.OrderBy = "OrderNo ASC" ;
			LeopardReturn leopardReturnQueryProductSkuInfo = ProductSkuInfoQueryer.Query();
			if (leopardReturnQueryProductSkuInfo.IsUnSuccess())
			{
				return leopardReturn.ReturnError(leopardReturnQueryProductSkuInfo,"查询商品SKU信息失败");
			}
			
			// The hash must hold exactly one entry per SKU info row. Combined with the key check
			// below, extra or missing hash entries cause an error.
			if (ProductSkuInfoQueryer.EntityCount != ProductSkuHash.Count)
			{
				return leopardReturn.ReturnError(leopardReturnQueryProductSkuInfo,"商品SKU信息记录和商品SKU哈希值数量不一致");
			}
			
			string ProductSkuValue ;
			foreach(BSC_ProductSkuInfo ProductSkuInfo in ProductSkuInfoQueryer.EntityList)
			{
				if (!string.IsNullOrEmpty(ProductSkuPairValue))
				{
					ProductSkuPairValue += ";";
				}
				
				// Hashtable matches keys with Equals, so the hash keys must have the same type and
				// value as ProductSkuInfo.ProductSkuID. For example, a string key "229" would not
				// match the number 229.
				if (!ProductSkuHash.ContainsKey(ProductSkuInfo.ProductSkuID))
				{
					return leopardReturn.ReturnError(string.Format("商品SKU[{0:D}]在哈希表中不存在",ProductSkuInfo.ProductSkuID));
				}

				ProductSkuValue = ProductSkuHash[ProductSkuInfo.ProductSkuID].ToString();
				// Example: rows with SKU IDs 229 and 299 and a hash {229:2503, 299:3504} give
				// "229:2503;299:3504". That is the format ConvertProductSkuPairValueToText parses.
				ProductSkuPairValue += string.Format("{0:D}:{1:S}",ProductSkuInfo.ProductSkuID,ProductSkuValue);
			}

			return leopardReturn.ReturnSuccess();
		}
		
		/// <summary>
		/// 补充商品SKU对值文本
		/// </summary>
		/// <param name="dataTable">DataTable</param>
		/// <param name="HasProductSkuName">是否有商品SKU名称</param>
		/// <returns>返回结果</returns>
		public LeopardReturn SupplyProductSkuPairTextToDataTable(DataTable dataTable, bool HasProductSkuName)
		{
			LeopardReturn leopardReturn = new LeopardReturn();

			if (!dataTable.Columns.Contains("ProductSkuPairValue"))
			{
				return leopardReturn.ReturnError("数据列[ProductSkuPairValue]不存在");
			}

			// Adds the text column without checking whether it already exists.
			// DataColumnCollection.Add throws DuplicateNameException if a column named
			// ProductSkuPairText is already in the table.
			dataTable.Columns.Add(new DataColumn("ProductSkuPairText",typeof(string)));
			foreach(DataRow dataRow in dataTable.Rows)
			{
				string TempProductSkuPairText =  string.Empty;
				// Rows whose value is DBNull keep empty text. The value is cast to string, so the
				// column must hold strings.
				if (!dataRow.IsNull("ProductSkuPairValue"))
				{
					string TempProductSkuPairValue = (string)dataRow["ProductSkuPairValue"];
					// The conversion's return value is not inspected. A row whose value fails to
					// convert gets empty text, because the out parameter is only filled on
					// success.
					ConvertProductSkuPairValueToText(TempProductSkuPairValue, out TempProductSkuPairText,HasProductSkuName);
				}
				dataRow["ProductSkuPairText"] = TempProductSkuPairText;
			}
			
			return leopardReturn.ReturnSuccess();
		}
	}
}
