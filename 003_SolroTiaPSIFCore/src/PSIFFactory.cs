/*
 * Static access point for the core's service objects and per-domain caches. Service getters create
 * a local instance on first use and keep it in a static field. The Register methods instead choose
 * by LeopardConfigs.DataConnectMode between a local instance and a .NET Remoting proxy, and they
 * store it in that same field, so whichever fills the field first is what later getter calls
 * return. Price, SKU-config and product-scope caches live in Hashtables keyed by DomainID, where 0
 * means the current domain, and each lookup-or-create runs under the table's SyncRoot lock.
 */
using System;
using System.Collections.Generic;
using Leopard.Data;
using Leopard.Cache;
using Leopard.Util;
using System.Collections;
using System.Runtime.Remoting;

namespace SolroTia.PSIF.Core
{
    public class PSIFFactory
    {
        #region 销售服务

        /// <summary>
        /// 获取销售服务
        /// </summary>
        public static SalesImpl GetSalesImpl()
        {
            // Creates a local SalesImpl only while the field is empty. If RegisterSalesImpl has
            // already stored a remote proxy, that proxy is returned instead.
            if (m_SalesImpl == null)
            {
                m_SalesImpl = new SalesImpl();
            }
            return m_SalesImpl;
        }

        /// <summary>
        /// Fills m_SalesImpl according to the connection mode: Localhost gets a new local object
        /// and any other mode gets a Remoting proxy. Any instance already stored is replaced.
        /// </summary>
        private static LeopardReturn RegisterSalesImpl()
        {
            LeopardReturn leopardReturn = new LeopardReturn();
            if (LeopardConfigs.DataConnectMode == EDataConnectMode.Localhost)
            {
                m_SalesImpl = new SalesImpl();
            }
            else
            {
                // The URL is the configured server base with the type name appended directly, so
                // the base must already end with whatever separator the object URI needs.
                string Url = LeopardConfigs.RemotingServerUrl+"SalesImpl";
                try
                {
                    // An exception from Connect is caught and returned as an error carrying the
                    // URL and the exception message, and m_SalesImpl keeps its earlier value.
                    m_SalesImpl = (SalesImpl)RemotingServices.Connect(typeof(SalesImpl), Url);
                }
                catch (Exception ex)
                {
                    return leopardReturn.ReturnError(string.Format("连接远程调用对象[{0:S}]失败，{1:S}", Url, ex.Message));
                }
            }
            return leopardReturn.ReturnSuccess();
        }

        #endregion

        #region 采购服务

        /// <summary>
        /// 获取采购服务
        /// </summary>
        public static PurchaseImpl GetPurchaseImpl()
        {
            // Follows the same lazy pattern as GetSalesImpl, so a proxy stored earlier by
            // RegisterPurchaseImpl takes precedence over creating a local object.
            if (m_PurchaseImpl == null)
            {
                m_PurchaseImpl = new PurchaseImpl();
            }
            return m_PurchaseImpl;
        }

        /// <summary>
        /// Mirrors RegisterSalesImpl for PurchaseImpl, using the object URI "PurchaseImpl".
        /// </summary>
        private static LeopardReturn RegisterPurchaseImpl()
        {
            LeopardReturn leopardReturn = new LeopardReturn();
            if (LeopardConfigs.DataConnectMode == EDataConnectMode.Localhost)
            {
                m_PurchaseImpl = new PurchaseImpl();
            }
            else
            {
                string Url = LeopardConfigs.RemotingServerUrl + "PurchaseImpl";
                try
                {
                    m_PurchaseImpl = (PurchaseImpl)RemotingServices.Connect(typeof(PurchaseImpl), Url);
                }
                catch (Exception ex)
                {
                    return leopardReturn.ReturnError(string.Format("连接远程调用对象[{0:S}]失败，{1:S}", Url, ex.Message));
                }
            }
            return leopardReturn.ReturnSuccess();
        }

        #endregion

        #region 财务服务

        public static FinanceImpl GetFinanceImpl()
        {
            // Follows the same lazy pattern, so a proxy stored earlier by RegisterFinanceImpl is
            // returned instead of a new local object.
            if (m_FinanceImpl == null)
            {
                m_FinanceImpl = new FinanceImpl();
            }
            return m_FinanceImpl;
        }

        /// <summary>
        /// Mirrors RegisterSalesImpl for FinanceImpl, using the object URI "FinanceImpl".
        /// </summary>
        private static LeopardReturn RegisterFinanceImpl()
        {
            LeopardReturn leopardReturn = new LeopardReturn();
            if (LeopardConfigs.DataConnectMode == EDataConnectMode.Localhost)
            {
                m_FinanceImpl = new FinanceImpl();
            }
            else
            {
                string Url = LeopardConfigs.RemotingServerUrl+"FinanceImpl";
                try
                {
                    m_FinanceImpl = (FinanceImpl)RemotingServices.Connect(typeof(FinanceImpl), Url);
                }
                catch (Exception ex)
                {
                    return leopardReturn.ReturnError(string.Format("连接远程调用对象[{0:S}]失败，{1:S}", Url, ex.Message));
                }
            }
            return leopardReturn.ReturnSuccess();
        }

        #endregion

        #region 库存服务

        /// <summary>
        /// InventoryImpl, BasicImpl and DomainImpl have no Register method in this class, so their
        /// fields only ever hold local objects created on first use.
        /// </summary>
        public static InventoryImpl GetInventoryImpl()
        {
            if (m_InventoryImpl == null)
            {
                m_InventoryImpl = new InventoryImpl();
            }
            return m_InventoryImpl;
        }

        #endregion

        #region 基础服务

        public static BasicImpl GetBasicImpl()
        {
            if (m_BasicImpl == null)
            {
                m_BasicImpl = new BasicImpl();
            }
            return m_BasicImpl;
        }
        #endregion

        #region 域服务

        public static DomainImpl GetDomainImpl()
        {
            if (m_DomainImpl == null)
            {
                m_DomainImpl = new DomainImpl();
            }
            return m_DomainImpl;
        }

        #endregion

        #region 商品价格缓存

        /// <summary>
        /// Resolves the current domain and delegates to the overload.
        /// </summary>
        public static PriceCache GetPriceCache()
        {
            int DomainID = LeopardFactory.GetDomainID();
            return GetPriceCache(DomainID);
        }

        public static PriceCache GetPriceCache(int DomainID)
        {
            // 0 stands for the current domain, so GetPriceCache(0) and GetPriceCache() return the
            // same cache.
            if (DomainID == 0)
            {
                DomainID = LeopardFactory.GetDomainID();
            }

            // The lock spans both the lookup and the creation, so two threads asking for the same
            // new domain cannot each build and store a separate cache.
            lock (m_PriceCacheList.SyncRoot)
            {
                if (m_PriceCacheList.ContainsKey(DomainID))
                {
                    return m_PriceCacheList[DomainID] as PriceCache;
                }
                return CreatePriceCache(DomainID);
            }
        }

        /// <summary>
        /// Stores a new, empty cache under DomainID, overwriting any existing entry. In this class
        /// it is called only while the caller holds m_PriceCacheList.SyncRoot.
        /// </summary>
        private static PriceCache CreatePriceCache(int DomainID)
        {
            PriceCache priceCache = new PriceCache();

            m_PriceCacheList[DomainID] = priceCache;
            return priceCache;
        }

        /// <summary>
        /// Drops the cache for DomainID if present, so the next GetPriceCache call for that domain
        /// builds a new one. A missing key changes nothing.
        /// </summary>
        private static void RemovePriceCache(int DomainID)
        {
            if (m_PriceCacheList.ContainsKey(DomainID))
            {
                m_PriceCacheList.Remove(DomainID);
            }
        }

        #endregion

        #region 商品颜色尺码缓存

        public static ProductSizeColorCache GetProductSizeColorCache()
        {
            LeopardReturn leopardReturn;
            // Unlike the per-domain caches, a single size/colour cache is shared by every domain.
            if (m_ProductSizeColorCache == null)
            {
                leopardReturn = RegisterProductSizeColorCache();
                if (leopardReturn.IsUnSuccess())
                {
                    // A registration failure is shown in a message box, and the current field
                    // value is returned either way.
                    leopardReturn.ShowMessageBox();
                }
            }
            return m_ProductSizeColorCache;
        }

        private static LeopardReturn RegisterProductSizeColorCache()
        {
            LeopardReturn leopardReturn = new LeopardReturn();

            m_ProductSizeColorCache = new ProductSizeColorCache();
            return leopardReturn.ReturnSuccess();
        }

        #endregion

        #region 商品自动编码配置缓存

        public static ProductSkuConfigCache GetProductSkuConfigCache()
        {
            int DomainID = LeopardFactory.GetDomainID();
            return GetProductSkuConfigCache(DomainID);
        }

        /// <summary>
        /// Follows the same rule as GetPriceCache(int): 0 means the current domain, and the lookup
        /// and any creation run under the SyncRoot lock.
        /// </summary>
        public static ProductSkuConfigCache GetProductSkuConfigCache(int DomainID)
        {
            if (DomainID == 0)
            {
                DomainID = LeopardFactory.GetDomainID();
            }

            lock (m_ProductSkuConfigCacheList.SyncRoot)
            {
                if (m_ProductSkuConfigCacheList.ContainsKey(DomainID))
                {
                    return m_ProductSkuConfigCacheList[DomainID] as ProductSkuConfigCache;
                }
                return CreateProductSkuConfigCache(DomainID);
            }
        }

        /// <summary>
        /// Stores a new, empty cache under DomainID. It is called only from inside the lock in
        /// GetProductSkuConfigCache.
        /// </summary>
        private static ProductSkuConfigCache CreateProductSkuConfigCache(int DomainID)
        {
            ProductSkuConfigCache productSkuConfigCache = new ProductSkuConfigCache();

            m_ProductSkuConfigCacheList[DomainID] = productSkuConfigCache;
            return productSkuConfigCache;
        }

        /// <summary>
        /// Forgets the cached SKU configuration for DomainID, so the next request for that domain
        /// starts from a new, empty cache.
        /// </summary>
        private static void RemoveProductSkuConfigCache(int DomainID)
        {
            if (m_ProductSkuConfigCacheList.ContainsKey(DomainID))
            {
                m_ProductSkuConfigCacheList.Remove(DomainID);
            }
        }

        #endregion

        #region 商品范围缓存

        public static ProductScopeCache GetProductScopeCache()
        {
            int DomainID = LeopardFactory.GetDomainID();
            return GetProductScopeCache(DomainID);
        }

        /// <summary>
        /// Uses the same 0-means-current-domain rule and the same locked lookup-or-create as the
        /// other per-domain caches.
        /// </summary>
        public static ProductScopeCache GetProductScopeCache(int DomainID)
        {
            if (DomainID == 0)
            {
                DomainID = LeopardFactory.GetDomainID();
            }

            lock (m_ProductScopeCacheList.SyncRoot)
            {
                if (m_ProductScopeCacheList.ContainsKey(DomainID))
                {
                    return m_ProductScopeCacheList[DomainID] as ProductScopeCache;
                }
                return CreateProductScopeCache(DomainID);
            }
        }

        private static ProductScopeCache CreateProductScopeCache(int DomainID)
        {
            ProductScopeCache productScopeCache = new ProductScopeCache();

            m_ProductScopeCacheList[DomainID] = productScopeCache;
            return productScopeCache;
        }

        /// <summary>
        /// Drops the product-scope cache for DomainID if present, so the next request for that
        /// domain rebuilds it.
        /// </summary>
        private static void RemoveProductScopeCache(int DomainID)
        {
            if (m_ProductScopeCacheList.ContainsKey(DomainID))
            {
                m_ProductScopeCacheList.Remove(DomainID);
            }
        }

        #endregion

        #region 系统监控

        public static PSIFMonitor GetPSIFMonitor()
        {
            if (m_PSIFMonitor == null)
            {
                // The Register result is not checked; the call only assigns a new PSIFMonitor.
                RegisterPSIFMonitor();
            }
            return m_PSIFMonitor;
        }

        private static LeopardReturn RegisterPSIFMonitor()
        {
            LeopardReturn leopardReturn = new LeopardReturn();

            m_PSIFMonitor = new PSIFMonitor();
            return leopardReturn.ReturnSuccess();
        }

        #endregion

        #region 缓存

        /// <summary>
        /// Service instances, filled either lazily by the getters or by the Register methods.
        /// </summary>
        private static SalesImpl m_SalesImpl = null;
        private static PurchaseImpl m_PurchaseImpl = null;
        private static FinanceImpl m_FinanceImpl = null;
        private static InventoryImpl m_InventoryImpl = null;
        private static BasicImpl m_BasicImpl = null;
        private static DomainImpl m_DomainImpl = null;

        /// <summary>
        /// Keyed by boxed int DomainID, and values are read back with 'as', so an entry of another
        /// type would come back as null.
        /// </summary>
        private static Hashtable m_PriceCacheList = new Hashtable();
        private static ProductSizeColorCache m_ProductSizeColorCache = null;
        private static Hashtable m_ProductSkuConfigCacheList = new Hashtable();
        private static Hashtable m_ProductScopeCacheList = new Hashtable();
        private static PSIFMonitor m_PSIFMonitor = null;

        #endregion

    }
}
