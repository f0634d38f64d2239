/*
 * Container that turns each child XML element into a child control through CreateItemInstance,
 * skipping non-element nodes and names for which it returns null. Each child is wired to the same
 * form editor and to this container before it loads its own XML. InitControl numbers only editor
 * children in document order, and DoLayout lays children out in that same order.
 */
using System.Collections;
using System.Xml;

using Leopard.Data;

namespace Leopard.WinForms.FormEditor
{
    /// <summary>
    /// 表单容器控件:按XML子元素创建子控件
    /// </summary>
    public class FormEditorContainerControl : FormEditorBaseControl
    {
        /// <summary>
        /// 子控件
        /// </summary>
        public ArrayList Items;

        public FormEditorContainerControl()
        {
            Items = new ArrayList();
        }

        public override void LoadXml(XmlElement xmlElement)
        {
            base.LoadXml(xmlElement);

            // Clearing makes a reload replace the children rather than append to them.
            Items.Clear();
            foreach (XmlNode node in xmlElement.ChildNodes)
            {
                XmlElement childElement = node as XmlElement;
                if (childElement == null) continue;

                FormEditorBaseControl child = CreateItemInstance(childElement.Name);
                if (child == null) continue;

                // Owner and parent are set before LoadXml, so they are already in place while the
                // child loads.
                child.SetFormEditor(m_FormEditor);
                child.SetParent(this);
                child.LoadXml(childElement);
                Items.Add(child);
            }
        }

        public override bool InitControl()
        {
            base.InitControl();

            int itemIndex = 0;
            foreach (FormEditorBaseControl child in Items)
            {
                // Non-editor children take no index, so a layout child between two editors leaves
                // them at 0 and 1.
                if (child is FormEditorBaseEditorControl) ((FormEditorBaseEditorControl)child).ItemIndex = itemIndex++;
                child.InitControl();
            }
            return true;
        }

        public override LeopardReturn DoLayout()
        {
            foreach (FormEditorBaseControl child in Items)
            {
                child.DoLayout();
            }
            return LeopardReturn.ReturnNewSccess();
        }
    }
}
