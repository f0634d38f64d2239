/*
 * Fetches an access token. GetAccessToken builds the token URL from ApiBaseUrl and the two
 * credentials, sends it with an empty body, and reads the JSON reply. A non-zero errcode or a
 * missing field becomes an error return; otherwise the token and its lifetime in seconds are
 * returned.
 */
using System;
using System.Text;
using Leopard.Data;
using Leopard.Util;
using Newtonsoft.Json.Linq;

namespace SolroTia.PSIF.Core.WeiXin
{
    /// <summary>
    /// 微信基础接口访问类(接口调用凭证)
    /// </summary>
    public class WeiXinBasicAccess
    {
        /// <summary>
        /// 获取接口调用凭证
        /// <para>返回值：access_token(凭证)、expires_in(有效秒数)</para>
        /// </summary>
        /// <param name="AppID">第三方用户唯一凭证</param>
        /// <param name="AppSecret">第三方用户唯一凭证密钥</param>
        public LeopardReturn GetAccessToken(string AppID, string AppSecret)
        {
            LeopardReturn oReturn = null;
            LeopardReturn oActReturn = new LeopardReturn();
            string strResult = string.Empty;

            //发送HTTP请求
            string strUrl = WeiXinConstants.ApiBaseUrl + "/cgi-bin/token?grant_type=client_credential&appid={0:S}&secret={1:S}";
            // Here {0:S} and {1:S} act as plain {0} and {1}, because string does not implement
            // IFormattable and the S specifier is ignored.
            strUrl = string.Format(strUrl, AppID, AppSecret);
            oReturn = HttpUtil.PostHttpRequest(strUrl, string.Empty, Encoding.UTF8, null, ref strResult);
            if (oReturn.IsUnSuccess())
            {
                return oActReturn.ReturnError(oReturn, "发送HTTP请求失败");
            }

            JObject jsonRoot = JObject.Parse(strResult);
            JProperty jsonProperty;
            //先判断返回报文是否存在错误码
            jsonProperty = jsonRoot.Property("errcode");
            // An absent errcode and an errcode of "0" both count as success. Any other errcode
            // stops here, with errmsg added when present and left empty when not.
            if (jsonProperty != null && jsonProperty.Value.ToString() != "0")
            {
                string strErrorCode = jsonProperty.Value.ToString();
                string strErrorMsg = string.Empty;
                jsonProperty = jsonRoot.Property("errmsg");
                if (jsonProperty != null)
                {
                    strErrorMsg = jsonProperty.Value.ToString();
                }
                return oActReturn.ReturnError(string.Format("微信返回失败，错误码[{0:S}]，错误信息[{1:S}]", strErrorCode, strErrorMsg));
            }

            jsonProperty = jsonRoot.Property("access_token");
            if (jsonProperty == null)
            {
                return oActReturn.ReturnError("返回报文字段[access_token]不存在");
            }
            string strAccessToken = jsonProperty.Value.ToString();

            jsonProperty = jsonRoot.Property("expires_in");
            if (jsonProperty == null)
            {
                return oActReturn.ReturnError("返回报文字段[expires_in]不存在");
            }
            // Convert.ToInt32 throws on a non-integer expires_in rather than producing an error
            // return.
            int intExpiresIn = Convert.ToInt32(jsonProperty.Value.ToString());

            oActReturn.SetValue("access_token", strAccessToken);
            oActReturn.SetValue("expires_in", intExpiresIn);
            // The token goes both into ReturnValue and under access_token, so callers can read it
            // either way.
            oActReturn.ReturnValue = strAccessToken;

            return oActReturn.ReturnSuccess();
        }
    }
}
