/*
 * Builds an in-memory copy of every tree dictionary returned by QueryTreeList. Each tree is stored
 * as an LPD_TreeExt holding the tree row, a wrapper for its root item, a flat TreeItems list of
 * all its items and a nested TreeItemExt hierarchy loaded depth-first. LoadCache must run before
 * any lookup. Lookups scan m_TreeExtList in order by TreeID or TreeCode, then scan that tree's
 * flat item list, and return null or an empty string when nothing matches. The remaining methods
 * turn child-item lists into ComboBox data sources, with TreeItemValue as the display text and
 * TreeItemKey as the value. They can optionally put a default entry with an empty key at the
 * front.
 */
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using Leopard.Data;
using Leopard.Util;

namespace Leopard.Cache
{
    public class TreeCache
    {
        /// <summary>
        /// Holds one LPD_TreeExt per loaded tree, in load order. Two entries may share a TreeCode,
        /// because duplicates are logged but still added.
        /// </summary>
        private ArrayList m_TreeExtList;

        public TreeCache()
        {
            m_TreeExtList = new ArrayList();
        }

        public LeopardReturn LoadCache() //加载树字典缓存
        {
            LeopardReturn vReturn;
            LeopardReturn vReturnOuter = new LeopardReturn();

            // The list is emptied first so a reload replaces the old cache. If loading stops
            // partway, the list keeps only the trees loaded so far.
            m_TreeExtList.Clear();
            // The tree list is requested with zero and empty arguments, and every row of the
            // returned table is treated as one tree.
            vReturn = LeopardFactory.GetLeopardImpl().QueryTreeList(0, string.Empty, 0, 0);
            if (vReturn.IsUnSuccess()) return vReturnOuter.ReturnError(vReturn, "查询树字典失败");

            DataTable vTable = vReturn.ReturnTable;
            LPD_Tree vTree;
            LPD_TreeExt vTreeExt;
            TreeItemExt vRootTreeItemExt;
            LPD_TreeItem vTreeItem; 
            foreach (DataRow vRow in vTable.Rows)
            {
                //1循环处理所有树对象
                vTree = new LPD_Tree();
                vTree.x.CopyFrom(vRow);
                vTree.x.TrimEntity();
                //2查询树根项
                vRootTreeItemExt = new TreeItemExt();
                // If the root item cannot be read, the whole load stops with an error;
                // QueryTreeItem has already shown a message box by then.
                vTreeItem = QueryTreeItem(vTree.RootID);
                if (vTreeItem == null) return vReturnOuter.ReturnError(vReturn, "查询树字典项失败");
                vRootTreeItemExt.TreeItem = vTreeItem;
                //3处理树扩展对象
                vTreeExt = new LPD_TreeExt();
                vTreeExt.Tree = vTree;
                vTreeExt.RootTreeItemExt = vRootTreeItemExt;
                // The root goes into the flat list first, so lookups by ID or key can find it just
                // like its descendants.
                vTreeExt.TreeItems.Add(vRootTreeItemExt.TreeItem);                
                //4检测树字典是否重复加载
                if (ExistTree(vTree.TreeCode))
                {
                    // A duplicate TreeCode is only logged. GetTreeExt(string) returns the first
                    // match, so the later tree cannot be reached by code.
                    LeopardLog.Error(string.Format("树字典[{0:S}]已经存在", vTree.TreeCode));
                }
                //5将树扩展对象入列
                m_TreeExtList.Add(vTreeExt);
                //6加载树节点
                LoadTreeItemRecursion(vTreeExt, vRootTreeItemExt);
            }
            // Success is returned even when LoadTreeItemRecursion returned false for some subtree;
            // that failure shows up only as a message box.
            return vReturnOuter.ReturnSuccess();
        }

        /// <summary>
        /// Builds an entity holding only the ID and lets SelectByIdentity fill in the rest. On
        /// failure it shows a message box and returns null.
        /// </summary>
        private LPD_TreeItem QueryTreeItem(int TreeItemID)
        {
            LPD_TreeItem vTreeItem;
            LeopardReturn vReturn;

            //1创建要查询的项对象
            vTreeItem = new LPD_TreeItem();
            vTreeItem.TreeItemID = TreeItemID;
            //2查询项
            vReturn = vTreeItem.x.SelectByIdentity();
            if (vReturn.IsUnSuccess())
            {
                vReturn.ShowMessageBox("获取树字典项失败");
                return null;
            }
            return vTreeItem;
        }

        /// <summary>
        /// Runs one query per node to fetch the children of parentTreeItemExt within this tree.
        /// Each child is added to the flat list and linked both ways with its parent wrapper, then
        /// recursed into at once. This gives TreeItems a preorder layout (parent before its
        /// descendants).
        /// </summary>
        private bool LoadTreeItemRecursion(LPD_TreeExt treeExt, TreeItemExt parentTreeItemExt) //树项采用递归加载
        {
            LeopardReturn vReturn;
            LPD_TreeItem vTreeItem;
            TreeItemExt vTreeItemExt;
            DataTable vTable;
            //1查询树的节点集合
            vReturn = LeopardFactory.GetLeopardImpl().QueryTreeItemList(treeExt.Tree.TreeID, string.Empty, parentTreeItemExt.TreeItem.TreeItemID);
            if (vReturn.IsUnSuccess())
            {
                vReturn.ShowMessageBox("查询树字典项失败");
                return false;
            }
            vTable = vReturn.ReturnTable;
            //2循环列表将扩展对象加载到树中
            foreach (DataRow vRow in vTable.Rows)
            {
                vTreeItem = new LPD_TreeItem();
                vTreeItem.x.CopyFrom(vRow);
                vTreeItem.x.TrimEntity();
                treeExt.TreeItems.Add(vTreeItem);
                vTreeItemExt = new TreeItemExt();
                vTreeItemExt.TreeItem = vTreeItem;
                vTreeItemExt.ParentTreeItemExt = parentTreeItemExt;
                parentTreeItemExt.TreeItemExts.Add(vTreeItemExt);
                // The child's result is ignored, so a failed query deep in one branch does not
                // stop its siblings from loading, and this call still returns true.
                LoadTreeItemRecursion(treeExt, vTreeItemExt);
            }

            return true;
        }

        //========================加载树缓存后的操作=========================

        //获取树字典对象信息
        public LPD_TreeExt GetTreeExt(int TreeID)
        {
            // Linear scan that returns the first tree with a matching TreeID.
            foreach (LPD_TreeExt vTreeExt in m_TreeExtList)
            {
                if (vTreeExt.Tree.TreeID == TreeID) return vTreeExt;
            }
            return null;
        }

        public LPD_TreeExt GetTreeExt(string TreeCode)
        {
            foreach (LPD_TreeExt vTreeExt in m_TreeExtList)
            {
                if (vTreeExt.Tree.TreeCode == TreeCode) return vTreeExt;
            }
            return null;
        }

        public LPD_Tree GetTree(string TreeCode)
        {
            LPD_TreeExt vTreeExt = GetTreeExt(TreeCode);
            return vTreeExt == null ? null : vTreeExt.Tree;
        }

        public LPD_Tree GetTree(int TreeID)
        {
            LPD_TreeExt vTreeExt = GetTreeExt(TreeID);
            return vTreeExt == null ? null : vTreeExt.Tree;
        }

        /// <summary>
        /// A TreeType of 0 or less, or a null or empty TreeCode, turns that filter off. For
        /// example, GetTreeList(0, null) returns every cached LPD_Tree, not the LPD_TreeExt
        /// wrappers.
        /// </summary>
        public ArrayList GetTreeList(int TreeType, string TreeCode)
        {
            ArrayList vTreeList = new ArrayList();

            foreach (LPD_TreeExt vTreeExt in m_TreeExtList)
            {
                if (TreeType > 0 && vTreeExt.Tree.TreeType != TreeType) continue;
                if (!string.IsNullOrEmpty(TreeCode) && vTreeExt.Tree.TreeCode != TreeCode) continue;
                vTreeList.Add(vTreeExt.Tree);
            }

            return vTreeList;
        }

        /// <summary>
        /// 判断树对象是否存在
        /// </summary>
        /// <param name="TreeID"></param>
        /// <returns></returns>
        public bool ExistTree(int TreeID)
        {
            LPD_Tree vTree = GetTree(TreeID);
            return (vTree != null);
        }

        /// <summary>
        /// 判断树对象是否存在
        /// </summary>
        /// <param name="TreeCode"></param>
        /// <returns></returns>
        public bool ExistTree(string TreeCode)
        {
            LPD_Tree vTree = GetTree(TreeCode);
            return (vTree != null);
        }

        /// <summary>
        /// 获取树根节点实体对象
        /// </summary>
        /// <param name="TreeCode"></param>
        /// <returns></returns>
        public LPD_TreeItem GetRootTreeItem(string TreeCode)
        {
            LPD_TreeExt vTreeExt = GetTreeExt(TreeCode);
            // Returns the root entity stored at load time, or null if no tree has that code.
            return vTreeExt != null ? vTreeExt.RootTreeItemExt.TreeItem : null;
        }

        /// <summary>
        /// 获取树节点实体对象
        /// </summary>
        /// <param name="TreeCode"></param>
        /// <param name="TreeItemID"></param>
        /// <returns></returns>
        public LPD_TreeItem GetTreeItem(string TreeCode, int TreeItemID)
        {
            // Searches only within the tree named by TreeCode, so a TreeItemID belonging to
            // another tree gives null.
            LPD_TreeExt vTreeExt = GetTreeExt(TreeCode);
            if (vTreeExt != null)
            {
                foreach (LPD_TreeItem vTreeItem in vTreeExt.TreeItems)
                {
                    if (vTreeItem.TreeItemID == TreeItemID) return vTreeItem;
                }
            }
            return null;
        }

        /// <summary>
        /// 获取树节点实体对象
        /// </summary>
        /// <param name="TreeCode"></param>
        /// <param name="TreeItemKey"></param>
        /// <returns></returns>
        public LPD_TreeItem GetTreeItem(string TreeCode, object TreeItemKey)
        {
            LPD_TreeExt vTreeExt = GetTreeExt(TreeCode);
            if (vTreeExt == null) return null;

            // Keys are compared as strings, so passing the int 5 matches a stored key "5". A null
            // TreeItemKey throws at this ToString call.
            string vStrTreeItemKey = TreeItemKey.ToString();
            foreach (LPD_TreeItem vTreeItem in vTreeExt.TreeItems)
            {
                if (vTreeItem.TreeItemKey == vStrTreeItemKey) return vTreeItem;
            }
            return null;
        }

        /// <summary>
        /// 获取树字典的项值
        /// </summary>
        /// <param name="TreeCode"></param>
        /// <param name="TreeItemID"></param>
        /// <returns></returns>
        public string GetTreeItemValue(string TreeCode, int TreeItemID)
        {
            LPD_TreeItem vTreeItem = GetTreeItem(TreeCode, TreeItemID);
            return vTreeItem != null ? vTreeItem.TreeItemValue : string.Empty;
        }

        /// <summary>
        /// 获取树字典的项值
        /// </summary>
        /// <param name="TreeCode"></param>
        /// <param name="TreeItemKey"></param>
        /// <returns></returns>
        public string GetTreeItemValue(string TreeCode, string TreeItemKey)
        {
            // A string key resolves to the object overload of GetTreeItem, so it matches by key;
            // the int overload above matches by ID.
            LPD_TreeItem vTreeItem = GetTreeItem(TreeCode, TreeItemKey);
            return vTreeItem != null ? vTreeItem.TreeItemValue : string.Empty;
        }

        public object GetTreeItemKey(LPD_TreeItem TreeItem)
        {
            // Converts the stored string key using the owning tree's DataType: 1 gives an int,
            // with 0 passed as the conversion fallback, and 2 gives a string. Any other DataType
            // returns the key unchanged. It returns null when the item's tree is not cached.
            LPD_Tree vTree = GetTree(TreeItem.TreeID);
            if (vTree == null) return null;

            switch (vTree.DataType)
            {
                case 1: //整型
                    int vIntTreeItemKey;
                    ConvertUtil.SafeToInt32(TreeItem.TreeItemKey, out vIntTreeItemKey, 0);
                    return vIntTreeItemKey;
                case 2: //字符型
                    string vStrTreeItemKey;
                    ConvertUtil.SafeToString(TreeItem.TreeItemKey, out vStrTreeItemKey, string.Empty);
                    return vStrTreeItemKey;
            }
            return TreeItem.TreeItemKey;
        }

        /// <summary>
        /// 获取树节点列表
        /// </summary>
        /// <param name="TreeCode"></param>
        /// <param name="ParentItemKey"></param>
        /// <returns></returns>
        public ArrayList GetTreeItemList(string TreeCode, string ParentItemKey)
        {
            // Returns null when the tree or the parent key is not found, and an empty list when
            // the parent has no children. Children appear in load order and are found by matching
            // ParentID against the parent's TreeItemID.
            LPD_TreeExt vTreeExt = GetTreeExt(TreeCode);
            if (vTreeExt == null)
            {
                return null;
            }

            LPD_TreeItem vParentTreeItem = GetTreeItem(TreeCode, ParentItemKey);
            if (vParentTreeItem == null)
            {
                return null;
            }

            ArrayList vTreeItemList = new ArrayList();
            foreach (LPD_TreeItem vTreeItem in vTreeExt.TreeItems)
            {
                if (vTreeItem.ParentID == vParentTreeItem.TreeItemID)
                {//将所有该父节点下的子节点保存到列表
                    vTreeItemList.Add(vTreeItem);
                }
            }
            return vTreeItemList;
        }

        /// <summary>
        /// A missing tree or parent becomes an empty list, so the default entry (empty key,
        /// caller's text) is always present at index 0.
        /// </summary>
        public ArrayList GetTreeItemList(string strTreeCode, string ParentItemKey, string strDefaultValue)
        {
            ArrayList vTreeItemList = GetTreeItemList(strTreeCode, ParentItemKey);
            if (vTreeItemList == null)
            {
                vTreeItemList = new ArrayList();
            }

            LPD_TreeItem vTreeItem = new LPD_TreeItem();
            vTreeItem.TreeItemKey = string.Empty;
            vTreeItem.TreeItemValue = strDefaultValue;

            vTreeItemList.Insert(0, vTreeItem);
            return vTreeItemList;
        }

        /// <summary>
        /// 根据树字典名绑定组合框
        /// </summary>
        /// <param name="Binder"></param>
        /// <param name="TreeCode"></param>
        public void BindComboBox(ComboBox Binder, string TreeCode, string ParentItemKey)
        {
            // If the tree or parent is missing, DataSource becomes null and the combo box shows
            // nothing.
            Binder.DisplayMember = "TreeItemValue";
            Binder.ValueMember = "TreeItemKey";
            Binder.DataSource = GetTreeItemList(TreeCode, ParentItemKey);
        }

        /// <summary>
        /// 根据树字典名绑定组合框
        /// </summary>
        /// <param name="Binder"></param>
        /// <param name="TreeCode"></param>
        public void BindComboBox(ComboBox Binder, string TreeCode, string ParentItemKey, string DefaultValue)
        {
            Binder.DisplayMember = "TreeItemValue";
            Binder.ValueMember = "TreeItemKey";
            Binder.DataSource = GetTreeItemList(TreeCode, ParentItemKey, DefaultValue);
        }

        /// <summary>
        /// 用字典类型绑定组合框
        /// </summary>
        /// <param name="Binder"></param>
        /// <param name="TreeCode"></param>
        /// <param name="ParentItemKey"></param>
        /// <param name="strDefaultValue"></param>
        /// <returns></returns>
        public bool BindComboBoxByDictionary(ComboBox Binder, string TreeCode, string ParentItemKey, string strDefaultValue)
        {
            // A default entry is added only when strDefaultValue is not the empty string.
            // Dictionary.Add throws when two children share a TreeItemKey, when a child's key is
            // empty while a default entry exists, or when a key is null.
            Dictionary<string, string> vTreeItemList = new Dictionary<string, string>();
            if (strDefaultValue != string.Empty) vTreeItemList.Add(string.Empty, strDefaultValue);

            LPD_TreeExt vTreeExt = GetTreeExt(TreeCode);
            if (vTreeExt != null)
            {
                LPD_TreeItem vParentTreeItem = GetTreeItem(TreeCode, ParentItemKey);
                if (vParentTreeItem != null)
                {
                    foreach (LPD_TreeItem vTreeItem in vTreeExt.TreeItems)
                    {
                        if (vTreeItem.ParentID == vParentTreeItem.TreeItemID)
                        {//将所有该父节点下的子节点保存到列表
                            vTreeItemList.Add(vTreeItem.TreeItemKey, vTreeItem.TreeItemValue);
                        }
                    }
                }
            }
            // The dictionary is wrapped in a BindingSource so the combo box can bind to each
            // KeyValuePair's Key and Value. The method always returns true.
            BindingSource vBindingSource = new BindingSource();
            vBindingSource.DataSource = vTreeItemList;
            Binder.DisplayMember = "Value";
            Binder.ValueMember = "Key";
            Binder.DataSource = vBindingSource;
            return true;
        }

        /// <summary>
        /// 向组合框头部插入默认项
        /// </summary>
        /// <param name="cbxBinder"></param>
        /// <param name="strDefaultValue"></param>
        public void AddComboBoxDefaultItem(ComboBox cbxBinder, string strDefaultValue)
        {
            // The default entry is inserted into the combo box's current list in place. The cast
            // to ArrayList throws if the control is bound to something else, such as the
            // BindingSource from BindComboBoxByDictionary.
            LPD_TreeItem vTreeItem = new LPD_TreeItem();
            vTreeItem.TreeItemKey = string.Empty;
            vTreeItem.TreeItemValue = strDefaultValue;

            ArrayList vTreeItemList = (ArrayList)cbxBinder.DataSource;
            if (vTreeItemList == null)
            {
                vTreeItemList = new ArrayList();
            }

            vTreeItemList.Insert(0, vTreeItem);
            // DataSource is cleared and then set again so the control rebinds to the changed list
            // instead of keeping its old binding.
            cbxBinder.DataSource = null;
            cbxBinder.DisplayMember = "TreeItemValue";
            cbxBinder.ValueMember = "TreeItemKey";
            cbxBinder.DataSource = vTreeItemList;
        }

    }
}
