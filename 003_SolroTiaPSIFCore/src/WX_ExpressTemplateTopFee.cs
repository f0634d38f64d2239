/*
 * Defines a BaseEntity record tied to "WX_ExpressTemplateTopFee" by x.Init in its constructor,
 * with each property read and written through x under its own name. A row carries one fee rule: a
 * charging type, a first-unit standard and fee, an increment standard and fee, and a destination
 * given as country, province and city text. The class only stores these values; no fee is worked
 * out here.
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
    public class WX_ExpressTemplateTopFee : BaseEntity
    {
        
        /// <summary>
        /// 关系模块ID
        /// </summary>
        public int ExpressTemplateTopFeeID
        {
            get { return x.GetInt32("ExpressTemplateTopFeeID"); }
            set { x.SetValue("ExpressTemplateTopFeeID", value); }
        }
        
        /// <summary>
        /// 关系模块ID
        /// </summary>
        public int ExpressTemplateID
        {
            // Only the name matches WX_ExpressTemplate.ExpressTemplateID; nothing in this class
            // checks that such a template exists.
            get { return x.GetInt32("ExpressTemplateID"); }
            set { x.SetValue("ExpressTemplateID", value); }
        }
        
        /// <summary>
        /// 快递类型,第一项为平邮，第二项为快递，第三项为ems。
        /// </summary>
        public string ExpressType
        {
            // A single string, so a list of delivery types is packed into its text, and no
            // splitting or checking of it happens here.
            get { return x.GetString("ExpressType"); }
            set { x.SetValue("ExpressType", value); }
        }
        
        /// <summary>
        /// 计费类型。0：按件数  1：按重量 2：按体积
        /// </summary>
        public int TopFeeType
        {
            // Stored as a bare int; values outside the ones listed above are accepted unchanged.
            get { return x.GetInt32("TopFeeType"); }
            set { x.SetValue("TopFeeType", value); }
        }
        
        /// <summary>
        /// 首件(重)标准 件数默认为整数，重量有 g,kg 两种单位， 体积有立方厘米   
        /// </summary>
        public int StartStandards
        {
            // Held as an int, so a weight or volume standard cannot carry a fractional part and
            // must be given in whole units.
            get { return x.GetInt32("StartStandards"); }
            set { x.SetValue("StartStandards", value); }
        }
        
        /// <summary>
        /// 对于首件(重)标准的金额，与start_standards相同, 单位为分。 
        /// </summary>
        public int StartFees
        {
            // An int, matching the whole cent amounts the comment above describes; no conversion
            // happens in this class.
            get { return x.GetInt32("StartFees"); }
            set { x.SetValue("StartFees", value); }
        }
        
        /// <summary>
        /// 递增件(重)标准 
        /// </summary>
        public int AddStandards
        {
            get { return x.GetInt32("AddStandards"); }
            set { x.SetValue("AddStandards", value); }
        }
        
        /// <summary>
        /// 对于递增标准的金额 与 add_standards相同， 单位为分。
        /// </summary>
        public int AddFees
        {
            // Like StartFees, a whole int amount that is stored exactly as set.
            get { return x.GetInt32("AddFees"); }
            set { x.SetValue("AddFees", value); }
        }
        
        /// <summary>
        /// 目的国家。这里为“中国”
        /// </summary>
        public string DestCountry
        {
            // Destination fields are free text, so matching against an address depends on exact
            // spelling.
            get { return x.GetString("DestCountry"); }
            set { x.SetValue("DestCountry", value); }
        }
        
        /// <summary>
        /// 目的省。中文名
        /// </summary>
        public string DestProvince
        {
            get { return x.GetString("DestProvince"); }
            set { x.SetValue("DestProvince", value); }
        }
        
        /// <summary>
        /// 目的市。中文名
        /// </summary>
        public string DestCity
        {
            get { return x.GetString("DestCity"); }
            set { x.SetValue("DestCity", value); }
        }
        
        /// <summary>
        /// Init receives the class name as its argument.
        /// </summary>
        public WX_ExpressTemplateTopFee()
        {
            x.Init("WX_ExpressTemplateTopFee");
        }
    }
}
