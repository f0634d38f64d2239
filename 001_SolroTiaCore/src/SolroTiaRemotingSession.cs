/*
 * Sets up a remoting session for one login. CreateSession checks that the parameter is a
 * SolroTiaLoginParameter and copies its domain, operator and terminal into the session's stored
 * values. CreateContext then uses those values to build the software context and then the user
 * context. So CreateSession must run before CreateContext. The two property pairs expose the
 * stored values and the built contexts.
 */
using System;
using Leopard;
using Leopard.Data;
using Leopard.Remoting;
using Leopard.Cache;
using Leopard.Util;

namespace SolroTia.Core
{
    /// <summary>
    /// 远程数据会话类
    /// </summary>
    public class SolroTiaRemotingSession : LeopardRemotingSession
    {
        /// <summary>
        /// 软件上下文
        /// </summary>
        protected SolroTiaSoftwareContext m_SolroTiaSoftwareContext = null;

        /// <summary>
        /// 用户上下文
        /// </summary>
        protected SolroTiaUserContext m_SolroTiaUserContext = null;


        public int OperatorID
        {
            get
            {
                // Kept in the base session's value store under a string key, not in a field.
                return this.GetIntValue("OperatorID");
            }
            set
            {
                this.SetValue("OperatorID", value);
            }
        }

        public string TerminalCode
        {
            get
            {
                return this.GetStringValue("TerminalCode");
            }
            set
            {
                this.SetValue("TerminalCode", value);
            }
        }

        public SolroTiaSoftwareContext SolroTiaSoftwareContext
        {
            get
            {
                return m_SolroTiaSoftwareContext;
            }
            set
            {
                m_SolroTiaSoftwareContext = value;
            }
        }

        public SolroTiaUserContext SolroTiaUserContext
        {
            get
            {
                return m_SolroTiaUserContext;
            }
            set
            {
                m_SolroTiaUserContext = value;
            }
        }

        /// <summary>
        /// 远程数据会话构造方法(侦听方法)
        /// </summary>
        public SolroTiaRemotingSession(string sessionID)
            : base(sessionID)
        {
        }


        #region Create

        /// <summary>
        /// 创建会话
        /// </summary>
        /// <param name="SessionEntity">会话参数实体类</param>
        public override LeopardReturn CreateSession(LeopardMemoryEntity SessionEntity)
        {
            LeopardReturn Return = new LeopardReturn();

            // Any other parameter type fails before any session value is set.
            if (!(SessionEntity is SolroTiaLoginParameter))
                return Return.ReturnError("会话参数实体类型错误");

            SolroTiaLoginParameter p = SessionEntity as SolroTiaLoginParameter;

            this.DomainID = p.DomainID;
            this.OperatorID = p.OperatorID;
            this.TerminalCode = p.TerminalCode;

            return Return.ReturnSuccess();
        }

        /// <summary>
        /// 创建上下文
        /// </summary>
        public override LeopardReturn CreateContext()
        {
            LeopardReturn rt = null;
            LeopardReturn Return = new LeopardReturn();

            //=================
            //创建软件上下文
            //=================
            m_SolroTiaSoftwareContext = new SolroTiaSoftwareContext();
            // The software context is built before the user context.
            rt = m_SolroTiaSoftwareContext.Create(this.DomainID, this.TerminalCode);
            if (rt.IsUnSuccess())
                return Return.ReturnError(rt, "创建软件上下文失败");

            //=================
            //创建用户上下文
            //=================
            m_SolroTiaUserContext = new SolroTiaUserContext();
            rt = m_SolroTiaUserContext.Create(this.DomainID, this.OperatorID);
            if (rt.IsUnSuccess())
                return Return.ReturnError(rt, "创建用户上下文失败");

            // The session is marked active only after both contexts are built; an early failure
            // leaves Status and RecentlyActiveTime unchanged.
            this.Status = 1;
            this.RecentlyActiveTime = System.DateTime.Now;

            return Return.ReturnSuccess();
        }

        #endregion
    }
}
