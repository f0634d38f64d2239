/*
 * Base class for remote services; the name defaults to the runtime class name, so a subclass
 * OrderService is addressed as "OrderService".
 */
using System;

namespace Leopard.Remoting
{
    /// <summary>
    /// 远程服务基类，服务名称即类名
    /// </summary>
    [Serializable]
    public class LeopardRemotingService
    {
        /// <summary>
        /// 服务名称
        /// </summary>
        public virtual string ServiceName
        {
            get { return GetType().Name; }
        }
    }
}
