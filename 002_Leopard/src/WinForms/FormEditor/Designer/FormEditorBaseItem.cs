/*
 * Forms the core of the form editor model. Each item wraps one XmlElement and reads and writes its
 * properties as string attributes on that element. An item gets a fresh GUID as its ID when it is
 * constructed. It is then bound either by CreateItem, for a newly made element, or by LoadItem,
 * for an existing one. Both paths go through SetXmlElement, which calls the
 * OnBindingXmlElementChanged hook. SetValue writes only real changes and then raises
 * AttributeChangedEvent. DeleteItem, MoveUpItem and MoveDownItem keep the parent's Children list
 * and the XML siblings in the same order. CreateInstance and GetFormEditorItemType map element
 * names to item classes.
 */
using System;
using System.Xml;
using System.ComponentModel;
using System.Collections;

using Leopard.Util;
using Leopard.Data;

namespace Leopard.WinForms.FormEditor.Designer
{
    /// <summary>
    /// 事件触发事件的参数类
    /// </summary>
    public class AttributeChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Filled by OnAttributeChanged with the attribute name and its text before and after the
        /// change.
        /// </summary>
        public string AttributeName;
        public string OldValue;
        public string NewValue;
        /// <summary>
        /// Created empty in the constructor; OnAttributeChanged does not add anything to it.
        /// </summary>
        public Hashtable Values;

        public AttributeChangedEventArgs()
		{
			Values = new Hashtable();
		}

    }
    /// <summary>
    /// 删除元素事件参数类
    /// </summary>
    public class ElementDeletingEventArgs : EventArgs
    {
        /// <summary>
        /// Created empty in the constructor; OnElementDeleting passes it on without adding
        /// anything.
        /// </summary>
        public Hashtable Values;

        public ElementDeletingEventArgs()
		{
			Values = new Hashtable();
		}
    }
    /// <summary>
    /// 定义相关的事件处理
    /// </summary>
    public delegate void AttributeChangedEventHandler(object sender, AttributeChangedEventArgs e);
    /// <summary>
    /// Signature for handlers of ElementDeletingEvent.
    /// </summary>
    public delegate void ItemDeletingEventHandler(object sender, ElementDeletingEventArgs e);

    /// <summary>
    /// 表单编辑器的基本单元
    /// </summary>
    public class FormEditorBaseItem
    {
        /// <summary>
        /// 和该单元绑定的XML文档
        /// </summary>
        protected XmlDocument m_BindingXmlDocument;

        /// <summary>
        /// 和该单元绑定的XML元素
        /// </summary>
        protected XmlElement m_BindingXmlElement;

        /// <summary>
        /// 唯一标注该元素的值
        /// </summary>
        protected string m_ID;

        /// <summary>
        /// 父单元
        /// </summary>
        protected FormEditorBaseItem m_Parent;

		/// <summary>
		/// Raised from SetValue only after the attribute has been written, and only when its text
		/// actually changed.
		/// </summary>
		public event AttributeChangedEventHandler AttributeChangedEvent;
		/// <summary>
		/// Raised at the end of DeleteItem, when the item has already been removed from its
		/// parent's list and from the XML.
		/// </summary>
		public event ItemDeletingEventHandler ElementDeletingEvent;


        /// <summary>
        /// 和该单元绑定的XML文档
        /// </summary>
        [Browsable(false)]
        public XmlDocument BindingXmlDocument
        {
            get{return m_BindingXmlDocument;}
        }
        /// <summary>
        /// 和该单元绑定的XML元素
        /// </summary>
        [Browsable(false)]
        public XmlElement BindingXmlElement
        {
            get{return m_BindingXmlElement;}
        }
        /// <summary>
        /// 唯一标注该元素的值
        /// </summary>
        [Browsable(false)]
        public string ID
        {
            get{return m_ID;}
        }
        /// <summary>
        /// 父单元
        /// </summary>
        [Browsable(false)]
        public  FormEditorBaseItem Parent
        {
            get{return m_Parent;}
            set{m_Parent=value;}
        }
        /// <summary>
        /// 单元类型
        /// </summary>
        [Category("行为"), Description("类型")]
        public string ItemType
        {
            // The element name is the item type. This is valid only after binding; before that the
            // element is null.
            get{return m_BindingXmlElement.Name;}
        }

        /// <summary>
        /// 创建一个表单编辑器单元
        /// </summary>
        public FormEditorBaseItem()
        {
            // The ID is generated per instance and is not written to the XML, so loading the same
            // document again produces new IDs.
            m_ID = Guid.NewGuid().ToString();
            // Being virtual and called from the base constructor, a subclass override runs before
            // that subclass's own constructor body and field initialisers in its constructor.
            InitAttributes();
        }
        /// <summary>
        /// 初始化属性
        /// </summary>
        protected virtual void InitAttributes()
        {
        }

        /// <summary>
        /// 创建单元
        /// </summary>
        /// <param name="ParentElement">父单元</param>
        /// <param name="BindingXmlDocument">绑定Xml文档</param>
        /// <param name="BingdingXmlElement">绑定Xml元素</param>
        /// <returns></returns>
        public virtual void CreateItem(FormEditorBaseItem ParentElement,XmlDocument BindingXmlDocument, XmlElement BingdingXmlElement)
        {
            // Identical to LoadItem here; subclasses tell the two apart, for example to add
            // default children only on creation.
            m_Parent = ParentElement;
            SetXmlElement(BindingXmlDocument, BingdingXmlElement);
        }
        /// <summary>
        /// 读取单元
        /// </summary>
        /// <param name="ParentElement">父单元</param>
        /// <param name="BindingXmlDocument">绑定Xml文档</param>
        /// <param name="BingdingXmlElement">绑定Xml元素</param>
        /// <returns></returns>
        public virtual void LoadItem(FormEditorBaseItem ParentElement,XmlDocument BindingXmlDocument, XmlElement BingdingXmlElement)
        {
            // Binds an element that already exists; container subclasses extend this to build
            // items for its children.
            m_Parent = ParentElement;
            SetXmlElement(BindingXmlDocument, BingdingXmlElement);
        }
		/// <summary>
		/// 为该单元绑定XML元素
		/// </summary>
		/// <param name="BindingXmlDocument"></param>
		/// <param name="BingdingXmlElement"></param>
		protected void SetXmlElement(XmlDocument BindingXmlDocument, XmlElement BingdingXmlElement)
		{
			m_BindingXmlDocument = BindingXmlDocument;
			m_BindingXmlElement = BingdingXmlElement;
			// Both fields are set before the hook runs, so overrides can read attributes through
			// GetValue.
			OnBindingXmlElementChanged();
		}
        /// <summary>
        /// 删除单元
        /// </summary>
        /// <returns></returns>
        public virtual bool DeleteItem()
        {
            //1.删除父单元的子孙单元
            (Parent as FormEditorBaseContainerItem).Children.Remove(this);
            //2.移除XML结点
            m_BindingXmlElement.ParentNode.RemoveChild(m_BindingXmlElement);
            //3.触发删除事件
            OnElementDeleting();
            // The item leaves the parent's Children list first, which the container's delete loop
            // relies on to make progress. Handlers of ElementDeletingEvent see the item already
            // detached from both the list and the XML. The result is always true.
            return true;
        }
        /// <summary>
        /// 子元素上移列表
        /// </summary>
        public virtual LeopardReturn MoveUpItem()
        {
            LeopardReturn ret = new LeopardReturn();
            // A missing parent yields an error result instead of an exception.
            if (Parent == null) return ret.ReturnError("父单元不存在");
            FormEditorBaseContainerItem parent = Parent as FormEditorBaseContainerItem;
            int curIndex = parent.Children.IndexOf(this);
            // Index 0 means the item is already first, and -1 means it is not in the list; neither
            // can move up.
            if (curIndex <= 0)
            {
                return ret.ReturnError("该单元不能上移");
            }

            parent.Children.RemoveAt(curIndex);
            parent.Children.Insert(curIndex - 1, this);

            // The sibling is read before the removal, while it is still the node just above. For
            // example, with children A, B, C, moving C changes the list to A, C, B; the XML
            // removes C and reinserts it before B.
            XmlNode sibling = m_BindingXmlElement.PreviousSibling;
            XmlNode root = m_BindingXmlElement.ParentNode;

            root.RemoveChild(m_BindingXmlElement);
            root.InsertBefore(m_BindingXmlElement, sibling);
            return ret.ReturnSuccess();
        }

        /// <summary>
        /// 子元素下移列表
        /// </summary>
        public virtual LeopardReturn MoveDownItem()
        {
            LeopardReturn ret = new LeopardReturn();

            if (Parent == null) return ret.ReturnError("父单元不存在");
            
            FormEditorBaseContainerItem parent = Parent as FormEditorBaseContainerItem;
            int curIndex = parent.Children.IndexOf(this);
            // The last index, Count-1, cannot move down, nor can an item missing from the list.
            if (curIndex < 0 || curIndex >= parent.Children.Count-1)
            {
                return ret.ReturnError("该单元不能下移");
            }

            parent.Children.RemoveAt(curIndex);
            parent.Children.Insert(curIndex + 1, this);

            // The sibling is taken before the removal. For example, moving A in A, B, C gives the
            // list B, A, C; the XML removes A and reinserts it after B.
            XmlNode sibling = m_BindingXmlElement.NextSibling;
            XmlNode root = m_BindingXmlElement.ParentNode;

            root.RemoveChild(m_BindingXmlElement);
            root.InsertAfter(m_BindingXmlElement, sibling);
            return ret.ReturnSuccess();
        }

        /// <summary>
        /// 获取用于显示在树结构中的文本，该文本一般格式为{0:S}[{1:S}]，其中0是ItemType，1是Name
        /// </summary>
        /// <returns></returns>
        public virtual string GetText()
        {
            // Subclasses with a name, such as FormEditorBaseControlItem, append it in brackets.
            return ItemType;
        }
        /// <summary>
        /// 绑定的XML元素发生变化后执行
        /// </summary>
        protected virtual void OnBindingXmlElementChanged()
        {
        }
        /// <summary>
        /// 属性发生变化，触发AttributeChanged事件
        /// </summary>
        /// <param name="AttributeName"></param>
        /// <param name="OldValue"></param>
        /// <param name="NewValue"></param>
        protected void OnAttributeChanged(string AttributeName, string OldValue, string NewValue)
        {
            // With no subscribers the event arguments are not even built.
            if (AttributeChangedEvent == null) return;

            AttributeChangedEventArgs e = new AttributeChangedEventArgs();
            e.AttributeName = AttributeName;
            e.OldValue = OldValue;
            e.NewValue = NewValue;


            AttributeChangedEvent(this, e);
        }
        /// <summary>
        /// 删除元素时触发ElementDeleting事件
        /// </summary>
        protected void OnElementDeleting()
        {
            if (ElementDeletingEvent == null) return;

            ElementDeletingEventArgs e = new ElementDeletingEventArgs();
            ElementDeletingEvent(this, e);
        }
        /// <summary>
        /// 为元素属性赋值
        /// </summary>
        /// <param name="name"></param>
        /// <param name="value"></param>
        protected void SetValue(string name, string value)
        {
            string oldValue = GetValue(name);
            // GetValue never returns null, so Equals can be called safely. An unchanged value
            // neither writes the attribute nor raises an event, and setting "" on a missing
            // attribute adds nothing.
            if (oldValue.Equals(value)) return;
            m_BindingXmlElement.SetAttribute(name, value);
            OnAttributeChanged(name, oldValue, value);
        }
        /// <summary>
        /// 获取元素属性
        /// </summary>
        /// <param name="name"></param>
        protected string GetValue(string name)
        {
            // A missing attribute reads as string.Empty, so callers cannot tell "absent" from
            // "empty" here; ExistAttribute makes that distinction.
            return m_BindingXmlElement.Attributes[name] !=null ? m_BindingXmlElement.GetAttribute(name) : string.Empty;
        }
        /// <summary>
        /// 获取元素属性，如果没有该属性则返回默认属性
        /// </summary>
        /// <param name="name"></param>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        protected string GetValue(string name, string defaultValue)
        {
            // The default is used only when the attribute is absent; an attribute that exists but
            // is empty returns "".
            return ExistAttribute(name) ? GetValue(name) : defaultValue;
        }
        /// <summary>
        /// 获取元素属性
        /// </summary>
        /// <param name="name"></param>
        protected int GetIntValue(string name)
        {
            string value = GetValue(name);
            try
            {
                // Convert.ToInt32 throws on text that is empty or not a number, and the catch
                // turns that into 0. For example, "12" gives 12, while "" and "abc" both give 0.
                return System.Convert.ToInt32(value);
            }
            catch (Exception)
            {
                return 0;
            }
        }
        /// <summary>
        /// 获取元素属性，如果没有该属性则返回默认属性
        /// </summary>
        /// <param name="name"></param>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        protected int GetIntValue(string name, int defaultValue)
        {
            // An attribute that exists but cannot be parsed still yields 0, not defaultValue.
            return ExistAttribute(name) ? GetIntValue(name) : defaultValue;
        }
        /// <summary>
        /// 获取元素属性
        /// </summary>
        /// <param name="name"></param>
        protected double GetDoubleValue(string name)
        {
            string value = GetValue(name);
            try
            {
                // Parsing uses the current culture's number format; an empty or invalid value
                // yields 0.0.
                return System.Convert.ToDouble(value);
            }
            catch (Exception)
            {
                return 0.0;
            }
        }
        /// <summary>
        /// 获取元素属性，如果没有该属性则返回默认属性
        /// </summary>
        /// <param name="name"></param>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        protected double GetDoubleValue(string name, double defaultValue)
        {
            // The default covers only a missing attribute; a present but invalid value yields 0.0.
            return ExistAttribute(name) ? GetDoubleValue(name) : defaultValue;
        }
        /// <summary>
        /// 获取元素属性
        /// </summary>
        /// <param name="name"></param>
        protected bool GetBooleanValue(string name)
        {
            string value = GetValue(name);
            try
            {
                // Convert.ToBoolean accepts "True" or "False" in any letter case, which matches
                // what the setters write with bool.ToString(); any other text yields false.
                return System.Convert.ToBoolean(value);
            }
            catch (Exception)
            {
                return false;
            }
        }
        /// <summary>
        /// 获取元素属性，如果没有该属性则返回默认属性
        /// </summary>
        /// <param name="name"></param>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        protected bool GetBooleanValue(string name, bool defaultValue)
        {
            // The default covers only a missing attribute; a present but unrecognised value yields
            // false.
            return ExistAttribute(name) ? GetBooleanValue(name) : defaultValue;
        }

        /// <summary>
        /// 判断属性是否存在
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        protected bool ExistAttribute(string name)
        {
            // Used by the overloads that take a default, to fall back only when the attribute is
            // absent.
            return (m_BindingXmlElement.Attributes[name] == null) ? false : true;
        }



        /// <summary>
        /// 根据给定的类型产生一个实例
        /// </summary>
        /// <param name="ItemType"></param>
        /// <returns></returns>
        public static FormEditorBaseItem CreateInstance(string ItemType)
        {
            FormEditorBaseItem item = null;
            // The match is case-sensitive, and any name outside this list returns null.
            switch (ItemType)
            {
                case "Root":         item = new FormEditorRootItem();break;
                case "Header":       item = new FormEditorHeaderItem();break;
                case "DataSource":   item = new FormEditorDataSourceItem();break;
                case "Entity":       item = new FormEditorEntityItem();break;
                case "Body":         item = new FormEditorBodyControlItem();break;
                case "Div":          item = new FormEditorDivControlItem();break;
                case "TextBox":      item = new FormEditorTextBoxControlItem();break;
                case "RichTextBox":  item = new FormEditorRichTextBoxControlItem();break;
                case "ComboBox":     item = new FormEditorComboxControlItem();break;
                case "CheckBox":     item = new FormEditorCheckBoxControlItem();break;
                case "NumericBox":   item = new FormEditorNumericBoxControlItem();break;
                case "Selector":     item = new FormEditorSelectorControlItem();break;
                case "VoucherNumber":item = new FormEditorVoucherNumberControlItem(); break;
                case "DateTimePicker": item = new FormEditorDateTimePickerControlItem(); break;
                case "DataBinding":  item = new FormEditorDataBindingItem();break;
                case "DataItem":     item = new FormEditorDataItemItem();break;
            }
            return item;
        }
        /// <summary>
        /// 根据类型获取类
        /// </summary>
        /// <param name="ItemType"></param>
        /// <returns></returns>
        public static Type GetFormEditorItemType(string ItemType)
        {
            System.Type type = null;
            // Lists the same names and classes as CreateInstance, so a new item type has to be
            // added to both switches; unknown names return null.
            switch (ItemType)
            {
                case "Root": type = typeof(FormEditorRootItem); break;
                case "Header": type = typeof(FormEditorHeaderItem); break;
                case "DataSource": type = typeof(FormEditorDataSourceItem); break;
                case "Entity": type = typeof(FormEditorEntityItem); break;
                case "Body": type = typeof(FormEditorBodyControlItem); break;
                case "Div": type = typeof(FormEditorDivControlItem); break;
                case "TextBox": type = typeof(FormEditorTextBoxControlItem); break;
                case "RichTextBox": type = typeof(FormEditorRichTextBoxControlItem); break;
                case "ComboBox": type = typeof(FormEditorComboxControlItem); break;
                case "CheckBox": type = typeof(FormEditorCheckBoxControlItem); break;
                case "NumericBox": type = typeof(FormEditorNumericBoxControlItem); break;
                case "Selector": type = typeof(FormEditorSelectorControlItem); break;
                case "VoucherNumber": type = typeof(FormEditorVoucherNumberControlItem); break;
                case "DateTimePicker": type = typeof(FormEditorDateTimePickerControlItem); break;
                case "DataBinding": type = typeof(FormEditorDataBindingItem); break;
                case "DataItem": type = typeof(FormEditorDataItemItem); break;
            }
            return type;
        }
    }
}
