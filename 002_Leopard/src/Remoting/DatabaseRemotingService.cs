/*
 * Answers remote database requests by method name: Call dispatches "GetDataTable" or "ExistEntity"
 * and returns an error result for any other name. Both handlers read their inputs from the request
 * field list and check the table name and each field name with IsValidIdentifier. They then build
 * a SQL statement with named parameters in the WHERE clause and run it through the manager
 * registered as "Current" in DatabaseFactory. GetDataTable adds the resulting table to the
 * response list; ExistEntity returns the scalar count as its result value.
 */
using System.Collections;
using System.Text.RegularExpressions;

namespace Leopard.Remoting
{
    /// <summary>
    /// 数据库远程服务类
    /// </summary>
    public class DatabaseRemotingService
    {/// <summary>
     /// 通过远程方式调用服务
     /// </summary>
     /// <param name="MethodName">调用的方法名称</param>
     /// <param name="RequestFields">请求参数</param>
     /// <param name="ResponseFields">返回参数，不包含Return的字段</param>
     /// <returns>调用结果</returns>
        public static Data.LeopardReturn Call(string MethodName,
            ArrayList RequestFields,
            ArrayList ResponseFields)
        {
            //方法名称
            if (MethodName == "GetDataTable")
            {
                // The dispatch is an exact, case-sensitive string comparison, so "getdatatable"
                // falls through to the error branch.
                return (GetDataTable(
                    RequestFields,
                    ResponseFields));
            }
            else if (MethodName == "ExistEntity")
            {
                return (ExistEntity(
                    RequestFields,
                    ResponseFields));
            }
            else
            {
                //不存在该方法
                return (Data.LeopardReturn.ReturnNewError(string.Format(
                    "方法名称[{0:S}]未定义", MethodName)));
            }
        }

        /// <summary>
        /// 获取数据表
        /// </summary>
        /// <param name="RequestFields">请求参数</param>
        /// <param name="ResponseFields">返回参数</param>
        /// <returns>调用结果</returns>
        public static Data.LeopardReturn GetDataTable(ArrayList RequestFields,
            ArrayList ResponseFields)
        {
            //声明变量
            Data.LeopardReturn Return;
            Data.LeopardReturn Result = new Data.LeopardReturn();
            System.Data.DataTable dt;
            string sql;
            string ls_where = string.Empty;
            string ls_Filters = string.Empty;
            //获取输入参数
            ArrayList SelectFieldNameList = (ArrayList)LeopardRemotingField.GetFieldValue(
                RequestFields,
                "SelectFieldNameList");
            ArrayList WhereFieldNameList = (ArrayList)LeopardRemotingField.GetFieldValue(
                RequestFields,
                "WhereFieldNameList");
            string OrderByString = (string)LeopardRemotingField.GetFieldValue(
                RequestFields,
                "OrderBy");
            string TableName = (string)LeopardRemotingField.GetFieldValue(
                RequestFields,
                "TableName");
            // ParameterList goes unchanged to the database manager; its values supply the
            // parameters named in the WHERE clause built below.
            Hashtable ParameterList = (Hashtable)LeopardRemotingField.GetFieldValue(
                RequestFields,
                "ParameterList");
            //遍历结果集字段名
            if (!IsValidIdentifier(TableName))
                return (Data.LeopardReturn.ReturnNewError(string.Format("表名称[{0:S}]无效", TableName)));
            // Each select field is validated before it is appended, so the first bad name returns
            // an error and no query is sent; ["Id","Name"] becomes "Id,Name" and the statement
            // "select Id,Name from T".
            foreach (object ItemFieldObject in SelectFieldNameList)
            {
                string NameString = (string)ItemFieldObject;
                if (!IsValidIdentifier(NameString))
                    return (Data.LeopardReturn.ReturnNewError(string.Format("字段名称[{0:S}]无效", NameString)));
                if (ls_Filters.Length > 0)
                    ls_Filters += ",";
                ls_Filters += NameString;
            }
            //拼接语句
            sql = string.Format("select {0} from {1}", ls_Filters, TableName);
            //遍历含参过滤条件
            foreach (object ItemFieldObject in WhereFieldNameList)
            {
                string NameString = (string)ItemFieldObject;
                if (!IsValidIdentifier(NameString))
                    return (Data.LeopardReturn.ReturnNewError(string.Format("字段名称[{0:S}]无效", NameString)));
                if (ls_where.Length > 0)
                    ls_where += " and ";
                // Each WHERE field is compared against a parameter whose name is
                // SqlKeyword.ParameterPrefix followed by the field name, so fields Age and Name
                // give "Age=<prefix>Age and Name=<prefix>Name", with their values taken from
                // ParameterList.
                ls_where += string.Format("{0:S}={1:S}{0:S}", NameString,
                    Data.SqlKeyword.ParameterPrefix);
            }
            //如果存在过滤条件
            if (!string.IsNullOrEmpty(ls_where))
                sql += " where " + ls_where;
            //如果需要排序
            if (!string.IsNullOrEmpty(OrderByString))
            {
                // ORDER BY text is accepted only as a comma-separated list of names made of word
                // characters, dots and brackets, each optionally followed by asc or desc in any
                // case; "Name desc, [Id]" passes, and anything containing quotes, semicolons or
                // parentheses returns an error before the query runs.
                if (!Regex.IsMatch(OrderByString, @"^\s*[\w.\[\]]+(\s+(asc|desc))?(\s*,\s*[\w.\[\]]+(\s+(asc|desc))?)*\s*\z", RegexOptions.IgnoreCase))
                    return (Data.LeopardReturn.ReturnNewError(string.Format("排序字段[{0:S}]无效", OrderByString)));
                sql += " order by " + OrderByString;
            }
            //查询数据库得到结果
            Return = Data.DatabaseFactory.GetCurrent().GetDataTable(sql, ParameterList, out dt);
            //失败返回
            if (Return.IsUnSuccess())
            {
                // The underlying failure is wrapped with a message and passed back, and nothing is
                // added to ResponseFields.
                return (Result.ReturnError(Return, "执行查询语句失败"));
            }
            //保存到返回参数内
            ResponseFields.Add(new LeopardRemotingField("ReturnTable", dt, false));
            //返回结果
            return (Result.ReturnSuccess());
        }
        /// <summary>
        /// 数据实体是否存在
        /// </summary>
        /// <param name="RequestFields">请求参数</param>
        /// <param name="ResponseFields">返回参数</param>
        /// <returns>调用结果</returns>
        public static Data.LeopardReturn ExistEntity(ArrayList RequestFields,
            ArrayList ResponseFields)
        {
            //声明变量
            Data.LeopardReturn Return;
            Data.LeopardReturn Result = new Data.LeopardReturn();
            string sql;
            string WhereSQL = string.Empty;
            //获取输入参数
            ArrayList WhereFieldNameList = (ArrayList)LeopardRemotingField.GetFieldValue(
                RequestFields,
                "WhereFieldNameList");
            string TableName = (string)LeopardRemotingField.GetFieldValue(
                RequestFields,
                "TableName");
            Hashtable ParameterList = (Hashtable)LeopardRemotingField.GetFieldValue(
                RequestFields,
                "ParameterList");
            //遍历含参过滤条件
            if (!IsValidIdentifier(TableName))
                return (Data.LeopardReturn.ReturnNewError(string.Format("表名称[{0:S}]无效", TableName)));
            // Uses the same identifier check and parameter naming as GetDataTable, with the
            // conditions joined by "and".
            foreach (string NameString in WhereFieldNameList)
            {
                if (!IsValidIdentifier(NameString))
                    return (Data.LeopardReturn.ReturnNewError(string.Format("字段名称[{0:S}]无效", NameString)));
                if (WhereSQL.Length > 0)
                    WhereSQL += " and ";
                WhereSQL += string.Format("{0:S}={1:S}{0:S}", NameString,
                    Data.SqlKeyword.ParameterPrefix);
            }
            //拼接语句
            sql = string.Format("select count(*) from {0} where {1}", TableName, WhereSQL);
            //查询数据库得到结果
            Return = Data.DatabaseFactory.GetCurrent().ExecuteScalar(sql, ParameterList);
            //失败返回
            if (Return.IsUnSuccess())
            {
                return (Result.ReturnError(Return, "执行查询语句失败"));
            }
            // The count(*) value from ExecuteScalar is copied into this call's own result, so the
            // caller reads it from ReturnValue.
            Result.ReturnValue = Return.ReturnValue;
            //返回结果
            return (Result.ReturnSuccess());
        }

        private static bool IsValidIdentifier(string Name)
        {
            // A null name fails; otherwise the whole string must be one or more word characters,
            // dots, square brackets or asterisks, with \z blocking a trailing newline, so
            // "dbo.[User]" and "*" pass but an empty string, a space or a comma fails.
            return (Name != null && Regex.IsMatch(Name, @"^[\w.\[\]*]+\z"));
        }
    }
}
