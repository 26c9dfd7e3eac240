using System.Security.Cryptography;
using System.Text;

namespace ZenroRen.Core.Encryption
{
    /// <summary>
    /// 加密
    /// </summary>
    public class EVMETORSecurity
    {
        /// <summary>
        /// MD5（UTF-8，32位小写十六进制）
        /// </summary>
        public static string Md5Encrypt(string text)
        {
            using (MD5 md5 = MD5.Create())
            {
                byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(text ?? ""));
                StringBuilder sb = new StringBuilder();
                foreach (byte b in hash)
                {
                    sb.Append(b.ToString("x2"));
                }
                return sb.ToString();
            }
        }
    }
}
