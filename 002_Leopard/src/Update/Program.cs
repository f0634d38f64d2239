/*
 * Starts the updater: it loads the shared configuration files, then runs the Main form as the
 * application's message loop until that form closes.
 */
using System;
using System.Windows.Forms;
using Leopard.Cache;

namespace Leopard.Update
{
    /// <summary>
    /// 更新程序入口
    /// </summary>
    public class Program
    {
        [STAThread]
        static void Main()
        {
            //载入Leopard配置（Leopard/Config下的Leopard.ini、Client.ini），数据库管理器据此注册
            LeopardConfigs.LoadConfigs();
            Application.Run(new Leopard.Update.Main());
        }
    }
}
