/*
 * Defines a BaseEntity record tied to "WX_ReceiveMsg" by x.Init in its constructor. It holds an
 * int ID, a string message ID, sender, recipient, type, content, a received time and a status,
 * each read and written through x under its own property name.
 */
using System;
using System.Text;
using Leopard.Data;

namespace SolroTia.PSIF.Core
{
    /// <summary>
    /// 接收消息体
    /// </summary>
    [Serializable]
    public class WX_ReceiveMsg : BaseEntity
    {
        /// <summary>
        /// The int ReceiveMsgID and the string WeiXinMsgID are separate fields; nothing here links
        /// them.
        /// </summary>
        public int ReceiveMsgID
        {
            get { return x.GetInt32("ReceiveMsgID"); }
            set { x.SetValue("ReceiveMsgID", value); }
        }
        
        public string WeiXinMsgID
        {
            get { return x.GetString("WeiXinMsgID"); }
            set { x.SetValue("WeiXinMsgID", value); }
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
        
        /// <summary>
        /// Type and content are free text; no parsing of MsgContent by MsgType happens here.
        /// </summary>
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
        /// A DateTime with no time zone handling in this class.
        /// </summary>
        public DateTime ReceivedTime
        {
            get { return x.GetDateTime("ReceivedTime"); }
            set { x.SetValue("ReceivedTime", value); }
        }
        
        /// <summary>
        /// An int whose states this class does not define.
        /// </summary>
        public int Status
        {
            get { return x.GetInt32("Status"); }
            set { x.SetValue("Status", value); }
        }
        
        /// <summary>
        /// Init receives the class name.
        /// </summary>
        public WX_ReceiveMsg()
        {
            x.Init("WX_ReceiveMsg");
        }
    }
}
