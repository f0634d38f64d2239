/*
 * Wraps calls to the WeChat public platform's user and group endpoints and, for group creation,
 * renaming and membership changes, mirrors the result into local WX_UserGroup and WX_User records.
 * Each method follows the same steps: get an access token from the shared WeiXin cache, build a
 * URL on WeiXinConstants.ApiBaseUrl, POST a JSON body or an empty one through HttpUtil, parse the
 * reply with JObject, then check the error code and each required field in turn. Results come back
 * in a LeopardReturn, through out parameters, or in a passed entity. Local database writes happen
 * only after the remote call has succeeded.
 */
using System;
using System.Collections;
using System.Data;
using Leopard;
using Leopard.Data;
using Leopard.Util;
using SolroTia;
using SolroTia.Core;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using System.Text;
using System.Web.Configuration;

namespace SolroTia.PSIF.Core.WeiXin
{
    /// <summary>
    /// 微信用户数据访问类。
    /// </summary>
    public class WeiXinUserAccess
    {
        /// <summary>
        /// 获取用户列表
        /// </summary>
        /// <param name="NextOpendID"></param>
        /// <returns></returns>
        public LeopardReturn GetUserList(string NextOpendID)
        {
            // oReturn is reused for each inner step's result, while oActReturn is the object
            // handed back, carrying either an error message or the values set at the end.
            LeopardReturn oReturn = null;
            LeopardReturn oActReturn = new LeopardReturn();
            // Collects this page's open IDs as strings, in the order the reply lists them.
            ArrayList al = new ArrayList();
            string strResult = string.Empty;
            string strPostData = string.Empty;

            //获取微信AccessToken
            oReturn = WeiXinFactory.GetWeiXinCommonCache().GetAccessToken();
            // A token failure stops here; ReturnError receives the inner result so its detail
            // travels with the added message.
            if (oReturn.IsUnSuccess())
            {
                return oActReturn.ReturnError(oReturn,"获取微信AccessToken失败");
            }
            string strAccessToken = oReturn.GetStringValue();

            //发送HTTP请求
            string strUrl = WeiXinConstants.ApiBaseUrl + "/cgi-bin/user/get?access_token={0:S}&next_openid={1:S}";
            // The token and NextOpendID are inserted into the query as given, without URL
            // encoding; an empty NextOpendID leaves the next_openid parameter empty.
            strUrl = string.Format(strUrl, strAccessToken, NextOpendID);
            // The request is a POST with an empty body; the reply text is written into strResult
            // through the ref parameter.
            oReturn = HttpUtil.PostHttpRequest(strUrl, string.Empty, Encoding.UTF8, null, ref strResult);
            if (oReturn.IsUnSuccess())
            {
                return oActReturn.ReturnError(oReturn, "发送HTTP请求失败");
            }

            // JObject.Parse throws on text that is not a JSON object, and nothing here catches it,
            // so a malformed reply surfaces as an exception rather than an error return.
            JObject jsonRoot = JObject.Parse(strResult);
            JProperty jsonProperty;
            //先判断返回报文是否存在错误码
            jsonProperty = jsonRoot.Property("errcode");
            // Any errcode field counts as failure whatever its value, and errmsg is optional: a
            // reply with errcode but no errmsg yields the message with an empty text part.
            if (jsonProperty != null)
            {
                string strErrorCode = string.Empty;
                string strErrorMsg = string.Empty;
                strErrorCode = jsonProperty.Value.ToString();
                jsonProperty = jsonRoot.Property("errmsg");
                if (jsonProperty != null)
                {
                    strErrorMsg = jsonProperty.Value.ToString();
                }
                
                return oActReturn.ReturnError(string.Format("微信返回失败，错误码[{0:S}]，错误信息[{1:S}]", strErrorCode, strErrorMsg));
            }

            jsonProperty = jsonRoot.Property("total");
            if (jsonProperty == null)
            {
                return oActReturn.ReturnError("返回报文字段[total]不存在");
            }
            // Convert.ToInt32 throws if total is not an integer string, so a non-numeric value
            // also escapes as an exception.
            int intTotal = Convert.ToInt32(jsonProperty.Value.ToString());

            jsonProperty = jsonRoot.Property("count");
            if (jsonProperty == null)
            {
                return oActReturn.ReturnError("返回报文字段[count]不存在");
            }
            int intCount = Convert.ToInt32(jsonProperty.Value.ToString());
            
            jsonProperty = jsonRoot.Property("next_openid");
            if (jsonProperty == null)
            {
                return oActReturn.ReturnError("返回报文字段[next_openid]不存在");
            }
            // next_openid is kept as text and returned, so the caller can pass it back as
            // NextOpendID to fetch the following page.
            string strNext = jsonProperty.Value.ToString();

            // When count is 0 the data field is never read, so an empty page succeeds even without
            // it and al stays empty.
            if (intCount > 0)
            {
                jsonProperty = jsonRoot.Property("data");
                if (jsonProperty == null)
                {
                    return oActReturn.ReturnError("返回报文字段[data]不存在");
                }
                JObject jsonData = jsonProperty.Value as JObject;

                jsonProperty = jsonData.Property("openid");
                if (jsonProperty == null)
                {
                    return oActReturn.ReturnError("返回报文字段[openid]不存在");
                }
                JArray jsonArr = jsonProperty.Value as JArray;
                // Each element of the openid array is cast to JValue, so the array must hold plain
                // values; each one is added as its text.
                foreach (JValue item in jsonArr.Children())
                {
                    al.Add(item.ToString());
                }
            }

            // Callers read the results from oActReturn by these four keys, so renaming a key here
            // breaks them.
            oActReturn.SetValue("total", intTotal);
            oActReturn.SetValue("count", intCount);
            oActReturn.SetValue("data", al);
            oActReturn.SetValue("next_openid", strNext);

            return oActReturn.ReturnSuccess();
        }

        /// <summary>
        /// 获取用户基本信息
        /// </summary>
        /// <param name="OpendID"></param>
        /// <returns></returns>
        public LeopardReturn GetUserInfo(string OpendID, WX_User User)
        {
            // User is filled in place as fields are read, so if a later field is missing, the
            // earlier assignments remain on User even though an error is returned.
            LeopardReturn oReturn = null;
            LeopardReturn oActReturn = new LeopardReturn();
            string strResult = string.Empty;
            string strPostData = string.Empty;

            //获取微信AccessToken
            oReturn = WeiXinFactory.GetWeiXinCommonCache().GetAccessToken();
            if (oReturn.IsUnSuccess())
            {
                return oActReturn.ReturnError(oReturn, "获取微信AccessToken失败");
            }
            string strAccessToken = oReturn.GetStringValue();

            //发送HTTP请求
            string strUrl = WeiXinConstants.ApiBaseUrl + "/cgi-bin/user/info?access_token={0:S}&openid={1:S}&lang=zh_CN";
            // The query fixes lang to zh_CN for every request, alongside the token and the open
            // ID.
            strUrl = string.Format(strUrl, strAccessToken, OpendID);
            oReturn = HttpUtil.PostHttpRequest(strUrl, string.Empty, Encoding.UTF8, null, ref strResult);
            if (oReturn.IsUnSuccess())
            {
                return oActReturn.ReturnError(oReturn, "发送HTTP请求失败");
            }

            JObject jsonRoot = JObject.Parse(strResult);
            JProperty jsonProperty;
            //先判断返回报文是否存在错误码
            jsonProperty = jsonRoot.Property("errcode");
            // As in GetUserList, the mere presence of errcode is treated as failure, with errmsg
            // optional.
            if (jsonProperty != null)
            {
                string strErrorCode = string.Empty;
                string strErrorMsg = string.Empty;
                strErrorCode = jsonProperty.Value.ToString();
                jsonProperty = jsonRoot.Property("errmsg");
                if (jsonProperty != null)
                {
                    strErrorMsg = jsonProperty.Value.ToString();
                }

                return oActReturn.ReturnError(string.Format("微信返回失败，错误码[{0:S}]，错误信息[{1:S}]", strErrorCode, strErrorMsg));
            }

            jsonProperty = jsonRoot.Property("subscribe");
            if (jsonProperty == null)
            {
                return oActReturn.ReturnError("返回报文字段[subscribe]不存在");
            }
            // subscribe and openid are read first because they are the only fields required when
            // the user is not subscribed.
            User.Subscribe = Convert.ToInt32(jsonProperty.Value.ToString());

            jsonProperty = jsonRoot.Property("openid");
            if (jsonProperty == null)
            {
                return oActReturn.ReturnError("返回报文字段[openid]不存在");
            }
            User.WeiXinUserID = jsonProperty.Value.ToString();
            // A Subscribe of 0 ends here with success: only Subscribe and WeiXinUserID have been
            // set, and the profile fields keep whatever User already held.
            if (User.Subscribe == 0)
            {
                return oActReturn.ReturnSuccess();
            }

            // For a subscribed user every field from nickname through remark is required; the
            // first one missing ends the call with an error naming it.
            jsonProperty = jsonRoot.Property("nickname");
            if (jsonProperty == null)
            {
                return oActReturn.ReturnError("返回报文字段[nickname]不存在");
            }
            User.NickName = jsonProperty.Value.ToString();

            jsonProperty = jsonRoot.Property("sex");
            if (jsonProperty == null)
            {
                return oActReturn.ReturnError("返回报文字段[sex]不存在");
            }
            // sex goes through Convert.ToInt32, which throws on a non-integer string instead of
            // returning an error.
            User.Sex = Convert.ToInt32(jsonProperty.Value.ToString());

            jsonProperty = jsonRoot.Property("language");
            if (jsonProperty == null)
            {
                return oActReturn.ReturnError("返回报文字段[language]不存在");
            }
            User.Language = jsonProperty.Value.ToString();

            jsonProperty = jsonRoot.Property("country");
            if (jsonProperty == null)
            {
                return oActReturn.ReturnError("返回报文字段[country]不存在");
            }
            User.Country = jsonProperty.Value.ToString();

            jsonProperty = jsonRoot.Property("province");
            if (jsonProperty == null)
            {
                return oActReturn.ReturnError("返回报文字段[province]不存在");
            }
            User.Province = jsonProperty.Value.ToString();

            jsonProperty = jsonRoot.Property("city");
            if (jsonProperty == null)
            {
                return oActReturn.ReturnError("返回报文字段[city]不存在");
            }
            User.City = jsonProperty.Value.ToString();

            jsonProperty = jsonRoot.Property("headimgurl");
            if (jsonProperty == null)
            {
                return oActReturn.ReturnError("返回报文字段[headimgurl]不存在");
            }
            User.HeadImgUrl = jsonProperty.Value.ToString();

            jsonProperty = jsonRoot.Property("subscribe_time");
            if (jsonProperty == null)
            {
                return oActReturn.ReturnError("返回报文字段[subscribe_time]不存在");
            }
            // subscribe_time is read as Int64 and multiplied by 1000 before
            // GetDateTimeFromJavaTicks; for 1,500,000,000 the product is 1,500,000,000,000, far
            // past the Int32 limit of 2,147,483,647, so 64-bit arithmetic is needed.
            Int64 intTime = Convert.ToInt64(jsonProperty.Value.ToString());
            User.SubscribeTime = DateTimeUtil.GetDateTimeFromJavaTicks(intTime * 1000);

            jsonProperty = jsonRoot.Property("remark");
            if (jsonProperty == null)
            {
                return oActReturn.ReturnError("返回报文字段[remark]不存在");
            }
            User.Remark = jsonProperty.Value.ToString();

            return oActReturn.ReturnSuccess();
        }

        /// <summary>
        /// 添加用户分组
        /// </summary>
        /// <returns></returns>
        public LeopardReturn AddUserGroup(WX_UserGroup UserGroup)
        {
            LeopardReturn oReturn;
            LeopardReturn oActReturn = new LeopardReturn();

            // 封装POST数据
            JObject jsonName = new JObject(new JProperty("name",UserGroup.WeiXinUserGroupName));
            // The body nests the name under a group object: a group named Sales is sent as
            // {"group":{"name":"Sales"}}.
            JObject jsonRoot = new JObject(new JProperty("group", jsonName));
            string strResult = string.Empty;
            string strPostData = jsonRoot.ToString();

            /**
             * 获取微信Access_Token
             */
            oReturn = WeiXinFactory.GetWeiXinCommonCache().GetAccessToken();
            if (oReturn.IsUnSuccess())
            {
                return oActReturn.ReturnError(oReturn,"获取微信AccessToken失败");
            }
            string strAccessToken = oReturn.GetStringValue();

            /*
             * 发送HTTP请求
             */
            string strUrl = WeiXinConstants.ApiBaseUrl + "/cgi-bin/groups/create?access_token=" + strAccessToken;
            // The token is appended to the URL directly, and the JSON body goes in the POST.
            oReturn = HttpUtil.PostHttpRequest(strUrl, strPostData, Encoding.UTF8, null, ref strResult);
            if (oReturn.IsUnSuccess())
            {
                return oActReturn.ReturnError(oReturn,"发送HTTP请求失败");
            }
            
            /*
            * 解析返回报文
            */
            JObject jsonResult = JObject.Parse(strResult);
            JProperty jsonProperty;
            string strErrorCode = string.Empty;
            string strErrorMsg = string.Empty;
            string strID = string.Empty;

            /*
             * 先判断返回报文是否存在错误码
             */
            jsonProperty = jsonResult.Property("errcode");
            // Any errcode in the reply is a failure here, so only a reply without errcode reaches
            // the group parsing below.
            if (jsonProperty != null)
            {
                strErrorCode = jsonProperty.Value.ToString();
                jsonProperty = jsonResult.Property("errmsg");
                if (jsonProperty != null)
                {
                    strErrorMsg = jsonProperty.Value.ToString();
                }

                return oActReturn.ReturnError(string.Format("微信返回失败，错误码[{0:S}]，错误信息[{1:S}]", strErrorCode, strErrorMsg));
            }
            
            /*
             * 解析成功，返回分组ID
             */
            jsonProperty = jsonResult.Property("group");
            if (jsonProperty == null)
            {
                return oActReturn.ReturnError("返回报文[group]元素不存在");
            }
            // The group property must hold an object whose id field is required; the id is
            // converted with Convert.ToInt32, which throws on non-numeric text.
            JObject  jsonGroup= jsonProperty.Value as JObject;
            jsonProperty = jsonGroup.Property("id");
            if (jsonProperty == null)
            {
                return oActReturn.ReturnError("返回报文[id]元素不存在");
            }
            strID = jsonProperty.Value.ToString();
            // The id assigned remotely is copied onto UserGroup before the insert, so the local
            // row carries the same WeiXinUserGroupID.
            UserGroup.WeiXinUserGroupID = Convert.ToInt32(strID);
            //插入用户分组
            UserGroup.LastUpdateTime = DateTime.Now;
            UserGroup.UpdateStatus = 2;
            // The local insert runs only after the remote group exists; if it fails, the group
            // stays created remotely and the caller gets an error.
            oReturn = UserGroup.x.Insert();
            if (oReturn.IsUnSuccess())
            {
                return oActReturn.ReturnError(oReturn, "插入微信用户分组ID失败");
            }
            return oActReturn.ReturnSuccess();
        }
        /// <summary>
        /// 获取用户所有组
        /// </summary>
        /// <returns></returns>
        public LeopardReturn GetUserGroupList(out ArrayList UserGroupList)
        {
            LeopardReturn oReturn;
            LeopardReturn oActReturn = new LeopardReturn();
            // The out list is created first, so callers always get a list: empty on early
            // failures, and holding the groups read so far if a later group lacks a field.
            UserGroupList = new ArrayList();

            /*
             * 获取微信Access_Token
             */
            string strResult = string.Empty;
            string strPostData = string.Empty;
            oReturn = WeiXinFactory.GetWeiXinCommonCache().GetAccessToken();
            if (oReturn.IsUnSuccess())
            {
                return oActReturn.ReturnError(oReturn,"获取微信AccessToken失败");
            }
            string strAccessToken = oReturn.GetStringValue();

            /*
             * 发送HTTP请求
             */
            string strUrl = WeiXinConstants.ApiBaseUrl + "/cgi-bin/groups/get?access_token=" + strAccessToken;
            // strPostData is empty, so this is a POST with no body.
            oReturn = HttpUtil.PostHttpRequest(strUrl, strPostData, Encoding.UTF8, null, ref strResult);
            if (oReturn.IsUnSuccess())
            { 
                return oActReturn.ReturnError(oReturn,"发送HTTP请求失败");
            }

            /*
             *解析返回报文
             */
            JObject jsonResult = JObject.Parse(strResult);
            string strErrorCode = string.Empty;
            string strErrorMsg = string.Empty;
            
            //先判断返回报文是否存在错误码
            JProperty jsonProperty;
            jsonProperty = jsonResult.Property("errcode");
            if (jsonProperty != null)
            {
                strErrorCode = jsonProperty.Value.ToString();
                jsonProperty = jsonResult.Property("errmsg");
                if (jsonProperty != null)
                {
                    strErrorMsg = jsonProperty.Value.ToString();
                }

               return oActReturn.ReturnError(string.Format("微信返回失败，错误码[{0:S}]，错误信息[{1:S}]", strErrorCode, strErrorMsg));
            }

            /*
             *解析多个组数据
             */
            jsonProperty = jsonResult.Property("groups");
            if (jsonProperty == null)
            {
                return oActReturn.ReturnError("返回报文[groupid]元素不存在");
            }
            JArray jsonArr = jsonProperty.Value as JArray;
            // Each array element is cast to JObject and must have id, name and count; the first
            // missing one ends the loop with an error.
            foreach (JObject item in jsonArr.Children())
            {
                WX_UserGroup Group = new WX_UserGroup();
                jsonProperty = item.Property("id");
                if (jsonProperty == null)
                {
                    return oActReturn.ReturnError("返回报文[id]元素不存在");
                }
                string tmpStr = jsonProperty.Value.ToString();
                Group.WeiXinUserGroupID = Convert.ToInt32(tmpStr);

                jsonProperty = item.Property("name");
                if (jsonProperty == null)
                {
                    return oActReturn.ReturnError("返回报文[name]元素不存在");
                }
                Group.WeiXinUserGroupName = jsonProperty.Value.ToString();
                jsonProperty = item.Property("count");
                if (jsonProperty == null)
                {
                    return oActReturn.ReturnError("返回报文[count]元素不存在");
                }
                tmpStr = jsonProperty.Value.ToString();
                // id and count both go through Convert.ToInt32, which throws on non-numeric text
                // rather than returning an error.
                Group.Count = Convert.ToInt32(tmpStr);

                // A group is added only after all three fields are read, so the list never holds a
                // half-filled group.
                UserGroupList.Add(Group);
            }
            
            return oActReturn.ReturnSuccess();
        }

        /// <summary>
        /// 获取用户所在组
        /// </summary>
        /// <param name="WeiXinUserID"></param>
        /// <param name="WeiXinUserGroupID"></param>
        /// <returns></returns>
        public LeopardReturn GetUserGroupID(string WeiXinUserID, out int WeiXinUserGroupID)
        {
            LeopardReturn oReturn;
            LeopardReturn oActReturn = new LeopardReturn();
            // The out value is set to 0 up front, so every error return leaves it at 0.
            WeiXinUserGroupID = 0;

            // 封装POST数据
            string strOpenID = WeiXinUserID;
            JObject jsonName = new JObject(new JProperty("openid", strOpenID));
            string strResult = string.Empty;
            // The body is a single field, for example {"openid":"abc"} for the user abc.
            string strPostData = jsonName.ToString();

            /*
            * 获取微信Access_Token
            */
            oReturn = WeiXinFactory.GetWeiXinCommonCache().GetAccessToken();
            if (oReturn.IsUnSuccess())
            {
                return oActReturn.ReturnError(oReturn,"获取微信AccessToken失败");
            }
            string strAccessToken = oReturn.GetStringValue();

            //发送HTTP请求
            string strUrl = WeiXinConstants.ApiBaseUrl + "/cgi-bin/groups/getid?access_token=" + strAccessToken;
            oReturn = HttpUtil.PostHttpRequest(strUrl, strPostData, Encoding.UTF8, null, ref strResult);
            if (oReturn.IsUnSuccess())
            {
                return oActReturn.ReturnError(oReturn,"发送HTTP请求失败");
            }

            /*
             * 解析返回报文
             */
            JObject jsonResult = JObject.Parse(strResult);
            string strErrorCode = string.Empty;
            string strErrorMsg = string.Empty;
            string strGroupID = string.Empty;

            /*
             * 先判断返回报文是否存在错误码
             */
            JProperty jsonProperty;
            jsonProperty = jsonResult.Property("errcode");
            if (jsonProperty != null)
            {
                strErrorCode = jsonProperty.Value.ToString();
                jsonProperty = jsonResult.Property("errmsg");
                if (jsonProperty != null)
                {
                    strErrorMsg = jsonProperty.Value.ToString();
                }

                return oActReturn.ReturnError(string.Format("微信返回失败，错误码[{0:S}]，错误信息[{1:S}]", strErrorCode, strErrorMsg));
            }
            
            /*
             * 解析成功，返回UserGroupID
             */
            jsonProperty = jsonResult.Property("groupid");
            if (jsonProperty == null)
            {
                return oActReturn.ReturnError("返回报文[groupid]元素不存在");
            }
            strGroupID = jsonProperty.Value.ToString();
            // groupid is converted from its text form; a non-integer value throws instead of
            // returning an error.
            WeiXinUserGroupID = Convert.ToInt32(strGroupID);

            return oActReturn.ReturnSuccess();
        }

        /// <summary>
        /// 修改分组名称
        /// </summary>
        /// <param name="WeiXinUserGroupID"></param>
        /// <param name="WeiXinUserGroupName"></param>
        /// <returns></returns>
        public LeopardReturn UpdateUserGroupName(int WeiXinUserGroupID, string WeiXinUserGroupName)
        {
            LeopardReturn oReturn;
            LeopardReturn oActReturn = new LeopardReturn();

            // 封装POST数据
            JObject jsonName = new JObject(new JProperty("id", WeiXinUserGroupID),
                                                        new JProperty("name", WeiXinUserGroupName));
            JObject jsonRoot = new JObject(new JProperty("group", jsonName));
            string strResult = string.Empty;
            // The body carries both id and name under group, for example
            // {"group":{"id":100,"name":"VIP"}}.
            string strPostData = jsonRoot.ToString();

            /*
             * 获取微信Access_Token
             */
            oReturn = WeiXinFactory.GetWeiXinCommonCache().GetAccessToken();
            if (oReturn.IsUnSuccess())
            {
                return oActReturn.ReturnError(oReturn, "获取微信AccessToken失败");
            }
            string strAccessToken = oReturn.GetStringValue();

            //发送HTTP请求
            string strUrl = WeiXinConstants.ApiBaseUrl + "/cgi-bin/groups/update?access_token=" + strAccessToken;
            oReturn = HttpUtil.PostHttpRequest(strUrl, strPostData, Encoding.UTF8, null, ref strResult);
            if (oReturn.IsUnSuccess())
            {
                return oActReturn.ReturnError(oReturn, "发送HTTP请求失败");
            }

            /*
            * 解析返回报文
            */
            JObject jsonResult = JObject.Parse(strResult);
            string strErrorCode = string.Empty;
            string strErrorMsg = string.Empty;
            string strID = string.Empty;

            /*
             * 先判断返回报文是否存在错误码
             */
            JProperty jsonProperty;
            jsonProperty = jsonResult.Property("errcode");
            // Unlike the query methods above, this reply must contain errcode and success means
            // errcode "0": a reply {"errcode":0,"errmsg":"ok"} passes here, where the earlier
            // checks would reject it.
            if (jsonProperty == null)
            {
                return oActReturn.ReturnError("返回报文[errcode]元素不存在");
            }
            strErrorCode = jsonProperty.Value.ToString();
            // The comparison is on text: a JSON integer 0 becomes the string "0", and any other
            // code counts as failure.
            if (strErrorCode != "0")
            {
                jsonProperty = jsonResult.Property("errmsg");
                // When errcode is nonzero, a missing errmsg is reported as its own error and the
                // code is not shown.
                if (jsonProperty == null)
                {
                    return oActReturn.ReturnError("返回报文[errmsg]元素不存在");
                }
                strErrorMsg = jsonProperty.Value.ToString();

                return oActReturn.ReturnError(string.Format("微信返回失败，错误码[{0:S}]，错误信息[{1:S}]", strErrorCode, strErrorMsg));
            }

            /*
            * 更新微信用户分组表的用户分组名称
            */
            WX_UserGroup UserGroup = new WX_UserGroup();
            // The local row is looked up by WeiXinUserGroupID before the new name is set and
            // Update is called; if this lookup or the update fails, the remote name has already
            // changed.
            UserGroup.WeiXinUserGroupID = WeiXinUserGroupID;
            oReturn = UserGroup.x.Select();
            if (oReturn.IsUnSuccess())
            {
                // These error returns do not pass oReturn, so the inner failure detail is not
                // included in the message.
                return oActReturn.ReturnError("获取用户分组记录失败");
            }
            UserGroup.WeiXinUserGroupName = WeiXinUserGroupName;
            oReturn = UserGroup.x.Update();
            if (oReturn.IsUnSuccess())
            {
                return oActReturn.ReturnError("更新用户分组名称失败");
            }

            return oActReturn.ReturnSuccess();
        }

        /// <summary>
        /// 修改用户所在分组
        /// </summary>
        /// <param name="WeiXinUserID"></param>
        /// <param name="WeiXinUserGroupID"></param>
        /// <returns></returns>
        public LeopardReturn UpdateUserGroupID(string WeiXinUserID, int WeiXinUserGroupID)
        {
            LeopardReturn oReturn;
            LeopardReturn oActReturn = new LeopardReturn();
            // 封装POST数据
            JObject jsonGroup = new JObject(new JProperty("openid", WeiXinUserID),
                                              new JProperty("to_groupid", WeiXinUserGroupID));
            string strResult = string.Empty;
            // The body names the user and the target group, for example
            // {"openid":"abc","to_groupid":100}.
            string strPostData = jsonGroup.ToString();

            /*
             * 获取微信Access_Token
             */
            oReturn = WeiXinFactory.GetWeiXinCommonCache().GetAccessToken();
            if (oReturn.IsUnSuccess())
            {
                return oActReturn.ReturnError(oReturn, "获取微信AccessToken失败");
            }
            string strAccessToken = oReturn.GetStringValue();

            //发送HTTP请求
            string strUrl = WeiXinConstants.ApiBaseUrl + "/cgi-bin/groups/members/update?access_token=" + strAccessToken;
            oReturn = HttpUtil.PostHttpRequest(strUrl, strPostData, Encoding.UTF8, null, ref strResult);
            if (oReturn.IsUnSuccess())
            {
                return oActReturn.ReturnError(oReturn, "发送HTTP请求失败");
            }
            
            /*
            * 解析返回报文
            */
            JObject jsonResult = JObject.Parse(strResult);
            string strErrorCode = string.Empty;
            string strErrorMsg = string.Empty;

            /*
             * 先判断返回报文是否存在错误码
             */
            JProperty jsonProperty;
            jsonProperty = jsonResult.Property("errcode");
            // Same rule as UpdateUserGroupName: errcode must be present and equal "0", and a
            // nonzero code without errmsg is its own error.
            if (jsonProperty == null)
            {
                return oActReturn.ReturnError("返回报文[errcode]元素不存在");
                
            }
            strErrorCode = jsonProperty.Value.ToString();
            if (strErrorCode != "0")
            {
                jsonProperty = jsonResult.Property("errmsg");
                if (jsonProperty == null)
                {
                    return oActReturn.ReturnError("返回报文[errmsg]元素不存在");
                    
                }
                strErrorMsg = jsonProperty.Value.ToString();

                return oActReturn.ReturnError(string.Format("微信返回失败，错误码[{0:S}]，错误信息[{1:S}]", strErrorCode, strErrorMsg));
            }

            /*
             * 以下更新微信用户表相应用户所在分组
             */
            WX_User User = new WX_User();
            // The user's local record is found by WeiXinUserID and its WeiXinUserGroupID is
            // overwritten; a failure here leaves the remote move already done.
            User.WeiXinUserID = WeiXinUserID;
            oReturn = User.x.Select();
            if (oReturn.IsUnSuccess())
            {
                return oActReturn.ReturnError("获取用户记录失败");
            }
            User.WeiXinUserGroupID = WeiXinUserGroupID;
            oReturn = User.x.Update();
            if (oReturn.IsUnSuccess())
            {
                return oActReturn.ReturnError("更新用户所在分组失败");
            }
            
            return oActReturn.ReturnSuccess();
        }

        /// <summary>
        /// 回复用户消息
        /// </summary>
        /// <param name="WeiXinUserID">用户标识</param>
        /// <param name="MsgType">消息类型</param>
        /// <param name="MsgContent">消息体，多个属性时用逗号隔开</param>
        /// <returns></returns>
        public LeopardReturn SendMessage(string WeiXinUserID, string MsgType, string MsgContent)
        {
            LeopardReturn oReturn;
            LeopardReturn oActReturn = new LeopardReturn();
            string strResult = string.Empty;
            string strPostData = string.Empty;           
            // Stays empty for image, voice, music and news, so those types send an empty object
            // under their type name.
            JObject jsonConten = new JObject();

            #region 1.封装POST数据

            //文本消息
            if (MsgType == EWeiXinMsgType.text.ToString())
            {
                //格式：Con属性:内容
                string[] arr1 = MsgContent.Split(new char[] { ';' }, 1);
                // With a count of 1, Split returns MsgContent whole as a single element,
                // semicolons included, so arr1[0] is the full text.
                if (arr1.Length != 1)
                {
                    return oActReturn.ReturnError("消息内容格式不正确");
                }
                // Splitting at the first colon only keeps later colons in the value: "content:a:b"
                // gives the property content with value "a:b", while text without a colon yields
                // one part and is rejected.
                string[] arr2 = arr1[0].Split(new char[] { ':' }, 2);
                if (arr2.Length != 2)
                {
                    return oActReturn.ReturnError("消息内容格式不正确");
                }
                jsonConten.Add(new JProperty(arr2[0], arr2[1]));
            }
            //图片消息
            else if (MsgType == EWeiXinMsgType.image.ToString())
            { } 
            //声音消息
            else if (MsgType == EWeiXinMsgType.voice.ToString())
            { } 
            //音乐消息
            else if (MsgType == EWeiXinMsgType.music.ToString())
            { }
            //图文消息
            else if (MsgType == EWeiXinMsgType.news.ToString())
            { }
            else
            {
                // MsgType is compared with the EWeiXinMsgType names as strings, so it must match
                // one of them exactly, case included.
                return oActReturn.ReturnError("未知消息类型");
            }

            // A text message for user abc with MsgContent "content:hi" becomes
            // {"touser":"abc","msgtype":"text","text":{"content":"hi"}}.
            JObject jsonRoot = new JObject(new JProperty("touser", WeiXinUserID),
                    new JProperty("msgtype", MsgType),
                    new JProperty(MsgType, jsonConten));
            strPostData = jsonRoot.ToString();

            #endregion
            
            #region 2.发送HTTP请求

            //获取微信AccessToken
            oReturn = WeiXinFactory.GetWeiXinCommonCache().GetAccessToken();
            if (oReturn.IsUnSuccess())
            {
                return oActReturn.ReturnError(oReturn, "获取微信AccessToken失败");
            }
            string strAccessToken = oReturn.GetStringValue();
            
            //发送HTTP请求
            string strUrl = WeiXinConstants.ApiBaseUrl + "/cgi-bin/message/custom/send?access_token={0:S}";
            // Here the token goes into the URL through string.Format; the result is the same as
            // plain concatenation.
            strUrl = string.Format(strUrl, strAccessToken);
            oReturn = HttpUtil.PostHttpRequest(strUrl, strPostData, Encoding.UTF8, null, ref strResult);
            if (oReturn.IsUnSuccess())
            {
                return oActReturn.ReturnError(oReturn, "发送HTTP请求失败");
            }
            #endregion

            #region 3.解析返回报文

            JObject jsonResult = JObject.Parse(strResult);
            string strErrorCode = string.Empty;
            string strErrorMsg = string.Empty;

            /*
             * 先判断返回报文是否存在错误码
             */
            JProperty jsonProperty;
            jsonProperty = jsonResult.Property("errcode");
            // A reply without errcode is rejected; errcode "0" means success, any other code
            // fails, and errmsg is optional here.
            if (jsonProperty == null)
            {
                return oActReturn.ReturnError("返回报文无效");
            }
            strErrorCode = jsonProperty.Value.ToString();
            if (strErrorCode != "0")
            {
                jsonProperty = jsonResult.Property("errmsg");
                if (jsonProperty != null)
                {
                    strErrorMsg = jsonProperty.Value.ToString();
                }

                return oActReturn.ReturnError(string.Format("微信返回失败，错误码[{0:S}]，错误信息[{1:S}]", strErrorCode, strErrorMsg));
            }
            #endregion

            return oActReturn.ReturnSuccess();
        }
    }
}
