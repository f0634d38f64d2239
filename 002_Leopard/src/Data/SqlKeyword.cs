using Leopard.Cache;

namespace Leopard.Data
{
    /// <summary>
    /// 不同数据库的SQL关键字
    /// </summary>
    public class SqlKeyword
    {
        /// <summary>
        /// 参数前缀
        /// </summary>
        public const string ParameterPrefix = "@";
        /// <summary>
        /// 域标识字段
        /// </summary>
        public const string DomainID = "DomainID";
        /// <summary>
        /// 是否SqlServer
        /// </summary>
        public static bool IsSqlServer
        {
            get { return LeopardConfigs.DBMS == EDBMS.SqlServer; }
        }
        /// <summary>
        /// 空值替换函数
        /// </summary>
        public static string IsNull
        {
            get { return IsSqlServer ? "isnull" : "ifnull"; }
        }
        /// <summary>
        /// 截取字符串函数
        /// </summary>
        public static string SubString
        {
            get { return LeopardConfigs.DBMS == EDBMS.SQLite ? "substr" : "substring"; }
        }
    }
}
