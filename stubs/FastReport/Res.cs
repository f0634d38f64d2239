// Stand-in for FastReport (FastReport.Utils.Res): only the member FastReportAdapter calls.
namespace FastReport.Utils
{
    /// <summary>
    /// FastReport界面资源的替身:只记录语言文件
    /// </summary>
    public static class Res
    {
        /// <summary>
        /// 载入的语言文件
        /// </summary>
        public static string LocaleFile { get; private set; }

        public static void LoadLocale(string fileName)
        {
            LocaleFile = fileName;
        }
    }
}
