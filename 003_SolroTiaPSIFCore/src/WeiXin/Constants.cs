/*
 * Declares the WeiXin enumerations. Members without explicit values take the previous value plus
 * one, so Text is 2 and the message types text through news are 0 to 4.
 */
namespace SolroTia.PSIF.Core.WeiXin
{
    public enum EWeiXinMsgType { text, image, voice, music, news }
    public enum EWeiXinProductDetailType { Image = 1, Text }
    public enum EWeiXinProductStatus { ShelfDown = 0, ShelfUp = 1, Delete = 4 }
    public enum EWeiXinOrderStatus { WaitDelivery = 2, Delivery = 3, Finish = 5, RightsProtection = 8 }
    public enum EWeiXinProductDeliveryType { CustomExpress = 0, ExpressTemplate = 1 }
    public enum EWeiXinExpressTemplateTopFeeType { Normal = 1, Custom = 2 }
}
