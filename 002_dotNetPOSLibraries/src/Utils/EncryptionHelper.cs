using System.Text;

namespace dotNetPOS.Libraries.Utils
{
    /// <summary>
    /// 卡内数据加密/解密. Card blocks are 16 or 32 bytes and the callers write the text as bytes of
    /// the same length, so the cipher keeps the length: each visible ASCII character is shifted
    /// within the 94 visible characters ('!'..'~') by a key byte that depends on its position; any
    /// other character (a space, the '\0' of a blank block) is left as it is, so trimming the
    /// stored text never cuts into the cipher.
    /// </summary>
    public static class EncryptionHelper
    {
        private static readonly byte[] _key = Encoding.ASCII.GetBytes("dotNetPOS.Libraries.Card");

        public static string Encrypt(string text)
        {
            return Shift(text, 1);
        }

        public static string Decrypt(string text)
        {
            return Shift(text, -1);
        }

        private static string Shift(string text, int direction)
        {
            if (text == null) return null;
            StringBuilder sb = new StringBuilder(text.Length);
            for (int i = 0; i < text.Length; i++)
            {
                char c = text[i];
                if (c < '!' || c > '~')
                {
                    sb.Append(c);
                    continue;
                }
                int k = _key[i % _key.Length] % 94;
                int v = (c - '!' + direction * k + 94) % 94;
                sb.Append((char)('!' + v));
            }
            return sb.ToString();
        }
    }
}
