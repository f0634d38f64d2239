// Stand-in for SQL-DMO (SQLDMO, SQL Server's COM object model), which UpdateHelper.GetTableScript uses to
// script a table's CREATE statement. SQL Server can't run here: the stand-in scripts the table from the
// database Leopard is connected to (DatabaseFactory.GetCurrent(), MariaDB: SHOW CREATE TABLE), whatever
// server, database and owner names are passed, and ends each script with a "GO" line as SQL-DMO does.
using System.Data;
using Leopard.Data;

namespace SQLDMO
{
    public enum SQLDMO_SCRIPT_TYPE { SQLDMOScript_Default = 4 }

    public enum SQLDMO_SCRIPT2_TYPE { SQLDMOScript2_Default = 0 }

    /// <summary>
    /// 数据库服务器
    /// </summary>
    public class SQLServer
    {
        public Databases Databases = new Databases();

        public void Connect(string serverName, string login, string password)
        {
        }

        public void DisConnect()
        {
        }
    }

    public class SQLServerClass : SQLServer
    {
    }

    public class Databases
    {
        public _Database Item(string name, string owner)
        {
            return new _Database();
        }
    }

    /// <summary>
    /// 数据库
    /// </summary>
    public class _Database
    {
        public Tables Tables = new Tables();
    }

    public class Tables
    {
        public _Table Item(string name, string owner)
        {
            return new _Table(name);
        }
    }

    /// <summary>
    /// 数据表
    /// </summary>
    public class _Table
    {
        private string m_Name;

        public _Table(string name)
        {
            m_Name = name;
        }

        /// <summary>
        /// 生成建表语句，以GO行结束
        /// </summary>
        public string Script(SQLDMO_SCRIPT_TYPE scriptType, object scriptFilePath, object newName, SQLDMO_SCRIPT2_TYPE script2Type)
        {
            DataTable dt;
            LeopardReturn ret = DatabaseFactory.GetCurrent().GetDataTable("SHOW CREATE TABLE `" + m_Name.Replace("`", "``") + "`", out dt);
            if (ret.IsUnSuccess())
                throw new System.Exception(ret.ReturnMessage);
            return dt.Rows[0][1] + "\r\nGO\r\n";
        }
    }
}
