/*
 * Connects the local product, image, express-template and order tables to the WeiXin merchant HTTP
 * API. It turns database entities into JSON request bodies and turns JSON replies back into
 * entities. Most methods follow one pattern: build a JObject body, send it through PostToWeiXin
 * (which gets an access token from the shared common cache and puts it into the URL), then require
 * an errcode of "0" before reading any payload. Product submission runs SubmitProduct, then
 * AddProduct, which resolves every picture through GetAndUploadImage so each image is uploaded
 * once and its remote URL is kept on WX_Image. IDs that the remote side returns are written back
 * to the local rows, and failures come back as LeopardReturn values rather than exceptions raised
 * by this code.
 */
using Leopard.Data;
using Leopard.Util;
using Newtonsoft.Json.Linq;
using System;
using System.Collections;
using System.Text;

namespace SolroTia.PSIF.Core.WeiXin
{
    /// <summary>
    /// 微小店商户平台接口接入
    /// </summary>
    public class WeiXinMerchantAccess
    {

        /// <summary>
        /// 根据系统商品ID，提交商品至微信
        /// </summary>
        /// <param name="ProductID">商品ID</param>
        /// <returns></returns>
        public LeopardReturn SubmitProduct(int ProductID)
        {
            // lrTemp only builds the value this method returns. lr holds the result of each inner
            // call in turn. Data is collected in a fixed order: the product row, four required
            // child tables, then the optional custom express rows. Only after all of them load
            // does anything go to the remote API, so a missing piece never leads to a partial
            // submission.
            LeopardReturn lr, lrTemp = new LeopardReturn();

            WX_Product wxProduct = new WX_Product();
            wxProduct.ProductID = ProductID;
            // Select runs with only ProductID set on the new entity. If it fails, the method ends
            // before any child table is queried.
            lr = wxProduct.x.Select();

            if (lr.IsUnSuccess())
            {
                    return lrTemp.ReturnError(lr, "获取商品对象失败");
            }

            // Each of the four child tables is filtered by the same ProductID and must return at
            // least one row. An empty result counts as unfinished setup and ends the method with
            // an error. For example, a product with properties but no WX_ProductSkuInfo rows stops
            // at the SKU info check, and no request is sent.
            EntityQueryer eqProductProperty = new EntityQueryer("WX_ProductProperty");
            eqProductProperty.AddFilter("ProductID", ProductID);
            lr = eqProductProperty.Query();
            if (lr.IsUnSuccess()) { return lrTemp.ReturnError(lr, "获取商品属性对象失败"); }
            if (eqProductProperty.EntityCount == 0)
            {
                return lrTemp.ReturnError("该商品属性未设置！");
            }

            // EntityList is passed to AddProduct as it is. The loops there cast each element to
            // WX_ProductProperty, so the list must contain only that entity type.
            ArrayList listProductPropertyList = eqProductProperty.EntityList;

            EntityQueryer eqProductSkuInfo = new EntityQueryer("WX_ProductSkuInfo");
            eqProductSkuInfo.AddFilter("ProductID", ProductID);
            lr = eqProductSkuInfo.Query();
            if (lr.IsUnSuccess()) { return lrTemp.ReturnError(lr, "获取商品SKU信息对象失败"); }
            if (eqProductSkuInfo.EntityCount == 0)
            {
                return lrTemp.ReturnError("该商品SKU信息未设置！");
            }
            ArrayList listProductSkuInfoList = eqProductSkuInfo.EntityList;

            EntityQueryer eqProductSku = new EntityQueryer("WX_ProductSku");
            eqProductSku.AddFilter("ProductID", ProductID);
            lr = eqProductSku.Query();
            if (lr.IsUnSuccess()) { return lrTemp.ReturnError(lr, "获取商品SKU对象失败"); }
            if (eqProductSku.EntityCount == 0)
            {
                return lrTemp.ReturnError("该商品SKU未设置！");
            }

            ArrayList listProductSkuList = eqProductSku.EntityList;


            EntityQueryer eqProductDetail = new EntityQueryer("WX_ProductDetail");
            eqProductDetail.AddFilter("ProductID", ProductID);
            lr = eqProductDetail.Query();
            if (lr.IsUnSuccess()) { return lrTemp.ReturnError(lr, "获取商品详情对象失败"); }
            if (eqProductDetail.EntityCount == 0)
            {
                return lrTemp.ReturnError("该商品详情未设置！");
            }

            ArrayList listProductDetailList = eqProductDetail.EntityList;


            ArrayList listProductCustomExpress;
            // Custom express rows are required only when DeliveryType equals CustomExpress, and
            // then at least one must exist. For any other delivery type the table is not read, and
            // an empty list is passed so AddProduct sends an empty express array.
            if (wxProduct.DeliveryType == (int)EWeiXinProductDeliveryType.CustomExpress)
            {
                EntityQueryer eqProductCustomExpress = new EntityQueryer("WX_ProductCustomExpress");
                eqProductCustomExpress.AddFilter("ProductID", ProductID);
                lr = eqProductCustomExpress.Query();
                if (lr.IsUnSuccess()) { return lrTemp.ReturnError(lr, "获取商品自定义邮费对象失败"); }
                if (eqProductCustomExpress.EntityCount == 0)
                {
                    return lrTemp.ReturnError("该商品自定义邮费未设置！");
                }
                listProductCustomExpress = eqProductCustomExpress.EntityList;
            }
            else
            {
                listProductCustomExpress = new ArrayList();
            }
            





            // The lists are passed in the order of the AddProduct parameters. Each list feeds a
            // foreach loop there that casts every element to one entity type.
            return AddProduct(wxProduct, 
                listProductPropertyList,
                listProductSkuInfoList,
                listProductSkuList,
                listProductDetailList,
                listProductCustomExpress);
        }

        //添加商品，参数依次为商品信息、商品属性、商品SKU信息、商品SKU、商品详情、自定义邮费
        public LeopardReturn AddProduct(WX_Product Product, 
            ArrayList ProductPropertyList,
            ArrayList ProductSkuInfoList,
            ArrayList ProductSkuList,
            ArrayList ProductDetailList,
            ArrayList ProductCustomExpressList)
        {

            // Builds the create body with four top-level sections (product_base, sku_list,
            // attrext, delivery_info), uploading any images that have no remote URL yet, then
            // posts it and stores the returned product_id. Any failing step returns at once.
            // Sections built before that point are dropped, but images already uploaded keep their
            // saved URLs.
            LeopardReturn lr, lrTemp = new LeopardReturn();

            // category_id is sent as an array, even though it only ever holds the one
            // WeiXinProductCategoryID.
            JArray category_id = new JArray();
            category_id.Add(Product.WeiXinProductCategoryID);

            JArray property = new JArray();
            // Each property row becomes one {id, vid} entry, with no grouping. Two rows with the
            // same id produce two separate entries in the array.
            foreach (WX_ProductProperty wxProductProperty in ProductPropertyList)
            {
                property.Add(new JObject(
                     new JProperty("id", wxProductProperty.WeiXinProductPropertyID),
                     new JProperty("vid", wxProductProperty.WeiXinProductPropertyValueID)));
            }

            JArray sku_info = new JArray();
            foreach (WX_ProductSkuInfo wxProductSkuInfo in ProductSkuInfoList)
            {
                JArray vid_list = new JArray();
                // WeiXinProductSkuValueList is split on commas with empty entries kept. So "v1,v2"
                // gives ["v1","v2"], "v1,,v2" gives ["v1","","v2"], and an empty string gives one
                // empty entry.
                string[] arrayVid = wxProductSkuInfo.WeiXinProductSkuValueList.Split(new Char[] { ',' });

                foreach (string item in arrayVid)
                {
                    vid_list.Add(item);
                }

                sku_info.Add(new JObject(
                    new JProperty("id", wxProductSkuInfo.WeiXinProductSkuID),
                    new JProperty("vid", vid_list)));
            }



            JArray detail = new JArray();
            // Detail rows are sent in list order. A row whose DetailType is Text becomes {text},
            // and every other DetailType value is handled as an image.
            foreach (WX_ProductDetail wxProductDetail in ProductDetailList)
            {
                if (wxProductDetail.DetailType == (int)EWeiXinProductDetailType.Text)
                 {
                     detail.Add(new JObject(
                        new JProperty("text", wxProductDetail.DetailText)));
                 }
                else
                {
                    WX_Image wxImgTemp = null;
                    // GetAndUploadImage loads the image row and, if it has no ImageUrl yet,
                    // uploads the file first. That guarantees ImageUrl is filled when it is read
                    // below.
                    lr = GetAndUploadImage(wxProductDetail.ImageID, out wxImgTemp);
                    if (lr.IsUnSuccess())
                    {
                        return lrTemp.ReturnError(lr, "获取图片对象失败");
                    }
                    detail.Add(new JObject(
                        new JProperty("img", wxImgTemp.ImageUrl)));
                }
            }

            WX_Image wxMainImg = null;
            // The main image is resolved after the detail images. If it fails, the detail images
            // uploaded above have already saved their URLs in WX_Image, so a later attempt finds
            // them set and does not upload them again.
            lr = GetAndUploadImage(Product.MainImageID, out wxMainImg);
            if (lr.IsUnSuccess())
            {
                return lrTemp.ReturnError(lr, "获取商品主图片对象失败");
            }
            JArray listImageUrl = new JArray();
            // ImageList is a comma list of local image IDs. Unlike the SKU value split, empty
            // entries are dropped: "3,,7," resolves images 3 and 7 in that order, and an empty
            // ImageList gives an empty img array.
            string[] arrayImg = Product.ImageList.Split(new Char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            foreach (string strImageID in arrayImg)
            {
                int iImageID = 0;
                // iImageID starts at 0 and is passed on with whatever value SafeToInt32 leaves in
                // it.
                ConvertUtil.SafeToInt32(strImageID, out iImageID);
                WX_Image wxImgTemp = null;
                lr = GetAndUploadImage(iImageID, out wxImgTemp);
                if (lr.IsUnSuccess())
                {
                    return lrTemp.ReturnError(lr, "获取图片对象失败");
                }

                listImageUrl.Add(wxImgTemp.ImageUrl);

            }



            // main_img and img carry remote URLs from the upload step, not local image IDs. The
            // property and sku_info arrays built above are placed here unchanged.
            JObject product_base = new JObject(
                new JProperty("category_id", category_id),
                new JProperty("name", Product.WeiXinProductName),
                new JProperty("main_img", wxMainImg.ImageUrl),
                new JProperty("img", listImageUrl),
                new JProperty("property", property),
                new JProperty("sku_info", sku_info),
                new JProperty("buy_limit", Product.BuyLimit)
                );




            JArray sku_list = new JArray();
            // Each SKU row maps to one sku_list entry, in list order. Its sku_id is the stored
            // WeiXinProductSkuPairValue string, the same value AddStock and ReduceStock later send
            // as sku_info. The SKU icon also goes through GetAndUploadImage, so every SKU row
            // needs an ImageID that resolves.
            foreach (WX_ProductSku wxProductSku in ProductSkuList)
            {
                WX_Image wxImgTemp = null;
                lr = GetAndUploadImage(wxProductSku.ImageID, out wxImgTemp);
                if (lr.IsUnSuccess())
                {
                    return lrTemp.ReturnError(lr, "获取图片对象失败");
                }
                sku_list.Add(new JObject(
                    new JProperty("sku_id", wxProductSku.WeiXinProductSkuPairValue),
                    new JProperty("price", wxProductSku.Price),
                    new JProperty("icon_url", wxImgTemp.ImageUrl),
                    new JProperty("product_code", wxProductSku.WeiXinProductSkuCode),
                    new JProperty("ori_price", wxProductSku.OriPrice),
                    new JProperty("quantity", wxProductSku.StockQuantity)));
            }



            // attrext nests the four location fields in their own object and copies the four flags
            // exactly as they are stored on the product.
            JObject attrext = new JObject(
                new JProperty("location", new JObject(                   
                    new JProperty("country", Product.LocationCountry),
                    new JProperty("province", Product.LocationProvince),
                   new JProperty("city", Product.LocationCity),
                   new JProperty("address", Product.LocationAddress))),
               new JProperty("isPostFree", Product.IsPostFree),
               new JProperty("isHasReceipt", Product.IsHasReceipt),
               new JProperty("isUnderGuaranty", Product.IsUnderGuaranty),
              new JProperty("isSupportReplace", Product.IsSupportReplace));

            JArray express = new JArray();
            // Each custom express row becomes {id, price}, with ExpressType as the id. The list is
            // empty unless SubmitProduct loaded rows for a CustomExpress product.
            foreach (WX_ProductCustomExpress  wxProductCustomExpress in ProductCustomExpressList)
            {
                express.Add(new JObject(
                    new JProperty("id", wxProductCustomExpress.ExpressType),
                    new JProperty("price", wxProductCustomExpress.Price)));
            }

            // template_id and the express array are both sent whatever the delivery_type is. This
            // code chooses neither over the other.
            JObject delivery_info = new JObject(
                new JProperty("delivery_type", Product.DeliveryType),
                new JProperty("template_id", Product.ExpressTemplateID),
                new JProperty("express", express));
           



            JObject objTemp = new JObject(
                new JProperty("product_base", product_base),
                new JProperty("sku_list", sku_list),
                new JProperty("attrext", attrext),
                new JProperty("delivery_info", delivery_info));

            // JObject.ToString produces indented JSON. The whitespace does not change the content
            // of the request.
            string strRequestContent = objTemp.ToString();





            // PostToWeiXin swaps the literal ACCESS_TOKEN text in this URL for a token fetched
            // just before sending.
            string strUrl = WeiXinConstants.ApiBaseUrl + "/merchant/create?access_token=ACCESS_TOKEN";
            string strResult = string.Empty;
            LeopardReturn lrPost = PostToWeiXin(strUrl, strRequestContent, ref strResult);
            if (lrPost.IsUnSuccess()) { return lrTemp.ReturnError(lrPost, "提交微信请求失败"); }
            // A reply body that is not a JSON object makes JObject.Parse throw. That case leaves
            // the method as an exception rather than as a LeopardReturn.
            JObject jsonResult = JObject.Parse(strResult);
            string strErrorCode = string.Empty;
            string strErrorMsg = string.Empty;
            string strProductID = string.Empty;        
            // Every method here that calls the API checks the reply the same way: errcode must be
            // present, and its text must be exactly "0". For example, errcode 40001 with errmsg
            // "x" gives an error whose text contains [40001] and [x]. If errmsg is missing, its
            // brackets stay empty.
            JProperty jrErrorCode = jsonResult.Property("errcode");
            if (jrErrorCode == null)
            {
                return lrTemp.ReturnError("返回报文无效");
            }

            strErrorCode = jrErrorCode.Value.ToString();
            if (strErrorCode != "0")
            {
                JProperty jrErrorMsg = jsonResult.Property("errmsg");
                if (jrErrorMsg != null)
                {
                    strErrorMsg = jrErrorMsg.Value.ToString();
                }
                return lrTemp.ReturnError(string.Format("微信返回失败，错误码[{0:S}]，错误信息[{1:S}]", strErrorCode, strErrorMsg));
            }

            // product_id is read only after errcode is "0". A success reply that lacks it is still
            // reported as an invalid reply.
            JProperty jrProductID = jsonResult.Property("product_id");
            if (jrProductID == null)
            {
                return lrTemp.ReturnError("返回报文无效");
            }

            strProductID = jrProductID.Value.ToString();
            // Stores the remote product ID on the local row. The remote create has already
            // succeeded by this point, so a failed Update leaves the local row without
            // WeiXinProductID while the remote product exists.
            Product.WeiXinProductID = strProductID;
            lr = Product.x.Update();
            if (lr.IsUnSuccess())
            {
                return lrTemp.ReturnError(lr, "更新微信商品ID失败");
            }

            return lrTemp.ReturnSuccess();
        }



        /// <summary>
        /// 获取所有二级商品类目
        /// </summary>
        /// <param name="ParentProductCateogoryID">父商品类目ID，取值参考商品类目返回数据</param>
        /// <param name="ProductCategoryList">返回商品类目集合</param>
        /// <returns></returns>
        public LeopardReturn QueryProductCategoryList(string ParentProductCateogoryID, out ArrayList ProductCategoryList)
        {
            // Requests the direct children of one category ID. Each {id, name} entry in cate_list
            // becomes one WX_ProductCategory, in reply order.
            LeopardReturn lr, lrTemp = new LeopardReturn();

            // The out list is assigned before any request, so callers always get a non-null list.
            // After a failure partway through the loop, it holds the categories parsed before the
            // bad entry.
            ProductCategoryList = new ArrayList();

            JObject objTemp = new JObject(
                new JProperty("cate_id", ParentProductCateogoryID));
            string strRequestContent = objTemp.ToString();

            string strUrl = WeiXinConstants.ApiBaseUrl + "/merchant/category/getsub?access_token=ACCESS_TOKEN";



            string strResult = string.Empty;
            LeopardReturn lrPost = PostToWeiXin(strUrl, strRequestContent, ref strResult);
            if (lrPost.IsUnSuccess()) { return lrTemp.ReturnError(lrPost, "提交微信请求失败"); }
            JObject jsonResult = JObject.Parse(strResult);
            string strErrorCode = string.Empty;
            string strErrorMsg = string.Empty;

            JProperty jpTemp;

            jpTemp = jsonResult.Property("errcode");
            if (jpTemp == null) { return lrTemp.ReturnError("返回报文无效"); }
            strErrorCode = jpTemp.Value.ToString();
            if (strErrorCode != "0")
            {
                jpTemp = jsonResult.Property("errmsg");
                if (jpTemp != null) { strErrorMsg = jpTemp.Value.ToString(); }
                return lrTemp.ReturnError(string.Format("微信返回失败，错误码[{0:S}]，错误信息[{1:S}]", strErrorCode, strErrorMsg));
            }

            // cate_list must exist. Every entry must have both id and name, and the first entry
            // missing either one ends the whole parse.
            jpTemp = jsonResult.Property("cate_list");
            if (jpTemp == null) { return lrTemp.ReturnError("返回报文无效"); }
            JArray jaCateList = jpTemp.Value as JArray;
            foreach (JObject joCate in jaCateList.Children())
            {
                WX_ProductCategory wxProductCategory = new WX_ProductCategory();
                jpTemp = joCate.Property("id");
                if (jpTemp == null) { return lrTemp.ReturnError("返回报文无效"); }
                // IDs are kept as the token's text, so a numeric id 537 is stored as "537". That
                // matches the string cate_id these methods send.
                wxProductCategory.WeiXinProductCategoryID = jpTemp.Value.ToString();
                jpTemp = joCate.Property("name");
                if (jpTemp == null) { return lrTemp.ReturnError("返回报文无效"); }
                wxProductCategory.WeiXinProductCategoryName = jpTemp.Value.ToString();
                ProductCategoryList.Add(wxProductCategory);
            }

            return lrTemp.ReturnSuccess();

        }
        /// <summary>
        /// 获取指定商品类目的SKU配置
        /// </summary>
        /// <param name="ProductCateogoryID">商品类目ID</param>
        /// <param name="ProductSkuConfigExList">返回SKU配置集合</param>
        /// <returns></returns>
        public LeopardReturn QueryProductSkuConfigList(string ProductCateogoryID,out ArrayList ProductSkuConfigExList)
        {
            // Reads sku_table for one category into two levels. There is one WX_ProductSkuConfigEx
            // per SKU attribute, and each holds its list of WX_ProductSkuValueConfig entries, all
            // in reply order.
            LeopardReturn lr, lrTemp = new LeopardReturn();

            // Assigned before the request, like the category list, so the caller gets a non-null
            // list even when the call fails.
            ProductSkuConfigExList = new ArrayList();

            JObject objTemp = new JObject(
               new JProperty("cate_id", ProductCateogoryID));
            string strRequestContent = objTemp.ToString();
          
            string strUrl = WeiXinConstants.ApiBaseUrl + "/merchant/category/getsku?access_token=ACCESS_TOKEN";



            string strResult = string.Empty;
            LeopardReturn lrPost = PostToWeiXin(strUrl, strRequestContent, ref strResult);
            if (lrPost.IsUnSuccess()) { return lrTemp.ReturnError(lrPost, "提交微信请求失败"); }
            JObject jsonResult = JObject.Parse(strResult);
            string strErrorCode = string.Empty;
            string strErrorMsg = string.Empty;

            JProperty jpTemp;

            jpTemp = jsonResult.Property("errcode");
            if (jpTemp == null) { return lrTemp.ReturnError("返回报文无效"); }
            strErrorCode = jpTemp.Value.ToString();
            if (strErrorCode != "0")
            {
                jpTemp = jsonResult.Property("errmsg");
                if (jpTemp != null) { strErrorMsg = jpTemp.Value.ToString(); }
                return lrTemp.ReturnError(string.Format("微信返回失败，错误码[{0:S}]，错误信息[{1:S}]", strErrorCode, strErrorMsg));
            }

            jpTemp = jsonResult.Property("sku_table");
            if (jpTemp == null) { return lrTemp.ReturnError("返回报文无效"); }
            JArray jaPropertyList = jpTemp.Value as JArray;
            foreach (JObject joProperty in jaPropertyList.Children())
            {
                WX_ProductSkuConfigEx wxProductSkuConfigEx = new WX_ProductSkuConfigEx();
                jpTemp = joProperty.Property("id");
                if (jpTemp == null) { return lrTemp.ReturnError("返回报文无效"); }
                wxProductSkuConfigEx.ProductSkuConfig.WeiXinProductSkuID = jpTemp.Value.ToString();
                // The reply entries do not carry the category, so it is copied from the argument
                // that was sent in the request.
                wxProductSkuConfigEx.ProductSkuConfig.WeiXinProductCategoryID = ProductCateogoryID;
                jpTemp = joProperty.Property("name");
                if (jpTemp == null) { return lrTemp.ReturnError("返回报文无效"); }
                wxProductSkuConfigEx.ProductSkuConfig.WeiXinProductSkuName = jpTemp.Value.ToString();


                jpTemp = joProperty.Property("value_list");
                if (jpTemp == null) { return lrTemp.ReturnError("返回报文无效"); }
                JArray jaValueList = jpTemp.Value as JArray;
                foreach(JObject joValue in jaValueList.Children() ) 
                {
                    WX_ProductSkuValueConfig wxProductSkuValueConfig = new WX_ProductSkuValueConfig();
                    // Each value repeats its parent SKU ID, copied from the config built above
                    // rather than read from the value entry.
                    wxProductSkuValueConfig.WeiXinProductSkuID = wxProductSkuConfigEx.ProductSkuConfig.WeiXinProductSkuID;

                    jpTemp = joValue.Property("id");
                    if (jpTemp == null) { return lrTemp.ReturnError("返回报文无效"); }
                    wxProductSkuValueConfig.WeiXinProductSkuValueID = jpTemp.Value.ToString();

                    jpTemp = joValue.Property("name");
                    if (jpTemp == null) { return lrTemp.ReturnError("返回报文无效"); }
                    wxProductSkuValueConfig.WeiXinProductSkuValueName = jpTemp.Value.ToString();

                    wxProductSkuConfigEx.ProductSkuValueConfigList.Add(wxProductSkuValueConfig);

                }
                // A config is added only after all of its values have parsed. An error in any
                // value drops that config and returns with the earlier configs still in the list.
                ProductSkuConfigExList.Add(wxProductSkuConfigEx);
            }

            return lrTemp.ReturnSuccess();

        }


        /// <summary>
        /// 删除微信商品
        /// </summary>
        /// <param name="ProductID">微信商品ID</param>
        /// <returns></returns>
        public LeopardReturn DeleteProduct(string ProductID)
        {
            // ProductID here is the remote product ID string, not the local int that SubmitProduct
            // takes. Success means only that errcode is "0"; no payload is read, and no local row
            // is changed.
            LeopardReturn lrTemp = new LeopardReturn();


            JObject objTemp = new JObject(
                new JProperty("product_id", ProductID));
            string strRequestContent = objTemp.ToString();

            string strUrl = WeiXinConstants.ApiBaseUrl + "/merchant/del?access_token=ACCESS_TOKEN";





            string strResult = string.Empty;
            LeopardReturn lrPost = PostToWeiXin(strUrl, strRequestContent, ref strResult);
            if (lrPost.IsUnSuccess()) { return lrTemp.ReturnError(lrPost, "提交微信请求失败"); }
            JObject jsonResult = JObject.Parse(strResult);
            string strErrorCode = string.Empty;
            string strErrorMsg = string.Empty;
            JProperty jpTemp = jsonResult.Property("errcode");

            if (jpTemp == null) { return lrTemp.ReturnError("返回报文无效"); }
            strErrorCode = jpTemp.Value.ToString();
            if (strErrorCode != "0")
            {
                jpTemp = jsonResult.Property("errmsg");
                if (jpTemp != null) { strErrorMsg = jpTemp.Value.ToString(); }
                return lrTemp.ReturnError(string.Format("微信返回失败，错误码[{0:S}]，错误信息[{1:S}]", strErrorCode, strErrorMsg));
            }

            return lrTemp.ReturnSuccess();
        }


        /// <summary>
        /// 商品上下架
        /// </summary>
        /// <param name="ProductID">微信商品ID</param>
        /// <param name="Status">0-上架，1-下架</param>
        /// <returns></returns>
        public LeopardReturn UpdateProductStatus(string ProductID, int Status)
        {
            // Status is sent unchanged in the body; this method does not check its value. Like
            // DeleteProduct, it only checks errcode and changes nothing locally.
            LeopardReturn lrTemp = new LeopardReturn();


            JObject objTemp = new JObject(
                new JProperty("product_id", ProductID),
                new JProperty("status", Status));
            string strRequestContent = objTemp.ToString();

            string strUrl = WeiXinConstants.ApiBaseUrl + "/merchant/modproductstatus?access_token=ACCESS_TOKEN";





            string strResult = string.Empty;
            LeopardReturn lrPost = PostToWeiXin(strUrl, strRequestContent, ref strResult);
            if (lrPost.IsUnSuccess()) { return lrTemp.ReturnError(lrPost, "提交微信请求失败"); }
            JObject jsonResult = JObject.Parse(strResult);
            string strErrorCode = string.Empty;
            string strErrorMsg = string.Empty;
            JProperty jpTemp = jsonResult.Property("errcode");

            if (jpTemp == null) { return lrTemp.ReturnError("返回报文无效"); }
            strErrorCode = jpTemp.Value.ToString();
            if (strErrorCode != "0")
            {
                jpTemp = jsonResult.Property("errmsg");
                if (jpTemp != null) { strErrorMsg = jpTemp.Value.ToString(); }
                return lrTemp.ReturnError(string.Format("微信返回失败，错误码[{0:S}]，错误信息[{1:S}]", strErrorCode, strErrorMsg));
            }

            return lrTemp.ReturnSuccess();
        }


        /// <summary>
        /// 增加SKU数量
        /// </summary>
        /// <param name="WeiXinProductID">微信商品ID</param>
        /// <param name="WeiXinProductSkuPairValue">微信SKU组合字符串ID</param>
        /// <param name="Quantity">增加数量</param>
        /// <returns></returns>
        public LeopardReturn AddStock(string WeiXinProductID, string WeiXinProductSkuPairValue, double Quantity)
        {
            // Quantity is a double and goes into the JSON as a number. sku_info carries the same
            // pair string that AddProduct sent as sku_id, which ties the change to that SKU. The
            // local stock fields are not updated.
            LeopardReturn lrTemp = new LeopardReturn();


            JObject objTemp = new JObject(
               new JProperty("product_id", WeiXinProductID),
               new JProperty("sku_info", WeiXinProductSkuPairValue),
              new JProperty("quantity", Quantity));
            string strRequestContent = objTemp.ToString();

            string strUrl = WeiXinConstants.ApiBaseUrl + "/merchant/stock/add?access_token=ACCESS_TOKEN";




            string strResult = string.Empty;
            LeopardReturn lrPost = PostToWeiXin(strUrl, strRequestContent, ref strResult);
            if (lrPost.IsUnSuccess()) { return lrTemp.ReturnError(lrPost, "提交微信请求失败"); }
            JObject jsonResult = JObject.Parse(strResult);
            string strErrorCode = string.Empty;
            string strErrorMsg = string.Empty;
            JProperty jpTemp = jsonResult.Property("errcode");

            if (jpTemp == null) { return lrTemp.ReturnError("返回报文无效"); }
            strErrorCode = jpTemp.Value.ToString();
            if (strErrorCode != "0")
            {
                jpTemp = jsonResult.Property("errmsg");
                if (jpTemp != null) { strErrorMsg = jpTemp.Value.ToString(); }
                return lrTemp.ReturnError(string.Format("微信返回失败，错误码[{0:S}]，错误信息[{1:S}]", strErrorCode, strErrorMsg));
            }

            return lrTemp.ReturnSuccess();
        }


        /// <summary>
        /// 减少SKU数量
        /// </summary>
        /// <param name="WeiXinProductID">微信商品ID</param>
        /// <param name="WeiXinProductSkuPairValue">微信SKU组合字符串ID</param>
        /// <param name="Quantity">减少数量</param>
        /// <returns></returns>
        public LeopardReturn ReduceStock(string WeiXinProductID, string WeiXinProductSkuPairValue, double Quantity)
        {
            // Same body as AddStock; only the endpoint path differs. Local stock is not changed
            // here either.
            LeopardReturn lrTemp = new LeopardReturn();


            JObject objTemp = new JObject(
               new JProperty("product_id", WeiXinProductID),
               new JProperty("sku_info", WeiXinProductSkuPairValue),
              new JProperty("quantity", Quantity));
            string strRequestContent = objTemp.ToString();

            string strUrl = WeiXinConstants.ApiBaseUrl + "/merchant/stock/reduce?access_token=ACCESS_TOKEN";




            string strResult = string.Empty;
            LeopardReturn lrPost = PostToWeiXin(strUrl, strRequestContent, ref strResult);
            if (lrPost.IsUnSuccess()) { return lrTemp.ReturnError(lrPost, "提交微信请求失败"); }
            JObject jsonResult = JObject.Parse(strResult);
            string strErrorCode = string.Empty;
            string strErrorMsg = string.Empty;
            JProperty jpTemp = jsonResult.Property("errcode");

            if (jpTemp == null) { return lrTemp.ReturnError("返回报文无效"); }
            strErrorCode = jpTemp.Value.ToString();
            if (strErrorCode != "0")
            {
                jpTemp = jsonResult.Property("errmsg");
                if (jpTemp != null) { strErrorMsg = jpTemp.Value.ToString(); }
                return lrTemp.ReturnError(string.Format("微信返回失败，错误码[{0:S}]，错误信息[{1:S}]", strErrorCode, strErrorMsg));
            }

            return lrTemp.ReturnSuccess();
        }





        /// <summary>
        /// 添加邮费模板
        /// </summary>
        /// <param name="ExpressTemplateID">系统邮费模板ID</param>
        /// <returns></returns>
        public LeopardReturn AddExpressTemplate(int ExpressTemplateID)
        {
            // Builds a delivery template from one WX_ExpressTemplate row and its
            // WX_ExpressTemplateTopFee rows, posts it, and stores the returned template_id on the
            // template row. Unlike the other calls, it fetches the token and posts with HttpUtil
            // directly rather than through PostToWeiXin. The reply checks are the same.
            LeopardReturn lr, lrTemp = new LeopardReturn();

            // 查询邮费模板，组交易字段与基准费用字段
            WX_ExpressTemplate wxTemplate = new WX_ExpressTemplate();
            wxTemplate.ExpressTemplateID = ExpressTemplateID;
            lr = wxTemplate.x.SelectByIdentity();
            if (lr.IsUnSuccess())
            {
                    return lrTemp.ReturnError(lr, "查询邮费模板失败");
            }


            // 查询邮费模板具体费用
            string strSql = "select ExpressType from WX_ExpressTemplateTopFee where ExpressTemplateID={0:D} group by ExpressType";

            // ExpressTemplateID is an int formatted with D, so only digits (and a minus sign)
            // reach the SQL text. GROUP BY returns one row per distinct ExpressType. For example,
            // fee rows of types A, A, B give two loop passes, A and B.
            strSql = string.Format(strSql, ExpressTemplateID);
            System.Data.DataTable tb = null;
            lr = Leopard.Data.DatabaseFactory.GetCurrent().GetDataTable(strSql, out tb);
            if (lr.IsUnSuccess())
            {
                return lrTemp.ReturnError(lr, "查询邮费模板具体费用失败");
            }

            JArray jaTopFeeArray = new JArray();
            foreach (System.Data.DataRow dr in tb.Rows)
            {
                // The cast requires the ExpressType column to come back as a string. The same
                // value then serves as a query filter and as the Type field in the JSON.
                string strExpressType = (string)dr["ExpressType"];

                // 查询默认邮费模板费用
                EntityQueryer eqTopFeeDefault = new EntityQueryer("WX_ExpressTemplateTopFee");
                eqTopFeeDefault.AddFilter("ExpressTemplateID", ExpressTemplateID);
                eqTopFeeDefault.AddFilter("ExpressType", strExpressType);
                eqTopFeeDefault.AddFilter("TopFeeType", (int)EWeiXinExpressTemplateTopFeeType.Normal);
                lr = eqTopFeeDefault.Query();

                if (lr.IsUnSuccess())
                {
                    return lrTemp.ReturnError(lr, "查询邮费模板具体费用失败");
                }

                // Each express type must have exactly one Normal fee row. Zero rows, or two or
                // more, both fail the whole template before anything is sent.
                if (eqTopFeeDefault.EntityList.Count != 1)
                {
                    return lrTemp.ReturnError("邮费模板默认具体费用没有设置");
                }

                WX_ExpressTemplateTopFee wxTopFeeDefault = eqTopFeeDefault.GetEntity(0) as WX_ExpressTemplateTopFee;
                


                // These property names are PascalCase as written, unlike the snake_case names in
                // the product and order bodies.
                JObject joTopFeeDefault = new JObject();
                joTopFeeDefault.Add(new JProperty("StartStandards", wxTopFeeDefault.StartStandards));
                joTopFeeDefault.Add(new JProperty("StartFees", wxTopFeeDefault.StartFees));
                joTopFeeDefault.Add(new JProperty("AddStandards", wxTopFeeDefault.AddStandards));
                joTopFeeDefault.Add(new JProperty("AddFees", wxTopFeeDefault.AddFees));

                // 查询特殊邮费模板费用
                EntityQueryer eqTopFeeCustom = new EntityQueryer("WX_ExpressTemplateTopFee");
                eqTopFeeCustom.AddFilter("ExpressTemplateID", ExpressTemplateID);
                eqTopFeeCustom.AddFilter("ExpressType", strExpressType);
                eqTopFeeCustom.AddFilter("TopFeeType", (int)EWeiXinExpressTemplateTopFeeType.Custom);
                lr = eqTopFeeCustom.Query();

                if (lr.IsUnSuccess())
                {
                    return lrTemp.ReturnError(lr, "查询邮费模板具体费用失败");
                }

                JArray jaTopFeeCustom = new JArray();
                // Custom fee rows are optional. With none, Custom is an empty array, while Normal
                // is always present.
                if (eqTopFeeCustom.EntityList.Count > 0)
                {
                    foreach (WX_ExpressTemplateTopFee wxTopFeeCustom in eqTopFeeCustom.EntityList)
                    {
                        JObject joTopFeeCustom = new JObject();
                        joTopFeeCustom.Add(new JProperty("StartStandards", wxTopFeeCustom.StartStandards));
                        joTopFeeCustom.Add(new JProperty("StartFees", wxTopFeeCustom.StartFees));
                        joTopFeeCustom.Add(new JProperty("AddStandards", wxTopFeeCustom.AddStandards));
                        joTopFeeCustom.Add(new JProperty("AddFees", wxTopFeeCustom.AddFees));
                        // Custom rows add destination country, province and city to the four fee
                        // fields used by Normal.
                        joTopFeeCustom.Add(new JProperty("DestCountry", wxTopFeeCustom.DestCountry));
                        joTopFeeCustom.Add(new JProperty("DestProvince", wxTopFeeCustom.DestProvince));
                        joTopFeeCustom.Add(new JProperty("DestCity", wxTopFeeCustom.DestCity));

                        jaTopFeeCustom.Add(joTopFeeCustom);
                    }
                }

                JObject joTopFeeInfo = new JObject();
                joTopFeeInfo.Add(new JProperty("Type", strExpressType));
                joTopFeeInfo.Add(new JProperty("Normal", joTopFeeDefault));
                joTopFeeInfo.Add(new JProperty("Custom", jaTopFeeCustom));

                jaTopFeeArray.Add(joTopFeeInfo);
               

            }

            // The TopFee array holds one entry per express type, in the order the grouped query
            // returned them.
            JObject joTemplate = new JObject(
                new JProperty("Name", wxTemplate.WeiXinExpressTemplateName),
               new JProperty("Assumer", wxTemplate.Assumer),
              new JProperty("Valuation", wxTemplate.Valuation),
             new JProperty("TopFee", jaTopFeeArray));
         

            JObject objTemp = new JObject(new JProperty("delivery_template", joTemplate));

            string strRequestContent = objTemp.ToString();



            // The token comes from the same common cache that PostToWeiXin uses. A failure stops
            // the method before any request is sent.
            lr = WeiXinFactory.GetWeiXinCommonCache().GetAccessToken();
            if (lr.IsUnSuccess())
            {
                return lrTemp.ReturnError(lr, "获取微信AccessToken失败");
            }

            string strAccessToken = lr.GetStringValue();
            // The URL is built by appending the token directly, so there is no ACCESS_TOKEN text
            // to replace.
            string strUrl = WeiXinConstants.ApiBaseUrl + "/merchant/express/add?" + "access_token=" + strAccessToken;
            string strContent = string.Empty;
            lr = HttpUtil.PostHttpRequest(strUrl, strRequestContent, Encoding.UTF8, null, ref strContent);
            if (lr.IsUnSuccess())
            {
                return lrTemp.ReturnError(lr, "发送HTTP请求失败");
            }


            JObject jsonResult = JObject.Parse(strContent);
            string strErrorCode = string.Empty;
            string strErrorMsg = string.Empty;
            string strTemplateID = string.Empty;

            JProperty jpTemp = jsonResult.Property("errcode");
            if (jpTemp == null)
            {
                return lrTemp.ReturnError("返回报文无效");
            }

            strErrorCode = jpTemp.Value.ToString();
            if (strErrorCode != "0")
            {
                jpTemp = jsonResult.Property("errmsg");
                if (jpTemp != null)
                {
                    strErrorMsg = jpTemp.Value.ToString();
                }
                return lrTemp.ReturnError(string.Format("微信返回失败，错误码[{0:S}]，错误信息[{1:S}]", strErrorCode, strErrorMsg));
            }

            jpTemp = jsonResult.Property("template_id");
            if (jpTemp == null)
            {
                return lrTemp.ReturnError("返回报文无效");
            }

            strTemplateID = jpTemp.Value.ToString();
            // Convert.ToInt32 throws on a template_id that is not numeric or is out of range,
            // rather than returning an error. UpdateByIdentity then saves the ID on the row that
            // was loaded by identity above.
            wxTemplate.WeiXinExpressTemplateID = Convert.ToInt32(strTemplateID);
            lr = wxTemplate.x.UpdateByIdentity();
            if (lr.IsUnSuccess())
            {
                return lrTemp.ReturnError(lr, "更新微信邮费模板ID失败");
            }

            return lrTemp.ReturnSuccess();
        }


      
        /// <summary>
        /// 根据商品订单ID，获取商品订单信息
        /// </summary>
        /// <param name="WeiXinOrderID">商品订单ID</param>
        /// <param name="Order">返回订单</param>
        /// <returns></returns>
        public LeopardReturn GetOrderByID(string WeiXinOrderID, WX_Order Order)
        {
            // Order is supplied by the caller and filled in place; no new object is created. If
            // the call fails, Order may already hold the fields that were read before the missing
            // one.
            LeopardReturn lr, lrTemp = new LeopardReturn();

            JObject objTemp = new JObject(new JProperty("order_id", WeiXinOrderID));
            string strRequestContent = objTemp.ToString();

            string strUrl = WeiXinConstants.ApiBaseUrl + "/merchant/order/getbyid?access_token=ACCESS_TOKEN";

            string strResult = string.Empty;
            LeopardReturn lrPost = PostToWeiXin(strUrl, strRequestContent, ref strResult);
            if (lrPost.IsUnSuccess()) { return lrTemp.ReturnError(lrPost, "提交微信请求失败"); }
            JObject jsonResult = JObject.Parse(strResult);
            string strErrorCode = string.Empty;
            string strErrorMsg = string.Empty;

            JProperty jpTemp = jsonResult.Property("errcode");
            if (jpTemp == null)
            {
                return lrTemp.ReturnError("返回报文无效");
            }

            strErrorCode = jpTemp.Value.ToString();
            if (strErrorCode != "0")
            {
                jpTemp = jsonResult.Property("errmsg");
                if (jpTemp != null)
                {
                    strErrorMsg = jpTemp.Value.ToString();
                }
                return lrTemp.ReturnError(string.Format("微信返回失败，错误码[{0:S}]，错误信息[{1:S}]", strErrorCode, strErrorMsg));
            }
            // The order payload is read only after errcode is "0". Its fields are copied by
            // ReadOrderFromJsonObject, which this method shares with GetOrderByFilter.
            jpTemp = jsonResult.Property("order");
            if (jpTemp == null)
            {
                return lrTemp.ReturnError("返回报文无效");
            }

            JObject jsonOrderObject=  jpTemp.Value as JObject;
            lr  = ReadOrderFromJsonObject(jsonOrderObject, Order);
            if (lr.IsUnSuccess())
            {
                return lrTemp.ReturnError(lr, "读取订单失败");
            }

           return lrTemp.ReturnSuccess();
        }

        /// <summary>
        /// 批量获取订单信息
        /// </summary>
        /// <param name="BeginTime">起始时间</param>
        /// <param name="EndTime">终止时间</param>
        /// <param name="Status">订单状态，0-全部，1：待发货，2：已发货，3：完成，4：取消</param>
        /// <param name="OrderList">返回订单集合</param>
        /// <returns></returns>
        public LeopardReturn GetOrderByFilter(DateTime BeginTime, DateTime EndTime, int Status, ArrayList OrderList)
        {
            // Each DateTime is converted by DateTimeUtil, then divided by 1000 with integer
            // division, which is the reverse of the multiply by 1000 in ReadOrderFromJsonObject.
            // For example, 1400000000999 is sent as 1400000000, and the last three digits are
            // dropped.
            LeopardReturn lr, lrTemp = new LeopardReturn();


            long lBeginTimeStamp = DateTimeUtil.GetJavaTicksFromDateTime(BeginTime);
            long lEndTimeStamp = DateTimeUtil.GetJavaTicksFromDateTime(EndTime);

            JObject objTemp = new JObject(new JProperty("status", Status), new JProperty("begintime", lBeginTimeStamp / 1000), new JProperty("endtime", lEndTimeStamp / 1000));
            string strRequestContent = objTemp.ToString();

            string strUrl = WeiXinConstants.ApiBaseUrl + "/merchant/order/getbyfilter?access_token=ACCESS_TOKEN";

            string strResult = string.Empty;
            LeopardReturn lrPost = PostToWeiXin(strUrl, strRequestContent, ref strResult);
            if (lrPost.IsUnSuccess()) { return lrTemp.ReturnError(lrPost, "提交微信请求失败"); }
            JObject jsonResult = JObject.Parse(strResult);
            string strErrorCode = string.Empty;
            string strErrorMsg = string.Empty;

            JProperty jpTemp = jsonResult.Property("errcode");
            if (jpTemp == null)
            {
                return lrTemp.ReturnError("返回报文无效");
            }

            strErrorCode = jpTemp.Value.ToString();
            if (strErrorCode != "0")
            {
                jpTemp = jsonResult.Property("errmsg");
                if (jpTemp != null)
                {
                    strErrorMsg = jpTemp.Value.ToString();
                }
                return lrTemp.ReturnError(string.Format("微信返回失败，错误码[{0:S}]，错误信息[{1:S}]", strErrorCode, strErrorMsg));
            }
            jpTemp = jsonResult.Property("order_list");
            if (jpTemp == null)
            {
                return lrTemp.ReturnError("返回报文无效");
            }

            JArray jaOrderList = jpTemp.Value as JArray;
            // OrderList comes from the caller and is appended to, not cleared, so orders added
            // earlier stay in it. If one order cannot be read, the loop stops, and the orders of
            // this call read before it remain in the list.
            foreach (JObject jsonOrderObject in jaOrderList.Children())
            {
                WX_Order order = new WX_Order();
                lr = ReadOrderFromJsonObject(jsonOrderObject, order);
                if (lr.IsUnSuccess())
                {
                    return lrTemp.ReturnError(lr, "读取订单失败");
                }

                OrderList.Add(order);


            }

           return lrTemp.ReturnSuccess();
        }

        /// <summary>
        /// 订单发货
        /// </summary>
        /// <param name="WeiXinOrderID">微信订单ID</param>
        /// <param name="DeliveryCompany">物流公司代码</param>
        /// <param name="DeliveryID">物流单据ID</param>
        /// <returns></returns>
        public LeopardReturn SetDelivery(string WeiXinOrderID, string DeliveryCompany, string DeliveryID)
        {
            // DeliveryID is sent as delivery_track_no and DeliveryCompany as delivery_company.
            // Only the remote order changes; nothing local is updated.
            LeopardReturn lrTemp = new LeopardReturn();


            JObject objTemp = new JObject(new JProperty("order_id", WeiXinOrderID),
                new JProperty("delivery_company", DeliveryCompany),
                new JProperty("delivery_track_no", DeliveryID));
            string strRequestContent = objTemp.ToString();
          
            string strUrl = WeiXinConstants.ApiBaseUrl + "/merchant/order/setdelivery?access_token=ACCESS_TOKEN";






            string strResult = string.Empty;
            LeopardReturn lrPost = PostToWeiXin(strUrl, strRequestContent, ref strResult);
            if (lrPost.IsUnSuccess()) { return lrTemp.ReturnError(lrPost, "提交微信请求失败"); }
            JObject jsonResult = JObject.Parse(strResult);
            string strErrorCode = string.Empty;
            string strErrorMsg = string.Empty;
            JProperty jpTemp = jsonResult.Property("errcode");

            if (jpTemp == null) { return lrTemp.ReturnError("返回报文无效"); }
            strErrorCode = jpTemp.Value.ToString();
            if (strErrorCode != "0")
            {
                jpTemp = jsonResult.Property("errmsg");
                if (jpTemp != null) { strErrorMsg = jpTemp.Value.ToString();}
                return lrTemp.ReturnError(string.Format("微信返回失败，错误码[{0:S}]，错误信息[{1:S}]", strErrorCode, strErrorMsg));
            }

            return lrTemp.ReturnSuccess();
        }










        /// <summary>
        /// 关闭订单
        /// </summary>
        /// <param name="WeiXinOrderID">微信订单ID</param>
        /// <returns></returns>
        public LeopardReturn CloseOrder(string WeiXinOrderID)
        {
            // Sends only the order ID and checks errcode. The local WX_Order rows are not touched.
            LeopardReturn lrTemp = new LeopardReturn();


            JObject objTemp = new JObject(new JProperty("order_id", WeiXinOrderID));
            string strRequestContent = objTemp.ToString();

            string strUrl = WeiXinConstants.ApiBaseUrl + "/merchant/order/close?access_token=ACCESS_TOKEN";




            string strResult = string.Empty;
            LeopardReturn lrPost = PostToWeiXin(strUrl, strRequestContent, ref strResult);
            if (lrPost.IsUnSuccess()) { return lrTemp.ReturnError(lrPost, "提交微信请求失败"); }
            JObject jsonResult = JObject.Parse(strResult);
            string strErrorCode = string.Empty;
            string strErrorMsg = string.Empty;
            JProperty jpTemp = jsonResult.Property("errcode");

            if (jpTemp == null) { return lrTemp.ReturnError("返回报文无效"); }
            strErrorCode = jpTemp.Value.ToString();
            if (strErrorCode != "0")
            {
                jpTemp = jsonResult.Property("errmsg");
                if (jpTemp != null) { strErrorMsg = jpTemp.Value.ToString(); }
                return lrTemp.ReturnError(string.Format("微信返回失败，错误码[{0:S}]，错误信息[{1:S}]", strErrorCode, strErrorMsg));
            }

            return lrTemp.ReturnSuccess();
        }

        /// <summary>
        /// 从JsonObject中读取订单
        /// </summary>
        /// <param name="JsonObject">订单JSON对象</param>
        /// <param name="Order">返回订单</param>
        /// <returns></returns>
        private LeopardReturn ReadOrderFromJsonObject(JObject JsonObject, WX_Order Order)
        {
            // Copies a fixed set of order fields from one JSON order into Order, in the order
            // written. Every field is required: the first missing property returns an error and
            // leaves Order filled only up to that field. Numeric fields go through ToString and
            // then Convert, so a value that is present but not numeric throws rather than
            // returning an error.
            JProperty jpTemp;

            LeopardReturn lrTemp = new LeopardReturn();

            jpTemp = JsonObject.Property("order_id");
            if (jpTemp == null)
            {
                return lrTemp.ReturnError("返回报文无效");
            }
            Order.WeiXinOrderID = jpTemp.Value.ToString();

            jpTemp = JsonObject.Property("order_status");
            if (jpTemp == null)
            {
                return lrTemp.ReturnError("返回报文无效");
            }
            // Converting through the text form accepts both a JSON number 2 and a JSON string "2"
            // as status 2.
            Order.Status = Convert.ToInt32( jpTemp.Value.ToString());

            jpTemp = JsonObject.Property("order_total_price");
            if (jpTemp == null)
            {
                return lrTemp.ReturnError("返回报文无效");
            }
            Order.TotalPrice = Convert.ToDouble(jpTemp.Value.ToString());

            jpTemp = JsonObject.Property("order_create_time");
            if (jpTemp == null)
            {
                return lrTemp.ReturnError("返回报文无效");
            }
            long lCreateTime = Convert.ToInt64(jpTemp.Value.ToString());
            // order_create_time is multiplied by 1000 before DateTimeUtil converts it, matching
            // the division in GetOrderByFilter. For example, 1400000000 becomes 1400000000000.
            Order.CreateTime = DateTimeUtil.GetDateTimeFromJavaTicks(lCreateTime * 1000);

            jpTemp = JsonObject.Property("order_express_price");
            if (jpTemp == null)
            {
                return lrTemp.ReturnError("返回报文无效");
            }
            Order.ExpressPrice = Convert.ToDouble(jpTemp.Value.ToString());

            jpTemp = JsonObject.Property("buyer_openid");
            if (jpTemp == null)
            {
                return lrTemp.ReturnError("返回报文无效");
            }
            Order.BuyerOpenID = jpTemp.Value.ToString();

            jpTemp = JsonObject.Property("buyer_nick");
            if (jpTemp == null)
            {
                return lrTemp.ReturnError("返回报文无效");
            }
            Order.BuyerNick = jpTemp.Value.ToString();

            jpTemp = JsonObject.Property("receiver_name");
            if (jpTemp == null)
            {
                return lrTemp.ReturnError("返回报文无效");
            }
            Order.ReceiverName = jpTemp.Value.ToString();

            jpTemp = JsonObject.Property("receiver_province");
            if (jpTemp == null)
            {
                return lrTemp.ReturnError("返回报文无效");
            }
            Order.ReceiverProvince = jpTemp.Value.ToString();

            jpTemp = JsonObject.Property("receiver_city");
            if (jpTemp == null)
            {
                return lrTemp.ReturnError("返回报文无效");
            }
            Order.ReceiverCity = jpTemp.Value.ToString();

            jpTemp = JsonObject.Property("receiver_address");
            if (jpTemp == null)
            {
                return lrTemp.ReturnError("返回报文无效");
            }
            Order.ReceiverAddress = jpTemp.Value.ToString();

            jpTemp = JsonObject.Property("receiver_mobile");
            if (jpTemp == null)
            {
                return lrTemp.ReturnError("返回报文无效");
            }
            Order.ReceiverMobile = jpTemp.Value.ToString();

            jpTemp = JsonObject.Property("receiver_phone");
            if (jpTemp == null)
            {
                return lrTemp.ReturnError("返回报文无效");
            }
            Order.ReceiverPhone = jpTemp.Value.ToString();

            jpTemp = JsonObject.Property("product_id");
            if (jpTemp == null)
            {
                return lrTemp.ReturnError("返回报文无效");
            }
            Order.WeiXinProductID = jpTemp.Value.ToString();

            jpTemp = JsonObject.Property("product_name");
            if (jpTemp == null)
            {
                return lrTemp.ReturnError("返回报文无效");
            }
            Order.WeiXinProductName = jpTemp.Value.ToString();

            jpTemp = JsonObject.Property("product_price");
            if (jpTemp == null)
            {
                return lrTemp.ReturnError("返回报文无效");
            }
            Order.ProductPrice = Convert.ToDouble(jpTemp.Value.ToString());

            jpTemp = JsonObject.Property("product_sku");
            if (jpTemp == null)
            {
                return lrTemp.ReturnError("返回报文无效");
            }
            // The SKU is kept as the same pair string that AddStock and ReduceStock take as their
            // SKU argument.
            Order.WeiXinProductSkuPairValue = jpTemp.Value.ToString();

            jpTemp = JsonObject.Property("product_count");
            if (jpTemp == null)
            {
                return lrTemp.ReturnError("返回报文无效");
            }
            // ProductCount is read as a double, like the stock quantities sent by AddStock and
            // ReduceStock.
            Order.ProductCount = Convert.ToDouble(jpTemp.Value.ToString());
            jpTemp = JsonObject.Property("product_img");
            if (jpTemp == null)
            {
                return lrTemp.ReturnError("返回报文无效");
            }
            Order.ProductImageUrl = jpTemp.Value.ToString();

            jpTemp = JsonObject.Property("delivery_id");
            if (jpTemp == null)
            {
                return lrTemp.ReturnError("返回报文无效");
            }
            // The delivery fields are required like all the others. An order reply without
            // delivery_id or delivery_company fails the parse whatever its status.
            Order.DeliveryID = jpTemp.Value.ToString();

            jpTemp = JsonObject.Property("delivery_company");
            if (jpTemp == null)
            {
                return lrTemp.ReturnError("返回报文无效");
            }
            Order.DeliveryCompany = jpTemp.Value.ToString();

            jpTemp = JsonObject.Property("trans_id");
            if (jpTemp == null)
            {
                return lrTemp.ReturnError("返回报文无效");
            }
            Order.TransID = jpTemp.Value.ToString();

           return lrTemp.ReturnSuccess();

        }








        /// <summary>
        /// 上传图片
        /// </summary>
        /// <param name="wxImage">图片对象</param>
        /// <returns></returns>
        public LeopardReturn UploadImage(WX_Image wxImage )
        {
            // Reads the local image file, re-encodes it in its own format to bytes, posts the
            // bytes with the file name in the query string, and saves the returned image_url on
            // the WX_Image row. GetAndUploadImage calls it only for rows that have no ImageUrl
            // yet.
            LeopardReturn lr, lrTemp = new LeopardReturn();

            string strAccessToken = WeiXinFactory.GetWeiXinCommonCache().GetAccessToken().GetStringValue();
            string strResult = string.Empty;
            // Unlike the other calls, the token and FileName are placed into the URL with
            // string.Format, not by replacing ACCESS_TOKEN.
            string strUrl = WeiXinConstants.ApiBaseUrl + "/merchant/common/upload_img?access_token={0:S}&filename={1:S}";
            strUrl = string.Format(strUrl, strAccessToken, wxImage.FileName);

            System.Drawing.Image img = System.Drawing.Image.FromFile(wxImage.ImageFilePath);
            if (img == null)
            {
                return lrTemp.ReturnError("图片文件不存在");
            }

            System.IO.MemoryStream ms = new System.IO.MemoryStream();
            // Saving with img.RawFormat keeps the file's own encoding, so a JPEG file is sent as
            // JPEG bytes.
            img.Save(ms, img.RawFormat);
            byte[] imgBytes = ms.ToArray();
            ms.Close();



            // WebClient.UploadData sends the bytes as a POST body. Any exception it raises,
            // including HTTP error statuses, becomes an error result carrying the exception
            // message.
            try { strResult = Encoding.UTF8.GetString(new System.Net.WebClient().UploadData(strUrl, imgBytes)); }
            catch (Exception e) { return lrTemp.ReturnError("发送HTTP请求失败:" + e.Message); }
            JObject jsonResult = JObject.Parse(strResult);
            string strErrorCode = string.Empty;
            string strErrorMsg = string.Empty;
            string strUploadImgUrl = string.Empty;
            JProperty jpTemp = jsonResult.Property("errcode");

            if (jpTemp == null)
            {
                return lrTemp.ReturnError("返回报文无效");
            }

            strErrorCode = jpTemp.Value.ToString();
            if (strErrorCode != "0")
            {
                jpTemp = jsonResult.Property("errmsg");
                if (jpTemp != null)
                {
                    strErrorMsg = jpTemp.Value.ToString();
                }
                return lrTemp.ReturnError(string.Format("微信返回失败，错误码[{0:S}]，错误信息[{1:S}]", strErrorCode, strErrorMsg));
            }

            // image_url is read only after errcode is "0". A success reply without it is reported
            // as an invalid reply.
            jpTemp = jsonResult.Property("image_url");
            if (jpTemp == null)
            {
                return lrTemp.ReturnError("返回报文无效");
            }

            strUploadImgUrl = jpTemp.Value.ToString();
            // The URL is set on the caller's object before saving. GetAndUploadImage passes its
            // own instance, so its caller sees the URL, and a failed update still leaves the URL
            // set in memory.
            wxImage.ImageUrl = strUploadImgUrl;
            lr = wxImage.x.UpdateByIdentity();
            if (lr.IsUnSuccess())
            {
                return lrTemp.ReturnError(lr, "更新微信图片地址失败");
            }

            return lrTemp.ReturnSuccess();

        }




        /// <summary>
        /// Loads WX_Image by ImageID and uploads it only when ImageUrl is null or empty, so a
        /// successfully uploaded image is never sent again. For example, if a product uses image 5
        /// as both its main image and a SKU icon, the first call uploads it and saves the URL. The
        /// second call reads that saved URL and skips the upload. wxImage is always a new object,
        /// including when the method fails.
        /// </summary>
        private LeopardReturn GetAndUploadImage(int ImageID,out WX_Image wxImage)
        {
            LeopardReturn lr, lrTemp = new LeopardReturn();
            wxImage = new WX_Image();
            wxImage.ImageID = ImageID;
            lr = wxImage.x.SelectByIdentity();

            if (lr.IsUnSuccess())
            {
                return lrTemp.ReturnError(lr, "获取图片对象失败");
            }
 
            // Any non-empty ImageUrl is reused as it is. The upload happens only when no URL is
            // stored.
            if (true == string.IsNullOrEmpty(wxImage.ImageUrl))
            { 
                lr = UploadImage(wxImage); 
                if (lr.IsUnSuccess())
                {
                    return lrTemp.ReturnError(lr, "上次图片失败");
                }
            }

            return lrTemp.ReturnSuccess();
        }


     
        /// <summary>
        /// 取接口调用凭证后提交请求至微信(地址中的ACCESS_TOKEN换成凭证)
        /// </summary>
        private LeopardReturn PostToWeiXin(string Url, string Content, ref string Result)
        {
            // Fetches a token from the common cache on every call. Replace swaps every occurrence
            // of the ACCESS_TOKEN text in the URL. Success means only that the HTTP request
            // succeeded: Result then holds the reply body, and each caller parses it and checks
            // errcode itself.
            LeopardReturn lr, lrTemp = new LeopardReturn();
            lr = WeiXinFactory.GetWeiXinCommonCache().GetAccessToken();
            if (lr.IsUnSuccess())
            {
                return lrTemp.ReturnError(lr, "获取微信AccessToken失败");
            }
            // Result is passed by ref to HttpUtil, which fills it with the reply body that the
            // caller reads.
            lr = HttpUtil.PostHttpRequest(Url.Replace("ACCESS_TOKEN", lr.GetStringValue()), Content, Encoding.UTF8, null, ref Result);
            if (lr.IsUnSuccess())
            {
                return lrTemp.ReturnError(lr, "发送HTTP请求失败");
            }
            return lrTemp.ReturnSuccess();
        }
    }
}
