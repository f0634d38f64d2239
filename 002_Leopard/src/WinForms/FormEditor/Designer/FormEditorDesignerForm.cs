/*
 * Edits a form-editor XML resource through a tree view and a property grid. LoadForm reads the
 * file, LoadFormEditor wraps its FormEditor root element in a FormEditorRootItem, and
 * AttachItemToNode mirrors the item hierarchy into tree nodes, each node keyed by item ID in Name
 * and carrying the item in Tag. Selecting a node stores its ID in m_CurrentFormEditorItemID, and
 * the add, delete and move actions all find their target again through that ID. Events raised by
 * the items relabel or remove nodes. Saving writes the XmlDocument back to the path it came from
 * and closes the form, so LoadForm must succeed before the other actions run.
 */
using Leopard.Cache;
using Leopard.Data;
using Leopard.Util;
using Leopard.WinForms.Base;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml;
using System.Xml.XPath;

namespace Leopard.WinForms.FormEditor.Designer
{
    public partial class FormEditorDesignerForm : Form
    {
        /// <summary>
        /// The same path is used to load in LoadForm and to save in btnSave_Click.
        /// </summary>
        String m_ResourceFilePath;        // 资源文件
        /// <summary>
        /// Handed to the root item in LoadFormEditor and written back to disk by btnSave_Click.
        /// </summary>
        XmlDocument m_xDocument;                // XML数据

        Boolean m_CurrentFormEditorItemChanging;    // 当前单元格正在改变
        Boolean m_HasChanged;                       // 已变更标识

        /// <summary>
        /// Holds the Name (item ID) of the selected node; it is null until the first selection and
        /// is reset to String.Empty when the selected item is deleted.
        /// </summary>
        String m_CurrentFormEditorItemID;           // 当前单元格ID

        /// <summary>
        /// 构造函数
        /// </summary>
        public FormEditorDesignerForm()
        {
            // Must run first: the menu items subscribed below are created inside
            // InitializeComponent.
            InitializeComponent();

            m_HasChanged = false;
            m_CurrentFormEditorItemChanging = false;

            // 新增元素
            smiNewEntityNode.Click += new EventHandler(this.smiNewEntityNode_Click);
            // Each of these handlers passes one type keyword to OnNewFormEditorItem; the delete
            // item's Click handler is wired in InitializeComponent instead.
            smiNewDivNode.Click += new EventHandler(this.smiNewDivNode_Click);
            smiNewTextBoxNode.Click += new EventHandler(this.smiNewTextBoxNode_Click);
            smiNewCheckBoxNode.Click += new EventHandler(this.smiNewCheckBoxNode_Click);
            smiNewComboBoxNode.Click += new EventHandler(this.smiNewComboBoxNode_Click);
            smiNewDateTimePickerNode.Click += new EventHandler(this.smiNewDateTimePickerNode_Click);
            smiNewVoucherNumberNode.Click += new EventHandler(this.smiNewVoucherNumberNode_Click);
            smiNewSelectorNode.Click += new EventHandler(this.smiNewSelectorNode_Click);
            smiNewNumericBoxNode.Click += new EventHandler(this.smiNewNumericBoxNode_Click);
            smiNewRichTextBoxNode.Click += new EventHandler(this.smiNewRichTextBoxNode_Click);    
            smiNewTableNode.Click += new EventHandler(this.smiNewTableNode_Click);
            smiNewRowNode.Click += new EventHandler(this.smiNewRowNode_Click);
            smiNewCellNode.Click += new EventHandler(this.smiNewCellNode_Click);
        }

        /// <summary>
        /// Becomes true only after btnSave_Click has written the file, so callers can tell a saved
        /// session from a cancelled one.
        /// </summary>
        public Boolean HasChanged()
        {
            return m_HasChanged;
        }

        /// <summary>
        /// 加载表单编辑器
        /// </summary>
        /// <param name="FormEditorCode"></param>
        public LeopardReturn LoadForm(String FormEditorCode)
        {
            LeopardReturn lReturnValue;

            LeopardReturn lReturn = new LeopardReturn();

            // The resource name is the code plus ".xml"; for example "Order" becomes "Order.xml",
            // which GetLeopardFormEditorPath resolves to a full path.
            m_ResourceFilePath = LeopardConfigs.GetLeopardFormEditorPath(FormEditorCode + ".xml");

            try
            {
                m_xDocument = new XmlDocument();
                // A missing or malformed file is shown to the user and returned as an error, and
                // the tree is not built.
                m_xDocument.Load(m_ResourceFilePath);
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);
                return lReturn.ReturnError(e.Message);
            }

            // Tree-building errors are shown here and then wrapped with an extra message for the
            // caller.
            lReturnValue = LoadFormEditor();
            if (lReturnValue.IsUnSuccess())
            {
                lReturnValue.ShowMessageBox();
                return lReturn.ReturnError(lReturnValue, "更新树视图控件失败");
            }

            return lReturn.ReturnSuccess();
        }

        /// <summary>
        /// 加载表单编辑器根节点
        /// </summary>
        private LeopardReturn LoadFormEditor()
        {
            LeopardReturn lReturn = new LeopardReturn();

            // Clearing first means a repeated LoadForm replaces the tree instead of adding a
            // second root.
            treeView1.Nodes.Clear();

            // Matches only a document element named FormEditor; anything else ends the load with
            // an error.
            XmlElement RootElement = (XmlElement)m_xDocument.SelectSingleNode("FormEditor");
            if (RootElement == null)
            {
                return lReturn.ReturnError("根节点不存在");
            }

            FormEditorRootItem RootItem = new FormEditorRootItem();
            // The root has no parent item, hence null.
            RootItem.LoadItem(null, m_xDocument, RootElement);

            TreeNode RootNode = new TreeNode();
            treeView1.Nodes.Add(RootNode);
            // After this call the tree has exactly one top-level node, which FindTreeNodeByName
            // and FindTreeNodeByText rely on by starting at Nodes[0].
            AttachItemToNode(RootItem, RootNode);
            treeView1.ExpandAll();

            return lReturn.ReturnSuccess();
        }


        /// <summary>
        /// 附加单元到节点
        /// </summary>
        /// <param name="Item"></param>
        /// <param name="Node"></param>
        private void AttachItemToNode(FormEditorBaseItem Item, TreeNode Node)
        {
            // Every loaded or newly created item subscribes here, so attribute edits and deletions
            // on any item reach this form.
            Item.AttributeChangedEvent +=  new AttributeChangedEventHandler(Item_AttributeChanged);
            Item.ElementDeletingEvent += new ItemDeletingEventHandler(Item_ItemDeletingEvent);

            // The ID in Name is what FindTreeNodeByName searches for; if two items shared an ID,
            // the first in depth-first order would be found.
            Node.Name = Item.ID;
            Node.Text = Item.GetText();
            Node.Tag = Item;

            // 判断是否容器单元
            if ( IsInherit(Item.GetType(), typeof(FormEditorBaseContainerItem)) )
            {
                FormEditorBaseContainerItem ContainerItem = Item as FormEditorBaseContainerItem;
                if (ContainerItem.GetItemCount() > 0)
                {
                    TreeNode SubNode;
                    // Child nodes are built recursively in the order of Children, so the tree
                    // shows the same sibling order as the items.
                    foreach (FormEditorBaseItem SubItem in ContainerItem.Children)
                    {
                        SubNode = new TreeNode();
                        AttachItemToNode(SubItem, SubNode);
                        Node.Nodes.Add(SubNode);
                    }
                }
            }
        }


        /// <summary>
        /// 节点选择下项
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void treeView1_AfterSelect(object sender, TreeViewEventArgs e)
        {
            // Name holds the item ID set by AttachItemToNode; this is the only place the selection
            // is recorded apart from SetCurrentTreeNode.
            m_CurrentFormEditorItemID = e.Node.Name;

            m_CurrentFormEditorItemChanging = true;
            FormEditorBaseItem FormEditorItem = e.Node.Tag as FormEditorBaseItem;
            // Binding the item to the grid lets the user edit its properties directly.
            propertyGrid1.SelectedObject = FormEditorItem;
            m_CurrentFormEditorItemChanging = false;
        }


        /// <summary>
        /// Enables context-menu entries by item kind: editor controls may only be deleted, layout
        /// controls may receive child elements and be deleted, and any other item enables only the
        /// entity entry, and only when its node text is "DataSource". The editor-control test runs
        /// first, so a type matching both tests is treated as an editor control.
        /// </summary>
        private void cmsFormEditorTreeView_Opening(object sender, CancelEventArgs e)
        {
            TreeNode lCurrentNode = GetCurrentTreeNode();
            if (lCurrentNode == null)
            {
                // With no current node, the menu is not shown at all.
                e.Cancel = true;
                return;
            }

            FormEditorBaseItem FormEditorItem = lCurrentNode.Tag as FormEditorBaseItem;

            // 禁用所有
            smiNewEntityNode.Enabled = false;
            smiNewNode.Enabled = false;
            smiDeleteNode.Enabled = false;

            // 判断编辑器控件单元
            if (IsInherit(FormEditorItem.GetType(), typeof(FormEditorBaseEditorControlItem)))
            {
                smiDeleteNode.Enabled = true;               // 删除
            }
            // 判断布局控件单元
            else if (IsInherit(FormEditorItem.GetType(), typeof(FormEditorBaseLayoutControlItem)))
            {
                smiNewNode.Enabled = true;                  // 新建元素控件节点
                smiDeleteNode.Enabled = true;               // 删除
            }
            else
            {
                switch (lCurrentNode.Text)
                {
                    // 数据源单元
                    case "DataSource":
                        smiNewEntityNode.Enabled = true;    // 新建实体节点
                        break;
                }
            }
        }


        /// <summary>
        /// Each of these handlers differs only in the type keyword it passes to
        /// OnNewFormEditorItem.
        /// </summary>
        private void smiNewEntityNode_Click(object sender, EventArgs e)
        {
            OnNewFormEditorItem("Entity");
        }

        private void smiNewTextBoxNode_Click(object sender, EventArgs e)
        {
            OnNewFormEditorItem("TextBox");
        }

        private void smiNewComboBoxNode_Click(object sender, EventArgs e)
        {
            OnNewFormEditorItem("ComboBox");
        }

        private void smiNewRichTextBoxNode_Click(object sender, EventArgs e)
        {
            OnNewFormEditorItem("RichTextBox");
        }

        private void smiNewDateTimePickerNode_Click(object sender, EventArgs e)
        {
            OnNewFormEditorItem("DateTimePicker");
        }

        private void smiNewNumericBoxNode_Click(object sender, EventArgs e)
        {
            OnNewFormEditorItem("NumericBox");
        }
        private void smiNewSelectorNode_Click(object sender, EventArgs e)
        {
            OnNewFormEditorItem("Selector");
        }

        private void smiNewCheckBoxNode_Click(object sender, EventArgs e)
        {
            OnNewFormEditorItem("CheckBox");
        }

        private void smiNewVoucherNumberNode_Click(object sender, EventArgs e)
        {
            OnNewFormEditorItem("VoucherNumber");
        }


        private void smiNewDivNode_Click(object sender, EventArgs e)
        {
            OnNewFormEditorItem("Div");
        }

        private void smiNewTableNode_Click(object sender, EventArgs e)
        {
            OnNewFormEditorItem("Table");
        }

        private void smiNewRowNode_Click(object sender, EventArgs e)
        {
            OnNewFormEditorItem("Row");
        }

        private void smiNewCellNode_Click(object sender, EventArgs e)
        {
            OnNewFormEditorItem("Cell");
        }

        private void smiDeleteNode_Click(object sender, EventArgs e)
        {
            OnDeleteFormEditorItem();
        }

        private void tsbMoveDown_Click(object sender, EventArgs e)
        {

        }

        private void tsbMoveUp_Click(object sender, EventArgs e)
        {

        }


        /// <summary>
        /// Adds a child of the given keyword type under the selected item, which must derive from
        /// FormEditorBaseContainerItem; the new item gets its own tree node through
        /// AttachItemToNode.
        /// </summary>
        private void OnNewFormEditorItem(String itemType)
        {
            TreeNode lCurrentNode = GetCurrentTreeNode();
            if (lCurrentNode == null)
            {
                MessageBox.Show("请选择元素！");
                return;
            }

            FormEditorBaseItem FormEditorItem = GetCurrentFormEditorItem();
            if ( !IsInherit(FormEditorItem.GetType(), typeof(FormEditorBaseContainerItem)) )
            {
                MessageBox.Show("当前单元不是容器单元，不能新增单元！");
                return;
            }

            String iElementName = String.Empty;
            // Only editor-control types ask for a name; an empty reply cancels. Layout types such
            // as "Div" or "Table" keep the name String.Empty.
            if (IsInherit(FormEditorBaseItem.GetFormEditorItemType(itemType), typeof(FormEditorBaseEditorControlItem)))
            {
                iElementName = LeopardInputDialog.ShowInputBox("表单编辑器元素名称","");
                if(iElementName == String.Empty)
                {
                    return;
                }
            }

            // The container creates the child item; the result is cast to
            // FormEditorBaseControlItem so that its Name can be set.
            FormEditorBaseControlItem NewFormEditorItem = (FormEditorBaseControlItem)((FormEditorBaseContainerItem)FormEditorItem).CreateChildItem(itemType);
            NewFormEditorItem.Name = iElementName;

            TreeNode NewTreeNode = new TreeNode();
            // The node is placed under the current node before being filled, and ExpandAll then
            // makes the new child visible.
            lCurrentNode.Nodes.Add(NewTreeNode);
            AttachItemToNode(NewFormEditorItem, NewTreeNode);
            lCurrentNode.ExpandAll();
        }

       

        private void OnDeleteFormEditorItem()
        {
            // 弹出消息提示
            if (String.IsNullOrEmpty(m_CurrentFormEditorItemID))
            {
                MessageBox.Show("请选择需要删除的元素！");
                return;
            }

            FormEditorBaseItem lCurrentItem = GetCurrentFormEditorItem();
            if (!FormUtil.OpenConfirmWindow(String.Format("确认要删除元素[{0:S}]吗？", lCurrentItem.GetText())))
                return;

            // The tree is not touched here; Item_ItemDeletingEvent, which handles the item's
            // ElementDeletingEvent, clears the grid and removes the node.
            lCurrentItem.DeleteItem();
        }

        /// <summary>
        /// 向上移动元素
        /// </summary>
        private void OnMoveUpFormEditorItem()
        {
            // The item is moved first and the tree only afterwards, so a refused move leaves both
            // unchanged.
            TreeNode lCurrentNode = GetCurrentTreeNode();
            if (lCurrentNode == null)
            {
                MessageBox.Show("请选择节点！");
                return;
            }

            FormEditorBaseItem lCurrentItem = GetCurrentFormEditorItem();
            if (lCurrentItem == null)
            {
                MessageBox.Show("请选择元素！");
                return;
            }

            LeopardReturn lReturn = lCurrentItem.MoveUpItem();
            if (lReturn.IsUnSuccess())
            {
                lReturn.ShowMessageBox();
                return;
            }

            // Moves the node one place up among its siblings; for example index 2 is removed and
            // reinserted at 1, while index 0 is already first and stays put.
            TreeNode lNode = lCurrentNode.Parent;
            Int32 lIndex = lNode.Nodes.IndexOf(lCurrentNode);
            if (lIndex > 0)
            {
                lNode.Nodes.RemoveAt(lIndex);
                lNode.Nodes.Insert(lIndex - 1, lCurrentNode);
            }
            // Reselects by ID so the moved node stays selected and the grid keeps showing its
            // item.
            SetCurrentTreeNode(lCurrentItem.ID);
        }

        /// <summary>
        /// 向下移动元素
        /// </summary>
        private void OnMoveDownFormEditorItem()
        {
            TreeNode lCurrentNode = GetCurrentTreeNode();
            if (lCurrentNode == null)
            {
                MessageBox.Show("请选择节点！");
                return;
            }

            FormEditorBaseItem lCurrentItem = GetCurrentFormEditorItem();
            if (lCurrentItem == null)
            {
                MessageBox.Show("请选择元素！");
                return;
            }

            LeopardReturn lReturn = lCurrentItem.MoveDownItem();
            if (lReturn.IsUnSuccess())
            {
                lReturn.ShowMessageBox();
                return;
            }

            // Moves the node one place down; with siblings A, B, C, moving A removes index 0 to
            // leave B, C, then inserts at 1 to give B, A, C. The last sibling fails the bound
            // check and stays put.
            TreeNode lNode = lCurrentNode.Parent;
            Int32 lIndex = lNode.Nodes.IndexOf(lCurrentNode);
            if (lIndex >= 0 && lIndex < lNode.Nodes.Count - 1)
            {
                lNode.Nodes.RemoveAt(lIndex);
                lNode.Nodes.Insert(lIndex + 1, lCurrentNode);
            }
            SetCurrentTreeNode(lCurrentItem.ID);
        }


        /// <summary>
        /// 获取当前节点
        /// </summary>
        /// <returns></returns>
        private TreeNode GetCurrentTreeNode()
        {
            // Only String.Empty short-circuits; any other value, including null, goes to the tree
            // search.
            if (m_CurrentFormEditorItemID == String.Empty)
                return null;
            // Searches by item ID starting from the single root node.
            return FindTreeNodeByName(treeView1, m_CurrentFormEditorItemID);
        }

        /// <summary>
        /// 获取当前单元
        /// </summary>
        /// <returns></returns>
        private FormEditorBaseItem GetCurrentFormEditorItem()
        {
            TreeNode lCurrentNode = GetCurrentTreeNode();

            if (lCurrentNode == null)
                return null;

            // Tag holds the item stored by AttachItemToNode.
            return (FormEditorBaseItem)lCurrentNode.Tag;
        }

        /// <summary>
        /// Selects the node whose Name equals the given ID; an unknown ID leaves both the selection
        /// and m_CurrentFormEditorItemID unchanged.
        /// </summary>
        private void SetCurrentTreeNode(String FormEditorItemID)
        {
            TreeNode lCurrentNode = FindTreeNodeByName(treeView1, FormEditorItemID);
            if (lCurrentNode == null)
                return;
            m_CurrentFormEditorItemID = FormEditorItemID;
            // Setting SelectedNode raises AfterSelect, which rebinds the property grid.
            treeView1.SelectedNode = lCurrentNode;
        }


        /// <summary>
        /// Relabels the node of the current selection; this works because attribute edits come
        /// through the property grid, which always shows the selected item.
        /// </summary>
        private void Item_AttributeChanged(object sender, AttributeChangedEventArgs e)
        {
            FormEditorBaseItem FormEditorItem = (FormEditorBaseItem)sender;
            TreeNode lCurrentNode = GetCurrentTreeNode();
            lCurrentNode.Text = FormEditorItem.GetText();
        }

        private void Item_ItemDeletingEvent(object sender, ElementDeletingEventArgs e)
        {
            FormEditorBaseItem FormEditorItem = sender as FormEditorBaseItem;

            // When the selected item is deleted, the grid is emptied and the stored ID cleared so
            // later actions do not target the removed item.
            if (FormEditorItem.ID == m_CurrentFormEditorItemID)
            {
                propertyGrid1.SelectedObject = null;
                m_CurrentFormEditorItemID = String.Empty;
            }

            // Removing the node also removes every node beneath it.
            TreeNode lChildNode = FindTreeNodeByName(treeView1, FormEditorItem.ID);
            if (lChildNode != null)
                lChildNode.Remove();
        }

        private void ResetFormEditorItemListTreeView()
        {
            treeView1.Nodes.Clear();
        }

        /// <summary>
        /// 保存并关闭表单编辑设计器
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSave_Click(object sender, EventArgs e)
        {
            // Nothing is written unless the user confirms.
            if (!FormUtil.OpenConfirmWindow("确认要保存吗？")) return;

            try
            {
                // The document is written to the same path it was loaded from.
                m_xDocument.Save(m_ResourceFilePath);
                // Reached only if Save did not throw, so HasChanged reports a file that was
                // actually written; on failure the form stays open.
                m_HasChanged = true;
                Close();
            }
            catch (Exception ex)
            {
                MessageBox.Show("保存失败，" + ex.Message);
                return;
            }
        }

        /// <summary>
        /// 向上移动节点
        /// </summary>
        /// 
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnMoveUp_Click(object sender, EventArgs e)
        {
            OnMoveUpFormEditorItem();
        }

        /// <summary>
        /// 向下移动节点
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnMoveDown_Click(object sender, EventArgs e)
        {
            OnMoveDownFormEditorItem();
        }

#region private method

        /// <summary>
        /// Finds the first node, in depth-first order from the root, whose text equals nodeText
        /// exactly (case-sensitive).
        /// </summary>
        private TreeNode FindTreeNodeByText(TreeView treeView, String nodeText)
        {
            return FindTreeNodeByTextRecursion(treeView.Nodes[0], nodeText);
        }

        /// <summary>
        /// Walks the BaseType chain upward until it reaches a type with no base; the type itself is
        /// never compared, so IsInherit(T, T) is false unless T also appears further up. Interfaces
        /// are not considered.
        /// </summary>
        public static Boolean IsInherit(Type type, Type BaseType)
        {
            if (type.BaseType == null)
                return false;
            if (type.BaseType == BaseType)
                return true;
            return IsInherit(type.BaseType, BaseType);
        }

        /// <summary>
        /// Pre-order search: the node itself is tested before its children, and the first match
        /// returned stops the walk.
        /// </summary>
        private TreeNode FindTreeNodeByTextRecursion(TreeNode Node, String text)
        {
            if (Node.Text.Equals(text))
                return Node;
            TreeNode lChildNode;
            foreach (TreeNode SubNode in Node.Nodes)
            {
                lChildNode = FindTreeNodeByTextRecursion(SubNode, text);
                if (lChildNode != null)
                    return lChildNode;
            }
            return null;
        }

        private TreeNode FindTreeNodeByName(TreeView treeView, String nodeName)
        {
            return FindTreeNodeByNameRecursion(treeView.Nodes[0], nodeName);
        }

        /// <summary>
        /// Same pre-order walk as the text search, but on Name, which holds item IDs.
        /// </summary>
        private TreeNode FindTreeNodeByNameRecursion(TreeNode Node, String name)
        {
            if (Node.Name.Equals(name))
                return Node;
            TreeNode lChildNode;
            foreach (TreeNode SubNode in Node.Nodes)
            {
                lChildNode = FindTreeNodeByNameRecursion(SubNode, name);
                if (lChildNode != null)
                    return lChildNode;
            }
            return null;
        }
        /// <summary>
        /// An empty value removes the attribute if present; any other value creates it or
        /// overwrites it.
        /// </summary>
        private void SetXmlAttribute(XmlElement Element, String Name, String Value)
        {
            XmlAttribute lAttribute = Element.Attributes[Name];

            if (Value == String.Empty)
            {
                if (lAttribute != null)
                {
                    Element.RemoveAttribute(Name);
                }
            }
            else
            {
                Element.SetAttribute(Name, Value);
            }
        }
#endregion
    }
}
