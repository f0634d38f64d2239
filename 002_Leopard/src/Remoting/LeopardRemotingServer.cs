/*
 * Keeps named client endpoints in a static table and sends service/method calls through them. Call
 * packs the request fields as XML or JSON, posts them over HTTP or a raw TCP connection, and
 * unpacks the reply. CreateInstance or CreateDefaultInstance must run before GetInstance or
 * GetDefaultInstance can return anything. UserID and SessionID are set per instance and travel
 * with each request: over HTTP as URL parameters (the session also as a cookie), over TCP in the
 * request header.
 */
using System;
using System.Collections;
using System.Text;

using Leopard;
using Leopard.Util;
using Leopard.Data;
using Leopard.Cache;

using System.Net;
using System.Net.Sockets;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Http;
using System.Runtime.Remoting.Channels.Tcp;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Messaging;

namespace Leopard.Remoting
{
    public class LeopardRemotingServer
    {
        /// <summary>
        /// Name-to-instance table shared by the whole process; an entry stays until CreateInstance
        /// replaces it under the same name.
        /// </summary>
        private static Hashtable m_Instances;

        static LeopardRemotingServer()
        {
            m_Instances = new Hashtable();
        }

        public static LeopardRemotingServer GetDefaultInstance()
        {
            return GetInstance("Default");
        }

        public static LeopardRemotingServer GetInstance(string instanceName)
        {
            // Returns null for a name that was never created, so callers must check before use.
            return m_Instances.ContainsKey(instanceName) ? m_Instances[instanceName] as LeopardRemotingServer : null;
        }

        public static LeopardReturn CreateDefaultInstance()
        {
            return CreateInstance("Default", LeopardConfigs.RemotingServerUrl, Encoding.UTF8, LeopardConfigs.RemotingFormatType);
        }

        /// <summary>
        /// Always succeeds; an existing instance of the same name is replaced, and the new one
        /// starts with an empty UserID and SessionID.
        /// </summary>
        public static LeopardReturn CreateInstance(string instanceName, string remotingUrl, Encoding defaultEncoding, ELeopardRemotingCallFormatType formatType)
        {
            LeopardReturn Return = new LeopardReturn();

            LeopardRemotingServer instance = new LeopardRemotingServer(remotingUrl, defaultEncoding, formatType);
            m_Instances[instanceName] = instance;

            return Return.ReturnSuccess();
        }

        public string RemotingUrl
        {
            get { return m_RemotingUrl; }
        }

        public string UserID
        {
            get { return m_UserID; }
            set { m_UserID = value; }
        }

        public string SessionID
        {
            get { return m_SessionID; }
            set { m_SessionID = value; }
        }

        public Encoding DefaultEncoding
        {
            get { return m_DefaultEncoding; }
        }

        public ELeopardRemotingCallFormatType FormatType
        {
            get { return m_FormatType; }
        }

        protected string m_RemotingUrl;
        protected string m_UserID = String.Empty;
        protected string m_SessionID = String.Empty;
        protected Encoding m_DefaultEncoding = Encoding.UTF8;
        protected ELeopardRemotingCallFormatType m_FormatType = ELeopardRemotingCallFormatType.Json;

        public LeopardRemotingServer(string remotingUrl, Encoding defaultEncoding, ELeopardRemotingCallFormatType formatType)
        {
            this.m_RemotingUrl = remotingUrl;
            this.m_DefaultEncoding = defaultEncoding;
            this.m_FormatType = formatType;
        }

        /// <summary>
        /// On success returns ResponseReturn as unpacked from the reply. On a packing, transport or
        /// unpacking failure it returns a local error and leaves ResponseReturn null. Any format
        /// other than Xml is treated as JSON, both when packing and when unpacking.
        /// </summary>
        public LeopardReturn Call(string ServiceName, string MethodName, ArrayList RequestFields, out LeopardReturn ResponseReturn, out ArrayList ResponseFields)
        {
            LeopardReturn InnerReturn;
            LeopardReturn Return = new LeopardReturn();

            ResponseReturn = null;
            ResponseFields = null;

            string sRequestContent = String.Empty;

            if (FormatType == ELeopardRemotingCallFormatType.Xml)
            {
                InnerReturn = LeopardRemotingXmlPacker.PackXml(DefaultEncoding, ServiceName, MethodName, null, RequestFields, out sRequestContent);
            }
            else
            {
                InnerReturn = LeopardRemotingJsonPacker.PackJson(DefaultEncoding, ServiceName, MethodName, null, RequestFields, out sRequestContent);
            }
            if (InnerReturn.IsUnSuccess())
            {
                return Return.ReturnError(InnerReturn, "打包请求报文失败");
            }

            string sResponseContent = String.Empty;

            // The transport comes from the global LeopardConfigs setting rather than from the
            // instance, so every instance uses the same protocol.
            if (LeopardConfigs.RemotingProtocol == ERemotingProtocol.Http)
            {
                CookieContainer CookieContainer = null;
                // A session cookie is sent only when SessionID is set; it is scoped to RemotingUrl
                // so that the cookie container attaches it to the post.
                if (!String.IsNullOrEmpty(SessionID))
                {
                    CookieContainer = new CookieContainer();
                    CookieContainer.Add(new Uri(this.RemotingUrl), new Cookie("ASP.NET_SessionId", SessionID));
                }

                string sRequestUrl = GetRequestUrl(sRequestContent);

                InnerReturn = HttpUtil.PostHttpRequest(sRequestUrl, sRequestContent, DefaultEncoding, "text/xml", CookieContainer, 0, out sResponseContent);
                if (InnerReturn.IsUnSuccess())
                {
                    return Return.ReturnError(InnerReturn, "提交HTTP请求失败");
                }
            }
            else
            {
                // UserID and SessionID are passed by value, so the values carried back in the TCP
                // reply header do not update this instance.
                InnerReturn = LeopardRemotingTcpClient.PostRequest(UserID, SessionID, FormatType, DefaultEncoding, sRequestContent, out sResponseContent);
                if (InnerReturn.IsUnSuccess())
                {
                    return Return.ReturnError(InnerReturn, "提交HTTP请求失败");
                }
            }

            if (FormatType == ELeopardRemotingCallFormatType.Xml)
            {
                // Unpacking writes into the ServiceName and MethodName parameters, which are
                // locals here, so the caller never sees the names the server echoes.
                InnerReturn = LeopardRemotingXmlPacker.UnpackXml(sResponseContent, out ServiceName, out MethodName, out ResponseReturn, out ResponseFields);
            }
            else
            {
                InnerReturn = LeopardRemotingJsonPacker.UnpackJson(sResponseContent, out ServiceName, out MethodName, out ResponseReturn, out ResponseFields);
            }
            if (InnerReturn.IsUnSuccess())
            {
                // Cleared so that a partly filled response is not handed back alongside the error.
                ResponseReturn = null;
                return Return.ReturnError(InnerReturn, "解包响应报文失败");
            }

            return ResponseReturn;
        }

        /// <summary>
        /// Builds the query string with Format always first, then UserID and SessionID only when
        /// non-empty, in that order. For format Json, UserID "u1" and no session, the result is
        /// RemotingUrl + "?Format=Json&amp;UserID=u1".
        /// </summary>
        public string GetRequestUrl(string RequestContent)
        {
            string sParameters = string.Empty;

            sParameters += string.Format("Format={0:S}", FormatType.ToString());

            if (!string.IsNullOrEmpty(UserID))
            {
                if (!string.IsNullOrEmpty(sParameters)) sParameters += "&";
                sParameters += string.Format("UserID={0:S}", UserID);
            }

            if (!string.IsNullOrEmpty(SessionID))
            {
                if (!string.IsNullOrEmpty(sParameters)) sParameters += "&";
                sParameters += string.Format("SessionID={0:S}", SessionID);
            }

            string sRequesrUrl = RemotingUrl;
            if (!string.IsNullOrEmpty(sParameters))
            {
                sRequesrUrl += "?" + sParameters;
            }

            return sRequesrUrl;
        }
    }
}
