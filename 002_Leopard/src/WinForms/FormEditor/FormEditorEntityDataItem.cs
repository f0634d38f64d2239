/*
 * Binds a form data item to one field of an entity. Reads and writes go to the field named
 * DataName, and the entity's change events for that field are relayed as the item's change
 * notifications. AttachEntity swaps the entity. Detach has to run before the item is dropped so
 * that the entity no longer holds its handler.
 */
using System.Xml;

using Leopard.Data;

namespace Leopard.WinForms.FormEditor
{
    /// <summary>
    /// 实体数据项:值为数据源中某个实体的字段
    /// </summary>
    public class FormEditorEntityDataItem : FormEditorBaseDataItem
    {
        private BaseEntity m_Entity;

        /// <summary>
        /// 数据源中的实体名
        /// </summary>
        public string EntityName;

        public FormEditorEntityDataItem(FormEditorDataManager DataManager) : base(DataManager)
        {
            DataProviderType = EFormEditorDataProviderType.Entity;
            EntityName = string.Empty;
        }

        public override void LoadXml(XmlElement xmlElement)
        {
            base.LoadXml(xmlElement);
            // GetAttribute yields an empty string when the attribute is missing, which matches the
            // constructor default.
            EntityName = xmlElement.GetAttribute("EntityName");
        }

        /// <summary>
        /// 关联实体
        /// </summary>
        public void AttachEntity(BaseEntity Entity)
        {
            // Unhooks any earlier entity first, so that only one handler is registered and an old
            // entity stops notifying this item.
            Detach();
            m_Entity = Entity;
            if (m_Entity != null)
            {
                m_Entity.x.ValueChanged += new EntityValueChangedEventHandler(Entity_ValueChanged);
            }
            // Announces the current value with no old value, so bound editors refresh on every
            // attach. The value is null when the entity is null or lacks the field.
            FireDataItemValueChanged(null, GetValue());
        }

        public override object GetValue()
        {
            if (m_Entity == null || !m_Entity.x.ExistField(DataName)) return null;
            return m_Entity.x.GetValue(DataName);
        }

        public override bool SetValue(object Value)
        {
            if (m_Entity == null || Value == null || !m_Entity.x.ExistField(DataName)) return false;
            object oldValue = GetValue();
            // An equal value is reported as success without writing, so no change event comes from
            // this call.
            if (Value.Equals(oldValue)) return true;
            return m_Entity.x.SetValue(DataName, Value);
        }

        public override void Detach()
        {
            if (m_Entity != null)
            {
                m_Entity.x.ValueChanged -= new EntityValueChangedEventHandler(Entity_ValueChanged);
                m_Entity = null;
            }
        }

        private void Entity_ValueChanged(object sender, EntityValueChangedEventArgs e)
        {
            // Changes to other fields are ignored, and the old value is not passed on.
            if (e.Field != null && e.Field.Config.FieldName == DataName)
            {
                FireDataItemValueChanged(null, GetValue());
            }
        }
    }
}
