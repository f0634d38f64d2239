/*
 * Sends HTTP POST requests with HttpWebRequest and returns the body as text together with a
 * LeopardReturn status. The three shorter overloads all forward to the seven-argument one, filling
 * in no cookies, no content type or no timeout as needed. One of them first builds a query string
 * from a Hashtable. Network and HTTP failures become error results rather than exceptions, and
 * response stays empty in that case.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Collections;

using Leopard.Data;

namespace Leopard.Util
{
    /// <summary>
    /// HTTP请求工具
    /// </summary>
    public class HttpUtil
    {
        /// <summary>
        /// 默认内容类型
        /// </summary>
        private const string DefaultContentType = "application/x-www-form-urlencoded";

        /// <summary>
        /// 提交HTTP POST请求
        /// </summary>
        /// <param name="url">请求地址</param>
        /// <param name="content">请求内容</param>
        /// <param name="encoding">内容编码</param>
        /// <param name="contentType">内容类型,为空时application/x-www-form-urlencoded</param>
        /// <param name="response">响应内容</param>
        /// <returns>操作结果</returns>
        public static LeopardReturn PostHttpRequest(string url, string content, Encoding encoding, string contentType, ref string response)
        {
            // The out result is received into a local and copied back so that callers holding a
            // ref variable can use this overload. On failure the ref variable becomes empty.
            string responseContent;
            LeopardReturn ret = PostHttpRequest(url, content, encoding, contentType, null, 0, out responseContent);
            response = responseContent;
            return ret;
        }

        /// <summary>
        /// 提交HTTP POST请求
        /// </summary>
        /// <param name="url">请求地址</param>
        /// <param name="content">请求内容</param>
        /// <param name="encoding">内容编码</param>
        /// <param name="cookieContainer">Cookie容器,可为null</param>
        /// <param name="response">响应内容</param>
        /// <returns>操作结果</returns>
        public static LeopardReturn PostHttpRequest(string url, string content, Encoding encoding, CookieContainer cookieContainer, out string response)
        {
            // Cookies set by the server are stored into the container, so reusing it across calls
            // keeps a session.
            return PostHttpRequest(url, content, encoding, null, cookieContainer, 0, out response);
        }

        /// <summary>
        /// 提交HTTP POST请求,参数表以key=value&amp;...追加到地址的查询串(值按原样拼接,需要编码的由调用者编码)
        /// </summary>
        /// <param name="url">请求地址</param>
        /// <param name="parameters">查询参数表</param>
        /// <param name="content">请求内容</param>
        /// <param name="encoding">内容编码</param>
        /// <param name="contentType">内容类型,为空时application/x-www-form-urlencoded</param>
        /// <param name="response">响应内容</param>
        /// <returns>操作结果</returns>
        public static LeopardReturn PostHttpRequest(string url, Hashtable parameters, string content, Encoding encoding, string contentType, out string response)
        {
            StringBuilder query = new StringBuilder();
            if (parameters != null)
            {
                // Hashtable enumeration order is unspecified, so the order of pairs in the query
                // string cannot be relied on. A null value yields 'key=' because Convert.ToString
                // returns an empty string for it.
                foreach (DictionaryEntry entry in parameters)
                {
                    if (query.Length > 0) query.Append('&');
                    query.Append(Convert.ToString(entry.Key));
                    query.Append('=');
                    query.Append(Convert.ToString(entry.Value));
                }
            }

            string requestUrl = url ?? string.Empty;
            if (query.Length > 0)
            {
                // Example: pairs a=1 and b=2 with a url that already holds '?' append '&a=1&b=2'
                // in some order; otherwise '?a=1&b=2' is appended.
                requestUrl += (requestUrl.IndexOf('?') >= 0 ? "&" : "?") + query.ToString();
            }

            return PostHttpRequest(requestUrl, content, encoding, contentType, null, 0, out response);
        }

        /// <summary>
        /// 提交HTTP POST请求
        /// </summary>
        /// <param name="url">请求地址</param>
        /// <param name="content">请求内容</param>
        /// <param name="encoding">内容及响应编码</param>
        /// <param name="contentType">内容类型,为空时application/x-www-form-urlencoded</param>
        /// <param name="cookieContainer">Cookie容器,可为null</param>
        /// <param name="timeout">超时毫秒数,0为默认</param>
        /// <param name="response">响应内容</param>
        /// <returns>操作结果</returns>
        public static LeopardReturn PostHttpRequest(string url, string content, Encoding encoding, string contentType, CookieContainer cookieContainer, int timeout, out string response)
        {
            LeopardReturn ret = new LeopardReturn();
            response = string.Empty;

            if (string.IsNullOrEmpty(url))
                return ret.ReturnError("HTTP请求地址为空");

            // The same encoding both encodes the request body and decodes the response; the
            // charset the server declares is not consulted.
            if (encoding == null)
                encoding = Encoding.UTF8;

            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
                request.Method = "POST";
                request.ContentType = string.IsNullOrEmpty(contentType) ? DefaultContentType : contentType;
                if (cookieContainer != null)
                    request.CookieContainer = cookieContainer;
                // Zero or a negative value leaves HttpWebRequest's default timeouts. A positive
                // value caps both the wait for the response and each stream read or write.
                if (timeout > 0)
                {
                    request.Timeout = timeout;
                    request.ReadWriteTimeout = timeout;
                }

                byte[] data = encoding.GetBytes(content ?? string.Empty);
                // ContentLength is the byte count after encoding, not the character count: one CJK
                // character in UTF-8 counts as 3 bytes.
                request.ContentLength = data.Length;
                // Disposing the request stream before GetResponse completes the body upload.
                using (Stream requestStream = request.GetRequestStream())
                {
                    requestStream.Write(data, 0, data.Length);
                }

                using (HttpWebResponse httpResponse = (HttpWebResponse)request.GetResponse())
                using (StreamReader reader = new StreamReader(httpResponse.GetResponseStream(), encoding))
                {
                    response = reader.ReadToEnd();
                }
            }
            catch (WebException e)
            {
                // A response inside the WebException means the server answered with an error
                // status. Its numeric code goes into the message, and the response is closed to
                // release the connection. Without a response, as on a timeout or name resolution
                // failure, only the exception message is reported.
                HttpWebResponse errorResponse = e.Response as HttpWebResponse;
                if (errorResponse != null)
                {
                    string err = string.Format("HTTP请求[{0:S}]失败,状态[{1:D}],{2:S}", url, (int)errorResponse.StatusCode, e.Message);
                    errorResponse.Close();
                    return ret.ReturnError(err);
                }
                return ret.ReturnError(string.Format("HTTP请求[{0:S}]失败,{1:S}", url, e.Message));
            }
            catch (Exception e)
            {
                return ret.ReturnError(string.Format("HTTP请求[{0:S}]失败,{1:S}", url, e.Message));
            }

            return ret.ReturnSuccess();
        }
    }
}
