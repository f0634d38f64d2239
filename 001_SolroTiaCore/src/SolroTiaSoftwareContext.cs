/*
 * Holds the business terminal of the local machine for a session. Create first resets Terminal to
 * a new entity carrying only the domain and terminal code. It then replaces that entity with the
 * stored BSC_Terminal row when one matches both. Terminal stays as the placeholder when no code is
 * given, when no row matches or when the query fails.
 */
using System;
using Leopard.Data;

namespace SolroTia.Core
{
    /// <summary>
    /// SolroTia软件上下文类
    ///
    /// 说明：
    ///     1、在创建会话上下文时，根据终端编码载入本机业务操作终端
    ///     2、终端不存在时，终端实体保持为空(TerminalID为0)，由用户上下文提示
    /// </summary>
    public class SolroTiaSoftwareContext
    {
        /// <summary>
        /// 业务操作终端实体
        /// </summary>
        public BSC_Terminal Terminal;

        /// <summary>
        /// 构造函数
        /// </summary>
        public SolroTiaSoftwareContext()
        {
            this.Terminal = new BSC_Terminal();
        }

        #region Create

        /// <summary>
        /// 构建软件上下文
        /// </summary>
        /// <param name="DomainID">数据域ID</param>
        /// <param name="TerminalCode">终端编码</param>
        public LeopardReturn Create(int DomainID, string TerminalCode)
        {
            LeopardReturn rt = null;
            LeopardReturn Return = new LeopardReturn();

            this.Terminal = new BSC_Terminal();
            this.Terminal.DomainID = DomainID;
            // A null code is stored as an empty string; with an empty code the method returns
            // success without querying.
            this.Terminal.TerminalCode = TerminalCode ?? string.Empty;

            if (string.IsNullOrEmpty(TerminalCode))
                return Return.ReturnSuccess();

            //=====================
            //业务操作终端信息
            //=====================
            EntityQueryer Queryer = new EntityQueryer("BSC_Terminal");
            Queryer.AddFilter("DomainID", DomainID);
            Queryer.AddFilter("TerminalCode", TerminalCode);
            rt = Queryer.Query();
            if (rt.IsUnSuccess())
                return Return.ReturnError(rt, "获取终端信息失败");

            if (Queryer.EntityCount > 0)
                this.Terminal = (BSC_Terminal)Queryer.GetEntity(0);

            return Return.ReturnSuccess();
        }

        #endregion
    }
}
