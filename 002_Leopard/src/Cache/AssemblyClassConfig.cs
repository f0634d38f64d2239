/*
 * Loads the class-to-assembly mapping into a static table keyed by the trimmed AssemblyClassName,
 * storing each whole DataRow as the value. The table is built fresh and replaces the static field
 * only after a successful query, so a failed reload keeps the previous mapping.
 */
using System.Collections;
using System.Data;
using Leopard.Data;
using Leopard.Util;

namespace Leopard.Cache
{
    /// <summary>
    /// 程序集类封装信息(LPD_AssemblyClass)
    /// </summary>
    public class AssemblyClassConfig
    {
        /// <summary>
        /// 类封装信息列表(类名 -> 记录行: AssemblyClassName,NameSpace,DllName)
        /// </summary>
        private static Hashtable m_AssemblyClassList = new Hashtable();

        /// <summary>
        /// 载入类封装信息
        /// </summary>
        /// <returns></returns>
        public static LeopardReturn LoadConfig()
        {
            LeopardReturn ret = new LeopardReturn();

            LeopardReturn queryRet = LeopardFactory.GetLeopardImpl().QueryAssemblyClasses();
            if (queryRet.IsUnSuccess())
                return ret.ReturnError(queryRet, "查询程序集类失败");

            Hashtable assemblyClassList = new Hashtable();
            foreach (DataRow row in queryRet.ReturnTable.Rows)
            {
                string assemblyClassName = row["AssemblyClassName"].ToString().Trim();
                if (assemblyClassList.ContainsKey(assemblyClassName))
                {
                    // A duplicate name is logged, and the later row wins because the assignment
                    // below still runs.
                    LeopardLog.Error(string.Format("程序集类[{0:S}]已经存在", assemblyClassName));
                }
                assemblyClassList[assemblyClassName] = row;
            }
            m_AssemblyClassList = assemblyClassList;

            return ret.ReturnSuccess();
        }
    }
}
