using System.Drawing;
using System.Drawing.Imaging;
namespace Leopard.Util
{
    /// <summary>
    /// 图像处理类
    /// </summary>
    public class ImageUtil
    {
        /// <summary>
        /// 文件转图像
        /// </summary>
        /// <param name="ImagePath"></param>
        /// <returns></returns>
        public static Image GetImage(string ImagePath)
        {
            // The returned image keeps the file open until the caller disposes it.
            return Image.FromFile(ImagePath);
        }
    }
}
