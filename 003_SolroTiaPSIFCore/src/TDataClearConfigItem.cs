using System;

namespace SolroTia.PSIF.Core
{
    /// <summary>
    /// 数据清理配置项(一条清理语句)
    /// </summary>
    public class TDataClearConfigItem
    {
        /// <summary>
        /// 清理SQL语句(执行时追加 DomainID 条件)
        /// </summary>
        public string Sql;
        /// <summary>
        /// 说明
        /// </summary>
        public string Remark;
    }
}
