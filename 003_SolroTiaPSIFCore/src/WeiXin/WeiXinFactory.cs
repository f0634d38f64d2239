/*
 * Static accessors that hand out one shared instance per service, access and cache class. Each
 * getter checks its static field, constructs the object on the first call and returns that same
 * object on every later call. The fields are never reset, so all callers in the application domain
 * share the same access and cache objects. State loaded into one of these caches is seen by every
 * caller that asks for it afterwards.
 */
using System;

namespace SolroTia.PSIF.Core.WeiXin
{
    /// <summary>
    /// 微信服务与缓存工厂
    /// </summary>
    public class WeiXinFactory
    {
        /// <summary>
        /// 取微信基础服务
        /// </summary>
        public static WeiXinBasicImpl GetWeiXinBasicImpl()
        {
            // Lazy creation: the field is null until this first call, and after it the same
            // WeiXinBasicImpl is returned to every caller.
            if (m_WeiXinBasicImpl == null)
            {
                m_WeiXinBasicImpl = new WeiXinBasicImpl();
            }
            return m_WeiXinBasicImpl;
        }

        /// <summary>
        /// 取微信库存服务
        /// </summary>
        public static WeiXinInventoryImpl GetWeiXinInventoryImpl()
        {
            if (m_WeiXinInventoryImpl == null)
            {
                m_WeiXinInventoryImpl = new WeiXinInventoryImpl();
            }
            return m_WeiXinInventoryImpl;
        }

        /// <summary>
        /// 取微信基础接口访问
        /// </summary>
        public static WeiXinBasicAccess GetWeiXinBasicAccess()
        {
            // WeiXinBasicAccess keeps no instance fields, only locals inside GetAccessToken, so
            // one shared object serves every caller.
            if (m_WeiXinBasicAccess == null)
            {
                m_WeiXinBasicAccess = new WeiXinBasicAccess();
            }
            return m_WeiXinBasicAccess;
        }

        /// <summary>
        /// 取微信用户接口访问
        /// </summary>
        public static WeiXinUserAccess GetWeiXinUserAccess()
        {
            if (m_WeiXinUserAccess == null)
            {
                m_WeiXinUserAccess = new WeiXinUserAccess();
            }
            return m_WeiXinUserAccess;
        }

        /// <summary>
        /// 取微信小店接口访问
        /// </summary>
        public static WeiXinMerchantAccess GetWeiXinMerchantAccess()
        {
            if (m_WeiXinMerchantAccess == null)
            {
                m_WeiXinMerchantAccess = new WeiXinMerchantAccess();
            }
            return m_WeiXinMerchantAccess;
        }

        /// <summary>
        /// 取微信公共配置缓存
        /// </summary>
        public static WeiXinCommonCache GetWeiXinCommonCache()
        {
            if (m_WeiXinCommonCache == null)
            {
                m_WeiXinCommonCache = new WeiXinCommonCache();
            }
            return m_WeiXinCommonCache;
        }

        /// <summary>
        /// 取微信商品类型缓存
        /// </summary>
        public static WeiXinProductCategoryCache GetWeiXinProductCategoryCache()
        {
            if (m_WeiXinProductCategoryCache == null)
            {
                m_WeiXinProductCategoryCache = new WeiXinProductCategoryCache();
            }
            return m_WeiXinProductCategoryCache;
        }

        /// <summary>
        /// 取微信商品SKU配置缓存
        /// </summary>
        public static WeiXinProductSkuConfigCache GetWeiXinProductSkuConfigCache()
        {
            if (m_WeiXinProductSkuConfigCache == null)
            {
                m_WeiXinProductSkuConfigCache = new WeiXinProductSkuConfigCache();
            }
            return m_WeiXinProductSkuConfigCache;
        }

        /// <summary>
        /// 取微信商品属性配置缓存
        /// </summary>
        public static WeiXinProductPropertyConfigCache GetWeiXinProductPropertyConfigCache()
        {
            // The returned cache starts with empty hashtables, which stay empty until its
            // LoadCache runs. A later LoadCache clears and refills this one shared object for
            // every caller at once.
            if (m_WeiXinProductPropertyConfigCache == null)
            {
                m_WeiXinProductPropertyConfigCache = new WeiXinProductPropertyConfigCache();
            }
            return m_WeiXinProductPropertyConfigCache;
        }

        /// <summary>
        /// 取微信图片类型缓存
        /// </summary>
        public static WeiXinImageCategoryCache GetWeiXinImageCategoryCache()
        {
            if (m_WeiXinImageCategoryCache == null)
            {
                m_WeiXinImageCategoryCache = new WeiXinImageCategoryCache();
            }
            return m_WeiXinImageCategoryCache;
        }

        #region 缓存

        /// <summary>
        /// Static holders behind the getters. Each stays null until its getter first runs and then
        /// keeps that object for as long as the domain lives.
        /// </summary>
        private static WeiXinBasicImpl m_WeiXinBasicImpl = null;
        private static WeiXinInventoryImpl m_WeiXinInventoryImpl = null;
        private static WeiXinBasicAccess m_WeiXinBasicAccess = null;
        private static WeiXinUserAccess m_WeiXinUserAccess = null;
        private static WeiXinMerchantAccess m_WeiXinMerchantAccess = null;
        private static WeiXinCommonCache m_WeiXinCommonCache = null;
        private static WeiXinProductCategoryCache m_WeiXinProductCategoryCache = null;
        private static WeiXinProductSkuConfigCache m_WeiXinProductSkuConfigCache = null;
        private static WeiXinProductPropertyConfigCache m_WeiXinProductPropertyConfigCache = null;
        private static WeiXinImageCategoryCache m_WeiXinImageCategoryCache = null;

        #endregion
    }
}
