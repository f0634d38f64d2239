/*
 * Process-wide registry of TableConfig objects keyed by table name, shared through the static
 * Current instance; adding a config under an existing name replaces the old one.
 */
using System.Collections;

namespace Leopard.Data
{
    /// <summary>
    /// 实体配置缓存
    /// </summary>
    public class EntityConfigCache
    {
        /// <summary>
        /// 当前实体配置缓存
        /// </summary>
        public static readonly EntityConfigCache Current = new EntityConfigCache();
        /// <summary>
        /// 数据表配置(按表名)
        /// </summary>
        protected Hashtable m_TableConfigs = new Hashtable();

        /// <summary>
        /// 数据表配置集合
        /// </summary>
        public ICollection TableConfigs
        {
            get { return m_TableConfigs.Values; }
        }
        /// <summary>
        /// 增加(替换)数据表配置
        /// </summary>
        public void AddTableConfig(TableConfig tableConfig)
        {
            lock (m_TableConfigs)
            {
                // Writes are serialized by locking the hashtable; GetTableConfig reads without a
                // lock.
                m_TableConfigs[tableConfig.TableName] = tableConfig;
            }
        }
        /// <summary>
        /// 获取数据表配置
        /// </summary>
        public TableConfig GetTableConfig(string tableName)
        {
            // An unknown name returns null rather than throwing.
            return m_TableConfigs[tableName] as TableConfig;
        }
    }
}
