/*
 * A static factory. It hands out single shared instances of three Impl classes and one context of
 * each kind, and keeps product category, brand, unit and branch caches separately for each domain.
 * Each cache kind has its own Hashtable keyed by domain ID. A Get overload with no argument
 * resolves the current domain through LeopardFactory.GetDomainID, and a DomainID of 0 falls back
 * to the same thing. A missed lookup creates an empty cache under the table's SyncRoot lock, and
 * SolroTiaCacheManager.LoadCache fills the current domain's branch, unit and category caches. The
 * software and user contexts come from a static field, the HTTP session or the current remoting
 * session, depending on the application role and type.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using Leopard.Remoting;
using Leopard.Cache;
using Leopard.Util;

namespace SolroTia.Core
{
    /// <summary>
    /// 珠宝辅助软件Factory
    /// </summary>
    public class SolroTiaFactory
    {
        #region 获得实现
        /// <summary>
        /// 本文函数的信息
        /// </summary>
        private static SolroTiaBasicImpl m_SolroTiaBasicImpl = null;

        /// <summary>
        /// 本文函数的信息
        /// </summary>
        private static CRMImpl m_CRMImpl = null;

        private static SolroTiaFinanceImpl m_SolroTiaFinanceImpl = null;

        /// <summary>
        /// 得到SolroTia控制器基本实现
        /// </summary>
        /// <returns>Impl实现</returns>
        public static SolroTiaBasicImpl GetSolroTiaBasicImpl()
        {
            // Created on the first call and reused after that. Unlike the cache creators below,
            // this check and assignment take no lock.
            if (m_SolroTiaBasicImpl == null)
            {
                m_SolroTiaBasicImpl = new SolroTiaBasicImpl();

            }
            return m_SolroTiaBasicImpl;
        }

        /// <summary>
        /// 得到CRM实现
        /// </summary>
        /// <returns>Impl实现</returns>
        public static CRMImpl GetCRMImpl()
        {
            if (m_CRMImpl == null)
            {
                m_CRMImpl = new CRMImpl();
            }
            return m_CRMImpl;
        }

        public static SolroTiaFinanceImpl GetSolroTiaFinanceImpl()
        {
            if (m_SolroTiaFinanceImpl == null)
            {
                m_SolroTiaFinanceImpl = new SolroTiaFinanceImpl();
            }
            return m_SolroTiaFinanceImpl;
        }
        #endregion

        #region 获得缓存引擎
        /// <summary>
        /// 获得商品类型缓存
        /// </summary>
        public static ProductCategoryCache GetProductCategoryCache()
        {
            // Resolves the current domain and delegates to the overload that takes one, so both
            // overloads share the same stored cache.
            int DomainID = LeopardFactory.GetDomainID();
            return GetProductCategoryCache(DomainID);
        }

        /// <summary>
        /// Maps a domain ID, stored as a boxed int key, to that domain's ProductCategoryCache.
        /// Entries are added only by CreateProductCategoryCache and removed only by
        /// RemoveProductCategoryCache.
        /// </summary>
        private static Hashtable m_ProductCategoryCacheList = new Hashtable();

        /// <summary>
        /// 获得商品类型缓存
        /// </summary>
        /// <param name="DomainID"></param>
        public static ProductCategoryCache GetProductCategoryCache(int DomainID)
        {
            // 0 stands for the current domain. For example, GetProductCategoryCache(0) with
            // current domain 5 returns the cache stored under key 5.
            if (DomainID == 0)
            {
                DomainID = LeopardFactory.GetDomainID();
            }
            // The lookup runs without the lock; on a miss, the create method checks again while
            // holding it.
            if (!m_ProductCategoryCacheList.ContainsKey(DomainID))
            {
                return CreateProductCategoryCache(DomainID);
            }
            return m_ProductCategoryCacheList[DomainID]
                as ProductCategoryCache;
        }

        /// <summary>
        /// 创建商品类型缓存
        /// </summary>
        private static ProductCategoryCache CreateProductCategoryCache(int DomainID)
        {
            ProductCategoryCache productCategoryCache;
            // Holding SyncRoot and reading the entry again means two callers who both missed get
            // the same cache object, and an existing entry is never replaced.
            lock (m_ProductCategoryCacheList.SyncRoot)
            {
                productCategoryCache = m_ProductCategoryCacheList[DomainID] as ProductCategoryCache;
                if (productCategoryCache == null)
                {
                    // The new cache is stored empty. It holds data only after something calls
                    // LoadCache on it, as SolroTiaCacheManager does for the current domain.
                    productCategoryCache = new ProductCategoryCache();
                    m_ProductCategoryCacheList[DomainID] = productCategoryCache;
                }
            }
            return productCategoryCache;
        }

        /// <summary>
        /// 释放某个域的商品类型缓存
        /// </summary>
        private static void RemoveProductCategoryCache(int DomainID)
        {
            // After removal, the next Get for that domain creates a fresh, empty cache. The
            // ContainsKey check skips the call when the key is absent.
            if (m_ProductCategoryCacheList.ContainsKey(DomainID))
            {
                m_ProductCategoryCacheList.Remove(DomainID);
            }
        }

        /// <summary>
        /// 获得商品品牌缓存
        /// </summary>
        public static ProductBrandCache GetProductBrandCache()
        {
            int DomainID = LeopardFactory.GetDomainID();
            return GetProductBrandCache(DomainID);
        }

        /// <summary>
        /// Brand caches for each domain, keyed and created the same way as the category table
        /// above.
        /// </summary>
        private static Hashtable m_ProductBrandCacheList = new Hashtable();

        /// <summary>
        /// 获得商品品牌缓存
        /// </summary>
        /// <param name="DomainID"></param>
        public static ProductBrandCache GetProductBrandCache(int DomainID)
        {
            // As with categories, 0 resolves to the current domain before the lookup.
            if (DomainID == 0)
            {
                DomainID = LeopardFactory.GetDomainID();
            }
            if (!m_ProductBrandCacheList.ContainsKey(DomainID))
            {
                return CreateProductBrandCache(DomainID);
            }
            return m_ProductBrandCacheList[DomainID]
                as ProductBrandCache;
        }

        /// <summary>
        /// 创建商品品牌缓存
        /// </summary>
        private static ProductBrandCache CreateProductBrandCache(int DomainID)
        {
            ProductBrandCache ProductBrandCache;
            // Follows the same lock-and-recheck as the category cache, so only one brand cache is
            // ever stored per domain ID.
            lock (m_ProductBrandCacheList.SyncRoot)
            {
                ProductBrandCache = m_ProductBrandCacheList[DomainID] as ProductBrandCache;
                if (ProductBrandCache == null)
                {
                    ProductBrandCache = new ProductBrandCache();
                    m_ProductBrandCacheList[DomainID] = ProductBrandCache;
                }
            }
            return ProductBrandCache;
        }

        /// <summary>
        /// 释放某个域的商品品牌缓存
        /// </summary>
        private static void RemoveProductBrandCache(int DomainID)
        {
            if (m_ProductBrandCacheList.ContainsKey(DomainID))
            {
                m_ProductBrandCacheList.Remove(DomainID);
            }
        }

        /// <summary>
        /// 获得商品单位缓存
        /// </summary>
        public static ProductUnitCache GetProductUnitCache()
        {
            int DomainID = LeopardFactory.GetDomainID();
            return GetProductUnitCache(DomainID);
        }

        /// <summary>
        /// Unit caches for each domain, keyed and created the same way as the category table.
        /// </summary>
        private static Hashtable m_ProductUnitCacheList = new Hashtable();

        /// <summary>
        /// 获得商品单位缓存
        /// </summary>
        /// <param name="DomainID"></param>
        public static ProductUnitCache GetProductUnitCache(int DomainID)
        {
            if (DomainID == 0)
            {
                DomainID = LeopardFactory.GetDomainID();
            }
            if (!m_ProductUnitCacheList.ContainsKey(DomainID))
            {
                return CreateProductUnitCache(DomainID);
            }
            return m_ProductUnitCacheList[DomainID]
                as ProductUnitCache;
        }

        /// <summary>
        /// 创建商品单位缓存
        /// </summary>
        private static ProductUnitCache CreateProductUnitCache(int DomainID)
        {
            ProductUnitCache productUnitCache;
            // Follows the same lock-and-recheck as the other creators, so concurrent first calls
            // for one domain share a single unit cache.
            lock (m_ProductUnitCacheList.SyncRoot)
            {
                productUnitCache = m_ProductUnitCacheList[DomainID] as ProductUnitCache;
                if (productUnitCache == null)
                {
                    productUnitCache = new ProductUnitCache();
                    m_ProductUnitCacheList[DomainID] = productUnitCache;
                }
            }
            return productUnitCache;
        }

        /// <summary>
        /// 释放某个域的商品单位缓存
        /// </summary>
        private static void RemoveProductUnitCache(int DomainID)
        {
            if (m_ProductUnitCacheList.ContainsKey(DomainID))
            {
                m_ProductUnitCacheList.Remove(DomainID);
            }
        }

        /// <summary>
        /// 获得机构缓存
        /// </summary>
        public static BranchCache GetBranchCache()
        {
            int DomainID = LeopardFactory.GetDomainID();
            return GetBranchCache(DomainID);
        }

        /// <summary>
        /// Branch caches for each domain, keyed and created the same way as the category table.
        /// </summary>
        private static Hashtable m_BranchCacheList = new Hashtable();

        /// <summary>
        /// 获得机构缓存
        /// </summary>
        /// <param name="DomainID"></param>
        public static BranchCache GetBranchCache(int DomainID)
        {
            if (DomainID == 0)
            {
                DomainID = LeopardFactory.GetDomainID();
            }
            if (!m_BranchCacheList.ContainsKey(DomainID))
            {
                return CreateBranchCache(DomainID);
            }
            return m_BranchCacheList[DomainID]
                as BranchCache;
        }

        /// <summary>
        /// 创建机构缓存
        /// </summary>
        private static BranchCache CreateBranchCache(int DomainID)
        {
            BranchCache branchCache;
            // Follows the same lock-and-recheck as the other creators, so concurrent first calls
            // for one domain share a single branch cache.
            lock (m_BranchCacheList.SyncRoot)
            {
                branchCache = m_BranchCacheList[DomainID] as BranchCache;
                if (branchCache == null)
                {
                    branchCache = new BranchCache();
                    m_BranchCacheList[DomainID] = branchCache;
                }
            }
            return branchCache;
        }

        /// <summary>
        /// 释放某个域的机构缓存
        /// </summary>
        private static void RemoveBranchCache(int DomainID)
        {
            // Like the other Remove methods this is private, so only code inside this class can
            // drop a domain's cache.
            if (m_BranchCacheList.ContainsKey(DomainID))
            {
                m_BranchCacheList.Remove(DomainID);
            }
        }

        #endregion

        #region 环境获得

        #region 静态成员
        /// <summary>
        /// Used only when the application role is Single; the other roles read their contexts from
        /// a session instead.
        /// </summary>
        private static SolroTiaSoftwareContext m_SolroTiaSoftwareContext = null;
        private static SolroTiaUserContext m_SolroTiaUserContext = null;

        /// <summary>
        /// The role is checked first: Single returns one shared instance created on first use.
        /// Otherwise, a Web application reads the context from SolroTiaHttpSession, and any other
        /// type reads it from the current remoting session.
        /// </summary>
        public static SolroTiaSoftwareContext GetSolroTiaSoftwareContext()
        {
            if (LeopardConfigs.ApplicationRole == EApplicationRole.Single)
            {
                if (m_SolroTiaSoftwareContext == null)
                {
                    m_SolroTiaSoftwareContext = new SolroTiaSoftwareContext();
                }
                return m_SolroTiaSoftwareContext;
            }
            else if (LeopardConfigs.ApplicationType == EApplicationType.Web)
            {
                return SolroTiaHttpSession.SolroTiaSoftwareContext;
            }
            else
            {
                LeopardRemotingSession session =
                    LeopardRemotingSessionManager.Singleton.GetCurrentSession();

                // Returns null when there is no current session, or when the session is not a
                // SolroTiaRemotingSession, so callers must handle a null context.
                if (session != null && (session is SolroTiaRemotingSession))
                {
                    return (session as SolroTiaRemotingSession).SolroTiaSoftwareContext;
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Uses the same three-way choice as GetSolroTiaSoftwareContext, but returns the user
        /// context, with its own static instance in the Single role.
        /// </summary>
        public static SolroTiaUserContext GetSolroTiaUserContext()
        {
            if (LeopardConfigs.ApplicationRole == EApplicationRole.Single)
            {
                if (m_SolroTiaUserContext == null)
                {
                    m_SolroTiaUserContext = new SolroTiaUserContext();
                }
                return m_SolroTiaUserContext;
            }
            else if (LeopardConfigs.ApplicationType == EApplicationType.Web)
            {
                return SolroTiaHttpSession.SolroTiaUserContext;
            }
            else
            {
                LeopardRemotingSession session =
                    LeopardRemotingSessionManager.Singleton.GetCurrentSession();

                // Returns null under the same conditions as the software context: no current
                // session, or a session of another type.
                if (session != null && (session is SolroTiaRemotingSession))
                {
                    return (session as SolroTiaRemotingSession).SolroTiaUserContext;
                }
                else
                {
                    return null;
                }
            }
        }
        #endregion

        #endregion
    }
}
