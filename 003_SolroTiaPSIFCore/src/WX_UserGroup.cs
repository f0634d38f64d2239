/*
 * Defines a BaseEntity record tied to "WX_UserGroup" by x.Init in its constructor. It holds a
 * group ID and name, a user count, a last update time and an update status, each read and written
 * through x under its own property name.
 */
using System;
using System.Text;
using Leopard.Data;

namespace SolroTia.PSIF.Core
{
    /// <summary>
    /// 微商城用户组表
    /// </summary>
    [Serializable]
    public class WX_UserGroup : BaseEntity
    {
        
        /// <summary>
        /// 组ID
        /// </summary>
        public int WeiXinUserGroupID
        {
            // An int ID, unlike the string IDs in the product config records.
            get { return x.GetInt32("WeiXinUserGroupID"); }
            set { x.SetValue("WeiXinUserGroupID", value); }
        }
        
        /// <summary>
        /// 组名
        /// </summary>
        public string WeiXinUserGroupName
        {
            get { return x.GetString("WeiXinUserGroupName"); }
            set { x.SetValue("WeiXinUserGroupName", value); }
        }
        
        /// <summary>
        /// 用户数量
        /// </summary>
        public int Count
        {
            // A stored number that nothing in this class counts or keeps in step with any member
            // list.
            get { return x.GetInt32("Count"); }
            set { x.SetValue("Count", value); }
        }
        
        /// <summary>
        /// A DateTime that this class does not update on its own.
        /// </summary>
        public DateTime LastUpdateTime
        {
            get { return x.GetDateTime("LastUpdateTime"); }
            set { x.SetValue("LastUpdateTime", value); }
        }
        
        /// <summary>
        /// An int whose values are not defined in this class.
        /// </summary>
        public int UpdateStatus
        {
            get { return x.GetInt32("UpdateStatus"); }
            set { x.SetValue("UpdateStatus", value); }
        }
        
        /// <summary>
        /// Init receives the class name.
        /// </summary>
        public WX_UserGroup()
        {
            x.Init("WX_UserGroup");
        }
    }
}
