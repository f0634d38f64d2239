/*
 * Maps one row of a configured database table onto a set of EntityField objects keyed by column
 * name, and reads, inserts, updates, deletes and checks that row. Init loads the table's
 * configuration from the cache and builds one field per configured column; every other member
 * reads m_Config or m_Fields, so Init must succeed first. Select and SelectMore build a
 * parameterized query from the identity or primary-key fields (plus the domain column when the
 * table is domain-enabled), load the single result row with SetDbValue and raise ValueChanged for
 * each loaded field. Insert and Update end by committing the written fields and marking the entity
 * as holding data, while Delete resets it. Each operation runs on the TransactionWork passed in,
 * or on the current database when none is given. MSelect hands multi-row queries to EntityQueryer.
 */
using System;
using System.Collections;
using System.Data;
using Leopard.Cache;
using Leopard.Remoting;
using Leopard.Util;

namespace Leopard.Data
{
    /// <summary>
    /// 实体二层基类
    /// </summary>
    [Serializable]
    public class BaseEntityEx : LeopardRemotingService
    {
        /// <summary>
        /// Field type names that the Select and SelectMore switches compare against
        /// FieldConfig.FieldType. The floating-point type is spelled "float", and any type value
        /// not listed here goes to the string branch.
        /// </summary>
        public const string TInt32 = "int";
        public const string TDateTime = "datetime";
        public const string TDouble = "float";
        public const string TString = "string";

        #region 接口项
        /// <summary>
        /// 数据表名称
        /// </summary>
        public string TableName
        {
            get
            {
                return m_TableName;
            }
        }
        /// <summary>
        /// 是否持有数据
        /// </summary>
        public bool IsHolding
        {
            get
            {
                return m_IsHolding;
            }
        }
        /// <summary>
        /// 增强读写管理器
        /// </summary>
        public BaseEntity Entity
        {
            get
            {
                return m_Entity;
            }
        }
        /// <summary>
        /// 是否有数据修改
        /// </summary>
        public bool IsDirty
        {
            get
            {
                return true;
            }
        }
        #endregion

        #region 基础项
        /// <summary>
        /// 值变化事件处理器
        /// </summary>
        [NonSerialized]
        public EntityValueChangedEventHandler ValueChanged;
        /// <summary>
        /// 是否持有数据
        /// </summary>
        protected bool m_IsHolding;
        /// <summary>
        /// 数据表名称
        /// </summary>
        protected string m_TableName;
        /// <summary>
        /// 增强读写管理器
        /// </summary>
        protected BaseEntity m_Entity;
        /// <summary>
        /// 事务工作斱法
        /// </summary>
        [NonSerialized]
        protected TransactionWork m_TransactionWork;
        #endregion

        #region 实体栏位集合项
        /// <summary>
        /// 实体栏位集合
        /// </summary>
        protected Hashtable m_Fields;
        /// <summary>
        /// 数据表配置
        /// </summary>
        protected TableConfig m_Config;
        /// <summary>
        /// 数据表配置
        /// </summary>
        public TableConfig Config
        {
            get
            {
                return m_Config;
            }
        }
        #endregion

        /// <summary>
        /// 构造斱法
        /// </summary>
        public BaseEntityEx(BaseEntity entity)
        {
            // Only stores the manager. The field set and table configuration stay empty until Init
            // is called.
            m_Entity = entity;
        }
        /// <summary>
        /// 初始化
        /// </summary>
        public LeopardReturn Init(string tableName)
        {
            // Rebuilds all per-table state, so calling Init again on the same object discards
            // every field value loaded before.
            LeopardReturn ret = new LeopardReturn();
            m_IsHolding = false;
            m_TableName = tableName;
            m_Fields = new Hashtable();
            // If the lookup fails, the method returns an error with the table name already stored
            // and an empty field set, and later calls that read m_Config will fail.
            m_Config = EntityConfigCache.Current.GetTableConfig(tableName);
            if (m_Config == null) return ret.ReturnError("获取数据表配置[" + tableName + "]失败");
            {
                EntityField field;
                // 根据表配置初始化字段集合
                for (int i = 0; i < m_Config.FieldConfigs.Count; ++i)
                {
                    // Each field gets a back reference to this entity, which FireValueChanged and
                    // the other field-level calls can use.
                    field = new EntityField(this);
                    field.Config = (FieldConfig)m_Config.FieldConfigs[i];
                    // Keyed by the configured column name, so column-name lookups are
                    // case-sensitive exact matches. If the configuration contains a name twice,
                    // the later field replaces the earlier one.
                    m_Fields[field.Config.FieldName] = field;
                }
                // Runs after every field exists, so the domain column (if configured) is filled in
                // and the holding flag starts false.
                ResetEntity();
                return ret.ReturnSuccess();
            }
        }

        /// <summary>
        /// 重置实体
        /// </summary>
        public void ResetEntity()
        {
            EntityField field;
            int intValue;
            // Hashtable enumeration order is unspecified, so fields are reset in no particular
            // order.
            foreach (object tmp in m_Fields.Values)
            {
                field = (EntityField)tmp;
                field.Reset();
            }
            // For domain-enabled tables, the domain column is preset to the current domain ID. The
            // where clauses in Select, Update, Delete and Exist always add that column, so after a
            // reset they match rows of the current domain.
            if (m_Config.DomainEnabled)
            {
                field = GetField(SqlKeyword.DomainID);
                if (field != null)
                {
                    intValue = Leopard.Cache.LeopardFactory.GetDomainID();
                    SetValue(SqlKeyword.DomainID, intValue);
                }
            }
            // Comes after the SetValue above, so the entity counts as not holding data even though
            // the domain field now has a value.
            SetHolding(false);
        }
		/// <summary>
		/// 除去前后空格
		/// </summary>
        public void TrimEntity()
        {
            // Each of these whole-entity helpers only forwards to the matching method on every
            // field. What a field does with non-string values is decided in EntityField.
            foreach (EntityField field in m_Fields.Values)
            {
                field.Trim();
            }
        }
        /// <summary>
        /// 转换成小写
        /// </summary>
        public void ToLowerEntity()
        {
            foreach (EntityField field in m_Fields.Values)
            {
                field.ToLower();
            }
        }
        /// <summary>
        /// 转换成大写
        /// </summary>
        public void ToUpperEntity()
        {
            foreach (EntityField field in m_Fields.Values)
            {
                field.ToUpper();
            }
        }

        /// <summary>
        /// 栏位是否存在
        /// </summary>
        public bool ExistField(string fieldName)
        {
            // Default Hashtable key comparison is used, so "Code" and "code" are different fields.
            return (m_Fields.Contains(fieldName));
        }
        /// <summary>
        /// 获取栏位
        /// </summary>
        public EntityField GetField(string strFieldName)
        {
            // Returns null for unknown names instead of throwing, which lets IsFieldHolding,
            // IsFieldDirty and the CopyTo/CommitEntity loops skip unknown columns.
            return (m_Fields.Contains(strFieldName)) ? (EntityField)(m_Fields[strFieldName]) : null;
        }
        /// <summary>
        /// 获取栏位值
        /// </summary>
        public object GetValue(string strFieldName)
        {
            // The Hashtable indexer yields null for a missing key, so an unknown field name and a
            // field whose value is null both come back as null.
            EntityField field = (EntityField)m_Fields[strFieldName];
            if (field == null) return null;
            else return field.GetValue();
        }
        /// <summary>
        /// 设置栏位值
        /// </summary>
        public bool SetValue(string strFieldName, object objValue)
        {
            // False means there is no such field. Otherwise the result is whatever
            // EntityField.SetValue reports.
            EntityField field = (EntityField)m_Fields[strFieldName];
            if (field == null) return false;
            else return field.SetValue(objValue);
        }
        /// <summary>
        /// 设置栏位值
        /// </summary>
        public bool SetDbValue(string strFieldName, object objValue)
        {
            EntityField field = (EntityField)m_Fields[strFieldName];
            if (field == null) return false;
            else
            {
                // Used by Select and SelectMore to store values read from the database. Its result
                // is discarded, so this returns true for every known field.
                field.SetDbValue(objValue);
                return true;
            }
        }
        /// <summary>
        /// 获取栏位整数值
        /// </summary>
        public int GetInt32(string strFieldName)
        {
            // A missing field or null value gives 0. Convert.ToInt32 rounds fractional values to
            // the nearest even number (2.5 gives 2, 3.5 gives 4). It throws for DBNull, for
            // non-numeric strings, and for values outside the Int32 range.
            object ret = GetValue(strFieldName);
            if (ret == null) return 0;
            else return Convert.ToInt32(ret);
        }
        /// <summary>
        /// 获取栏位字符串值
        /// </summary>
        public string GetString(string strFieldName)
        {
            // Convert.ToString turns DBNull into an empty string, so callers cannot tell null,
            // DBNull and "" apart.
            object ret = GetValue(strFieldName);
            if (ret == null) return string.Empty;
            else return Convert.ToString(ret);
        }
        /// <summary>
        /// 获取栏位浮点数值
        /// </summary>
        public double GetDouble(string strFieldName)
        {
            // A missing field or null value gives 0. A string such as "1.5" is parsed with the
            // current culture.
            object ret = GetValue(strFieldName);
            if (ret == null) return 0;
            else return Convert.ToDouble(ret);
        }
        /// <summary>
        /// 获取栏位日期时间值
        /// </summary>
        public DateTime GetDateTime(string strFieldName)
        {
            object ret = GetValue(strFieldName);
            if (ret == null) return DateTime.MinValue;
            else return Convert.ToDateTime(ret);
        }
        /// <summary>
        /// 栏位是否持有数据
        /// </summary>
        public bool IsFieldHolding(string fieldName)
        {
            // Unknown fields report false rather than failing.
            EntityField field = GetField(fieldName);
            if (field == null) return false;
            return field.IsHolding;
        }
        /// <summary>
        /// 栏位是否有修改
        /// </summary>
        public bool IsFieldDirty(string fieldName)
        {
            // Unknown fields report false, so Update's dirty-only mode would also skip them.
            EntityField field = GetField(fieldName);
            if (field == null) return false;
            return field.IsDirty;
        }
        /// <summary>
        /// 确保字段已经加载
        /// </summary>
        public LeopardReturn MakesureFieldHolding(string fieldName)
        {
            // The checks run in this order: the field must exist, then the entity must hold data;
            // only then is the column fetched. If the field is already loaded, no query is issued
            // and the call succeeds.
            LeopardReturn ret;
            LeopardReturn makeRet = new LeopardReturn();
            if (!ExistField(fieldName)) return makeRet.ReturnError("字段不存在");
            if (!IsHolding) return makeRet.ReturnError("实体未持有数据");
            if (!IsFieldHolding(fieldName))
            {
                // Loads only this one column, using the identity or primary-key values already
                // held. See SelectMore for how the where clause is chosen.
                ret = SelectMore(new string[] { fieldName });
                if (ret.IsUnSuccess())
                {
                    return makeRet.ReturnError(ret, "查询更多字段失败");
                }
            }
            return makeRet.ReturnSuccess();
        }
        /// <summary>
        /// 设置是否持有数据
        /// </summary>
        public void SetHolding(bool bHolding)
        {
            // Only flips the flag. The field values and their per-field holding state are left as
            // they are.
            m_IsHolding = bHolding;
        }

        /// <summary>
        /// 获取栏位集合
        /// </summary>
        public Hashtable GetFields()
        {
            // Returns the live table, not a copy. Adding or removing entries changes which fields
            // every method of this entity sees.
            return m_Fields;
        }
        /// <summary>
        /// 提交实体中栏位变更
        /// </summary>
        public void CommitEntity()
        {
            // Commits every field, then marks the entity as holding. Insert calls this after a
            // successful write.
            foreach (EntityField field in m_Fields.Values)
            {
                field.CommitField();
            }
            SetHolding(true);
        }
        /// <summary>
        /// 提交实体中栏位变更
        /// </summary>
        /// <param name="fieldNameList">指定要提交的栏位列表</param>
        public void CommitEntity(ArrayList fieldNameList)
        {
            EntityField field;
            // Each element must be a string, or the foreach cast throws. Names that are not fields
            // are skipped. The entity is marked holding even if the list was empty.
            foreach (string fieldName in fieldNameList)
            {
                field = GetField(fieldName);
                if (field == null) continue;
                field.CommitField();
            }
            SetHolding(true);
        }
        /// <summary>
        /// 设置事务处理器
        /// </summary>
        public void SetTransaction(TransactionWork Transaction)
        {
            m_TransactionWork = Transaction;
        }
        /// <summary>
        /// 激发值修改
        /// </summary>
        public void FireValueChanged(EntityField field)
        {
            // Handlers run synchronously on the calling thread, in subscription order. When
            // nothing is subscribed, the event-args object is never created.
            if (ValueChanged != null)
            {
                EntityValueChangedEventArgs e = new EntityValueChangedEventArgs(field);
                ValueChanged(this, e);
            }
        }

        /// <summary>
        /// 实体对象复制
        /// </summary>
        public void CopyFrom(BaseEntity FromEntity)
        {
            // Copies field by field by name through SetValue, so the values go through the same
            // path as a normal caller assignment.
            foreach (EntityField field in m_Fields.Values)
            {
                SetValue(field.Config.FieldName, FromEntity.x.GetValue(field.Config.FieldName));
            }
        }
        /// <summary>
        /// 实体对象斱法
        /// </summary>
        public void CopyFrom(Hashtable FromHashTable)
        {
            // Keys must be strings or the foreach cast throws. Keys that do not name a field are
            // ignored, because SetValue returns false for them.
            foreach (string fieldName in FromHashTable.Keys)
            {
                SetValue(fieldName, FromHashTable[fieldName]);
            }
        }
        /// <summary>
        /// 实体对象斱法
        /// </summary>
        public void CopyFrom(DataRow FromRow)
        {
            foreach (EntityField field in m_Fields.Values)
            {
                // Only columns present in the row's table are copied. A DataRow indexer returns
                // DBNull.Value rather than null for empty cells, so DBNull values reach
                // field.SetValue.
                if (FromRow.Table.Columns.Contains(field.Config.FieldName) && FromRow[field.Config.FieldName] != null)
                {
                    if (FromRow[field.Config.FieldName] == null) continue;
                    // Calls the field directly instead of the name-based SetValue, since the field
                    // is already in hand.
                    field.SetValue(FromRow[field.Config.FieldName]);
                }
            }
        }
        /// <summary>
        /// 实体对象斱法
        /// </summary>
        public void CopyTo(DataRow ToRow)
        {
            foreach (EntityField field in m_Fields.Values)
            {
                if (ToRow.Table.Columns.Contains(field.Config.FieldName) && ToRow[field.Config.FieldName] != null)
                {
                    // Fields whose names are not columns of the target row's table are left out.
                    // Values go through GetValue, so a null value is written as null.
                    ToRow[field.Config.FieldName] = field.GetValue();
                }
            }
        }
        /// <summary>
        /// 实体对象复制
        /// </summary>
        public void CopyTo(Hashtable ToHashTable)
        {
            // A null target is silently ignored. Existing keys with the same names are
            // overwritten, and other keys are left untouched.
            if (ToHashTable == null) return;
            foreach (EntityField field in m_Fields.Values)
            {
                ToHashTable[field.Config.FieldName] = field.GetValue();
            }
        }

        #region 基础访问接口
        /// <summary>
        /// 查询实体
        /// </summary>
        public LeopardReturn Select()
        {
            // The parameterless and transaction-only overloads use the Default policy, which skips
            // lazy-loaded columns. The policy overloads forward their field list unchanged.
            return Select(null, "PrimaryKey", EQueryPolicy.Default, null);
        }
        /// <summary>
        /// 查询实体
        /// </summary>
        public LeopardReturn Select(TransactionWork transactionWork)
        {
            return Select(transactionWork, "PrimaryKey", EQueryPolicy.Default, null);
        }
        /// <summary>
        /// 查询实体
        /// </summary>
        public LeopardReturn Select(EQueryPolicy queryFieldPolicy, ArrayList fieldNameList)
        {
            return Select(null, "PrimaryKey", queryFieldPolicy, fieldNameList);
        }
        /// <summary>
        /// 查询实体
        /// </summary>
        public LeopardReturn Select(TransactionWork transactionWork, EQueryPolicy queryFieldPolicy, ArrayList fieldNameList)
        {
            return Select(transactionWork, "PrimaryKey", queryFieldPolicy, fieldNameList);
        }

        /// <summary>
        /// 通过标识查询实体
        /// </summary>
        public LeopardReturn SelectByIdentity()
        {
            // Same overload set as Select, but the row is found by the identity column alone (plus
            // the domain column).
            return Select(null, "IdentityKey", EQueryPolicy.Default, null);
        }
        /// <summary>
        /// 通过标识查询实体
        /// </summary>
        public LeopardReturn SelectByIdentity(TransactionWork transactionWork)
        {
            return Select(transactionWork, "IdentityKey", EQueryPolicy.Default, null);
        }
        /// <summary>
        /// 通过标识查询实体
        /// </summary>
        public LeopardReturn SelectByIdentity(EQueryPolicy queryFieldPolicy, ArrayList fieldNameList)
        {
            return Select(null, "IdentityKey", queryFieldPolicy, fieldNameList);
        }
        /// <summary>
        /// 通过标识查询实体
        /// </summary>
        public LeopardReturn SelectByIdentity(TransactionWork transactionWork, EQueryPolicy queryFieldPolicy, ArrayList fieldNameList)
        {
            return Select(transactionWork, "IdentityKey", queryFieldPolicy, fieldNameList);
        }

        /// <summary>
        /// 根据特定条件键查询实体
        /// </summary>
        public LeopardReturn Select(TransactionWork transactionWork, string whereKey, EQueryPolicy queryFieldPolicy, ArrayList fieldNameList)
        {
            // Works in four steps: choose the columns to read, choose the key columns for the
            // where clause, run the query locally or through remoting, then write the single
            // returned row into the fields in select-list order.
            LeopardReturn ret;
            LeopardReturn opRet = new LeopardReturn();
            DataTable table;
            string strSelFldNames = string.Empty;
            string strWhereStatement = string.Empty;
            ArrayList whereFieldNames = new ArrayList();
            ArrayList selectFieldNames = new ArrayList();
            FieldConfig fieldConfig;
            string errMsg;
            //
            switch (queryFieldPolicy)
            {
                // Default reads every configured column except lazy-loaded ones, which can be
                // fetched later with SelectMore.
                case EQueryPolicy.Default:
                    foreach (object tmp in m_Config.FieldConfigs)
                    {
                        fieldConfig = (FieldConfig)tmp;
                        if (fieldConfig.IsLazyLoad) continue;
                        selectFieldNames.Add(fieldConfig.FieldName);
                    }
                    break;
                // All ignores the lazy-load flag and reads every configured column.
                case EQueryPolicy.All:
                    foreach (object tmp in m_Config.FieldConfigs)
                    {
                        fieldConfig = (FieldConfig)tmp;
                        selectFieldNames.Add(fieldConfig.FieldName);
                    }
                    break;
                // SetSelect keeps only the listed names, in configuration order rather than list
                // order, so fieldNameList must not be null here. Listed names that are not
                // configured are dropped.
                case EQueryPolicy.SetSelect:
                    foreach (object tmp in m_Config.FieldConfigs)
                    {
                        fieldConfig = (FieldConfig)tmp;
                        if (!fieldNameList.Contains(fieldConfig.FieldName)) continue;
                        selectFieldNames.Add(fieldConfig.FieldName);
                    }
                    break;
                // SetNotSelect reads everything except the listed names and the lazy-loaded
                // columns, and it too needs a non-null list.
                case EQueryPolicy.SetNotSelect:
                    foreach (object tmp in m_Config.FieldConfigs)
                    {
                        fieldConfig = (FieldConfig)tmp;
                        if (fieldNameList.Contains(fieldConfig.FieldName) || fieldConfig.IsLazyLoad) continue;
                        selectFieldNames.Add(fieldConfig.FieldName);
                    }
                    break;
            }
            //
            if (m_Config.IdentityFieldConfig != null && !selectFieldNames.Contains(m_Config.IdentityFieldConfig.FieldName))
            {
                // The identity column and all primary-key columns are always added to the end of
                // the select list. Example: with columns Id (identity), Code (key) and Memo,
                // SetSelect with [Memo] reads Memo, Id, Code.
                selectFieldNames.Add(m_Config.IdentityFieldConfig.FieldName);
            }
            if (m_Config.PrimaryKeyConfigs != null)
            {
                foreach (object tmp in m_Config.PrimaryKeyConfigs)
                {
                    fieldConfig = (FieldConfig)tmp;
                    if (!selectFieldNames.Contains(fieldConfig.FieldName))
                    {
                        selectFieldNames.Add(fieldConfig.FieldName);
                    }
                }
            }
            //
            if (whereKey == "IdentityKey")
            {
                if (m_Config.IdentityFieldConfig == null)
                {
                    errMsg = string.Format("数据表[{0:S}]标识字段不存在", m_TableName);
                    return opRet.ReturnError(errMsg);
                }
                // Identity lookup uses one where column and fails early if the table has no
                // identity.
                whereFieldNames.Add(m_Config.IdentityFieldConfig.FieldName);
            }
            else if (whereKey == "PrimaryKey")
            {
                // Primary-key lookup needs at least one configured key. Any other whereKey value
                // is rejected below.
                if (m_Config.PrimaryKeyConfigs == null || m_Config.PrimaryKeyConfigs.Count == 0)
                {
                    errMsg = string.Format("数据表[{0:S}]主键字段不存在", m_TableName);
                    return opRet.ReturnError(errMsg);
                }
                foreach (object tmp in m_Config.PrimaryKeyConfigs)
                {
                    fieldConfig = (FieldConfig)tmp;
                    whereFieldNames.Add(fieldConfig.FieldName);
                }
            }
            else
            {
                errMsg = string.Format("数据表[{0:S}]查询条件不存在", m_TableName);
                return opRet.ReturnError(errMsg);
            }
            // The domain column is appended to the where clause. Its value comes from the entity,
            // which ResetEntity set to the current domain.
            if (m_Config.DomainEnabled)
            {
                whereFieldNames.Add(SqlKeyword.DomainID);
            }
            // Parameter values come from the entity's current field values, so the key fields must
            // be set before calling Select.
            Hashtable sqlParaList = new Hashtable();
            foreach (string fieldName in whereFieldNames)
            {
                sqlParaList[fieldName] = GetValue(fieldName);
            }

            //
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                // In remoting mode a transaction cannot be carried across the call, so passing one
                // is an error. The server builds and runs the query from the two name lists, the
                // table name and the parameters.
                if (transactionWork != null)
                {
                    return LeopardReturn.ReturnNewError("远程调用不能使用事务模式");
                }
                LeopardRemotingRequest request = new LeopardRemotingRequest();
                request.AddNonRefRequestField("SelectFieldNameList", selectFieldNames);
                request.AddNonRefRequestField("WhereFieldNameList", whereFieldNames);
                request.AddNonRefRequestField("TableName", TableName);
                request.AddNonRefRequestField("ParameterList", sqlParaList);
                ret = request.Call("Database", "GetDataTable");
                if (ret.IsUnSuccess())
                {
                    return opRet.ReturnError(ret, "远程调用失败");
                }
                // The returned table is indexed by column position below, so the server must
                // return columns in the same order as selectFieldNames.
                table = (DataTable)request.GetResponseFieldValue("ReturnTable");
            }
            else
            {
                //
                foreach (string fieldName in selectFieldNames)
                {
                    // Produces a comma-separated column list in select-list order, e.g.
                    // "Code,Name,Id".
                    if (strSelFldNames.Length > 0) strSelFldNames += ",";
                    strSelFldNames += fieldName;
                }
                //
                foreach (string fieldName in whereFieldNames)
                {
                    if (strWhereStatement.Length > 0) strWhereStatement += " and ";
                    // Each condition compares the column with a parameter of the same name. With
                    // prefix P, columns Id and Code give "Id=PId and Code=PCode".
                    strWhereStatement += string.Format("{0:S}={1:S}{0:S}", fieldName, SqlKeyword.ParameterPrefix); ;
                }
                //
                string strSql = string.Format("select {0} from {1} where {2}", strSelFldNames, m_Config.TableName, strWhereStatement);
                // Runs inside the caller's transaction when one is given, otherwise on the current
                // database.
                if (transactionWork != null)
                {
                    ret = transactionWork.GetDataTable(strSql, sqlParaList, out table);
                }
                else
                {
                    ret = DatabaseFactory.GetCurrent().GetDataTable(strSql, sqlParaList, out table);
                }
                if (ret.IsUnSuccess())
                {
                    return opRet.ReturnError(ret, "执行查询语句失败");
                }
            }
            // Both "not found" and "more than one row" fail. The message lists each where column
            // with its value, e.g. "Id=5;Code=A", and is returned without logging.
            if (table == null || table.Rows.Count != 1)
            {
                string strWhere = string.Empty;
                foreach (string fieldName in whereFieldNames)
                {
                    if (strWhere.Length > 0) strWhere += ";";
                    strWhere += fieldName + "=" + GetValue(fieldName);
                }
                errMsg = string.Format("查询不到表[{0:S}]中[{1:S}]的记录", m_Config.TableText, strWhere);
                return opRet.ReturnErrorNotLog(errMsg);
            }
            //
            object oneFieldValue;
            // Column i of the result is matched to selectFieldNames[i]. This relies on the select
            // list order and the result column order being the same.
            for (int i = 0; i < table.Columns.Count; ++i)
            {
                string fieldName = (string)selectFieldNames[i];
                fieldConfig = m_Config.GetFieldConfig(fieldName);
                oneFieldValue = table.Rows[0][i];
                switch (fieldConfig.FieldType)
                {
                    case TInt32:
                        // Integer columns accept Int32, Int64, Int16, byte and decimal values. Any
                        // other type, including DBNull, becomes 0. A decimal 3.6 converts to 4,
                        // and an Int64 outside the Int32 range throws.
                        if (oneFieldValue == null || (oneFieldValue.GetType() != typeof(Int32) && oneFieldValue.GetType() != typeof(Int64) && oneFieldValue.GetType() != typeof(Int16) && oneFieldValue.GetType() != typeof(byte) && oneFieldValue.GetType() != typeof(decimal)))
                        {
                            oneFieldValue = 0;
                        }
                        else
                        {
                            oneFieldValue = Convert.ToInt32(oneFieldValue);
                        }
                        break;
                    case TDouble:
                        // Double columns accept Double, Single and decimal values. Anything else,
                        // including DBNull, becomes 0.
                        if (oneFieldValue == null || (oneFieldValue.GetType() != typeof(Double) && oneFieldValue.GetType() != typeof(Single) && oneFieldValue.GetType() != typeof(decimal)))
                        {
                            oneFieldValue = 0;
                        }
                        else
                        {
                            oneFieldValue = Convert.ToDouble(oneFieldValue);
                        }
                        break;
                    case TDateTime:
                        if (oneFieldValue == null || oneFieldValue.GetType() != typeof(DateTime))
                        {
                            oneFieldValue = DateTime.MinValue;
                        }
                        break;
                    default:
                        // Every other configured type is treated as text. Non-string values,
                        // including DBNull, become an empty string.
                        if (oneFieldValue == null || oneFieldValue.GetType() != typeof(String))
                        {
                            oneFieldValue = string.Empty;
                        }
                        break;
                }
                // SetDbValue is used, not SetValue, because the value comes from the database
                // rather than from the caller.
                SetDbValue(fieldConfig.FieldName, oneFieldValue);
            }
            // Holding is set before the events fire, so handlers already see an entity that holds
            // data.
            SetHolding(true);
            // One ValueChanged event is raised per selected column, in select-list order, after
            // all values are stored.
            foreach (string fieldName in selectFieldNames)
            {
                FireValueChanged((EntityField)m_Fields[fieldName]);
            }
            //
            return opRet.ReturnSuccess();
        }

        /// <summary>
        /// 查询更多字段内容
        /// </summary>
        public LeopardReturn SelectMore(string[] fieldNames)
        {
            // Runs without a transaction. Unlike Select, SelectMore has no remoting branch, so the
            // query always goes through a TransactionWork or the current database.
            return SelectMore(null, fieldNames);
        }
        /// <summary>
        /// 查询更多字段内容
        /// </summary>
        public LeopardReturn SelectMore(TransactionWork transactionWork, string[] fieldNames)
        {
            DataTable table;
            LeopardReturn ret;
            LeopardReturn opRet = new LeopardReturn();
            string strSelFldNames = string.Empty;
            string strWhereStatement = string.Empty;
            ArrayList whereFieldNames = new ArrayList();
            ArrayList selectFieldNames = new ArrayList();
            //
            if (!m_IsHolding) return opRet.ReturnError("实体还未持有数据");
            FieldConfig fieldConfig;
            // The identity column is preferred when it holds data. Otherwise every primary-key
            // column must hold data, and if any one does not, the method fails before querying.
            if (m_Config.IdentityFieldConfig != null && IsFieldHolding(m_Config.IdentityFieldConfig.FieldName))
            {
                whereFieldNames.Add(m_Config.IdentityFieldConfig.FieldName);
            }
            else if (m_Config.PrimaryKeyConfigs != null)
            {
                foreach (object tmp in m_Config.PrimaryKeyConfigs)
                {
                    fieldConfig = (FieldConfig)tmp;
                    if (IsFieldHolding(fieldConfig.FieldName))
                    {
                        whereFieldNames.Add(fieldConfig.FieldName);
                    }
                    else
                    {
                        return opRet.ReturnError("实体没有持有数据的唯一字段");
                    }
                }
            }
            else
            {
                return opRet.ReturnError("实体没有持有数据的唯一字段");
            }
            if (m_Config.DomainEnabled)
            {
                // The domain condition is added the same way as in Select.
                whereFieldNames.Add(SqlKeyword.DomainID);
            }
            // The requested names are used as given, in the given order. They are not checked
            // against the configuration or filtered for lazy loading.
            foreach (string fieldName in fieldNames)
            {
                selectFieldNames.Add(fieldName);
            }
            //
            foreach (string fieldName in selectFieldNames)
            {
                if (strSelFldNames.Length > 0) strSelFldNames += ",";
                strSelFldNames += fieldName;
            }
            Hashtable sqlParaList = new Hashtable();
            foreach (string fieldName in whereFieldNames)
            {
                if (strWhereStatement.Length > 0) strWhereStatement += " and ";
                strWhereStatement += string.Format("{0:S}={1:S}{0:S}", fieldName, SqlKeyword.ParameterPrefix);
                // The where clause and its parameters are built in one pass here, unlike Select,
                // which fills the parameters separately.
                sqlParaList[fieldName] = GetValue(fieldName);
            }
            //
            string strSql = string.Format("select {0} from {1} where {2}", strSelFldNames, m_Config.TableName, strWhereStatement);
            if (transactionWork != null)
            {
                ret = transactionWork.GetDataTable(strSql, sqlParaList, out table);
            }
            else
            {
                ret = DatabaseFactory.GetCurrent().GetDataTable(strSql, sqlParaList, out table);
            }
            if (ret.IsUnSuccess())
            {
                return opRet.ReturnError(ret, "执行查询语句失败");
            }
            // As in Select, a missing row or more than one row is reported without logging.
            if (table == null || table.Rows.Count != 1)
            {
                string strWhere = string.Empty;
                foreach (string fieldName in whereFieldNames)
                {
                    if (strWhere.Length > 0) strWhere += ";";
                    strWhere += fieldName + "=" + GetValue(fieldName);
                }
                string errMsg = string.Format("查询不到表[{0:S}]中[{1:S}]的记录", m_Config.TableText, strWhere);
                return opRet.ReturnErrorNotLog(errMsg);
            }
            //
            object oneFieldValue;
            // Column i is matched to the i-th requested name, so the order of the result columns
            // must follow fieldNames.
            for (int i = 0; i < table.Columns.Count; ++i)
            {
                string fieldName = (string)selectFieldNames[i];
                fieldConfig = m_Config.GetFieldConfig(fieldName);
                oneFieldValue = table.Rows[0][i];
                switch (fieldConfig.FieldType)
                {
                    case TInt32:
                        // Same type normalisation as Select: unsupported or DBNull integer values
                        // become 0, and other values are converted with Convert.ToInt32.
                        if (oneFieldValue == null || (oneFieldValue.GetType() != typeof(Int32) && oneFieldValue.GetType() != typeof(Int64) && oneFieldValue.GetType() != typeof(Int16) && oneFieldValue.GetType() != typeof(byte) && oneFieldValue.GetType() != typeof(decimal)))
                        {
                            oneFieldValue = 0;
                        }
                        else
                        {
                            oneFieldValue = Convert.ToInt32(oneFieldValue);
                        }
                        break;
                    case TDouble:
                        // Unsupported or DBNull floating values become 0.
                        if (oneFieldValue == null || (oneFieldValue.GetType() != typeof(Double) && oneFieldValue.GetType() != typeof(Single) && oneFieldValue.GetType() != typeof(decimal)))
                        {
                            oneFieldValue = 0;
                        }
                        else
                        {
                            oneFieldValue = Convert.ToDouble(oneFieldValue);
                        }
                        break;
                    case TDateTime:
                        // Non-DateTime values become DateTime.MinValue.
                        if (oneFieldValue == null || oneFieldValue.GetType() != typeof(DateTime))
                        {
                            oneFieldValue = DateTime.MinValue;
                        }
                        break;
                    default:
                        // Non-string values become an empty string.
                        if (oneFieldValue == null || oneFieldValue.GetType() != typeof(String))
                        {
                            oneFieldValue = string.Empty;
                        }
                        break;
                }
                SetDbValue(fieldConfig.FieldName, oneFieldValue);
            }
            //
            foreach (string fieldName in selectFieldNames)
            {
                // Events fire for the newly loaded columns only. The holding flag is left
                // unchanged because it was already true.
                FireValueChanged((EntityField)m_Fields[fieldName]);
            }
            //
            return opRet.ReturnSuccess();
        }

        /// <summary>
        /// 插入实体
        /// </summary>
        public LeopardReturn Insert()
        {
            return Insert(null);
        }
        /// <summary>
        /// 插入实体
        /// </summary>
        public LeopardReturn Insert(TransactionWork transaction)
        {
            // Defaults identityInsert to false, so an identity column's value is generated rather
            // than taken from the entity.
            return Insert(transaction, false);
        }
        /// <summary>
        /// 插入实体
        /// </summary>
        public LeopardReturn Insert(TransactionWork transactionWork, bool identityInsert)
        {
            // Handles three identity modes. In direct mode the database generates the value and
            // the column is left out of the insert. In sequence mode the value is taken from a
            // sequence first. In identity-insert mode the entity's own value is written.
            string strXecSql = string.Empty;
            string strInsertFields = string.Empty;
            string strValuesFields = string.Empty;
            int iTmpIdentityValue = 0;
            FieldConfig fieldConfig;
            LeopardReturn ret;
            LeopardReturn makeRet = new LeopardReturn();
            // The two flags are never both true, and both are false when identityInsert is set or
            // the table has no identity column.
            bool isDirectGenIdentity = m_Config.IdentityFieldConfig != null && !m_Config.SequenceEnabled && !identityInsert;
            bool isSeqGenIdentity = m_Config.IdentityFieldConfig != null && m_Config.SequenceEnabled && !identityInsert;

            for (int i = 0; i < m_Config.FieldConfigs.Count; ++i)
            {
                fieldConfig = m_Config.FieldConfigs[i] as FieldConfig;
                // The identity column is left out only in direct mode. In sequence and
                // identity-insert modes it is written like any other column.
                if (fieldConfig.IsIdentity && isDirectGenIdentity) continue;
                if (strInsertFields != string.Empty)
                {
                    strInsertFields += ",";
                    strValuesFields += ",";
                }
                strInsertFields += fieldConfig.FieldName;
                // Values are parameters named after their columns, e.g. columns Code,Name give
                // values PCode,PName for prefix P.
                strValuesFields += SqlKeyword.ParameterPrefix + fieldConfig.FieldName;
            }
            // Holds a parameter for every field, taken from the current values.
            Hashtable dic = GetParameterList();
            if (isSeqGenIdentity)
            {
                FieldConfig identityField = m_Config.IdentityFieldConfig;
                // The sequence is named by SequenceCode when one is configured, otherwise by the
                // identity column's name.
                string seqID = string.IsNullOrEmpty(identityField.SequenceCode) ? identityField.FieldName : identityField.SequenceCode;
                // The sequence is read inside the same transaction when one is given, so the
                // picked value is tied to that transaction.
                ret = LeopardFactory.GetLeopardImpl().PickCurrentValue(transactionWork, seqID);
                if (ret.IsUnSuccess())
                {
                    return makeRet.ReturnError(string.Format("获取自增序列值[{0:S}][{1:S}({2:S})]失败", m_Config.TableName, identityField.FieldName, seqID));
                }
                iTmpIdentityValue = ret.GetIntValue();
                // Replaces the entity's identity value in the parameters only. The field itself is
                // set after the insert succeeds.
                dic[identityField.FieldName] = iTmpIdentityValue;
            }
            // The manager is used only to read the database kind, so it picks the right way to
            // fetch a generated identity.
            DatabaseManager dbm = (transactionWork == null) ? DatabaseFactory.GetCurrent() : transactionWork.GetDatabaseManager();
            //
            strXecSql += string.Format("insert into {0} ({1}) values ({2});", m_Config.TableName, strInsertFields, strValuesFields);
            // In direct mode, a statement that reads the new identity is appended for SQL Server,
            // SQLite and MySQL. For other kinds nothing is appended, and Access is handled
            // separately below.
            if (isDirectGenIdentity)
            {
                if (dbm.DBMS == EDBMS.SqlServer.ToString())
                {
                    strXecSql += "select SCOPE_IDENTITY();";
                }
                else if (dbm.DBMS == EDBMS.SQLite.ToString())
                {
                    strXecSql += "select LAST_INSERT_ROWID();";
                }
                else if (dbm.DBMS == EDBMS.MySql.ToString())
                {
                    strXecSql += "select @@identity;";
                }
            }

            // For non-Access databases in direct mode, insert and identity read run as one batch
            // through ExecuteScalar, so the generated value arrives in ret.ReturnValue.
            if (isDirectGenIdentity && dbm.DBMS != EDBMS.Access.ToString())
            {
                //ExecuteScalar还是有些问题 对OleDb形式的Aceess不适用
                if (transactionWork != null)
                {
                    ret = transactionWork.ExecuteScalar(strXecSql, dic);
                }
                else
                {
                    ret = DatabaseFactory.GetCurrent().ExecuteScalar(strXecSql, dic);
                }
            }
            else
            {
                // Without direct identity generation, or on Access, the insert runs as a
                // non-query.
                if (transactionWork != null)
                {
                    ret = transactionWork.ExecuteNonQuery(strXecSql, dic);
                    if (ret.IsSuccess())
                    {
                        // On Access in direct mode, the new identity is read by a separate query
                        // after the insert, using the same transaction when there is one.
                        if (isDirectGenIdentity && dbm.DBMS == EDBMS.Access.ToString())
                        {
                            ret = transactionWork.ExecuteScalar("select @@identity;");
                        }
                    }
                }
                else
                {
                    ret = DatabaseFactory.GetCurrent().ExecuteNonQuery(strXecSql, dic);
                    if (ret.IsSuccess())
                    {
                        if (isDirectGenIdentity && dbm.DBMS == EDBMS.Access.ToString())
                        {
                            // Without a transaction, this second query runs on the current
                            // database. Its result replaces ret, so a failure here also fails the
                            // insert.
                            ret = DatabaseFactory.GetCurrent().ExecuteScalar("select @@identity;");
                        }
                    }
                }
            }
            //
            if (ret.IsUnSuccess())
            {
                return makeRet.ReturnError(ret);
            }
            // Stores the generated identity in the entity. Any failure has already returned above,
            // so the field is set only after a successful insert.
            if (isDirectGenIdentity)
            {
                SetValue(m_Config.IdentityFieldConfig.FieldName, ret.ReturnValue);
            }
            if (isSeqGenIdentity)
            {
                // In sequence mode the pre-picked value is written back, matching what was
                // inserted.
                SetValue(m_Config.IdentityFieldConfig.FieldName, iTmpIdentityValue);
            }
            // Commits every field and marks the entity as holding, since the row now exists in the
            // database.
            CommitEntity();
            return makeRet.ReturnSuccess();
        }

        /// <summary>
        /// 更新实体
        /// </summary>
        public LeopardReturn Update()
        {
            // The short overloads all update by primary key or identity, and only write fields
            // that are dirty.
            return Update(null, "PrimaryKey", EUpdatePolicy.DirtyOnly);
        }
        /// <summary>
        /// 更新实体
        /// </summary>
        public LeopardReturn Update(TransactionWork transactionWork)
        {
            return Update(transactionWork, "PrimaryKey", EUpdatePolicy.DirtyOnly);
        }
        /// <summary>
        /// 通过标识更新实体
        /// </summary>
        public LeopardReturn UpdateByIdentity()
        {
            return Update(null, "IdentityKey", EUpdatePolicy.DirtyOnly);
        }
        /// <summary>
        /// 通过标识更新实体
        /// </summary>
        public LeopardReturn UpdateByIdentity(TransactionWork transactionWork)
        {
            return Update(transactionWork, "IdentityKey", EUpdatePolicy.DirtyOnly);
        }
        /// <summary>
        /// 根据指定条件键更新实体
        /// </summary>
        public LeopardReturn Update(TransactionWork transactionWork, string whereKey, EUpdatePolicy updatePolicy)
        {
            string strSql;
            string strSetCaluse = string.Empty;
            string strWhere = string.Empty;
            LeopardReturn makeRet = new LeopardReturn();
            ArrayList whereFieldNames = new ArrayList();
            ArrayList setFieldNames = new ArrayList();
            Hashtable sqlParaList = new Hashtable();
            FieldConfig fieldConfig;
            EntityField field;
            LeopardReturn ret;

            // The key columns are chosen exactly as in Delete. An unknown whereKey returns an
            // error before any SQL is built.
            if (whereKey == "IdentityKey")
            {
                if (m_Config.IdentityFieldConfig == null) return makeRet.ReturnError("标识字段不存在");
                whereFieldNames.Add(m_Config.IdentityFieldConfig.FieldName);
            }
            else if (whereKey == "PrimaryKey")
            {
                if (m_Config.PrimaryKeyConfigs == null || m_Config.PrimaryKeyConfigs.Count == 0) return makeRet.ReturnError("主键字段不存在");
                foreach (object tmp in m_Config.PrimaryKeyConfigs)
                {
                    fieldConfig = (FieldConfig)tmp;
                    whereFieldNames.Add(fieldConfig.FieldName);
                }
            }
            else return makeRet.ReturnError("条件键不存在");
            if (m_Config.DomainEnabled)
            {
                whereFieldNames.Add(SqlKeyword.DomainID);
            }
            //组合Where语句
            foreach (string fieldName in whereFieldNames)
            {
                if (strWhere.Length > 0) strWhere += " and ";
                strWhere += string.Format("{0:S}={1:S}{0:S}", fieldName, SqlKeyword.ParameterPrefix);
                // The where values come from the entity's current fields, so the key fields must
                // hold the row's key before the update.
                sqlParaList[fieldName] = GetValue(fieldName);
            }
            //组合Set语句
            foreach (object tmp in m_Config.FieldConfigs)
            {
                fieldConfig = (FieldConfig)tmp;
                // The field always exists, because Init built the fields from this same
                // configuration.
                field = GetField(fieldConfig.FieldName);
                // In dirty-only mode, unchanged fields are skipped. Identity columns are never
                // written.
                if (updatePolicy == EUpdatePolicy.DirtyOnly && !field.IsDirty) continue;
                if (fieldConfig.IsIdentity) continue;
                setFieldNames.Add(fieldConfig.FieldName);
                if (strSetCaluse.Length > 0) strSetCaluse += ",";
                strSetCaluse += string.Format("{0:S}={1:S}{0:S}", fieldConfig.FieldName, SqlKeyword.ParameterPrefix);
                // The WHERE and SET clauses share one parameter table keyed by column name, so a
                // key column that is also set uses the entity's current value in both places.
                sqlParaList[fieldConfig.FieldName] = GetValue(fieldConfig.FieldName);
            }
            // If there is nothing to write, the method succeeds without touching the database,
            // leaves RowCount unset and commits nothing.
            if (setFieldNames.Count == 0) return makeRet.ReturnSuccess();
            strSql = string.Format("update {0} set {1} where {2}", m_Config.TableName, strSetCaluse, strWhere);
            if (transactionWork != null)
            {
                ret = transactionWork.ExecuteNonQuery(strSql, sqlParaList);
            }
            else
            {
                ret = DatabaseFactory.GetCurrent().ExecuteNonQuery(strSql, sqlParaList);
            }
            if (ret.IsUnSuccess())
            {
                return makeRet.ReturnError(ret, "执行更新语句失败");
            }
            // A successful statement that matched no rows is reported as an error, so callers can
            // tell a missing row from a real update.
            if (ret.RowCount == 0) return makeRet.ReturnError("没有记录被更新");
            makeRet.RowCount = ret.RowCount;
            // Only the fields actually written are committed. Fields skipped in dirty-only mode
            // keep their state, and the entity is marked holding.
            CommitEntity(setFieldNames);
            return makeRet.ReturnSuccess();
        }

        /// <summary>
        /// 删除实体
        /// </summary>
        public LeopardReturn Delete()
        {
            // Like Update, the short overloads delete by primary key or identity.
            return Delete(null, "PrimaryKey");
        }
        /// <summary>
        /// 删除实体
        /// </summary>
        public LeopardReturn Delete(TransactionWork transactionWork)
        {
            return Delete(transactionWork, "PrimaryKey");
        }
        /// <summary>
        /// 通过标识删除实体
        /// </summary>
        public LeopardReturn DeleteByIdentity()
        {
            return Delete(null, "IdentityKey");
        }
        /// <summary>
        /// 通过标识删除实体
        /// </summary>
        public LeopardReturn DeleteByIdentity(TransactionWork transactionWork)
        {
            return Delete(transactionWork, "IdentityKey");
        }

        /// <summary>
        /// 根据指定条件键删除实体
        /// </summary>
        public LeopardReturn Delete(TransactionWork transactionWork, string whereKey)
        {
            string strSql;
            string strWhere = string.Empty;
            LeopardReturn ret;
            LeopardReturn makeRet = new LeopardReturn();
            ArrayList whereFieldNames = new ArrayList();
            Hashtable sqlParaList = new Hashtable();
            //
            if (whereKey == "IdentityKey")
            {
                if (m_Config.IdentityFieldConfig == null) return makeRet.ReturnError("标识字段不存在");
                whereFieldNames.Add(m_Config.IdentityFieldConfig.FieldName);
            }
            else if (whereKey == "PrimaryKey")
            {
                // Needs at least one primary-key column. The foreach cast requires every entry to
                // be a FieldConfig.
                if (m_Config.PrimaryKeyConfigs == null || m_Config.PrimaryKeyConfigs.Count == 0) return makeRet.ReturnError("主键字段不存在");
                foreach (FieldConfig fieldConfig in m_Config.PrimaryKeyConfigs)
                {
                    whereFieldNames.Add(fieldConfig.FieldName);
                }
            }
            else return makeRet.ReturnError("条件键不存在");
            if (m_Config.DomainEnabled)
            {
                whereFieldNames.Add(SqlKeyword.DomainID);
            }
            //组合Where语句
            foreach (string fieldName in whereFieldNames)
            {
                if (strWhere.Length > 0) strWhere += " and ";
                strWhere += string.Format("{0:S}={1:S}{0:S}", fieldName, SqlKeyword.ParameterPrefix);
                // The key values are read from the entity, so the key fields must be set before
                // deleting.
                sqlParaList[fieldName] = GetValue(fieldName);
            }
            // Builds a parameterized delete, e.g. "delete from T where Id=PId" for prefix P.
            strSql = string.Format("delete from {0} where {1}", m_Config.TableName, strWhere);
            if (transactionWork != null)
            {
                ret = transactionWork.ExecuteNonQuery(strSql, sqlParaList);
            }
            else
            {
                ret = DatabaseFactory.GetCurrent().ExecuteNonQuery(strSql, sqlParaList);
            }
            if (ret.IsUnSuccess())
            {
                return makeRet.ReturnError(ret, "执行删除语句失败");
            }
            // Zero deleted rows counts as an error and leaves the entity as it was.
            if (ret.IsSuccess() && ret.RowCount == 0) return makeRet.ReturnError("没有删除任何记录");
            // After a real delete, all fields are reset, the domain value is reapplied and holding
            // becomes false. RowCount is set after the reset.
            ResetEntity();
            makeRet.RowCount = ret.RowCount;
            return makeRet.ReturnSuccess();
        }
        /// <summary>
        /// 实体是否存在
        /// </summary>
        public bool Exist()
        {
            // The short overload runs without a transaction.
            return Exist(null);
        }
        /// <summary>
        /// 实体是否存在
        /// </summary>
        public bool Exist(TransactionWork transaction)
        {
            string strXecSql;
            ArrayList whereFieldNames = new ArrayList();
            Hashtable sqlParaList = new Hashtable();
            string strWhereStatement = string.Empty;
            LeopardReturn ret;
            int intValue;
            // The identity column is used only when its value is above 0. Otherwise, such as after
            // a reset when GetInt32 yields 0, all primary-key columns are used.
            if (m_Config.IdentityFieldConfig != null)
            {
                intValue = this.GetInt32(m_Config.IdentityFieldConfig.FieldName);
                if (intValue > 0)
                {
                    whereFieldNames.Add(m_Config.IdentityFieldConfig.FieldName);
                }
            }
            if (whereFieldNames.Count == 0 && m_Config.PrimaryKeyConfigs != null && m_Config.PrimaryKeyConfigs.Count > 0)
            {
                foreach (FieldConfig fieldConfig in m_Config.PrimaryKeyConfigs)
                {
                    whereFieldNames.Add(fieldConfig.FieldName);
                }
            }
            // With neither a positive identity nor any primary key, the method returns false
            // without querying.
            if (whereFieldNames.Count == 0) return false;
            if (m_Config.DomainEnabled)
            {
                whereFieldNames.Add(SqlKeyword.DomainID);
            }
            foreach (string fieldName in whereFieldNames)
            {
                sqlParaList[fieldName] = GetValue(fieldName);
            }
            // In remoting mode the server is asked about the existence, and a transaction cannot
            // be used. Both failures are logged and reported as false.
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                if (transaction != null)
                {
                    LeopardLog.Error("远程调用不能使用事务模式");
                    return false;
                }
                LeopardRemotingRequest request = new LeopardRemotingRequest();
                request.AddNonRefRequestField("WhereFieldNameList", whereFieldNames);
                request.AddNonRefRequestField("TableName", this.TableName);
                request.AddNonRefRequestField("ParameterList", sqlParaList);
                ret = request.Call("Database", "ExistEntity");
                if (ret.IsUnSuccess())
                {
                    LeopardLog.Error("远程调用失败");
                    return false;
                }
            }
            else
            {
                foreach (string fieldName in whereFieldNames)
                {
                    if (strWhereStatement.Length > 0) strWhereStatement += " and ";
                    strWhereStatement += string.Format("{0:S}={1:S}{0:S}", fieldName, SqlKeyword.ParameterPrefix);
                }
                // Counts matching rows, e.g. "select count(*) from T where Code=PCode".
                strXecSql = string.Format("select count(*) from {0} where {1}", m_Config.TableName, strWhereStatement);
                if (transaction != null)
                {
                    ret = transaction.ExecuteScalar(strXecSql, sqlParaList);
                }
                else
                {
                    ret = DatabaseFactory.GetCurrent().ExecuteScalar(strXecSql, sqlParaList);
                }
            }
            // Only a count of exactly 1 means the row exists. Zero, several rows and query
            // failures all return false, so they cannot be told apart here.
            if (ret.IsSuccess())
            {
                int cnt = ret.GetIntValue();
                if (cnt == 1) return true;
            }
            return false;
        }
        #endregion

        /// <summary>
        /// 获取当前实体的参数信息
        /// </summary>
        private Hashtable GetParameterList()
        {
            // Builds one parameter per field, holding its current value and keyed by column name.
            // Insert uses it as its parameter set.
            Hashtable dic = new Hashtable();
            foreach (EntityField field in m_Fields.Values)
            {
                dic[field.Config.FieldName] = GetValue(field.Config.FieldName);
            }
            return dic;
        }


        #region 批量数据读写接口
        /// <summary>
        /// 批量查询实体
        /// </summary>
        public static LeopardReturn MSelect(string tableName, Hashtable filters, out ArrayList Entities)
        {
            // The short overloads default to no transaction and the Default policy with no field
            // list.
            return MSelect(null, tableName, filters, EQueryPolicy.Default, null, out Entities);
        }
        /// <summary>
        /// 批量查询实体
        /// </summary>
        public static LeopardReturn MSelect(TransactionWork transactionWork, string tableName, Hashtable filters, out ArrayList Entities)
        {
            return MSelect(transactionWork, tableName, filters, EQueryPolicy.Default, null, out Entities);
        }
        /// <summary>
        /// 批量查询实体
        /// </summary>
        public static LeopardReturn MSelect(string tableName, Hashtable filters, EQueryPolicy queryPolicy, ArrayList fieldNameList, out ArrayList Entities)
        {
            return MSelect(null, tableName, filters, queryPolicy, fieldNameList, out Entities);
        }

        /// <summary>
        /// 批量查询实体
        /// </summary>
        public static LeopardReturn MSelect(TransactionWork transactionWork, string tableName, Hashtable filters, EQueryPolicy queryPolicy, ArrayList fieldNameList, out ArrayList Entities)
        {
            LeopardReturn ret;
            LeopardReturn opRet = new LeopardReturn();
            // Entities stays null whenever the method returns an error.
            Entities = null;
            // Filtering, field selection and building the entities are all done by EntityQueryer.
            // Adding filters or fields can fail before any query runs.
            EntityQueryer queryer = new EntityQueryer(tableName);
            queryer.QueryPolicy = queryPolicy;
            if (!queryer.AddFilters(filters))
            {
                return opRet.ReturnError("增加条件集合失败");
            }
            if (!queryer.AddFieldNameList(fieldNameList))
            {
                return opRet.ReturnError("增加字段列表失败");
            }
            ret = queryer.Query(transactionWork);
            if (ret.IsUnSuccess()) return opRet.ReturnError(ret);
            // On success the queryer's list is handed back as is, not copied.
            Entities = queryer.EntityList;
            return opRet.ReturnSuccess();
        }


        #endregion
    }
}
