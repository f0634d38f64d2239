/*
 * Models an editable form control. Its Header, Tail, ReadOnly and IsRequired properties are stored
 * as XML attributes. An EditorStyle converter is kept in step with the attribute of the same
 * category. Binding an element loads the attribute into the converter, and the converter's
 * StyleChanged event writes its value back through SetValue. A newly created item also gets a
 * DataBinding child holding one DataItem named "Default". DataBindingItem reads that binding back
 * as the first child.
 */
using System.ComponentModel;
using System.Xml;

using Leopard.Util;

namespace Leopard.WinForms.FormEditor.Designer
{
    /// <summary>
    /// 可编辑控件模型
    /// </summary>
	public class FormEditorBaseEditorControlItem : FormEditorBaseControlItem
	{
        /// <summary>
        /// 编辑器类型，负责绑定编辑器其他属性的类
        /// </summary>
        protected EditorStyleTypeConverter m_EditorStyle;

        /// <summary>
        /// 前部信息
        /// </summary>
        [Category("外观"), Description("前部文本")]
		public string Header
		{
			get{return GetValue("Header");}
			set{SetValue("Header", value);}
		}
        /// <summary>
        /// 尾部信息
        /// </summary>
        [Category("外观"), Description("尾部文本")]
        public string Tail
		{
			get{return GetValue("Tail");}
			set{SetValue("Tail", value);}
		}



        /// <summary>
        /// 是否只读
        /// </summary>
        [Category("模型"), Description("是否只读")]
        public bool ReadOnly
        {
            get { return GetBooleanValue("ReadOnly"); }
            // Stored as "True" or "False", which GetBooleanValue parses back.
            set { SetValue("ReadOnly", value.ToString()); }
        }

        /// <summary>
        /// 是否必填
        /// </summary>
        [Category("模型"), Description("是否必填")]
        public bool IsRequired
        {
            get { return GetBooleanValue("IsRequired"); }
            set { SetValue("IsRequired", value.ToString()); }
        }


        /// <summary>
        /// 编辑器类型，负责绑定编辑器其他属性的类
        /// </summary>
        [Category("样式"), Description("编辑控件样式"), DefaultValue(typeof(EditorStyleTypeConverter), "")]
        public EditorStyleTypeConverter EditorStyle
        {
            get { return m_EditorStyle; }
            set 
            {
                m_EditorStyle = value;
                // Every assignment subscribes StyleChanged on the new converter. The constructor
                // also goes through this setter, so the default converter is hooked from the
                // start.
                m_EditorStyle.StyleChanged += new StyleChangedEventHandler(StyleChanged);
            }
        }
        /// <summary>
        /// 绑定项，用于绑定数据
        /// </summary>
        protected FormEditorDataBindingItem DataBindingItem
        {
            get
            {
                // Without children there is no binding yet, so this returns null.
                if (Children.Count == 0) return null;
                // The as-cast returns null when the first child is something other than a data
                // binding item.
                return Children[0] as FormEditorDataBindingItem;
            }
        }
		public FormEditorBaseEditorControlItem()
		{
            // Runs after the base constructors, so the item gets a converter before any XML is
            // bound.
            EditorStyle = new EditorStyleTypeConverter();
        }
        /// <summary>
        /// 创建内容
        /// </summary>
        /// <param name="ParentElement"></param>
        /// <param name="BindingXmlDocument"></param>
        /// <param name="BingdingXmlElement"></param>
        public override void CreateItem(FormEditorBaseItem ParentElement, XmlDocument BindingXmlDocument, XmlElement BingdingXmlElement)
        {
            // The base call must come first: CreateChildItem below needs the bound XML document
            // and element.
            base.CreateItem(ParentElement, BindingXmlDocument, BingdingXmlElement);

            // The item is new, so Children is still empty and the DataBinding child lands at index
            // 0, where DataBindingItem looks for it.
            CreateChildItem("DataBinding");
            // Runs after the DataBinding child exists, so the DataItem is added beneath it.
            CreateDataItem();
        }

        protected virtual void CreateDataItem()
        {
            if (DataBindingItem != null)
            {
                // CreateInstance("DataItem") builds a FormEditorDataItemItem, so this cast matches
                // what CreateChildItem produced.
                FormEditorDataItemItem dataItemItem = (FormEditorDataItemItem)DataBindingItem.CreateChildItem("DataItem");
                dataItemItem.DataBindingName = "Default";
            }
        }

        /// <summary>
        /// 绑定XML文件后，将元素的值赋予属性
        /// </summary>
        protected override void OnBindingXmlElementChanged()
        {
            // Called from SetXmlElement on both creation and loading, after the element is bound.
            // It copies the stored attribute into the converter; a missing attribute yields an
            // empty string.
            EditorStyle.Value = GetValue("EditorStyle");
        }
        /// <summary>
        /// 将类的值转为XML文件内容
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void StyleChanged(object sender, StyleChangedEventArgs e)
        {
            // The sender is the converter that raised the event. The event's StyleCategory names
            // the XML attribute, and the converter's Value is the text stored there.
            BaseStyleTypeConverter editorStyleConverter = (BaseStyleTypeConverter)sender;
            SetValue(e.StyleCategory, editorStyleConverter.Value);
        }
	}
}
