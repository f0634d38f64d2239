/*
 * Defines a BaseEntity record tied to "WX_ProductSkuConfig" by x.Init in its constructor. It holds
 * a category ID, a SKU ID and a SKU name as strings, each read and written through x under its own
 * property name.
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
    public class WX_ProductSkuConfig : BaseEntity
    {
        
        public string WeiXinProductCategoryID
        {
            get { return x.GetString("WeiXinProductCategoryID"); }
            set { x.SetValue("WeiXinProductCategoryID", value); }
        }
        
        /// <summary>
        /// WX_ProductSkuValueConfig has a field of the same name.
        /// </summary>
        public string WeiXinProductSkuID
        {
            get { return x.GetString("WeiXinProductSkuID"); }
            set { x.SetValue("WeiXinProductSkuID", value); }
        }
        
        public string WeiXinProductSkuName
        {
            get { return x.GetString("WeiXinProductSkuName"); }
            set { x.SetValue("WeiXinProductSkuName", value); }
        }
        
        /// <summary>
        /// Init receives the class name.
        /// </summary>
        public WX_ProductSkuConfig()
        {
            x.Init("WX_ProductSkuConfig");
        }
    }
}
