/*
 * Defines a BaseEntity record tied to "WX_Image" by x.Init in its constructor. It holds an int
 * ImageID, a file name, a category ID, and both a local file path and a URL, each read and written
 * through x under the property's own name.
 */
using System;
using System.Text;
using Leopard.Data;

namespace SolroTia.PSIF.Core
{
    /// <summary>
    /// 微商城图片记录表
    /// </summary>
    [Serializable]
    public class WX_Image : BaseEntity
    {
        
        /// <summary>
        /// WX_ProductSku.ImageID shares this name and type.
        /// </summary>
        public int ImageID
        {
            get { return x.GetInt32("ImageID"); }
            set { x.SetValue("ImageID", value); }
        }
        
        public string FileName
        {
            get { return x.GetString("FileName"); }
            set { x.SetValue("FileName", value); }
        }
        
        public int WeiXinImageCategoryID
        {
            get { return x.GetInt32("WeiXinImageCategoryID"); }
            set { x.SetValue("WeiXinImageCategoryID", value); }
        }
        
        /// <summary>
        /// ImageFilePath and ImageUrl are separate fields; neither is derived from the other or
        /// from FileName here.
        /// </summary>
        public string ImageFilePath
        {
            get { return x.GetString("ImageFilePath"); }
            set { x.SetValue("ImageFilePath", value); }
        }
        
        public string ImageUrl
        {
            get { return x.GetString("ImageUrl"); }
            set { x.SetValue("ImageUrl", value); }
        }
        
        /// <summary>
        /// Distinct from FileName; the class keeps both without relating them.
        /// </summary>
        public string WeiXinImageName
        {
            get { return x.GetString("WeiXinImageName"); }
            set { x.SetValue("WeiXinImageName", value); }
        }
        
        /// <summary>
        /// Init is passed the class name.
        /// </summary>
        public WX_Image()
        {
            x.Init("WX_Image");
        }
    }
}
