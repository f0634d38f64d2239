/*
 * Defines a BaseEntity record whose constructor calls x.Init with "WX_ExpressTemplate". Every
 * property reads through x.GetInt32 or x.GetString and writes through x.SetValue, using a key
 * spelled the same as the property, so renaming a property without its key string splits the two
 * apart.
 */
using System;
using System.Text;
using Leopard.Data;

namespace SolroTia.PSIF.Core
{
    /// <summary>
    /// 微商城商品运费模版表
    /// </summary>
    [Serializable]
    public class WX_ExpressTemplate : BaseEntity
    {
        
        /// <summary>
        /// 关系模块ID
        /// </summary>
        public int ExpressTemplateID
        {
            // Kept as a separate int from WeiXinExpressTemplateID; this class never copies one
            // into the other.
            get { return x.GetInt32("ExpressTemplateID"); }
            set { x.SetValue("ExpressTemplateID", value); }
        }
        
        /// <summary>
        /// 在微商城的模版ID
        /// </summary>
        public int WeiXinExpressTemplateID
        {
            get { return x.GetInt32("WeiXinExpressTemplateID"); }
            set { x.SetValue("WeiXinExpressTemplateID", value); }
        }
        
        /// <summary>
        /// 微商城的模版名称
        /// </summary>
        public string WeiXinExpressTemplateName
        {
            get { return x.GetString("WeiXinExpressTemplateName"); }
            set { x.SetValue("WeiXinExpressTemplateName", value); }
        }
        
        /// <summary>
        /// A plain int with no range or named values given in this class.
        /// </summary>
        public int Assumer
        {
            get { return x.GetInt32("Assumer"); }
            set { x.SetValue("Assumer", value); }
        }
        
        /// <summary>
        /// Also an unconstrained int; any meaning for its values lives outside this class.
        /// </summary>
        public int Valuation
        {
            get { return x.GetInt32("Valuation"); }
            set { x.SetValue("Valuation", value); }
        }
        
        public int Status
        {
            get { return x.GetInt32("Status"); }
            set { x.SetValue("Status", value); }
        }
        
        /// <summary>
        /// Init runs in the constructor, so every instance is tagged with its name before any
        /// property is touched.
        /// </summary>
        public WX_ExpressTemplate()
        {
            x.Init("WX_ExpressTemplate");
        }
    }
}
