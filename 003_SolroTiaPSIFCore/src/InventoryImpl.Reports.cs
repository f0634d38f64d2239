/*
 * Builds the inventory reports: a receive, issue and stock summary, a stock alarm count and list,
 * and a count of documents waiting for audit. Each public method first checks the remoting mode.
 * In that mode it packs its arguments into a request, using field names that match the parameter
 * names, and returns the remote result. Otherwise it runs SQL against the current database and
 * scopes every table to the current domain ID. The summary and alarm queries bind values through a
 * Hashtable of named parameters and add optional filters only for positive IDs or non-empty dates.
 * The two list queries also pass their table through the SKU config cache, which adds readable SKU
 * text before the table is returned.
 */
using System.Collections;
using System.Data;

using Leopard.Cache;
using Leopard.Data;
using Leopard.Remoting;
using Leopard.Util;

namespace SolroTia.PSIF.Core
{
    public partial class InventoryImpl : LeopardRemotingService
    {
        // 查询收发存汇总列表
        public LeopardReturn QueryStockInOutReport(int WarehouseID /* 仓库号 */, int ProductID /* 商品编号 */, string FromDate /* 起始日期 */, string ToDate /* 结束日期 */,
            int StartIndex /* 起始记录 */, int MaxCount /* 最大条数 */)
        {
            // In remoting mode the arguments are forwarded under names that match the parameter
            // names, and the remote result is returned as it comes back.
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                LeopardRemotingRequest request = new LeopardRemotingRequest(this);
                request.AddNonRefRequestField("WarehouseID", WarehouseID);
                request.AddNonRefRequestField("ProductID", ProductID);
                request.AddNonRefRequestField("FromDate", FromDate);
                request.AddNonRefRequestField("ToDate", ToDate);
                request.AddNonRefRequestField("StartIndex", StartIndex);
                request.AddNonRefRequestField("MaxCount", MaxCount);
                return request.Call();
            }
            else
            {
                LeopardReturn returnValue = new LeopardReturn();

                Hashtable hashtable = new Hashtable();
                // DomainID is always bound and always filtered on, so the report only covers
                // change records of the current domain.
                hashtable["DomainID"] = LeopardFactory.GetDomainID();
                // Every value is bound even when its filter is not added; the query only uses the
                // placeholders that appear in the final filter.
                hashtable["WarehouseID"] = WarehouseID;
                hashtable["ProductID"] = ProductID;
                hashtable["FromDate"] = FromDate;
                hashtable["ToDate"] = ToDate;
                string filter = " a.DomainID=@DomainID ";

                // Only audited change records are counted. The status is written into the SQL as
                // its short numeric value, not bound as a parameter.
                filter += string.Format(" and a.Status={0:D}", (short)KeywordStatusType.Audited);

                // Zero or a negative ID means no restriction. The warehouse and product conditions
                // test b, the stock row joined to each change, because the change table is joined
                // to stock to get those columns.
                if (WarehouseID > 0)
                    filter += " and b.WarehouseID=@WarehouseID";
                if (ProductID > 0)
                    filter += " and b.ProductID=@ProductID";
                // Dates are passed as strings and compared with ChangeDate. A null or empty string
                // leaves that end of the range open, and both ends are inclusive.
                if (!string.IsNullOrEmpty(FromDate))
                    filter += " and a.ChangeDate>=@FromDate";
                if (!string.IsNullOrEmpty(ToDate))
                    filter += " and a.ChangeDate<=@ToDate";

                // 商品库存汇总
                string sql = @"select e.ProductNo,e.ProductName,f.ProductSpecText,f.ProductSkuPairValue,e.ProductUnit,g.WarehouseName,c.*,d.Quantity as StockQuantity 
                                from 
                                (select b.ProductStockID,b.WarehouseID,b.ProductID,b.ProductSpecID,		        
                                        sum(case a.ChangeType when {0:D} then 0 else a.ChangeQuantity end) as StockInQuantity,                
                                        sum(case a.ChangeType when {0:D} then a.ChangeQuantity else 0 end) as StockOutQuantity 
                                from IVT_ProductStockChange a left join IVT_ProductStock b on a.DomainID=b.DomainID and a.ProductStockID=b.ProductStockID where " + filter + @"
                                group by b.ProductStockID,b.WarehouseID,b.ProductID,b.ProductSpecID) c 
                                left join IVT_ProductStock d on d.DomainID=@DomainID and c.ProductStockID=d.ProductStockID 
                                left join BSC_Product e on e.DomainID=@DomainID and c.ProductID=e.ProductID 
                                left join BSC_ProductSpec f on f.DomainID=@DomainID and c.ProductSpecID=f.ProductSpecID 
                                left join BSC_Warehouse g on g.DomainID=@DomainID and c.WarehouseID=g.WarehouseID";
                // {0:D} in both CASE expressions is the StockOut change type. A StockOut row adds
                // its ChangeQuantity to StockOutQuantity, and a row of any other type adds it to
                // StockInQuantity. For example, rows (StockOut, 5), (other, 8) and (other, 2) for
                // one stock record give StockIn 10 and StockOut 5. The grouped rows are then
                // joined back to current stock for StockQuantity, and to product, spec and
                // warehouse for their names.
                sql = string.Format(sql, (short)IVT_ProductStockConfig.ProductChangeType.StockOut);

                DataTable queryTable;
                // StartIndex and MaxCount are passed to the data layer for paging. queryTable is
                // only used after this call succeeds.
                LeopardReturn readReturn = DatabaseFactory.GetCurrent().GetDataTable(sql, hashtable, StartIndex, MaxCount, out queryTable);
                if (readReturn.IsUnSuccess())
                    return returnValue.ReturnError(readReturn, "查询收发存汇总列表失败");

                // Adds readable SKU text to the rows through the SKU config cache. If this step
                // fails the whole call fails and no table is attached.
                readReturn = PSIFFactory.GetProductSkuConfigCache().SupplyProductSkuPairTextToDataTable(queryTable, false);
                if (readReturn.IsUnSuccess())
                    return returnValue.ReturnError(readReturn, "补充商品SKU对文本失败");

                // The table is attached only after both the query and the SKU text step have
                // succeeded.
                returnValue.ReturnTable = queryTable;

                return returnValue.ReturnSuccess();
            }
        }

        // 查询库存预警行数
        public LeopardReturn QueryStockAlarmCount(int WarehouseID /* 仓库号 */, int ProductID /* 商品编号 */, int StockAlarmStatus /* 库存预警状态 */)
        {
            // In remoting mode the arguments go to the remote service unchanged.
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                LeopardRemotingRequest request = new LeopardRemotingRequest(this);
                request.AddNonRefRequestField("WarehouseID", WarehouseID);
                request.AddNonRefRequestField("ProductID", ProductID);
                request.AddNonRefRequestField("StockAlarmStatus", StockAlarmStatus);
                return request.Call();
            }
            else
            {
                Hashtable hashtable = new Hashtable();
                hashtable["DomainID"] = LeopardFactory.GetDomainID();
                hashtable["WarehouseID"] = WarehouseID;
                hashtable["ProductID"] = ProductID;
                hashtable["StockAlarmStatus"] = StockAlarmStatus;

                // These conditions narrow the stock rows before they are summed. Without a
                // WarehouseID, each product and spec total adds up stock from all warehouses.
                string filter = string.Empty;
                if (WarehouseID > 0)
                    filter += " and WarehouseID=@WarehouseID";
                if (ProductID > 0)
                    filter += " and ProductID=@ProductID";

                // 1=1 lets the optional status condition always begin with "and". It tests the
                // derived alarm status, so it is applied after each row has been classified.
                string lastFilter = " 1=1 ";
                if (StockAlarmStatus > 0)
                    lastFilter += " and d.StockAlarmStatus=@StockAlarmStatus";

                // Stock is summed per product and spec, then compared with the spec's limits.
                // LowerQuantity is the shortfall below the lower limit and UpperQuantity is the
                // excess over the upper limit. Only rows outside the limits pass the inner where,
                // and a spec with no BSC_ProductSpec row has null limits and is dropped. For
                // example, with limits 10 to 50, a quantity of 4 gives Lower with alarm quantity
                // 6, and a quantity of 60 gives Upper with 10.
                string sql = @"select count(*) from 
                    (select c.*, 
                        (case when c.LowerQuantity>0 then {0:D} when c.UpperQuantity>0 then {2:D} else {1:D} end) StockAlarmStatus, 
                        (case when c.LowerQuantity>0 then c.LowerQuantity when c.UpperQuantity>0 then c.UpperQuantity else 0 end) StockAlarmQuantity
                    from ( select a.*,b.StockUpperLimit,b.StockLowerLimit,(b.StockLowerLimit-a.Quantity) as LowerQuantity,(a.Quantity-b.StockUpperLimit) as UpperQuantity
                            from (select ProductID,ProductSpecID,sum(Quantity) as Quantity from IVT_ProductStock where DomainID=@DomainID " + filter + @" group by ProductID,ProductSpecID) a 
                            left join BSC_ProductSpec b on b.DomainID=@DomainID and a.ProductSpecID=b.ProductSpecID
                          where a.Quantity<b.StockLowerLimit or a.Quantity>b.StockUpperLimit) c ) d
                    left join BSC_Product e on e.DomainID=@DomainID and d.ProductID=e.ProductID
                    left join BSC_ProductSpec f on f.DomainID=@DomainID and d.ProductSpecID=f.ProductSpecID where " + lastFilter;
                // The arguments are in the order Lower, Normal, Upper, so {1:D} in the SQL is
                // Normal and {2:D} is Upper.
                sql = string.Format(sql, (short)IVT_StockAlarmConfig.StockAlarmStatus.Lower, 
                    (short)IVT_StockAlarmConfig.StockAlarmStatus.Normal, 
                    (short)IVT_StockAlarmConfig.StockAlarmStatus.Upper);

                // The from, join and where clauses are the same as in QueryStockAlarmReport, so
                // this count equals that report's unpaged row count for the same arguments.
                return DatabaseFactory.GetCurrent().ExecuteScalar(sql, hashtable);
            }
        }

        // 查询库存预警列表
        public LeopardReturn QueryStockAlarmReport(int WarehouseID /* 仓库号 */, int ProductID /* 商品编号 */, int StockAlarmStatus /* 库存预警状态 */,
            int StartIndex /* 起始记录 */, int MaxCount /* 最大条数 */)
        {
            // In remoting mode the filters and paging values are forwarded as they are.
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                LeopardRemotingRequest request = new LeopardRemotingRequest(this);
                request.AddNonRefRequestField("WarehouseID", WarehouseID);
                request.AddNonRefRequestField("ProductID", ProductID);
                request.AddNonRefRequestField("StockAlarmStatus", StockAlarmStatus);
                request.AddNonRefRequestField("StartIndex", StartIndex);
                request.AddNonRefRequestField("MaxCount", MaxCount);
                return request.Call();
            }
            else
            {
                LeopardReturn returnValue = new LeopardReturn();

                Hashtable hashtable = new Hashtable();
                hashtable["DomainID"] = LeopardFactory.GetDomainID();
                hashtable["WarehouseID"] = WarehouseID;
                hashtable["ProductID"] = ProductID;
                hashtable["StockAlarmStatus"] = StockAlarmStatus;

                // Same pre-aggregation filter as the count query. Warehouse and product narrow the
                // stock rows before the sum.
                string filter = string.Empty;
                if (WarehouseID > 0)
                    filter += " and WarehouseID=@WarehouseID";
                if (ProductID > 0)
                    filter += " and ProductID=@ProductID";

                string lastFilter = " 1=1 ";
                if (StockAlarmStatus > 0)
                    lastFilter += string.Format(" and d.StockAlarmStatus=@StockAlarmStatus");

                // Same classification as QueryStockAlarmCount, with product number, name, unit and
                // spec text added to every derived column of d.
                string sql = @"select e.ProductNo,e.ProductName,f.ProductSpecText,f.ProductSkuPairValue,e.ProductUnit,d.* from 
                    (select c.*, 
                        (case when c.LowerQuantity>0 then {0:D} when c.UpperQuantity>0 then {2:D} else {1:D} end) StockAlarmStatus, 
                        (case when c.LowerQuantity>0 then c.LowerQuantity when c.UpperQuantity>0 then c.UpperQuantity else 0 end) StockAlarmQuantity
                    from ( select a.*,b.StockUpperLimit,b.StockLowerLimit,(b.StockLowerLimit-a.Quantity) as LowerQuantity,(a.Quantity-b.StockUpperLimit) as UpperQuantity
                            from (select ProductID,ProductSpecID,sum(Quantity) as Quantity from IVT_ProductStock where DomainID=@DomainID " + filter + @" group by ProductID,ProductSpecID) a 
                            left join BSC_ProductSpec b on b.DomainID=@DomainID and a.ProductSpecID=b.ProductSpecID
                          where a.Quantity<b.StockLowerLimit or a.Quantity>b.StockUpperLimit) c ) d
                    left join BSC_Product e on e.DomainID=@DomainID and d.ProductID=e.ProductID 
                    left join BSC_ProductSpec f on f.DomainID=@DomainID and d.ProductSpecID=f.ProductSpecID where " + lastFilter;
                sql = string.Format(sql, (short)IVT_StockAlarmConfig.StockAlarmStatus.Lower, 
                    (short)IVT_StockAlarmConfig.StockAlarmStatus.Normal,
                    (short)IVT_StockAlarmConfig.StockAlarmStatus.Upper);

                DataTable queryTable;
                // The alarm rows are paged by StartIndex and MaxCount in the data layer.
                LeopardReturn readReturn = DatabaseFactory.GetCurrent().GetDataTable(sql, hashtable, StartIndex, MaxCount, out queryTable);
                if (readReturn.IsUnSuccess())
                    return returnValue.ReturnError(readReturn, "查询库存警戒列表失败");

                // The selected ProductSkuPairValue column is there so the cache can add SKU text.
                // A failure here fails the call.
                readReturn = PSIFFactory.GetProductSkuConfigCache().SupplyProductSkuPairTextToDataTable(queryTable, false);
                if (readReturn.IsUnSuccess())
                    return returnValue.ReturnError(readReturn, "补充商品SKU对文本失败");

                returnValue.ReturnTable = queryTable;

                return returnValue.ReturnSuccess();
            }
        }

        // 查询进销存概况
        public LeopardReturn QueryInventorySummary()
        {
            // The method takes no arguments, so the remote request carries only the call itself.
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                LeopardRemotingRequest request = new LeopardRemotingRequest(this);
                return request.Call();
            }
            else
            {
                LeopardReturn returnValue = new LeopardReturn();

                // 查询待审核商品移库单数量
                string sql = string.Format("select count(*) from IVT_StockShift where DomainID={0:D} and Status={1:D}", LeopardFactory.GetDomainID(), (int)KeywordStatusType.WaitAudit);
                // Here the domain ID and status are written into the SQL as integers, not passed
                // as bound parameters.
                LeopardReturn readReturn = DatabaseFactory.GetCurrent().ExecuteScalar(sql);
                if (readReturn.IsUnSuccess())
                    return returnValue.ReturnError(readReturn, "统计待审核商品移库单数量失败");

                // Each count is stored under its own key on the one return object. If a later
                // count fails, the method returns an error instead of success.
                returnValue.SetValue("WaitAuditStockShiftCount", readReturn.ReturnValue);

                // 查询待审核商品其他入库单数量
                sql = string.Format("select count(*) from IVT_StockIn where DomainID={0:D} and Status={1:D}", LeopardFactory.GetDomainID(), (int)KeywordStatusType.WaitAudit);
                readReturn = DatabaseFactory.GetCurrent().ExecuteScalar(sql);
                if (readReturn.IsUnSuccess())
                    return returnValue.ReturnError(readReturn, "统计待审核商品其他入库单数量失败");

                returnValue.SetValue("WaitAuditOtherStockInCount", readReturn.ReturnValue);

                // 查询待审核商品其他出库单数量
                sql = string.Format("select count(*) from IVT_StockOut where DomainID={0:D} and Status={1:D}", LeopardFactory.GetDomainID(), (int)KeywordStatusType.WaitAudit);
                readReturn = DatabaseFactory.GetCurrent().ExecuteScalar(sql);
                if (readReturn.IsUnSuccess())
                    return returnValue.ReturnError(readReturn, "统计待审核商品其他出库单数量失败");

                returnValue.SetValue("WaitAuditOtherStockOutCount", readReturn.ReturnValue);

                // Success is returned only after all three counts have been stored.
                return returnValue.ReturnSuccess();
            }
        }
    }
}
