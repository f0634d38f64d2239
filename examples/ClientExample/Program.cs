using System;
using System.Data;
using System.Windows.Forms;
using Leopard.Cache;
using Leopard.Data;
using Leopard.Remoting;
using Leopard.Util;
using SolroTia.Core;
using SolroTia.PSIF.Core;

namespace ClientExample
{
    /// <summary>
    /// 客户端示例：以客户端方式启动(远程连接服务端)，登录后查询字典、机构和销售订单。
    /// 参数 tcp 改用TCP协议调用。
    /// </summary>
    class Program
    {
        [STAThread]
        static int Main(string[] args)
        {
            //载入配置和客户端缓存(序列号检查照常进行，它弹出的对话框由计时器确认后关闭)
            Timer dialogCloser = new Timer { Interval = 500 };
            dialogCloser.Tick += delegate
            {
                foreach (Form form in Application.OpenForms)
                {
                    Console.WriteLine("对话框[" + form.Text + "]: " + DialogText(form));
                    form.Close();
                    break;
                }
            };
            dialogCloser.Start();
            if (!Print("载入客户端配置", SolroTiaCacheManager.Current.LoadRequiredCache())) return 1;
            if (args.Length > 0 && args[0] == "tcp")
            {
                LeopardConfigs.RemotingProtocol = ERemotingProtocol.Tcp;
            }
            LeopardRemotingServer.CreateDefaultInstance();
            if (!Print("载入客户端缓存", SolroTiaCacheManager.Current.LoadCache())) return 1;
            dialogCloser.Stop();

            int operatorID;
            if (!Print("登录", LeopardFactory.GetLeopardImpl().Login("admin", MD5Util.MD5Encrypt("123456"), out operatorID))) return 1;
            Console.WriteLine("操作员ID: " + operatorID);
            bool ok = Print("字典", LeopardFactory.GetLeopardImpl().QueryDictList(0, null, null, 0, 20));
            ok &= Print("机构", new SolroTiaBasicImpl().QueryBranchList(0, null, 0, 0, 0, 20));
            ok &= Print("销售订单", new SalesImpl().QueryOrderList(0, null, 0, 0, 0, null, null, 0, 0, 20));
            return ok ? 0 : 1;
        }

        /// <summary>
        /// 对话框里显示的文字
        /// </summary>
        static string DialogText(Control control)
        {
            string text = control is Form ? string.Empty : control.Text;
            foreach (Control child in control.Controls) text += " " + DialogText(child);
            return text.Trim();
        }

        /// <summary>
        /// 打印调用结果和返回的行
        /// </summary>
        static bool Print(string title, LeopardReturn ret)
        {
            Console.WriteLine(string.Format("{0}: [{1}] {2}", title, ret.IsSuccess() ? "成功" : ret.ReturnCode, ret.ReturnMessage));
            if (ret.ReturnTable != null)
            {
                foreach (DataRow row in ret.ReturnTable.Rows)
                {
                    Console.WriteLine("  " + string.Join(" | ", row.ItemArray));
                }
            }
            return ret.IsSuccess();
        }
    }
}
