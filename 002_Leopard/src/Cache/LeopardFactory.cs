/*
 * Hands out shared cache objects held in static fields, creating each one the first time it is
 * asked for. The image, word-key, area and express caches and the LeopardImpl object are single
 * instances for the whole process. The parameter, dictionary, tree, role-right, sequence and
 * voucher-number caches are kept one per domain ID in Hashtables. Each per-domain getter has a
 * no-argument form that resolves the domain through GetDomainID, and an int form that treats 0 as
 * the same request. The lookup and the creation of a missing entry run under that table's SyncRoot
 * lock, so each domain gets one instance, and removing an entry makes the next request build a
 * new, empty cache.
 */
using System.Collections.Generic;
using Leopard.Util;
using Leopard.Data;
using Leopard.Cache.NetFramework;

namespace Leopard.Cache
{
    /// <summary>
    /// 高速缓存工厂
    /// </summary>
    public class LeopardFactory
    {
        //Leopard通讯接口
        static LeopardImpl m_LeopardImpl = null;
        //图片缓存
        static ImageCache m_ImageCache = null;
        //单词键缓存
        static WordKeyCache m_WordKeyCache = null;
        //参数定义列表
        static System.Collections.Hashtable m_ParameterCacheList = new System.Collections.Hashtable();
        //数据字典列表
        static System.Collections.Hashtable m_DictCacheList = new System.Collections.Hashtable();
        //树型选择菜单列表
        static System.Collections.Hashtable m_TreeCacheList = new System.Collections.Hashtable();
        //角色数据权限列表
        static System.Collections.Hashtable m_RoleRightCacheList = new System.Collections.Hashtable();
        //序列缓存
        static System.Collections.Hashtable m_SequenceCacheList = new System.Collections.Hashtable();
        //凭证编号列表
        static System.Collections.Hashtable m_VoucherNumberCacheList = new System.Collections.Hashtable();
        //地区列表
        static AreaInfoCache m_AreaInfoCache = null;
        //快递列表
        static ExpressCache m_ExpressCache = null;

        /// <summary>
        /// Creates the LeopardImpl on the first call and returns that same object on every later
        /// call; the data connect mode does not change what is returned.
        /// </summary>
        public static LeopardImpl GetLeopardImpl()
        {
            if (m_LeopardImpl == null)
            {
                m_LeopardImpl = new LeopardImpl();
            }

            if (LeopardConfigs.DataConnectMode == EDataConnectMode.Remoting)
            {

            }

            return m_LeopardImpl;
        }

        /// <summary>
        /// 获取图片缓存
        /// </summary>
        /// <returns></returns>
        public static ImageCache GetImageCache()
        {
            // The cache is built on first use through RegisterImageCache. Its LeopardReturn is not
            // examined; the field itself is what comes back, and later calls skip creation.
            if (m_ImageCache == null)
            {
                RegisterImageCache();
            }
            return m_ImageCache;
        }
        /// <summary>
        /// 注册图片缓存
        /// </summary>
        /// <returns></returns>
        static LeopardReturn RegisterImageCache()
        {
            // Puts a new, empty ImageCache into the shared field and always reports success.
            // Nothing here can fail short of an exception from the constructor.
            LeopardReturn ret = new LeopardReturn();
            m_ImageCache = new ImageCache();
            return ret.ReturnSuccess();
        }
        /// <summary>
        /// 获取单词键缓存
        /// </summary>
        /// <returns></returns>
        public static WordKeyCache GetWordKeyCache()
        {
            // Same lazy pattern as the image cache: built once through RegisterWordKeyCache and
            // then shared by every caller, whatever the domain.
            if (m_WordKeyCache == null)
            {
                RegisterWordKeyCache();
            }
            return m_WordKeyCache;
        }
        /// <summary>
        /// 注册单词键缓存
        /// </summary>
        /// <returns></returns>
        static LeopardReturn RegisterWordKeyCache()
        {
            LeopardReturn ret = new LeopardReturn();
            // Replaces the shared field with a new WordKeyCache and reports success
            // unconditionally.
            m_WordKeyCache = new WordKeyCache();
            return ret.ReturnSuccess();
        }
        /// <summary>
        /// 获取参数定义列表
        /// </summary>
        /// <returns></returns>
        public static ParameterCache GetParameterCache()
        {
            // Resolves the domain from the session or the configuration through GetDomainID, then
            // goes through the same keyed lookup as a caller that passes an ID.
            int DomainID = GetDomainID();
            return GetParameterCache(DomainID);
        }
        /// <summary>
        /// 获取参数定义列表
        /// </summary>
        /// <returns></returns>
        public static ParameterCache GetParameterCache(int DomainID)
        {
            // 0 means "the current domain". For example, on a single-domain setup with a
            // configured DomainID of 5, GetParameterCache(0) uses key 5, which is the same entry
            // GetParameterCache(5) returns. If GetDomainID itself yields 0, key 0 is used.
            if(DomainID==0)
            {
                DomainID = GetDomainID();
            }
            // Holding SyncRoot across both the ContainsKey test and the creation makes
            // check-and-add one step. Two threads asking for a new domain at the same moment
            // therefore share one ParameterCache, and neither overwrites the other's.
            lock (m_ParameterCacheList.SyncRoot)
            {
                if (!m_ParameterCacheList.ContainsKey(DomainID))   //如果不包含域标识
                {
                    return CreateParameterCache(DomainID);       //创建参数定义列表
                }
                // Only CreateParameterCache writes into this table, so a present key always holds
                // a ParameterCache and the as-cast does not give null.
                return m_ParameterCacheList[DomainID] as ParameterCache;         //返回参数定义列表
            }
        }
        /// <summary>
        /// 创建参数定义列表
        /// </summary>
        /// <returns></returns>
        static ParameterCache CreateParameterCache(int DomainID)
        {
            // Reached only while the caller holds m_ParameterCacheList.SyncRoot. The indexer
            // assignment adds the key or replaces an existing entry, and does not throw on a
            // duplicate the way Hashtable.Add would.
            ParameterCache pc = new ParameterCache();              //创建参数定义列表
            m_ParameterCacheList[DomainID] = pc;                    //加入缓存
            return pc;                                              //返回参数定义列表
        }
        /// <summary>
        /// 去除参数定义列表
        /// </summary>
        /// <param name="DomainID"></param>
        static void RemoveParameterCache(int DomainID)
        {
            // After the entry is dropped, the next GetParameterCache for this domain creates a
            // new, empty ParameterCache. A domain with no entry is simply skipped.
            if (m_ParameterCacheList.ContainsKey(DomainID))
            {
                m_ParameterCacheList.Remove(DomainID);
            }
        }
        /// <summary>
        /// 获取数据字典缓存
        /// </summary>
        /// <returns></returns>
        public static DictCache GetDictCache()
        {
            // Same flow as GetParameterCache(): the domain comes from GetDomainID, then the keyed
            // lookup.
            int DomainID = GetDomainID();
            return GetDictCache(DomainID);
        }
        /// <summary>
        /// 获取数据字典缓存
        /// </summary>
        /// <returns></returns>
        public static DictCache GetDictCache(int DomainID)
        {
            // A DomainID of 0 is swapped for the current domain before the lookup, so 0 and the
            // resolved ID reach the same DictCache.
            if(DomainID==0)
            {
                DomainID = GetDomainID();
            }
            // The lock covers both the test and the creation, so concurrent first requests for one
            // domain end up with a single DictCache.
            lock (m_DictCacheList.SyncRoot)
            {
                if (!m_DictCacheList.ContainsKey(DomainID))   //如果不包含域标识
                {
                    return CreateDictCache(DomainID);       //创建数据字典缓存
                }
                return m_DictCacheList[DomainID] as DictCache;          //返回数据字典缓存
            }
        }
        /// <summary>
        /// 创建数据字典缓存
        /// </summary>
        /// <param name="DomainID"></param>
        /// <returns></returns>
        static DictCache CreateDictCache(int DomainID)
        {
            // Runs under the caller's lock. Assigning through the indexer stores the new cache
            // under DomainID even if a key already existed.
            DictCache dc = new DictCache();             //创建数据字典缓存
            m_DictCacheList[DomainID] = dc;               //加入缓存
            return dc;                                  //返回数据字典缓存
        }
        /// <summary>
        /// 去除数据字典缓存
        /// </summary>
        /// <param name="DomainID"></param>
        static void RemoveDictCache(int DomainID)
        {
            // Forgets this domain's dictionary cache; the next GetDictCache for it starts from an
            // empty DictCache.
            if (m_DictCacheList.ContainsKey(DomainID))
            {
                m_DictCacheList.Remove(DomainID);
            }
        }
        /// <summary>
        /// 获取树型选择菜单缓存
        /// </summary>
        /// <returns></returns>
        public static TreeCache GetTreeCache()
        {
            // The tree cache is per domain like the others; this form uses whatever GetDomainID
            // returns for the current call.
            int DomainID = GetDomainID();
            return GetTreeCache(DomainID);
        }
        /// <summary>
        /// 获取树型选择菜单缓存
        /// </summary>
        /// <returns></returns>
        public static TreeCache GetTreeCache(int DomainID)
        {
            // Passing 0 is the same as calling the no-argument overload.
            if(DomainID==0)
            {
                DomainID = GetDomainID();
            }
            // The check-then-create under SyncRoot guarantees one TreeCache per domain key even
            // when requests race.
            lock (m_TreeCacheList.SyncRoot)
            {
                if (!m_TreeCacheList.ContainsKey(DomainID))     //树是否包含域标识
                {
                    return CreateTreeCache(DomainID);           //创建树型选择菜单
                }
                return m_TreeCacheList[DomainID] as TreeCache;  //返回树型选择菜单
            }
        }
        /// <summary>
        /// 创建树型选择菜单缓存
        /// </summary>
        /// <param name="DomainID"></param>
        static TreeCache CreateTreeCache(int DomainID)
        {
            // Always called inside the lock taken by GetTreeCache, which is what keeps creation
            // single per domain.
            TreeCache tc = new TreeCache();      //创建树型选择菜单
            m_TreeCacheList[DomainID] = tc;      //加入缓存
            return tc;                          //返回树型选择菜单
        }
        /// <summary>
        /// 去除树型选择菜单缓存
        /// </summary>
        /// <param name="DomainID"></param>
        static void RemoveTreeCache(int DomainID)
        {
            // The next request for this domain rebuilds an empty TreeCache.
            if (m_TreeCacheList.ContainsKey(DomainID))
            {
                m_TreeCacheList.Remove(DomainID);
            }
        }
        /// <summary>
        /// 获取角色数据权限缓存
        /// </summary>
        /// <returns></returns>
        public static RoleRightCache GetRoleRightCache()
        {
            // Role-right caches are kept per domain, so the domain resolved here decides which
            // cache a caller sees.
            int DomainID = GetDomainID();
            return GetRoleRightCache(DomainID);
        }
        /// <summary>
        /// 获取角色数据权限缓存
        /// </summary>
        /// <param name="DomainID"></param>
        /// <returns></returns>
        public static RoleRightCache GetRoleRightCache(int DomainID)
        {
            // 0 resolves to the current domain before the lookup.
            if(DomainID==0)
            {
                DomainID = GetDomainID();
            }
            // Locking SyncRoot makes the lookup and any creation atomic for this table.
            lock (m_RoleRightCacheList.SyncRoot)
            {
                if (!m_RoleRightCacheList.ContainsKey(DomainID))    //如果角色数据权限不包含域标识
                {
                    return CreateRoleRightCache(DomainID);          //创建角色数据权限缓存
                }
                return m_RoleRightCacheList[DomainID] as RoleRightCache;          //返回角色数据权限缓存
            }
        }
        /// <summary>
        /// 创建角色数据权限缓存
        /// </summary>
        /// <param name="DomainID"></param>
        static RoleRightCache CreateRoleRightCache(int DomainID)
        {
            // Runs under the caller's lock and stores the new cache under DomainID, replacing any
            // previous one.
            RoleRightCache tc = new RoleRightCache();      //创建角色数据权限缓存
            m_RoleRightCacheList[DomainID] = tc;            //加入缓存
            return tc;                                     //返回角色数据权限缓存
        }
        /// <summary>
        /// 去除角色数据权限缓存
        /// </summary>
        /// <param name="DomainID"></param>
        static void RemoveRoleRightCache(int DomainID)
        {
            // Dropping the entry makes the next lookup for this domain create a fresh
            // RoleRightCache.
            if (m_RoleRightCacheList.ContainsKey(DomainID))
            {
                m_RoleRightCacheList.Remove(DomainID);
            }
        }
        /// <summary>
        /// 获取序列缓存
        /// </summary>
        /// <returns></returns>
        public static SequenceCache GetSequenceCache()
        {
            // Sequence caches are also per domain; the domain is resolved here and the lookup is
            // shared with the int overload.
            int DomainID = GetDomainID();
            return GetSequenceCache(DomainID);
        }
        /// <summary>
        /// 获取序列缓存
        /// </summary>
        /// <returns></returns>
        public static SequenceCache GetSequenceCache(int DomainID)
        {
            // 0 is treated as the current domain, so GetSequenceCache(0) and GetSequenceCache()
            // return the same object.
            if(DomainID==0)
            {
                DomainID = GetDomainID();
            }
            // Without the lock, two first calls for one domain could each create a SequenceCache
            // and callers would hold different instances.
            lock (m_SequenceCacheList.SyncRoot)
            {
                if (!m_SequenceCacheList.ContainsKey(DomainID))     //序列是否包含域标识
                {
                    return CreateSequenceCache(DomainID);           //创建序列缓存
                }
                return m_SequenceCacheList[DomainID] as SequenceCache;  //返回序列缓存
            }
        }
        /// <summary>
        /// 创建序列缓存
        /// </summary>
        /// <param name="DomainID"></param>
        static SequenceCache CreateSequenceCache(int DomainID)
        {
            // Called only inside the SyncRoot lock of GetSequenceCache; it adds or replaces the
            // entry for DomainID.
            SequenceCache tc = new SequenceCache();      //创建序列缓存
            m_SequenceCacheList[DomainID] = tc;      //加入缓存
            return tc;                          //返回序列缓存
        }
        /// <summary>
        /// 去除序列缓存
        /// </summary>
        /// <param name="DomainID"></param>
        static void RemoveSequenceCache(int DomainID)
        {
            // The next GetSequenceCache for this domain starts a new, empty SequenceCache.
            if (m_SequenceCacheList.ContainsKey(DomainID))
            {
                m_SequenceCacheList.Remove(DomainID);
            }
        }
        /// <summary>
        /// 获取凭证编号缓存
        /// </summary>
        /// <returns></returns>
        public static VoucherNumberCache GetVoucherNumberCache()
        {
            // Resolves the current domain, then shares the keyed lookup of the int overload.
            int DomainID = GetDomainID();
            return GetVoucherNumberCache(DomainID);
        }
        /// <summary>
        /// 获取凭证编号缓存
        /// </summary>
        /// <returns></returns>
        public static VoucherNumberCache GetVoucherNumberCache(int DomainID)
        {
            // 0 maps to the current domain before the table is consulted.
            if(DomainID==0)
            {
                DomainID = GetDomainID();
            }
            // The check and the creation happen together under SyncRoot, giving one
            // VoucherNumberCache per domain.
            lock (m_VoucherNumberCacheList.SyncRoot)
            {
                if (!m_VoucherNumberCacheList.ContainsKey(DomainID))     //凭证编号是否包含域标识
                {
                    return CreateVoucherNumberCache(DomainID);           //创建凭证编号缓存
                }
                return m_VoucherNumberCacheList[DomainID] as VoucherNumberCache;  //返回凭证编号缓存
            }
        }
        /// <summary>
        /// 创建凭证编号缓存
        /// </summary>
        /// <param name="DomainID"></param>
        static VoucherNumberCache CreateVoucherNumberCache(int DomainID)
        {
            // Runs under the caller's lock and writes through the indexer, so an existing key
            // would be overwritten, not rejected.
            VoucherNumberCache tc = new VoucherNumberCache();      //创建凭证编号缓存
            m_VoucherNumberCacheList[DomainID] = tc;      //加入缓存
            return tc;                          //返回凭证编号缓存
        }
        /// <summary>
        /// 清除凭证编号缓存
        /// </summary>
        /// <param name="DomainID"></param>
        static void RemoveVoucherNumberCache(int DomainID)
        {
            // After removal, a later request rebuilds an empty VoucherNumberCache for this domain.
            if (m_VoucherNumberCacheList.ContainsKey(DomainID))
            {
                m_VoucherNumberCacheList.Remove(DomainID);
            }
        }
        /// <summary>
        /// 获取地区字典缓存
        /// </summary>
        /// <returns></returns>
        public static AreaInfoCache GetAreaInfoCache()
        {
            // Area info is one instance shared by every domain. It is created on the first request
            // and is not keyed by domain ID.
            if (m_AreaInfoCache == null)
            {
                m_AreaInfoCache = new AreaInfoCache();
            }
            return m_AreaInfoCache;
        }

        /// <summary>
        /// 获取快递字典缓存
        /// </summary>
        /// <returns></returns>
        public static ExpressCache GetExpressCache()
        {
            // Express data is likewise a single instance for all domains, built on first request.
            if (m_ExpressCache == null)
            {
                m_ExpressCache = new ExpressCache();
            }
            return m_ExpressCache;
        }

        /// <summary>
        /// 获取域标识
        /// </summary>
        /// <returns></returns>
        public static int GetDomainID()
        {
            int DomainID = 0;
            // Only a server configured for multiple domains reads the domain from LeopardSession,
            // so its per-domain caches follow the session's domain. A client, or a server with a
            // single domain, always uses the fixed LeopardConfigs.DomainID.
            if ((LeopardConfigs.ApplicationRole == EApplicationRole.Server) && (LeopardConfigs.DomainType == EDomainType.Multiple))
            {
                DomainID = LeopardSession.DomainID;     //取会话域
            }
            else
            {
                DomainID = LeopardConfigs.DomainID;     //取静态域
            }
            return DomainID;
        }
    }
}
