/*
 * Models a layout-only control whose margins are held in a MarginStyle converter kept in step with
 * the XML. Binding an element copies the MarginStyle attribute into the converter. When the
 * converter raises StyleChanged, its value is written back through SetValue to the attribute named
 * by the event's StyleCategory.
 */
using System.ComponentModel;

using Leopard.Util;

namespace Leopard.WinForms.FormEditor.Designer
{
    /// <summary>
    /// 纯布局控件模型
    /// </summary>
	public class FormEditorBaseLayoutControlItem : FormEditorBaseControlItem
	{
        /// <summary>
        /// 边距样式
        /// </summary>
        protected MarginStyleTypeConverter m_MarginStyle;
        [Category("样式"), Description("边距样式"), DefaultValue(typeof(MarginStyleTypeConverter), "")]
        public MarginStyleTypeConverter MarginStyle
        {
            get { return m_MarginStyle; }
            set
            {
                m_MarginStyle = value;
                // Every assignment subscribes the handler on the new converter; the constructor
                // goes through this setter, so the default converter is hooked too.
                m_MarginStyle.StyleChanged += new StyleChangedEventHandler(StyleChanged);
            }
        }

		public FormEditorBaseLayoutControlItem()
		{
            // Gives the item a converter before any XML is bound, so OnBindingXmlElementChanged
            // always finds one.
            MarginStyle = new MarginStyleTypeConverter();
        }
        /// <summary>
        /// 绑定XML文件后将元素的文档赋予属性
        /// </summary>
		protected override void OnBindingXmlElementChanged()
		{
            // Runs on both creation and loading, after the element is bound; a missing attribute
            // loads as an empty string.
            MarginStyle.Value = GetValue("MarginStyle");
        }
        /// <summary>
        /// 样式改变之后将属性值赋予XML
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void StyleChanged(object sender, StyleChangedEventArgs e)
        {
            BaseStyleTypeConverter editorStyleConverter = (BaseStyleTypeConverter)sender;
            // The event's category names the attribute to write, and the sending converter
            // supplies the text; SetValue skips the write when the text is unchanged.
            SetValue(e.StyleCategory, editorStyleConverter.Value);
        }
	}
}
