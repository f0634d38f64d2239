/*
 * Message formats a remote call can be packed in: JSON or XML.
 */
namespace Leopard.Remoting
{
    /// <summary>
    /// 远程调用报文格式
    /// </summary>
    public enum ELeopardRemotingCallFormatType
    {
        Json,
        Xml
    }
}
