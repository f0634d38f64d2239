/*
 * Base class for grid view designer items. Each item wraps one XmlElement, whose name is its type
 * and whose attributes hold its settings, and keeps a Parent link to its container. CreateInstance
 * turns an element name into the matching subclass; LoadItem binds an existing element and
 * CreateItem a new one, and both end in the OnBindingXmlElementChanged hook. Typed getters read
 * attributes with fallbacks, and SetValue writes one and raises AttributeChangedEvent. The delete
 * and move operations change the parent's Children list and the XML siblings together, so both
 * keep the same order.
 */
using System;
using System.Collections.Generic;
using System.Xml;

using Leopard.Util;
using Leopard.Data;
using Leopard.Cache;
using Leopard.WinForms.FormEditor.Designer;

namespace Leopard.WinForms.GridView.Designer
{
    public class GridViewBaseItem
    {
        /// <summary>
        /// Browsable(false) hides this from the designer's property grid; in this class only
        /// ItemType is shown there, under its category and description.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public XmlDocument BindingXmlDocument
        {
            get { return m_BindingXmlDocument; }
        }

        [System.ComponentModel.Browsable(false)]
        public XmlElement BindingXmlElement
        {
            get { return m_BindingXmlElement; }
        }

        [System.ComponentModel.Browsable(false)]
        public string ID
        {
            get { return m_ID; }
        }

        [System.ComponentModel.Browsable(false)]
        public GridViewBaseItem Parent
        {
            get { return m_Parent; }
            set { m_Parent = value; }
        }

        [System.ComponentModel.Description("类型")]
        [System.ComponentModel.Category("行为")]
        public string ItemType
        {
            // Reads the bound element's name, so it throws until LoadItem or CreateItem has bound
            // an element.
            get { return m_BindingXmlElement.Name; }
        }

        protected XmlDocument m_BindingXmlDocument;
        protected XmlElement m_BindingXmlElement;
        protected string m_ID;
        protected GridViewBaseItem m_Parent;

        public event AttributeChangedEventHandler AttributeChangedEvent;
        public event ItemDeletingEventHandler ElementDeletingEvent;

        public GridViewBaseItem()
        {
            // A new GUID for each object, not stored in the XML, so the same element gets a
            // different ID each time it is loaded.
            m_ID = Guid.NewGuid().ToString();
            // Called from the base constructor, so an override runs before the subclass's
            // constructor body does.
            InitAttributes();
        }

        protected virtual void InitAttributes()
        {

        }

        public virtual void CreateItem(GridViewBaseItem ParentElement, XmlDocument BindingXmlDocument, XmlElement BingdingXmlElement)
        {
            this.m_Parent = ParentElement;
            SetXmlElement(BindingXmlDocument, BingdingXmlElement);
        }

        public virtual void LoadItem(GridViewBaseItem ParentElement, XmlDocument BindingXmlDocument, XmlElement BingdingXmlElement)
        {
            this.m_Parent = ParentElement;
            SetXmlElement(BindingXmlDocument, BingdingXmlElement);
        }

        protected void SetXmlElement(XmlDocument BindingXmlDocument, XmlElement BingdingXmlElement)
        {
            this.m_BindingXmlDocument = BindingXmlDocument;
            this.m_BindingXmlElement = BingdingXmlElement;
            OnBindingXmlElementChanged();
        }

        /// <summary>
        /// Parent must be a GridViewBaseContainerItem, because the cast result is used directly.
        /// Removes the item from the parent's Children and its element from the XML, then raises
        /// ElementDeletingEvent, so handlers see an item that is already detached.
        /// </summary>
        public virtual bool DeleteItem()
        {
            (Parent as GridViewBaseContainerItem).Children.Remove(this);
            m_BindingXmlElement.ParentNode.RemoveChild(m_BindingXmlElement);

            OnElementDeleting();

            return true;
        }

        /// <summary>
        /// Swaps the item with its previous sibling in both Children and the XML; with Children [A,
        /// B, C], moving B up gives [B, A, C]. The first item (index 0) and an item not in the list
        /// (-1) are refused. The XML step relies on the previous XML sibling being the previous
        /// child's element.
        /// </summary>
        public virtual LeopardReturn MoveUpItem()
        {
            LeopardReturn Return = new LeopardReturn();

            if (this.Parent == null)
            {
                return Return.ReturnError("父单元不存在");
            }
            GridViewBaseContainerItem ParentContainerItem = this.Parent as GridViewBaseContainerItem;

            int iIndex = ParentContainerItem.Children.IndexOf(this);
            if (iIndex <= 0)
            {
                return Return.ReturnError("该单元不能上移");
            }

            ParentContainerItem.Children.RemoveAt(iIndex);
            ParentContainerItem.Children.Insert(iIndex - 1, this);

            // The reference node is taken before removal, because a removed element has no
            // siblings to read.
            XmlNode XmlReferenceNode = m_BindingXmlElement.PreviousSibling;
            XmlNode XmlParentNode = m_BindingXmlElement.ParentNode;
            XmlParentNode.RemoveChild(m_BindingXmlElement);
            XmlParentNode.InsertBefore(m_BindingXmlElement, XmlReferenceNode);

            return Return.ReturnSuccess();
        }

        public virtual LeopardReturn MoveDownItem()
        {
            LeopardReturn Return = new LeopardReturn();

            if (this.Parent == null)
            {
                return Return.ReturnError("父单元不存在");
            }
            GridViewBaseContainerItem ParentContainerItem = this.Parent as GridViewBaseContainerItem;

            int Index = ParentContainerItem.Children.IndexOf(this);
            // Refuses an item not in the list, and the last one: with three children, index 2
            // fails because 2 >= 3 - 1.
            if (Index < 0 || Index >= ParentContainerItem.Children.Count - 1)
            {
                return Return.ReturnError("该单元不能下移");
            }

            ParentContainerItem.Children.RemoveAt(Index);
            ParentContainerItem.Children.Insert(Index + 1, this);

            // Inserting after the old next sibling puts the element one place lower, matching the
            // swap in Children.
            XmlNode ReferenceNode = m_BindingXmlElement.NextSibling;
            XmlNode ParentNode = m_BindingXmlElement.ParentNode;
            ParentNode.RemoveChild(m_BindingXmlElement);
            ParentNode.InsertAfter(m_BindingXmlElement, ReferenceNode);

            return Return.ReturnSuccess();
        }

        public virtual string GetText()
        {
            return ItemType;
        }

        protected virtual void OnBindingXmlElementChanged()
        {
        }

        protected void OnAttributeChanged(string AttributeName, string OldValue, string NewValue)
        {
            if (AttributeChangedEvent == null) return;

            AttributeChangedEventArgs e = new AttributeChangedEventArgs();
            e.AttributeName = AttributeName;
            e.OldValue = OldValue;
            e.NewValue = NewValue;
            AttributeChangedEvent(this, e);
        }

        protected void OnElementDeleting()
        {
            if (ElementDeletingEvent == null) return;

            ElementDeletingEventArgs e = new ElementDeletingEventArgs();
            ElementDeletingEvent(this, e);
        }

        /// <summary>
        /// Writes nothing and raises no event when the value is unchanged. Because a missing
        /// attribute reads as an empty string, setting "" on an absent attribute does not create
        /// it.
        /// </summary>
        protected void SetValue(string name, string value)
        {
            string fromValue = this.GetValue(name);
            if (fromValue.Equals(value)) return;

            m_BindingXmlElement.SetAttribute(name, value);

            OnAttributeChanged(name, fromValue, value);
        }

        protected string GetValue(string name)
        {
            // A missing attribute reads as an empty string, the same as one that is present but
            // empty; ExistAttribute tells the two apart.
            return m_BindingXmlElement.Attributes[name] != null ? m_BindingXmlElement.GetAttribute(name) : string.Empty;
        }

        /// <summary>
        /// The default applies only when the attribute is absent; an attribute that is present but
        /// empty returns "".
        /// </summary>
        protected string GetValue(string name, string defaultValue)
        {
            return ExistAttribute(name) ? GetValue(name) : defaultValue;
        }

        /// <summary>
        /// Any value Convert.ToInt32 rejects, such as "" or "abc", gives 0.
        /// </summary>
        protected int GetIntValue(string name)
        {
            string value = GetValue(name);
            try
            {
                return Convert.ToInt32(value);
            }
            catch (Exception)
            {
                return 0;
            }
        }

        /// <summary>
        /// An attribute that is present but unparsable gives 0, not defaultValue, because the
        /// default covers only an absent attribute.
        /// </summary>
        protected int GetIntValue(string name, int defaultValue)
        {
            return ExistAttribute(name) ? GetIntValue(name) : defaultValue;
        }

        protected double GetDoubleValue(string name)
        {
            string value = GetValue(name);
            try
            {
                return Convert.ToDouble(value);
            }
            catch (Exception)
            {
                return 0;
            }
        }

        protected double GetDoubleValue(string name, double defaultValue)
        {
            return ExistAttribute(name) ? GetDoubleValue(name) : defaultValue;
        }

        /// <summary>
        /// Convert.ToBoolean accepts only "True" or "False", in any letter case, so "1" or "yes"
        /// gives false.
        /// </summary>
        protected bool GetBooleanValue(string name)
        {
            string value = GetValue(name);
            try
            {
                return Convert.ToBoolean(value);
            }
            catch (Exception)
            {
                return false;
            }
        }

        protected bool GetBooleanValue(string name, bool defaultValue)
        {
            return ExistAttribute(name) ? GetBooleanValue(name) : defaultValue;
        }

        protected bool ExistAttribute(string name)
        {
            return m_BindingXmlElement.Attributes[name] != null ? true : false;
        }

        /// <summary>
        /// Maps an element name, case-sensitively, to a new item of the matching subclass; an
        /// unknown name returns null.
        /// </summary>
        public static GridViewBaseItem CreateInstance(string ItemType)
        {
            GridViewBaseItem Element = null;
            switch (ItemType)
            {
                case "Root":
                    Element = new GridViewRootItem();
                    break;
                case "Pager":
                    Element = new GridViewPagerItem();
                    break;
                case "Summary":
                    Element = new GridViewSummaryItem();
                    break;
                case "Columns":
                    Element = new GridViewColumnsItem();
                    break;
                case "TextBox":
                    Element = new GridViewTextBoxColumnItem();
                    break;
                case "ComboBox":
                    Element = new GridViewComboBoxColumnItem();
                    break;
                case "Dict":
                    Element = new GridViewDictColumnItem();
                    break;
                case "Tree":
                    Element = new GridViewTreeColumnItem();
                    break;
                case "Numeric":
                    Element = new GridViewNumericColumnItem();
                    break;
                case "Amount":
                    Element = new GridViewAmountColumnItem();
                    break;
                case "Hide":
                    Element = new GridViewHideColumnItem();
                    break;
            }

            return Element;
        }

        /// <summary>
        /// Uses the same name-to-class table as CreateInstance but returns the Type instead of an
        /// instance; the two switches must list the same names to agree.
        /// </summary>
        public static Type GetGridViewItemType(string ItemType)
        {
            Type InstanceType = null;
            switch (ItemType)
            {
                case "Root":
                    InstanceType = typeof(GridViewRootItem);
                    break;
                case "Pager":
                    InstanceType = typeof(GridViewPagerItem);
                    break;
                case "Summary":
                    InstanceType = typeof(GridViewSummaryItem);
                    break;
                case "Columns":
                    InstanceType = typeof(GridViewColumnsItem);
                    break;
                case "TextBox":
                    InstanceType = typeof(GridViewTextBoxColumnItem);
                    break;
                case "ComboBox":
                    InstanceType = typeof(GridViewComboBoxColumnItem);
                    break;
                case "Dict":
                    InstanceType = typeof(GridViewDictColumnItem);
                    break;
                case "Tree":
                    InstanceType = typeof(GridViewTreeColumnItem);
                    break;
                case "Numeric":
                    InstanceType = typeof(GridViewNumericColumnItem);
                    break;
                case "Amount":
                    InstanceType = typeof(GridViewAmountColumnItem);
                    break;
                case "Hide":
                    InstanceType = typeof(GridViewHideColumnItem);
                    break;
            }

            return InstanceType;
        }

    }
}
