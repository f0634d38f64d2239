/*
 * Keeps an in-memory list of voucher number configurations and answers lookups and number requests
 * from it. LoadCache must run first. It reads all header rows, wraps each one in an
 * LPD_VoucherNumberExt, and then attaches each item row to the header with the same code. Later
 * calls search this list linearly by exact code. The generate and current methods find the
 * configuration and delegate to it, wrapping its string or null result in a LeopardReturn.
 */
using System.Collections;
using System.Data;
using Leopard.Data;
using Leopard.Util;

namespace Leopard.Cache
{
    /// <summary>
    /// 凭证编号缓存
    /// </summary>
    public class VoucherNumberCache
    {
        /// <summary>
        /// 凭证编号列表
        /// </summary>
        private ArrayList m_VoucherNumberExtList;

        /// <summary>
        /// 构造函数
        /// </summary>
        public VoucherNumberCache()
        {
            // Empty until LoadCache runs. Before that, every lookup returns null or an empty list.
            m_VoucherNumberExtList = new ArrayList();
        }

        /// <summary>
        /// 装载缓存
        /// </summary>
        /// <returns></returns>
        public LeopardReturn LoadCache()
        {
            LeopardReturn ret = new LeopardReturn();
            // Clearing first makes a reload replace the list rather than append to it. If a later
            // query fails, the list stays cleared or only partly filled.
            m_VoucherNumberExtList.Clear();

            //装载凭证编号
            LeopardReturn queryRet = LeopardFactory.GetLeopardImpl().QueryVoucherNumberList(string.Empty, string.Empty, 0, 0);
            if (queryRet.IsUnSuccess())
                return ret.ReturnError(queryRet, "查询凭证编号失败");
            DataTable dtVoucherNumberList = queryRet.ReturnTable;

            //格式化凭证编号
            foreach (DataRow row in dtVoucherNumberList.Rows)
            {
                LPD_VoucherNumberExt lpdVoucherNumberExt = new LPD_VoucherNumberExt();
                // Copies the row into the entity through x and then trims it, so that later code
                // comparisons use trimmed values.
                lpdVoucherNumberExt.VoucherNumber.x.CopyFrom(row);
                lpdVoucherNumberExt.VoucherNumber.x.TrimEntity();

                // A duplicate code is only logged and is still added. Because GetVoucherNumberExt
                // returns the first match, only the first entry for a code receives items and is
                // used for numbering.
                if (GetVoucherNumberExt(lpdVoucherNumberExt.VoucherNumber.VoucherNumberCode) != null)
                {
                    LeopardLog.Error(string.Format("凭证配置[{0:S}]已经存在", lpdVoucherNumberExt.VoucherNumber.VoucherNumberCode));
                }
                m_VoucherNumberExtList.Add(lpdVoucherNumberExt);
            }

            //装载凭证编号单项
            queryRet = LeopardFactory.GetLeopardImpl().QueryVoucherNumberItemList(string.Empty, string.Empty, 0, 0);
            if (queryRet.IsUnSuccess())
                return ret.ReturnError(queryRet, "查询凭证编号单项失败");
            DataTable dtVoucherNumberItemList = queryRet.ReturnTable;

            //格式化凭证编号项
            foreach (DataRow row in dtVoucherNumberItemList.Rows)
            {
                LPD_VoucherNumberItem lpdVoucherNumberItem = new LPD_VoucherNumberItem();
                lpdVoucherNumberItem.x.CopyFrom(row);
                lpdVoucherNumberItem.x.TrimEntity();

                //添加至凭证编号对象
                LPD_VoucherNumberExt lpdVoucherNumberExt = GetVoucherNumberExt(lpdVoucherNumberItem.VoucherNumberCode);
                // An item whose code matches no loaded header is dropped without an error.
                if (lpdVoucherNumberExt != null)
                {
                    lpdVoucherNumberExt.VoucherNumberItemList.Add(lpdVoucherNumberItem);
                }
            }

            return ret.ReturnSuccess();
        }

        /// <summary>
        /// 获取凭证编号列表
        /// </summary>
        /// <param name="VoucherNumberCode">凭证编号代码</param>
        /// <param name="VoucherNumberName">凭证编号名称</param>
        /// <returns>凭证编号列表</returns>
        public ArrayList GetVoucherNumberList(string VoucherNumberCode, string VoucherNumberName)
        {
            ArrayList returnList = new ArrayList();
            foreach (LPD_VoucherNumberExt item in m_VoucherNumberExtList)
            {
                // A null or empty filter matches everything, so GetVoucherNumberList(null, null)
                // returns every configuration.
                if (!string.IsNullOrEmpty(VoucherNumberCode) &&
                    item.VoucherNumber.VoucherNumberCode != VoucherNumberCode)
                    continue;
                if (!string.IsNullOrEmpty(VoucherNumberName) &&
                    item.VoucherNumber.VoucherNumberName != VoucherNumberName)
                    continue;

                // Returns the inner VoucherNumber entities, not the Ext wrappers, so the items are
                // not included.
                returnList.Add(item.VoucherNumber);
            }

            return returnList;
        }

        /// <summary>
        /// 获取凭证编号项列表
        /// </summary>
        /// <param name="dictCode">凭证编号代码</param>
        /// <returns>凭证编号项列表</returns>
        public ArrayList GetVoucherNumberItemList(string dictCode)
        {
            LPD_VoucherNumberExt lpdVoucherNumberExt = GetVoucherNumberExt(dictCode);
            if (lpdVoucherNumberExt != null)
                return lpdVoucherNumberExt.VoucherNumberItemList;

            return null;
        }

        /// <summary>
        /// 获取凭证编号对象
        /// </summary>
        /// <param name="VoucherNumberCode">参照代码</param>
        /// <returns>凭证编号对象</returns>
        public LPD_VoucherNumberExt GetVoucherNumberExt(string VoucherNumberCode)
        {
            foreach (LPD_VoucherNumberExt item in m_VoucherNumberExtList)
            {
                // Plain == string comparison, so matching is exact and case-sensitive. The first
                // match wins.
                if (item.VoucherNumber.VoucherNumberCode == VoucherNumberCode)
                    return item;
            }
            
            return null;
        }

        /// <summary>
        /// 生成凭证编号
        /// </summary>
        /// <param name="VoucherNumberCode">凭证代码</param>
        /// <returns>凭证编号</returns>
        public LeopardReturn GenerateVoucherNumber(string VoucherNumberCode)
        {
            return GenerateVoucherNumber(VoucherNumberCode, null);
        }

        /// <summary>
        /// 生成凭证编号
        /// </summary>
        /// <param name="VoucherNumberCode">配置代码</param>
        /// <param name="Values">值集合</param>
        /// <returns>凭证编号</returns>
        public LeopardReturn GenerateVoucherNumber(string VoucherNumberCode, Hashtable Values)
        {
            LeopardReturn ret = new LeopardReturn();

            LPD_VoucherNumberExt lpdVoucherNumberExt = GetVoucherNumberExt(VoucherNumberCode);
            // An unknown code becomes an error return rather than an exception.
            if (lpdVoucherNumberExt == null)
                return ret.ReturnError(string.Format("凭证编号[{0:S}]", VoucherNumberCode));

            // A null result means a sequence lookup inside the configuration failed, and it is
            // turned into an error.
            ret.ReturnValue = lpdVoucherNumberExt.GenerateVoucherNumber(Values);
            if (ret.ReturnValue == null)
                return ret.ReturnError(string.Format("生成凭证编号[{0:S}]失败", VoucherNumberCode));

            return ret.ReturnSuccess();
        }

        /// <summary>
        /// 当前凭证编号
        /// </summary>
        /// <param name="VoucherNumberCode">配置代码</param>
        /// <returns>当前凭证编号</returns>
        public LeopardReturn GetCurrentVoucherNumber(string VoucherNumberCode)
        {
            return GetCurrentVoucherNumber(VoucherNumberCode, null);
        }

        /// <summary>
        /// 当前凭证编号
        /// </summary>
        /// <param name="VoucherNumberCode">配置代码</param>
        /// <param name="Values">值集合</param>
        /// <returns>当前凭证编号</returns>
        public LeopardReturn GetCurrentVoucherNumber(string VoucherNumberCode, Hashtable Values)
        {
            LeopardReturn ret = new LeopardReturn();

            LPD_VoucherNumberExt lpdVoucherNumberExt = GetVoucherNumberExt(VoucherNumberCode);
            if (lpdVoucherNumberExt == null)
                return ret.ReturnError(string.Format("凭证编号[{0:S}]", VoucherNumberCode));

            // Same flow as GenerateVoucherNumber, but sequences are only read, so calling it
            // repeatedly returns the same number until one is generated.
            ret.ReturnValue = lpdVoucherNumberExt.GetCurrentVoucherNumber(Values);
            if (ret.ReturnValue == null)
                return ret.ReturnError(string.Format("取当前凭证编号[{0:S}]失败", VoucherNumberCode));

            return ret.ReturnSuccess();
        }
    }
}
