/*
 * Gives web code the software and user contexts of the current SolroTia session. Both properties
 * resolve the session through GetCurrentSession and return null when none is found, so callers
 * must check for null.
 */
using System;
using System.Web;
using Leopard.Remoting;

namespace SolroTia.Core
{
    /// <summary>
    /// Web应用的SolroTia会话上下文
    ///
    /// 说明：取当前线程会话，没有时取当前ASP.NET会话标识对应的远程会话
    /// </summary>
    public static class SolroTiaHttpSession
    {
        /// <summary>
        /// 软件上下文
        /// </summary>
        public static SolroTiaSoftwareContext SolroTiaSoftwareContext
        {
            get
            {
                SolroTiaRemotingSession Session = GetCurrentSession();
                return Session == null ? null : Session.SolroTiaSoftwareContext;
            }
        }

        /// <summary>
        /// 用户上下文
        /// </summary>
        public static SolroTiaUserContext SolroTiaUserContext
        {
            get
            {
                SolroTiaRemotingSession Session = GetCurrentSession();
                return Session == null ? null : Session.SolroTiaUserContext;
            }
        }

        /// <summary>
        /// 获取当前会话
        /// </summary>
        private static SolroTiaRemotingSession GetCurrentSession()
        {
            LeopardRemotingSession Session = LeopardRemotingSessionManager.Singleton.GetCurrentSession();
            // The session manager's current session comes first. Only when that is null and an
            // ASP.NET session exists is the session looked up by the ASP.NET session ID, which is
            // the same ID SolroTiaSession.CreateSession assigns in web applications.
            if (Session == null && HttpContext.Current != null && HttpContext.Current.Session != null)
            {
                Session = LeopardRemotingSessionManager.Singleton.GetSession(HttpContext.Current.Session.SessionID);
            }
            // A session of any type other than SolroTiaRemotingSession also yields null here.
            return Session as SolroTiaRemotingSession;
        }
    }
}
