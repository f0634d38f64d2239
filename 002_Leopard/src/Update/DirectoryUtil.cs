using System.IO;

namespace Leopard.Common
{
    /// <summary>
    /// 目录工具
    /// </summary>
    public class DirectoryUtil
    {
        /// <summary>
        /// 删除目录及其下所有文件和子目录，目录不存在时不做任何事
        /// </summary>
        /// <param name="path">目录路径</param>
        public static void DeleteDirectory(string path)
        {
            if (Directory.Exists(path))
                Directory.Delete(path, true);
        }
    }
}
