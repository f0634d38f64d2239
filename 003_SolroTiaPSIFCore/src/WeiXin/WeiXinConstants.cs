using System;
using Leopard.Cache;

namespace SolroTia.PSIF.Core.WeiXin
{
    /// <summary>
    /// 微信接口常量与设置
    /// </summary>
    public static class WeiXinConstants
    {
        /// <summary>
        /// 微信公众平台接口的默认地址
        /// </summary>
        public const string DefaultApiBaseUrl = "https://api.weixin.qq.com";

        /// <summary>
        /// 微信接口基地址(可由配置[WeiXin] ApiBaseUrl 指定，未配置时为微信自身地址)
        /// <para>客户端读 Client.ini，网站读 web.config 的 appSettings "WeiXin_ApiBaseUrl"</para>
        /// </summary>
        public static string ApiBaseUrl
        {
            get
            {
                string strValue = LeopardConfigs.ReadClientConfigValue("WeiXin", "ApiBaseUrl");
                if (string.IsNullOrEmpty(strValue))
                {
                    return DefaultApiBaseUrl;
                }
                return strValue.Trim().TrimEnd('/');
            }
        }
    }
}
