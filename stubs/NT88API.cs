// Stand-in for the NT88 USB licence dongle API (a device that can't be had here).
// It finds no dongle: every call answers an error code, so the licence check stays in force.
namespace Leopard.Cache
{
    /// <summary>
    /// NT88加密锁接口的替身：没有加密锁
    /// </summary>
    public static class NT88API
    {
        /// <summary>
        /// 没有找到加密锁的错误码
        /// </summary>
        public const int ErrorNoDongle = 1;

        public static int NTFindFirst(string ApplicationCode)
        {
            return ErrorNoDongle;
        }

        public static int NTLogin(string LicenseData)
        {
            return ErrorNoDongle;
        }

        public static int NTLogout()
        {
            return ErrorNoDongle;
        }
    }
}
