/*
 * Provides a shared SoftwareContext: Current and GetInstance both return one instance, which is
 * created on the first call and reused afterwards.
 */
using SolroTia.Core;

namespace SolroTia.PSIF.Core
{
    /// <summary>
    /// 软件上下文。
    /// </summary>
    public class SoftwareContext
    {
        static SoftwareContext m_Instance = null;
        SolroTiaSoftwareContext Base;
        /// <summary>
        /// 获取原始软件上下文。
        /// </summary>
        public static SoftwareContext Current
        {
            get
            {
                return GetInstance();
            }
        }
        static SoftwareContext()
        {
            m_Instance = null;
        }

        /// <summary>
        /// 获取原始软件上下文。
        /// </summary>
        public static SoftwareContext GetInstance()
        {
            // The first caller builds the instance, and later callers get the same object. The
            // public constructor still allows separate instances to be made outside this path.
            if (m_Instance == null)
            {
                m_Instance = new SoftwareContext();
            }
            return m_Instance;
        }

        public SoftwareContext()
        {
        }
    }
}
