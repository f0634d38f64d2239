/*
 * Gathers facts about the running environment: whether code runs inside the Visual Studio
 * designer, the folder of the open solution, the machine and host names, a local IPv4 address, and
 * a disk or machine identifier. Each method except GetComputerName catches its own failures and
 * returns a fallback value instead of throwing.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Diagnostics;
using System.Management;
using System.ComponentModel;
using System.Net.NetworkInformation;
using System.Runtime.InteropServices;

namespace Leopard.Util
{
    /// <summary>
    /// 系统工具
    /// </summary>
    public class SystemUtil
    {
        /// <summary>
        /// 获取一个值表示是否处于VS设计模式
        /// </summary>
        public static bool IsVsDesignMode
        {
            get
            {
                // The license manager reports design time while the designer creates components.
                // Otherwise the process name is checked, because the designer runs inside devenv,
                // and a failure to read the process counts as not in design mode.
                if (LicenseManager.UsageMode == LicenseUsageMode.Designtime)
                    return true;

                try
                {
                    using (Process process = Process.GetCurrentProcess())
                    {
                        return string.Equals(process.ProcessName, "devenv", StringComparison.OrdinalIgnoreCase);
                    }
                }
                catch (Exception)
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// 获取VS中当前打开的解决方案所在文件夹(以'\'结尾),取不到时返回空字符串
        /// </summary>
        /// <returns>文件夹路径</returns>
        public static string GetVSFullPath()
        {
            try
            {
                // Finds a running Visual Studio instance through COM with late binding; when none
                // is registered this throws and the method returns an empty string.
                dynamic dte = Marshal.GetActiveObject("VisualStudio.DTE");
                string solutionFullName = dte.Solution.FullName;
                if (string.IsNullOrEmpty(solutionFullName))
                    return string.Empty;

                // E.g. a solution at C:\src\Demo.sln gives C:\src\ with the trailing backslash
                // added.
                return Path.GetDirectoryName(solutionFullName) + @"\";
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// 获取计算机名
        /// </summary>
        /// <returns>计算机名</returns>
        public static string GetComputerName()
        {
            return Environment.MachineName;
        }

        /// <summary>
        /// 获取主机名
        /// </summary>
        /// <returns>主机名</returns>
        public static string GetHostName()
        {
            try
            {
                return Dns.GetHostName();
            }
            catch (Exception)
            {
                // If DNS cannot supply a host name, the machine name is returned instead.
                return Environment.MachineName;
            }
        }

        /// <summary>
        /// 获取本机第一个IPv4地址(优先非回环地址),没有时返回空字符串
        /// </summary>
        /// <returns>IP地址</returns>
        public static string GetFirstLocalIPv4()
        {
            // Holds the first IPv4 loopback address seen, which is returned only when neither pass
            // finds another IPv4 address.
            string loopback = string.Empty;
            try
            {
                foreach (NetworkInterface networkInterface in NetworkInterface.GetAllNetworkInterfaces())
                {
                    // Interfaces that are not up are skipped, and within each interface only IPv4
                    // addresses count.
                    if (networkInterface.OperationalStatus != OperationalStatus.Up)
                        continue;

                    foreach (UnicastIPAddressInformation address in networkInterface.GetIPProperties().UnicastAddresses)
                    {
                        if (address.Address.AddressFamily != AddressFamily.InterNetwork)
                            continue;

                        if (IPAddress.IsLoopback(address.Address))
                        {
                            if (loopback.Length == 0) loopback = address.Address.ToString();
                            continue;
                        }
                        // The first non-loopback IPv4 address in interface enumeration order is
                        // returned.
                        return address.Address.ToString();
                    }
                }
            }
            catch (Exception)
            {
            }

            try
            {
                // The second pass runs when interface enumeration failed or found no address, and
                // tries the addresses DNS resolves for the host name.
                foreach (IPAddress address in Dns.GetHostAddresses(Dns.GetHostName()))
                {
                    if (address.AddressFamily == AddressFamily.InterNetwork && !IPAddress.IsLoopback(address))
                        return address.ToString();
                }
            }
            catch (Exception)
            {
            }

            return loopback;
        }

        /// <summary>
        /// 获取硬盘标识:Windows下为系统盘(C:)卷序列号(8位十六进制);
        /// 其它系统下为机器标识(/etc/machine-id)的前8位(大写)
        /// </summary>
        /// <returns>硬盘标识,取不到时返回空字符串</returns>
        public static string GetMocHardDisk()
        {
            // On Windows the result is the C: volume serial from WMI; a failure there gives an
            // empty string without trying the machine-id files.
            if (Environment.OSVersion.Platform == PlatformID.Win32NT)
            {
                try
                {
                    using (ManagementObject disk = new ManagementObject("win32_logicaldisk.deviceid=\"C:\""))
                    {
                        disk.Get();
                        object serial = disk["VolumeSerialNumber"];
                        if (serial != null)
                            return serial.ToString().Trim().ToUpper();
                    }
                }
                catch (Exception)
                {
                }
                return string.Empty;
            }

            // On other systems the two machine-id files are tried in order. A file that is
            // missing, unreadable or shorter than 8 characters moves on to the next, e.g. an id
            // starting with 3f2a9c01 gives 3F2A9C01.
            foreach (string machineIdFile in new string[] { "/etc/machine-id", "/var/lib/dbus/machine-id" })
            {
                try
                {
                    if (!File.Exists(machineIdFile))
                        continue;

                    string machineId = File.ReadAllText(machineIdFile).Trim();
                    if (machineId.Length >= 8)
                        return machineId.Substring(0, 8).ToUpper();
                }
                catch (Exception)
                {
                }
            }
            return string.Empty;
        }
    }
}
