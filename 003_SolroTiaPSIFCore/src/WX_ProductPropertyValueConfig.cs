/*
 * Defines a BaseEntity record tied to "WX_ProductPropertyValueConfig" by x.Init in its
 * constructor. It holds a property ID, a value ID and a value name, all strings read and written
 * through x under each property's own name.
 */
using System;
using System.Text;
using Leopard.Data;

namespace SolroTia.PSIF.Core
{
    /// <summary>
    /// Marked serializable like the other WX_ entities.
    /// </summary>
    [Serializable]
    public class WX_ProductPropertyValueConfig : BaseEntity
    {
        
        /// <summary>
        /// Same name and type as WX_ProductPropertyConfig.WeiXinProductPropertyID.
        /// </summary>
        public string WeiXinProductPropertyID
        {
            get { return x.GetString("WeiXinProductPropertyID"); }
            set { x.SetValue("WeiXinProductPropertyID", value); }
        }
        
        public string WeiXinProductPropertyValueID
        {
            get { return x.GetString("WeiXinProductPropertyValueID"); }
            set { x.SetValue("WeiXinProductPropertyValueID", value); }
        }
        
        public string WeiXinProductPropertyValueName
        {
            get { return x.GetString("WeiXinProductPropertyValueName"); }
            set { x.SetValue("WeiXinProductPropertyValueName", value); }
        }
        
        /// <summary>
        /// Init receives the class name.
        /// </summary>
        public WX_ProductPropertyValueConfig()
        {
            x.Init("WX_ProductPropertyValueConfig");
        }
    }
}
