/*
 * Defines a BaseEntity record tied to "WX_ProductSku" by x.Init in its constructor. One row ties
 * an int ProductID to a SKU pair value and code, two prices, a stock quantity, an image ID and a
 * status, each read and written through x under its own property name.
 */
using System;
using System.Text;
using Leopard.Data;

namespace SolroTia.PSIF.Core
{
    /// <summary>
    /// 微商城商品SKU映射表
    /// </summary>
    [Serializable]
    public class WX_ProductSku : BaseEntity
    {
        
        /// <summary>
        /// 商品
        /// </summary>

        public int ProductID
        {
            // An int key, unlike the string IDs used by the config records.
            get { return x.GetInt32("ProductID"); }
            set { x.SetValue("ProductID", value); }
        }
        
        /// <summary>
        /// The same field name as WX_Order.WeiXinProductSkuPairValue.
        /// </summary>
        public string WeiXinProductSkuPairValue
        {
            get { return x.GetString("WeiXinProductSkuPairValue"); }
            set { x.SetValue("WeiXinProductSkuPairValue", value); }
        }
        
        public string WeiXinProductSkuCode
        {
            get { return x.GetString("WeiXinProductSkuCode"); }
            set { x.SetValue("WeiXinProductSkuCode", value); }
        }
        
        /// <summary>
        /// OriPrice and Price are separate doubles; this class never enforces any order between
        /// them.
        /// </summary>
        public double OriPrice
        {
            get { return x.GetDouble("OriPrice"); }
            set { x.SetValue("OriPrice", value); }
        }
        
        public double Price
        {
            get { return x.GetDouble("Price"); }
            set { x.SetValue("Price", value); }
        }
        
        /// <summary>
        /// A double, so fractional stock is stored without being rounded.
        /// </summary>
        public double StockQuantity
        {
            get { return x.GetDouble("StockQuantity"); }
            set { x.SetValue("StockQuantity", value); }
        }
        
        /// <summary>
        /// Same name and type as WX_Image.ImageID.
        /// </summary>
        public int ImageID
        {
            get { return x.GetInt32("ImageID"); }
            set { x.SetValue("ImageID", value); }
        }
        
        /// <summary>
        /// A bare int with no defined values in this class.
        /// </summary>
        public int Status
        {
            get { return x.GetInt32("Status"); }
            set { x.SetValue("Status", value); }
        }
        
        /// <summary>
        /// Init receives the class name.
        /// </summary>
        public WX_ProductSku()
        {
            x.Init("WX_ProductSku");
        }
    }
}
