/*
 * Loads and holds a Leopard application's process-wide settings in static state: folders,
 * application role, licence and resource mode, domain, and client or server connection details.
 * The static constructor derives ApplicationFolder. LoadConfigs reads Leopard.ini, starts logging
 * and logs the values, then reads Client.ini or Server.ini depending on the role taken from
 * Leopard.ini. Every read goes either to those ini files or, when IsUseWebConfig is set, to
 * appSettings keys named Section_Key. Save methods and some property setters write values back,
 * and the path helpers build absolute paths under the Leopard or application folder.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Configuration;
using System.Diagnostics;
using Leopard.Util;
using Leopard.Data;

namespace Leopard.Cache
{
    public static class LeopardConfigs
    {
        /// <summary>
        /// 应用类型
        /// </summary>
        private static EApplicationType m_ApplicationType = EApplicationType.WinForm;

        /// <summary>
        /// 获取一个值表示是否使用WebConfig文件
        /// </summary>
        public static bool IsUseWebConfig
        {
            get { return m_IsUseWebConfig; }
            // Must be set before LoadConfigs, because every Read*Value call checks it to choose
            // appSettings over the ini files.
            set { m_IsUseWebConfig = value; }
        }
        private static bool m_IsUseWebConfig = false;

        /// <summary>
        /// 应用类型
        /// </summary>
        public static EApplicationType ApplicationType
        {
            get { return m_ApplicationType; }
            // ReadLeopardConfigs uses this to pick BinaryFileFolder: WinForm uses the process base
            // directory, and any other type uses ApplicationFolder plus Bin\.
            set { m_ApplicationType = value; }
        }

        /// <summary>
        /// 应用角色
        /// </summary>
        private static EApplicationRole m_ApplicationRole;
        public static EApplicationRole ApplicationRole
        {
            get { return m_ApplicationRole; }
            // Normally overwritten by ReadLeopardConfigs from Leopard.ini; its value decides
            // whether LoadConfigs reads Client.ini or Server.ini.
            set { m_ApplicationRole = value; }
        }

        /// <summary>
        /// 应用文件夹
        /// </summary>
        private static string m_ApplicationFolder;

        /// <summary>
        /// 获取应用文件夹
        /// </summary>
        public static string ApplicationFolder
        {
            // When computed by the static constructor this ends with a separator, which
            // GetAbsolutePath relies on when it appends relative paths directly.
            get { return m_ApplicationFolder; }
        }

        /// <summary>
        /// 可执行程序的文件夹
        /// </summary>
        private static string m_BinaryFileFolder;

        /// <summary>
        /// 获取可执行程序的文件夹
        /// </summary>
        public static string BinaryFileFolder
        {
            get { return m_BinaryFileFolder; }
        }

        /// <summary>
        /// Leopard配置文件路径
        /// </summary>
        private static string m_LeopardFolder;

        /// <summary>
        /// 获取Leopard配置文件路径
        /// </summary>
        public static string LeopardFolder
        {
            // Null until ReadLeopardConfigs runs, through LoadConfigs or LoadConfigsOnDesignMode;
            // every GetLeopard*Path result is built on it.
            get { return m_LeopardFolder; }
        }

        /// <summary>
        /// 许可模式
        /// </summary>
        private static ELicenseMode m_LicenseMode;

        /// <summary>
        /// 获取许可模式
        /// </summary>
        public static ELicenseMode LicenseMode
        {
            get { return m_LicenseMode; }
        }

        /// <summary>
        /// 文件类型
        /// </summary>
        private static EResourceType m_ResourceType;

        /// <summary>
        /// 获取文件类型
        /// </summary>
        public static EResourceType ResourceType
        {
            get { return m_ResourceType; }
        }

        /// <summary>
        /// 数据连接模式
        /// </summary>
        public static EDataConnectMode DataConnectMode;

        /// <summary>
        /// 终端代码
        /// </summary>
        private static string m_TerminalCode = string.Empty;
        public static string TerminalCode
        {
            get { return m_TerminalCode; }
            set
            {
                m_TerminalCode = value;
                // The setter writes through to Client.ini, or does nothing under web.config.
                // ReadClientConfigs assigns m_TerminalCode directly, so loading never writes the
                // value back.
                WriteClientConfigValue("General", "TerminalCode", m_TerminalCode);
            }
        }

        /// <summary>
        /// 域类型
        /// </summary>
        private static EDomainType m_DomainType = EDomainType.Multiple;
        public static EDomainType DomainType
        {
            get { return m_DomainType; }
            set
            {
                m_DomainType = value;
                // Writes through to Leopard.ini. ReadLeopardConfigs sets m_DomainType directly, so
                // only later assignments are persisted.
                WriteLeopardConfigValue("General", "DomainType", m_DomainType.ToString());
            }
        }

        /// <summary>
        /// 域ID
        /// </summary>
        private static int m_DomainID = 0;
        public static int DomainID
        {
            get { return m_DomainID; }
            set
            {
                m_DomainID = value;
                // Stored in Leopard.ini as decimal text, which ReadLeopardConfigs parses back.
                WriteLeopardConfigValue("General", "DomainID", m_DomainID.ToString());
            }
        }

        /// <summary>
        /// 获取一个值表示是否为远程模式
        /// </summary>
        public static bool IsRemotingConnectMode
        {
            // True only for a client that uses remoting; on a server this is false whatever
            // DataConnectMode holds.
            get { return (DataConnectMode == EDataConnectMode.Remoting) && (ApplicationRole == EApplicationRole.Client); }
        }

        #region 配置文件
        /// <summary>
        /// Leopard配置文件
        /// </summary>
        private static IniFile LeopardConfigIniFile;

        /// <summary>
        /// 客户端配置文件
        /// </summary>
        private static IniFile ClientConfigIniFile;

        /// <summary>
        /// 服务端配置文件
        /// </summary>
        private static IniFile ServerConfigIniFile;
        #endregion

        #region 公共属性
        /// <summary>
        /// ApplicationCode
        /// </summary>
        public static string ApplicationCode;

        /// <summary>
        /// DataGridFolder
        /// </summary>
        public static string DataGridFolder;

        /// <summary>
        /// FormEditorFolder
        /// </summary>
        public static string FormEditorFolder;

        /// <summary>
        /// FastReportFolder
        /// </summary>
        public static string FastReportFolder;
        #endregion

        #region 数据库属性
        /// <summary>
        /// 数据库管理器
        /// </summary>
        public static EDBMS DBMS;

        /// <summary>
        /// 连接字符串
        /// </summary>
        public static string ConnectionString;
        #endregion

        #region Remoting属性
        /// <summary>
        /// 远程调用协议
        /// </summary>
        public static ERemotingProtocol RemotingProtocol;

        /// <summary>
        /// Http服务器的Url
        /// </summary>
        public static string RemotingServerUrl;

        /// <summary>
        /// Tcp服务器的IP地址
        /// </summary>
        public static string RemotingTcpServerIP;

        /// <summary>
        /// Tcp服务器的端口
        /// </summary>
        public static int RemotingTcpServerPort;

        /// <summary>
        /// 远程调用报文格式类型
        /// </summary>
        public static Remoting.ELeopardRemotingCallFormatType RemotingFormatType;
        #endregion

        #region SQLite属性
        /// <summary>
        /// SQLite数据源
        /// </summary>
        public static string SQLiteDataSource;
        #endregion

        #region Access属性
        /// <summary>
        /// Access数据源
        /// </summary>
        public static string AccessDataSource;
        #endregion

        #region SqlServer属性
        /// <summary>
        /// SqlServer授权方式
        /// </summary>
        public static ESqlServerAuthorizationMode SqlServerAuthorizationMode;

        /// <summary>
        /// SqlServer服务器名
        /// </summary>
        public static string SqlServerServerName;

        /// <summary>
        /// SqlServer数据库名
        /// </summary>
        public static string SqlServerDatabaseName;

        /// <summary>
        /// SqlServer用户名
        /// </summary>
        public static string SqlServerUserName;

        /// <summary>
        /// SqlServer密码
        /// </summary>
        public static string SqlServerPassword;
        #endregion

        #region MySql属性
        /// <summary>
        /// MySql服务器名
        /// </summary>
        public static string MySqlServerName;

        /// <summary>
        /// MySql数据库名
        /// </summary>
        public static string MySqlDatabaseName;

        /// <summary>
        /// MySql用户名
        /// </summary>
        public static string MySqlUserName;

        /// <summary>
        /// MySql密码
        /// </summary>
        public static string MySqlPassword;
        #endregion

        #region 服务端属性
        /// <summary>
        /// 服务端口
        /// </summary>
        public static int ServerPort;

        /// <summary>
        /// 服务端产品图片文件夹
        /// </summary>
        public static string ServerProductPictureFolder;

        /// <summary>
        /// 服务器上的SQL Server数据文件夹
        /// </summary>
        public static string DatabaseFileFolder;
        #endregion

        #region 移动通讯
        /// <summary>
        /// Http地址
        /// </summary>
        public static string MobileHttpAddress;

        /// <summary>
        /// 用户ID
        /// </summary>
        public static string MobileMessageUserID;

        /// <summary>
        /// 密码
        /// </summary>
        public static string MobileMessagePassword;
        #endregion
        #region 构造函数
        /// <summary>
        /// 构造函数
        /// </summary>
        static LeopardConfigs()
        {
            //ApplicationFolder
            m_ApplicationFolder = AppDomain.CurrentDomain.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
            //应用区分不同的目录
            m_ApplicationFolder = ApplicationFolder.Replace(@"\bin\Debug\", string.Empty);

            // Trace: a base directory of C:\App\ stays C:\App\, because the last separator is the
            // trailing one. For D:\Work\Proj\bin\Debug\ the Replace leaves D:\Work\Proj, which has
            // no trailing separator, so this cut keeps D:\Work\. The Replace pattern uses
            // backslashes and exact case, so it matches only "\bin\Debug\" written that way.
            int idx = m_ApplicationFolder.LastIndexOf(Path.DirectorySeparatorChar);
            m_ApplicationFolder = ApplicationFolder.Substring(0, idx + 1);

            // Runs only when LeopardGlobalVariables.CheckVsDesignMode is set and SystemUtil
            // reports design mode; a null or empty path from GetVSFullPath leaves the computed
            // folder unchanged.
            if (LeopardGlobalVariables.CheckVsDesignMode)
            {
                if (SystemUtil.IsVsDesignMode)
                {
                    string vsFullPath = SystemUtil.GetVSFullPath();
                    if (!string.IsNullOrEmpty(vsFullPath))
                    {
                        m_ApplicationFolder = vsFullPath;
                        // Only ReadLeopardConfigs runs here, without log setup or the client and
                        // server files, so design-time code sees Leopard.ini values but no
                        // connection settings.
                        LoadConfigsOnDesignMode();
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// 载入Leopard配置
        /// </summary>
        /// <returns></returns>
        public static LeopardReturn LoadConfigs()
        {
            //LeopardFolder
            string leopardFolder = LeopardConfigs.ApplicationFolder + @"Leopard";

            // The Leopard folder sits directly under ApplicationFolder, for example
            // C:\App\Leopard, with no trailing separator.
            return LoadConfigs(leopardFolder);
        }

        /// <summary>
        /// VS设计时加载Leopard配置
        /// </summary>
        public static void LoadConfigsOnDesignMode()
        {
            //LeopardFolder
            string leopardFolder = LeopardConfigs.ApplicationFolder + @"Leopard";

            ReadLeopardConfigs(leopardFolder);

        }

        /// <summary>
        /// 载入Leopard配置
        /// </summary>
        /// <param name="leopardFolder">Leopard文件夹路径</param>
        /// <returns>配置操作结果</returns>
        public static LeopardReturn LoadConfigs(string leopardFolder)
        {
            LeopardReturn ret;
            LeopardReturn lpdRet = new LeopardReturn();
			
            //初始化配置路径
            ret = ReadLeopardConfigs(leopardFolder);
            // Steps run in order and stop at the first failure, wrapping the inner result with a
            // message. ReadLeopardConfigs must come first because it sets LeopardFolder, the
            // Leopard.ini handle and ApplicationRole, which the later steps use.
            if (ret.IsUnSuccess())
                return lpdRet.ReturnError(ret, "载入应用配置失败");

            //初始化日志管理器
            ret = LeopardLog.InitLogManager();
            if (ret.IsUnSuccess())
                return lpdRet.ReturnError(ret, "初始化日志管理器失败");

            //初始化Leopard配置
            ret = LogLeopardConfigs();
            if (ret.IsUnSuccess())
                return lpdRet.ReturnError(ret, "提交日志失败");

            // ReadLeopardConfigs maps any value other than "Client" to Server, so every non-client
            // configuration takes the server branch.
            if (ApplicationRole == EApplicationRole.Client)
            {
                //读取客户端配置
                ret = ReadClientConfigs();
                if (ret.IsUnSuccess())
                    return lpdRet.ReturnError(ret, "初始化客户端连接配置失败");
            }
            else
            {
                //读取服务端配置
                ret = ReadServerConfigs();
                if (ret.IsUnSuccess())
                    return lpdRet.ReturnError(ret, "初始化服务端连接配置失败");
            }

            return lpdRet.ReturnSuccess();
        }

        #region Leopard配置文件系列方法

        /// <summary>
        /// 读取Leopard配置
        /// </summary>
        /// <returns></returns>
        private static LeopardReturn ReadLeopardConfigs(string leopardFolder)
        {
            string value;
            LeopardReturn ret = new LeopardReturn();

            // Set before the ini handle is built, because GetLeopardConfigPath derives
            // Config\Leopard.ini from this folder.
            m_LeopardFolder = leopardFolder;

            if (ApplicationType == EApplicationType.WinForm)
            {
                // WinForm keeps the raw base directory, including its trailing separator and any
                // bin\Debug part; other application types use ApplicationFolder plus Bin\.
                m_BinaryFileFolder = AppDomain.CurrentDomain.BaseDirectory;
            }
            else
            {
                m_BinaryFileFolder = m_ApplicationFolder + @"Bin\";
            }

            // Every ReadLeopardConfigValue below depends on this handle; before it exists they log
            // an error and return an empty string, unless web.config is in use.
            LeopardConfigIniFile = new IniFile(GetLeopardConfigPath("Leopard.ini"));

            //ApplicationRole
            value = ReadLeopardConfigValue("Application", "ApplicationRole");
            // Exact, case-sensitive match: only "Client" gives Client, and empty, missing or other
            // values give Server.
            if (value == "Client")
                m_ApplicationRole = EApplicationRole.Client;
            else
                m_ApplicationRole = EApplicationRole.Server;

            //ApplicationCode
            ApplicationCode = ReadLeopardConfigValue("Application", "ApplicationCode");

            //ResourceType
            value = ReadLeopardConfigValue("Config", "ResourceType");
            // Only the exact text "Package" selects Package; anything else, including a missing
            // key, falls back to File.
            if (value == "Package")
                m_ResourceType = EResourceType.Package;
            else
                m_ResourceType = EResourceType.File;

            //MobileHttpAddress
            MobileHttpAddress = ReadLeopardConfigValue("MobileMessage", "HttpAddress");
            //MobileMessageUserID
            MobileMessageUserID = ReadLeopardConfigValue("MobileMessage", "UserID");
            //MobileMessagePassword
            MobileMessagePassword = ReadLeopardConfigValue("MobileMessage", "Password");

            //ServerProductPictureFolder
            ServerProductPictureFolder = GetAbsolutePath("Product\\Picture\\");

            //DatabaseFileFolder
            DatabaseFileFolder = @"C:\Program Files\Microsoft SQL Server\MSSQL.1\MSSQL\Data\";

            //LicenseMode
            value = ReadLeopardConfigValue("Config", "LicenseMode");
            // Only the exact text "Soft" selects Soft; everything else, including a missing key,
            // selects Dog.
            if (value == "Soft")
                m_LicenseMode = ELicenseMode.Soft;
            else
                m_LicenseMode = ELicenseMode.Dog;

            //DomainType
            string domainType = ReadLeopardConfigValue("General", "DomainType") ?? string.Empty;
            // The ?? covers a null appSettings value. "single" in any case gives Single, and
            // everything else gives Multiple. Assigning the field rather than the property keeps
            // the value from being written back.
            m_DomainType = domainType.ToLower().Equals("single") ? EDomainType.Single : EDomainType.Multiple;
            LeopardLog.Info("域类型[" + DomainType.ToString() + "]");

            //DomainID
            string domainID = ReadLeopardConfigValue("General", "DomainID");
            // 0 is passed as the default for text that SafeToInt32 cannot convert, such as an
            // empty entry.
            ConvertUtil.SafeToInt32(domainID, out m_DomainID, 0);
            LeopardLog.Info("域ID[" + DomainID.ToString() + "]");

            // Always reports success; missing keys fall back to defaults instead of failing.
            return ret.ReturnSuccess();
        }

        /// <summary>
        /// 读取Leopard配置文件中某节名下的一个项内容
        /// </summary>
        /// <param name="section">节名</param>
        /// <param name="key">项名</param>
        /// <returns>项内容</returns>
        public static string ReadLeopardConfigValue(string section, string key)
        {
            if (IsUseWebConfig)
            {
                // appSettings keys join section and key with an underscore, for example
                // General_DomainID. A missing key gives null, which is why callers apply ??
                // string.Empty.
                return ConfigurationManager.AppSettings[string.Format("{0:S}_{1:S}", section, key)];
            }
            else
            {
                if (LeopardConfigIniFile != null)
                {
                    // The ini handle exists only after ReadLeopardConfigs; before that, this logs
                    // an error and returns an empty string instead of throwing.
                    return LeopardConfigIniFile.IniReadValue(section, key);
                }
                else
                {
                    LeopardLog.Error("Leopard配置文件句柄不存在");
                    return string.Empty;
                }
            }
        }

        /// <summary>
        /// 写入Leopard配置文件中某节名下的一个项内容
        /// </summary>
        /// <param name="section">节名</param>
        /// <param name="key">项名</param>
        /// <param name="value">项内容</param>
        public static void WriteLeopardConfigValue(string section, string key, string value)
        {
            // Under web.config, writes are dropped, so property setters change only the in-memory
            // value.
            if (IsUseWebConfig)
            {
            }
            else
            {
                if (LeopardConfigIniFile != null)
                {
                    LeopardConfigIniFile.IniWriteValue(section, key, value);
                }
                else
                {
                    LeopardLog.Error("Leopard配置文件句柄不存在");
                }
            }
        }

        /// <summary>
        /// 记录Leopard配置日志
        /// </summary>
        private static LeopardReturn LogLeopardConfigs()
        {
            LeopardReturn ret = new LeopardReturn();

            // Runs after LeopardLog.InitLogManager in LoadConfigs. It reports only values from
            // Leopard.ini and the derived folders, not connection settings, and always returns
            // success.
            LeopardLog.Info("ApplicationType=" + ApplicationType.ToString());
            LeopardLog.Info("ApplicationRole=" + ApplicationRole.ToString());
            LeopardLog.Info("ApplicationFolder=" + ApplicationFolder);
            LeopardLog.Info("BinaryFileFolder=" + BinaryFileFolder);
            LeopardLog.Info("LeopardFolder=" + LeopardFolder);
            LeopardLog.Info("LicenseMode=" + LicenseMode.ToString());
            LeopardLog.Info("ResourceType=" + ResourceType.ToString());

            return ret.ReturnSuccess();
        }

        #region Leopard文件夹
        /// <summary>
        /// 获取Leopard绝对路径
        /// </summary>
        /// <param name="relativePath">相对路径</param>
        /// <returns>绝对路径</returns>
        public static string GetLeopardPath(string relativePath)
        {
            // Joins with a backslash, then turns every backslash into the platform separator.
            // LeopardFolder C:\App\Leopard with Config\Leopard.ini gives
            // C:\App\Leopard\Config\Leopard.ini; on a slash-separated platform every backslash
            // becomes a slash.
            return string.Format(@"{0:S}\{1:S}", LeopardFolder, relativePath).Replace('\\', Path.DirectorySeparatorChar);
        }

        /// <summary>
        /// 获取Leopard路径
        /// </summary>
        /// <param name="relativePath">相对路径</param>
        /// <returns>绝对路径</returns>
        public static string GetLeopardImagePath(string relativePath)
        {
            // Each helper below adds one subfolder of the Leopard folder, so Images\logo.png
            // resolves to LeopardFolder\Images\logo.png.
            return GetLeopardPath(@"Images\" + relativePath);
        }

        /// <summary>
        /// 获取Leopard绝对路径
        /// </summary>
        /// <param name="relativePath">相对路径</param>
        /// <returns>绝对路径</returns>
        public static string GetLeopardDataPath(string relativePath)
        {
            return GetLeopardPath(@"Data\" + relativePath);
        }

        /// <summary>
        /// 获取Leopard绝对路径
        /// </summary>
        /// <param name="relativePath">相对路径</param>
        /// <returns>绝对路径</returns>
        public static string GetLeopardFormEditorPath(string relativePath)
        {
            return GetLeopardPath(@"FormEditor\" + relativePath);
        }

        /// <summary>
        /// 获取Leopard绝对路径
        /// </summary>
        /// <param name="relativePath">相对路径</param>
        /// <returns>绝对路径</returns>
        public static string GetLeopardGridViewPath(string relativePath)
        {
            return GetLeopardPath(@"GridView\" + relativePath);
        }

        /// <summary>
        /// 获取Leopard绝对路径
        /// </summary>
        /// <param name="relativePath">相对路径</param>
        /// <returns>绝对路径</returns>
        public static string GetLeopardPackagePath(string relativePath)
        {
            return GetLeopardPath(@"Package\" + relativePath);
        }

        /// <summary>
        /// 获取Leopard绝对路径
        /// </summary>
        /// <param name="relativePath">相对路径</param>
        /// <returns>绝对路径</returns>
        public static string GetLeopardPrintPath(string relativePath)
        {
            return GetLeopardPath(@"Print\" + relativePath);
        }

        /// <summary>
        /// 获取Leopard绝对路径
        /// </summary>
        /// <param name="relativePath">相对路径</param>
        /// <returns>绝对路径</returns>
        public static string GetLeopardConfigPath(string relativePath)
        {
            // Leopard.ini, Client.ini and Server.ini are all opened through this path, inside the
            // Config subfolder.
            return GetLeopardPath(@"Config\" + relativePath);
        }
        #endregion
        #endregion

        #region 客户端配置文件系列方法

        /// <summary>
        /// 读取Client.ini中某节名下的一个项内容
        /// </summary>
        /// <param name="section">节名</param>
        /// <param name="key">项名</param>
        /// <returns>项内容</returns>
        public static string ReadClientConfigValue(string section, string key)
        {
            if (IsUseWebConfig)
            {
                return ConfigurationManager.AppSettings[string.Format("{0:S}_{1:S}", section, key)];
            }
            else
            {
                if (ClientConfigIniFile != null)
                {
                    // Uses the same Section_Key mapping as ReadLeopardConfigValue. Without a
                    // Client.ini handle, which only ReadClientConfigs creates, it logs and returns
                    // an empty string.
                    return  ClientConfigIniFile.IniReadValue(section, key);
                }
                else
                {
                    LeopardLog.Error("客户端配置文件句柄不存在");
                    return string.Empty;
                }
            }
        }

        /// <summary>
        /// 写入Client.ini中某节名下的一个项内容
        /// </summary>
        /// <param name="section">节名</param>
        /// <param name="key">项名</param>
        /// <param name="value">项内容</param>
        public static void WriteClientConfigValue(string section, string key, string value)
        {
            // Writes are dropped under web.config, and only logged when Client.ini has not been
            // opened, so a TerminalCode assigned before ReadClientConfigs is not persisted.
            if (IsUseWebConfig)
            {
            }
            else
            {
                if (ClientConfigIniFile != null)
                {
                    ClientConfigIniFile.IniWriteValue(section, key, value);
                }
                else
                {
                    LeopardLog.Error("客户端配置文件句柄不存在");
                }
            }
        }

        /// <summary>
        /// 读取客户端配置
        /// </summary>
        /// <returns></returns>
        public static LeopardReturn ReadClientConfigs()
        {
            LeopardReturn ret = new LeopardReturn();

            // Opened here rather than in ReadLeopardConfigs, so the handle exists only for the
            // client role; calling again replaces any earlier handle.
            ClientConfigIniFile = new IniFile(GetLeopardConfigPath("Client.ini"));
            if (ClientConfigIniFile == null)
                return ret.ReturnError("客户端配置文件不存在");

            //DataConnectMode
            string dataConnectMode = ReadClientConfigValue("General", "DataConnectMode") ?? string.Empty;
            // Only "database" in any case selects Database; empty or unknown text selects
            // Remoting.
            DataConnectMode = dataConnectMode.ToLower().Equals("database") ? EDataConnectMode.Database : EDataConnectMode.Remoting;
            LeopardLog.Info("数据连接模式[" + dataConnectMode + "]");

            //TerminalCode
            m_TerminalCode = ReadClientConfigValue("General", "TerminalCode");
            LeopardLog.Info("终端代码[" + m_TerminalCode + "]");

            if (DataConnectMode == EDataConnectMode.Database)
            {
                string dbms = ReadClientConfigValue("Database", "DBMS") ?? string.Empty;
                LeopardLog.Info("数据库管理器[" + dbms + "]");
                // The raw value is logged, then compared in lower case. An unknown DBMS ends the
                // read with an error, leaving DataConnectMode and TerminalCode already set.
                dbms = dbms.ToLower();
                if (dbms.Equals("sqlserver"))
                {
                    //DBMS
                    DBMS = EDBMS.SqlServer;

                    //SqlServerAuthorizationMode
                    string authorizationMode = ReadClientConfigValue("SqlServer", "AuthorizationMode") ?? string.Empty;
                    // Only "windows" in any case selects Windows authentication; anything else,
                    // including empty, selects SQL Server authentication.
                    if (authorizationMode.ToLower().Equals("windows"))
                    {
                        SqlServerAuthorizationMode = ESqlServerAuthorizationMode.Windows;
                    }
                    else
                    {
                        SqlServerAuthorizationMode = ESqlServerAuthorizationMode.SqlServer;
                    }

                    //SqlServer属性
                    SqlServerServerName = ReadClientConfigValue("SqlServer", "Server");
                    SqlServerDatabaseName = ReadClientConfigValue("SqlServer", "Database");
                    SqlServerUserName = ReadClientConfigValue("SqlServer", "UserName");
                    SqlServerPassword = ReadClientConfigValue("SqlServer", "Password");

                    // An empty Server entry falls back to the local computer name; unlike
                    // ReadServerConfigs, the fallback is not written back to the ini file.
                    if (SqlServerServerName == string.Empty)
                    {
                        //SqlServerServerName
                        SqlServerServerName = string.Format(@"{0:S}",  SystemUtil.GetComputerName());
                    }
                }
                else if (dbms.Equals("mysql"))
                {
                    //DBMS
                    DBMS = EDBMS.MySql;

                    //MySql属性
                    MySqlServerName = ReadClientConfigValue("MySql", "Server");
                    MySqlDatabaseName = ReadClientConfigValue("MySql", "Database");
                    MySqlUserName = ReadClientConfigValue("MySql", "UserName");
                    MySqlPassword = ReadClientConfigValue("MySql", "Password");
                }
                else if (dbms.Equals("sqlite"))
                {
                    //DBMS
                    DBMS = EDBMS.SQLite;

                    //SQLite属性
                    SQLiteDataSource = ReadClientConfigValue("SQLite", "DataSource");
                }
                else if (dbms.Equals("access"))
                {
                    //DBMS
                    DBMS = EDBMS.Access;

                    //Access属性
                    AccessDataSource = ReadClientConfigValue("Access", "DataSource");
                }
                else
                {
                    string err = string.Format("不支持该数据库管理器");
                    return ret.ReturnError(err);
                }
            }
            else
            {
                //RemotingProtocol
                string protocol = ReadClientConfigValue("Remoting", "Protocol") ?? string.Empty;
                // Only "http" in any case selects Http; other values, including empty, select Tcp.
                // ServerUrl and the TCP address and port are read whatever protocol is chosen.
                if (protocol.ToLower().Equals("http"))
                {
                    RemotingProtocol = ERemotingProtocol.Http;
                }
                else
                {
                    RemotingProtocol = ERemotingProtocol.Tcp;
                }
                LeopardLog.Info("远程调用协议[" + protocol + "]");

                //RemotingServerUrl
                RemotingServerUrl = ReadClientConfigValue("Remoting", "ServerUrl");
                LeopardLog.Info("远程服务地址[" + RemotingServerUrl + "]");
                //RemotingTcpServerIP
                RemotingTcpServerIP = ReadClientConfigValue("Remoting", "TcpServerIP");
                LeopardLog.Info("远程TCP地址[" + RemotingTcpServerIP + "]");
                //RemotingTcpServerPort
                string strRemotingTcpServerPort = ReadClientConfigValue("Remoting", "TcpServerPort");
                // 6000 is passed as the default for a missing or unparsable port; the log shows
                // the raw text, not the parsed number.
                ConvertUtil.SafeToInt32(strRemotingTcpServerPort, out RemotingTcpServerPort, 6000);
                LeopardLog.Info("远程TCP端口[" + strRemotingTcpServerPort + "]");
                //RemotingFormatType
                string formatType = ReadClientConfigValue("Remoting", "FormatType") ?? string.Empty;
                // Only "xml" in any case selects Xml; everything else, including empty, selects
                // Json.
                if (formatType.ToLower().Equals("xml"))
                {
                    RemotingFormatType = Remoting.ELeopardRemotingCallFormatType.Xml;
                }
                else
                {
                    RemotingFormatType = Remoting.ELeopardRemotingCallFormatType.Json;
                }
                LeopardLog.Info("远程调用报文格式[" + formatType + "]");
            }

            // Every path that reaches here reports success, since missing keys fall back to
            // defaults.
            return ret.ReturnSuccess();
        }

        /// <summary>
        /// 保存客户端配置
        /// </summary>
        /// <returns></returns>
        public static LeopardReturn SaveClientConfigs()
        {
            LeopardReturn ret = new LeopardReturn();

            //TerminalCode
            WriteClientConfigValue("General", "TerminalCode", TerminalCode);

            //DataConnectMode
            WriteClientConfigValue("General", "DataConnectMode", DataConnectMode.ToString());
            // Only the keys for the active mode are written; keys for the other mode keep whatever
            // Client.ini already held. Enum names such as "Database" or "Http" are written, and
            // ReadClientConfigs reads them back by lowercase comparison.
            if (DataConnectMode == EDataConnectMode.Remoting)
            {
                //RemotingProtocol
                WriteClientConfigValue("Remoting", "Protocol", RemotingProtocol.ToString());
                if (RemotingProtocol == ERemotingProtocol.Http)
                {
                    //Url
                    WriteClientConfigValue("Remoting", "ServerUrl", RemotingServerUrl);
                }
                else
                {
                    //IP
                    WriteClientConfigValue("Remoting", "TcpServerIP", RemotingTcpServerIP);
                    //Port
                    WriteClientConfigValue("Remoting", "TcpServerPort", RemotingTcpServerPort.ToString());
                }
                //FormatType
                WriteClientConfigValue("Remoting", "FormatType", RemotingFormatType.ToString());
            }
            else
            {
                //DBMS
                WriteClientConfigValue("Database", "DBMS", DBMS.ToString());

                // Section names come from DBMS.ToString(), so they match the sections
                // ReadClientConfigs reads only where the enum name is the same text, such as
                // SqlServer or MySql. Any DBMS other than SqlServer, MySql or SQLite takes the
                // final branch and saves AccessDataSource.
                if (DBMS == EDBMS.SqlServer)
                {
                    //SqlServer属性
                    WriteClientConfigValue(DBMS.ToString(), "AuthorizationMode", SqlServerAuthorizationMode.ToString());
                    WriteClientConfigValue(DBMS.ToString(), "Server", SqlServerServerName);
                    WriteClientConfigValue(DBMS.ToString(), "Database", SqlServerDatabaseName);
                    WriteClientConfigValue(DBMS.ToString(), "UserName", SqlServerUserName);
                    WriteClientConfigValue(DBMS.ToString(), "Password", SqlServerPassword);
                }
                else if (DBMS == EDBMS.MySql)
                {
                    //MySql属性
                    WriteClientConfigValue(DBMS.ToString(), "Server", MySqlServerName);
                    WriteClientConfigValue(DBMS.ToString(), "Database", MySqlDatabaseName);
                    WriteClientConfigValue(DBMS.ToString(), "UserName", MySqlUserName);
                    WriteClientConfigValue(DBMS.ToString(), "Password", MySqlPassword);
                }
                else if (DBMS == EDBMS.SQLite)
                {
                    //SQLite属性
                    WriteClientConfigValue(DBMS.ToString(), "DataSource", SQLiteDataSource);
                }
                else
                {
                    //Access属性
                    WriteClientConfigValue(DBMS.ToString(), "DataSource", AccessDataSource);
                }
            }

            // Always reports success; a write that cannot happen shows up only as a log error from
            // WriteClientConfigValue.
            return ret.ReturnSuccess();
        }
        #endregion

        #region 服务端配置文件系列方法
        /// <summary>
        /// 读取Server.ini中某节名下的一个项内容
        /// </summary>
        /// <param name="section">节名</param>
        /// <param name="key">项名</param>
        /// <returns>项内容</returns>
        public static string ReadServerIniValue(string section, string key)
        {
            if (IsUseWebConfig)
            {
                return ConfigurationManager.AppSettings[string.Format("{0:S}_{1:S}", section, key)];
            }
            else
            {
                // There is no null check here. ServerConfigIniFile is set only by
                // ReadServerConfigs, so outside web.config mode this must not run before it.
                return ServerConfigIniFile.IniReadValue(section, key);
            }
        }

        /// <summary>
        /// 写入Server.ini中某节名下的一个项内容
        /// </summary>
        /// <param name="section">节名</param>
        /// <param name="key">项名</param>
        /// <param name="value">项内容</param>
        public static void WriteServerIniValue(string section, string key, string value)
        {
            // Writes to Server.ini even when IsUseWebConfig is set, and needs the handle created
            // by ReadServerConfigs.
            ServerConfigIniFile.IniWriteValue(section, key, value);
        }

        /// <summary>
        /// 读取Server配置
        /// </summary>
        /// <returns></returns>
        public static LeopardReturn ReadServerConfigs()
        {
            string value;
            LeopardReturn ret = new LeopardReturn();

            ServerConfigIniFile = new IniFile(GetLeopardConfigPath("Server.ini"));
            if (ServerConfigIniFile == null)
                return ret.ReturnError("服务端配置文件不存在");

            //ServerPort
            value = ReadServerIniValue("General", "ServerPort");
            // As on the client, 6000 is passed as the default port; the log shows the raw text.
            ConvertUtil.SafeToInt32(value, out ServerPort, 6000);
            LeopardLog.Info("服务端口[" + value + "]");

            //DBMS
            DBMS = EDBMS.SqlServer;
            // SqlServer is the default. Only "mysql" in any case switches to MySql, then returns
            // early and skips the SqlServer keys.
            if ((ReadServerIniValue("Database", "DBMS") ?? string.Empty).ToLower().Equals("mysql"))
            {
                DBMS = EDBMS.MySql;
                MySqlServerName = ReadServerIniValue("MySql", "Server");
                MySqlDatabaseName = ReadServerIniValue("MySql", "Database");
                MySqlUserName = ReadServerIniValue("MySql", "UserName");
                MySqlPassword = ReadServerIniValue("MySql", "Password");
                return ret.ReturnSuccess();
            }

            //SqlServerAuthorizationMode
            value = ReadServerIniValue("SqlServer", "AuthorizationMode");
            // Case-sensitive here, unlike the client reader, so "windows" in lower case selects
            // SQL Server authentication.
            if (value == "Windows")
            {
                SqlServerAuthorizationMode = ESqlServerAuthorizationMode.Windows;
            }
            else
            {
                SqlServerAuthorizationMode = ESqlServerAuthorizationMode.SqlServer;
            }

            //Server
            SqlServerServerName = ReadServerIniValue("SqlServer", "Server");
            //Database
            SqlServerDatabaseName = ReadServerIniValue("SqlServer", "Database");
            //UserName
            SqlServerUserName = ReadServerIniValue("SqlServer", "UserName");
            //Password
            SqlServerPassword = ReadServerIniValue("SqlServer", "Password");
            if (SqlServerServerName == string.Empty)
            {
                SqlServerServerName = string.Format(@"{0:S}", SystemUtil.GetComputerName());
                // The computer-name fallback is also saved to Server.ini, so later reads find a
                // non-empty value.
                WriteServerIniValue("SqlServer", "Server", SqlServerServerName);
            }

            return ret.ReturnSuccess();
        }

        /// <summary>
        /// 保存服务端配置
        /// </summary>
        /// <returns></returns>
        public static LeopardReturn SaveServerConfigs()
        {
            // Saves only the port and the SqlServer keys; the DBMS choice and MySql settings are
            // not written.
            LeopardReturn ret = new LeopardReturn();

            //ServerPort
            WriteServerIniValue("General", "ServerPort", ServerPort.ToString());

            //SqlServerAuthorizationMode
            WriteServerIniValue("SqlServer", "AuthorizationMode", SqlServerAuthorizationMode.ToString());
            //Server
            WriteServerIniValue("SqlServer", "Server", SqlServerServerName);
            //Database
            WriteServerIniValue("SqlServer", "Database", SqlServerDatabaseName);
            //UserName
            WriteServerIniValue("SqlServer", "UserName", SqlServerUserName);
            //Password
            WriteServerIniValue("SqlServer", "Password", SqlServerPassword);

            return ret.ReturnSuccess();
        }
        #endregion

        #region 文件夹系列方法
        /// <summary>
        /// 获取Leopard绝对路径
        /// </summary>
        /// <param name="relativePath">相对路径</param>
        /// <returns>绝对路径</returns>
        public static string GetAbsolutePath(string relativePath)
        {
            // The computed ApplicationFolder ends with a separator, so the relative path is
            // appended directly: Product\Picture\ under C:\App\ gives C:\App\Product\Picture\.
            return (ApplicationFolder + relativePath).Replace('\\', Path.DirectorySeparatorChar);
        }

        /// <summary>
        /// 获取Database路径
        /// </summary>
        /// <param name="relativePath">相对路径</param>
        /// <returns>绝对路径</returns>
        public static string GetDatabasePath(string relativePath)
        {
            // These helpers resolve under the application folder, not under the Leopard folder
            // used by the GetLeopard*Path helpers.
            return GetAbsolutePath(@"Database\" + relativePath);
        }

        /// <summary>
        /// 获取Document路径
        /// </summary>
        /// <param name="relativePath">相对路径</param>
        /// <returns>绝对路径</returns>
        public static string GetDocumentPath(string relativePath)
        {
            return GetAbsolutePath(@"Document\" + relativePath);
        }

        /// <summary>
        /// 获取Images路径
        /// </summary>
        /// <param name="relativePath">相对路径</param>
        /// <returns>绝对路径</returns>
        public static string GetImagePath(string relativePath)
        {
            return GetAbsolutePath(@"Images\" + relativePath);
        }
        #endregion

        #region 资源系列方法
        /// <summary>
        /// 获取图象
        /// </summary>
        /// <param name="ImageName">图像名字</param>
        /// <returns>图象</returns>
        public static Image GetImage(string ImageName)
        {
            // Looks in the Leopard folder's Images subfolder, not in the application-level Images
            // folder that GetImagePath resolves to.
            string filePath = LeopardConfigs.GetLeopardImagePath(ImageName);
            return ImageUtil.GetImage(filePath);
        }
        #endregion
    }
}
