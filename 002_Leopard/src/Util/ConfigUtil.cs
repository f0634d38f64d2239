/*
 * Reads and writes appSettings entries in an App.Config file in the application's base directory.
 * The static constructor opens that file once, and every call shares it through
 * DefaultConfiguration.
 */
using System.Configuration;
using System.Collections;
using System;
using System.Windows.Forms;
using System.Management;
using Microsoft.CSharp;
using log4net.Config;
using System.Configuration.Internal;

namespace Leopard.Util
{
    public class ConfigUtil
    {
        /// <summary>
        /// This object is shared by all callers, and edits made by RegEdit are written to disk only
        /// through its Save.
        /// </summary>
        public static Configuration DefaultConfiguration;

        public ConfigUtil()
        {

        }

        static ConfigUtil()
        {
            // Get the application configuration file.
            System.Configuration.ExeConfigurationFileMap cMap = new ExeConfigurationFileMap();
            // The path is built from the application base directory, so it follows the install
            // folder rather than the current working directory.
            cMap.ExeConfigFilename = AppDomain.CurrentDomain.BaseDirectory + "\\App.Config ";
            DefaultConfiguration = ConfigurationManager.OpenMappedExeConfiguration(cMap, ConfigurationUserLevel.None);
        }

        /// <summary>
        /// 存储(改变，如果KEY不存在创建并赋值)
        /// </summary>
        /// <param name="Ht">键值对集合</param>
        /// <returns></returns>
        public static bool RegEdit(Hashtable Ht)
        {
            // An empty table leaves the file untouched, and the method returns true either way.
            if (Ht.Count > 0)
            {
                foreach (DictionaryEntry keyValue in Ht)
                {
                    // Existing keys are overwritten and missing keys are added, with keys and
                    // values stored as their ToString text.
                    KeyValueConfigurationElement setting = DefaultConfiguration.AppSettings.Settings[keyValue.Key.ToString()];
                    if (setting == null)
                        DefaultConfiguration.AppSettings.Settings.Add(keyValue.Key.ToString(), keyValue.Value.ToString());
                    else
                        setting.Value = keyValue.Value.ToString();
                }
                DefaultConfiguration.Save();           // App.Config软件更换目录时需要小心易采取相对路径
            }
            return true;
        }

        /// <summary>
        /// 获取
        /// </summary>
        /// <param name="Key"></param>
        /// <returns></returns>
        public static string GetReg(string Key)
        {
            KeyValueConfigurationElement setting = DefaultConfiguration.AppSettings.Settings[Key];
            // A missing key gives null, not an empty string.
            return setting == null ? null : setting.Value;
        }
    }
}
