/*
 * Provides one shared UserContext through Current, which calls GetInstance; the instance is
 * created on first use and reused afterwards, though the public constructor still lets callers
 * make separate instances.
 */
using Leopard;
using Leopard.Data;
using Leopard.Util;
using SolroTia;
using SolroTia.Core;

namespace SolroTia.PSIF.Core
{
    /// <summary>
    /// 用户上下文类。
    /// </summary>
    public class UserContext
    {
        private SolroTiaUserContext Base;

        #region 静态成员

        /// <summary>
        /// 获取当前实例
        /// </summary>
        public static UserContext Current
        {
            get
            {
                return UserContext.GetInstance();
            }         
        }
        #endregion

        #region 构造函数

        /// <summary>
        /// 构造函数。
        /// </summary>
        public UserContext()
        {
          
        }
        #endregion

        #region 静态函数


        static UserContext m_Instance = null;

        public static UserContext GetInstance()
        {
            // On the first call m_Instance is null, so one instance is created; every later call
            // skips this and returns that same object.
            if (m_Instance == null)
            {
                m_Instance = new UserContext();
            }
            return m_Instance;
        }
        #endregion
    }
}
