/*
 * Wraps a tree for caching: LPD_TreeExt pairs an LPD_Tree with a root TreeItemExt and a TreeItems
 * list, and each TreeItemExt links an LPD_TreeItem to its parent and child nodes.
 */
using System.Collections;

using Leopard.Util;
using Leopard.Data;

namespace Leopard.Cache
{
    public class LPD_TreeExt
    {
        public LPD_Tree Tree;
        public TreeItemExt RootTreeItemExt;
        public ArrayList TreeItems;
        public LPD_TreeExt()
        {
            TreeItems = new ArrayList();
        }
    }

    public class TreeItemExt
    {
        public TreeItemExt ParentTreeItemExt;
        public LPD_TreeItem TreeItem;
        public ArrayList TreeItemExts;

        public TreeItemExt()
        {
            TreeItemExts = new ArrayList();
        }
    }
}
