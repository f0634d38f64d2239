/*
 * Holds the WeChat app credentials read from client configuration and caches the API access token
 * until it expires, fetching a new one through WeiXinFactory when needed. LoadCache has to run
 * before GetAccessToken, otherwise empty credentials are sent.
 */
using System;
using Leopard.Data;
using Leopard.Cache;
using Leopard.Util;

namespace SolroTia.PSIF.Core.WeiXin
{
    public class  WeiXinCommonCache
    {
        private string m_AccessToken;
        private DateTime m_AccessTokenExpireTime;
        private string m_AppID;
        private string m_AppSecret;

        public WeiXinCommonCache()
        {
            m_AccessToken = string.Empty;
            m_AppID = string.Empty;
            m_AppSecret = string.Empty;
            m_AccessTokenExpireTime = new DateTime();
        }

        /// <summary>
        /// 装载缓存
        /// </summary>
        public LeopardReturn LoadCache()
        {
            LeopardReturn leopardReturn = new LeopardReturn();

            m_AppID = LeopardConfigs.ReadClientConfigValue("WeiXin", "AppID");
            // Only the AppID value is logged; the secret itself stays out of the log.
            LeopardLog.Info(string.Format("获取微信APPID配置[{0:S}]", m_AppID));

            m_AppSecret = LeopardConfigs.ReadClientConfigValue("WeiXin", "AppSecret");
            LeopardLog.Info("获取微信AppSecret配置");

            return leopardReturn.ReturnSuccess();
        }

        /// <summary>
        /// 获取调用微信接口凭证
        /// </summary>
        public LeopardReturn GetAccessToken()
        {
            LeopardReturn leopardReturn = new LeopardReturn();
            // Refreshes when no token is cached yet or when the current time is past the stored
            // expiry.
            if (m_AccessToken == string.Empty || DateTime.Now.CompareTo(m_AccessTokenExpireTime) > 0)
            {
                LeopardReturn lr = WeiXinFactory.GetWeiXinBasicAccess().GetAccessToken(m_AppID, m_AppSecret);
                if (lr.IsUnSuccess())
                {
                    return leopardReturn.ReturnError(lr, "从微信获取AccessToken失败");
                }
                m_AccessToken = lr.GetStringValue("access_token");
                int expires_in = lr.GetIntValue("expires_in");
                // The expiry is local time plus expires_in seconds, so a reply with 7200 lets the
                // token be reused for two hours.
                m_AccessTokenExpireTime = DateTime.Now.AddSeconds(expires_in);
            }
            
            leopardReturn.ReturnValue = m_AccessToken;
            return leopardReturn.ReturnSuccess();
        }

    }
}
