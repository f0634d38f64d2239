/*
 * Receives length-framed XML messages over one long-lived TCP connection and hands their fields to
 * registered forms. StartClient checks a config flag and starts a connect thread, which reads the
 * server address and port from config, connects, wraps the stream in a StreamReader and starts the
 * read thread. The read thread loops: it reads a 4-character header giving the body length, reads
 * the body and passes it to ProcessMessage. ProcessMessage parses the XML and gives one Hashtable
 * to each form in a snapshot of the observer list, which UI callers change under a lock on the
 * list. CloseClient releases the read thread, stream and socket, and the read thread calls it
 * itself when framing fails.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Collections;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using Leopard.Cache;
using Leopard.Util;
using Leopard.WinForms.Base;

namespace SolroTia.PSIF.Core.WeiXin
{
    /// <summary>
    /// 微信消息接收客户端（与微信消息客户端保持一直长连接接收TCP消息，操作型1）
    /// </summary>
    public class WeiXinMessageReceiveClient
    {
        /// <summary>
        /// Created by the connect thread once the connection succeeds, and aborted by CloseClient
        /// unless CloseClient is running on this same thread.
        /// </summary>
        private Thread m_WeiXinMessageReadThread;
        /// <summary>
        /// The connection objects are assigned on the connect thread, read on the read thread and
        /// cleared by CloseClient.
        /// </summary>
        private TcpClient m_WeiXinMessageTcpClient;
        private NetworkStream m_WeiXinMessageNetworkStream;
        private StreamReader m_WeiXinMessageStreamReader;  
        /// <summary>
        /// Holds BaseLeopardForm observers and also serves as the lock for every access to the
        /// list.
        /// </summary>
        private ArrayList m_ObserverList;

        public WeiXinMessageReceiveClient()
        {
            m_ObserverList = new ArrayList();
        }

        /// <summary>
        /// 追加观察者
        /// </summary>
        /// <param name="Observer">观察</param>
        public void AddObserver(BaseLeopardForm Observer)
        {
            // Locked because the read thread copies this list in ProcessMessage while forms may be
            // adding or removing themselves.
            lock (m_ObserverList)
            {
                // Duplicates are ignored, so a form added twice is still notified only once per
                // message.
                if(m_ObserverList.Contains(Observer) == false)
                {
                    m_ObserverList.Add(Observer);
                }
            }
        }

        /// <summary>
        /// 移除观察者
        /// </summary>
        /// <param name="Observer">观察</param>
        public void RemoveObserver(BaseLeopardForm Observer)
        {
            lock (m_ObserverList)
            {
                if (m_ObserverList.Contains(Observer))
                {
                    m_ObserverList.Remove(Observer);
                }
            }
        }

        /// <summary>
        /// 启用消息客户端
        /// <para>(1)首先检查该客户端是否已配置启动微信消息客户端</para>
        /// <para>(2)建立与消息服务端的TCP连接（长连接）</para>
        /// </summary>
        public void StartClient()
        {
            string IsEnable = LeopardConfigs.ReadClientConfigValue("WeiXin", "MessageClientEnable");
            LeopardLog.Info(string.Format("获取消息客户端是否启用[{0:S}]", IsEnable));
            // Case-insensitive match, so "True" or "TRUE" enables the client, and any other value
            // returns without connecting.
            if (IsEnable.ToLower().Equals("true") == false)  // 不启用微信消息客户端
            {
                return;
            }
            // Connecting on its own thread keeps the blocking Connect call off the caller's
            // thread.
            Thread messageConnectThread = new Thread(ConnectWeiXinMessageServerThread);
            messageConnectThread.Start();
        }

        /// <summary>
        /// 启动消息客户端连接线程
        /// <para>(1)获取消息服务端IP地址、端口</para>
        /// <para>(2)连接消息服务端</para>
        /// <para>(3)连接成功后启动TCP读监听线程，用于接收服务端消息</para>
        /// </summary>
        public void ConnectWeiXinMessageServerThread()
        {
            // A bad IP, a non-numeric port or a refused connection lands in the catch below, and
            // the read thread is then never started. There is no retry.
            try
            {
                // 获取消息服务端IP
                string messageServerIP = LeopardConfigs.ReadClientConfigValue("WeiXin", "MessageServerIP");
                LeopardLog.Info(string.Format("获取消息服务端地址配置[{0:S}]", messageServerIP));
                string messageServerPortStr = LeopardConfigs.ReadClientConfigValue("WeiXin", "MessageServerPort");
                int messageServerPort = Convert.ToInt32(messageServerPortStr);
                LeopardLog.Info(string.Format("获取消息服务端端口配置[{0:D}]", messageServerPort));
                //连接消息服务端
                IPEndPoint iPEndPoint = new IPEndPoint(IPAddress.Parse(messageServerIP), messageServerPort);
                m_WeiXinMessageTcpClient = new TcpClient();
                m_WeiXinMessageTcpClient.Connect(iPEndPoint);
                LeopardLog.Info("连接服务端成功");
                m_WeiXinMessageNetworkStream = m_WeiXinMessageTcpClient.GetStream();
                // StreamReader(Stream) decodes as UTF-8 by default, so the header and body lengths
                // below count decoded characters, not bytes.
                m_WeiXinMessageStreamReader = new StreamReader(m_WeiXinMessageNetworkStream);
                m_WeiXinMessageReadThread = new Thread(TcpDataReadThread);
                m_WeiXinMessageReadThread.Start();
            }
            catch (Exception exception)
            {
                System.Windows.Forms.MessageBox.Show("连接微信消息服务端失败");
                LeopardLog.Error(exception.Message); 
            }
        }

        /// <summary>
        /// 启动TCP读线程
        /// <para>(1)等待读取服务端发送的TCP数据</para>
        /// </summary>
        public void TcpDataReadThread()
        {
            try
            {
                while (true)
                {
                    // 接收报文头
                    char[] readBuffer = new char[4];
                    // ReadBlock blocks until 4 characters arrive or the stream ends, so a short
                    // count means the server closed the connection.
                    int readLen = m_WeiXinMessageStreamReader.ReadBlock(readBuffer , 0, 4);
                    if (readLen != 4)
                    {
                        LeopardLog.Error(string.Format("接受报文头的长度不正确，期望接受长度[4],实际接受长度[{0:D}]", readLen));
                        break;
                    }
                    string headData = new string(readBuffer, 0, 4);
                    // 检查报文长度是否与真实的报文长度一致                
                    int messageLen;
                    // The header text becomes the body length with 0 as the fallback. A result of
                    // 0, whether from a bad header or a literal zero, ends the loop.
                    ConvertUtil.SafeToInt32(headData, out messageLen, 0);
                    if (messageLen == 0) 
                    {
                        LeopardLog.Error(string.Format("接受报文头[{0:S}]错误", headData));
                        break;
                    }
                    //读取报文体
                    readBuffer = new char[messageLen + 1];
                    readLen = m_WeiXinMessageStreamReader.ReadBlock(readBuffer, 0, messageLen);
                    if (readLen != messageLen)
                    {
                        LeopardLog.Error(string.Format("接受内容的长度不正确，期望接受长度[{0:D}],实际接受长度[{1:D}]", messageLen,readLen));
                        break;
                    }
                    string message = new string(readBuffer, 0, messageLen);
                    LeopardLog.Info("接收到TCP数据:" + message);
                    // 消息处理
                    ProcessMessage(message);
                }
            }
            catch (IOException exception)
            {
                // 关闭客户端时读线程被中止，读操作抛出异常
                LeopardLog.Info(exception.Message);
                // Returns without calling CloseClient, so the teardown is not run a second time
                // from this thread.
                return;
            }
            // 关闭客户端
            CloseClient();
        }

        /// <summary>
        /// Reads six child elements of the root xml element. If any one is missing, it logs that
        /// element's name and drops the message without notifying anyone.
        /// </summary>
        private void ProcessMessage(string MessageXml)
        {
            // 报文解析
            XmlDocument xmlDoc = new XmlDocument();
            // With no resolver, external DTDs or entities referenced by the message are not
            // fetched.
            xmlDoc.XmlResolver = null;
            // A parse failure is swallowed and the document stays empty, so the FromUserName
            // lookup returns null and the message is dropped with that error.
            try
            {
                xmlDoc.LoadXml(MessageXml);
            }
            catch (Exception)
            { 
            }
            /*
            <xml> 
                <ToUserName><![CDATA[toUser]]></ToUserName> 
                <FromUserName><![CDATA[fromUser]]></FromUserName> 
                <CreateTime>1348831860</CreateTime> 
                <MsgType><![CDATA[text]]></MsgType> 
                <Content><![CDATA[this is a test]]></Content> 
                <MsgId>1234567890123456</MsgId> 
            </xml>   
            */
            XmlElement xmlElement = (XmlElement)xmlDoc.SelectSingleNode("xml/FromUserName");
            if (xmlElement == null)
            {
                LeopardLog.Error("请求报文元素[FromUserName]不存在");
                return;
            }
            string FromUserName = xmlElement.InnerText ;

            xmlElement = (XmlElement)xmlDoc.SelectSingleNode("xml/ToUserName");
            if (xmlElement == null)
            {
                LeopardLog.Error("请求报文元素[ToUserName]不存在");
                return;
            }
            string ToUserName = xmlElement.InnerText;

            xmlElement = (XmlElement)xmlDoc.SelectSingleNode("xml/CreateTime");
            if (xmlElement == null)
            {
                LeopardLog.Error("请求报文元素[CreateTime]不存在");
                return;
            }
            string CreateTimeStr = xmlElement.InnerText;
            // CreateTime is taken as seconds, for example 1348831860, which is multiplied by 1000
            // to give 1348831860000 milliseconds for GetDateTimeFromJavaTicks.
            Int64 CreateTimeInt64 = Convert.ToInt64(CreateTimeStr);
            DateTime CreateTime = DateTimeUtil.GetDateTimeFromJavaTicks(CreateTimeInt64 * 1000);
            xmlElement = (XmlElement)xmlDoc.SelectSingleNode("xml/MsgType");
            if (xmlElement == null)
            {
                LeopardLog.Error("请求报文元素[MsgType]不存在");
                return;
            }
            string MsgType = xmlElement.InnerText;

            xmlElement = (XmlElement)xmlDoc.SelectSingleNode("xml/Content");
            if (xmlElement == null)
            {
                LeopardLog.Error("请求报文元素[Content]不存在");
                return;
            }
            string Content = xmlElement.InnerText;

            xmlElement = (XmlElement)xmlDoc.SelectSingleNode("xml/MsgId");
            if (xmlElement == null)
            {
                LeopardLog.Error("请求报文元素[MsgId]不存在");
                return;
            }
            string MsgId = xmlElement.InnerText;
            // Keys match the element names. CreateTime is stored as a DateTime and the rest as
            // strings, and the same table instance goes to every observer.
            Hashtable UIParamter = new Hashtable();
            UIParamter["FromUserName"] = FromUserName;
            UIParamter["ToUserName"] = ToUserName;
            UIParamter["CreateTime"] = CreateTime;
            UIParamter["MsgType"] = MsgType;
            UIParamter["Content"] = Content;
            UIParamter["MsgId"] = MsgId;
            object[] observers;
            // Copying under the lock lets forms register or unregister during delivery, and keeps
            // InvokeSendThreadMessage calls outside the lock.
            lock (m_ObserverList)
            {
                observers = m_ObserverList.ToArray();
            }
            foreach (BaseLeopardForm Observer in observers)
            {
                Observer.InvokeSendThreadMessage(0, UIParamter);
            }
        }

        /// <summary>
        /// 关闭微信消息客户端
        /// <para>(1)关闭TCP读线程</para>
        /// <para>(2)关闭数据流</para>
        /// <para>(3)关闭TCP流</para>
        /// </summary>
        public void CloseClient()
        {
            // When CloseClient is called from the read thread after a framing error, Abort is
            // skipped, because aborting the current thread would stop it before the stream and
            // socket are closed.
            if (m_WeiXinMessageReadThread != null && m_WeiXinMessageReadThread.IsAlive
                && m_WeiXinMessageReadThread != Thread.CurrentThread)
            {
                m_WeiXinMessageReadThread.Abort();
            }
            if (m_WeiXinMessageNetworkStream != null)
            {
                // The field is nulled so a repeated CloseClient call skips the stream.
                m_WeiXinMessageNetworkStream.Close();
                m_WeiXinMessageNetworkStream = null;
            }
            // The client is closed and nulled only while it still reports Connected.
            if (m_WeiXinMessageTcpClient != null && m_WeiXinMessageTcpClient.Connected)
            {
                m_WeiXinMessageTcpClient.Close();
                m_WeiXinMessageTcpClient = null;
            }
        }

    }
}
