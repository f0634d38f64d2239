/*
 * Defines a BaseEntity record tied to "WX_Order" by x.Init in its constructor, with every property
 * read and written through x under its own name. One row holds an order's string ID, status,
 * totals, buyer, receiver address and phones, delivery details, and a single product's ID, name,
 * price, SKU pair value, count and image URL. Money fields are doubles while the comments on them
 * speak of cents, so any code that converts them must agree on that unit. Nothing here computes or
 * checks one field against another.
 */
using System;
using System.Text;
using Leopard.Data;

namespace SolroTia.PSIF.Core
{
    /// <summary>
    /// 微商城订单表。保存微商城上的订单数据（从微信获取）
    /// </summary>
    [Serializable]
    public class WX_Order : BaseEntity
    {
        
        /// <summary>
        /// 微信订单ID
        /// </summary>

        public string WeiXinOrderID
        {
            // A string, not an int, so any order ID text is held as received.
            get { return x.GetString("WeiXinOrderID"); }
            set { x.SetValue("WeiXinOrderID", value); }
        }
        
        /// <summary>
        /// An int whose values are not defined anywhere in this class.
        /// </summary>
        public int Status
        {
            get { return x.GetInt32("Status"); }
            set { x.SetValue("Status", value); }
        }
        
        /// <summary>
        /// 总价格(单位：分)
        /// </summary>
        public double TotalPrice
        {
            // A double, so fractional amounts are kept; no rounding to whole cents happens here.
            get { return x.GetDouble("TotalPrice"); }
            set { x.SetValue("TotalPrice", value); }
        }
        
        /// <summary>
        /// 订单生成时间
        /// </summary>
        public DateTime CreateTime
        {
            // Stored as a DateTime; no time zone handling appears in this class.
            get { return x.GetDateTime("CreateTime"); }
            set { x.SetValue("CreateTime", value); }
        }
        
        /// <summary>
        /// 运费价格（单位：分）
        /// </summary>
        public double ExpressPrice
        {
            // Kept apart from TotalPrice; this class never adds or subtracts the two.
            get { return x.GetDouble("ExpressPrice"); }
            set { x.SetValue("ExpressPrice", value); }
        }
        
        /// <summary>
        /// String identifiers for the buyer, kept as given with no format check.
        /// </summary>
        public string BuyerOpenID
        {
            get { return x.GetString("BuyerOpenID"); }
            set { x.SetValue("BuyerOpenID", value); }
        }
        
        public string BuyerNick
        {
            get { return x.GetString("BuyerNick"); }
            set { x.SetValue("BuyerNick", value); }
        }
        
        public string ReceiverName
        {
            get { return x.GetString("ReceiverName"); }
            set { x.SetValue("ReceiverName", value); }
        }
        
        /// <summary>
        /// Province, city and address are separate text fields, so a full address must be put
        /// together by the caller.
        /// </summary>
        public string ReceiverProvince
        {
            get { return x.GetString("ReceiverProvince"); }
            set { x.SetValue("ReceiverProvince", value); }
        }
        
        public string ReceiverCity
        {
            get { return x.GetString("ReceiverCity"); }
            set { x.SetValue("ReceiverCity", value); }
        }
        
        /// <summary>
        /// 地区
        /// </summary>
        public string ReceiverAddress
        {
            get { return x.GetString("ReceiverAddress"); }
            set { x.SetValue("ReceiverAddress", value); }
        }
        
        /// <summary>
        /// 收货人移动电话
        /// </summary>
        public string ReceiverMobile
        {
            // Mobile and landline numbers are both plain strings with no validation.
            get { return x.GetString("ReceiverMobile"); }
            set { x.SetValue("ReceiverMobile", value); }
        }
        
        /// <summary>
        /// 固定电话
        /// </summary>
        public string ReceiverPhone
        {
            get { return x.GetString("ReceiverPhone"); }
            set { x.SetValue("ReceiverPhone", value); }
        }
        
        /// <summary>
        /// 微信商品ID
        /// </summary>
        public string WeiXinProductID
        {
            // Only one product ID fits in a row, so the fields from here to ProductImageUrl each
            // describe one product.
            get { return x.GetString("WeiXinProductID"); }
            set { x.SetValue("WeiXinProductID", value); }
        }
        
        /// <summary>
        /// 微信商品标题
        /// </summary>
        public string WeiXinProductName
        {
            get { return x.GetString("WeiXinProductName"); }
            set { x.SetValue("WeiXinProductName", value); }
        }
        
        /// <summary>
        /// 商品的价格等信息(单位：分)
        /// </summary>
        public double ProductPrice
        {
            // A double like the other money fields, with the same unit caveat.
            get { return x.GetDouble("ProductPrice"); }
            set { x.SetValue("ProductPrice", value); }
        }
        
        /// <summary>
        /// 微信商品SKU键值对
        /// </summary>
        public string WeiXinProductSkuPairValue
        {
            // Shares its name with WX_ProductSku.WeiXinProductSkuPairValue, which gives a string
            // to match on.
            get { return x.GetString("WeiXinProductSkuPairValue"); }
            set { x.SetValue("WeiXinProductSkuPairValue", value); }
        }
        
        /// <summary>
        /// 每个产品的数量
        /// </summary>
        public double ProductCount
        {
            // A double, so fractional quantities are not rejected here.
            get { return x.GetDouble("ProductCount"); }
            set { x.SetValue("ProductCount", value); }
        }
        
        /// <summary>
        /// 产品图片url
        /// </summary>
        public string ProductImageUrl
        {
            get { return x.GetString("ProductImageUrl"); }
            set { x.SetValue("ProductImageUrl", value); }
        }
        
        /// <summary>
        /// 配送ID
        /// </summary>
        public string DeliveryID
        {
            get { return x.GetString("DeliveryID"); }
            set { x.SetValue("DeliveryID", value); }
        }
        
        /// <summary>
        /// 物流公司(暂时只有ems、shunfeng、yuantong)
        /// </summary>
        public string DeliveryCompany
        {
            // Free text; the class does not limit it to the companies named above.
            get { return x.GetString("DeliveryCompany"); }
            set { x.SetValue("DeliveryCompany", value); }
        }
        
        /// <summary>
        /// A string with no comment or check in this class.
        /// </summary>
        public string TransID
        {
            get { return x.GetString("TransID"); }
            set { x.SetValue("TransID", value); }
        }
        
        /// <summary>
        /// Init receives the class name.
        /// </summary>
        public WX_Order()
        {
            x.Init("WX_Order");
        }
    }
}
