using System;
using System.Collections;

namespace SolroTia.PSIF.Core
{
    /// <summary>
    /// 数据清理配置(DataClearConfig.xml 中的一组清理语句)
    /// </summary>
    public class TDataClearConfig
    {
        /// <summary>
        /// 清理组编号(Business/CRM/Basic/System)
        /// </summary>
        public string Code;
        /// <summary>
        /// 说明
        /// </summary>
        public string Remark;
        /// <summary>
        /// 清理语句列表(TDataClearConfigItem)
        /// </summary>
        public ArrayList Items;
    }
}
