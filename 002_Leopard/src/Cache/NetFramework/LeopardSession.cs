/*
 * Gives server code the domain ID of the current thread's remoting session, falling back to the
 * configured LeopardConfigs.DomainID when the thread has no session.
 */
using Leopard.Remoting;

namespace Leopard.Cache.NetFramework
{
    /// <summary>
    /// 服务端当前会话
    /// </summary>
    public static class LeopardSession
    {
        /// <summary>
        /// 当前会话的域标识(没有会话时取配置的域)
        /// </summary>
        public static int DomainID
        {
            get
            {
                LeopardRemotingSession session = LeopardRemotingSession.CurrentThreadSession;
                return session != null ? session.DomainID : LeopardConfigs.DomainID;
            }
        }
    }
}
