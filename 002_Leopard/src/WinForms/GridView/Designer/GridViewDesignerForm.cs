/*
 * Edits a grid view XML configuration file in a WinForms designer. LoadForm loads the file for a
 * code into m_xDocument, builds a GridViewRootItem from its "GridView" root element, and mirrors
 * that item tree in treeView1: each node is named by its item's ID and carries the item in Tag.
 * Selecting a node shows its item in propertyGrid1 and stores the ID in m_CurrentGridViewItemID,
 * and the add, delete and move actions find their node again through that ID. Each action calls
 * the item's own create, delete or move method first and then updates the tree to match, while
 * item events refresh node labels or remove nodes. Saving writes m_xDocument back to the same
 * path, sets the changed flag and closes the form.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Leopard.Data;
using Leopard.Util;
using Leopard.WinForms.Base;
using Leopard.WinForms.GridView;
using Leopard.WinForms.FormEditor.Designer;
using Leopard.Cache;

namespace Leopard.WinForms.GridView.Designer
{
    /// <summary>
    /// 网格视图设计器窗口
    /// </summary>
    public class GridViewDesignerForm : Form
    {
        /// <summary>
        /// 资源文件路径
        /// </summary>
        private string m_ResourceFilePath;
        /// <summary>
        /// 网格视图配置文件对象
        /// </summary>
        private XmlDocument m_xDocument;
        private TreeView treeView1;
        private PropertyGrid propertyGrid1;
        private Button btnSave;
        /// <summary>
        /// 当前网格视图单元发生变更
        /// </summary>
        private bool m_CurrentGridViewItemChanging;
        /// <summary>
        /// 是否已经发生变动
        /// </summary>
        private bool m_HasChanged;
        /// <summary>
        /// 当前选择的网格视图单元ID
        /// </summary>
        private string m_CurrentGridViewItemID;
        private Button btnMoveUp;
        private Button btnMoveDown;
        private ContextMenuStrip cmsGridViewTreeView;
        private ToolStripMenuItem smiNewColumn;
        private ToolStripMenuItem smiNewTextBoxColumnItem;
        private ToolStripMenuItem smiNewComboBoxColumnItem;
        private ToolStripMenuItem smiNewDictColumnItem;
        private ToolStripMenuItem smiNewTreeColumnItem;
        private ToolStripMenuItem smiNewNumericColumnItem;
        private ToolStripMenuItem smiNewAmountColumnItem;
        private ToolStripMenuItem smiNewHideColumnItem;
        private ToolStripMenuItem smiDeleteColumn;
        /// <summary>
        /// Holds the context menu strip created in InitializeComponent, so Dispose can release it.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// 构造函数
        /// </summary>
        public GridViewDesignerForm()
        {
            // Must run first so the controls exist and their event handlers are wired before
            // anything else touches them.
            InitializeComponent();
            // Becomes true only after btnSave_Click has written the file.
            m_HasChanged = false;
            m_CurrentGridViewItemChanging = false;
        }
        /// <summary>
        /// 返回是否已经发生变更
        /// </summary>
        public bool HasChanged()
        {
            // Reports true only if the file was saved during this form's lifetime. Closing without
            // saving leaves it false.
            return m_HasChanged;
        }
        /// <summary>
        /// 加载表单
        /// </summary>
        /// <param name="GridViewCode">网格视图代码</param>
        /// <returns>LeopardReturn</returns>
        public LeopardReturn LoadForm(string GridViewCode)
        {
            LeopardReturn leopardReturn;
            LeopardReturn ret = new LeopardReturn();

            // The file name is the grid view code plus ".xml", so code "Order" asks
            // GetLeopardGridViewPath for "Order.xml". The path is kept so that btnSave_Click
            // writes back to the same file.
            m_ResourceFilePath = LeopardConfigs.GetLeopardGridViewPath(GridViewCode + ".xml");


            try
            {
               
                m_xDocument = new XmlDocument();
                // A missing file or malformed XML lands in the catch, which shows the message and
                // returns an error before the tree is built.
                m_xDocument.Load(m_ResourceFilePath);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                return ret.ReturnError(ex.Message);
            }
            // Any error from building the tree is shown to the user and then wrapped in a
            // tree-update failure message for the caller.
            leopardReturn = LoadGridView();
            if (leopardReturn.IsUnSuccess()) 
            {
                leopardReturn.ShowMessageBox();
                return ret.ReturnError(leopardReturn, "更新树视图控件失败");
            }
            return ret.ReturnSuccess();
        }
        /// <summary>
        /// 加载网格视图
        /// </summary>
        /// <returns>LeopardReturn</returns>
        private LeopardReturn LoadGridView()
        {
            LeopardReturn leopardReturn = new LeopardReturn();
            TreeNode treeNode;
            // Clearing first means a repeated load does not leave nodes from an earlier document
            // behind.
            treeView1.Nodes.Clear();
           // The path is relative to the document, so this matches only a root element named
           // exactly "GridView".
           XmlElement xmlElement = (XmlElement)m_xDocument.SelectSingleNode("GridView");
            if (xmlElement == null)
            {
                return leopardReturn.ReturnError("根节点不存在");
            }
            GridViewRootItem gridViewRootItem = new GridViewRootItem();
            // The root item is loaded with a null parent, unlike child items.
            gridViewRootItem.LoadItem(null, m_xDocument, xmlElement);
            treeNode = new TreeNode();
            // Only one top-level node is ever added. FindTreeNodeByName and FindTreeNodeByText
            // start their search from Nodes[0] and rely on this.
            treeView1.Nodes.Add(treeNode);
            AttachItemToNode(gridViewRootItem, treeNode);

            treeView1.ExpandAll();

            return leopardReturn.ReturnSuccess();
        }
        /// <summary>
        /// 将资源文件单元附到树节点
        /// </summary>
        /// <param name="Item">资源文件单元</param>
        /// <param name="Node">树节点</param>
        private void AttachItemToNode(GridViewBaseItem Item, TreeNode Node)
        {
            // 订阅属性值变更的消息从而得到变更消息
            Item.AttributeChangedEvent += new AttributeChangedEventHandler(Item_AttributeChanged);
            // Every attached item, including ones created later, gets both handlers: label refresh
            // on attribute changes and node removal on deletion.
            Item.ElementDeletingEvent += new ItemDeletingEventHandler(Item_ItemDeletingEvent);
            
            // The node name is the key for every lookup. If two items share an ID, the pre-order
            // search returns the first one.
            Node.Name = Item.ID;
            Node.Text = Item.GetText();
            Node.Tag = Item;

            // IsInherit checks strict ancestry, so only subclasses of GridViewBaseContainerItem
            // have their children walked.
            if (IsInherit(Item.GetType(), typeof(GridViewBaseContainerItem))) 
            {
                GridViewBaseContainerItem baseContainer = (GridViewBaseContainerItem)Item;
                if (baseContainer.GetItemCount()>0) 
                {
                    // Each child's whole subtree is built before its node is added under this
                    // node, so the tree mirrors Children in the same order.
                    foreach (GridViewBaseItem childItem in baseContainer.Children) 
                    {
                        TreeNode childTreeNode = new TreeNode();
                        AttachItemToNode(childItem, childTreeNode);
                        Node.Nodes.Add(childTreeNode);
                    }
                }
            }
        }
        /// <summary>
        /// 树节点发生选择
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void treeView1_AfterSelect(object sender, TreeViewEventArgs e)
        {
            // The ID is recorded before the property grid is rebound, so later actions and events
            // resolve to this node.
            m_CurrentGridViewItemID = e.Node.Name;
            m_CurrentGridViewItemChanging = true;
            // The as-cast yields null for a node without an item Tag, which clears the property
            // grid.
            GridViewBaseItem gridViewBaseItem = e.Node.Tag as GridViewBaseItem;

            propertyGrid1.SelectedObject = gridViewBaseItem;
            m_CurrentGridViewItemChanging = false;
        }
        /// <summary>
        /// 界面元素类型菜单选项打开
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cmsGridViewTreeView_Opening(object sender, CancelEventArgs e)
        {
         
            // The menu works on the recorded selection, not on a node looked up from the mouse
            // position. With nothing selected, the menu does not open.
            TreeNode currentTreeNode = GetCurrentTreeNode();
            if (currentTreeNode == null)
            {
                e.Cancel = true;
                return;
            }
            GridViewBaseItem gridViewBaseItem = currentTreeNode.Tag as GridViewBaseItem;
            
            // Both entries start disabled and are re-enabled by item type. Items that are neither
            // columns nor containers get a menu with both entries disabled.
            smiNewColumn.Enabled = false;
            smiDeleteColumn.Enabled = false;



            if (IsInherit(gridViewBaseItem.GetType(), typeof(GridViewBaseColumnItem))) 
            {
                // Column items can only be deleted; new columns cannot be created beneath them.
                smiDeleteColumn.Enabled = true;
            }else if(IsInherit(gridViewBaseItem.GetType(),typeof(GridViewBaseContainerItem)))
            {
                smiNewColumn.Enabled = true;
                // Containers accept new columns, and can be deleted unless they are the root node,
                // which has no parent.
                smiDeleteColumn.Enabled = currentTreeNode.Parent != null;
            }
           
        }

        /// <summary>
        /// Each menu entry passes a type key that GridViewBaseItem.GetGridViewItemType and
        /// CreateChildItem resolve to a concrete item class.
        /// </summary>
        private void smiNewTextBoxColumnItem_Click(object sender, EventArgs e)
        {
            OnNewGridViewColumnItem("TextBox");
        }

        private void smiNewComboBoxColumnItem_Click(object sender, EventArgs e)
        {
            OnNewGridViewColumnItem("ComboBox");
        }

        private void smiNewDictColumnItem_Click(object sender, EventArgs e)
        {
            OnNewGridViewColumnItem("Dict");
        }

        private void smiNewTreeColumnItem_Click(object sender, EventArgs e)
        {
            OnNewGridViewColumnItem("Tree");
        }

        private void smiNewNumericColumnItem_Click(object sender, EventArgs e)
        {
            OnNewGridViewColumnItem("Numeric");
        }

        private void smiNewAmountColumnItem_Click(object sender, EventArgs e)
        {

            OnNewGridViewColumnItem("Amount");

        }

        private void smiNewHideColumnItem_Click(object sender, EventArgs e)
        {
            OnNewGridViewColumnItem("Hide");
        }



        private void smiDeleteColumn_Click(object sender, EventArgs e)
        {
            OnDeleteGridViewColumnItem();
        }
        /// <summary>
        /// 创建新的GridView列单元
        /// </summary>
        /// <param name="itemType"></param>
        private void OnNewGridViewColumnItem(string itemType)
        {
            TreeNode currentTreeNode = GetCurrentTreeNode();
            if (currentTreeNode==null) 
            {
                MessageBox.Show("请选择元素！");
                return;
            }
            GridViewBaseItem currentGridViewBaseItem = GetCurrentGridViewItem();
            // New items may only be created under container items.
            if (!IsInherit(currentGridViewBaseItem.GetType(), typeof(GridViewBaseContainerItem))) 
            {
                MessageBox.Show("当前单元不是容器单元，不能新增单元！");
                return;

            }

           
            string name = string.Empty;

            // A name is asked for only when the key resolves to a column item type. Empty input
            // ends the action before any item is created.
            if (IsInherit(GridViewBaseItem.GetGridViewItemType(itemType), typeof(GridViewBaseColumnItem))) {
                name = LeopardInputDialog.ShowInputBox("网格视图器元素名称", string.Empty);
                if (name == string.Empty) 
                {
                    return;
                }

            }

            // The child is created through the container item first. The result is cast to a
            // column item, so the key must produce one.
            GridViewBaseColumnItem newGridViewBaseColumnItem = (GridViewBaseColumnItem)((GridViewBaseContainerItem)currentGridViewBaseItem).CreateChildItem(itemType);
            newGridViewBaseColumnItem.Name = name;

            TreeNode newColumnItemTreeNode = new TreeNode();
            // Here the node joins the tree before it is named and tagged; AttachItemToNode then
            // fills in Name, Text and Tag from the new item.
            currentTreeNode.Nodes.Add(newColumnItemTreeNode);
            AttachItemToNode(newGridViewBaseColumnItem, newColumnItemTreeNode);
            currentTreeNode.ExpandAll();

        }
        /// <summary>
        /// 用户删除一个界面元素单元
        /// </summary>
        private void OnDeleteGridViewColumnItem()
        {
            // Deletion uses the stored ID directly; an empty or null ID means nothing is selected.
            if (string.IsNullOrEmpty(m_CurrentGridViewItemID)) 
            {
                MessageBox.Show("请选择需要删除的元素！");
                return;
            }

            GridViewBaseItem GridViewBaseItem = GetCurrentGridViewItem();
            if (!FormUtil.OpenConfirmWindow("确认要删除元素[" + GridViewBaseItem.GetText() + "]吗？"))
            {
                return;
            }
            // The tree node is not removed here. Removal is left to Item_ItemDeletingEvent, the
            // handler subscribed to this item's ElementDeletingEvent.
            GridViewBaseItem.DeleteItem();
        }

        private void OnMoveUpGridViewItem()
        {
            TreeNode currentTreeNode;
            GridViewBaseItem GridViewBaseItem;
            LeopardReturn leopardReturn;

            currentTreeNode = GetCurrentTreeNode();
            if (currentTreeNode == null)
            {
                MessageBox.Show("请选择节点！");
                return;
            }
            GridViewBaseItem = GetCurrentGridViewItem();
            if (GridViewBaseItem == null)
            {
                MessageBox.Show("请选择元素！");
                return;
            }
            // The item is moved first, and the tree is changed only if that move succeeds, keeping
            // the two orders in step.
            leopardReturn = GridViewBaseItem.MoveUpItem();
            if (leopardReturn.IsUnSuccess())
            {
                leopardReturn.ShowMessageBox();
            }
            else 
            {
                TreeNode parentNode = currentTreeNode.Parent;
                // Example: a node at index 2 is removed and reinserted at index 1. A node already
                // at index 0 stays where it is.
                int index = parentNode.Nodes.IndexOf(currentTreeNode); 
                if (index> 0) 
                {
                    parentNode.Nodes.RemoveAt(index);
                    parentNode.Nodes.Insert(index - 1, currentTreeNode);
                }
                // Removing and reinserting the node can change the tree's selection. Reselecting
                // by ID puts the moved node back in focus, and AfterSelect rebinds the property
                // grid.
                SetCurrentTreeNode(GridViewBaseItem.ID);
            }


        }
        private void OnMoveDownGridViewItem()
        {
            TreeNode currentTreeNode;
            GridViewBaseItem GridViewBaseItem;
            LeopardReturn leopardReturn;

            currentTreeNode = GetCurrentTreeNode();
            if (currentTreeNode == null)
            {
                MessageBox.Show("请选择节点！");
                return;
            }
            GridViewBaseItem = GetCurrentGridViewItem();
            if (GridViewBaseItem == null)
            {
                MessageBox.Show("请选择元素！");
                return;
            }
            // Same sequence as moving up: the item is moved first, and the tree follows only on
            // success.
            leopardReturn = GridViewBaseItem.MoveDownItem();
            if (leopardReturn.IsUnSuccess())
            {
                leopardReturn.ShowMessageBox();
            }
            else
            {
               TreeNode parentNode = currentTreeNode.Parent;
               int index = parentNode.Nodes.IndexOf(currentTreeNode);
               // Example: with three siblings, the node at index 1 moves to index 2. The last
               // node, at index Count - 1, stays where it is.
               if (index >= 0 && index < parentNode.Nodes.Count - 1)
               {
                   parentNode.Nodes.RemoveAt(index);
                   parentNode.Nodes.Insert(index + 1, currentTreeNode);
               }
               SetCurrentTreeNode(GridViewBaseItem.ID);
            }

        }
        /// <summary>
        /// 获取当前选中节点
        /// </summary>
        private TreeNode GetCurrentTreeNode()
        {
            // An empty ID returns null straight away. Otherwise the tree is searched by node name,
            // and a name with no match, including a null ID, also returns null.
            return (m_CurrentGridViewItemID == string.Empty)?null:FindTreeNodeByName(treeView1, m_CurrentGridViewItemID);

        }
        private GridViewBaseItem GetCurrentGridViewItem()
        {
            TreeNode currentTreeNode = GetCurrentTreeNode();

            // The node's Tag is the item that AttachItemToNode stored on it.
            return (currentTreeNode == null) ? null : (GridViewBaseItem)currentTreeNode.Tag;

        }
        private void SetCurrentTreeNode(string GridViewItemID)
        {
            TreeNode treeNode = FindTreeNodeByName(treeView1, GridViewItemID);
            // An ID with no matching node leaves both the stored ID and the tree's selection
            // unchanged.
            if (treeNode == null) return;
            m_CurrentGridViewItemID = GridViewItemID;
            treeView1.SelectedNode = treeNode;
        }
        /// <summary>
        /// 界面元素名称变更，详细信息请参见AttributeChangedEventArgs
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Item_AttributeChanged(object sender, AttributeChangedEventArgs e)
        {
            GridViewBaseItem GridViewBaseItem = (GridViewBaseItem)sender;
            // The label is written to the node of the current selection, found through
            // m_CurrentGridViewItemID, and its text is recomputed from the sender's GetText.
            GetCurrentTreeNode().Text = GridViewBaseItem.GetText();
        }
        private void Item_ItemDeletingEvent(object sender, ElementDeletingEventArgs e)
        {
            GridViewBaseItem gridViewBaseItem = sender as GridViewBaseItem;
            // If the deleted item is the one selected, the grid and ID are cleared, so
            // GetCurrentTreeNode returns null afterwards.
            if (gridViewBaseItem.ID == m_CurrentGridViewItemID) 
            {
                propertyGrid1.SelectedObject = null;
                m_CurrentGridViewItemID = string.Empty;
            }
            // The node is looked up by the item's ID. Removing it also drops its whole subtree
            // from the tree.
            TreeNode treeNode = FindTreeNodeByName(treeView1,gridViewBaseItem.ID);
            if (treeNode!=null)
                treeNode.Remove();
        }

        /// <summary>
        /// 清空树视图控件
        /// </summary>
        private void ResetGridViewItemListTreeView()
        {
  
            // Only the tree is cleared; m_xDocument and the stored ID keep their values.
            treeView1.Nodes.Clear();

        }
        /// <summary>
        /// 保存并关闭
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSave_Click(object sender, EventArgs e)
        {
            if (!FormUtil.OpenConfirmWindow("确认要保存吗？"))
            {
                return;
            }
            try
            {
              
                // Writes the document as it stands to the path it was loaded from.
                this.m_xDocument.Save(m_ResourceFilePath);
                // The flag is set and the form closed only after Save returns. On an exception the
                // form stays open and the flag is unchanged.
                m_HasChanged = true;
                Close();
            }
            catch (Exception ex) 
            {
                MessageBox.Show("保存失败，" + ex.Message);
            }
        }

        private void btnMoveUp_Click(object sender, EventArgs e)
        {
            OnMoveUpGridViewItem();
        }

        private void btnMoveDown_Click(object sender, EventArgs e)
        {
            OnMoveDownGridViewItem();
        }
        /// <summary>
        /// 根据节点的文本查找节点
        /// </summary>
        /// <param name="treeView">树视图</param>
        /// <param name="nodeText">节点文本</param>
        private TreeNode FindTreeNodeByText(TreeView treeView,string nodeText) 
        {
            // The search starts from the single root node that LoadGridView adds.
            return FindTreeNodeByTextRecursion(treeView.Nodes[0],nodeText);
        }

        /// <summary>
        /// 判断类型是否继承自指定的基类
        /// </summary>
        /// <param name="type">类型</param>
        /// <param name="BaseType">基类</param>
        public static bool IsInherit(Type type, Type BaseType)
        {
            // Walks up the BaseType chain, comparing each base with ==. Example: if C derives from
            // B and B from A, IsInherit(C, A) is true on the second step, while IsInherit(A, A) is
            // false because the type itself is never compared. Interfaces are not considered, and
            // reaching Object, whose BaseType is null, ends the walk with false.
            if (type.BaseType == null)
                return false;
            if (type.BaseType == BaseType)
                return true;
            return IsInherit(type.BaseType, BaseType);
        }

        /// <summary>
        /// 递归查找节点
        /// </summary>
        /// <param name="Node"></param>
        /// <param name="text"></param>
        private TreeNode FindTreeNodeByTextRecursion(TreeNode Node,string text)
        {
            // Depth-first pre-order search: a node is checked before its children, and the first
            // match found is returned.
            if (Node.Text.Equals(text))
                return Node;

            foreach (TreeNode childNode in Node.Nodes) 
            {
                TreeNode subTreeNode = FindTreeNodeByTextRecursion(childNode, text);
                if (subTreeNode != null)
                    return subTreeNode;
            }
            return null;
        }
        
        /// <summary>
        /// 根据节点名称查找节点
        /// </summary>
        /// <param name="treeView">树视图</param>
        /// <param name="nodeName">节点名称</param>
        private TreeNode FindTreeNodeByName(TreeView treeView, string nodeName)
        {
            // Same traversal as the text search, but matching Node.Name, which AttachItemToNode
            // sets to the item ID.
            return FindTreeNodeByNameRecursion(treeView.Nodes[0], nodeName);
        }

        /// <summary>
        /// 根据节点名称查找节点
        /// </summary>
        /// <param name="Node"></param>
        /// <param name="name"></param>
        private TreeNode FindTreeNodeByNameRecursion(TreeNode Node, string name)
        {
            // The match is exact and case-sensitive.
            if (Node.Name.Equals(name))
                return Node;

            foreach (TreeNode childNode in Node.Nodes)
            {
                TreeNode subTreeNode = FindTreeNodeByNameRecursion(childNode, name);
                if (subTreeNode != null)
                    return subTreeNode;
            }
            return null;
        }
        /// <summary>
        /// 设置XmlElement的属性Name
        /// </summary>
        /// <param name="Element"></param>
        /// <param name="Name"></param>
        /// <param name="Value"></param>
        private void SetXmlAttribute(XmlElement Element, string Name, string Value)
        {
            //取属性
            XmlAttribute xmlAttribute = Element.Attributes[Name];

            //如果输入框为空
            if (Value == string.Empty)
            {
                //如果属性不为空则移除属性
                if (xmlAttribute != null)
                {
                    // An empty value removes the attribute rather than writing an empty one, and
                    // an absent attribute is left absent.
                    Element.RemoveAttribute(Name);
                }
            }
            else
            {
                //设置值
                Element.SetAttribute(Name, Value);
            }
        }

        /// <summary>
        /// 释放资源
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            //释放组件对象
            if (disposing && (components != null))
            {
                // Releases the container's components, among them the context menu strip.
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows 组件设计器生成的代码

        /// <summary>
        ///初始化页面
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.treeView1 = new System.Windows.Forms.TreeView();
            this.propertyGrid1 = new System.Windows.Forms.PropertyGrid();
            this.btnSave = new System.Windows.Forms.Button();
            this.btnMoveUp = new System.Windows.Forms.Button();
            this.btnMoveDown = new System.Windows.Forms.Button();
            this.cmsGridViewTreeView = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.smiNewColumn = new System.Windows.Forms.ToolStripMenuItem();
            this.smiNewTextBoxColumnItem = new System.Windows.Forms.ToolStripMenuItem();
            this.smiNewComboBoxColumnItem = new System.Windows.Forms.ToolStripMenuItem();
            this.smiNewDictColumnItem = new System.Windows.Forms.ToolStripMenuItem();
            this.smiNewTreeColumnItem = new System.Windows.Forms.ToolStripMenuItem();
            this.smiNewNumericColumnItem = new System.Windows.Forms.ToolStripMenuItem();
            this.smiNewAmountColumnItem = new System.Windows.Forms.ToolStripMenuItem();
            this.smiNewHideColumnItem = new System.Windows.Forms.ToolStripMenuItem();
            this.smiDeleteColumn = new System.Windows.Forms.ToolStripMenuItem();
            this.cmsGridViewTreeView.SuspendLayout();
            this.SuspendLayout();
            // 
            // treeView1
            // 
            this.treeView1.ContextMenuStrip = this.cmsGridViewTreeView;
            this.treeView1.HideSelection = false;
            this.treeView1.Location = new System.Drawing.Point(10, 10);
            this.treeView1.Name = "treeView1";
            this.treeView1.Size = new System.Drawing.Size(280, 419);
            this.treeView1.TabIndex = 0;
            this.treeView1.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeView1_AfterSelect);
            // 
            // propertyGrid1
            // 
            this.propertyGrid1.Location = new System.Drawing.Point(300, 10);
            this.propertyGrid1.Name = "propertyGrid1";
            this.propertyGrid1.Size = new System.Drawing.Size(280, 450);
            this.propertyGrid1.TabIndex = 1;
            // 
            // btnSave
            // 
            this.btnSave.Location = new System.Drawing.Point(201, 435);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new System.Drawing.Size(90, 26);
            this.btnSave.TabIndex = 4;
            this.btnSave.Text = "保存并关闭";
            this.btnSave.UseVisualStyleBackColor = true;
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            // 
            // btnMoveUp
            // 
            this.btnMoveUp.Location = new System.Drawing.Point(10, 435);
            this.btnMoveUp.Name = "btnMoveUp";
            this.btnMoveUp.Size = new System.Drawing.Size(90, 26);
            this.btnMoveUp.TabIndex = 5;
            this.btnMoveUp.Text = "节点上移";
            this.btnMoveUp.UseVisualStyleBackColor = true;
            this.btnMoveUp.Click += new System.EventHandler(this.btnMoveUp_Click);
            // 
            // btnMoveDown
            // 
            this.btnMoveDown.Location = new System.Drawing.Point(106, 435);
            this.btnMoveDown.Name = "btnMoveDown";
            this.btnMoveDown.Size = new System.Drawing.Size(90, 26);
            this.btnMoveDown.TabIndex = 6;
            this.btnMoveDown.Text = "节点下移";
            this.btnMoveDown.UseVisualStyleBackColor = true;
            this.btnMoveDown.Click += new System.EventHandler(this.btnMoveDown_Click);
            // 
            // cmsGridViewTreeView
            // 
            this.cmsGridViewTreeView.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.smiNewColumn,
            this.smiDeleteColumn});
            this.cmsGridViewTreeView.Name = "cmsSelectElementType";
            this.cmsGridViewTreeView.Size = new System.Drawing.Size(153, 70);
            // 
            // smiNewColumn
            // 
            this.smiNewColumn.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.smiNewTextBoxColumnItem,
            this.smiNewComboBoxColumnItem,
            this.smiNewDictColumnItem,
            this.smiNewTreeColumnItem,
            this.smiNewNumericColumnItem,
            this.smiNewAmountColumnItem,
            this.smiNewHideColumnItem});
            this.smiNewColumn.Name = "smiNewColumn";
            this.smiNewColumn.Size = new System.Drawing.Size(152, 22);
            this.smiNewColumn.Text = "新增列";
            // 
            // smiNewTextBoxColumnItem
            // 
            this.smiNewTextBoxColumnItem.Name = "smiNewTextBoxColumnItem";
            this.smiNewTextBoxColumnItem.Size = new System.Drawing.Size(152, 22);
            this.smiNewTextBoxColumnItem.Text = "文本框列";
            this.smiNewTextBoxColumnItem.Click += new System.EventHandler(this.smiNewTextBoxColumnItem_Click);
            // 
            // smiNewComboBoxColumnItem
            // 
            this.smiNewComboBoxColumnItem.Name = "smiNewComboBoxColumnItem";
            this.smiNewComboBoxColumnItem.Size = new System.Drawing.Size(152, 22);
            this.smiNewComboBoxColumnItem.Text = "下拉框列";
            this.smiNewComboBoxColumnItem.Click += new System.EventHandler(this.smiNewComboBoxColumnItem_Click);
            // 
            // smiNewDictColumnItem
            // 
            this.smiNewDictColumnItem.Name = "smiNewDictColumnItem";
            this.smiNewDictColumnItem.Size = new System.Drawing.Size(152, 22);
            this.smiNewDictColumnItem.Text = "字典列";
            this.smiNewDictColumnItem.Click += new System.EventHandler(this.smiNewDictColumnItem_Click);
            // 
            // smiNewTreeColumnItem
            // 
            this.smiNewTreeColumnItem.Name = "smiNewTreeColumnItem";
            this.smiNewTreeColumnItem.Size = new System.Drawing.Size(152, 22);
            this.smiNewTreeColumnItem.Text = "树字典列";
            this.smiNewTreeColumnItem.Click += new System.EventHandler(this.smiNewTreeColumnItem_Click);
            // 
            // smiNewNumericColumnItem
            // 
            this.smiNewNumericColumnItem.Name = "smiNewNumericColumnItem";
            this.smiNewNumericColumnItem.Size = new System.Drawing.Size(152, 22);
            this.smiNewNumericColumnItem.Text = "数字列";
            this.smiNewNumericColumnItem.Click += new System.EventHandler(this.smiNewNumericColumnItem_Click);
            // 
            // smiNewAmountColumnItem
            // 
            this.smiNewAmountColumnItem.Name = "smiNewAmountColumnItem";
            this.smiNewAmountColumnItem.Size = new System.Drawing.Size(152, 22);
            this.smiNewAmountColumnItem.Text = "金额列";
            this.smiNewAmountColumnItem.Click += new System.EventHandler(this.smiNewAmountColumnItem_Click);
            // 
            // smiNewHideColumnItem
            // 
            this.smiNewHideColumnItem.Name = "smiNewHideColumnItem";
            this.smiNewHideColumnItem.Size = new System.Drawing.Size(152, 22);
            this.smiNewHideColumnItem.Text = "隐藏列";
            this.smiNewHideColumnItem.Click += new System.EventHandler(this.smiNewHideColumnItem_Click);
            // 
            // smiDeleteColumn
            // 
            this.smiDeleteColumn.Name = "smiDeleteColumn";
            this.smiDeleteColumn.Size = new System.Drawing.Size(152, 22);
            this.smiDeleteColumn.Text = "删除列";
            this.smiDeleteColumn.Click += new System.EventHandler(this.smiDeleteColumn_Click);
            // 
            // GridViewDesignerForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(584, 465);
            this.Controls.Add(this.btnMoveDown);
            this.Controls.Add(this.btnMoveUp);
            this.Controls.Add(this.propertyGrid1);
            this.Controls.Add(this.btnSave);
            this.Controls.Add(this.treeView1);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "GridViewDesignerForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "网格视图设计器";
            this.cmsGridViewTreeView.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

    }

}
