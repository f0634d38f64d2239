/*
 * Defines a BaseEntity record tied to "WX_ProductPropertyConfig" by x.Init in its constructor. It
 * maps a category ID, a property ID and a property name, all held as strings and read and written
 * through x under each property's own name.
 */
using System;
using System.Text;
using Leopard.Data;

namespace SolroTia.PSIF.Core
{
    /// <summary>
    /// 微商城商品属性配置表
    /// </summary>
    [Serializable]
    public class WX_ProductPropertyConfig : BaseEntity
    {
        
        /// <summary>
        /// 微商城的商品目录
        /// </summary>

        public string WeiXinProductCategoryID
        {
            // A string ID, so category keys are compared as text.
            get { return x.GetString("WeiXinProductCategoryID"); }
            set { x.SetValue("WeiXinProductCategoryID", value); }
        }
        
        /// <summary>
        /// 属性ID
        /// </summary>

        public string WeiXinProductPropertyID
        {
            // WX_ProductPropertyValueConfig carries a field of the same name.
            get { return x.GetString("WeiXinProductPropertyID"); }
            set { x.SetValue("WeiXinProductPropertyID", value); }
        }
        
        /// <summary>
        /// 属性名
        /// </summary>

        public string WeiXinProductPropertyName
        {
            get { return x.GetString("WeiXinProductPropertyName"); }
            set { x.SetValue("WeiXinProductPropertyName", value); }
        }
        
        /// <summary>
        /// Init receives the class name.
        /// </summary>
        public WX_ProductPropertyConfig()
        {
            x.Init("WX_ProductPropertyConfig");
        }
    }
}
