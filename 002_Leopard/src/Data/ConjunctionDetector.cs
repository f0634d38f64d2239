/*
 * Checks before a delete whether a value is still referenced elsewhere. The caller sets one source
 * field name and value, registers any number of table and column targets, then calls Run. Run
 * issues one count query per target in the order they were added and stops at the first query
 * failure or nonzero count, so later targets are not queried. EntityConfigCache decides whether a
 * query is narrowed to the current domain and how the table is named in the message.
 */
using System.Collections;

using Leopard.Cache;

namespace Leopard.Data
{
    /// <summary>
    /// 数据关联性检测器:删除记录前检查源字段的值是否仍被其它表引用
    /// </summary>
    public class ConjunctionDetector
    {
        /// <summary>
        /// 源字段名
        /// </summary>
        private string m_SourceFieldName;

        /// <summary>
        /// 源字段值
        /// </summary>
        private object m_SourceFieldValue;

        /// <summary>
        /// 目标项集合(每项为{表名,字段名})
        /// </summary>
        private ArrayList m_TargetItems = new ArrayList();

        /// <summary>
        /// 设置源字段
        /// </summary>
        /// <param name="FieldName">字段名</param>
        /// <param name="FieldValue">字段值</param>
        public void AddSourceField(string FieldName, object FieldValue)
        {
            // Calling this again replaces the earlier source, because only one source field is
            // kept.
            m_SourceFieldName = FieldName;
            m_SourceFieldValue = FieldValue;
        }

        /// <summary>
        /// 添加引用源字段的目标表字段
        /// </summary>
        /// <param name="TableName">表名</param>
        /// <param name="FieldName">字段名</param>
        public void AddTargetItem(string TableName, string FieldName)
        {
            m_TargetItems.Add(new string[] { TableName, FieldName });
        }

        /// <summary>
        /// 执行检测:任一目标表中存在引用源字段值的记录(启用域的表只查当前域)即返回失败
        /// </summary>
        /// <returns>检测结果</returns>
        public LeopardReturn Run()
        {
            LeopardReturn r;
            LeopardReturn ret = new LeopardReturn();

            // Without a source field no query can be built, so Run fails before touching any
            // target.
            if (string.IsNullOrEmpty(m_SourceFieldName))
                return ret.ReturnError("未设置关联检测的源字段");

            // With no targets registered the loop is skipped and Run reports success.
            foreach (string[] targetItem in m_TargetItems)
            {
                string tableName = targetItem[0];
                string fieldName = targetItem[1];

                Hashtable parameters = new Hashtable();
                // The parameter is keyed by the source field name. For example, source Code with
                // target (Orders, ItemCode) gives: select count(*) from Orders where
                // ItemCode=@Code.
                parameters[m_SourceFieldName] = m_SourceFieldValue;
                string sql = string.Format("select count(*) from {0:S} where {1:S}=@{2:S}", tableName, fieldName, m_SourceFieldName);

                TableConfig tableConfig = EntityConfigCache.Current.GetTableConfig(tableName);
                if (tableConfig != null && tableConfig.DomainEnabled)
                {
                    sql += " and DomainID=@DomainID";
                    parameters["DomainID"] = LeopardFactory.GetDomainID();
                }

                r = DatabaseFactory.GetCurrent().ExecuteScalar(sql, parameters);
                if (r.IsUnSuccess())
                    return ret.ReturnError(r, string.Format("检查表[{0:S}]的关联数据失败", tableName));

                if (r.GetIntValue() > 0)
                {
                    // The configured table text is preferred for the message, falling back to the
                    // raw table name.
                    string tableText = (tableConfig != null && !string.IsNullOrEmpty(tableConfig.TableText)) ? tableConfig.TableText : tableName;
                    return ret.ReturnError(string.Format("{0:S}[{1}]已被[{2:S}]引用,不能删除", m_SourceFieldName, m_SourceFieldValue, tableText));
                }
            }

            return ret.ReturnSuccess();
        }
    }
}
