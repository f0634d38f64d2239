/*
 * Four application kinds that a value of this enum can name.
 */
namespace Leopard.Util
{
    /// <summary>
    /// 应用程序类型
    /// </summary>
    public enum EApplicationType
    {
        WinForm,
        WebApplication,
        Web,
        Show
    }
}
