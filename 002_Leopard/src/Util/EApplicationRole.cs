/*
 * Four roles one running application instance can take.
 */
namespace Leopard.Util
{
    /// <summary>
    /// 应用程序角色
    /// </summary>
    public enum EApplicationRole
    {
        Server,
        Client,
        Single,
        CashCashier
    }
}
