/*
 * Represents a remoting session whose properties are all stored as entries in the inherited value
 * table rather than in fields. Both constructors stamp the creation and activity times and set
 * Status to 2; the parameterless one also generates a new GUID identifier. Setting
 * RecentlyActiveTime also moves ExpireTime to ExpireSeconds later, and a thread-static field holds
 * a session for the current thread.
 */
using System;

namespace Leopard.Remoting
{
    /// <summary>
    /// Leopard框架远程会话
    /// </summary>
    public class LeopardRemotingSession : Data.LeopardMemoryEntity
    {
        /// <summary>
        /// 构造方法
        /// </summary>
        public LeopardRemotingSession()
        {
            //同时生成会话标识
            CreateNewSessionID();
            //生成时间
            CreateTime = DateTime.Now;
            //最近活动时间
            RecentlyActiveTime = DateTime.Now;
            //状态
            Status = 2;
        }
        /// <summary>
        /// 构造方法
        /// </summary>
        /// <param name="sessionID">会话标识</param>
        public LeopardRemotingSession(string sessionID)
        {
            //生成会话标识
            SessionID = sessionID;
            //生成时间
            CreateTime = DateTime.Now;
            //最近活动时间
            RecentlyActiveTime = DateTime.Now;
            //状态
            Status = 2;
        }
        /// <summary>
        /// 表示会话过期的秒数
        /// </summary>
        public const int ExpireSeconds = 30;
        /// <summary>
        /// 会话标识
        /// </summary>
        public string SessionID
        {
            get
            {
                // Reads from the value table and returns an empty string when no "SessionID" entry
                // exists.
                return ExistValue("SessionID") ? GetValue("SessionID").ToString() : string.Empty;
            }
            set
            {
                SetValue("SessionID", value);
            }
        }
        /// <summary>
        /// 域标识
        /// </summary>
        public int DomainID
        {
            get
            {
                // Read through GetIntValue, which supplies 0 as the default.
                return GetIntValue("DomainID");
            }
            set
            {
                SetValue("DomainID", value);
            }
        }
        /// <summary>
        /// 会话状态
        /// </summary>
        public int Status
        {
            get
            {
                return GetIntValue("Status");
            }
            set
            {
                SetValue("Status", value);
            }
        }
        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime CreateTime
        {
            get
            {
                // Read with DateTime.MinValue as the default.
                return GetDateTimeValue("CreateTime");
            }
            set
            {
                SetValue("CreateTime", value);
            }
        }
        /// <summary>
        /// 最近活动时间
        /// </summary>
        public DateTime RecentlyActiveTime
        {
            get
            {
                return GetDateTimeValue("RecentlyActiveTime");
            }
            set
            {
                SetValue("RecentlyActiveTime", value);
                // The stored value is read back and ExpireTime is set 30 seconds later, so
                // activity at 10:00:00 gives an expiry of 10:00:30; this is how the constructors
                // get an ExpireTime without setting it directly.
                ExpireTime = RecentlyActiveTime.AddSeconds(ExpireSeconds);
            }
        }
        /// <summary>
        /// 过期时间
        /// </summary>
        public DateTime ExpireTime
        {
            get
            {
                return GetDateTimeValue("ExpireTime");
            }
            set
            {
                // Can be set directly, but the next RecentlyActiveTime assignment overwrites it.
                SetValue("ExpireTime", value);
            }
        }
        /// <summary>
        /// 重新生成会话标识
        /// </summary>
        public void CreateNewSessionID()
        {
            // Replaces the identifier in the value table with a new random GUID string.
            SessionID = Guid.NewGuid().ToString();
        }
        /// <summary>
        /// 线程会话
        /// </summary>
        [ThreadStatic]
        public static LeopardRemotingSession CurrentThreadSession = null;
        /// <summary>
        /// 创建会话
        /// </summary>
        /// <param name="SessionEntity">会话实体</param>
        /// <returns>结果</returns>
        public virtual Data.LeopardReturn CreateSession(Data.LeopardMemoryEntity SessionEntity)
        {
            // The base implementation ignores SessionEntity and reports success; being virtual,
            // derived sessions can replace it.
            return (Data.LeopardReturn.ReturnNewSccess());
        }
        /// <summary>
        /// 创建某类线程上下文
        /// </summary>
        /// <returns>结果</returns>
        public virtual Data.LeopardReturn CreateContext()
        {
            // Likewise returns success without doing any work in the base class.
            return (Data.LeopardReturn.ReturnNewSccess());
        }
    }
}
