/*
 * Serializes a remote call into one XML document and parses it back: the service name, the method
 * name, an optional result and a list of named argument fields. Packing sends each argument value
 * through PackObjectXml. That method writes the five supported scalar types as an element named
 * after their type name, and hands lists, hashtables, tables and entity records to dedicated
 * writers, some of which recurse back into it. Unpacking mirrors this. UnpackObjectXml dispatches
 * on the recorded type name to matching readers, and any other name goes to
 * LeopardRemotingUtil.ConvertStringToObject. The round trip depends on the GetObjectTypeName text
 * serving both as a DataType or FieldType value and as the element name the reader selects.
 * Problems found by the checks come back as a LeopardReturn error, and each method stops at the
 * first one.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using System.Data.OleDb;
using System.Xml;
using System.Collections;
using System.Reflection;
using Leopard.Data;
using Leopard.Util;

namespace Leopard.Remoting
{
    /// <summary>
    /// Leopard远程调用Xml打包
    /// </summary>
    public class LeopardRemotingXmlPacker
    {
        /// <summary>
        /// 打包Xml
        /// </summary>
        /// <param name="ContentEncoding">内容编码</param>
        /// <param name="ServiceName">XServices服务名</param>
        /// <param name="MethodName">方法名称</param>
        /// <param name="Return">返回值</param>
        /// <param name="Fields">字段集合</param>
        /// <param name="PackContent">打包内容</param>
        /// <returns></returns>
        public static LeopardReturn PackXml(Encoding ContentEncoding, string ServiceName, string MethodName, LeopardReturn Return, ArrayList Fields, out string PackContent)
        {
            // xPack builds only this method's own success or error result, while xReturn receives
            // each nested packer's result so that a failure there can end packing early.
            LeopardReturn xPack = new LeopardReturn();
            LeopardReturn xReturn;
            // PackContent gets real text only after the whole document has been written, so every
            // early error return leaves it as the empty string.
            PackContent = string.Empty;

            // The writer encodes into an in-memory stream with ContentEncoding. The same encoding
            // later decodes the bytes back into a string, so both steps must use one object.
            System.IO.MemoryStream XmlStream = new System.IO.MemoryStream();
            System.Xml.XmlTextWriter XmlWriter = new System.Xml.XmlTextWriter(XmlStream, ContentEncoding);
            // WriteStartDocument emits the XML declaration, and that declaration names the
            // writer's encoding.
            XmlWriter.WriteStartDocument();    //开始xml文档

            //写入根节点Root
            XmlWriter.WriteStartElement("Root"); //开始根节点Root

            //写入调用信息节点InvokeInfo
            XmlWriter.WriteStartElement("InvokeInfo");  //开始调用信息节点InvokeInfo
            // UnpackXml requires both ServiceName and MethodName and fails if either element is
            // missing. Empty text inside them is accepted.
            XmlWriter.WriteElementString("ServiceName", ServiceName); //写入服务名节点ServiceName
            XmlWriter.WriteElementString("MethodName", MethodName);//写入方法名称节点MethodName
            XmlWriter.WriteEndElement();    //结束调用信息节点InvokeInfo

            //写入返回节点Return
            if (Return != null)
            {
                // The Return element as a whole is optional. When Return is null nothing is
                // written here, and UnpackXml hands back a newly constructed LeopardReturn with no
                // fields filled in.
                XmlWriter.WriteStartElement("Return");  //开始返回节点Return

                //写入返回代码节点ReturnCode
                XmlWriter.WriteElementString("ReturnCode", Return.ReturnCode);

                //写入返回信息节点
                XmlWriter.WriteElementString("ReturnMessage", Return.ReturnMessage);

                //写入返回值节点
                if (Return.ReturnValue != null)
                {
                    // ReturnValue is flattened with ToString and read back as plain text, so its
                    // type is lost; an int 42 comes back as the string "42". A null value writes
                    // no element, and the reader then leaves ReturnValue unset.
                    XmlWriter.WriteElementString("ReturnValue", Return.ReturnValue.ToString());
                }

                //写入返回值集节点Values
                XmlWriter.WriteStartElement("Values");  //开始返回集换节点Values
                // Each Values entry becomes an Item holding Name, DataType and Value. Unlike
                // Fields, the value is always ToString text in an element literally named Value,
                // and PackObjectXml is not used. The reader rebuilds it only through
                // ConvertStringToObject with the recorded type name.
                foreach (string key in Return.Values.Keys)
                {
                    XmlWriter.WriteStartElement("Item");  //开始返回值节点Item

                    // Every entry must be non-null, because GetType is called on the value.
                    object objValue = Return.GetValue(key);
                    string dataType = LeopardRemotingUtil.GetObjectTypeName(objValue.GetType());
                    XmlWriter.WriteElementString("Name", key);
                    XmlWriter.WriteElementString("DataType", dataType);
                    XmlWriter.WriteElementString("Value", objValue.ToString());

                    XmlWriter.WriteEndElement();    //结束返回值节点Item
                }
                XmlWriter.WriteEndElement();    //结束返回值集节点Values

                //写入返回数据表节点ReturnTable
                if (Return.ReturnTable != null)
                {
                    // The result table is written under the fixed element name ReturnTable, which
                    // is the exact path UnpackXml selects. This bypasses the type-name dispatch
                    // used for field values.
                    xReturn = PackDataTableXml(XmlWriter, Return.ReturnTable, "ReturnTable");
                    if (xReturn.IsUnSuccess())
                    {
                        return xPack.ReturnError("打包数据表失败");
                    }
                }

                XmlWriter.WriteEndElement();    //结束返回节点Return
            }

            //服务字段集合
            XmlWriter.WriteStartElement("Fields");  //开始服务字段集合节点Fields
            // The Fields element is written even for an empty list, because UnpackXml treats a
            // missing Fields element as an error. Every list entry must be a LeopardRemotingField,
            // since the foreach casts each one.
            foreach (LeopardRemotingField Field in Fields)
            {
                XmlWriter.WriteStartElement("Field");  //开始服务字段节点Field
                //类型
                string FieldName = Field.FieldName;
                object FieldValue = Field.FieldValue;
                // A null value stops packing with an error that names the field, e.g. a field Qty
                // holding null. Both the type lookup and PackObjectXml need a concrete object.
                if (FieldValue == null)
                {
                    string xMsg = string.Format("字段[{0:S}]值为null", FieldName);
                    return xPack.ReturnError(xMsg);
                }
                // This one type name goes into FieldType and, through PackObjectXml, also becomes
                // the name of the value element. UnpackXml finds the value by selecting the child
                // named by the FieldType text. For Age = 30 with type name T the output is
                // <Field><FieldName>Age</FieldName><FieldType>T</FieldType><IsRefField>False</IsRefField><T>30</T></Field>.
                string dataType = LeopardRemotingUtil.GetObjectTypeName(FieldValue.GetType());
                XmlWriter.WriteElementString("FieldName", FieldName);
                XmlWriter.WriteElementString("FieldType", dataType);
                // bool.ToString gives True or False. The reader lowercases the text before
                // comparing it with true.
                XmlWriter.WriteElementString("IsRefField", Field.IsRefField.ToString());

                // PackObjectXml writes its value element inside the still-open Field element, so
                // the Field end tag must come after this call.
                xReturn = PackObjectXml(XmlWriter, FieldValue);
                if (xReturn.IsUnSuccess())
                {
                    return xPack.ReturnError(xReturn, "打包对象节点失败");
                }

                XmlWriter.WriteEndElement();    //结束服务字段节点Field
            }
            XmlWriter.WriteEndElement();    //结束服务字段集合节点Fields

            //根节点
            XmlWriter.WriteEndElement();    //写入根节点Root

            XmlWriter.WriteEndDocument();    //结束xml文档

            //读取XmlStream字符串
            XmlWriter.Flush();
            // Flush moves the writer's buffered output into the stream before it is read.
            // GetBuffer returns the whole internal array, which can be longer than the data, so
            // only Length bytes are decoded. A byte-order mark written by the encoding decodes to
            // a leading U+FEFF character, and UnpackXml trims that.
            PackContent = ContentEncoding.GetString(
                XmlStream.GetBuffer(),
                0,
                (int)XmlStream.Length);

            // Closing the XmlTextWriter also closes the MemoryStream under it, which is why this
            // happens only after the text has been copied out.
            XmlWriter.Close();

            return xPack.ReturnSuccess();
        }

        /// <summary>
        /// 打包对象Xml
        /// </summary>
        /// <param name="xmlTextWriter">XML写入器</param>
        /// <param name="packObject">待打包对象</param>
        /// <returns></returns>
        private static LeopardReturn PackObjectXml(XmlTextWriter xmlTextWriter, object packObject)
        {
            LeopardReturn xPack = new LeopardReturn();
            LeopardReturn xReturn;

            // dataType names the scalar element itself, or the wrapper element for each complex
            // type. This is what lets the unpacker select the node with the same text that the
            // surrounding DataType or FieldType carries.
            string dataType = LeopardRemotingUtil.GetObjectTypeName(packObject.GetType());
            // Only int, double, string, DateTime and bool are written as plain ToString text.
            // Other primitives such as long or decimal reach the final else and are refused.
            // DateTime and double text follows the current culture, and turning it back is left to
            // ConvertStringToObject.
            if (packObject is int || packObject is double || packObject is string || packObject is DateTime || packObject is bool)
            {
                xmlTextWriter.WriteElementString(dataType, packObject.ToString());
            }
            else if (packObject is ArrayList)
            {
                ArrayList arrayList = packObject as ArrayList;
                // The list wrapper is named with dataType rather than the ArrayList default, so it
                // matches the DataType or FieldType text written just before.
                xReturn = PackArrayListXml(xmlTextWriter, arrayList, dataType);
                if (xReturn.IsUnSuccess())
                {
                    return xPack.ReturnError("打包数组失败");
                }
            }
            else if (packObject is Hashtable)
            {
                Hashtable hashtable = packObject as Hashtable;
                // As with lists, the wrapper element takes the type name so that the reader can
                // locate it by that name.
                xReturn = PackHashtableXml(xmlTextWriter, hashtable, dataType);
                if (xReturn.IsUnSuccess())
                {
                    return xPack.ReturnError("打包哈希表失败");
                }
            }
            else if (packObject is DataTable)
            {
                DataTable dt = packObject as DataTable;
                // A table nested as a field value is wrapped in an element named by its type name,
                // not by ReturnTable.
                xReturn = PackDataTableXml(xmlTextWriter, dt, dataType);
                if (xReturn.IsUnSuccess())
                {
                    return xPack.ReturnError("打包数据表失败");
                }
            }
            else if (packObject is BaseEntity)
            {
                BaseEntity entity = packObject as BaseEntity;
                // Entity records are written as flat scalar fields. PackEntityXml does not call
                // back into PackObjectXml, so nested collections are not expanded inside them.
                xReturn = PackEntityXml(xmlTextWriter, entity, dataType);
                if (xReturn.IsUnSuccess())
                {
                    return xPack.ReturnError("打包数据记录失败");
                }
            }
            else if (packObject is LeopardMemoryEntity)
            {
                LeopardMemoryEntity memoryEntity = packObject as LeopardMemoryEntity;
                // Memory entities differ from BaseEntity records here: PackMemoryEntityXml sends
                // every value back through PackObjectXml, so they can hold lists, tables or
                // further records.
                xReturn = PackMemoryEntityXml(xmlTextWriter, memoryEntity, dataType);
                if (xReturn.IsUnSuccess())
                {
                    return xPack.ReturnError("打包内存记录失败");
                }
            }
            else
            {
                // Any other type ends the whole pack with an error that includes its type name.
                return xPack.ReturnError(string.Format("不支持的数据类型[{0:S}]", dataType));
            }
            return xPack.ReturnSuccess();
        }

        /// <summary>
        /// 打包DataTable
        /// </summary>
        /// <param name="xmlTextWriter">xml写入操作</param>
        /// <param name="dataTable">DataTable</param>
        /// <returns></returns>
        private static LeopardReturn PackDataTableXml(XmlTextWriter xmlTextWriter, DataTable dataTable)
        {
            // Uses DataTable as the element name when the caller gives none.
            return PackDataTableXml(xmlTextWriter, dataTable, "DataTable");
        }

        /// <summary>
        /// 打包DataTable
        /// </summary>
        /// <param name="xmlTextWriter">xml写入操作</param>
        /// <param name="dataTable">DataTable</param>
        /// <param name="nodeName">节点</param>
        /// <returns></returns>
        private static LeopardReturn PackDataTableXml(XmlTextWriter xmlTextWriter, DataTable dataTable, string nodeName)
        {
            LeopardReturn xPack = new LeopardReturn();

            string strItemName = string.Empty;
            string strItemValue = string.Empty;

            // A null or empty nodeName falls back to DataTable, so the start element always has a
            // name.
            string strNodeName = string.IsNullOrEmpty(nodeName) ? "DataTable" : nodeName;
            xmlTextWriter.WriteStartElement(strNodeName); //开始节点DataTable

            //写入数据表列集合节点Columns
            xmlTextWriter.WriteStartElement("Columns"); //开始数据表列集合节点Columns

            //写入列节点
            DataColumn column;
            // Columns are described before any rows, so the reader can create typed columns before
            // it converts row values. Each Column holds its Name and the GetObjectTypeName text of
            // column.DataType.
            foreach (object objColumn in dataTable.Columns)
            {
                column = (DataColumn)objColumn;
                xmlTextWriter.WriteStartElement("Column");
                {
                    xmlTextWriter.WriteElementString("Name", column.ColumnName);    //列名称
                    xmlTextWriter.WriteElementString("DataType", LeopardRemotingUtil.GetObjectTypeName(column.DataType));    //数据类型
                }
                xmlTextWriter.WriteEndElement();
            }
            xmlTextWriter.WriteEndElement();    //结束数据表列集合节点Columns

            //写入数据表行集合节点Rows
            xmlTextWriter.WriteStartElement("Rows");    //开始数据表行集合节点Rows

            foreach (DataRow dr in dataTable.Rows)
            {
                //写入行节点
                xmlTextWriter.WriteStartElement("Row"); //开始行节点Row
                // Every cell becomes an element named after its column, in column order. The
                // reader maps element names back to columns, so it can only parse the result if
                // column names are valid XML element names.
                foreach (object objColumn in dataTable.Columns)
                {
                    column = (DataColumn)objColumn;

                    strItemName = column.ColumnName;
                    // Cell values are written through ToString, and a DBNull cell becomes empty
                    // text. For example, a row with Id = 7 and Name = Tom produces
                    // <Row><Id>7</Id><Name>Tom</Name></Row>.
                    strItemValue = dr[strItemName].ToString();
                    xmlTextWriter.WriteElementString(strItemName, strItemValue);
                }
                xmlTextWriter.WriteEndElement();    //结束行节点Row
            }
            xmlTextWriter.WriteEndElement();    //结束数据表行集合节点Rows

            xmlTextWriter.WriteEndElement();    //结束节点DataTable

            return xPack.ReturnSuccess();
        }

        /// <summary>
        /// 打包数据记录
        /// </summary>
        /// <param name="xmlTextWriter">xml写入操作</param>
        /// <param name="baseEntity">数据记录</param>
        /// <returns></returns>
        private static LeopardReturn PackEntityXml(XmlTextWriter xmlTextWriter, BaseEntity baseEntity)
        {
            // Uses Entity as the element name when the caller gives none.
            return PackEntityXml(xmlTextWriter, baseEntity, "Entity");
        }

        /// <summary>
        /// 打包数据记录
        /// </summary>
        /// <param name="xmlTextWriter">xml写入操作</param>
        /// <param name="baseEntity">数据记录</param>
        /// <param name="nodeName">节点</param>
        /// <returns></returns>
        private static LeopardReturn PackEntityXml(XmlTextWriter xmlTextWriter, BaseEntity baseEntity, string nodeName)
        {
            LeopardReturn xPack = new LeopardReturn();

            // A null or empty nodeName falls back to Entity.
            string strNodeName = string.IsNullOrEmpty(nodeName) ? "Entity" : nodeName;
            //类型
            xmlTextWriter.WriteStartElement(strNodeName); //开始节点Entity

            // UnpackEntityXml hands these three values to AssemblyUtil.GetClassType and uses
            // TableName as the class name. Together they must therefore identify a loadable type
            // derived from BaseEntity.
            xmlTextWriter.WriteElementString("DllName", baseEntity.x.Config.DllName);
            xmlTextWriter.WriteElementString("NameSpace", baseEntity.x.Config.NameSpace);
            xmlTextWriter.WriteElementString("TableName", baseEntity.x.TableName);

            //写入字段集合节点Fields
            xmlTextWriter.WriteStartElement("Fields"); //开始字段集合字段节点Fields
            // The record's values are copied into a fresh Hashtable with CopyTo and written from
            // that copy. Keys must be strings and values non-null, because of the foreach cast and
            // the GetType call.
            Hashtable hashTable = new Hashtable();
            baseEntity.x.CopyTo(hashTable);
            object objValue;
            string dataType;
            foreach (string key in hashTable.Keys)
            {
                //写入字段节点
                xmlTextWriter.WriteStartElement("Field"); //开始字段节点Field

                objValue = hashTable[key];
                dataType = LeopardRemotingUtil.GetObjectTypeName(objValue.GetType());
                xmlTextWriter.WriteElementString("DataType", dataType);
                xmlTextWriter.WriteElementString("Name", key);
                // The value element is named after its type name, e.g.
                // <DataType>T</DataType><Name>Age</Name><T>30</T>. Its content is always ToString
                // text, and the reader converts it back with ConvertStringToObject, not
                // UnpackObjectXml.
                xmlTextWriter.WriteElementString(dataType, objValue.ToString());

                xmlTextWriter.WriteEndElement();    //结束字段节点Field
            }
            xmlTextWriter.WriteEndElement();    //结束字段集合字段节点Fields

            xmlTextWriter.WriteEndElement();    //结束节点Entity

            return xPack.ReturnSuccess();
        }

        /// <summary>
        /// 打包内存记录
        /// </summary>
        /// <param name="xmlTextWriter">xml写入操作</param>
        /// <param name="memoryEntity">内存记录</param>
        /// <returns></returns>
        private static LeopardReturn PackMemoryEntityXml(XmlTextWriter xmlTextWriter, LeopardMemoryEntity memoryEntity)
        {
            // Uses MemoryEntity as the element name when the caller gives none.
            return PackMemoryEntityXml(xmlTextWriter, memoryEntity, "MemoryEntity");
        }

        /// <summary>
        /// 打包内存记录
        /// </summary>
        /// <param name="xmlTextWriter">xml写入操作</param>
        /// <param name="memoryEntity">内存记录</param>
        /// <param name="nodeName">节点</param>
        /// <returns></returns>
        private static LeopardReturn PackMemoryEntityXml(XmlTextWriter xmlTextWriter, LeopardMemoryEntity memoryEntity, string nodeName)
        {
            LeopardReturn xPack = new LeopardReturn();

            // A null or empty nodeName falls back to MemoryEntity.
            string strNodeName = string.IsNullOrEmpty(nodeName) ? "MemoryEntity" : nodeName;
            //类型
            xmlTextWriter.WriteStartElement(strNodeName); //开始内存记录节点MemoryEntity

            // The type details come from the runtime object itself: DllName is the module file
            // name, NameSpace is the namespace and TableName is the bare class name.
            // UnpackMemoryEntityXml uses these three values to find and instantiate the same
            // class.
            Type xType = memoryEntity.GetType();
            string strDllName = xType.Module.Name;
            string strNameSpace = xType.Namespace;
            string strClassName = xType.Name;
            xmlTextWriter.WriteElementString("DllName", strDllName);
            xmlTextWriter.WriteElementString("NameSpace", strNameSpace);
            xmlTextWriter.WriteElementString("TableName", strClassName);

            //写入字段集合节点Fields
            xmlTextWriter.WriteStartElement("Fields"); //开始字段集合字段节点Fields
            object objValue;
            string dataType;
            LeopardReturn xReturn = null;

            // Values come from the Values keys and GetValue. Each value must be non-null because
            // GetType is called on it.
            foreach (string key in memoryEntity.Values.Keys)
            {
                //写入字段节点
                xmlTextWriter.WriteStartElement("Field"); //开始字段节点Field

                objValue = memoryEntity.GetValue(key);
                dataType = LeopardRemotingUtil.GetObjectTypeName(objValue.GetType());
                xmlTextWriter.WriteElementString("DataType", dataType);
                xmlTextWriter.WriteElementString("Name", key);

                // PackObjectXml writes an element named after dataType inside this Field, matching
                // the DataType text just written. A nested failure stops the record and carries
                // the inner result upward.
                xReturn = PackObjectXml(xmlTextWriter, objValue);
                if (xReturn.IsUnSuccess())
                {
                    return xPack.ReturnError(xReturn, "打包对象节点失败");
                }

                xmlTextWriter.WriteEndElement();    //结束字段节点Field
            }
            xmlTextWriter.WriteEndElement();    //结束字段集合字段节点Fields

            xmlTextWriter.WriteEndElement();    //结束内存记录节点MemoryEntity

            return xPack.ReturnSuccess();
        }

        /// <summary>
        /// 打包哈希表
        /// </summary>
        /// <param name="xmlTextWriter">xml写入操作</param>
        /// <param name="hashTable">哈希表</param>
        /// <returns></returns>
        private static LeopardReturn PackHashtableXml(XmlTextWriter xmlTextWriter, Hashtable hashTable)
        {
            // Uses Hashtable as the element name when the caller gives none.
            return PackHashtableXml(xmlTextWriter, hashTable, "Hashtable");
        }

        /// <summary>
        /// 打包哈希表
        /// </summary>
        /// <param name="xmlTextWriter">xml写入操作</param>
        /// <param name="hashTable">哈希表</param>
        /// <param name="nodeName">节点</param>
        /// <returns></returns>
        private static LeopardReturn PackHashtableXml(XmlTextWriter xmlTextWriter, Hashtable hashTable, string nodeName)
        {
            LeopardReturn xPack = new LeopardReturn();
            LeopardReturn xReturn;

            // A null or empty nodeName falls back to Hashtable.
            string strNodeName = string.IsNullOrEmpty(nodeName) ? "Hashtable" : nodeName;
            xmlTextWriter.WriteStartElement(strNodeName); //开始哈希表节点Hashtable
            object objValue;
            string dataType;
            // Keys must be strings, since the foreach casts each one. Items appear in the table's
            // enumeration order; the reader re-inserts them by key, so that order does not matter.
            foreach (string key in hashTable.Keys)
            {
                //写入哈希表项节点Item
                xmlTextWriter.WriteStartElement("Item"); //开始哈希表项节点Item

                objValue = hashTable[key];
                dataType = LeopardRemotingUtil.GetObjectTypeName(objValue.GetType());
                xmlTextWriter.WriteElementString("DataType", dataType);
                xmlTextWriter.WriteElementString("Key", key);//写入Key

                // Each value follows its DataType and Key, giving items such as
                // <Item><DataType>T</DataType><Key>k</Key><T>v</T></Item>. Nested lists or tables
                // recurse the same way.
                xReturn = PackObjectXml(xmlTextWriter, objValue);
                if (xReturn.IsUnSuccess())
                {
                    return xPack.ReturnError(xReturn, "打包对象节点失败");
                }

                xmlTextWriter.WriteEndElement();    //结束哈希表项节点Item
            }
            xmlTextWriter.WriteEndElement();    //结束哈希表节点Hashtable

            return xPack.ReturnSuccess();
        }

        /// <summary>
        /// 打包数组
        /// </summary>
        /// <param name="xmlTextWriter">xml写入操作</param>
        /// <param name="arrayList">数组</param>
        /// <returns></returns>
        private static LeopardReturn PackArrayListXml(XmlTextWriter xmlTextWriter, ArrayList arrayList)
        {
            // Uses ArrayList as the element name when the caller gives none.
            return PackArrayListXml(xmlTextWriter, arrayList, "ArrayList");
        }

        /// <summary>
        /// 打包数组
        /// </summary>
        /// <param name="xmlTextWriter">xml写入操作</param>
        /// <param name="arrayList">数组</param>
        /// <param name="nodeName">节点</param>
        /// <returns></returns>
        private static LeopardReturn PackArrayListXml(XmlTextWriter xmlTextWriter, ArrayList arrayList, string nodeName)
        {
            LeopardReturn xPack = new LeopardReturn();
            LeopardReturn xReturn;

            // A null or empty nodeName falls back to ArrayList.
            string strNodeName = string.IsNullOrEmpty(nodeName) ? "ArrayList" : nodeName;
            xmlTextWriter.WriteStartElement(strNodeName); //开始数组节点ArrayList

            string dataType;
            // Items are written in list order and appended back in document order, so their order
            // survives the round trip. Each item must be non-null, because GetType is called on
            // it.
            foreach (object objItem in arrayList)
            {
                //写入数据项节点Item
                xmlTextWriter.WriteStartElement("Item"); //开始数组项节点Item

                dataType = LeopardRemotingUtil.GetObjectTypeName(objItem.GetType());
                xmlTextWriter.WriteElementString("DataType", dataType);

                // A failure in any nested item stops the whole list, and the inner result is
                // passed up with the message.
                xReturn = PackObjectXml(xmlTextWriter, objItem);
                if (xReturn.IsUnSuccess())
                {
                    return xPack.ReturnError(xReturn, "打包对象节点失败");
                }

                xmlTextWriter.WriteEndElement();    //结束数组项节点Item
            }
            xmlTextWriter.WriteEndElement();    //结束数组节点ArrayList

            return xPack.ReturnSuccess();
        }

        /// <summary>
        /// 解包Xml
        /// </summary>
        /// <param name="UnpackContent">解包内容</param>
        /// <param name="ServiceName">XServices服务名</param>
        /// <param name="MethodName">方法名称</param>
        /// <param name="Return">返回值</param>
        /// <param name="Fields">字段集合</param>
        /// <returns></returns>
        public static LeopardReturn UnpackXml(string UnpackContent, out string ServiceName, out string MethodName, out LeopardReturn Return, out ArrayList Fields)
        {
            LeopardReturn xUnpack = new LeopardReturn();
            LeopardReturn xReturn;
            // The out values start as empty strings, a new LeopardReturn and an empty list, so
            // callers receive objects even after a failure. Anything already filled in before the
            // failure stays in them.
            ServiceName = string.Empty;
            MethodName = string.Empty;
            Return = new LeopardReturn();
            Fields = new ArrayList();

            try
            {
                XmlDocument xDocument = new XmlDocument();
                xDocument.XmlResolver = null;
                // With XmlResolver set to null, the document does not resolve external resources
                // such as a referenced DTD. TrimStart removes leading U+FEFF characters, which
                // appear when the packing encoding wrote a byte-order mark before the bytes were
                // decoded to text.
                xDocument.LoadXml(UnpackContent.TrimStart('\uFEFF'));

                // InvokeInfo, ServiceName and MethodName are all required. A missing element ends
                // unpacking with its own error message.
                XmlElement xInvokeInfoNode = (XmlElement)xDocument.SelectSingleNode("/Root/InvokeInfo");
                if (xInvokeInfoNode == null)
                {
                    return xUnpack.ReturnError("调用信息节点不存在");
                }

                //访问服务名
                XmlElement xServiceNameNode = (XmlElement)xDocument.SelectSingleNode("/Root/InvokeInfo/ServiceName");
                if (xServiceNameNode == null)
                {
                    return xUnpack.ReturnError("服务名节点不存在");
                }
                ServiceName = xServiceNameNode.InnerText;

                //访问方法名称
                XmlElement xMethodNameNode = (XmlElement)xDocument.SelectSingleNode("/Root/InvokeInfo/MethodName");
                if (xMethodNameNode == null)
                {
                    return xUnpack.ReturnError("方法名称节点不存在");
                }
                MethodName = xMethodNameNode.InnerText;

                //返回节点
                XmlElement xReturnNode = (XmlElement)xDocument.SelectSingleNode("/Root/Return");
                // Return is optional as a whole. Once it is present, ReturnCode and ReturnMessage
                // are required, while ReturnValue, Values and ReturnTable may be absent.
                if (xReturnNode != null)
                {
                    //返回代码节点ReturnCode
                    XmlElement xReturnCodeNode = (XmlElement)xDocument.SelectSingleNode("/Root/Return/ReturnCode");
                    if (xReturnCodeNode == null)
                    {
                        return xUnpack.ReturnError("返回代码节点不存在");
                    }
                    Return.ReturnCode = xReturnCodeNode.InnerText;

                    //返回信息节点ReturnMessage
                    XmlElement xReturnMessageNode = (XmlElement)xDocument.SelectSingleNode("/Root/Return/ReturnMessage");
                    if (xReturnMessageNode == null)
                    {
                        return xUnpack.ReturnError("返回信息节点不存在");
                    }
                    Return.ReturnMessage = xReturnMessageNode.InnerText;

                    //返回值节点ReturnValue
                    XmlElement xReturnValueNode = (XmlElement)xDocument.SelectSingleNode("/Root/Return/ReturnValue");
                    if (xReturnValueNode != null)
                    {
                        // ReturnValue is restored as a string, whatever type was packed.
                        Return.ReturnValue = xReturnValueNode.InnerText;
                    }

                    //返回集节点
                    XmlElement xReturnValuesNode = (XmlElement)xDocument.SelectSingleNode("/Root/Return/Values");
                    if (xReturnValuesNode != null)
                    {
                        // Each child of Values is cast to XmlElement, so a non-element child makes
                        // the cast throw. The catch below turns that exception into an error
                        // result.
                        foreach (XmlElement xReturnValueItem in xReturnValuesNode.ChildNodes)
                        {
                            XmlElement xReturnValueItemNameNode = (XmlElement)xReturnValueItem.SelectSingleNode("Name");
                            if (xReturnValueItemNameNode == null)
                            {
                                return xUnpack.ReturnError("获取名称失败");
                            }
                            string strValueName = xReturnValueItemNameNode.InnerText;

                            XmlElement xReturnValueItemValueNode = (XmlElement)xReturnValueItem.SelectSingleNode("Value");
                            if (xReturnValueItemValueNode == null)
                            {
                                return xUnpack.ReturnError("获取值失败");
                            }
                            string strValue = xReturnValueItemValueNode.InnerText;

                            XmlElement xReturnValueItemDataTypeNode = (XmlElement)xReturnValueItem.SelectSingleNode("DataType");
                            if (xReturnValueItemDataTypeNode == null)
                            {
                                return xUnpack.ReturnError("获取数据类型失败");
                            }
                            string strDataType = xReturnValueItemDataTypeNode.InnerText;

                            object xValue;
                            string errMsg;
                            // The value text is converted with its recorded type name. If
                            // conversion fails, ConvertStringToObject's own message is returned
                            // unchanged, and values stored by earlier iterations stay in Return.
                            if (!LeopardRemotingUtil.ConvertStringToObject(strValue, strDataType, out xValue, out errMsg))
                            {
                                return xUnpack.ReturnError(errMsg);
                            }

                            Return.SetValue(strValueName, xValue);
                        }
                    }

                    //返回数据表节点ReturnTable
                    XmlElement xReturnTableNode = (XmlElement)xDocument.SelectSingleNode("/Root/Return/ReturnTable");
                    if (xReturnTableNode != null)
                    {
                        DataTable dataTable = null;
                        // The table is read from the fixed ReturnTable element, which matches what
                        // PackXml writes.
                        xReturn = UnpackDataTableXml(xReturnTableNode, out dataTable);
                        if (xReturn.IsUnSuccess())
                        {
                            return xUnpack.ReturnError(xReturn, "解包返回数据表节点失败");
                        }

                        Return.ReturnTable = dataTable;
                    }
                }

                //服务字段集合
                XmlElement xFieldsNode = (XmlElement)xDocument.SelectSingleNode("/Root/Fields");
                // Fields is required even for calls without arguments. PackXml writes it in every
                // call, possibly with no children.
                if (xFieldsNode == null)
                {
                    return xUnpack.ReturnError("服务字段集合节点不存在");
                }

                //解包服务字段
                foreach (XmlElement xFieldNode in xFieldsNode.ChildNodes)
                {
                    object xFieldValue = null;
                    string fieldName, fieldType;
                    bool isRefField;

                    XmlElement xFieldNameNode = (XmlElement)xFieldNode.SelectSingleNode("FieldName");
                    if (xFieldNameNode == null)
                    {
                        return xUnpack.ReturnError("获取字段名称失败");
                    }
                    fieldName = xFieldNameNode.InnerText;

                    XmlElement xFieldTypeNode = (XmlElement)xFieldNode.SelectSingleNode("FieldType");
                    if (xFieldTypeNode == null)
                    {
                        return xUnpack.ReturnError("获取字段类型失败");
                    }
                    fieldType = xFieldTypeNode.InnerText;

                    XmlElement xIsRefFieldNode = (XmlElement)xFieldNode.SelectSingleNode("IsRefField");
                    if (xIsRefFieldNode == null)
                    {
                        return xUnpack.ReturnError("获取是否引用字段失败");
                    }
                    // Lowercasing makes the comparison ignore case: True and true both give true,
                    // and any other text, including False or empty text, gives false.
                    isRefField = xIsRefFieldNode.InnerText.ToLower().Equals("true");

                    // The value element is selected by using the FieldType text as a child element
                    // name. This works because PackObjectXml named that element with the same type
                    // name.
                    XmlElement xFieldValueNode = (XmlElement)xFieldNode.SelectSingleNode(fieldType);
                    if (xFieldValueNode == null)
                    {
                        return xUnpack.ReturnError("获取值节点失败");
                    }

                    // UnpackObjectXml chooses the reader from the same FieldType text, so a name
                    // that matches no complex reader is treated as a scalar.
                    xReturn = UnpackObjectXml(xFieldValueNode, fieldType, out xFieldValue);
                    if (xReturn.IsUnSuccess())
                    {
                        return xUnpack.ReturnError(xReturn, "解包值节点失败");
                    }

                    // Fields are appended in document order, which is the order PackXml wrote
                    // them.
                    Fields.Add(new LeopardRemotingField(fieldName, xFieldValue, isRefField));
                }
            }
            catch (Exception e)
            {
                // Any exception is returned with its message instead of propagating. This covers
                // malformed XML in LoadXml, a null UnpackContent and a failed cast inside the
                // nested readers.
                string strMsg = string.Format("读取XML失败{0:S}", e.Message);
                return xUnpack.ReturnError(strMsg);
            }

            return xUnpack.ReturnSuccess();
        }

        /// <summary>
        /// 解包对象
        /// </summary>
        /// <param name="xObjectNode">对象节点</param>
        /// <param name="dataType">数据类型</param>
        /// <param name="unpackObject">解包对象</param>
        /// <returns></returns>
        private static LeopardReturn UnpackObjectXml(XmlElement xObjectNode, string dataType, out object unpackObject)
        {
            LeopardReturn xUnpack = new LeopardReturn();
            LeopardReturn xReturn;
            // unpackObject stays null if the chosen reader fails.
            unpackObject = null;

            // Branches are chosen by exact, case-sensitive string comparison. A packed value
            // reaches a complex reader only when the type name written for it equals one of these
            // five strings.
            if (dataType == "DataTable")
            {
                DataTable dataTable = null;
                xReturn = UnpackDataTableXml(xObjectNode, out dataTable);
                if (xReturn.IsUnSuccess())
                {
                    return xUnpack.ReturnError(xReturn, "解包数据表节点失败");
                }

                unpackObject = dataTable;
            }
            else if (dataType == "Entity")
            {
                BaseEntity entity = null;
                xReturn = UnpackEntityXml(xObjectNode, out entity);
                if (xReturn.IsUnSuccess())
                {
                    return xUnpack.ReturnError(xReturn, "解包数据记录节点失败");
                }

                unpackObject = entity;
            }
            else if (dataType == "MemoryEntity")
            {
                LeopardMemoryEntity memoryEntity = null;
                xReturn = UnpackMemoryEntityXml(xObjectNode, out memoryEntity);
                if (xReturn.IsUnSuccess())
                {
                    return xUnpack.ReturnError(xReturn, "解包内存记录节点失败");
                }

                unpackObject = memoryEntity;
            }
            else if (dataType == "ArrayList")
            {
                ArrayList arrayList = null;
                xReturn = UnpackArrayListXml(xObjectNode, out arrayList);
                if (xReturn.IsUnSuccess())
                {
                    return xUnpack.ReturnError(xReturn, "解包数组节点失败");
                }

                unpackObject = arrayList;
            }
            else if (dataType == "Hashtable")
            {
                Hashtable hashTable = null;
                xReturn = UnpackHashtableXml(xObjectNode, out hashTable);
                if (xReturn.IsUnSuccess())
                {
                    return xUnpack.ReturnError(xReturn, "解包哈希表节点失败");
                }

                unpackObject = hashTable;
            }
            else
            {
                // Any other type name is treated as a scalar: the element's text goes to
                // ConvertStringToObject, and its failure message is returned as is.
                string strValue = xObjectNode.InnerText;
                string errMsg;
                if (!LeopardRemotingUtil.ConvertStringToObject(strValue, dataType, out unpackObject, out errMsg))
                {
                    return xUnpack.ReturnError(errMsg);
                }
            }

            return xUnpack.ReturnSuccess();
        }

        /// <summary>
        /// 解包DataTable
        /// </summary>
        /// <param name="xDataTableNode">Xml DataTable节点</param>
        /// <param name="dataTable">DataTable</param>
        /// <returns></returns>
        private static LeopardReturn UnpackDataTableXml(XmlElement xDataTableNode, out DataTable dataTable)
        {
            LeopardReturn xUnpack = new LeopardReturn();
            // The table is created before any checks, so the out value is non-null even on error
            // and may already hold some columns or rows.
            dataTable = new DataTable();

            // Both Columns and Rows are required, but either may have no children.
            XmlElement xColumnsNode = (XmlElement)xDataTableNode.SelectSingleNode("Columns");
            if (xColumnsNode == null)
            {
                return xUnpack.ReturnError("列集合节点不存在");
            }

            //解包列集
            foreach (XmlElement xColumnNode in xColumnsNode.ChildNodes)
            {
                XmlElement xColumnNameNode = (XmlElement)xColumnNode.SelectSingleNode("Name");
                if (xColumnNameNode == null)
                {
                    return xUnpack.ReturnError("获取列名称失败");
                }
                string strColumnName = xColumnNameNode.InnerText;

                XmlElement xColumnDataTypeNode = (XmlElement)xColumnNode.SelectSingleNode("DataType");
                if (xColumnDataTypeNode == null)
                {
                    return xUnpack.ReturnError("获取列数据类型失败");
                }
                string strColumnDataType = xColumnDataTypeNode.InnerText;

                // Column types come from GetObjectTypeFromName on the recorded type name, so each
                // cell below is converted to its column's real type.
                dataTable.Columns.Add(new DataColumn(strColumnName, LeopardRemotingUtil.GetObjectTypeFromName(strColumnDataType)));
            }

            //解包行集
            XmlElement xRowsNode = (XmlElement)xDataTableNode.SelectSingleNode("Rows");
            if (xRowsNode == null)
            {
                return xUnpack.ReturnError("行集合节点不存在");
            }

            DataRow dataRow;
            string itemName, itemValue;
            object objItemValue;
            DataColumn xDataColumn;
            string errMsg;

            foreach (XmlElement xRowNode in xRowsNode.ChildNodes)
            {
                // Each Row starts from NewRow, so a column with no matching element in that row
                // keeps the new row's default.
                dataRow = dataTable.NewRow();
                //解包行数据
                foreach (XmlElement xItemNode in xRowNode.ChildNodes)
                {
                    itemName = xItemNode.Name;
                    itemValue = xItemNode.InnerText;
                    objItemValue = null;

                    // The element name is looked up as a column. A cell whose name matches no
                    // column stops unpacking with an error that names it.
                    xDataColumn = dataTable.Columns[itemName];
                    if (xDataColumn == null)
                    {
                        errMsg = string.Format("列[{0:S}]不存在", itemName);
                        return xUnpack.ReturnError(errMsg);
                    }

                    // This overload converts using the column's Type object instead of a type name
                    // string.
                    if (!LeopardRemotingUtil.ConvertStringToObject(itemValue, xDataColumn.DataType, out objItemValue, out errMsg))
                    {
                        return xUnpack.ReturnError(errMsg);
                    }

                    // A repeated cell element for the same column overwrites the earlier value.
                    dataRow[itemName] = objItemValue;
                }

                // The row is added only after all of its cells have converted, so a failing row is
                // never added to the table.
                dataTable.Rows.Add(dataRow);
            }

            return xUnpack.ReturnSuccess();
        }

        /// <summary>
        /// 解包数据记录
        /// </summary>
        /// <param name="xEntityNode">Xml 数据记录节点</param>
        /// <param name="entity">数据记录</param>
        /// <returns></returns>
        private static LeopardReturn UnpackEntityXml(XmlElement xEntityNode, out BaseEntity entity)
        {
            LeopardReturn xUnpack = new LeopardReturn();
            LeopardReturn xReturn;
            entity = null;
            // DllName, NameSpace and TableName are checked in that order. Together they identify
            // the class to instantiate later.
            XmlElement xDllNameNode = (XmlElement)xEntityNode.SelectSingleNode("DllName");
            if (xDllNameNode == null)
            {
                return xUnpack.ReturnError("获取动态库名称失败");
            }
            string strDllName = xDllNameNode.InnerText;

            XmlElement xNameSpaceNode = (XmlElement)xEntityNode.SelectSingleNode("NameSpace");
            if (xNameSpaceNode == null)
            {
                return xUnpack.ReturnError("获取命名空间失败");
            }
            string strNameSpace = xNameSpaceNode.InnerText;

            XmlElement xTableNameNode = (XmlElement)xEntityNode.SelectSingleNode("TableName");
            if (xTableNameNode == null)
            {
                return xUnpack.ReturnError("获取表名失败");
            }
            string clsName = xTableNameNode.InnerText;

            //解包字段集
            XmlElement xFieldsNode = (XmlElement)xEntityNode.SelectSingleNode("Fields");
            if (xFieldsNode == null)
            {
                return xUnpack.ReturnError("获取字段集合节点失败");
            }

            // Field values are collected into a Hashtable first and applied only after the class
            // has been resolved and created.
            Hashtable xHashTable = new Hashtable();
            string itemName, itemDataType, itemValue;
            object objValue;
            string errMsg;
            foreach (XmlElement xFieldNode in xFieldsNode.ChildNodes)
            {
                XmlElement xFieldNameNode = (XmlElement)xFieldNode.SelectSingleNode("Name");
                if (xFieldNameNode == null)
                {
                    return xUnpack.ReturnError("获取名称失败");
                }
                itemName = xFieldNameNode.InnerText;

                XmlElement xFieldDataTypeNode = (XmlElement)xFieldNode.SelectSingleNode("DataType");
                if (xFieldDataTypeNode == null)
                {
                    return xUnpack.ReturnError("获取数据类型失败");
                }
                itemDataType = xFieldDataTypeNode.InnerText;

                // As in PackEntityXml, the value element carries the type name as its element
                // name. Its text is converted directly, so entity fields are limited to what
                // ConvertStringToObject handles.
                XmlElement xFieldValueNode = (XmlElement)xFieldNode.SelectSingleNode(itemDataType);
                if (xFieldValueNode == null)
                {
                    return xUnpack.ReturnError("获取值失败");
                }
                itemValue = xFieldValueNode.InnerText;

                objValue = null;
                if (!LeopardRemotingUtil.ConvertStringToObject(itemValue, itemDataType, out objValue, out errMsg))
                {
                    return xUnpack.ReturnError(errMsg);
                }

                // The indexer assignment replaces any earlier value, so a repeated Name keeps the
                // last one instead of failing.
                xHashTable[itemName] = objValue;
            }

            Type xClsType;
            // The class is resolved from the three recorded names. A null type, or one that does
            // not derive from BaseEntity, is refused before anything is created.
            xReturn = AssemblyUtil.GetClassType(strDllName, strNameSpace, clsName, out xClsType);
            if (xReturn.IsUnSuccess())
            {
                return xUnpack.ReturnError(xReturn, "获取实体类型失败");
            }
            if (xClsType == null || !typeof(BaseEntity).IsAssignableFrom(xClsType))
            {
                return xUnpack.ReturnError("获取实体类型失败");
            }

            // CreateInstance needs a public parameterless constructor on the resolved class. Init
            // receives the class name first, and only then does CopyFrom apply the collected
            // values.
            entity = (BaseEntity)Activator.CreateInstance(xClsType);
            entity.x.Init(clsName);
            entity.x.CopyFrom(xHashTable);

            return xUnpack.ReturnSuccess();
        }

        /// <summary>
        /// 解包内存记录
        /// </summary>
        /// <param name="xMemoryEntityNode">Xml 内存记录节点</param>
        /// <param name="memoryEntity">内存记录</param>
        /// <returns></returns>
        private static LeopardReturn UnpackMemoryEntityXml(XmlElement xMemoryEntityNode, out LeopardMemoryEntity memoryEntity)
        {
            LeopardReturn xUnpack = new LeopardReturn();
            LeopardReturn xReturn;
            memoryEntity = null;
            XmlElement xDllNameNode = (XmlElement)xMemoryEntityNode.SelectSingleNode("DllName");
            if (xDllNameNode == null)
            {
                return xUnpack.ReturnError("获取动态库名称失败");
            }
            string strDllName = xDllNameNode.InnerText;

            XmlElement xNameSpaceNode = (XmlElement)xMemoryEntityNode.SelectSingleNode("NameSpace");
            if (xNameSpaceNode == null)
            {
                return xUnpack.ReturnError("获取命名空间失败");
            }
            string strNameSpace = xNameSpaceNode.InnerText;

            XmlElement xTableNameNode = (XmlElement)xMemoryEntityNode.SelectSingleNode("TableName");
            if (xTableNameNode == null)
            {
                return xUnpack.ReturnError("获取表名失败");
            }
            string clsName = xTableNameNode.InnerText;

            //解包字段集
            XmlElement xFieldsNode = (XmlElement)xMemoryEntityNode.SelectSingleNode("Fields");
            if (xFieldsNode == null)
            {
                return xUnpack.ReturnError("获取字段集合节点失败");
            }

            // Unlike UnpackEntityXml, each value here goes through UnpackObjectXml. This matches
            // PackMemoryEntityXml's recursive packing, so nested lists, tables and records are
            // rebuilt.
            Hashtable xHashTable = new Hashtable();
            string itemName, itemDataType;
            XmlElement xItemNode;
            object objValue;
            foreach (XmlElement xFieldNode in xFieldsNode.ChildNodes)
            {
                XmlElement xFieldNameNode = (XmlElement)xFieldNode.SelectSingleNode("Name");
                if (xFieldNameNode == null)
                {
                    return xUnpack.ReturnError("获取名称失败");
                }
                itemName = xFieldNameNode.InnerText;

                XmlElement xFieldDataTypeNode = (XmlElement)xFieldNode.SelectSingleNode("DataType");
                if (xFieldDataTypeNode == null)
                {
                    return xUnpack.ReturnError("获取数据类型失败");
                }
                itemDataType = xFieldDataTypeNode.InnerText;

                xItemNode = (XmlElement)xFieldNode.SelectSingleNode(itemDataType);
                if (xItemNode == null)
                {
                    return xUnpack.ReturnError("获取值节点失败");
                }

                objValue = null;
                xReturn = UnpackObjectXml(xItemNode, itemDataType, out objValue);
                if (xReturn.IsUnSuccess())
                {
                    return xUnpack.ReturnError(xReturn, "解包节点失败");
                }

                // A repeated Name overwrites the earlier value in the collected table.
                xHashTable[itemName] = objValue;
            }

            Type xClsType;
            // Only a resolved type derived from LeopardMemoryEntity is accepted.
            xReturn = AssemblyUtil.GetClassType(strDllName, strNameSpace, clsName, out xClsType);
            if (xReturn.IsUnSuccess())
            {
                return xUnpack.ReturnError(xReturn, "获取实体类型失败");
            }
            if (xClsType == null || !typeof(LeopardMemoryEntity).IsAssignableFrom(xClsType))
            {
                return xUnpack.ReturnError("获取实体类型失败");
            }

            // The instance is built with its parameterless constructor and filled through
            // CopyFrom. Unlike BaseEntity records, no Init call happens here.
            memoryEntity = (LeopardMemoryEntity)Activator.CreateInstance(xClsType);
            memoryEntity.CopyFrom(xHashTable);

            return xUnpack.ReturnSuccess();
        }

        /// <summary>
        /// 解包哈希表
        /// </summary>
        /// <param name="xHashTableNode">Xml 哈希表节点</param>
        /// <param name="hashTable">哈希表</param>
        /// <returns></returns>
        private static LeopardReturn UnpackHashtableXml(XmlElement xHashTableNode, out Hashtable hashTable)
        {
            LeopardReturn xUnpack = new LeopardReturn();
            LeopardReturn xReturn;
            // The table is created before the loop, so items already read stay in the out value
            // when a later item fails.
            hashTable = new Hashtable();

            string itemName, itemDataType;
            XmlElement xItemNode;
            object objValue;
            // Each Item needs a Key, a DataType and a child named by that DataType. Keys always
            // come back as strings, because they are taken from the Key element's text.
            foreach (XmlElement xItem in xHashTableNode.ChildNodes)
            {
                XmlElement xKeyNode = (XmlElement)xItem.SelectSingleNode("Key");
                if (xKeyNode == null)
                {
                    return xUnpack.ReturnError("获取名称失败");
                }
                itemName = xKeyNode.InnerText;

                XmlElement xDataTypeNode = (XmlElement)xItem.SelectSingleNode("DataType");
                if (xDataTypeNode == null)
                {
                    return xUnpack.ReturnError("获取数据类型失败");
                }
                itemDataType = xDataTypeNode.InnerText;

                xItemNode = (XmlElement)xItem.SelectSingleNode(itemDataType);
                if (xItemNode == null)
                {
                    return xUnpack.ReturnError("获取值节点失败");
                }

                objValue = null;
                xReturn = UnpackObjectXml(xItemNode, itemDataType, out objValue);
                if (xReturn.IsUnSuccess())
                {
                    return xUnpack.ReturnError(xReturn, "解包节点失败");
                }

                // A repeated key replaces the earlier value instead of producing an error.
                hashTable[itemName] = objValue;
            }

            return xUnpack.ReturnSuccess();
        }

        /// <summary>
        /// 解包数组
        /// </summary>
        /// <param name="xArrayListNode">Xml 数组节点</param>
        /// <param name="arrayList">数组</param>
        /// <returns></returns>
        private static LeopardReturn UnpackArrayListXml(XmlElement xArrayListNode, out ArrayList arrayList)
        {
            LeopardReturn xUnpack = new LeopardReturn();
            LeopardReturn xReturn;
            // The list is created first, so an empty ArrayList element yields an empty list, and
            // items read before a failure remain in it.
            arrayList = new ArrayList();

            string itemDataType;
            XmlElement xItemNode;
            object objValue;
            foreach (XmlElement xItem in xArrayListNode.ChildNodes)
            {
                XmlElement xDataTypeNode = (XmlElement)xItem.SelectSingleNode("DataType");
                if (xDataTypeNode == null)
                {
                    return xUnpack.ReturnError("获取数据类型失败");
                }
                itemDataType = xDataTypeNode.InnerText;

                // The value is selected by using the DataType text as the element name, the same
                // pairing PackArrayListXml writes.
                xItemNode = (XmlElement)xItem.SelectSingleNode(itemDataType);
                if (xItemNode == null)
                {
                    return xUnpack.ReturnError("获取值节点失败");
                }

                objValue = null;
                xReturn = UnpackObjectXml(xItemNode, itemDataType, out objValue);
                if (xReturn.IsUnSuccess())
                {
                    return xUnpack.ReturnError(xReturn, "解包节点失败");
                }

                // Items are appended in document order, which restores the packed list order.
                arrayList.Add(objValue);
            }

            return xUnpack.ReturnSuccess();
        }
    }
}
