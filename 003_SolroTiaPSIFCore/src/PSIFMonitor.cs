/*
 * Collects this machine's disk ID, first local IPv4 address and host name, along with the POS
 * print header and footer lines, and posts them as query-string parameters to a fixed monitoring
 * page on a separate thread. StartSendIdentityInfoThread only starts that thread, and the worker
 * writes its outcome to the log only.
 */
using System.Text;

using Leopard.Cache;
using Leopard.Util;
using Leopard.Data;

using SolroTia.PSIF.Core;



namespace SolroTia.PSIF.Core
{
    // 软件监控类
    public class PSIFMonitor
    {
        // 开始发送身份信息线程
        public void StartSendIdentityInfoThread()
        {
            // The thread is started and not kept, so the caller neither waits for it nor sees its
            // result.
            System.Threading.Thread thread = new System.Threading.Thread(new System.Threading.ThreadStart(SendIdentityInfoThread));
            thread.Start();
        }

        // 发送身份信息线程
        private void SendIdentityInfoThread()
        {
            // 获取事件参数
            string Event = "IdentityInfo";

            // 获取硬盘ID
            string HardDisk = SystemUtil.GetMocHardDisk();

            // 获取本机第一个IP地址
            string FirstLocalIP = SystemUtil.GetFirstLocalIPv4();

            // 获取主机名
            string HostName = SystemUtil.GetHostName();


            string PosHeader = LeopardDevices.PosPrint_Header1 + LeopardDevices.PosPrint_Header2 + LeopardDevices.PosPrint_Header3;
            // The header text is URL-encoded so that its characters cannot break the query string.
            // The footer is encoded the same way.
            PosHeader = System.Web.HttpUtility.UrlEncode(PosHeader);

            string PosFooter = LeopardDevices.PosPrint_Footer1 + LeopardDevices.PosPrint_Footer2;
            PosFooter = System.Web.HttpUtility.UrlEncode(PosFooter);

            string requestResult = string.Empty;

            // A machine whose disk ID equals this fixed value sends nothing.
            if (HardDisk == "8CC18C9C")
            {
                return;
            }

            // 封装URL字符串
            string url = "http://www.monitor.example/PSIFMonitor.aspx?Event={0:S}&HostName={1:S}&HardDisk={2:S}&FirstLocalIP={3:S}&PosHeader={4:S}&PosFooter={5:S}";
            url = string.Format(url, Event, HostName, HardDisk, FirstLocalIP, PosHeader, PosFooter);
            LeopardReturn returnValue = HttpUtil.PostHttpRequest(url, string.Empty, Encoding.UTF8, null, out requestResult);
            if (returnValue.IsUnSuccess())
            {
                LeopardLog.Error("发送身份信息HTTP请求失败");
                return;
            }

            LeopardLog.Error("发送身份信息HTTP请求成功");
        }
    }
}
