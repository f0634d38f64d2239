/*
 * Extracts an archive by running the external unar program and waiting for it to exit. The result
 * is the target folder on success. It is an empty string when the archive is missing, the process
 * cannot start, or the process exits with a non-zero code.
 */
using System.Diagnostics;
using System.IO;

namespace Leopard.Common
{
    /// <summary>
    /// 解压工具：把rar压缩包交给解压程序 unar（Debian 的 unar 包，也解 zip、7z）
    /// </summary>
    public class WinrarUtil
    {
        /// <summary>
        /// 解压程序
        /// </summary>
        private const string Extractor = "unar";

        /// <summary>
        /// 解压压缩包
        /// </summary>
        /// <param name="unrarFolder">解压到的文件夹，不存在则创建</param>
        /// <param name="rarFolder">压缩包所在文件夹</param>
        /// <param name="rarFileName">压缩包文件名</param>
        /// <returns>成功返回解压到的文件夹，失败返回空串</returns>
        public static string Uncompress(string unrarFolder, string rarFolder, string rarFileName)
        {
            string rarFilePath = Path.Combine(rarFolder, rarFileName);
            // The archive is checked before the target folder is created, so a missing archive
            // leaves the file system untouched.
            if (!File.Exists(rarFilePath))
                return string.Empty;
            try
            {
                Directory.CreateDirectory(unrarFolder);
                // Both paths are wrapped in quotes so that folders containing spaces stay single
                // arguments to the extractor.
                ProcessStartInfo info = new ProcessStartInfo(Extractor,
                    string.Format("-q -f -D -o \"{0:S}\" \"{1:S}\"", unrarFolder, rarFilePath));
                info.WorkingDirectory = rarFolder;
                info.UseShellExecute = false;
                info.CreateNoWindow = true;
                using (Process process = Process.Start(info))
                {
                    // WaitForExit blocks the calling thread until extraction ends, with no time
                    // limit.
                    process.WaitForExit();
                    return process.ExitCode == 0 ? unrarFolder : string.Empty;
                }
            }
            catch (System.Exception)
            {
                // A start failure, such as the extractor not being installed, lands here and is
                // reported only as an empty string.
                return string.Empty;
            }
        }
    }
}
