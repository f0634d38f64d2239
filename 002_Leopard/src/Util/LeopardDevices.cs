/*
 * Fills five public static fields with the POS receipt header and footer texts, read from the
 * Header1 to Header3 and Footer1 to Footer2 keys of the PosPrint configuration section.
 * InitDevices must run before the fields hold anything but empty strings, and nothing here touches
 * hardware.
 */
using System;

using Leopard.Data;
using Leopard.Cache;

namespace Leopard.Util
{
    /// <summary>
    /// Leopard设备:POS小票打印的页眉页脚等设备设置。
    /// 本机不连接硬件,初始化只读取Leopard配置文件[PosPrint]节的设置
    /// </summary>
    public class LeopardDevices
    {
        /// <summary>
        /// POS打印页眉第1行
        /// </summary>
        public static string PosPrint_Header1 = string.Empty;

        /// <summary>
        /// POS打印页眉第2行
        /// </summary>
        public static string PosPrint_Header2 = string.Empty;

        /// <summary>
        /// POS打印页眉第3行
        /// </summary>
        public static string PosPrint_Header3 = string.Empty;

        /// <summary>
        /// POS打印页脚第1行
        /// </summary>
        public static string PosPrint_Footer1 = string.Empty;

        /// <summary>
        /// POS打印页脚第2行
        /// </summary>
        public static string PosPrint_Footer2 = string.Empty;

        /// <summary>
        /// 初始化设备:读取POS打印设置
        /// </summary>
        /// <returns>操作结果</returns>
        public static LeopardReturn InitDevices()
        {
            LeopardReturn ret = new LeopardReturn();

            try
            {
                // The keys are read one at a time in this order, so if a read throws, the fields
                // already assigned keep their new text and the rest keep their previous values.
                PosPrint_Header1 = ReadPosPrintValue("Header1");
                PosPrint_Header2 = ReadPosPrintValue("Header2");
                PosPrint_Header3 = ReadPosPrintValue("Header3");
                PosPrint_Footer1 = ReadPosPrintValue("Footer1");
                PosPrint_Footer2 = ReadPosPrintValue("Footer2");
            }
            catch (Exception e)
            {
                return ret.ReturnError("读取POS打印设置失败," + e.Message);
            }

            return ret.ReturnSuccess();
        }

        /// <summary>
        /// 读取Leopard配置[PosPrint]节下的一个项内容
        /// </summary>
        private static string ReadPosPrintValue(string key)
        {
            // A key that comes back as null is stored as an empty string, so none of these reads
            // puts null in a field.
            return LeopardConfigs.ReadLeopardConfigValue("PosPrint", key) ?? string.Empty;
        }
    }
}
