/*
 * Keeps a form data item's value as a named variable in the data manager's shared
 * individual-variable provider. The constructor subscribes to the provider's change event and
 * Detach unsubscribes. Detach must therefore be called before the item is discarded, or the
 * provider keeps the item alive and keeps notifying it.
 */
namespace Leopard.WinForms.FormEditor
{
    /// <summary>
    /// 私有变量数据项:值存放在数据管理器的私有变量提供器中
    /// </summary>
    public class FormEditorIndividualDataItem : FormEditorBaseDataItem
    {
        private FormEditorIndividualDataProvider m_Provider;

        public FormEditorIndividualDataItem(FormEditorDataManager DataManager) : base(DataManager)
        {
            DataProviderType = EFormEditorDataProviderType.Individual;
            m_Provider = DataManager.IndividualDataProvider;
            m_Provider.IndividaulValueChangedEvent += new IndividualValueChangedEventHandler(Provider_IndividualValueChanged);
        }

        public override object GetValue()
        {
            return m_Provider.GetValue(DataName);
        }

        public override bool SetValue(object Value)
        {
            if (Value == null) return false;
            // The first write creates the variable and raises the item's change here, with no old
            // value. Later writes go through the provider, whose event the handler below relays.
            if (!m_Provider.ExistIndividual(DataName))
            {
                m_Provider.AddIndividual(DataName, Value);
                FireDataItemValueChanged(null, Value);
                return true;
            }
            return m_Provider.SetValue(DataName, Value);
        }

        public override void Detach()
        {
            m_Provider.IndividaulValueChangedEvent -= new IndividualValueChangedEventHandler(Provider_IndividualValueChanged);
        }

        private void Provider_IndividualValueChanged(object sender, IndividualValueChangedEventArgs e)
        {
            if (e.IndividualName == DataName)
            {
                FireDataItemValueChanged(e.OldValue, e.NewValue);
            }
        }
    }
}
