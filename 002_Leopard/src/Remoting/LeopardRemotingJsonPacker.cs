/*
 * Converts a remote call (service name, method name, an optional LeopardReturn result and a list
 * of LeopardRemotingField arguments) to a JSON text and back again. PackJson builds a JObject tree
 * from the top down and hands each argument value to PackObjectJson. That method picks a table,
 * entity, memory-entity, hashtable or array writer by runtime type, and the collection writers
 * call it again for every element, so nesting recurses. UnpackJson parses the text and walks the
 * same shape; UnpackObjectJson picks a reader by the recorded type name, and the collection
 * readers recurse through it. Every value node is stored under a property named after its type
 * name, so writer and reader depend on the same names from LeopardRemotingUtil. Checked failures
 * come back as LeopardReturn results, and UnpackJson also catches exceptions and reports them the
 * same way.
 */
using System;
using System.Data;
using System.Text;
using System.Collections;
using System.Reflection;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using Leopard.Util;
using Leopard.Data;

namespace Leopard.Remoting
{
    /// <summary>
    /// Has no fields; every method is static and works only on its arguments and on the JSON tree
    /// it is building or reading.
    /// </summary>
    public class LeopardRemotingJsonPacker
    {
        #region 打包JSON

        /// <summary>
        /// 打包JSON
        /// </summary>
        public static LeopardReturn PackJson(System.Text.Encoding ContentEncoding, string ServiceName, string MethodName, LeopardReturn Return, ArrayList Fields, out string PackContent)
        {
            // Builds a document shaped as {InvokeInfo:{ServiceName,MethodName}, Return:{...},
            // Fields:[...]}, with Return present only when Return is not null; UnpackJson requires
            // InvokeInfo and Fields and treats Return as optional. Fields is enumerated without a
            // null check, so it must be non-null.
            LeopardReturn r;
            LeopardReturn lReturn = new LeopardReturn();
            // PackContent stays empty on every error return, because it is assigned only after the
            // whole tree has been built.
            PackContent = string.Empty;

            //创建JSON文档
            JObject jDocument = new JObject();

            //创建调用信息节点
            JObject jInvokeInfoNode = new JObject();
            jInvokeInfoNode.Add(new JProperty("ServiceName", ServiceName));
            jInvokeInfoNode.Add(new JProperty("MethodName", MethodName));
            // Nodes are attached to their parent before they are filled; the JObject keeps the
            // reference, so later Adds still appear in the output, and properties are written in
            // Add order. UnpackJson looks every property up by name, so that order does not matter
            // when reading.
            jDocument.Add(new JProperty("InvokeInfo", jInvokeInfoNode));

            //打包返回对象
            if (Return != null)
            {
                // ReturnCode and ReturnMessage are always written here, and UnpackJson rejects a
                // Return node that lacks either of them.
                JObject jReturnNode = new JObject();
                jDocument.Add(new JProperty("Return"    , jReturnNode));
                jReturnNode.Add(new JProperty("ReturnCode"    , Return.ReturnCode));
                jReturnNode.Add(new JProperty("ReturnMessage" , Return.ReturnMessage));

                // ReturnValue crosses only as its ToString text, so the receiver gets a string
                // whatever type it held; when it is null the property is omitted and UnpackJson
                // does not assign ReturnValue at all.
                if (Return.ReturnValue != null)
                {
                    jReturnNode.Add(new JProperty("ReturnValue", Return.ReturnValue.ToString()));
                }

                JArray jValues = new JArray();
                jReturnNode.Add(new JProperty("Values", jValues));
                // Each named value becomes {Name, DataType, <type name>: text}, and the receiver
                // finds the value under the key equal to DataType. These values are flattened with
                // ToString rather than passed through PackObjectJson, and the receiver rebuilds
                // them from that text alone with ConvertStringToObject. Example: a value Total
                // holding 12 gives {"Name":"Total","DataType":T,T:"12"}, where T is
                // GetObjectTypeName(typeof(int)).
                foreach (string valueName in Return.Values.Keys)
                {
                    JObject jValue = new JObject();
                    jValues.Add(jValue);

                    object valueObject = Return.GetValue(valueName);
                    // GetType is called on each stored value, so every entry in Return.Values must
                    // be non-null when packing.
                    string dataTypeName = LeopardRemotingUtil.GetObjectTypeName(valueObject.GetType());
                    jValue.Add(new JProperty("Name" , valueName));
                    jValue.Add(new JProperty("DataType" , dataTypeName));
                    jValue.Add(new JProperty(dataTypeName, valueObject.ToString()));
                }

                if (Return.ReturnTable != null)
                {
                    // The table is written under the fixed name ReturnTable rather than its type
                    // name, and UnpackJson reads exactly that property back into
                    // Return.ReturnTable.
                    r = PackDataTableJson(jReturnNode, Return.ReturnTable, "ReturnTable");
                    if (r.IsUnSuccess())
                    {
                        return lReturn.ReturnError("打包数据表失败");
                    }
                }
            }
        
            //创建字段节点
            JArray jFields = new JArray();
            jDocument.Add(new JProperty("Fields", jFields));
            // The foreach casts each element to LeopardRemotingField, so an element of any other
            // type throws InvalidCastException.
            foreach (LeopardRemotingField field in Fields)
            {
                JObject jField = new JObject();
                jFields.Add(jField);
                string fieldName = field.FieldName;
                object fieldObject = field.FieldValue;
                // A null argument value cannot be typed, so packing stops with an error naming the
                // field; the fields already added to the tree are dropped with it, because
                // PackContent is never assigned.
                if (fieldObject == null)
                {
                    return lReturn.ReturnError(string.Format("字段[{0:S}]值为空", fieldName));
                }
                string dataTypeName = LeopardRemotingUtil.GetObjectTypeName(fieldObject.GetType());
                jField.Add(new JProperty("FieldName"  , fieldName));
                jField.Add(new JProperty("FieldType"  , dataTypeName));
                // IsRefField is written as bool text, "True" or "False"; UnpackJson lower-cases it
                // and compares it with "true". Example: an int field Count = 5 that is not a
                // reference packs as
                // {"FieldName":"Count","FieldType":T,"IsRefField":"False",T:"5"}, with T the name
                // GetObjectTypeName gives for int.
                jField.Add(new JProperty("IsRefField" , field.IsRefField.ToString()));

                // PackObjectJson adds the value under the key equal to FieldType, which is the
                // same key UnpackJson uses to locate the value node.
                r = PackObjectJson(jField, fieldObject);
                if (r.IsUnSuccess())
                {
                    return lReturn.ReturnError(r,"打包对象节点失败");
                }

            }

            //返回JSON字符串
            PackContent = jDocument.ToString();
            return lReturn.ReturnSuccess();
        }

        /// <summary>
        /// 打包对象JSON
        /// </summary>
        private static LeopardReturn PackObjectJson(JObject jParentObject, object packObject)
        {
            // Chooses a writer by runtime type and always writes the value under a property named
            // dataTypeName on jParentObject, so that name must not already be used on the same
            // object. packObject must be non-null, since GetType is called on it first. The
            // is-tests run in order, so a type that matches several branches takes the first one,
            // and any type outside these branches is rejected with its type name in the message.
            LeopardReturn r;
            LeopardReturn lReturn = new LeopardReturn();

            string dataTypeName = LeopardRemotingUtil.GetObjectTypeName(packObject.GetType());
            if (packObject is int     || 
                packObject is double  ||
                packObject is string  ||
                packObject is DateTime||
                packObject is bool)
            {
                // Scalars are sent as their ToString text and rebuilt on the other side by
                // ConvertStringToObject from the type name; for example, true becomes "True" under
                // the bool type name.
                jParentObject.Add(new JProperty(dataTypeName, packObject.ToString()));
            }
            else if (packObject is ArrayList)
            {
                ArrayList packArrayList = packObject as ArrayList;
                // UnpackObjectJson compares this same name with the literals ArrayList, Hashtable,
                // DataTable, Entity and MemoryEntity, so the matching reader is reached only when
                // GetObjectTypeName returns exactly those strings for these types.
                r = PackArrayListJson(jParentObject, packArrayList, dataTypeName);
                if (r.IsUnSuccess())
                {
                    return lReturn.ReturnError("打包数组失败");
                }
            }
            else if (packObject is Hashtable)
            {
                Hashtable packHashtable = packObject as Hashtable;
                r = PackHashtableJson(jParentObject, packHashtable, dataTypeName);
                if (r.IsUnSuccess())
                {
                    return lReturn.ReturnError("打包哈希表失败");
                }
            }
            else if (packObject is DataTable)
            {
                DataTable packDataTable = packObject as DataTable;
                r = PackDataTableJson(jParentObject, packDataTable, dataTypeName);
                if (r.IsUnSuccess())
                {
                    return lReturn.ReturnError("打包数据表失败");
                }
            }
            else if (packObject is BaseEntity)
            {
                BaseEntity packEntity = packObject as BaseEntity;
                // PackEntityJson flattens each field to text and does not recurse, unlike
                // PackMemoryEntityJson, whose fields go back through PackObjectJson.
                r = PackEntityJson(jParentObject, packEntity, dataTypeName);
                if (r.IsUnSuccess())
                {
                    return lReturn.ReturnError("打包数据记录失败");
                }
            }
            else if (packObject is LeopardMemoryEntity)
            {
                LeopardMemoryEntity memoryEntity = packObject as LeopardMemoryEntity;
                r = PackMemoryEntityJson(jParentObject, memoryEntity, dataTypeName);
                if (r.IsUnSuccess())
                {
                    return lReturn.ReturnError("打包内存记录失败");
                }
            }
            else
            {
                return lReturn.ReturnError(string.Format("不支持的数据类型[{0:S}]", dataTypeName));
            }
            return lReturn.ReturnSuccess();
        }

        /// <summary>
        /// 打包数据表JSON
        /// </summary>
        private static LeopardReturn PackDataTableJson(JObject jParentObject, DataTable dataTable)
        {
            // Supplies the node name DataTable when the caller has none.
            return PackDataTableJson(jParentObject, dataTable, "DataTable");
        }

        /// <summary>
        /// 打包数据表JSON
        /// </summary>
        private static LeopardReturn PackDataTableJson(JObject jParentObject, DataTable dataTable, string nodeName)
        {
            //声明数据库对象
            string fieldName;
            string fieldValue;

            //创建节点
            LeopardReturn lReturn = new LeopardReturn();
            string jNodeName = string.IsNullOrEmpty(nodeName) ? "Entity" : nodeName;
            JObject jDataTable = new JObject();
            // The table becomes {Columns:[{Name,DataType}], Rows:[{column:text,...}]}. Column
            // types travel separately from the cell text, so UnpackDataTableJson can rebuild each
            // cell with its column's type.
            jParentObject.Add(new JProperty(jNodeName, jDataTable));

            //创建列集合
            JArray jColumns = new JArray();
            jDataTable.Add(new JProperty("Columns", jColumns));
            foreach (DataColumn dataColumn in dataTable.Columns)
            {
                JObject jColumn = new JObject();
                jColumns.Add(jColumn);
                jColumn.Add(new JProperty("Name" , dataColumn.ColumnName));
                // The column's declared DataType is sent, not the runtime type of any cell, and
                // UnpackDataTableJson recreates the column from this name with
                // GetObjectTypeFromName.
                jColumn.Add(new JProperty("DataType" , LeopardRemotingUtil.GetObjectTypeName(dataColumn.DataType)));
            }

            //创建记录集合
            JArray jRecords = new JArray();
            jDataTable.Add(new JProperty("Rows", jRecords));
            // Every cell of every row is written as text keyed by column name, and DataTable
            // column names are unique, so no row object gets a duplicate key. A row with Id 7 and
            // Name Tom under columns Id and Name becomes {"Id":"7","Name":"Tom"}.
            foreach (DataRow dataRow in dataTable.Rows)
            {
                JObject jRecord = new JObject();
                jRecords.Add(jRecord);
                foreach (DataColumn dataColumn in dataTable.Columns)
                {
                    fieldName = dataColumn.ColumnName;
                    // A DBNull cell becomes an empty string here, because DBNull.ToString returns
                    // an empty string.
                    fieldValue = dataRow[fieldName].ToString();
                    jRecord.Add(new JProperty(fieldName , fieldValue));
                }
            }
            return lReturn.ReturnSuccess();
        }

        /// <summary>
        /// 打包实体JSON
        /// </summary>
        private static LeopardReturn PackEntityJson(JObject jParentObject, BaseEntity baseEntity)
        {
            // Supplies the node name Entity when the caller has none.
            return PackEntityJson(jParentObject, baseEntity, "Entity");
        }

        /// <summary>
        /// 打包实体JSON
        /// </summary>
        private static LeopardReturn PackEntityJson(JObject jParentObject, BaseEntity baseEntity, string nodeName)
        {
            //创建节点
            LeopardReturn lReturn = new LeopardReturn();
            string jNodeName = string.IsNullOrEmpty(nodeName) ? "Entity" : nodeName;
            JObject jEntity = new JObject();
            jParentObject.Add(new JProperty(jNodeName, jEntity));
            // UnpackEntityJson passes DllName, NameSpace and TableName to
            // AssemblyUtil.GetClassType to find the class to create, so on the receiving side they
            // must resolve to a concrete BaseEntity subclass.
            jEntity.Add(new JProperty("DllName"   , baseEntity.x.Config.DllName));
            jEntity.Add(new JProperty("NameSpace" , baseEntity.x.Config.NameSpace));
            jEntity.Add(new JProperty("TableName" , baseEntity.x.TableName));
            
            //创建字段集合
            JArray jFields = new JArray();
            jEntity.Add(new JProperty("Fields", jFields));

            // Fields are enumerated from the Hashtable filled by CopyTo, so the JSON lists them in
            // Hashtable order, which is not defined. UnpackEntityJson collects them into a
            // Hashtable as well, so their order plays no part.
            Hashtable hashFields = new Hashtable();
            baseEntity.x.CopyTo(hashFields);
            foreach (string fieldName in hashFields.Keys)
            {
                JObject jField = new JObject();
                jFields.Add(jField);
                object fieldValue = hashFields[fieldName];
                string dataTypeName = LeopardRemotingUtil.GetObjectTypeName(fieldValue.GetType());
                jField.Add(new JProperty("DataType" , dataTypeName));
                jField.Add(new JProperty("Name" , fieldName));
                // Each field is flattened to its ToString text under its type name and never
                // passed through PackObjectJson; UnpackEntityJson reads it back through
                // UnpackObjectJson using the recorded DataType. Keys must be strings, since the
                // foreach casts them, and values must be non-null for GetType.
                jField.Add(new JProperty(dataTypeName , fieldValue.ToString()));
            }
            return lReturn.ReturnSuccess();
        }
        /// <summary>
        /// 打包内存记录JSON
        /// </summary>
        private static LeopardReturn PackMemoryEntityJson(JObject jParentObject, LeopardMemoryEntity memoryEntity)
        {
            // Supplies the node name MemoryEntity when the caller has none.
            return PackMemoryEntityJson(jParentObject, memoryEntity, "MemoryEntity");
        }

        /// <summary>
        /// 打包内存记录JSON
        /// </summary>
        private static LeopardReturn PackMemoryEntityJson(JObject jParentObject, LeopardMemoryEntity memoryEntity, string nodeName)
        {
            LeopardReturn r;
            LeopardReturn lReturn = new LeopardReturn();

            //创建节点
            string jNodeName = string.IsNullOrEmpty(nodeName) ? "MemoryEntity" : nodeName;
            JObject jEntity = new JObject();
            jParentObject.Add(new JProperty(jNodeName, jEntity));

            // The three coordinates come from reflection rather than from the object's data:
            // Module.Name is the module file name, Namespace is the CLR namespace, and Name is the
            // class name, which is stored as TableName. UnpackMemoryEntityJson passes the same
            // three strings to AssemblyUtil.GetClassType to find the class again.
            Type type = memoryEntity.GetType();
            string entityDllName = type.Module.Name;
            string entityNameSpace = type.Namespace;
            string entityClassName = type.Name;

            jEntity.Add(new JProperty("DllName"   , entityDllName));
            jEntity.Add(new JProperty("NameSpace" , entityNameSpace));
            jEntity.Add(new JProperty("TableName" , entityClassName));

            
            //创建字段集合
            JArray jFields = new JArray();
            jEntity.Add(new JProperty("Fields", jFields));
            // Field values go through PackObjectJson, so a memory entity may hold lists,
            // hashtables, tables or other entities, and they are packed recursively.
            foreach (string fieldName in memoryEntity.Values.Keys)
            {
                JObject jField = new JObject();
                jFields.Add(jField);
                object fieldValue = memoryEntity.GetValue(fieldName);
                string dataTypeName = LeopardRemotingUtil.GetObjectTypeName(fieldValue.GetType());
                jField.Add(new JProperty("DataType" , dataTypeName));
                jField.Add(new JProperty("Name" , fieldName));

                // The DataType entry above and the value key written by PackObjectJson carry the
                // same name, which lets the reader find the value from DataType.
                r = PackObjectJson(jField, fieldValue);
                if (r.IsUnSuccess())
                {
                    return lReturn.ReturnError(r , "打包对象节点失败");
                }
            }
            return lReturn.ReturnSuccess();
        }

        /// <summary>
        /// 打包哈希表JSON
        /// </summary>
        private static LeopardReturn PackHashtableJson(JObject jParentObject, Hashtable hashTable)
        {
            // Supplies the node name Hashtable when the caller has none.
            return PackHashtableJson(jParentObject, hashTable, "Hashtable");
        }

        /// <summary>
        /// A Hashtable becomes an array of {DataType, Key, &lt;type name&gt;: value} records, one
        /// per entry, with each value packed recursively by PackObjectJson. Example: a table
        /// holding "a" → 1 gives [{"DataType":T,"Key":"a",T:"1"}], with T the int type name.
        /// </summary>
        private static LeopardReturn PackHashtableJson(JObject jParentObject, Hashtable hashTable, string nodeName)
        {
            LeopardReturn r;
            LeopardReturn lReturn = new LeopardReturn();

            //创建节点
            string jNodeName = string.IsNullOrEmpty(nodeName) ? "Hashtable" : nodeName;
            JArray jHashtableObjects = new JArray();
            jParentObject.Add(new JProperty(jNodeName, jHashtableObjects));
            
            // Keys must be strings, because the foreach casts each key; any other key type throws
            // InvalidCastException, and PackJson does not catch it. Values must be non-null, since
            // GetType is called on each.
            foreach (string fieldKey in hashTable.Keys)
            {
                JObject jRecord = new JObject();
                jHashtableObjects.Add(jRecord);
                object fieldValue = hashTable[fieldKey];

                string dataTypeName = LeopardRemotingUtil.GetObjectTypeName(fieldValue.GetType());
                jRecord.Add(new JProperty("DataType" , dataTypeName));
                jRecord.Add(new JProperty("Key" , fieldKey));

                r = PackObjectJson(jRecord, fieldValue);
                if (r.IsUnSuccess())
                {
                    return lReturn.ReturnError(r , "打包对象节点失败");
                }
            }
            return lReturn.ReturnSuccess();
        }
        
        /// <summary>
        /// 打包数组JSON
        /// </summary>
        private static LeopardReturn PackArrayListJson(JObject jParentObject, ArrayList arrayList)
        {
            // Supplies the node name ArrayList when the caller has none.
            return PackArrayListJson(jParentObject, arrayList, "ArrayList");
        }
        /// <summary>
        /// An ArrayList becomes an array of {DataType, &lt;type name&gt;: value} records in list
        /// order, so UnpackArrayListJson restores the same order; nested lists, tables and entities
        /// recurse through PackObjectJson.
        /// </summary>
        private static LeopardReturn PackArrayListJson(JObject jParentObject, ArrayList arrayList, string nodeName)
        {
            LeopardReturn r;
            LeopardReturn lReturn = new LeopardReturn();

            //创建节点
            //获取节点名称
            string jNodeName = string.IsNullOrEmpty(nodeName) ? "ArrayList" : nodeName;
            JArray jArrayObjects = new JArray();
            jParentObject.Add(new JProperty(jNodeName, jArrayObjects));
            
            foreach (object arrayObject in arrayList)
            {
                JObject jRecord = new JObject();
                jArrayObjects.Add(jRecord);
                // Elements must be non-null, since GetType is called on each one.
                string dataTypeName = LeopardRemotingUtil.GetObjectTypeName(arrayObject.GetType());
                jRecord.Add(new JProperty("DataType" , dataTypeName));
                r = PackObjectJson(jRecord, arrayObject);
                if (r.IsUnSuccess())
                {
                    return lReturn.ReturnError(r , "打包对象节点失败");
                }
            }
            return lReturn.ReturnSuccess();
        }
        

        #endregion

        #region 解包JSON

        /// <summary>
        /// 解包JSON
        /// </summary>
        public static LeopardReturn UnpackJson(string UnpackContent, out string ServiceName, out string MethodName, out LeopardReturn Return, out ArrayList Fields)
        {
            // Every out parameter is set before any check, so each return, success or error,
            // leaves them defined; after an error they hold whatever was read before the failure.
            // Return is a new LeopardReturn even when the document has no Return node.
            JProperty jProperty;
            LeopardReturn r;
            LeopardReturn lReturn = new LeopardReturn();
            ServiceName = string.Empty;
            MethodName = string.Empty;
            Return = new LeopardReturn();
            Fields = new ArrayList();
            
            // The direct casts, and member calls on the results of as-casts, throw when the
            // document has an unexpected shape. The catch turns these, along with any exception
            // from the helpers, into an error result carrying the exception message.
            try
            {
                //读取解包文档
                JObject jReturnDocument = JObject.Parse(UnpackContent);

                //读取调用信息节点
                jProperty = jReturnDocument.Property("InvokeInfo");
                if (jProperty == null)
                {
                    return lReturn.ReturnError("调用信息节点不存在");
                }

                // If InvokeInfo is not an object, jInvokeInfoNode is null and the next Property
                // call throws into the catch.
                JObject jInvokeInfoNode = jProperty.Value as JObject;

                //获取服务名称
                jProperty = jInvokeInfoNode.Property("ServiceName");
                if (jProperty == null)
                {
                    return lReturn.ReturnError("服务名节点不存在");
                }
                // For a JSON string, Value.ToString returns its plain contents, so the names come
                // back exactly as they were packed.
                ServiceName = jProperty.Value.ToString();

                //获取方法名称
                jProperty = jInvokeInfoNode.Property("MethodName");
                if (jProperty == null)
                {
                    return lReturn.ReturnError("方法名称节点不存在");
                }
                MethodName = jProperty.Value.ToString();

                //解包返回对象
                jProperty = jReturnDocument.Property("Return");
                // The Return node is optional; without it, Return stays the fresh LeopardReturn
                // created above.
                if (jProperty != null)
                {
                    //读取返回信息节点
                    JObject jReturnNode = jProperty.Value as JObject;

                    //获取返回代码
                    jProperty = jReturnNode.Property("ReturnCode");
                    // Once a Return node exists, ReturnCode and ReturnMessage are mandatory,
                    // matching PackJson, which always writes both.
                    if (jProperty == null)
                    {
                        return lReturn.ReturnError("返回代码节点不存在");
                    }
                    Return.ReturnCode = jProperty.Value.ToString();

                    //获取返回信息
                    jProperty = jReturnNode.Property("ReturnMessage");
                    if (jProperty == null)
                    {
                        return lReturn.ReturnError("返回信息节点不存在");
                    }
                    Return.ReturnMessage = jProperty.Value.ToString();

                    // ReturnValue is optional and is restored only as text, whatever type it had
                    // before packing.
                    jProperty = jReturnNode.Property("ReturnValue");
                    if (jProperty != null)
                    {
                        Return.ReturnValue = jProperty.Value.ToString();
                    }

                    jProperty = jReturnNode.Property("Values");
                    if (jProperty != null)
                    {
                        //读取返回值节点
                        JArray jValues = (JArray)jProperty.Value;

                        // Each entry is located through its DataType: the value sits under a
                        // property with exactly that name, and ConvertStringToObject turns its
                        // text back into an object of that type. An entry
                        // {"Name":"Total","DataType":T,T:"12"} becomes SetValue("Total", 12) when
                        // T names int.
                        foreach (JObject jField in jValues.Children())
                        {
                            jProperty = jField.Property("Name");
                            if (jProperty == null)
                            {
                                return lReturn.ReturnError("获取名称失败");
                            }
                            string fieldName = jProperty.Value.ToString();

                            jProperty = jField.Property("DataType");
                            if (jProperty == null)
                            {
                                return lReturn.ReturnError("获取数据类型失败");
                            }
                            string fieldType = jProperty.Value.ToString();

                            jProperty = jField.Property(fieldType);
                            if (jProperty == null)
                            {
                                return lReturn.ReturnError("获取值节点失败");
                            }
                            
                            string fieldText = jProperty.Value.ToString();

                            //转化对象
                            object fieldValue;
                            string convertMessage;
                            
                            if (!LeopardRemotingUtil.ConvertStringToObject(fieldText, fieldType, out fieldValue, out convertMessage))
                            {
                                return lReturn.ReturnError(convertMessage);
                            }                            
                            Return.SetValue(fieldName, fieldValue);
                        }
                    }

                    //返回数据表
                    jProperty = jReturnNode.Property("ReturnTable");
                    if (jProperty != null)
                    {
                        DataTable returnDataTable = null;

                        //读取数据表节点
                        JObject jDataTable = (JObject)jProperty.Value;
                        r = UnpackDataTableJson(jDataTable, out returnDataTable);
                        if (r.IsUnSuccess())
                        {
                            return lReturn.ReturnError(r , "解包返回数据表节点失败");
                        }
                        Return.ReturnTable = returnDataTable;
                    }
                }              

                //读取服务字段节点
                jProperty = jReturnDocument.Property("Fields");
                if (jProperty == null)
                {
                    return lReturn.ReturnError("服务字段集合节点不存在");
                }

                JArray JFieldNodes = (JArray)jProperty.Value;
                // Field records are read in array order and appended to Fields in that order, so
                // argument positions survive the round trip.
                foreach (JObject jField in JFieldNodes.Children())
                {
                    object fieldValue = null;
                    jProperty = jField.Property("FieldName");
                    if (jProperty == null)
                    {
                        return lReturn.ReturnError("获取字段名称失败");
                    }
                    string fieldName = jProperty.Value.ToString();

                    jProperty = jField.Property("FieldType");
                    if (jProperty == null)
                    {
                        return lReturn.ReturnError("获取字段类型失败");
                    }
                    string fieldType = jProperty.Value.ToString();
                    
                    jProperty = jField.Property("IsRefField");
                    if (jProperty == null)
                    {
                        return lReturn.ReturnError("获取是否引用字段失败");
                    }
                    //转化对象
                    bool isRefField = jProperty.Value.ToString().ToLower().Equals("true");

                    // The value node is found under the key equal to FieldType, the convention
                    // every writer in this class follows.
                    jProperty = jField.Property(fieldType);
                    if (jProperty == null)
                    {
                        return lReturn.ReturnError("获取值节点失败");
                    }
                    // UnpackObjectJson receives the raw token, so collections and entities come
                    // back as objects and scalars come back through ConvertStringToObject.
                    r = UnpackObjectJson(jProperty.Value, fieldType, out fieldValue);
                    if (r.IsUnSuccess())
                    {
                        return lReturn.ReturnError(r , "解包值节点失败");
                    }
                    Fields.Add(new LeopardRemotingField(fieldName , fieldValue, isRefField));
                }
            }
            catch (Exception ex)
            {
                 string lMessage = string.Format("读取JSON失败{0:S}" , ex.Message);
                 return lReturn.ReturnError(lMessage);
            }
            return lReturn.ReturnSuccess();
        }

        /// <summary>
        /// 解包对象JSON
        /// </summary>
        private static LeopardReturn UnpackObjectJson(JToken jToken, string dataType, out object unpackObject)
        {
            // Chooses a reader by the type-name string: five literals select the structure
            // readers, and any other name is treated as a scalar whose text ConvertStringToObject
            // converts. If a structure was packed under a name other than these literals, it
            // reaches the scalar branch, and the JValue cast there throws.
            LeopardReturn r;
            LeopardReturn lReturn = new LeopardReturn();
            unpackObject = null;

            if (dataType == "DataTable")
            {
                DataTable unpackDataTable = null;
                r = UnpackDataTableJson(jToken, out unpackDataTable);
                if (r.IsUnSuccess())
                {
                    return lReturn.ReturnError(r , "解包数据表节点失败");
                }
                unpackObject = unpackDataTable;
            }
            else if (dataType == "Entity")
            {
                BaseEntity unpackEntity;
                r = UnpackEntityJson(jToken, out unpackEntity);
                if (r.IsUnSuccess())
                {
                    return lReturn.ReturnError(r , "解包数据记录节点失败");
                }
                unpackObject = unpackEntity;
            }
            else if (dataType == "MemoryEntity")
            {
                LeopardMemoryEntity memoryEntity;
                r = UnpackMemoryEntityJson(jToken, out memoryEntity);
                if (r.IsUnSuccess())
                {
                    return lReturn.ReturnError(r , "解包内存记录节点失败");
                }
                unpackObject = memoryEntity;
            }
            else if (dataType == "ArrayList")
            {
                ArrayList unpackArrayList = null;
                r = UnpackArrayListJson(jToken, out unpackArrayList);
                if (r.IsUnSuccess())
                {
                    return lReturn.ReturnError(r , "解包数组节点失败");
                }
                unpackObject = unpackArrayList;
            }
            else if (dataType == "Hashtable")
            {
                Hashtable unpackHashtable = null;
                r = UnpackHashtableJson(jToken, out unpackHashtable);
                if (r.IsUnSuccess())
                {
                    return lReturn.ReturnError(r , "解包哈希表节点失败");
                }
                unpackObject = unpackHashtable;
            }
            else
            {
                // Scalars were packed as JSON strings, so the token is a JValue; an object or
                // array token reaching this point makes the cast throw, which is caught only by
                // UnpackJson's catch.
                string fieldText = ((JValue)jToken).Value.ToString();
                string convertMessage;
                if (!LeopardRemotingUtil.ConvertStringToObject(fieldText, dataType, out unpackObject, out convertMessage))
                {
                    return lReturn.ReturnError(convertMessage);
                }                            
            }
            return lReturn.ReturnSuccess();
        }

        /// <summary>
        /// 解包数据表JSON
        /// </summary>
        private static LeopardReturn UnpackDataTableJson(JToken jToken, out DataTable dataTable)
        {
            LeopardReturn lReturn = new LeopardReturn();
            // dataTable is assigned first so the out parameter is set on every error return; after
            // an error it may hold the columns and rows read so far.
            dataTable = new DataTable();
            
            JProperty jProperty;
            JObject jUnpackEntity = (JObject)jToken;

            //读取列集合
            jProperty = jUnpackEntity.Property("Columns");
            if (jProperty == null)
            {
                return lReturn.ReturnError("列集合节点不存在");
            }

            // The as-cast yields null when Columns is not an array, and enumerating it then throws
            // into UnpackJson's catch.
            JArray jColumns = jProperty.Value as JArray;
            foreach (JObject jColumn in jColumns.Children())
            {
                jProperty = jColumn.Property("Name");
                if (jProperty == null)
                {
                    return lReturn.ReturnError("获取列名称失败");
                }
                string columnName = jProperty.Value.ToString();

                jProperty = jColumn.Property("DataType");
                if (jProperty == null)
                {
                    return lReturn.ReturnError("获取列数据类型失败");
                }
                string columnDataType = jProperty.Value.ToString();

                // Column types are restored from their names by GetObjectTypeFromName, so the
                // rebuilt table has the packed columns in the packed order.
                dataTable.Columns.Add(new DataColumn(columnName, LeopardRemotingUtil.GetObjectTypeFromName(columnDataType)));
            }

            //读取记录集合
            jProperty = jUnpackEntity.Property("Rows");
            if (jProperty == null)
            {
                return lReturn.ReturnError("行集合节点不存在");
            }

            JArray jRows = jProperty.Value as JArray;
            foreach (JObject jRow in jRows.Children())
            {
                DataRow dataRow = dataTable.NewRow();
                // Row properties are matched to columns by name, not by position. A property that
                // names no column aborts the whole unpack, and a column missing from the row keeps
                // the new row's default value.
                foreach (JProperty jField in jRow.Children())
                {
                    string fieldName = jField.Name;
                    string fieldValue = jField.Value.ToString();
                    //转化对象
                    object fieldObject = null;
                    DataColumn dataColumn = dataTable.Columns[fieldName];
                    if (dataColumn == null)
                    {
                        string lMessage = string.Format("列[{0:S}]不存在" , fieldName);
                        return lReturn.ReturnError(lMessage);
                    }
                    string convertMessage;
                    // The cell text is converted with the column's Type; for example, "7" under an
                    // int column becomes 7 before it is stored.
                    if (!LeopardRemotingUtil.ConvertStringToObject(fieldValue, dataColumn.DataType, out fieldObject, out convertMessage))
                    {
                        return lReturn.ReturnError(convertMessage);
                    }                            
                    dataRow[fieldName] = fieldObject;
                }
                // A row is added only after all its cells are set, so an error midway leaves that
                // row out of the table.
                dataTable.Rows.Add(dataRow);
            }
            return lReturn.ReturnSuccess();
        }

        /// <summary>
        /// 解包实体JSON
        /// </summary>
        private static LeopardReturn UnpackEntityJson(JToken jToken, out BaseEntity entity)
        {
            // Reads the class coordinates and every field first, then resolves and creates the
            // entity, so a bad field fails before any instance is made.
            LeopardReturn r;
            LeopardReturn lReturn = new LeopardReturn();
            entity = null;
            
            JProperty jProperty;
            JObject jUnpackEntity = (JObject)jToken;
            jProperty = jUnpackEntity.Property("DllName");
            if (jProperty == null)
            {
                return lReturn.ReturnError("获取动态库名称失败");
            }
            string entityDllName = jProperty.Value.ToString();
            
            jProperty = jUnpackEntity.Property("NameSpace");
            if (jProperty == null)
            {
                return lReturn.ReturnError("获取命名空间失败");
            }
            string entityNameSpace = jProperty.Value.ToString();

            jProperty = jUnpackEntity.Property("TableName");
            if (jProperty == null)
            {
                return lReturn.ReturnError("获取表名失败");
            }
            string entityTableName = jProperty.Value.ToString();

            jProperty = jUnpackEntity.Property("Fields");
            if (jProperty == null)
            {
                return lReturn.ReturnError("获取字段集合节点失败");
            }
            // Fields are rebuilt through UnpackObjectJson using each field's DataType; the
            // Hashtable indexer overwrites, so a repeated Name keeps its last value.
            JArray jFields = jProperty.Value as JArray;
            Hashtable unpackHashtable = new Hashtable();
            foreach (JObject jField in jFields.Children())
            {
                jProperty = jField.Property("Name");
                if (jProperty == null)
                {
                    return lReturn.ReturnError("获取名称失败");
                }
                string fieldName = jProperty.Value.ToString();

                jProperty = jField.Property("DataType");
                if (jProperty == null)
                {
                    return lReturn.ReturnError("获取数据类型失败");
                }
                string fieldDataType = jProperty.Value.ToString();

                jProperty = jField.Property(fieldDataType);
                if (jProperty == null)
                {
                    return lReturn.ReturnError("获取值节点失败");
                }
                object unpackObject = null;
                r = UnpackObjectJson(jProperty.Value, fieldDataType, out unpackObject);
                if (r.IsUnSuccess())
                {
                    return lReturn.ReturnError(r , "解包节点失败");
                }
                unpackHashtable[fieldName] = unpackObject;
            }

            Type entityType;
            // GetClassType receives the DllName, NameSpace and TableName strings that
            // PackEntityJson wrote.
            r = AssemblyUtil.GetClassType(entityDllName, entityNameSpace, entityTableName, out entityType);
            if (r.IsUnSuccess())
            {
                return lReturn.ReturnError(r , "获取实体类型失败");
            }

            // The type must exist, be concrete and derive from BaseEntity before Activator runs,
            // so a document naming any other type yields an error and no instance.
            if (entityType == null || entityType.IsAbstract || !typeof(BaseEntity).IsAssignableFrom(entityType))
            {
                return lReturn.ReturnError("实体类型无效");
            }

            // Activator.CreateInstance(Type) needs a public parameterless constructor; without one
            // it throws, and UnpackJson's catch reports it.
            entity = (BaseEntity) System.Activator.CreateInstance(entityType);
            entity.x.Init(entityTableName);
            entity.x.CopyFrom(unpackHashtable);
            return lReturn.ReturnSuccess();
        }

        /// <summary>
        /// 解包内存记录JSON
        /// </summary>
        private static LeopardReturn UnpackMemoryEntityJson(JToken jToken, out LeopardMemoryEntity memoryEntity)
        {
            // Follows the same steps as UnpackEntityJson but checks against LeopardMemoryEntity;
            // here TableName carries the class name that PackMemoryEntityJson took from Type.Name.
            LeopardReturn r;
            LeopardReturn lReturn = new LeopardReturn();
            memoryEntity = null;

            JProperty jProperty;
            JObject jUnpackEntity = (JObject)jToken;
            jProperty = jUnpackEntity.Property("DllName");
            if (jProperty == null)
            {
                return lReturn.ReturnError("获取动态库名称失败");
            }
            string entityDllName = jProperty.Value.ToString();
            
            jProperty = jUnpackEntity.Property("NameSpace");
            if (jProperty == null)
            {
                return lReturn.ReturnError("获取命名空间失败");
            }
            string entityNameSpace = jProperty.Value.ToString();

            jProperty = jUnpackEntity.Property("TableName");
            if (jProperty == null)
            {
                return lReturn.ReturnError("获取表名失败");
            }
            string entityTableName = jProperty.Value.ToString();

            jProperty = jUnpackEntity.Property("Fields");
            if (jProperty == null)
            {
                return lReturn.ReturnError("获取字段集合节点失败");
            }
            JArray jFields = jProperty.Value as JArray;
            Hashtable unpackHashtable = new Hashtable();
            foreach (JObject jField in jFields.Children())
            {
                jProperty = jField.Property("Name");
                if (jProperty == null)
                {
                    return lReturn.ReturnError("获取名称失败");
                }
                string fieldName = jProperty.Value.ToString();

                jProperty = jField.Property("DataType");
                if (jProperty == null)
                {
                    return lReturn.ReturnError("获取数据类型失败");
                }
                string fieldDataType = jProperty.Value.ToString();

                jProperty = jField.Property(fieldDataType);
                if (jProperty == null)
                {
                    return lReturn.ReturnError("获取值节点失败");
                }
                object unpackObject = null;
                r = UnpackObjectJson(jProperty.Value, fieldDataType, out unpackObject);
                if (r.IsUnSuccess())
                {
                    return lReturn.ReturnError(r , "解包节点失败");
                }
                unpackHashtable[fieldName] = unpackObject;
            }

            Type entityType;
            r = AssemblyUtil.GetClassType(entityDllName, entityNameSpace, entityTableName, out entityType);
            if (r.IsUnSuccess())
            {
                return lReturn.ReturnError(r , "获取实体类型失败");
            }

            // Only concrete LeopardMemoryEntity types are accepted; an unresolved or unrelated
            // type yields an error and no instance.
            if (entityType == null || entityType.IsAbstract || !typeof(LeopardMemoryEntity).IsAssignableFrom(entityType))
            {
                return lReturn.ReturnError("内存记录类型无效");
            }

            // Unlike the entity path, no Init call comes before CopyFrom here.
            memoryEntity = (LeopardMemoryEntity) System.Activator.CreateInstance(entityType);
            memoryEntity.CopyFrom(unpackHashtable);
            return lReturn.ReturnSuccess();
        }

        /// <summary>
        /// 解包哈希表JSON
        /// </summary>
        private static LeopardReturn UnpackHashtableJson(JToken jToken, out Hashtable hashTable)
        {
            // Expects the array written by PackHashtableJson: each record's Key, DataType and
            // value node rebuild one entry, and a repeated Key keeps the last value.
            LeopardReturn r;
            LeopardReturn lReturn = new LeopardReturn();
            hashTable = new Hashtable();
            
            JProperty jProperty;
            // Each child is cast to JObject, which throws for an element that is not an object;
            // the exception reaches UnpackJson's catch.
            foreach (JObject jField in jToken.Children())
            {
                jProperty = jField.Property("Key");
                if (jProperty == null)
                {
                    return lReturn.ReturnError("获取名称失败");
                }
                string fieldName = jProperty.Value.ToString();

                jProperty = jField.Property("DataType");
                if (jProperty == null)
                {
                    return lReturn.ReturnError("获取数据类型失败");
                }
                string fieldDataType = jProperty.Value.ToString();

                jProperty = jField.Property(fieldDataType);
                if (jProperty == null)
                {
                    return lReturn.ReturnError("获取值节点失败");
                }
                object unpackObject = null;
                r = UnpackObjectJson(jProperty.Value, fieldDataType, out unpackObject);
                if (r.IsUnSuccess())
                {
                    return lReturn.ReturnError(r , "解包节点失败");
                }
                hashTable[fieldName] = unpackObject;
            }
            return lReturn.ReturnSuccess();
        }

        /// <summary>
        /// 解包数组JSON
        /// </summary>
        private static LeopardReturn UnpackArrayListJson(JToken jToken, out ArrayList arrayList)
        {
            // Reads the array written by PackArrayListJson and appends the elements in array
            // order, so list positions match the packed list; each element is rebuilt through
            // UnpackObjectJson from its DataType.
            LeopardReturn r;
            LeopardReturn lReturn = new LeopardReturn();
            arrayList = new ArrayList();
            
            JProperty jProperty;
            foreach (JObject jField in jToken.Children())
            {
                jProperty = jField.Property("DataType");
                if (jProperty == null)
                {
                    return lReturn.ReturnError("获取数据类型失败");
                }
                string fieldDataType = jProperty.Value.ToString();

                jProperty = jField.Property(fieldDataType);
                if (jProperty == null)
                {
                    return lReturn.ReturnError("获取值节点失败");
                }
                object unpackObject = null;
                r = UnpackObjectJson(jProperty.Value, fieldDataType, out unpackObject);
                if (r.IsUnSuccess())
                {
                    return lReturn.ReturnError(r , "解包节点失败");
                }
                arrayList.Add(unpackObject);
            }
            return lReturn.ReturnSuccess();
        }


        #endregion
    }
}
