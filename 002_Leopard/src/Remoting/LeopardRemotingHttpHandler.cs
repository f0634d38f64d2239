/*
 * Serves remote calls over HTTP: reads the Format and SessionID query values and the whole request
 * body as UTF-8, then hands them to RemotingServiceManager.Current.Process and writes the packed
 * reply back as UTF-8.
 */
using System.IO;
using System.Text;
using System.Web;
using System.Web.SessionState;

namespace Leopard.Remoting
{
    /// <summary>
    /// 远程调用HTTP处理器(LeopardConfigs.RemotingServerUrl指向它)：
    /// 查询串带 Format、UserID、SessionID，报文体为打包的请求
    /// </summary>
    public class LeopardRemotingHttpHandler : IHttpHandler, IRequiresSessionState
    {
        public bool IsReusable
        {
            // The handler keeps no per-request fields, so one instance can serve many requests.
            get { return true; }
        }

        public void ProcessRequest(HttpContext context)
        {
            string format = context.Request.QueryString["Format"];
            string sessionID = context.Request.QueryString["SessionID"];
            // Only an exact, case-sensitive "Xml" selects XML; any other value, or a missing
            // Format, falls back to JSON.
            ELeopardRemotingCallFormatType formatType = format == ELeopardRemotingCallFormatType.Xml.ToString()
                ? ELeopardRemotingCallFormatType.Xml : ELeopardRemotingCallFormatType.Json;
            string requestContent;
            using (StreamReader reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
            {
                requestContent = reader.ReadToEnd();
            }
            string responseContent = RemotingServiceManager.Current.Process(formatType, sessionID, Encoding.UTF8, requestContent);
            context.Response.ContentType = "text/xml";
            context.Response.ContentEncoding = Encoding.UTF8;
            context.Response.Write(responseContent);
        }
    }
}
