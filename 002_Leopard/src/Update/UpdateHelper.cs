/*
 * Writes SQL Server script files from text input files. GenerateCreateTableSqls reads table names,
 * one per line, and appends each table's CREATE script, fetched through SQLDMO by GetTableScript
 * with connection settings from LeopardConfigs. GenerateInsertSqls reads "TableName,SELECT ..."
 * lines, runs each query through DatabaseFactory.GetCurrent() and writes one INSERT statement per
 * result row. Both report through LeopardReturn, with codes for missing, empty or malformed input
 * and ReturnSuccess when every line is processed.
 */
using System;
using System.IO;
using System.Data;
using System.Text;

using System.Data.SqlClient;
using Newtonsoft.Json;
using Leopard;
using Leopard.Cache;
using Leopard.Data;

namespace Leopard.Update
{
    public class UpdateHelper
    {
        public UpdateHelper()
        {
        }

        /// <summary>
        /// 生成建表语句
        /// </summary>
        /// <param name="CreateTableSourceFilePath">建表数据源文件路径</param>
        /// <param name="CreateTableTargetFilePath">目标Sql文件路径</param>
        /// <returns></returns>
        public LeopardReturn GenerateCreateTableSqls(string CreateTableSourceFilePath, string CreateTableTargetFilePath)
        {
            LeopardReturn result = new LeopardReturn();
            //检查建表数据源文件 是否存在
            if (!File.Exists(CreateTableSourceFilePath))
            {
                // Code 0001 means the source file is missing; nothing is created at the target
                // path in this case.
                result.ReturnCode = "0001";
                result.ReturnMessage = "创建数据表源文件没有找到！";
                return result;
            }
            //打开源数据文件
            String[] createTables = File.ReadAllLines(CreateTableSourceFilePath, Encoding.Default);
            //检查建表数据源文件 是否为空
            if (createTables.Length == 0)
            {
                // Only a file with no lines at all gives 0002; blank lines still count and are
                // passed on as table names.
                result.ReturnCode = "0002";
                result.ReturnMessage = "没有需要创建的数据表！";
                return result;
            }

            // Connection settings are read once here and reused for every table, but
            // GetTableScript still opens and closes its own connection per table.
            string dbServerName = LeopardConfigs.SqlServerServerName;
            string dbDataBaseName = LeopardConfigs.SqlServerDatabaseName;
            string dbLoginName = LeopardConfigs.SqlServerUserName;
            string dbPassword = LeopardConfigs.SqlServerPassword;


            //创建 生成建表语句的目标文件路径
            FileStream fsTargetFile = new FileStream(CreateTableTargetFilePath,FileMode.Create);            
            // FileMode.Create truncates an existing target file, so each run replaces earlier
            // output.
            StreamWriter swTargetFile = new StreamWriter(fsTargetFile,Encoding.Default);
            string createTable;
            foreach (string createTableName in createTables)
            {
                // Each line is used unchanged as the table name, and scripts are appended with
                // Write, so no separator is added between them.
                createTable = GetTableScript(dbServerName, dbDataBaseName, dbLoginName, dbPassword, createTableName);
                swTargetFile.Write(createTable);
            }

            // Flush before Close so buffered text reaches the file.
            swTargetFile.Flush();
            swTargetFile.Close();
            fsTargetFile.Close();
            return result.ReturnSuccess();
        }

        /// <summary>
        /// 根据表的查询语句，生成插入数据的SQL语句。
        /// </summary>
        /// <param name="SelectSqlFilePath"></param>
        /// <param name="InsertSqlFilePath"></param>
        /// <returns></returns>
        public LeopardReturn GenerateInsertSqls(string SelectSqlFilePath, string InsertSqlFilePath)
        {
            LeopardReturn result = new LeopardReturn();
            //Sql查询 源.文件是否存在
            if (!File.Exists(SelectSqlFilePath))
            {
                // A missing file returns 0001 with an empty message, and an empty file below
                // returns the same code.
                result.ReturnCode = "0001";
                result.ReturnMessage = "";
                return result;
            }
            //打开源数据文件
            String[] selectSqls = File.ReadAllLines(SelectSqlFilePath);
            //检查查询语句源文件 是否为空
            if (selectSqls.Length == 0)
            {
                result.ReturnCode = "0001";                
                return result;
            }
            //组合一个插入表语句的查询。
            LeopardReturn ret;
            string insertStatement = string.Empty;
            DataTable selectDataTable;

            //创建 生成插入语句的目标文件路径
            FileStream fsTargetFile = new FileStream(InsertSqlFilePath, FileMode.Create);
            StreamWriter swTargetFile = new StreamWriter(fsTargetFile, Encoding.Default);
            foreach (string selectSql in selectSqls)
            {
                // Text before the first comma names the target table and the rest is the query,
                // e.g. "Users,select Id,Name from Users" gives commaIndex 5, table "Users", query
                // "select Id,Name from Users".
                int commaIndex = selectSql.IndexOf(',');
                // A line with no comma (-1) or a leading comma (0) stops with 0003; INSERT lines
                // already written for earlier lines stay in the file.
                if (!(commaIndex > 0))
                {
                    swTargetFile.Close();
                    result.ReturnCode = "0003";
                    return result;
                }

                string fillTableName = selectSql.Substring(0, commaIndex);
                string selectOnlySql = selectSql.Substring(commaIndex + 1);

                //根据sql语句，生成DataTable
                ret = DatabaseFactory.GetCurrent().GetDataTable(selectOnlySql, out selectDataTable);
                // A failed query copies its error into the result and stops at that line.
                if (ret.IsUnSuccess())
                {
                    swTargetFile.Close();
                    result.SetError(ret);
                    return result;
                }

                // Column names are joined in result order, and the values loop uses the same order
                // so the two lists line up.
                string columnsNames = string.Empty;
                foreach (DataColumn dataColumn in selectDataTable.Columns)
                {
                    if (columnsNames != string.Empty) columnsNames += ",";
                    columnsNames += dataColumn.ColumnName;
                }
                
                // A query that returns no rows writes nothing for its table.
                foreach (DataRow dataRow in selectDataTable.Rows)
                {
                    string values = string.Empty;
                    foreach (DataColumn dataColumn in selectDataTable.Columns)
                    {
                        if (values != string.Empty) values += ",";
                        // Database nulls become the NULL literal; strings and DateTimes are quoted
                        // with single quotes doubled, e.g. O'Brien becomes 'O''Brien'; other types
                        // use ToString unquoted.
                        if (dataRow.IsNull(dataColumn))
                        {
                            values += "NULL";
                        }
                        else if (dataColumn.DataType == typeof(string) || dataColumn.DataType == typeof(DateTime))
                        {
                            values += "'" + dataRow[dataColumn].ToString().Replace("'", "''") + "'";
                        }
                        else
                        {
                            values += dataRow[dataColumn].ToString();
                        }
                    }
                    // One statement per row, written on its own line.
                    insertStatement =string.Format("insert into {0:S} ({1:S}) values ({2:S})", fillTableName, columnsNames, values);
                    swTargetFile.WriteLine(insertStatement);
                }

            }
           
            swTargetFile.Flush();
            swTargetFile.Close();
            fsTargetFile.Close();
            return result.ReturnSuccess();
        }
        
        /// <summary>
        /// Connects through the SQLDMO COM library, looks up the database and the table under owner
        /// dbo, scripts it with default options and disconnects. Null arguments are replaced by
        /// empty strings before use.
        /// </summary>
        public static string GetTableScript(string server, string database, string username, string password,
                         string table)
        {
            SQLDMO.SQLServer srv = new SQLDMO.SQLServerClass();
            srv.Connect(server ?? "", username ?? "", password ?? "");
            SQLDMO._Database db = srv.Databases.Item(database ?? "", "owner");
            SQLDMO._Table tbl = db.Tables.Item(table ?? "", "dbo");
            string script = tbl.Script(SQLDMO.SQLDMO_SCRIPT_TYPE.SQLDMOScript_Default, null, null, SQLDMO.SQLDMO_SCRIPT2_TYPE.SQLDMOScript2_Default);
            srv.DisConnect();
            return script;
        }
    }
}
