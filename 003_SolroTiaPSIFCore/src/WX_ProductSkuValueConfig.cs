/*
 * Defines a BaseEntity record tied to "WX_ProductSkuValueConfig" by x.Init in its constructor. It
 * holds a SKU ID, a value ID and a value name, all strings read and written through x under each
 * property's own name.
 */
using System;
using System.Text;
using Leopard.Data;

namespace SolroTia.PSIF.Core
{
    /// <summary>
    /// Serializable like the other WX_ entities.
    /// </summary>
    [Serializable]
    public class WX_ProductSkuValueConfig : BaseEntity
    {
        
        /// <summary>
        /// Same name and type as WX_ProductSkuConfig.WeiXinProductSkuID.
        /// </summary>
        public string WeiXinProductSkuID
        {
            get { return x.GetString("WeiXinProductSkuID"); }
            set { x.SetValue("WeiXinProductSkuID", value); }
        }
        
        public string WeiXinProductSkuValueID
        {
            get { return x.GetString("WeiXinProductSkuValueID"); }
            set { x.SetValue("WeiXinProductSkuValueID", value); }
        }
        
        public string WeiXinProductSkuValueName
        {
            get { return x.GetString("WeiXinProductSkuValueName"); }
            set { x.SetValue("WeiXinProductSkuValueName", value); }
        }
        
        /// <summary>
        /// Init receives the class name.
        /// </summary>
        public WX_ProductSkuValueConfig()
        {
            x.Init("WX_ProductSkuValueConfig");
        }
    }
}
