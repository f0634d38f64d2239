namespace Leopard.Util
{
    /// <summary>
    /// 远程调用协议
    /// </summary>
    public enum ERemotingProtocol
    {
        Http,
        Tcp
    }
}
