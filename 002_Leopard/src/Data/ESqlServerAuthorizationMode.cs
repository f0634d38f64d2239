/*
 * Distinguishes Windows login from SQL Server login when connecting.
 */
namespace Leopard.Data
{
    /// <summary>
    /// SqlServer登录模式
    /// </summary>
    public enum ESqlServerAuthorizationMode
    {
        Windows,
        SqlServer
    }
}
