/*
 * Hashes a string with MD5 and returns the 16-byte digest as 32 lower-case hex digits; null text
 * hashes as an empty string.
 */
using System.Security.Cryptography;
using System.Text;

namespace Soduko.Tool
{
    public class MD5Helper
    {
        /// <summary>
        /// MD5 of the text's UTF-8 bytes, as 32 lower-case hex digits.
        /// </summary>
        public static string CalcMD5(string text)
        {
            using (MD5 md5 = MD5.Create())
            {
                byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(text ?? ""));
                StringBuilder sb = new StringBuilder();
                foreach (byte b in hash)
                {
                    // "x2" gives two zero-padded lower-case hex digits per byte, so 0x0A becomes
                    // "0a".
                    sb.Append(b.ToString("x2"));
                }
                return sb.ToString();
            }
        }
    }
}
