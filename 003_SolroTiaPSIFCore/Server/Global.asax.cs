/*
 * Starts the server site. The required caches load first, and only if that succeeds is the
 * Remoting/Protocol INI value checked to decide whether a TCP remoting server starts on the
 * configured port.
 */
using System;
using Leopard.Cache;
using Leopard.Data;
using Leopard.Remoting;
using Leopard.Util;
using SolroTia.PSIF.Core;

namespace SolroTia.PSIF.Server
{
    /// <summary>
    /// 服务端网站：启动时载入全局缓存，远程协议为Tcp时同时开启TCP服务
    /// </summary>
    public class Global : System.Web.HttpApplication
    {
        /// <summary>
        /// TCP服务端
        /// </summary>
        static LeopardRemotingTcpServer m_TcpServer;

        protected void Application_Start(object sender, EventArgs e)
        {
            LeopardReturn ret = PSIFServerCacheManager.LoadRequiredCache();
            if (ret.IsUnSuccess())
            {
                LeopardLog.Error("服务端启动失败:" + ret.ReturnMessage);
                // A failure stops startup here, so no TCP server starts and no success message is
                // logged.
                return;
            }
            // This is an exact string match against the enum name Tcp; any other value leaves the
            // protocol setting untouched and starts no TCP server.
            if (LeopardConfigs.ReadServerIniValue("Remoting", "Protocol") == ERemotingProtocol.Tcp.ToString())
            {
                LeopardConfigs.RemotingProtocol = ERemotingProtocol.Tcp;
                // Kept in a static field, so the server stays referenced after Application_Start
                // returns.
                m_TcpServer = new LeopardRemotingTcpServer();
                m_TcpServer.Start(LeopardConfigs.ServerPort);
            }
            LeopardLog.Info("服务端启动成功");
        }
    }
}
