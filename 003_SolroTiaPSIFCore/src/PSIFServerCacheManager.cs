/*
 * Prepares server-side caches in two stages. LoadRequiredCache runs once per process and loads
 * configuration, registers the database manager, and loads entity, class, pinyin and remoting
 * settings. A per-domain load then fills the parameter, dictionary, product and WeChat caches
 * through _LoadDomainCache. A static Hashtable maps each domain ID to a DomainCacheInfo, whose
 * Lock serializes loads for that domain and whose LastLoadDateTime throttles reloads to once per
 * five minutes. CreateDomainCache loads a domain only if it has never loaded successfully, and
 * LoadDomainCache forces a reload subject to the throttle.
 */
using System;
using System.Collections;

using Leopard.Data;
using Leopard.Cache;
using Leopard.Util;
using Leopard.Remoting;

using SolroTia.Core;
using SolroTia.PSIF.Entity;
using SolroTia.PSIF.Core.WeiXin;

namespace SolroTia.PSIF.Core
{
	/// <summary>
	/// PSIFServerCacheManager 应用系统服务端缓存管理器
	/// </summary>
	public class PSIFServerCacheManager
	{
        /// <summary>
        /// 域缓存信息列表
        /// </summary>
        private static Hashtable g_DomainCacheInfoList;

        /// <summary>
        /// The table is created once, before any static member runs, so the lookups below never see
        /// a null table.
        /// </summary>
        static PSIFServerCacheManager()
        {
            g_DomainCacheInfoList = new Hashtable();
        }

        /// <summary>
        /// Reads take no lock: Hashtable supports many readers alongside one writer, and all writes
        /// go through AddDomainCacheInfo under SyncRoot.
        /// </summary>
        public static bool ExistDomainCacheInfo(int DomainID)
        {
            return g_DomainCacheInfoList.ContainsKey(DomainID);
        }

        public static DomainCacheInfo GetDomainCacheInfo(int DomainID)
        {
            // Returns null for a domain that has no entry yet, because the `as` cast of a missing
            // key yields null.
            return g_DomainCacheInfoList[DomainID] as DomainCacheInfo;
        }

        public static DomainCacheInfo AddDomainCacheInfo(int DomainID)
        {
            // The check and the insert sit under one lock, so two threads adding the same domain
            // receive the same DomainCacheInfo and therefore share the same Lock object.
            lock(g_DomainCacheInfoList.SyncRoot)
            {
                DomainCacheInfo clsExistInfo = g_DomainCacheInfoList[DomainID] as DomainCacheInfo;
                if ( clsExistInfo != null )
                {
                    return clsExistInfo;
                }

                DomainCacheInfo clsDomainCacheInfo = new DomainCacheInfo();
                clsDomainCacheInfo.DomainID = DomainID;

                g_DomainCacheInfoList[DomainID] = clsDomainCacheInfo;

                return clsDomainCacheInfo;
            }
        }

        /// <summary>
        /// 加载必需的全局缓存
        /// </summary>
        /// <returns>LeopardReturn</returns>
        public static LeopardReturn LoadRequiredCache()
        {
            // theLR holds the result of each step; theLR1 is the object returned to the caller,
            // carrying a message that names the failing step.
            LeopardReturn theLR = null;
            LeopardReturn theLR1 = new LeopardReturn();

            // 描述：载入配置服务
            LeopardGlobalVariables.CheckVsDesignMode = false;

            // 设置应用程序类型
            LeopardConfigs.ApplicationType = EApplicationType.WebApplication;

            // 设置在异步缓存载入时为false
            LeopardConfigs.IsUseWebConfig = true;

            // The three global settings above are assigned before this call. From here on, each
            // step returns at its first failure, so later steps never run on a partly initialized
            // setup.
            theLR = LeopardConfigs.LoadConfigs();
            if ( theLR.IsUnSuccess() )
            {
                theLR1.SetError(theLR, "加载Leopard全局缓存失败");
                return theLR1;
            }

            LeopardLog.Info("加载Leopard全局缓存成功");

            // 描述：载入数据库管理器注册服务，一定要先初始化注册服务
            theLR = DatabaseFactory.RegisterDatabaseManager();

            if ( theLR.IsUnSuccess() )
            {
                return theLR1.ReturnError(theLR, "注册数据库管理器失败");
            }

            LeopardLog.Info("注册数据库管理器成功");

            // 描述：读取实体配置文件
            theLR = LeopardResourceConfigs.LoadEntityConfig("Leopard.Entity");

            if ( theLR.IsUnSuccess() )
            {
                return theLR1.ReturnError(theLR, "加载平台实体配置失败");
            }

            LeopardLog.Info("加载Leopard实体配置成功");

            // 描述：读取对象转换器配置文件
            theLR = AssemblyClassConfig.LoadConfig();

            if ( theLR.IsUnSuccess() )
            {
                return theLR1.ReturnError(theLR, "载入类封装信息失败");
            }

            // 载入拼音
            theLR = LeopardFactory.GetWordKeyCache().LoadCache();
            if ( theLR.IsUnSuccess() ) 
            {
                return theLR.ReturnError(theLR, "载入汉字拼音失败");
            }

            theLR = RemotingServiceManager.Current.LoadConfig();
            if ( theLR.IsUnSuccess() )
            {
                return theLR1.ReturnError(theLR, "加载远程服务管理器失败");
            }

            // 加载SolroTia实体信息
            theLR = LeopardResourceConfigs.LoadEntityConfig("SolroTia.Entity");
            if ( theLR.IsUnSuccess() )
            {
                return theLR1.ReturnError(theLR, "加载实体配置失败");
            }

            // 加载PSI实体信息
            theLR = LeopardResourceConfigs.LoadEntityConfig("PSIF.Entity");
            if ( theLR.IsUnSuccess() )
            {
                return theLR1.ReturnError(theLR, "加载实体配置失败");
            }

            // 加载微信实体信息
            theLR = LeopardResourceConfigs.LoadEntityConfig("WeiXin.Entity");
            if ( theLR.IsUnSuccess() )
            {
                return theLR1.ReturnError(theLR, "加载微信实体配置失败");
            }

            // 加载服务网站实体信息
            theLR = LeopardResourceConfigs.LoadEntityConfig("PSIFServerWeb.Entity");
            if ( theLR.IsUnSuccess() )
            {
                return theLR1.ReturnError(theLR, "加载服务网站实体配置失败");
            }

            return theLR1.ReturnSuccess();
        }

        /// <summary>
        /// Resolves the domain ID from LeopardFactory's current context and delegates to the
        /// overload below.
        /// </summary>
        public static LeopardReturn CreateDomainCache()
        {
            int iDomainID = LeopardFactory.GetDomainID();

            return CreateDomainCache(iDomainID);
        }

        public static LeopardReturn CreateDomainCache(int DomainID)
        {
            // The entry is created if missing, so the domain always has a Lock to synchronize on.
            // If a domain was loaded at 10:00, a later call returns success without reloading.
            DomainCacheInfo clsDomainCache = AddDomainCacheInfo(DomainID);
            lock(clsDomainCache.Lock)
            {
                // DateTime.MinValue is the value set at construction and is replaced only after a
                // successful load. A domain whose earlier load failed is therefore tried again
                // here.
                if ( clsDomainCache.LastLoadDateTime == DateTime.MinValue )
                {
                    // LoadDomainCache locks the same object again on this thread. Monitor locks
                    // are reentrant, so this nesting does not deadlock.
                    return LoadDomainCache(DomainID);
                }
            }

            return LeopardReturn.ReturnNewSccess();
        }

        public static LeopardReturn LoadDomainCache()
        {
            int iDomainID = LeopardFactory.GetDomainID();

            return LoadDomainCache(iDomainID);
        }

        public static LeopardReturn LoadDomainCache(int DomainID)
        {
            LeopardReturn theLR = null;
            LeopardReturn theLR1 = new LeopardReturn();

            DomainCacheInfo clsDomainCache = GetDomainCacheInfo(DomainID);
            if ( clsDomainCache == null )
            {
                clsDomainCache = AddDomainCacheInfo(DomainID);
            }

            // Throttle example: with a last load at 10:00, a call at 10:03 is rejected because
            // 10:03 is before 10:05, and a call at 10:06 goes ahead. For a never-loaded domain,
            // MinValue plus five minutes is long past, so the call passes.
            if ( DateTime.Now.CompareTo(clsDomainCache.LastLoadDateTime.AddMinutes(5)) < 0 )
            {
                theLR1.SetError("5分钟内不能重复更新缓存");
                return theLR1;
            }

            // The first check runs without the lock, so concurrent callers can both pass it.
            // Repeating it under the lock lets only the first one load; the second then sees the
            // new timestamp and returns the throttle error.
            lock(clsDomainCache.Lock)
            {
                // 锁定后需要检查是否已加载
                if ( DateTime.Now.CompareTo(clsDomainCache.LastLoadDateTime.AddMinutes(5)) < 0 )
                {
                    theLR1.SetError("5分钟内不能重复更新缓存");
                    return theLR1;
                }

                // 开始载入缓存
                LeopardLog.Info("载入应用所有全局缓存开始");

                // The timestamp is written only after the whole load succeeds, so a failed load
                // can be retried at once. Because the time is taken when the load finishes, the
                // five minutes run from the end of the load.
                theLR = _LoadDomainCache();
                if ( theLR.IsUnSuccess() )
                {
                    return theLR1.ReturnError(theLR);
                }

                // 载入更新时间
                clsDomainCache.LastLoadDateTime = DateTime.Now;

                LeopardLog.Info("载入应用所有全局缓存完成");
            }

            return theLR1.ReturnSuccess();
        }

        /// <summary>
        /// Loads the domain-level caches in a fixed order and returns at the first failure. The
        /// category-to-brand association is loaded only after both the category and brand caches
        /// have loaded, and the WeChat caches come last. Returns success only when every step
        /// succeeds.
        /// </summary>
        private static LeopardReturn _LoadDomainCache()
        {
            LeopardReturn theLR = null;
            LeopardReturn theLR1 = new LeopardReturn();

            // 载入参数缓存
            theLR = LeopardFactory.GetParameterCache().LoadCache();
            if ( theLR.IsUnSuccess() )
            {
                return theLR.ReturnError(theLR, "加载参数缓存失败");
            }

            // 载入自增序列
            theLR = LeopardFactory.GetSequenceCache().LoadCache();
            if ( theLR.IsUnSuccess() )
            {
                return theLR.ReturnError(theLR, "载入自增序列失败");
            }

            // 载入编号
            theLR = LeopardFactory.GetVoucherNumberCache().LoadCache();
            if ( theLR.IsUnSuccess() ) 
            {
                return theLR.ReturnError(theLR, "载入配置编号失败");
            }

            // 载入字典
            theLR = LeopardFactory.GetDictCache().LoadCache();
            if ( theLR.IsUnSuccess() ) 
            {
                return theLR.ReturnError(theLR, "载入字典失败");
            }

            // 载入树型字典
            theLR = LeopardFactory.GetTreeCache().LoadCache();
            if ( theLR.IsUnSuccess() ) 
            {
                return theLR.ReturnError(theLR, "载入树字典失败");
            }

            // 载入机构
            theLR = SolroTiaFactory.GetBranchCache().LoadCache();
            if ( theLR.IsUnSuccess() ) 
            {
                return theLR.ReturnError(theLR, "载入机构失败");
            }

            // 商品单位缓存
            theLR = SolroTiaFactory.GetProductUnitCache().LoadCache();
            if ( theLR.IsUnSuccess() )
            {
                return theLR.ReturnError(theLR, "载入商品单位缓存失败");
            }

            // 商品类型
            theLR = SolroTiaFactory.GetProductCategoryCache().LoadCache();
            if ( theLR.IsUnSuccess() )
            {
                return theLR.ReturnError(theLR, "载入商品类型失败");
            }

            // 载入商品品牌缓存
            theLR = SolroTiaFactory.GetProductBrandCache().LoadCache();
            if ( theLR.IsUnSuccess() )
            {
                return theLR.ReturnError(theLR, "载入商品品牌缓存失败");
            }

            // 载入商品类型关联品牌
            theLR = SolroTiaFactory.GetProductCategoryCache().LoadAssoProductBrand();
            if ( theLR.IsUnSuccess() )
            {
                return theLR.ReturnError(theLR, "加载商品类型关联品牌失败");
            }

            // 载入商品范围设置
            theLR = PSIFFactory.GetProductScopeCache().LoadCache();
            if ( theLR.IsUnSuccess() )
            {
                return theLR1.ReturnError(theLR, "加载商品范围设置失败");
            }

            // 载入价格设置
            theLR = PSIFFactory.GetPriceCache().LoadCache();
            if ( theLR.IsUnSuccess() )
            {
                return theLR1.ReturnError(theLR, "加载价格设置失败");
            }

            // 载入商品SKU配置
            theLR = PSIFFactory.GetProductSkuConfigCache().LoadCache();
            if ( theLR.IsUnSuccess() ) 
            {
                return theLR1.ReturnError(theLR, "加载商品SKU设置失败");
            }

            // 载入微信公共配置缓存
            theLR = WeiXinFactory.GetWeiXinCommonCache().LoadCache();
            if ( theLR.IsUnSuccess() ) 
            {
                return theLR1.ReturnError(theLR, "加载微信公共缓存失败");
            }

            // 载入微信商品类型
            theLR = WeiXinFactory.GetWeiXinProductCategoryCache().LoadCache();
            if ( theLR.IsUnSuccess() ) 
            {
                return theLR1.ReturnError(theLR, "加载微信商品类型失败");
            }

            // 载入微信商品SKU配置
            theLR = WeiXinFactory.GetWeiXinProductSkuConfigCache().LoadCache();
            if ( theLR.IsUnSuccess() ) 
            {
                return theLR1.ReturnError(theLR, "加载微信商品SKU配置失败");
            }

            // 载入微信商品属性配置
            theLR = WeiXinFactory.GetWeiXinProductPropertyConfigCache().LoadCache();
            if ( theLR.IsUnSuccess() ) 
            {
                return theLR1.ReturnError(theLR, "加载微信商品属性配置失败");
            }

            // 载入微信图片类型
            theLR = WeiXinFactory.GetWeiXinImageCategoryCache().LoadCache();
            if ( theLR.IsUnSuccess() ) 
            {
                return theLR1.ReturnError(theLR, "加载微信图片类型失败");
            }

            return theLR1.ReturnSuccess();
        }
	}

    /// <summary>
    /// 域缓存信息类
    /// </summary>
    public class DomainCacheInfo
    {
        /// <summary>
        /// 域ID
        /// </summary>
        public int DomainID;

        /// <summary>
        /// 线程锁辅助体
        /// </summary>
        public Object Lock;

        /// <summary>
        /// 上次载缓存时间
        /// </summary>
        public DateTime LastLoadDateTime;

        /// <summary>
        /// 构造函数
        /// </summary>
        public DomainCacheInfo()
        {
            // DomainID is overwritten by AddDomainCacheInfo. The MinValue timestamp marks the
            // domain as never loaded, and each domain gets its own lock object, so loads of
            // different domains do not block each other.
            DomainID = 0;
            Lock = new object();
            LastLoadDateTime = DateTime.MinValue;
        }
    }
}
