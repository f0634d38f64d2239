/*
 * Represents a form editor item that owns child items, mirroring the child elements of its bound
 * XML element. LoadItem builds one child item for each existing XML child. CreateChildItem goes
 * the other way: it first appends a new XML element and then builds an item on it. In both cases
 * the Children list order follows the XML order. Deleting a container first deletes every child,
 * each of which removes itself from Children, and only then removes the container itself.
 */
using System.Xml;
using System.Collections;

namespace Leopard.WinForms.FormEditor.Designer
{
    /// <summary>
    /// 表单编辑器容器基类
    /// </summary>
    public class FormEditorBaseContainerItem : FormEditorBaseItem
    {
        /// <summary>
        /// 元素列表
        /// </summary>
        public ArrayList Children;

        /// <summary>
        /// 容器基类
        /// </summary>
        public FormEditorBaseContainerItem()
        {
            // Created in the constructor so that Children is never null, even before the item is
            // bound to XML.
            Children = new ArrayList();
        }
        /// <summary>
        /// 读取文件
        /// </summary>
        /// <param name="parentItem"></param>
        /// <param name="bindingDocument"></param>
        /// <param name="bingdingElement"></param>
        public override void LoadItem(FormEditorBaseItem parentItem, XmlDocument bindingDocument, XmlElement bingdingElement)
        {
            // The base call binds this item's own element first, so that each child can reach this
            // item as its parent.
            base.LoadItem(parentItem, bindingDocument, bingdingElement);

            //把所有的XmlElement转换成FormEditorItem
            FormEditorBaseItem childItem;
            // Every child node is treated as an XmlElement, and each element name must be one that
            // CreateInstance knows. For any other name CreateInstance returns null, and the
            // LoadItem call on that null item fails.
            foreach (XmlElement element in bingdingElement.ChildNodes)
            {
                childItem = FormEditorBaseItem.CreateInstance(element.Name);
                childItem.LoadItem(this,bindingDocument, element);
                Children.Add(childItem);
            }
        }
        /// <summary>
        /// 创建一个子基本元素
        /// </summary>
        /// <param name="ItemType"></param>
        /// <returns></returns>
        public FormEditorBaseItem CreateChildItem(string ItemType)
        {
            XmlElement element = BindingXmlDocument.CreateElement(ItemType);
            // The new element is appended last in the XML, matching the Add to the end of Children
            // below, so both sequences keep the same order.
            m_BindingXmlElement.AppendChild(element);

            FormEditorBaseItem childItem = FormEditorBaseItem.CreateInstance(ItemType);
            childItem.CreateItem(this, BindingXmlDocument, element);
            Children.Add(childItem);
            return childItem;
        }
        /// <summary>
        /// 获取子元素
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public FormEditorBaseItem GetChildElement(string id)
        {
            // Only direct children are searched, and the first item whose ID matches is returned;
            // IDs are GUIDs generated when each item is created.
            foreach (FormEditorBaseItem itemTmp in Children)
            {
                if (itemTmp.ID == id) return itemTmp;
            }
            return null;
        }
        /// <summary>
        /// 删除元素
        /// </summary>
        /// <returns></returns>
        public override bool DeleteItem()
        {
            // Each child's DeleteItem removes that child from this Children list, so the list
            // shrinks on every pass and the loop ends once it is empty.
            while (Children.Count > 0)
            {
                FormEditorBaseItem currentItem = Children[0] as FormEditorBaseItem;
                currentItem.DeleteItem();
            }
            // The container's own list entry and XML node are removed only after all its children
            // are gone.
            return base.DeleteItem();
        }
        /// <summary>
        /// 获取元素数量
        /// </summary>
        /// <returns></returns>
        public int GetItemCount()
        {
            return Children.Count;
        }
    }
}
