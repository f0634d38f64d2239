/*
 * Carries login data as named values in the LeopardMemoryEntity base, and the same object is
 * handed on to session creation. Each property reads or writes one key of the same name.
 */
using Leopard.Data;

namespace SolroTia.Core
{
    /// <summary>
    /// SolroTia登录参数(同时作为创建会话的参数实体)
    /// </summary>
    public class SolroTiaLoginParameter : LeopardMemoryEntity
    {
        /// <summary>
        /// 数据域ID
        /// </summary>
        public int DomainID
        {
            get
            {
                return this.GetIntValue("DomainID");
            }
            set
            {
                this.SetValue("DomainID", value);
            }
        }

        /// <summary>
        /// 登录名(操作员编号)
        /// </summary>
        public string LoginName
        {
            get
            {
                // LoginName and LoginPassword are plain string values under their own keys;
                // nothing in this class checks or transforms them.
                return this.GetStringValue("LoginName");
            }
            set
            {
                this.SetValue("LoginName", value);
            }
        }

        /// <summary>
        /// 登录密码
        /// </summary>
        public string LoginPassword
        {
            get
            {
                return this.GetStringValue("LoginPassword");
            }
            set
            {
                this.SetValue("LoginPassword", value);
            }
        }

        /// <summary>
        /// 操作员ID(登录成功后填入)
        /// </summary>
        public int OperatorID
        {
            get
            {
                // Outside a web request SolroTiaSession.CreateSession turns this value into the
                // session ID, e.g. operator 42 gives session "42", so it must be set before that
                // call.
                return this.GetIntValue("OperatorID");
            }
            set
            {
                this.SetValue("OperatorID", value);
            }
        }

        /// <summary>
        /// 终端编码
        /// </summary>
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
    }
}
