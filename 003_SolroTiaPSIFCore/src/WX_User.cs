using System;
using System.Text;
using Leopard.Data;

namespace SolroTia.PSIF.Core
{
    /// <summary>
    /// 微商城用户表
    /// </summary>
    [Serializable]
    public class WX_User : BaseEntity
    {
        
        /// <summary>
        /// 用户的标识，对当前公众号唯一
        /// </summary>
        public string WeiXinUserID
        {
            // The user is keyed by this string. The table has no local int ID.
            get { return x.GetString("WeiXinUserID"); }
            set { x.SetValue("WeiXinUserID", value); }
        }
        
        public int WeiXinUserGroupID
        {
            // Has the same name as WX_UserGroup.WeiXinUserGroupID.
            get { return x.GetInt32("WeiXinUserGroupID"); }
            set { x.SetValue("WeiXinUserGroupID", value); }
        }
        
        public int Subscribe
        {
            // Stored as an int, not a bool.
            get { return x.GetInt32("Subscribe"); }
            set { x.SetValue("Subscribe", value); }
        }

        public string NickName
        {
            get { return x.GetString("NickName"); }
            set { x.SetValue("NickName", value); }
        }
        
        public int Sex
        {
            get { return x.GetInt32("Sex"); }
            set { x.SetValue("Sex", value); }
        }
        
        public string Country
        {
            get { return x.GetString("Country"); }
            set { x.SetValue("Country", value); }
        }
        
        public string Province
        {
            get { return x.GetString("Province"); }
            set { x.SetValue("Province", value); }
        }
        
        public string City
        {
            get { return x.GetString("City"); }
            set { x.SetValue("City", value); }
        }
        
        public string Language
        {
            get { return x.GetString("Language"); }
            set { x.SetValue("Language", value); }
        }
        
        public string HeadImgUrl
        {
            get { return x.GetString("HeadImgUrl"); }
            set { x.SetValue("HeadImgUrl", value); }
        }
        
        public DateTime SubscribeTime
        {
            get { return x.GetDateTime("SubscribeTime"); }
            set { x.SetValue("SubscribeTime", value); }
        }
        
        public string UnionID
        {
            get { return x.GetString("UnionID"); }
            set { x.SetValue("UnionID", value); }
        }
        
        public string Remark
        {
            get { return x.GetString("Remark"); }
            set { x.SetValue("Remark", value); }
        }
        
        /// <summary>
        /// LastUpdateTime and UpdateStatus also appear on WX_UserGroup.
        /// </summary>
        public DateTime LastUpdateTime
        {
            get { return x.GetDateTime("LastUpdateTime"); }
            set { x.SetValue("LastUpdateTime", value); }
        }
        
        public int UpdateStatus
        {
            get { return x.GetInt32("UpdateStatus"); }
            set { x.SetValue("UpdateStatus", value); }
        }
        
        public int ReceivedMsgCount
        {
            // The three message counters are plain columns. Nothing here updates them when
            // WX_ReceiveMsg or WX_SendMsg rows change.
            get { return x.GetInt32("ReceivedMsgCount"); }
            set { x.SetValue("ReceivedMsgCount", value); }
        }
        
        public int UnreadMsgCount
        {
            get { return x.GetInt32("UnreadMsgCount"); }
            set { x.SetValue("UnreadMsgCount", value); }
        }

        public int SentMsgCount
        {
            get { return x.GetInt32("SentMsgCount"); }
            set { x.SetValue("SentMsgCount", value); }
        }
        
        public WX_User()
        {
            // Binds x to the WX_User table before any property is used.
            x.Init("WX_User");
        }
    }
}
