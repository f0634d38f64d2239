/*
 * Decrypts Base64 text to a UTF-8 string with Rijndael, using key and IV bytes taken from two
 * fixed texts that are cut or padded to the lengths the algorithm expects. Decrypto sets the key
 * and IV on the shared algorithm object on each call and reports failure as false instead of
 * throwing.
 */
using System;
using System.IO;
using System.Text;
using System.Security.Cryptography;

namespace Leopard.Util
{
    /// <summary>
    /// 对称加密算法(Rijndael),用于序列号数据的解密
    /// </summary>
    public class SymmetricMethod
    {
        /// <summary>
        /// 对称加密服务
        /// </summary>
        private SymmetricAlgorithm m_CryptoService;

        /// <summary>
        /// 密钥文本
        /// </summary>
        private string m_Key;

        /// <summary>
        /// 初始化向量文本
        /// </summary>
        private string m_IV;

        /// <summary>
        /// 构造函数
        /// </summary>
        public SymmetricMethod()
        {
            m_CryptoService = new RijndaelManaged();
            m_Key = "Guz(%&hj7x89H$yuBI0456FtmaT5&fvHUFCy76*h%(HilJ$lhj!y6&(*jkP87jH7";
            m_IV = "E4ghj*Ghg7!rNIfb&95GUY86GfghUb#er57HBh(u%g6HJ($jhWk7&!hg4ui%$hjk";
        }

        /// <summary>
        /// 获取符合算法长度的密钥
        /// </summary>
        private byte[] GetLegalKey()
        {
            // KeySize is in bits, so a 256-bit key needs 32 characters: longer text is cut to its
            // first 32 and shorter text is padded with spaces.
            int keyLength = m_CryptoService.KeySize / 8;
            string key = m_Key.Length > keyLength ? m_Key.Substring(0, keyLength) : m_Key.PadRight(keyLength, ' ');
            // ASCII gives one byte per character, so the byte count equals keyLength.
            return Encoding.ASCII.GetBytes(key);
        }

        /// <summary>
        /// 获取符合算法长度的初始化向量
        /// </summary>
        private byte[] GetLegalIV()
        {
            // The IV must match the block size and is sized the same way as the key, e.g. a
            // 128-bit block needs 16 bytes.
            int ivLength = m_CryptoService.BlockSize / 8;
            string iv = m_IV.Length > ivLength ? m_IV.Substring(0, ivLength) : m_IV.PadRight(ivLength, ' ');
            return Encoding.ASCII.GetBytes(iv);
        }

        /// <summary>
        /// 解密(Base64密文 -> UTF8明文)
        /// </summary>
        /// <param name="Source">Base64编码的密文</param>
        /// <param name="Result">明文</param>
        /// <returns>是否解密成功</returns>
        public bool Decrypto(string Source, out string Result)
        {
            Result = string.Empty;
            try
            {
                // Any failure in this block, including a null Source, bad Base64 or bad padding,
                // lands in the catch and returns false with an empty Result.
                byte[] bytes = Convert.FromBase64String(Source.Trim());
                m_CryptoService.Key = GetLegalKey();
                m_CryptoService.IV = GetLegalIV();
                using (ICryptoTransform decryptor = m_CryptoService.CreateDecryptor())
                using (MemoryStream ms = new MemoryStream(bytes))
                using (CryptoStream cs = new CryptoStream(ms, decryptor, CryptoStreamMode.Read))
                using (StreamReader sr = new StreamReader(cs, Encoding.UTF8))
                {
                    Result = sr.ReadToEnd();
                }
                return true;
            }
            catch (Exception)
            {
                Result = string.Empty;
                return false;
            }
        }
    }
}
