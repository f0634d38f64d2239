/*
 * Creates, deletes and lists domains stored in LPD_Domain. CreateDomain returns the ID of a domain
 * that already exists for the given RequestCode. Otherwise it opens one transaction, takes the
 * next ID from LPD_Sequence and inserts the domain row. It then clones the template domain's rows
 * table by table through CopyDomainTableData and finally turns the copied admin operator into the
 * requesting user. DeleteDomain walks every configured table that has a DomainID field and deletes
 * that domain's rows in one transaction. The caller's strings are passed through SqlQuote before
 * they are formatted into SQL.
 */
using System;
using Leopard.Data;
using Leopard.Util;

namespace SolroTia.PSIF.Core
{
    public class DomainImpl
    {
        #region 生成域

        /// <summary>
        /// 生成域
        /// </summary>
        public LeopardReturn CreateDomain(int TemplateDomainID, string UserName, string Password, string RequestCode)
        {
            int DomainID = 0;
            string sql;
            LeopardReturn lr;
            LeopardReturn leopardReturn = new LeopardReturn();

            // Looks up a domain already created for this RequestCode, with IsNull mapping a null
            // DomainID to 0.
            sql = "select " + SqlKeyword.IsNull + "(DomainID,0) from LPD_Domain where RequestCode='{0:S}'";
            sql = string.Format(sql, SqlQuote(RequestCode));
            lr = DatabaseFactory.GetCurrent().ExecuteScalar(sql);
            if ( lr.IsUnSuccess())
            {
                return leopardReturn.ReturnError(lr, "查询域记录失败");
            }
            int i = lr.GetIntValue();
            // A positive ID means this request was already handled, so the existing ID is returned
            // without opening a transaction and a repeated call does not create a second domain.
            if (i > 0)
            {
                leopardReturn.SetValue("DomainID", i);
                return leopardReturn.ReturnSuccess();
            }
            
            //启动事务
            TransactionWork transactionWork = DatabaseFactory.GetCurrent().GetTransactionWork();
            // The transaction is attached to the result object before any statement runs. This
            // method never commits or rolls back directly; every later return hands back
            // leopardReturn carrying it.
            leopardReturn.SetTransactionWork(transactionWork);
            transactionWork.BeginTransition();

            // The new ID is the sequence value read before the increment. With CurrentValue 5, the
            // domain gets ID 5 and the row is left at 6. The read and the update run in the same
            // transaction.
            sql = "select CurrentValue from LPD_Sequence where SequenceCode='DomainID'";
            lr = transactionWork.ExecuteScalar(sql);
            if ( lr.IsUnSuccess())
            {
                return leopardReturn.ReturnError(lr, "查询当前域ID失败");
            }
            DomainID = lr.GetIntValue();

            sql = "update LPD_Sequence set CurrentValue=CurrentValue+1 where SequenceCode='DomainID'";
            lr = transactionWork.ExecuteNonQuery(sql);
            if ( lr.IsUnSuccess())
            {
                return leopardReturn.ReturnError(lr, "更新域ID序列号失败");
            }

            // Status is written as 1, and CreateTime as DateTime.Now.ToString(), whose text format
            // follows the current culture.
            sql = "insert into LPD_Domain (DomainID,DomainName,RequestCode,CreateTime,Status) values ({0:D},'{1:S}','{2:S}','{3:S}',1)";
            sql = string.Format(sql, DomainID, SqlQuote(UserName), SqlQuote(RequestCode), DateTime.Now.ToString());
            lr = transactionWork.ExecuteNonQuery(sql);
            if ( lr.IsUnSuccess())
            {
                return leopardReturn.ReturnError(lr, "插入域记录失败");
            }

            // Each table below is copied from the template domain into the new one in this order.
            // The first failure returns with that table's name in the message, and the remaining
            // tables are not copied.
            string TableName = string.Empty;
            TableName = "LPD_Dict";
            lr = CopyDomainTableData(transactionWork, TableName, TemplateDomainID, DomainID);
            if(lr.IsUnSuccess())
            {
                return leopardReturn.ReturnError(lr, string.Format("拷贝域数据表[{0:S}]数据失败", TableName));
            }
            TableName = "LPD_DictItem";
            lr = CopyDomainTableData(transactionWork, TableName, TemplateDomainID, DomainID);
            if (lr.IsUnSuccess())
            {
                return leopardReturn.ReturnError(lr, string.Format("拷贝域数据表[{0:S}]数据失败", TableName));
            }
            TableName = "LPD_Tree";
            lr = CopyDomainTableData(transactionWork, TableName, TemplateDomainID, DomainID);
            if (lr.IsUnSuccess())
            {
                return leopardReturn.ReturnError(lr, string.Format("拷贝域数据表[{0:S}]数据失败", TableName));
            }
            TableName = "LPD_TreeItem";
            lr = CopyDomainTableData(transactionWork, TableName, TemplateDomainID, DomainID);
            if (lr.IsUnSuccess())
            {
                return leopardReturn.ReturnError(lr, string.Format("拷贝域数据表[{0:S}]数据失败", TableName));
            }
            TableName = "LPD_ClientInfo";
            lr = CopyDomainTableData(transactionWork, TableName, TemplateDomainID, DomainID);
            if (lr.IsUnSuccess())
            {
                return leopardReturn.ReturnError(lr, string.Format("拷贝域数据表[{0:S}]数据失败", TableName));
            }
            TableName = "LPD_License";
            lr = CopyDomainTableData(transactionWork, TableName, TemplateDomainID, DomainID);
            if (lr.IsUnSuccess())
            {
                return leopardReturn.ReturnError(lr, string.Format("拷贝域数据表[{0:S}]数据失败", TableName));
            }
            TableName = "LPD_Role";
            lr = CopyDomainTableData(transactionWork, TableName, TemplateDomainID, DomainID);
            if (lr.IsUnSuccess())
            {
                return leopardReturn.ReturnError(lr, string.Format("拷贝域数据表[{0:S}]数据失败", TableName));
            }
            TableName = "LPD_RoleRight";
            lr = CopyDomainTableData(transactionWork, TableName, TemplateDomainID, DomainID);
            if (lr.IsUnSuccess())
            {
                return leopardReturn.ReturnError(lr, string.Format("拷贝域数据表[{0:S}]数据失败", TableName));
            }

            TableName = "LPD_Sequence";
            lr = CopyDomainTableData(transactionWork, TableName, TemplateDomainID, DomainID);
            if (lr.IsUnSuccess())
            {
                return leopardReturn.ReturnError(lr, string.Format("拷贝域数据表[{0:S}]数据失败", TableName));
            }
            TableName = "LPD_Parameter";
            lr = CopyDomainTableData(transactionWork, TableName, TemplateDomainID, DomainID);
            if (lr.IsUnSuccess())
            {
                return leopardReturn.ReturnError(lr, string.Format("拷贝域数据表[{0:S}]数据失败", TableName));
            }
            TableName = "LPD_VoucherNumber";
            lr = CopyDomainTableData(transactionWork, TableName, TemplateDomainID, DomainID);
            if (lr.IsUnSuccess())
            {
                return leopardReturn.ReturnError(lr, string.Format("拷贝域数据表[{0:S}]数据失败", TableName));
            }
            TableName = "LPD_VoucherNumberItem";
            lr = CopyDomainTableData(transactionWork, TableName, TemplateDomainID, DomainID);
            if (lr.IsUnSuccess())
            {
                return leopardReturn.ReturnError(lr, string.Format("拷贝域数据表[{0:S}]数据失败", TableName));
            }
            TableName = "LPD_Operator";
            lr = CopyDomainTableData(transactionWork, TableName, TemplateDomainID, DomainID);
            if (lr.IsUnSuccess())
            {
                return leopardReturn.ReturnError(lr, string.Format("拷贝域数据表[{0:S}]数据失败", TableName));
            }

            TableName = "BSC_Branch";
            lr = CopyDomainTableData(transactionWork, TableName, TemplateDomainID, DomainID);
            if (lr.IsUnSuccess())
            {
                return leopardReturn.ReturnError(lr, string.Format("拷贝域数据表[{0:S}]数据失败", TableName));
            }
            TableName = "BSC_Warehouse";
            lr = CopyDomainTableData(transactionWork, TableName, TemplateDomainID, DomainID);
            if (lr.IsUnSuccess())
            {
                return leopardReturn.ReturnError(lr, string.Format("拷贝域数据表[{0:S}]数据失败", TableName));
            }
            TableName = "BSC_PriceConcessionGroup";
            lr = CopyDomainTableData(transactionWork, TableName, TemplateDomainID, DomainID);
            if (lr.IsUnSuccess())
            {
                return leopardReturn.ReturnError(lr, string.Format("拷贝域数据表[{0:S}]数据失败", TableName));
            }
            TableName = "CRM_MemberCategory";
            lr = CopyDomainTableData(transactionWork, TableName, TemplateDomainID, DomainID);
            if (lr.IsUnSuccess())
            {
                return leopardReturn.ReturnError(lr, string.Format("拷贝域数据表[{0:S}]数据失败", TableName));
            }
            TableName = "FNC_FinanceAccount";
            lr = CopyDomainTableData(transactionWork, TableName, TemplateDomainID, DomainID);
            if (lr.IsUnSuccess())
            {
                return leopardReturn.ReturnError(lr, string.Format("拷贝域数据表[{0:S}]数据失败", TableName));
            }

            // Must run after LPD_Operator has been copied. It rewrites the new domain's 'admin'
            // operator so that both OperatorNo and UserName become the given UserName ({1:S}
            // appears twice) and Password becomes the given password.
            sql="update LPD_Operator set OperatorNo='{1:S}',Password='{2:S}',UserName='{1:S}' where DomainID={0:D} and OperatorNo='admin'";
            sql = string.Format(sql, DomainID, SqlQuote(UserName), SqlQuote(Password));
            lr = transactionWork.ExecuteNonQuery(sql);
            if (lr.IsUnSuccess())
            {
                return leopardReturn.ReturnError("更新操作员失败");
            }

            // Success carries the new ID under the key "DomainID", the same key used by the early
            // return for an existing domain.
            leopardReturn.SetValue("DomainID", DomainID);
            return leopardReturn.ReturnSuccess();
        }

        /// <summary>
        /// Doubles every single quote so the value stays inside a '...' literal; for example,
        /// O'Neil becomes O''Neil. A null value stays null, and string.Format then renders it as
        /// empty text.
        /// </summary>
        private static string SqlQuote(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        private LeopardReturn CopyDomainTableData(TransactionWork transactionWork, string TableName, int FromDomainID, int ToDomainID)
        {
            LeopardReturn leopardReturn = new LeopardReturn();
            TableConfig tableConfig = EntityConfigCache.Current.GetTableConfig(TableName);
            // A table missing from EntityConfigCache is reported as an error instead of being
            // copied.
            if (tableConfig == null)
            {
                return leopardReturn.ReturnError("数据表配置不存在");
            }
            string FieldNameList = string.Empty;
            foreach (FieldConfig fieldConfig in tableConfig.FieldConfigs)
            {
                // DomainID is left out of the list because the statement below writes it as a
                // constant ahead of the list.
                if (fieldConfig.FieldName.Equals("DomainID"))
                {
                    continue;
                }
                if (!string.IsNullOrEmpty(FieldNameList)) FieldNameList += ",";
                // Field names are bare on SQL Server and wrapped in backticks otherwise, which is
                // the MySQL quoting style.
                FieldNameList += SqlKeyword.IsSqlServer ? fieldConfig.FieldName : "`" + fieldConfig.FieldName + "`";
            }
            string sql = string.Empty;
            // When the table has an identity column, that column is part of the copied list. SQL
            // Server needs IDENTITY_INSERT switched on to accept the explicit values and off again
            // afterwards; other databases skip both statements.
            if (tableConfig.IdentityFieldConfig != null && SqlKeyword.IsSqlServer) sql = "SET IDENTITY_INSERT {0:S} ON;";
            sql += "insert into {0:S} (DomainID,{3:S}) (select {2:D},{3:S} from {0:S} where DomainID={1:D});";
            if (tableConfig.IdentityFieldConfig != null && SqlKeyword.IsSqlServer) sql += "SET IDENTITY_INSERT {0:S} OFF;";
            // Example: table T with fields DomainID, ID and Name, copied from domain 1 to domain
            // 7, gives "insert into T (DomainID,ID,Name) (select 7,ID,Name from T where
            // DomainID=1);".
            sql = string.Format(sql, TableName, FromDomainID, ToDomainID, FieldNameList);
            return transactionWork.ExecuteNonQuery(sql);
        }
        #endregion

        #region 删除域

        /// <summary>
        /// Removes a domain by deleting its rows from every configured table that has a DomainID
        /// field, all inside one transaction attached to the result.
        /// </summary>
        public LeopardReturn DeleteDomain(int DomainID)
        {
            LeopardReturn leopardReturn = new LeopardReturn();
            // Domain 1 is refused; the error message calls it the template domain.
            if (DomainID == 1)
            {
                return leopardReturn.ReturnError("模板域不能删除！");
            }
            string sql;
            LeopardReturn lr;

            //启动事务
            TransactionWork transactionWork = DatabaseFactory.GetCurrent().GetTransactionWork();
            leopardReturn.SetTransactionWork(transactionWork);
            transactionWork.BeginTransition();

            // Tables are processed in the order EntityConfigCache lists them, and tables without a
            // DomainID field are skipped. The first failed delete returns with that table's name,
            // and the tables after it are not processed.
            foreach (TableConfig tableConfig in EntityConfigCache.Current.TableConfigs)
            {
                if (tableConfig.GetFieldConfig("DomainID") == null)
                {
                    continue;
                }
                sql = string.Format("delete from {0:S} where DomainID={1:D}", tableConfig.TableName, DomainID);
                lr = transactionWork.ExecuteNonQuery(sql);
                if (lr.IsUnSuccess())
                {
                    return leopardReturn.ReturnError(string.Format("删除数据表[{0:S}]失败", tableConfig.TableName));
                }
            }

            return leopardReturn.ReturnSuccess();
        }
       
        #endregion

        #region 查询域列表

        /// <summary>
        /// Counts every row of LPD_Domain, whatever its Status.
        /// </summary>
        public static LeopardReturn QueryDomainCount()
        {
            string sql = "select count(*) from LPD_Domain";
            return DatabaseFactory.GetCurrent().ExecuteScalar(sql);
        }

        /// <summary>
        /// Returns one page of domain rows with the newest CreateTime first. StartIndex and
        /// MaxCount are passed straight to GetDataTable for paging.
        /// </summary>
        public static LeopardReturn QueryDomainList(int StartIndex, int MaxCount)
        {
            string sql = "select * from LPD_Domain order by CreateTime desc";
            return DatabaseFactory.GetCurrent().GetDataTable(sql, StartIndex, MaxCount);
        }

        #endregion
    }
}
