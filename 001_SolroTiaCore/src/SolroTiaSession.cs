/*
 * Builds a server session after a successful login, and then the session's contexts. CreateSession
 * picks a session ID and lets a new SolroTiaRemotingSession initialize itself from the login
 * parameter. It then registers the session with the remoting session manager and makes it the
 * current thread session. CreateContext later fetches the manager's current session and asks it to
 * build its contexts, so it is meant to run after CreateSession.
 */
using System;
using System.Web;
using Leopard.Cache;
using Leopard.Data;
using Leopard.Remoting;
using Leopard.Util;

namespace SolroTia.Core
{
    /// <summary>
    /// SolroTia服务端会话
    ///
    /// 说明：
    ///     1、登录成功后创建会话(CreateSession)，会话标识与登录返回的SessionID一致：
    ///        Web应用取ASP.NET会话标识，其他取操作员ID
    ///     2、新建会话登记到远程会话管理器，并作为当前线程会话
    ///     3、CreateContext为当前会话创建软件上下文与用户上下文
    /// </summary>
    public static class SolroTiaSession
    {
        /// <summary>
        /// 创建会话
        /// </summary>
        /// <param name="Parameter">登录参数</param>
        public static LeopardReturn CreateSession(SolroTiaLoginParameter Parameter)
        {
            LeopardReturn rt = null;
            LeopardReturn Return = new LeopardReturn();

            string SessionID;
            // A web application with an active ASP.NET session uses that session's ID, so
            // SolroTiaHttpSession can find the session again by it; otherwise the operator ID as
            // text becomes the ID.
            if (LeopardConfigs.ApplicationType == EApplicationType.Web
                && HttpContext.Current != null && HttpContext.Current.Session != null)
            {
                SessionID = HttpContext.Current.Session.SessionID;
            }
            else
            {
                SessionID = Parameter.OperatorID.ToString();
            }

            SolroTiaRemotingSession Session = new SolroTiaRemotingSession(SessionID);
            rt = Session.CreateSession(Parameter);
            if (rt.IsUnSuccess())
                return Return.ReturnError(rt, "创建会话失败");

            // Registration happens only after the session's own CreateSession succeeded, so a
            // failed session is never added or made current.
            LeopardRemotingSessionManager.Singleton.AddSession(Session);
            LeopardRemotingSession.CurrentThreadSession = Session;

            return Return.ReturnSuccess();
        }

        /// <summary>
        /// 创建当前会话的上下文
        /// </summary>
        public static LeopardReturn CreateContext()
        {
            LeopardReturn Return = new LeopardReturn();

            LeopardRemotingSession Session = LeopardRemotingSessionManager.Singleton.GetCurrentSession();
            if (Session == null)
                return Return.ReturnError("当前会话不存在");

            return Session.CreateContext();
        }
    }
}
