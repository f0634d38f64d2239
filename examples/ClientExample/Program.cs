/*
 * Console client that loads config and client caches while a timer dismisses any dialog that
 * appears. It connects through remoting, logs in, then runs several queries and saves and lists
 * one product, printing each result. It returns 1 at once if config, cache or login fails, and
 * otherwise 0 only if every later step succeeds.
 */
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
    /// 客户端示例：以客户端方式启动(远程连接服务端)，以 PSIF 方式登录后查询字典、机构和销售订单，保存一个商品并列出它。
    /// 参数 tcp 改用TCP协议调用。
    /// </summary>
    class Program
    {
        [STAThread]
        static int Main(string[] args)
        {
            //载入配置和客户端缓存(序列号检查照常进行，它弹出的对话框由计时器确认后关闭)
            Timer dialogCloser = new Timer { Interval = 500 };
            // Each tick closes only the first open form and then breaks, because closing removes
            // it from OpenForms and a continuing loop would enumerate a changed collection. A
            // WinForms timer ticks through the message loop, which a modal dialog keeps running,
            // so it fires while the dialog waits.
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

            //PSIF 登录：服务端建立会话和用户上下文，之后的调用带上返回的会话标识
            SolroTiaLoginParameter parameter = new SolroTiaLoginParameter { DomainID = LeopardFactory.GetDomainID(), LoginName = "admin", LoginPassword = MD5Util.MD5Encrypt("123456") };
            LeopardReturn login = new BasicImpl().Login(parameter);
            if (!Print("登录", login)) return 1;
            LeopardRemotingServer.GetDefaultInstance().SessionID = login.GetValue("SessionID").ToString();
            Console.WriteLine("操作员ID: " + login.GetValue("OperatorID"));
            // The &= operator keeps running the remaining calls after a failure, so every result
            // is printed and the return value still reflects any failure.
            bool ok = Print("字典", LeopardFactory.GetLeopardImpl().QueryDictList(0, null, null, 0, 20));
            ok &= Print("机构", new SolroTiaBasicImpl().QueryBranchList(0, null, 0, 0, 0, 20));
            ok &= Print("销售订单", new SalesImpl().QueryOrderList(0, null, 0, 0, 0, null, null, 0, 0, 20));
            //保存商品要用服务端会话里的用户上下文(操作员)
            BSC_Product product = new BSC_Product { ProductNo = "P" + DateTime.Now.ToString("yyyyMMddHHmmss"), ProductName = "示例商品", SalesPrice = 10 };
            ok &= Print("保存商品", new BasicImpl().SaveProduct(product, new BSC_ProductSpec(), null));
            ok &= Print("商品", new BasicImpl().QueryProductList(product.ProductNo, null, null, 0, null, -1, 0, 0, 20));
            return ok ? 0 : 1;
        }

        /// <summary>
        /// 对话框里显示的文字
        /// </summary>
        static string DialogText(Control control)
        {
            // The form's own title is left out because the tick handler prints it separately.
            // Child texts are gathered depth-first and joined with spaces.
            string text = control is Form ? string.Empty : control.Text;
            foreach (Control child in control.Controls) text += " " + DialogText(child);
            return text.Trim();
        }

        /// <summary>
        /// 打印调用结果和返回的行
        /// </summary>
        static bool Print(string title, LeopardReturn ret)
        {
            // On success the bracket shows the success word; on failure it shows ReturnCode. Rows
            // of ReturnTable, if any, follow one per line.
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
