/*
 * Gives a designer item an ordered list of child items, kept in the same order as the child
 * elements of its bound XML element, and loads, creates and deletes those children recursively.
 */
using System.Xml;
using System.Collections;

using Leopard.Util;
using Leopard.Data;
using Leopard.Cache;


namespace Leopard.WinForms.GridView.Designer
{
    public class GridViewBaseContainerItem : GridViewBaseItem
    {
        public ArrayList Children;

        public GridViewBaseContainerItem() : base()
        {
            Children = new ArrayList();
        }

        /// <summary>
        /// Every child node must be an element whose name CreateInstance maps to a class, because
        /// each node is cast to XmlElement and the created item is used at once.
        /// </summary>
        public override void LoadItem(GridViewBaseItem ParentElement, XmlDocument BindingXmlDocument, XmlElement BingdingXmlElement)
        {
            base.LoadItem(ParentElement, BindingXmlDocument, BingdingXmlElement);

            GridViewBaseItem Element;
            foreach (XmlElement XmlElement in BingdingXmlElement.ChildNodes)
            {
                Element = GridViewBaseItem.CreateInstance(XmlElement.Name);
                Element.LoadItem(this, BindingXmlDocument, XmlElement);
                Children.Add(Element);
            }
        }

        public GridViewBaseItem CreateChildItem(string ItemType)
        {
            XmlElement XmlElement = this.BindingXmlDocument.CreateElement(ItemType);
            // The XML element is attached before CreateItem runs, so the new item is bound to a
            // node that is already in the document.
            m_BindingXmlElement.AppendChild(XmlElement);

            GridViewBaseItem Element = GridViewBaseItem.CreateInstance(ItemType);
            Element.CreateItem(this, BindingXmlDocument, XmlElement);
            Children.Add(Element);

            return Element;
        }

        public GridViewBaseItem GetChildElement(string id)
        {
            foreach (GridViewBaseItem Element in Children)
            {
                if (Element.ID == id) return Element;
            }

            return null;
        }

        public override bool DeleteItem()
        {
            // Always takes index 0 and relies on each child's DeleteItem removing itself from
            // Children, as the base DeleteItem does; without that removal the loop would never
            // end.
            while (Children.Count > 0)
            {
                GridViewBaseItem Element = Children[0] as GridViewBaseItem;
                Element.DeleteItem();
            }

            return base.DeleteItem();
        }

        public int GetItemCount()
        {
            return Children.Count;
        }
    }
}
