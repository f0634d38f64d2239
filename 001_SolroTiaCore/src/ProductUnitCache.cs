/*
 * Caches product unit groups for lookup and for binding to combo boxes. LoadCache reads the
 * groups, then queries each group's items by group ID and resolves each item's unit through the
 * "EProductUnit" dictionary. It keeps a group's items and their dictionary entries in two
 * index-aligned lists on BSC_ProductUnitGroupEx. The getters and the combo-box filler all read
 * that one list.
 */
using System.Collections;
using System.Windows.Forms;
using Leopard.Cache;
using Leopard.Data;

namespace SolroTia.Core
{
    //===========================================
    //BSC_ProductUnitGroup 商品单位组扩展实体类
    //===========================================

    public class BSC_ProductUnitGroupEx
    {
        public BSC_ProductUnitGroup ProductUnitGroup;

        //商品单位分组实体集合
        public ArrayList ProductUnitGroupItems;

        //商品单位信息
        public ArrayList ProductUnits;


        public BSC_ProductUnitGroupEx()
        {
            this.ProductUnitGroup = new BSC_ProductUnitGroup();
            this.ProductUnitGroupItems = new ArrayList();
            this.ProductUnits = new ArrayList();
        }
    }


    //===========================================
    //BSC_ProductUnitGroup 商品单位组缓存
    //===========================================

    public class ProductUnitCache
    {
        //商品单位组
        private ArrayList m_ProductUnitGroupExList;


        public ProductUnitCache()
        {
            m_ProductUnitGroupExList = new ArrayList();
        }
                

        /// <summary>
        /// 加载所有商品单位组
        /// </summary>
        public LeopardReturn LoadCache()
        {
            LeopardReturn rt = null;
            LeopardReturn Return = new LeopardReturn();

            // The same list is cleared and refilled, so callers holding it see the reload. A
            // failure partway leaves only the groups added so far.
            m_ProductUnitGroupExList.Clear();

            EntityQueryer BEQ = new EntityQueryer("BSC_ProductUnitGroup");

            //查询分组
            rt = BEQ.Query();
            if (rt.IsUnSuccess())
                return Return.ReturnError(rt, "查询商品单位分组失败");

            foreach (BSC_ProductUnitGroup item in BEQ.EntityList)
            {
                BSC_ProductUnitGroupEx PUG = new BSC_ProductUnitGroupEx();
                PUG.ProductUnitGroup = item;

                EntityQueryer BEQI = new EntityQueryer("BSC_ProductUnitGroupItem");
                // One extra query runs per group, filtered to that group's ID.
                BEQI.AddFilter("ProductUnitGroupID", item.ProductUnitGroupID);

                //查询明细
                rt = BEQI.Query();
                if (rt.IsUnSuccess())
                    return Return.ReturnError(rt, "查询商品单位分组明细失败");

                foreach (BSC_ProductUnitGroupItem iItem in BEQI.EntityList)
                {
                    LPD_DictItem DI = LeopardFactory.GetDictCache().GetDictItem("EProductUnit", iItem.ProductUnit);
                    if (DI == null)
                    {
                        // An item with no dictionary entry is left out of both lists, so
                        // ProductUnits[i] always belongs to ProductUnitGroupItems[i].
                        continue;
                    }

                    PUG.ProductUnits.Add(DI);
                    PUG.ProductUnitGroupItems.Add(iItem);
                }

                m_ProductUnitGroupExList.Add(PUG);
            }

            return Return.ReturnSuccess();
        }

        public BSC_ProductUnitGroupEx GetProductUnitGroupEx(int ProductUnitGroupID)
        {
            foreach (BSC_ProductUnitGroupEx item in m_ProductUnitGroupExList)
            {
                if (item.ProductUnitGroup.ProductUnitGroupID == ProductUnitGroupID)
                {
                    return item;
                }
            }

            return null;
        }

        public ArrayList GetProductUnitGroupExList()
        {
            // Returns the internal list itself, not a copy.
            return m_ProductUnitGroupExList;
        }

        public ArrayList GetProductUnitGroupList()
        {
            ArrayList ReturnList = new ArrayList();

            foreach (BSC_ProductUnitGroupEx item in m_ProductUnitGroupExList)
            {
                ReturnList.Add(item.ProductUnitGroup);
            }

            return ReturnList;
        }

        public void FillProductUnitGroupComboBox(ComboBox Binder)
        {
            Binder.ValueMember = "ProductUnitGroupID";
            Binder.DisplayMember = "ProductUnitGroupName";
            // Binds to a new list of plain group entities; the member names must match that
            // entity's property names.
            Binder.DataSource = this.GetProductUnitGroupList();
        }
    }

}
