/*
 * Defines a BaseEntity record tied to "WX_SendMsg" by x.Init in its constructor. It holds an int
 * ID, sender, recipient, type, content, creation and sent times, and a status, each read and
 * written through x under its own property name.
 */
using System;
using System.Text;
using Leopard.Data;

namespace SolroTia.PSIF.Core
{
    /// <summary>
    /// 发送消息体
    /// </summary>
    [Serializable]
    public class WX_SendMsg : BaseEntity
    {
        
        /// <summary>
        /// Unlike WX_ReceiveMsg, there is no separate string message ID.
        /// </summary>
        public int SendMsgID
        {
            get { return x.GetInt32("SendMsgID"); }
            set { x.SetValue("SendMsgID", value); }
        }
        
        public string FromUser
        {
            get { return x.GetString("FromUser"); }
            set { x.SetValue("FromUser", value); }
        }
        
        public string ToUser
        {
            get { return x.GetString("ToUser"); }
            set { x.SetValue("ToUser", value); }
        }
        
        public string MsgType
        {
            get { return x.GetString("MsgType"); }
            set { x.SetValue("MsgType", value); }
        }
        
        public string MsgContent
        {
            get { return x.GetString("MsgContent"); }
            set { x.SetValue("MsgContent", value); }
        }
        
        /// <summary>
        /// CreateTime and SentTime are independent fields; the class never sets either or checks
        /// that one follows the other.
        /// </summary>
        public DateTime CreateTime
        {
            get { return x.GetDateTime("CreateTime"); }
            set { x.SetValue("CreateTime", value); }
        }
        
        public DateTime SentTime
        {
            get { return x.GetDateTime("SentTime"); }
            set { x.SetValue("SentTime", value); }
        }
        
        /// <summary>
        /// A bare int; nothing here ties it to SentTime being set.
        /// </summary>
        public int Status
        {
            get { return x.GetInt32("Status"); }
            set { x.SetValue("Status", value); }
        }
        
        /// <summary>
        /// Init receives the class name.
        /// </summary>
        public WX_SendMsg()
        {
            x.Init("WX_SendMsg");
        }
    }
}
