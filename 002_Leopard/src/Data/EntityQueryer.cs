/*
 * Builds and runs a select against one table described by a TableConfig from EntityConfigCache,
 * then turns each result row into an entity created through reflection. Callers set the table
 * (through the constructor or Init), then optionally add equality filters on configured fields, a
 * field list read according to QueryPolicy, and OrderBy. After that they call Query, whose results
 * stay in EntityList until the next Query or Reset. The query runs through the remoting service
 * when that mode is on. Otherwise it runs locally through a TransactionWork, a given
 * DatabaseManager or the current database, tried in that order. Each column value is coerced by
 * its configured field type before SetDbValue.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using Leopard.Cache;
using Leopard.Util;

namespace Leopard.Data
{
    public class EntityQueryer
    {//实体对象查询器
        //成员变量
        protected Hashtable m_Filters;             //过滤器集合
        /// <summary>
        /// Decides which configured fields Query selects; the identity and primary-key fields are
        /// added afterwards regardless of policy.
        /// </summary>
        protected EQueryPolicy m_QueryPolicy;            //查询策略类型
        /// <summary>
        /// Used only by the SetSelect and SetNotSelect policies. AddFieldName does not check for
        /// repeats, so a name can appear more than once.
        /// </summary>
        protected ArrayList m_FieldNameList;        //字段名称列表
        /// <summary>
        /// Filled by Query with BaseEntity objects; Query clears it at the start of each call.
        /// </summary>
        protected ArrayList m_EntityList;           //实体对象列表

        /// <summary>
        /// Used to find the entity class and to Init each entity. The SQL itself uses
        /// m_TableConfig.TableName instead.
        /// </summary>
        protected string m_TableName;          //使用的表名称
        protected TableConfig m_TableConfig;        //使用的表配置
        /// <summary>
        /// Inserted into the SQL text exactly as given, after "order by".
        /// </summary>
        protected string m_OrderBy;            //排序条件

        //属性
        public ArrayList EntityList
        {
            get { return m_EntityList; }
        }
        public EQueryPolicy QueryPolicy
        {
            get { return m_QueryPolicy; }
            set { m_QueryPolicy = value; }
        }
        public int EntityCount
        {
            get { return m_EntityList.Count; }
        }
        public string OrderBy
        {
            get { return m_OrderBy; }
            set { m_OrderBy = value; }
        }
        public Hashtable Filters
        {
            get { return m_Filters; }
        }

        /// <summary>
        /// Without a table, m_TableConfig stays null, so AddFilter and AddFieldName return false
        /// until Init is called.
        /// </summary>
        public EntityQueryer()
        {
            InitBase();
        }
        public EntityQueryer(string tableName)
        {
            InitBase();
            Init(tableName);
        }

        private void InitBase()
        {//初始化基础数据对象
            m_Filters = new Hashtable();
            m_FieldNameList = new ArrayList();
            m_EntityList = new ArrayList();
            m_QueryPolicy = EQueryPolicy.Default;
            m_OrderBy = string.Empty;
        }

        /// <summary>
        /// Reset runs after the table is set, so Init discards earlier filters, field names,
        /// results, policy and ordering but keeps the new table. If no configuration exists for the
        /// name, m_TableConfig is null and Query throws when it reads m_TableConfig.DllName.
        /// </summary>
        public bool Init(string tableName)
        {//初始化数据集信息，设置要查询的表
            m_TableName = tableName;
            m_TableConfig = EntityConfigCache.Current.GetTableConfig(tableName);
            Reset();
            return true;
        }

        /// <summary>
        /// Creates new collections rather than clearing the old ones, so a Filters or EntityList
        /// reference taken earlier keeps its old contents. QueryPolicy and OrderBy also go back to
        /// their defaults.
        /// </summary>
        public void Reset()
        {//重置
            InitBase();
        }

        public BaseEntity GetEntity(int index)
        {//获取实体对象
            // An index past the end gives null, but a negative index reaches ArrayList and throws.
            return index < EntityCount ? (BaseEntity)EntityList[index] : null;
        }

        /// <summary>
        /// Only names that are configured fields of the table are accepted. A repeated key
        /// overwrites its earlier value.
        /// </summary>
        public bool AddFilter(string filterKey, object filterValue)
        {//添加过滤器
            if (m_TableConfig == null) { return false; }

            FieldConfig vFieldConfig = m_TableConfig.GetFieldConfig(filterKey);
            if (vFieldConfig == null) { return false; }

            m_Filters[filterKey] = filterValue;
            return true;
        }

        /// <summary>
        /// A null table counts as success. Otherwise it stops at the first invalid key, and keys
        /// already added stay in place; Hashtable enumeration order is not defined.
        /// </summary>
        public bool AddFilters(Hashtable filters)
        {//添加过滤器
            if (filters == null) { return true; }

            foreach (string vFilterKey in filters.Keys)
            {
                if (!AddFilter(vFilterKey, filters[vFilterKey])) return false;
            }

            return true;
        }

        /// <summary>
        /// Returns false only when no table is set; removing a key that is not present still
        /// returns true.
        /// </summary>
        public bool RemoveFilter(string filterKey)
        {//删除过滤器
            if (m_TableConfig == null) { return false; }

            if (m_Filters.Contains(filterKey))
            {
                m_Filters.Remove(filterKey);
            }

            return true;
        }

        public void ClearFilters()
        {//清空过滤器
            m_Filters.Clear();
        }

        public bool AddFieldName(string fieldName)
        {//添加字段名称
            if (m_TableConfig == null) { return false; }

            FieldConfig vFieldConfig = m_TableConfig.GetFieldConfig(fieldName);
            if (vFieldConfig == null) { return false; }

            m_FieldNameList.Add(fieldName);
            return true;
        }

        public bool AddFieldNameList(ArrayList fieldNameList)
        {//添加字段名称
            if (fieldNameList == null) { return true; }

            foreach (string vFieldName in fieldNameList)
            {
                if (!AddFieldName(vFieldName)) return false;
            }

            return true;
        }

        public bool RemoveFieldName(string fieldName)
        {//删除字段名称
            if (m_TableConfig == null) { return false; }

            if (m_FieldNameList.Contains(fieldName))
            {
                m_FieldNameList.Remove(fieldName);
            }
            return true;
        }

        public void ClearFieldNameList()
        {//清空字段名称
            m_FieldNameList.Clear();
        }

        public LeopardReturn Query()
        {
            return Query(null, null);
        }

        public LeopardReturn Query(TransactionWork transactionWork)
        {
            return Query(null, transactionWork);
        }

        /// <summary>
        /// With remoting enabled, databaseManager is ignored and a non-null transactionWork is
        /// refused. Locally, a transaction takes precedence over the given manager, and the given
        /// manager over the current database.
        /// </summary>
        public LeopardReturn Query(DatabaseManager databaseManager, TransactionWork transactionWork)
        {//查询数据
            DataTable vTable = null;
            Type vEntityType = null;
            string vStrSelectField = string.Empty;
            string vStrWhere = string.Empty;
            string vStrOrderby = string.Empty;
            Hashtable vParameterList = new Hashtable();
            ArrayList vSelectFieldNameList = new ArrayList();
            ArrayList vWhereFieldNameList = new ArrayList();

            LeopardReturn vReturnInner;
            LeopardReturn vReturnOuter = new LeopardReturn();

            //1拼接要查询的列的字段
            m_EntityList.Clear();
            // The entity class is located by the configured DLL and namespace and by a class name
            // equal to m_TableName.
            vReturnInner = AssemblyUtil.GetClassType(m_TableConfig.DllName, m_TableConfig.NameSpace, m_TableName, out vEntityType);
            if (vReturnInner.IsUnSuccess()) return vReturnOuter.ReturnError(vReturnInner, "获取实体类型失败");

            // Default selects every field not marked lazy-load, and All selects every field.
            // SetSelect keeps only the listed fields, while SetNotSelect drops the listed ones and
            // lazy-load fields too. Selected fields always follow configuration order, not the
            // order of m_FieldNameList.
            switch (m_QueryPolicy)
            {
                case EQueryPolicy.Default:
                    foreach (FieldConfig vFieldConfig in m_TableConfig.FieldConfigs)
                    {
                        if (vFieldConfig.IsLazyLoad) continue;
                        vSelectFieldNameList.Add(vFieldConfig.FieldName);
                    }
                    break;
                case EQueryPolicy.All:
                    foreach (FieldConfig vFieldConfig in m_TableConfig.FieldConfigs)
                    {
                        vSelectFieldNameList.Add(vFieldConfig.FieldName);
                    }
                    break;
                case EQueryPolicy.SetSelect:
                    foreach (FieldConfig vFieldConfig in m_TableConfig.FieldConfigs)
                    {
                        if (m_FieldNameList.Contains(vFieldConfig.FieldName))
                        {
                            vSelectFieldNameList.Add(vFieldConfig.FieldName);
                        }
                    }
                    break;
                case EQueryPolicy.SetNotSelect:
                    foreach (FieldConfig vFieldConfig in m_TableConfig.FieldConfigs)
                    {
                        if (m_FieldNameList.Contains(vFieldConfig.FieldName) || vFieldConfig.IsLazyLoad) continue;
                        vSelectFieldNameList.Add(vFieldConfig.FieldName);
                    }
                    break;
            }
            //1.1检测这些字段中是否包含标识字段，如果不包含则加入
            if (m_TableConfig.IdentityFieldConfig != null && !vSelectFieldNameList.Contains(m_TableConfig.IdentityFieldConfig.FieldName))
            {//对于批量查询必须包含标识字段
                // Added at the end when missing, so identity and primary-key columns always come
                // back even under SetSelect.
                vSelectFieldNameList.Add(m_TableConfig.IdentityFieldConfig.FieldName);
            }
            if (m_TableConfig.PrimaryKeyConfigs != null)
            {//对于单点查询必须包含主键字段
                foreach (FieldConfig vFieldConfig in m_TableConfig.PrimaryKeyConfigs)
                {
                    if (!vSelectFieldNameList.Contains(vFieldConfig.FieldName))
                    {
                        vSelectFieldNameList.Add(vFieldConfig.FieldName);
                    }
                }
            }


            //2拼接查询条件
            foreach (string vFilterKey in m_Filters.Keys)
            {
                // Each filter becomes an equality condition whose parameter has the same name as
                // the field.
                vWhereFieldNameList.Add(vFilterKey);
                vParameterList[vFilterKey] = m_Filters[vFilterKey];
            }
            //2.1是否启用域管理查询
            if (m_TableConfig.DomainEnabled && !vWhereFieldNameList.Contains("DomainID"))
            {//只有未实例化对象且启用域管理的才做处理
                // When the table is domain-managed, the current domain is applied automatically
                // unless the caller already filters on DomainID.
                vWhereFieldNameList.Add("DomainID");
                vParameterList["DomainID"] = LeopardFactory.GetDomainID();
            }
            //3查询数据表
            if (LeopardConfigs.IsRemotingConnectMode)
            {//3.1远程查询
                // Remote calls cannot share a local transaction, so this is rejected before any
                // request is built.
                if (transactionWork != null)
                {
                    return LeopardReturn.ReturnNewError("远程调用不能使用事务模式");
                }

                Leopard.Remoting.LeopardRemotingRequest vRequest = new Leopard.Remoting.LeopardRemotingRequest();
                vRequest.AddRequestField("SelectFieldNameList", vSelectFieldNameList, false);
                vRequest.AddRequestField("WhereFieldNameList", vWhereFieldNameList, false);
                vRequest.AddRequestField("OrderBy", m_OrderBy, false);
                vRequest.AddRequestField("TableName", m_TableConfig.TableName, false);
                vRequest.AddRequestField("ParameterList", vParameterList, false);

                vReturnInner = vRequest.Call("Database", "GetDataTable");
                if (vReturnInner.IsUnSuccess())
                {
                    return vReturnOuter.ReturnError(vReturnInner, "远程调用失败");
                }
                // Expects the remote service to return its table under "ReturnTable", with columns
                // in the order of SelectFieldNameList.
                vTable = (DataTable)vRequest.GetResponseFieldValue("ReturnTable");
            }
            else
            {//3.2本地化查询
                string vSql;
                //3.2.1构建查询语句
                foreach (string vFieldName in vSelectFieldNameList)
                {
                    // Joins the selected fields with commas, for example "Name,ID".
                    if (vStrSelectField.Length > 0) vStrSelectField += ",";
                    vStrSelectField += vFieldName;
                }

                foreach (string vFieldName in vWhereFieldNameList)
                {
                    if (vStrWhere.Length > 0) vStrWhere += " and ";
                    // Builds one "Field=@Field" condition per filter and joins them with " and ",
                    // for example "Name=@Name and DomainID=@DomainID".
                    vStrWhere += string.Format("{0:S}=@{0:S}", vFieldName);
                }
                if (vStrWhere != string.Empty) vStrWhere = " where " + vStrWhere;

                if (m_OrderBy != string.Empty) vStrOrderby = "order by " + m_OrderBy;

                // With the examples above and no ordering, this produces "select Name,ID from T
                // where Name=@Name and DomainID=@DomainID " (the where part carries its own
                // leading space).
                vSql = string.Format("select {0:S} from {1:S} {2:S} {3:S}",
                    vStrSelectField, m_TableConfig.TableName, vStrWhere, vStrOrderby);

                //3.2.2查询数据表
                if (transactionWork != null)
                { vReturnInner = transactionWork.GetDataTable(vSql, vParameterList, out vTable); }
                else if (databaseManager != null)
                { vReturnInner = databaseManager.GetDataTable(vSql, vParameterList, out vTable); }
                else
                { vReturnInner = DatabaseFactory.GetCurrent().GetDataTable(vSql, vParameterList, out vTable); }
                // Whichever of the three paths ran, its failure is returned with the message about
                // the query failing and EntityList left empty.
                if (vReturnInner.IsUnSuccess())
                { return vReturnOuter.ReturnError(vReturnInner, "执行查询语句失败"); }
            }

            //4从查询结果生成实体对象列表
            if (vTable != null && vTable.Rows.Count > 0)
            {
                BaseEntity vCurEntity;
                FieldConfig vFieldConfig;
                string vFieldName;
                object vFieldValue;
                foreach (DataRow vRow in vTable.Rows)
                {
                    vCurEntity = (BaseEntity)Activator.CreateInstance(vEntityType);
                    vCurEntity.x.Init(m_TableName);

                    // Columns are matched to fields by position in vSelectFieldNameList, so the
                    // result's column order must match the select list.
                    for (int ii = 0; ii < vTable.Columns.Count; ii++)
                    {
                        vFieldName = (string)vSelectFieldNameList[ii];
                        vFieldConfig = m_TableConfig.GetFieldConfig(vFieldName);
                        vFieldValue = vRow[ii];
                        switch (vFieldConfig.FieldType)
                        {
                            case "int": //整型
                                // Accepts int, long, short, byte and decimal values; anything
                                // else, including DBNull, becomes 0. Convert.ToInt32 rounds a
                                // decimal half to even (2.5 gives 2) and throws OverflowException
                                // for a long outside the int range.
                                if (vFieldValue == null || (vFieldValue.GetType() != typeof(int) && vFieldValue.GetType() != typeof(Int64) && vFieldValue.GetType() != typeof(Int16) && vFieldValue.GetType() != typeof(byte) && vFieldValue.GetType() != typeof(decimal)))
                                {
                                    vFieldValue = 0;
                                }
                                else
                                {
                                    vFieldValue = Convert.ToInt32(vFieldValue);
                                }
                                break;
                            case "float": //浮点型
                                // Double, float and decimal values are widened to double; DBNull
                                // or any other type becomes 0d.
                                if (vFieldValue == null || (vFieldValue.GetType() != typeof(double) && vFieldValue.GetType() != typeof(float) && vFieldValue.GetType() != typeof(decimal)))
                                {
                                    vFieldValue = 0d;
                                }
                                else
                                {
                                    vFieldValue = Convert.ToDouble(vFieldValue);
                                }
                                break;
                            case "datetime":  //日期时间类型
                                // Any value that is not a DateTime, including DBNull, becomes
                                // DateTime.MinValue.
                                if (vFieldValue == null || vFieldValue.GetType() != typeof(DateTime))
                                {
                                    vFieldValue = DateTime.MinValue;
                                }
                                break;
                            default:
                                // Fields of any other configured type must already be strings; a
                                // number or DBNull becomes an empty string, not its text form.
                                if (vFieldValue == null || vFieldValue.GetType() != typeof(string))
                                {
                                    vFieldValue = string.Empty;
                                }
                                break;
                        }
                        vCurEntity.x.SetDbValue(vFieldName, vFieldValue);
                    }
                    // Each entity is marked only after all of its columns have been set.
                    vCurEntity.x.SetHolding(true);
                    m_EntityList.Add(vCurEntity);
                }
            }
            // An empty result is still a success, leaving EntityList empty and EntityCount at 0.
            return vReturnOuter.ReturnSuccess();
        }
    }
}
