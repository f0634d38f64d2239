/*
 * Keeps the form's data side: a table of named entities, a provider of individual variables, and
 * the data items created for editor bindings. LoadDataSource registers entities from Entity
 * elements, and AddDataItemByXmlElement creates items attached to an entity or an individual
 * variable. SetEntity and SetIndividualValue push changed data to the items. m_Active stays false
 * from ResetDataManager until RefreshDataItems, so items raise no change events in between. A
 * reset keeps entities and individual values and only detaches and clears the data items.
 */
using System;
using System.Collections;
using System.Reflection;
using System.Xml;

using Leopard.Data;
using Leopard.Util;

namespace Leopard.WinForms.FormEditor
{
    /// <summary>
    /// 表单数据管理器:管理数据源中的实体、私有变量和编辑控件绑定的数据项
    /// </summary>
    public class FormEditorDataManager
    {
        private FormEditor m_FormEditor;
        private FormEditorIndividualDataProvider m_IndividualDataProvider;
        /// <summary>
        /// 实体名 -> 实体
        /// </summary>
        private Hashtable m_Entities;
        /// <summary>
        /// 数据项列表
        /// </summary>
        private ArrayList m_DataItems;
        /// <summary>
        /// 控件是否已经初始化，初始化之前数据项不通知绑定
        /// </summary>
        private bool m_Active = false;

        public FormEditorDataManager(FormEditor formEditor)
        {
            m_FormEditor = formEditor;
            m_IndividualDataProvider = new FormEditorIndividualDataProvider();
            m_Entities = new Hashtable();
            m_DataItems = new ArrayList();
        }

        /// <summary>
        /// 私有变量提供器
        /// </summary>
        public FormEditorIndividualDataProvider IndividualDataProvider
        {
            get { return m_IndividualDataProvider; }
        }

        /// <summary>
        /// 控件是否已经初始化(数据项只在此后通知绑定)
        /// </summary>
        public bool Active
        {
            get { return m_Active; }
        }

        /// <summary>
        /// 清除数据项(保留实体和私有变量的值)
        /// </summary>
        public void ResetDataManager()
        {
            // Deactivating before detaching keeps anything raised during the reset from reaching
            // old bindings.
            m_Active = false;
            foreach (FormEditorBaseDataItem item in m_DataItems)
            {
                item.Detach();
            }
            m_DataItems.Clear();
        }

        /// <summary>
        /// 载入数据源:每个Entity元素声明一个实体(Name为实体名，EntityName为实体类名，能找到该类时自动创建实例)
        /// </summary>
        public void LoadDataSource(XmlElement xmlElement)
        {
            foreach (XmlNode node in xmlElement.ChildNodes)
            {
                XmlElement element = node as XmlElement;
                // Only direct children named Entity count; other nodes are ignored.
                if (element == null || element.Name != "Entity") continue;

                string name = element.GetAttribute("Name");
                // Nameless entries are skipped, and a name already holding an entity keeps it, so
                // a reload does not replace entities set through SetEntity; a name stored with
                // null can be filled by a later element.
                if (name.Length == 0 || m_Entities[name] != null) continue;

                m_Entities[name] = CreateEntity(element.GetAttribute("EntityName"));
            }
        }

        private static BaseEntity CreateEntity(string EntityClassName)
        {
            if (string.IsNullOrEmpty(EntityClassName)) return null;
            // Searches the loaded assemblies in the order returned, and the first match of the
            // full type name wins, so the class must be in an assembly already loaded.
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type type = assembly.GetType(EntityClassName, false);
                // The type must derive from BaseEntity and be concrete; if Activator cannot create
                // it, the failure is logged and null is stored for the name.
                if (type != null && typeof(BaseEntity).IsAssignableFrom(type) && !type.IsAbstract)
                {
                    try
                    {
                        return (BaseEntity)Activator.CreateInstance(type);
                    }
                    catch (Exception e)
                    {
                        LeopardLog.Error(string.Format("创建实体[{0:S}]失败:{1:S}", EntityClassName, e.Message));
                        return null;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// 按数据项元素创建数据项:DataProviderType为Entity时绑定实体字段，否则为私有变量
        /// </summary>
        public FormEditorBaseDataItem AddDataItemByXmlElement(XmlElement xmlElement)
        {
            FormEditorBaseDataItem item;
            // Every provider type other than Entity produces an individual item.
            if (FormEditorUtil.GetDataProviderType(xmlElement.GetAttribute("DataProviderType")) == EFormEditorDataProviderType.Entity)
            {
                FormEditorEntityDataItem entityItem = new FormEditorEntityDataItem(this);
                entityItem.LoadXml(xmlElement);
                // An entity name with no registered entity attaches null until SetEntity supplies
                // one.
                entityItem.AttachEntity(GetEntity(entityItem.EntityName));
                item = entityItem;
            }
            else
            {
                item = new FormEditorIndividualDataItem(this);
                item.LoadXml(xmlElement);
            }

            // An item whose name is still empty after the fallback is dropped and null is
            // returned, so callers must handle null.
            if (item.DataName.Length == 0) return null;
            m_DataItems.Add(item);
            return item;
        }

        /// <summary>
        /// 获取实体
        /// </summary>
        public BaseEntity GetEntity(string EntityName)
        {
            return string.IsNullOrEmpty(EntityName) ? null : m_Entities[EntityName] as BaseEntity;
        }

        /// <summary>
        /// 设置实体，绑定到该实体的控件随即显示实体的值
        /// </summary>
        public void SetEntity(string EntityName, BaseEntity Entity)
        {
            // A null entity is stored too, and every entity item with that name is reattached to
            // the new value.
            m_Entities[EntityName] = Entity;
            foreach (FormEditorBaseDataItem item in m_DataItems)
            {
                FormEditorEntityDataItem entityItem = item as FormEditorEntityDataItem;
                if (entityItem != null && entityItem.EntityName == EntityName)
                {
                    entityItem.AttachEntity(Entity);
                }
            }
        }

        /// <summary>
        /// 获取私有变量的值
        /// </summary>
        public object GetIndividualValue(string Name)
        {
            return m_IndividualDataProvider.GetValue(Name);
        }

        /// <summary>
        /// 设置私有变量的值，绑定到它的控件随即显示新值
        /// </summary>
        public bool SetIndividualValue(string Name, object Value)
        {
            // An existing variable is set through the provider and its result returned; only a new
            // variable runs the notification loop below, with null as the old value.
            if (m_IndividualDataProvider.ExistIndividual(Name))
            {
                return m_IndividualDataProvider.SetValue(Name, Value);
            }

            m_IndividualDataProvider.AddIndividual(Name, Value);
            foreach (FormEditorBaseDataItem item in m_DataItems)
            {
                if (item is FormEditorIndividualDataItem && item.DataName == Name)
                {
                    item.FireDataItemValueChanged(null, Value);
                }
            }
            return true;
        }

        /// <summary>
        /// 把所有数据项的当前值显示到绑定的控件
        /// </summary>
        public void RefreshDataItems()
        {
            // Activation comes first; otherwise FireDataItemValueChanged would return early for
            // every item.
            m_Active = true;
            foreach (FormEditorBaseDataItem item in m_DataItems)
            {
                object value = item.GetValue();
                // Null values are skipped, so items without data leave their controls in their
                // initial state.
                if (value != null) item.FireDataItemValueChanged(null, value);
            }
        }
    }
}
