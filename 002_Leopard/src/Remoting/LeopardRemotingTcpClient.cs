/*
 * Sends one request to the configured remoting TCP server and reads back one reply, both framed as
 * a fixed 64-byte ASCII header followed by a body whose length the header gives. The header holds
 * 20 characters of user ID, 20 of session ID, 8 of format name, 8 of encoding name and 8 of body
 * byte count. The reply's format and encoding fields decide how its body is decoded into
 * ResponseContent. Failures come back as an error LeopardReturn instead of an exception, and the
 * connection is opened and closed within the call.
 */
using System;
using System.Text;
using System.Net.Sockets;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Messaging;

using Leopard.Data;
using Leopard.Util;
using Leopard.Cache;
using Leopard.Remoting;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Leopard.Remoting
{
    public class LeopardRemotingTcpClient
    {
        public static LeopardReturn PostRequest(string UserID, string SessionID, ELeopardRemotingCallFormatType FormatType, Encoding ContentEncoding, string RequestContent, out string ResponseContent)
        {
            LeopardReturn Return = new LeopardReturn();
            int iReadBytes;

            int FIX_USERID_LENGTH = 20;
            int FIX_SESSIONID_LENGTH = 20;
            int FIX_FORMAT_LENGTH = 8;
            int FIX_ENCODING_LENGTH = 8;
            int FIX_BYTES_LENGTH = 8;

            String strValue;
            int iBytes;
            int iResponseBytes;

            ResponseContent = String.Empty;

            // The response header has the same 20+20+8+8+8 layout as the request header, so 64
            // bytes are read before the body.
            int ResponseTotalLength = FIX_USERID_LENGTH + FIX_SESSIONID_LENGTH + FIX_FORMAT_LENGTH + FIX_ENCODING_LENGTH + FIX_BYTES_LENGTH;

            byte[] bRequestContent = ContentEncoding.GetBytes(RequestContent);
            iBytes = bRequestContent.Length;
            // User and session IDs are padded and then cut to exactly 20 characters. The byte
            // count is right-aligned, so a 1500-byte body is sent as four spaces followed by
            // "1500".
            string sRequestHead = UserID.PadRight(FIX_USERID_LENGTH).Substring(0, FIX_USERID_LENGTH) +
                SessionID.PadRight(FIX_SESSIONID_LENGTH).Substring(0, FIX_SESSIONID_LENGTH) +
                FormatType.ToString().PadRight(FIX_FORMAT_LENGTH) +
                ContentEncoding.BodyName.PadRight(FIX_ENCODING_LENGTH) +
                iBytes.ToString().PadLeft(FIX_BYTES_LENGTH);
            // ASCII gives one byte per character, so header offsets equal character offsets. Any
            // non-ASCII character in an ID is sent as '?'.
            byte[] bRequestHead = Encoding.ASCII.GetBytes(sRequestHead);

            TcpClient client = null;
            NetworkStream stream = null;
            try
            {
                client = new TcpClient();
                client.Connect(LeopardConfigs.RemotingTcpServerIP, LeopardConfigs.RemotingTcpServerPort);
                stream = client.GetStream();

                // 发送请求报文头数据
                stream.Write(bRequestHead, 0, bRequestHead.Length);

                // 发送请求报文内容数据
                int iWriteBytes = 0;
                // The body goes out in slices of at most 1024 bytes. For example, 2500 bytes are
                // written as 1024, 1024 and 452.
                int iMaxWriteBytes = 1024;
                int length;
                while (iWriteBytes < iBytes)
                {
                    length = iBytes - iWriteBytes;
                    if (length > iMaxWriteBytes) length = iMaxWriteBytes;

                    stream.Write(bRequestContent, iWriteBytes, length);
                    iWriteBytes += length;
                }

                // 接受响应数据头
                byte[] bReadHead = new byte[ResponseTotalLength];
                iReadBytes = 0;
                // Read may return fewer bytes than asked for, so this loops until all 64 bytes
                // arrive. A return of 0 means the server closed the connection.
                while (iReadBytes < ResponseTotalLength)
                {
                    int iHeadBytes = stream.Read(bReadHead, iReadBytes, ResponseTotalLength - iReadBytes);
                    if (iHeadBytes == 0)
                    {
                        break;
                    }
                    iReadBytes += iHeadBytes;
                }
                if (iReadBytes < ResponseTotalLength)
                {
                    return Return.ReturnError("接收响应报文头失败");
                }

                int iIndex = 0;
                UserID = Encoding.ASCII.GetString(bReadHead, iIndex, FIX_USERID_LENGTH);
                iIndex += FIX_USERID_LENGTH;

                SessionID = Encoding.ASCII.GetString(bReadHead, iIndex, FIX_SESSIONID_LENGTH);
                iIndex += FIX_SESSIONID_LENGTH;

                strValue = Encoding.ASCII.GetString(bReadHead, iIndex, FIX_FORMAT_LENGTH);
                strValue = strValue.Trim();
                // Only "xml", in any case, selects Xml. A blank or any other value is treated as
                // Json.
                FormatType = !String.IsNullOrEmpty(strValue) && strValue.ToLower().Equals("xml") ? ELeopardRemotingCallFormatType.Xml : ELeopardRemotingCallFormatType.Json;
                iIndex += FIX_FORMAT_LENGTH;

                strValue = Encoding.ASCII.GetString(bReadHead, iIndex, FIX_ENCODING_LENGTH);
                strValue = strValue.Trim();
                // Only "utf-8" selects UTF8. Every other name, including blank, falls back to
                // Encoding.Default.
                ContentEncoding = !String.IsNullOrEmpty(strValue) && strValue.ToLower().Equals("utf-8") ? Encoding.UTF8 : Encoding.Default;
                iIndex += FIX_ENCODING_LENGTH;

                strValue = Encoding.ASCII.GetString(bReadHead, iIndex, FIX_BYTES_LENGTH);
                // Convert.ToInt32 accepts the leading padding spaces. A non-numeric count throws,
                // which ends in the catch below.
                iResponseBytes = System.Convert.ToInt32(strValue);

                int iReadedBytes = 0;
                int iMaxReadBytes = iResponseBytes;
                byte[] bResponseContent = new byte[iResponseBytes];
                while (iReadedBytes < iResponseBytes)
                {
                    // Each read asks only for the bytes still missing, so the buffer is never
                    // overrun. iMaxReadBytes tracks how many are still outstanding.
                    iReadBytes = stream.Read(bResponseContent, iReadedBytes, iMaxReadBytes);
                    if (iReadBytes == 0)
                    {
                        break;
                    }

                    iReadedBytes += iReadBytes;
                    iMaxReadBytes -= iReadBytes;
                }

                // A nonzero remainder means the stream ended before the declared body length was
                // received.
                if (iMaxReadBytes != 0)
                {
                    return Return.ReturnError("没有全部接受报文内容");
                }

                ResponseContent = ContentEncoding.GetString(bResponseContent);
            }
            catch (Exception e)
            {
                // Connect, I/O and parse failures are all reported through the returned error
                // message rather than rethrown.
                return Return.ReturnError(e.Message);
            }
            finally
            {
                // Runs on every path, including the early error returns, so the stream and the
                // socket are always closed.
                if (stream != null)
                {
                    stream.Close();
                }

                if (client != null)
                {
                    client.Close();
                }
            }
            return Return.ReturnSuccess();
        }
    }
}
