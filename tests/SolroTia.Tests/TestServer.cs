/*
 * Connects the test process to a running server over Leopard remoting instead of the database. If
 * nothing accepts connections on local port 8080, Connect runs start.sh through bash and waits for
 * the script to exit. It then loads the ini configs and three entity configs and switches Leopard
 * to remoting mode. The chosen protocol and format are set before the default remoting instance is
 * created. NewCode produces short random codes for test records.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using Leopard.Cache;
using Leopard.Data;
using Leopard.Remoting;
using Leopard.Util;

namespace SolroTia.Tests
{
    /// <summary>
    /// 运行中的服务端(003_SolroTiaPSIFCore/Server/start.sh，127.0.0.1:8080 与 TCP 6000)：
    /// 未启动时启动它，并把本进程的 LeopardConfigs 设为远程客户端
    /// </summary>
    public static class TestServer
    {
        public const string Url = "http://127.0.0.1:8080/Remoting.ashx";
        public const int TcpPort = 6000;

        /// <summary>
        /// Treats a refused or failed TCP connect to the loopback address as not listening;
        /// exceptions other than SocketException propagate.
        /// </summary>
        static bool Listening(int port)
        {
            try
            {
                using (TcpClient client = new TcpClient())
                {
                    client.Connect("127.0.0.1", port);
                    return true;
                }
            }
            catch (SocketException)
            {
                return false;
            }
        }

        /// <summary>
        /// 以远程客户端方式连接服务端，载入客户端启动时(SolroTiaCacheManager)载入的实体配置
        /// </summary>
        public static void Connect(ERemotingProtocol protocol = ERemotingProtocol.Http,
            ELeopardRemotingCallFormatType format = ELeopardRemotingCallFormatType.Json)
        {
            // Only the HTTP port is probed, whichever protocol is requested.
            if (!Listening(8080))
            {
                Process start = Process.Start(new ProcessStartInfo("bash",
                    Path.Combine(TestDatabase.RepoRoot, "003_SolroTiaPSIFCore/Server/start.sh")) { UseShellExecute = false });
                // Blocks until start.sh itself exits.
                start.WaitForExit();
            }
            TestDatabase.Check(LeopardConfigs.LoadConfigs());
            foreach (string config in new[] { "Leopard.Entity", "SolroTia.Entity", "PSIF.Entity" })
                TestDatabase.Check(LeopardResourceConfigs.LoadEntityConfig(config));
            // Set after LoadConfigs so they override the ini values; both the HTTP URL and the TCP
            // endpoint are filled in, so either protocol has what it needs.
            LeopardConfigs.DataConnectMode = EDataConnectMode.Remoting;
            LeopardConfigs.RemotingProtocol = protocol;
            LeopardConfigs.RemotingServerUrl = Url;
            LeopardConfigs.RemotingTcpServerIP = "127.0.0.1";
            LeopardConfigs.RemotingTcpServerPort = TcpPort;
            LeopardConfigs.RemotingFormatType = format;
            // Created last, once every remoting setting above is in place.
            TestDatabase.Check(LeopardRemotingServer.CreateDefaultInstance());
        }

        /// <summary>
        /// 测试数据用的唯一编号
        /// </summary>
        public static string NewCode(string prefix)
        {
            // Uses the first 8 hex digits of a dashless GUID, so NewCode("B") returns "B" followed
            // by 8 hex characters, 9 characters in all.
            return prefix + Guid.NewGuid().ToString("N").Substring(0, 8);
        }
    }
}
