/*
 * Pairs one dictionary record with the list of its items; both start empty for DictCache.LoadCache
 * to fill.
 */
using System.Collections;
using System.Windows.Forms;

using Leopard.Data;
using Leopard.Util;

namespace Leopard.Cache
{
    public class LPD_DictExt
    {
        public LPD_Dict Dict;
        public ArrayList DictItemList;

        public LPD_DictExt()
        {
            Dict = new LPD_Dict();
            DictItemList = new ArrayList();
        }
    }
}
