/*
 * Keeps server-side remote sessions in a synchronized table keyed by session ID, reached through
 * one shared instance. A lookup with a null or empty ID returns null instead of throwing, and
 * adding a session whose ID already exists replaces the old one. The current session is read from
 * LeopardRemotingSession.CurrentThreadSession, which RemotingServiceManager.Process sets around
 * each service call and clears afterwards.
 */
using System.Collections;
using Leopard.Data;

namespace Leopard.Remoting
{
    /// <summary>
    /// 服务端远程会话管理器(按会话ID保存会话)
    /// </summary>
    public class LeopardRemotingSessionManager
    {
        /// <summary>
        /// 唯一实例
        /// </summary>
        public static readonly LeopardRemotingSessionManager Singleton = new LeopardRemotingSessionManager();
        /// <summary>
        /// 会话(按会话ID)
        /// </summary>
        protected Hashtable m_Sessions = Hashtable.Synchronized(new Hashtable());

        /// <summary>
        /// 获取会话，不存在时为空
        /// </summary>
        public LeopardRemotingSession GetSession(string SessionID)
        {
            // An unknown key gives null from the Hashtable indexer, and the "as" cast also turns
            // any non-session value into null.
            return string.IsNullOrEmpty(SessionID) ? null : m_Sessions[SessionID] as LeopardRemotingSession;
        }
        /// <summary>
        /// 保存(替换)会话
        /// </summary>
        public void AddSession(LeopardRemotingSession Session)
        {
            m_Sessions[Session.SessionID] = Session;
        }
        /// <summary>
        /// 当前线程正在处理的会话
        /// </summary>
        public LeopardRemotingSession GetCurrentSession()
        {
            return LeopardRemotingSession.CurrentThreadSession;
        }
        /// <summary>
        /// 重新创建会话的上下文
        /// </summary>
        public LeopardReturn CreateContext(string SessionID)
        {
            LeopardRemotingSession session = GetSession(SessionID);
            // An unknown or empty ID becomes an error result instead of a null dereference.
            if (session == null) return LeopardReturn.ReturnNewError("会话[" + SessionID + "]不存在");
            return session.CreateContext();
        }
    }
}
