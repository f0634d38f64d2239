/*
 * Holds the property configs and their value configs in two hashtables keyed by property ID.
 * LoadCache clears both tables and reads every config row, then every value row. It groups the
 * value rows into lists under their property ID.
 */
using System;
using System.Collections;
using Leopard.Data;

namespace SolroTia.PSIF.Core.WeiXin
{
    /// <summary>
    /// 微信商品属性配置缓存
    /// </summary>
    public class WeiXinProductPropertyConfigCache : MarshalByRefObject
    {
        /// <summary>
        /// 商品属性配置哈希表(微信属性ID -> WX_ProductPropertyConfig)
        /// </summary>
        private Hashtable m_ProductPropertyConfigHash;
        /// <summary>
        /// 商品属性值配置哈希表(微信属性ID -> WX_ProductPropertyValueConfig 列表)
        /// </summary>
        private Hashtable m_ProductPropertyValueConfigHash;

        /// <summary>
        /// 构造函数
        /// </summary>
        public WeiXinProductPropertyConfigCache()
        {
            m_ProductPropertyConfigHash = new Hashtable();
            m_ProductPropertyValueConfigHash = new Hashtable();
        }

        /// <summary>
        /// 加载微信商品属性配置缓存
        /// </summary>
        public LeopardReturn LoadCache()
        {
            LeopardReturn returnValue = new LeopardReturn();

            // Because both tables are cleared first, a failed query returns with the tables
            // emptied or only partly filled. Callers get the error return, and the earlier
            // contents are gone.
            m_ProductPropertyConfigHash.Clear();
            m_ProductPropertyValueConfigHash.Clear();

            EntityQueryer queryer = new EntityQueryer("WX_ProductPropertyConfig");
            LeopardReturn readReturn = queryer.Query();
            if (readReturn.IsUnSuccess())
                return returnValue.ReturnError(readReturn, "查询微信商品属性配置失败");

            foreach (WX_ProductPropertyConfig propertyConfig in queryer.EntityList)
            {
                // A second config row with the same ID overwrites the first and resets that ID's
                // value list to empty.
                m_ProductPropertyConfigHash[propertyConfig.WeiXinProductPropertyID] = propertyConfig;
                m_ProductPropertyValueConfigHash[propertyConfig.WeiXinProductPropertyID] = new ArrayList();
            }

            queryer = new EntityQueryer("WX_ProductPropertyValueConfig");
            readReturn = queryer.Query();
            if (readReturn.IsUnSuccess())
                return returnValue.ReturnError(readReturn, "查询微信商品属性值配置失败");

            foreach (WX_ProductPropertyValueConfig valueConfig in queryer.EntityList)
            {
                // Value rows whose property ID has no config row still get a list. For example,
                // configs {A} and values A1, A2, B1 give lists A→[A1, A2] and B→[B1], while the
                // config table holds only A.
                ArrayList valueConfigList = m_ProductPropertyValueConfigHash[valueConfig.WeiXinProductPropertyID] as ArrayList;
                if (valueConfigList == null)
                {
                    valueConfigList = new ArrayList();
                    m_ProductPropertyValueConfigHash[valueConfig.WeiXinProductPropertyID] = valueConfigList;
                }
                valueConfigList.Add(valueConfig);
            }

            return returnValue.ReturnSuccess();
        }

        /// <summary>
        /// 屏蔽该类的租期限,使该类永久可用
        /// </summary>
        public override Object InitializeLifetimeService()
        {
            // Returning null gives the remoted object an unlimited lease, so it is not released
            // while clients hold proxies to it.
            return null;
        }
    }
}
