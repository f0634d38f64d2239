/*
 * Lists the database system kinds that managers are configured for.
 */
namespace Leopard.Data
{
    /// <summary>
    /// 数据库管理系统类型
    /// </summary>
    public enum EDBMS
    {
        SqlServer,
        MySql,
        SQLite,
        Access,
        MSSQL,
        SQLSERVER
    }
}
