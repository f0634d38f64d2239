/*
 * Serves remote calls over TCP. Start opens a listener on every local address and starts a
 * background thread that accepts connections and hands each one to the thread pool. ServeClient
 * reads a fixed 64-byte ASCII header (user ID 20, session ID 20, format 8, encoding 8, body length
 * 8) and then exactly that many body bytes. It decodes the body and passes it to
 * RemotingServiceManager.Current.Process, then writes back a header with the same layout followed
 * by the encoded response. The connection is closed on every path, and Stop ends the accept loop
 * by stopping the listener.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Leopard.Util;

namespace Leopard.Remoting
{
    /// <summary>
    /// 远程调用TCP服务端，报文头与LeopardRemotingTcpClient相同：
    /// 用户ID(20) 会话ID(20) 格式(8) 编码(8) 字节数(8) + 报文内容
    /// </summary>
    public class LeopardRemotingTcpServer
    {
        const int FIX_USERID_LENGTH = 20;
        const int FIX_SESSIONID_LENGTH = 20;
        const int FIX_FORMAT_LENGTH = 8;
        const int FIX_ENCODING_LENGTH = 8;
        const int FIX_BYTES_LENGTH = 8;
        /// <summary>
        /// 20+20+8+8+8 = 64; every substring offset in ServeClient is derived from these widths, so
        /// changing one width moves every field after it.
        /// </summary>
        const int FIX_HEAD_LENGTH = FIX_USERID_LENGTH + FIX_SESSIONID_LENGTH + FIX_FORMAT_LENGTH + FIX_ENCODING_LENGTH + FIX_BYTES_LENGTH;

        /// <summary>
        /// 监听器
        /// </summary>
        protected TcpListener m_Listener;

        /// <summary>
        /// 在指定端口开始监听
        /// </summary>
        public void Start(int Port)
        {
            m_Listener = new TcpListener(IPAddress.Any, Port);
            m_Listener.Start();
            // AcceptTcpClient blocks, so the loop runs on its own thread; marking it background
            // keeps it from holding the process open.
            Thread thread = new Thread(AcceptClients);
            thread.IsBackground = true;
            thread.Start();
            LeopardLog.Info(string.Format("远程调用TCP服务端口[{0:D}]", Port));
        }

        /// <summary>
        /// 停止监听
        /// </summary>
        public void Stop()
        {
            // Start must have run first, since m_Listener is created there; stopping makes the
            // blocked AcceptTcpClient throw SocketException, which ends AcceptClients.
            m_Listener.Stop();
        }

        protected void AcceptClients()
        {
            try
            {
                while (true)
                {
                    TcpClient client = m_Listener.AcceptTcpClient();
                    // Each connection is served on a pool thread, so one slow client does not
                    // delay further accepts.
                    ThreadPool.QueueUserWorkItem(ServeClient, client);
                }
            }
            catch (SocketException)
            {
                //监听已停止
            }
        }

        /// <summary>
        /// 读满指定字节数
        /// </summary>
        protected static bool ReadFully(NetworkStream stream, byte[] buffer)
        {
            int read = 0;
            while (read < buffer.Length)
            {
                // Read can return fewer bytes than asked, so the loop keeps filling the rest of
                // the buffer; 0 means the peer closed before the buffer was full.
                int n = stream.Read(buffer, read, buffer.Length - read);
                if (n == 0) return false;
                read += n;
            }
            return true;
        }

        protected void ServeClient(object state)
        {
            TcpClient client = (TcpClient)state;
            try
            {
                NetworkStream stream = client.GetStream();
                byte[] head = new byte[FIX_HEAD_LENGTH];
                // A peer that disconnects before the full 64-byte header arrives is dropped
                // without a reply.
                if (!ReadFully(stream, head)) return;
                string headText = Encoding.ASCII.GetString(head);
                // The user ID is not trimmed, so it is echoed back at its original 20-character
                // width; the other fields lose their padding.
                string userID = headText.Substring(0, FIX_USERID_LENGTH);
                string sessionID = headText.Substring(FIX_USERID_LENGTH, FIX_SESSIONID_LENGTH).Trim();
                string format = headText.Substring(FIX_USERID_LENGTH + FIX_SESSIONID_LENGTH, FIX_FORMAT_LENGTH).Trim();
                // The encoding field starts at 64 - 8 - 8 = 48, right after the format field.
                string encodingName = headText.Substring(FIX_HEAD_LENGTH - FIX_BYTES_LENGTH - FIX_ENCODING_LENGTH, FIX_ENCODING_LENGTH).Trim();
                //报文内容按到达的字节读入，不按报文头声称的字节数预先分配
                int bodyLength = Convert.ToInt32(headText.Substring(FIX_HEAD_LENGTH - FIX_BYTES_LENGTH).Trim());
                // Body bytes are collected as they arrive; a length field that is not a number has
                // already thrown in Convert.ToInt32 and ends in the catch below.
                MemoryStream body = new MemoryStream();
                byte[] buffer = new byte[8192];
                while (body.Length < bodyLength)
                {
                    // Each read asks for at most 8192 bytes and never more than what remains, so
                    // nothing past the declared length is consumed; for bodyLength 10000 the reads
                    // are up to 8192 and then up to 1808.
                    int n = stream.Read(buffer, 0, (int)Math.Min(buffer.Length, bodyLength - body.Length));
                    // The peer closed before the declared body arrived, so the connection is
                    // closed with no reply.
                    if (n == 0) return;
                    body.Write(buffer, 0, n);
                }

                // Only "utf-8" in any case selects UTF-8, and any other name uses
                // Encoding.Default; likewise only "xml" selects XML, and everything else is
                // treated as JSON.
                Encoding encoding = encodingName.ToLower() == "utf-8" ? Encoding.UTF8 : Encoding.Default;
                ELeopardRemotingCallFormatType formatType = format.ToLower() == "xml" ? ELeopardRemotingCallFormatType.Xml : ELeopardRemotingCallFormatType.Json;
                string response = RemotingServiceManager.Current.Process(formatType, sessionID, encoding, encoding.GetString(body.ToArray()));

                byte[] responseBody = encoding.GetBytes(response);
                // The reply header mirrors the request layout: text fields are padded with
                // trailing spaces and the byte count is right-aligned. The format is written as
                // the enum name, the encoding as its BodyName, and the count is of encoded
                // response bytes, not characters.
                string responseHead = userID +
                    sessionID.PadRight(FIX_SESSIONID_LENGTH) +
                    formatType.ToString().PadRight(FIX_FORMAT_LENGTH) +
                    encoding.BodyName.PadRight(FIX_ENCODING_LENGTH) +
                    responseBody.Length.ToString().PadLeft(FIX_BYTES_LENGTH);
                byte[] responseHeadBytes = Encoding.ASCII.GetBytes(responseHead);
                // Header and body go out as two writes on the same stream, the header first.
                stream.Write(responseHeadBytes, 0, responseHeadBytes.Length);
                stream.Write(responseBody, 0, responseBody.Length);
            }
            catch (Exception e)
            {
                // Any failure, including bad header text or a processing error, is only logged,
                // and the client receives nothing.
                LeopardLog.Error("处理TCP远程调用失败:" + e.Message);
            }
            finally
            {
                // Runs on every path, including the early returns above, so every accepted client
                // is closed.
                client.Close();
            }
        }
    }
}
