/*
 * Designer item for a panel element whose layout style is edited as an expandable sub-object.
 * Switching the bound element copies its LayoutStyle value into the converter, and every
 * StyleChanged raised by the converter writes the converter's value back under the category named
 * in the event.
 */
using System.ComponentModel;

namespace Leopard.WinForms.FormEditor.Designer
{
    /// <summary>
    /// 面板单元(Div元素)
    /// </summary>
    public class FormEditorDivControlItem : FormEditorBaseLayoutControlItem
    {
        /// <summary>
        /// 布局样式
        /// </summary>
        protected LayoutStyleTypeConverter m_LayoutStyle;

        [Category("样式"), Description("布局样式"), DefaultValue(typeof(LayoutStyleTypeConverter), "")]
        public LayoutStyleTypeConverter LayoutStyle
        {
            get { return m_LayoutStyle; }
            set
            {
                // Every assignment subscribes the change handler on the new converter; the
                // constructor assigns one, so LayoutStyle is not null after construction.
                m_LayoutStyle = value;
                m_LayoutStyle.StyleChanged += new StyleChangedEventHandler(LayoutStyleChanged);
            }
        }

        public FormEditorDivControlItem()
        {
            LayoutStyle = new LayoutStyleTypeConverter();
        }

        protected override void OnBindingXmlElementChanged()
        {
            base.OnBindingXmlElementChanged();
            LayoutStyle.Value = GetValue("LayoutStyle");
        }

        private void LayoutStyleChanged(object sender, StyleChangedEventArgs e)
        {
            // The event's category chooses the key written, so one handler serves any style
            // converter that raises StyleChanged.
            SetValue(e.StyleCategory, ((BaseStyleTypeConverter)sender).Value);
        }
    }
}
