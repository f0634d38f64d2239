/*
 * Hashes a string with MD5 over its UTF-8 bytes and returns the digest as uppercase hex.
 */
using System.Text;
using System.Security.Cryptography;

namespace Leopard.Util
{
    /// <summary>
    /// MD5工具
    /// </summary>
    public class MD5Util
    {
        /// <summary>
        /// MD5加密(UTF8编码),返回32位大写十六进制字符串
        /// </summary>
        /// <param name="source">原文</param>
        /// <returns>密文</returns>
        public static string MD5Encrypt(string source)
        {
            using (MD5 md5 = MD5.Create())
            {
                // A null source is hashed as the empty string instead of throwing.
                byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(source ?? string.Empty));
                StringBuilder result = new StringBuilder(hash.Length * 2);
                foreach (byte b in hash)
                {
                    // X2 gives two uppercase digits per byte, e.g. 0x0A becomes 0A, so the 16-byte
                    // digest yields 32 characters.
                    result.Append(b.ToString("X2"));
                }
                return result.ToString();
            }
        }
    }
}
