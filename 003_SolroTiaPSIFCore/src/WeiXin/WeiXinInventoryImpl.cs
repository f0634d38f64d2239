/*
 * Reads and changes the stock of WeiXin products held in the WX_ProductStock and
 * WX_ProductStockChange tables, and passes each quantity change on to the WeiXin merchant side.
 * Every public method first checks LeopardConfigs.IsRemotingConnectMode: when it is set, the
 * method packs its arguments by name into a LeopardRemotingRequest and returns whatever Call()
 * yields; otherwise it builds SQL text and runs it through DatabaseFactory.GetCurrent(). The
 * public submit and cancel entry points open a TransactionWork and hand it to their overloads,
 * which check rows, insert and update them, and then call SyncWeiXinStock with the signed
 * quantity. Query methods build their WHERE text from optional filters and escape every quoted
 * string with EscapeSqlText.
 */
using System; 
using System.Data; 
using System.Windows.Forms; 
using Leopard.Util; 
using Leopard.Data; 
using Leopard.Remoting; 
using Leopard.Cache; 

namespace SolroTia.PSIF.Core.WeiXin
{
	/// <summary>
	/// 微信商品库存
	/// </summary>
	public class WeiXinInventoryImpl : LeopardRemotingService
	{
		/// <summary>
		/// Holds no fields; every method works only from its arguments, configuration, the
		/// parameter cache and the current database.
		/// </summary>
		public WeiXinInventoryImpl()
		{
		}
		/// <summary>
		/// 查询微信商品库存数量
		/// </summary>
		public LeopardReturn QueryProductStockQuantity(int ProductID, string WeiXinProductID, string ProductSkuID)
		{
			// Remote branch: each argument is added under its own parameter name and the remote
			// result is returned unchanged, so the local branch below does not run.
			if (LeopardConfigs.IsRemotingConnectMode)
			{
				LeopardRemotingRequest remotingRequest = new LeopardRemotingRequest(this); 
				remotingRequest.AddNonRefRequestField("ProductID", ProductID);
				remotingRequest.AddNonRefRequestField("WeiXinProductID", WeiXinProductID);
				remotingRequest.AddNonRefRequestField("ProductSkuID", ProductSkuID);
				return remotingRequest.Call(); 
			}
            else
            { 
				LeopardReturn leopardReturn = new LeopardReturn();
				string commandText = String.Empty;
				// Starting from 1=1 lets each optional filter be appended with a leading "and",
				// whichever filters are present; with ProductID 0 and both strings empty, the sums
				// cover every stock row.
				string sqlCondition = "1=1";
				if (ProductID > 0)
					sqlCondition += string.Format(" and ProductID={0:D}", ProductID);
				// The WeiXin product ID is matched through a subquery on WX_Product, so only stock
				// of ProductIDs mapped to that ID is summed.
				if (!string.IsNullOrEmpty(WeiXinProductID))
					sqlCondition += string.Format(" and ProductID in (select ProductID from WX_Product where WeiXinProductID='{0:S}')", EscapeSqlText(WeiXinProductID));
				if (!string.IsNullOrEmpty(ProductSkuID))
					sqlCondition += string.Format(" and WeiXinProductSkuPairValue='{0:S}'", EscapeSqlText(ProductSkuID));
				// Each {0:S} becomes SqlKeyword.IsNull around a sum, so the result is 0 when no
				// rows match; {1:S} takes the collected conditions. Example: ProductID 7 alone
				// gives "where 1=1 and ProductID=7".
				commandText = "select {0:S}(sum(Quantity),0) as Quantity,{0:S}(sum(FrozenQuantity),0) as FrozenQuantity " +
							  "from WX_ProductStock where {1:S}";
				commandText = string.Format(commandText, SqlKeyword.IsNull, sqlCondition);
				// The totals are read back below by the column aliases Quantity and
				// FrozenQuantity.
				LeopardReturn dbRet = DatabaseFactory.GetCurrent().ExecuteMultiScalar(commandText);
				if (dbRet.IsUnSuccess())
					return leopardReturn.ReturnError(dbRet, "查询商品库存数量失败");

				// Only the two totals are copied into a fresh result; on failure the database
				// error is wrapped with a message and no totals are set.
				leopardReturn.SetValue("Quantity", dbRet.GetValue("Quantity"));
				leopardReturn.SetValue("FrozenQuantity", dbRet.GetValue("FrozenQuantity"));
				return leopardReturn.ReturnSuccess();
			}
		}
		/// <summary>
		/// 查询微信商品库存概要
		/// </summary>
		public LeopardReturn QueryProductStockSummary(int ProductID, string WeiXinProductID)
		{
			if (LeopardConfigs.IsRemotingConnectMode)
			{
				LeopardRemotingRequest remotingRequest = new LeopardRemotingRequest(this); 
				remotingRequest.AddNonRefRequestField("ProductID", ProductID);
				remotingRequest.AddNonRefRequestField("WeiXinProductID", WeiXinProductID);
				return remotingRequest.Call(); 
			}
            else
            {
                string commandText = String.Empty;

                // Same null-guarded sum as QueryProductStockQuantity, plus a row count; the
                // filters are appended first and the {0:S} placeholder is filled only afterwards.
                commandText = "select count(*) as TotalCount,{0:S}(sum(a.Quantity),0) as TotalQuantity from WX_ProductStock a where 1=1";
                if (ProductID > 0)
                    commandText = commandText + " and a.ProductID=" + ProductID.ToString();
                if (!string.IsNullOrEmpty(WeiXinProductID))
                    commandText += string.Format(" and a.ProductID in (select ProductID from WX_Product where WeiXinProductID='{0:S}')", EscapeSqlText(WeiXinProductID));
                commandText = string.Format(commandText, SqlKeyword.IsNull);

                // The database result is returned as it is, carrying TotalCount and TotalQuantity.
                return DatabaseFactory.GetCurrent().ExecuteMultiScalar(commandText);
            }
		}
		/// <summary>
		/// 查询商品库存列表
		/// </summary>
		public LeopardReturn QueryProductStockList(int ProductID, string WeiXinProductID, int StartIndex, int MaxCount)
		{
			if (LeopardConfigs.IsRemotingConnectMode)
			{
				LeopardRemotingRequest remotingRequest = new LeopardRemotingRequest(this); 
				remotingRequest.AddNonRefRequestField("ProductID", ProductID);
				remotingRequest.AddNonRefRequestField("WeiXinProductID", WeiXinProductID);
				remotingRequest.AddNonRefRequestField("StartIndex", StartIndex);
				remotingRequest.AddNonRefRequestField("MaxCount", MaxCount);
				return remotingRequest.Call(); 
			}
            else
            {
				string commandText = String.Empty;
				DataTable dataTable = null; 
				LeopardReturn leopardReturn = new LeopardReturn();

				// Left joins keep stock rows that have no WX_Product or WX_ProductSku match; the
				// SKU is joined on both ProductID and pair value, unlike the product join on
				// ProductID alone.
				commandText = "select a.*,b.WeiXinProductName,c.WeiXinProductSkuCode from WX_ProductStock a left join WX_Product b on a.ProductID=b.ProductID " +
							  " left join WX_ProductSku c on a.ProductID=c.ProductID and a.WeiXinProductSkuPairValue=c.WeiXinProductSkuPairValue " +
							  " where 1=1";
				if (ProductID > 0)
					commandText += " and a.ProductID=" + ProductID.ToString();
				// This filter compares WeiXinProductID on the joined product row b, so stock rows
				// without a matching product are left out when it is given.
				if (!string.IsNullOrEmpty(WeiXinProductID))
					commandText += string.Format(" and b.WeiXinProductID='{0:S}'", EscapeSqlText(WeiXinProductID));
				// StartIndex and MaxCount page the rows; dataTable is used only after dbRet
				// succeeds.
				LeopardReturn dbRet = DatabaseFactory.GetCurrent().GetDataTable(commandText, StartIndex, MaxCount, out dataTable);
				if (dbRet.IsUnSuccess())
					return leopardReturn.ReturnError(dbRet, "查询商品库存失败");
				// The text column is added after loading, and each row's stored pair value is
				// turned into readable text through the SKU config cache, one lookup per row.
				dataTable.Columns.Add(new DataColumn("WeiXinProductSkuPairText", typeof(string)));
                foreach (DataRow dataRow in dataTable.Rows)
				{
					string pairValue = (string)dataRow["WeiXinProductSkuPairValue"];
					string pairText = string.Empty;
					WeiXinFactory.GetWeiXinProductSkuConfigCache().ConvertProductSkuPairValueToText(pairValue, out pairText);
					dataRow["WeiXinProductSkuPairText"] = pairText;
				}
				leopardReturn.ReturnTable = dataTable;
				return leopardReturn.ReturnSuccess();
            }  
		}
		/// <summary>
		/// 查询商品库存变动概要
		/// </summary>
		public LeopardReturn QueryProductStockChangeSummary(int ProductID, string WeiXinProductID, 
			string ChangeType, string FromChangeDate, string ToChangeDate, string Status)
		{
			// ChangeType and Status arrive here as strings and are compared as quoted text, while
			// the list method below takes them as integers.
			if (LeopardConfigs.IsRemotingConnectMode) 
			{
				LeopardRemotingRequest remotingRequest = new LeopardRemotingRequest(this); 
				remotingRequest.AddNonRefRequestField("ProductID", ProductID);
				remotingRequest.AddNonRefRequestField("WeiXinProductID", WeiXinProductID);
				remotingRequest.AddNonRefRequestField("ChangeType", ChangeType);
				remotingRequest.AddNonRefRequestField("FromChangeDate", FromChangeDate);
				remotingRequest.AddNonRefRequestField("ToChangeDate", ToChangeDate);
				remotingRequest.AddNonRefRequestField("Status", Status);
				return remotingRequest.Call();  
			}
			else
			{
				string commandText = String.Empty;
				// Changes reach the product through their stock row: a is the change, b the stock
				// row, c the product, so product filters apply to c.
				commandText = "select count(*) as TotalCount,{0:S}(sum(a.ChangeQuantity),0) as TotalQuantity " +
					          "from WX_ProductStockChange a " +
					          " left join WX_ProductStock b on a.WeiXinProductStockID=b.WeiXinProductStockID " +
				              " left join WX_Product c on b.ProductID=c.ProductID " +
					          "where 1=1";
				if (ProductID > 0)
					commandText += string.Format(" and c.ProductID={0:D}", ProductID);
				if (!string.IsNullOrEmpty(WeiXinProductID))
					commandText += string.Format(" and c.WeiXinProductID='{0:S}'", EscapeSqlText(WeiXinProductID));
				// An empty string turns each of these filters off; a given value is escaped and
				// quoted, and dates are compared as text against ChangeDate.
				if (ChangeType != string.Empty)
					commandText += " and a.ChangeType='" + EscapeSqlText(ChangeType) + "'";
				if (FromChangeDate != string.Empty)
					commandText += " and a.ChangeDate>='" + EscapeSqlText(FromChangeDate) + "'";
				if (ToChangeDate != string.Empty)
					commandText += " and a.ChangeDate<='" + EscapeSqlText(ToChangeDate) + "'";
				if (Status != string.Empty)
					commandText += " and a.Status='" + EscapeSqlText(Status) + "'";
				// Only {0:S} is filled, with SqlKeyword.IsNull, so TotalQuantity is 0 when no
				// change matches.
				commandText = string.Format(commandText, SqlKeyword.IsNull);
				return DatabaseFactory.GetCurrent().ExecuteMultiScalar(commandText);
			}
		}
		/// <summary>
		/// 查询商品库存变动列表
		/// </summary>
		public LeopardReturn QueryProductStockChangeList(int ProductID, string WeiXinProductID, int ChangeType, 
			string FromChangeDate, string ToChangeDate, int Status,int StartIndex, int MaxCount)
		{
			if (LeopardConfigs.IsRemotingConnectMode)
			{
				LeopardRemotingRequest remotingRequest = new LeopardRemotingRequest(this); 
				remotingRequest.AddNonRefRequestField("ProductID", ProductID);
				remotingRequest.AddNonRefRequestField("WeiXinProductID", WeiXinProductID);
				remotingRequest.AddNonRefRequestField("ChangeType", ChangeType);
				remotingRequest.AddNonRefRequestField("FromChangeDate", FromChangeDate);
				remotingRequest.AddNonRefRequestField("ToChangeDate", ToChangeDate);
				remotingRequest.AddNonRefRequestField("Status", Status);
				remotingRequest.AddNonRefRequestField("StartIndex", StartIndex);
				remotingRequest.AddNonRefRequestField("MaxCount", MaxCount);
				return remotingRequest.Call();   
			}
            else
            { 
				// Product filters collect in sqlCondition while change filters collect for now in
				// commandText; both are spliced into the final query before commandText is
				// reassigned to it.
				string sqlCondition = String.Empty;
				string commandText = String.Empty;
				DataTable dataTable = null; 
				LeopardReturn leopardReturn = new LeopardReturn();

				if (ProductID > 0)
					sqlCondition += string.Format(" and c.ProductID={0:D}", ProductID);
				if (!string.IsNullOrEmpty(WeiXinProductID))
					sqlCondition += string.Format(" and c.WeiXinProductID='{0:S}'", EscapeSqlText(WeiXinProductID));
				// ChangeType and Status are integers here, so 0 means no filter on them.
				if (ChangeType != 0)
					commandText += string.Format(" and a.ChangeType={0:D}", ChangeType);
				if (FromChangeDate != string.Empty)
					commandText += string.Format(" and a.ChangeDate>='{0:S}'", EscapeSqlText(FromChangeDate));
				if (ToChangeDate != string.Empty)
					commandText += string.Format(" and a.ChangeDate<='{0:S}'", EscapeSqlText(ToChangeDate));
				if (Status != 0)
					commandText += string.Format(" and a.Status={0:D}", Status);
				// Newest changes come first by CreateTime; the SKU pair value and code come from
				// the joined WX_ProductSku row d.
				commandText = "select a.*,c.WeiXinProductName,d.WeiXinProductSkuPairValue,d.WeiXinProductSkuCode " +
					          "from WX_ProductStockChange a " +
					          " left join WX_ProductStock b on a.WeiXinProductStockID=b.WeiXinProductStockID " +
				              " left join WX_Product c on b.ProductID=c.ProductID " +
					          " left join WX_ProductSku d on b.ProductID=d.ProductID and b.WeiXinProductSkuPairValue=d.WeiXinProductSkuPairValue " +
					          " where 1=1" + sqlCondition + commandText + " order by a.CreateTime desc";
				// Paging by StartIndex and MaxCount is applied to the ordered query.
				LeopardReturn dbRet = DatabaseFactory.GetCurrent().GetDataTable(commandText, StartIndex, MaxCount, out dataTable);
				if (dbRet.IsUnSuccess())
					return leopardReturn.ReturnError(dbRet, "查询商品库存失败");
				// As in QueryProductStockList, a readable pair text column is added and filled per
				// row from the SKU config cache.
				dataTable.Columns.Add(new DataColumn("WeiXinProductSkuPairText", typeof(string)));
				foreach (DataRow dataRow in dataTable.Rows)
				{
					string pairValue = (string)dataRow["WeiXinProductSkuPairValue"];
					string pairText = string.Empty;
					WeiXinFactory.GetWeiXinProductSkuConfigCache().ConvertProductSkuPairValueToText(pairValue, out pairText);
					dataRow["WeiXinProductSkuPairText"] = pairText;
				}
				leopardReturn.ReturnTable = dataTable;
				return leopardReturn.ReturnSuccess();
            }  
		}
		/// <summary>
		/// 提交商品库存变动
		/// </summary>
		public LeopardReturn SubmitProductStockChange(WX_ProductStock ProductStock, WX_ProductStockChange ProductStockChange)
		{
			if (LeopardConfigs.IsRemotingConnectMode)
			{
				LeopardRemotingRequest remotingRequest = new LeopardRemotingRequest(this); 
				remotingRequest.AddNonRefRequestField("ProductStock", ProductStock);
				remotingRequest.AddNonRefRequestField("ProductStockChange", ProductStockChange);
				return remotingRequest.Call();  
			}
			else
			{
				// The transaction is attached to the returned result with SetTransactionWork and
				// then begun; the overload does all work inside it and its error is passed on
				// through this same result.
				LeopardReturn leopardReturn = new LeopardReturn();
				TransactionWork transactionWork = DatabaseFactory.GetCurrent().GetTransactionWork();
				leopardReturn.SetTransactionWork(transactionWork);
				transactionWork.BeginTransition();
				LeopardReturn dbRet = SubmitProductStockChange(transactionWork, ProductStock, ProductStockChange);
				if (dbRet.IsUnSuccess())
				{
					return leopardReturn.ReturnError(dbRet);
				}
				return leopardReturn.ReturnSuccess();
			}
		}
		/// <summary>
		/// 提交商品库存变动
		/// </summary>
		/// <param name="transactionWork">事务操作</param>
		/// <param name="ProductStock">商品库存</param>
		/// <param name="ProductStockChange">商品库存变动</param>
		public LeopardReturn SubmitProductStockChange(TransactionWork transactionWork, WX_ProductStock ProductStock, WX_ProductStockChange ProductStockChange)
		{
			// Expects a begun transaction from the caller; every read and write shares it. The SKU
			// for this product and pair value, and the product itself, must exist before any row
			// is written.
			LeopardReturn leopardReturn = new LeopardReturn();
			WX_ProductSku ProductSkuEnt = new WX_ProductSku();
			ProductSkuEnt.ProductID = ProductStock.ProductID;
			ProductSkuEnt.WeiXinProductSkuPairValue = ProductStock.WeiXinProductSkuPairValue;
			LeopardReturn dbRet = ProductSkuEnt.x.Select(transactionWork);
			if (dbRet.IsUnSuccess())
			{
				return leopardReturn.ReturnError(dbRet, "微信商品SKU不存在");
			}
			WX_Product ProductEnt = new WX_Product();
            ProductEnt.ProductID = ProductStock.ProductID;
			dbRet = ProductEnt.x.Select(transactionWork); 
			if (dbRet.IsUnSuccess())
			{
				return leopardReturn.ReturnError(dbRet, "微信商品不存在");
			}
			// A WeiXinProductStockID of 0 means the stock row does not exist yet: one is inserted
			// with both quantities reset to 0, so the change below is applied from zero.
			if (ProductStock.WeiXinProductStockID == 0)
			{
				ProductStock.Quantity = 0;
				ProductStock.FrozenQuantity = 0;
				dbRet = ProductStock.x.Insert(transactionWork);
				if (dbRet.IsUnSuccess())
				{
					return leopardReturn.ReturnError(dbRet, "插入微信商品库存记录失败");
				}
			}
			// The change row is linked to the stock row by its WeiXinProductStockID, read after
			// any insert above.
			ProductStockChange.WeiXinProductStockID = ProductStock.WeiXinProductStockID;
			// An empty ChangeDate defaults to today's date string; the creation time is always now
			// and each new change starts in Auditing status.
			if (ProductStockChange.ChangeDate == string.Empty)
				ProductStockChange.ChangeDate = DateTimeUtil.GetDateString();
			ProductStockChange.CreateTime = System.DateTime.Now;
			ProductStockChange.Status = (int)EnumProductStockChangeStatus.Auditing;
			dbRet = ProductStockChange.x.Insert(transactionWork);
			if (dbRet.IsUnSuccess())
			{
				return leopardReturn.ReturnError(dbRet, "插入微信商品库存变动记录失败");
			}
			// Stock-out changes are subtracted and every other change type is added. Example:
			// Quantity 10 with a stock-out of 4 gives 6; a stock-in of 4 gives 14.
			double changeQuantity = 0;
			if (ProductStockChange.ChangeType == (int)EnumProductStockChangeType.StockOut)
				changeQuantity = -ProductStockChange.ChangeQuantity;
			else
				changeQuantity = ProductStockChange.ChangeQuantity;
			
			ProductStock.Quantity += changeQuantity;
			// When the Sales parameter AllowSaleUnderZeroStock is 0, a result below zero is
			// refused: a stock-out of 12 from 10 would give -2, so an error is returned before the
			// stock row is updated. Any other value lets the quantity go negative.
			int intStockUnderZero = LeopardFactory.GetParameterCache().GetParameterIntValue("Sales", "AllowSaleUnderZeroStock");
			if (intStockUnderZero == 0 && ProductStock.Quantity < 0)
			{
				return leopardReturn.ReturnError("商品库存小于零");
			}
			// The stock row is written with the adjusted quantity only after the change row is
			// inserted and the zero check has passed.
			dbRet = ProductStock.x.Update(transactionWork);
			if (dbRet.IsUnSuccess())
			{
				return leopardReturn.ReturnError(dbRet, "更新商品库存数量失败");
			}
			// The WeiXin side receives the same signed quantity only after the local stock row is
			// updated; a sync failure becomes this method's error.
			dbRet = SyncWeiXinStock(transactionWork, ProductStock.ProductID, ProductStock.WeiXinProductSkuPairValue, changeQuantity);
			if (dbRet.IsUnSuccess())
			{
				return leopardReturn.ReturnError(dbRet);
			}
            return leopardReturn.ReturnSuccess();
		}
		/// <summary>
		/// 取消商品库存变动
		/// </summary>
		public LeopardReturn CancelProductStockChange(int AssoVoucherType, string AssoVoucherNo, int AssociateID)
		{
			if (LeopardConfigs.IsRemotingConnectMode)
			{
				LeopardRemotingRequest remotingRequest = new LeopardRemotingRequest(this);
				remotingRequest.AddNonRefRequestField("AssoVoucherType", AssoVoucherType);
				remotingRequest.AddNonRefRequestField("AssoVoucherNo", AssoVoucherNo);
				remotingRequest.AddNonRefRequestField("AssociateID", AssociateID);
				return remotingRequest.Call();  
			}
			else
			{
				LeopardReturn leopardReturn = new LeopardReturn();
				// Same transaction handling as the submit entry point: attach the transaction to
				// the result, begin it, run the overload and pass on its error.
				TransactionWork transactionWork = DatabaseFactory.GetCurrent().GetTransactionWork();
				leopardReturn.SetTransactionWork(transactionWork);
				transactionWork.BeginTransition();
				LeopardReturn dbRet = CancelProductStockChange(transactionWork, AssoVoucherType, AssoVoucherNo, AssociateID);
				if (dbRet.IsUnSuccess())
				{
					return leopardReturn.ReturnError(dbRet);
				}
				return leopardReturn.ReturnSuccess();
			}
		}
		/// <summary>
		/// 取消商品库存变动
		/// </summary>
		public LeopardReturn CancelProductStockChange(TransactionWork transactionWork, int AssoVoucherType, string AssoVoucherNo, int AssociateID)
		{
			LeopardReturn leopardReturn = new LeopardReturn();
			// Both the voucher type and number are required; AssociateID is an extra filter on
			// AssoVoucherID, used only when above 0.
			if (AssoVoucherType <= 0 || string.IsNullOrEmpty(AssoVoucherNo))
			{
				return leopardReturn.ReturnError("关联凭单类型或者编号为空");
			}
			EntityQueryer entityQueryer = new EntityQueryer("WX_ProductStockChange");
			entityQueryer.AddFilter("AssoVoucherType", AssoVoucherType);
			entityQueryer.AddFilter("AssoVoucherNo", AssoVoucherNo);
			if (AssociateID > 0)
				entityQueryer.AddFilter("AssoVoucherID", AssociateID);
			// All change rows of the voucher are loaded in the caller's transaction.
			LeopardReturn dbRet = entityQueryer.Query(transactionWork);
			if (dbRet.IsUnSuccess())
			{
				return leopardReturn.ReturnError(dbRet, "查询微信商品库存变动失败");
			}
			// Finding no change rows is treated as an error, not as nothing to cancel.
			if (entityQueryer.EntityCount == 0)
			{
				return leopardReturn.ReturnError("查询微信商品库存变动无记录");
			}
			foreach (WX_ProductStockChange productStockChange in entityQueryer.EntityList)
			{
				// Rows already Cancelled are skipped, so cancelling the same voucher again does
				// not reverse its stock twice.
				if (productStockChange.Status == (int)EnumProductStockChangeStatus.Cancelled)
					continue;
				WX_ProductStock ProductStockEnt = new WX_ProductStock();
				ProductStockEnt.WeiXinProductStockID = productStockChange.WeiXinProductStockID;
				// The stock row is loaded by its identity to get the current quantity and its
				// product and pair value.
				dbRet = ProductStockEnt.x.SelectByIdentity(transactionWork);
				if (dbRet.IsUnSuccess())
				{
					return leopardReturn.ReturnError(dbRet, "查询微信商品库存无记录");
				}
				// The change row is marked Cancelled before the stock quantity is adjusted.
				productStockChange.Status = (int)EnumProductStockChangeStatus.Cancelled;
				dbRet = productStockChange.x.UpdateByIdentity(transactionWork);
				if (dbRet.IsUnSuccess())
				{
					return leopardReturn.ReturnError(dbRet, "更新微信商品库存变动状态失败");
				}
				// The sign is the opposite of the submit path: a cancelled stock-out of 4 adds 4
				// back, a cancelled stock-in of 4 subtracts 4. No below-zero check is made here.
				double changeQuantity = 0;
				if (productStockChange.ChangeType == (int)EnumProductStockChangeType.StockOut)
					changeQuantity = productStockChange.ChangeQuantity;
				else changeQuantity = -productStockChange.ChangeQuantity;
				ProductStockEnt.Quantity += changeQuantity;
				dbRet = ProductStockEnt.x.UpdateByIdentity(transactionWork);
				if (dbRet.IsUnSuccess())
				{
					return leopardReturn.ReturnError(dbRet, "更新微信商品库存数量失败");
				}
				// The reversing quantity is synced per change row, so a voucher with three active
				// changes makes up to three WeiXin calls, and the first failure stops the loop.
				dbRet = SyncWeiXinStock(transactionWork, ProductStockEnt.ProductID, ProductStockEnt.WeiXinProductSkuPairValue, changeQuantity);
				if (dbRet.IsUnSuccess())
				{
					return leopardReturn.ReturnError(dbRet);
				}
			}
            return leopardReturn.ReturnSuccess();
		}
		/// <summary>
		/// 查询库存进销统计记录
		/// </summary>
		public LeopardReturn QueryStockInOutCount(int WarehouseID, int ProductID, string FromDate, string ToDate)
		{
			if (LeopardConfigs.IsRemotingConnectMode)
			{
				LeopardRemotingRequest remotingRequest = new LeopardRemotingRequest(this); 
				remotingRequest.AddNonRefRequestField("WarehouseID", WarehouseID);
				remotingRequest.AddNonRefRequestField("ProductID", ProductID);
				remotingRequest.AddNonRefRequestField("FromDate", FromDate);
				remotingRequest.AddNonRefRequestField("ToDate", ToDate);
				return remotingRequest.Call(); 
			}
            else
            {
				// Only changes in Auditing status are counted, the status that each submitted
				// change is given.
				string sqlCondition = string.Format(" a.Status={0:D} ", (int)EnumProductStockChangeStatus.Auditing);
				if (WarehouseID > 0)
					sqlCondition += string.Format(" and b.WarehouseID={0:D}", WarehouseID);
				if (ProductID > 0)
					sqlCondition += string.Format(" and b.ProductID={0:D}", ProductID);
				if (FromDate != string.Empty)
					sqlCondition += string.Format(" and a.ChangeDate>='{0:S}'", EscapeSqlText(FromDate));
				if (ToDate != string.Empty)
					sqlCondition += string.Format(" and a.ChangeDate<='{0:S}'", EscapeSqlText(ToDate));
				// Counts the groups the report below produces, one per stock row, warehouse,
				// product and spec, so the count can be used to page that report.
				string commandText = "select count(*) from " +
					                 " (select b.WeiXinProductStockID,b.WarehouseID,b.ProductID,b.ProductSpecID " +
									 " from WX_ProductStockChange a left join WX_ProductStock b on a.WeiXinProductStockID=b.WeiXinProductStockID where {0:S} " +
									 " group by b.WeiXinProductStockID,b.WarehouseID,b.ProductID,b.ProductSpecID) c ";
				commandText = string.Format(commandText, sqlCondition);
				return DatabaseFactory.GetCurrent().ExecuteScalar(commandText);
            }
		}
		/// <summary>
		/// 查询库存进销统计报表
		/// </summary>
		public LeopardReturn QueryStockInOutReport(int WarehouseID, int ProductID, string FromDate, string ToDate, int StartIndex, int MaxCount)
		{
			if (LeopardConfigs.IsRemotingConnectMode)
			{
				LeopardRemotingRequest remotingRequest = new LeopardRemotingRequest(this); 
				remotingRequest.AddNonRefRequestField("WarehouseID", WarehouseID);
				remotingRequest.AddNonRefRequestField("ProductID", ProductID);
				remotingRequest.AddNonRefRequestField("FromDate", FromDate);
				remotingRequest.AddNonRefRequestField("ToDate", ToDate);
				remotingRequest.AddNonRefRequestField("StartIndex", StartIndex);
				remotingRequest.AddNonRefRequestField("MaxCount", MaxCount);
				return remotingRequest.Call();
			}
            else
            { 
				// Same filters as QueryStockInOutCount, so both methods see the same set of
				// changes.
				string sqlCondition = string.Format(" a.Status={0:D} ", (int)EnumProductStockChangeStatus.Auditing);
				if (WarehouseID > 0)
					sqlCondition += string.Format(" and b.WarehouseID={0:D}", WarehouseID);
				if (ProductID > 0)
					sqlCondition += string.Format(" and b.ProductID={0:D}", ProductID);
				if (FromDate != string.Empty)
					sqlCondition += string.Format(" and a.ChangeDate>='{0:S}'", EscapeSqlText(FromDate));
				if (ToDate != string.Empty)
					sqlCondition += string.Format(" and a.ChangeDate<='{0:S}'", EscapeSqlText(ToDate));
				// {1:D} is the StockOut type: stock-out quantities go to StockOutQuantity and all
				// others to StockInQuantity. Example: stock-in 5, stock-in 2 and stock-out 3 on
				// one stock row give 7 in and 3 out. The current quantity comes from the joined
				// stock row d.
				string commandText = "select e.ProductNo,e.ProductName,f.ProductSpecText as ProductSpec,e.ProductUnit,g.WarehouseName,c.*,d.Quantity as StockQuantity " +
					"from " +
					" (select b.WeiXinProductStockID,b.WarehouseID,b.ProductID,b.ProductSpecID," +
					"		    sum(case a.ChangeType when {1:D} then 0 else a.ChangeQuantity end) as StockInQuantity, " +
					"           sum(case a.ChangeType when {1:D} then a.ChangeQuantity else 0 end) as StockOutQuantity " +
					"		from WX_ProductStockChange a left join WX_ProductStock b on a.WeiXinProductStockID=b.WeiXinProductStockID where {0:S} " +
					"		group by b.WeiXinProductStockID,b.WarehouseID,b.ProductID,b.ProductSpecID) c " +
					" left join WX_ProductStock d on c.WeiXinProductStockID=d.WeiXinProductStockID " +
					" left join BSC_Product e on c.ProductID=e.ProductID " +
					" left join BSC_ProductSpec f on c.ProductSpecID=f.ProductSpecID " +
					" left join BSC_Warehouse g on g.DomainID={2:D} and c.WarehouseID=g.WarehouseID";
				// {2:D} is the current domain ID, so the warehouse name is taken only from
				// warehouses of that domain.
				commandText = string.Format(commandText, sqlCondition, (int)EnumProductStockChangeType.StockOut, LeopardFactory.GetDomainID());
                return DatabaseFactory.GetCurrent().GetDataTable(commandText, StartIndex, MaxCount);
            }
		}
		/// <summary>
		/// 查询库存预警统计
		/// </summary>
		public LeopardReturn QueryStockAlarmCount(int WarehouseID, int ProductID)
		{
			if (LeopardConfigs.IsRemotingConnectMode)
			{
				LeopardRemotingRequest remotingRequest = new LeopardRemotingRequest(this); 
				remotingRequest.AddNonRefRequestField("WarehouseID", WarehouseID);
				remotingRequest.AddNonRefRequestField("ProductID", ProductID);
				return remotingRequest.Call(); 
			}
            else
            { 
				// Stock is summed per product and spec across the filtered warehouses before the
				// limits are compared; only totals below the lower limit or above the upper limit
				// are counted.
				string sqlCondition = " 1=1 ";
				if (WarehouseID > 0)
					sqlCondition += string.Format(" and WarehouseID={0:D} ", WarehouseID);
				if (ProductID > 0)
					sqlCondition += string.Format(" and ProductID={0:D} ", ProductID);
				string commandText = "select count(*) " +
					                 " from (select a.*,b.StockUpperLimit,b.StockLowerLimit,(b.StockLowerLimit-a.Quantity) as LowerQuantity," +
					                 "       (a.Quantity-b.StockUpperLimit) as UpperQuantity" +
					                 "       from (select ProductID,ProductSpecID,sum(Quantity) as Quantity from WX_ProductStock where " + sqlCondition + " group by ProductID,ProductSpecID) a " +
					                 "        left join BSC_ProductSpec b on  a.ProductID=b.ProductID and a.ProductSpecID=b.ProductSpecID" +
					                 "       where a.Quantity<b.StockLowerLimit or a.Quantity>b.StockUpperLimit) c ";
				commandText = string.Format(commandText, sqlCondition);
				return DatabaseFactory.GetCurrent().ExecuteScalar(commandText);
            }
		}
		/// <summary>
		/// 查询商品库存预警统计报表
		/// </summary>
		public LeopardReturn QueryStockAlarmReport(int WarehouseID, int ProductID, int StockAlarmStatus, int StartIndex, int MaxCount)
		{
			if (LeopardConfigs.IsRemotingConnectMode)
			{
				LeopardRemotingRequest remotingRequest = new LeopardRemotingRequest(this); 
				remotingRequest.AddNonRefRequestField("WarehouseID", WarehouseID);
				remotingRequest.AddNonRefRequestField("ProductID", ProductID);
				remotingRequest.AddNonRefRequestField("StockAlarmStatus", StockAlarmStatus);
				remotingRequest.AddNonRefRequestField("StartIndex", StartIndex);
				remotingRequest.AddNonRefRequestField("MaxCount", MaxCount);
				return remotingRequest.Call(); 
			}
            else
            {
				// Same warehouse and product filters as QueryStockAlarmCount, applied before
				// summing.
				string sqlCondition = " 1=1 ";
				if (WarehouseID > 0)
					sqlCondition += string.Format(" and WarehouseID={0:D} ", WarehouseID);
				if (ProductID > 0)
					sqlCondition += string.Format(" and ProductID={0:D} ", ProductID);
				// The computed status is filtered only when StockAlarmStatus is above 0.
				string sqlCondition2 = " 1=1 ";
				if (StockAlarmStatus > 0)
					sqlCondition2 += string.Format(" and d.StockAlarmStatus={0:D}", StockAlarmStatus);
				// LowerQuantity is the lower limit minus the total and UpperQuantity the total
				// minus the upper limit; a positive lower gap is checked first. Example: lower 10,
				// upper 100, total 4 gives StockLowerAlarm with quantity 6; total 120 gives
				// StockUpperAlarm with quantity 20.
				string commandText =
					"select e.ProductNo,e.ProductName,f.ProductSpecText as ProductSpec,e.ProductUnit,d.* from " +
				    "   (select c.*, " +
					"        (case when c.LowerQuantity>0 then {1:D} when c.UpperQuantity>0 then {3:D} else {2:D} end) StockAlarmStatus, " +
					"        (case when c.LowerQuantity>0 then c.LowerQuantity when c.UpperQuantity>0 then c.UpperQuantity else 0 end) StockAlarmQuantity " +
					"    from ( select a.*,b.StockUpperLimit,b.StockLowerLimit,(b.StockLowerLimit-a.Quantity) as LowerQuantity, " +
					"           (a.Quantity-b.StockUpperLimit) as UpperQuantity" +
					"           from (select ProductID,ProductSpecID,sum(Quantity) as Quantity from WX_ProductStock where {0:S} group by ProductID,ProductSpecID) a " +
					"            left join BSC_ProductSpec b on  a.ProductID=b.ProductID and a.ProductSpecID=b.ProductSpecID" +
					"           where a.Quantity<b.StockLowerLimit or a.Quantity>b.StockUpperLimit) c ) d " +
				    "left join BSC_Product e on d.ProductID=e.ProductID left join BSC_ProductSpec f on d.ProductSpecID=f.ProductSpecID " +
				    "where {4:S}";
				// The argument order sets {1} to the lower alarm, {2} to OK and {3} to the upper
				// alarm, matching the CASE branches above; {4} is the status filter.
				commandText = string.Format(commandText,
										sqlCondition, 
										(int)EnumProductStockAlarmStatus.StockLowerAlarm,
										(int)EnumProductStockAlarmStatus.StockOK,
										(int)EnumProductStockAlarmStatus.StockUpperAlarm,
										sqlCondition2
									   ); 
				return DatabaseFactory.GetCurrent().GetDataTable(commandText, StartIndex, MaxCount);
            }
		}
		/// <summary>
		/// 已提交微信的商品(有微信商品ID)，把库存变动数量同步到微信
		/// </summary>
		private LeopardReturn SyncWeiXinStock(TransactionWork transactionWork, int ProductID, string WeiXinProductSkuPairValue, double ChangeQuantity)
		{
			// Requires the WX_Product row to exist. Products without a WeiXinProductID, and
			// changes of 0, return success without calling WeiXin.
			LeopardReturn leopardReturn = new LeopardReturn();
			WX_Product ProductEnt = new WX_Product();
			ProductEnt.ProductID = ProductID;
			LeopardReturn dbRet = ProductEnt.x.Select(transactionWork);
			if (dbRet.IsUnSuccess())
			{
				return leopardReturn.ReturnError(dbRet, "微信商品不存在");
			}
			if (string.IsNullOrEmpty(ProductEnt.WeiXinProductID) || ChangeQuantity == 0)
			{
				return leopardReturn.ReturnSuccess();
			}
			// Positive changes call AddStock; negative ones call ReduceStock with the magnitude,
			// so -4 becomes a reduction of 4.
			if (ChangeQuantity > 0)
				dbRet = WeiXinFactory.GetWeiXinMerchantAccess().AddStock(ProductEnt.WeiXinProductID, WeiXinProductSkuPairValue, ChangeQuantity);
			else
				dbRet = WeiXinFactory.GetWeiXinMerchantAccess().ReduceStock(ProductEnt.WeiXinProductID, WeiXinProductSkuPairValue, -ChangeQuantity);
			if (dbRet.IsUnSuccess())
			{
				return leopardReturn.ReturnError(dbRet);
			}
			return leopardReturn.ReturnSuccess();
		}
		/// <summary>
		/// SQL文本值转义
		/// </summary>
		private static string EscapeSqlText(string value)
		{
			// Null becomes an empty string; each single quote is doubled so the value fits in a
			// quoted SQL literal, so O'Neil becomes O''Neil.
			if (value == null)
				return string.Empty;
			return value.Replace("'", "''");
		}
	}
}
