/*
 * Reads entity configuration XML files and registers the tables and fields they describe.
 * LoadPackages loads the platform file Leopard.Entity.xml through LoadEntityConfig.
 * LoadEntityConfig resolves the path, parses Table and Field elements into TableConfig and
 * FieldConfig objects and adds each table to EntityConfigCache.Current.
 */
using System;
using System.IO;
using System.Xml;
using Leopard.Data;
using Leopard.Util;

namespace Leopard.Cache
{
    /// <summary>
    /// Leopard资源配置(实体配置文件)
    /// </summary>
    public class LeopardResourceConfigs
    {
        /// <summary>
        /// 载入公共资源包(平台实体配置)
        /// </summary>
        public static LeopardReturn LoadPackages()
        {
            return LoadEntityConfig("Leopard.Entity");
        }

        /// <summary>
        /// 载入实体配置文件 Config\{name}.xml
        /// </summary>
        public static LeopardReturn LoadEntityConfig(string configName)
        {
            LeopardReturn ret = new LeopardReturn();
            string filePath = LeopardConfigs.GetLeopardConfigPath(configName + ".xml");
            if (!File.Exists(filePath))
            {
                return ret.ReturnError("实体配置文件[" + filePath + "]不存在");
            }
            try
            {
                XmlDocument doc = new XmlDocument();
                doc.Load(filePath);
                XmlElement root = doc.DocumentElement;
                // The root-level DllName and NameSpace serve as defaults. A Table element without
                // its own attribute inherits them, and when neither has the attribute the value is
                // an empty string.
                string dllName = XmlUtil.GetAttribute(root, "DllName", string.Empty);
                string nameSpace = XmlUtil.GetAttribute(root, "NameSpace", string.Empty);
                foreach (XmlElement tableNode in root.SelectNodes("Table"))
                {
                    TableConfig tableConfig = new TableConfig();
                    tableConfig.TableName = tableNode.GetAttribute("Name");
                    // Text falls back to the table name, so a table with Name="BSC_Terminal" and
                    // no Text gets "BSC_Terminal" as its text.
                    tableConfig.TableText = XmlUtil.GetAttribute(tableNode, "Text", tableConfig.TableName);
                    tableConfig.DllName = XmlUtil.GetAttribute(tableNode, "DllName", dllName);
                    tableConfig.NameSpace = XmlUtil.GetAttribute(tableNode, "NameSpace", nameSpace);
                    tableConfig.DomainEnabled = XmlUtil.GetBooleanAttribute(tableNode, "DomainEnabled", false);
                    tableConfig.SequenceEnabled = XmlUtil.GetBooleanAttribute(tableNode, "SequenceEnabled", false);
                    foreach (XmlElement fieldNode in tableNode.SelectNodes("Field"))
                    {
                        FieldConfig fieldConfig = new FieldConfig();
                        fieldConfig.FieldName = fieldNode.GetAttribute("Name");
                        // A field without a Type attribute gets BaseEntityEx.TString. Its
                        // Identity, PrimaryKey and LazyLoad flags default to false, as do the
                        // table's DomainEnabled and SequenceEnabled flags.
                        fieldConfig.FieldType = XmlUtil.GetAttribute(fieldNode, "Type", BaseEntityEx.TString);
                        fieldConfig.IsIdentity = XmlUtil.GetBooleanAttribute(fieldNode, "Identity", false);
                        fieldConfig.IsPrimaryKey = XmlUtil.GetBooleanAttribute(fieldNode, "PrimaryKey", false);
                        fieldConfig.IsLazyLoad = XmlUtil.GetBooleanAttribute(fieldNode, "LazyLoad", false);
                        fieldConfig.SequenceCode = XmlUtil.GetAttribute(fieldNode, "SequenceCode", string.Empty);
                        tableConfig.AddFieldConfig(fieldConfig);
                    }
                    // Each table is registered as soon as its fields are read. An exception on a
                    // later element therefore leaves the earlier tables of this file registered
                    // while the method returns an error.
                    EntityConfigCache.Current.AddTableConfig(tableConfig);
                }
            }
            catch (Exception e)
            {
                return ret.ReturnError("读取实体配置文件[" + filePath + "]失败:" + e.Message);
            }
            // The success log is written only when the whole file was read without an exception.
            LeopardLog.Info("载入实体配置[" + configName + "]成功");
            return ret.ReturnSuccess();
        }
    }
}
