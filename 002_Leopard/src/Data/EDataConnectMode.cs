/*
 * Names the modes the program can use to reach its data.
 */
namespace Leopard.Data
{
    /// <summary>
    /// 数据连接模式
    /// </summary>
    public enum EDataConnectMode
    {
        Database,
        Remoting,
        Localhost,
        ADONET
    }
}
