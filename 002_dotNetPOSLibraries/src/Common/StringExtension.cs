/*
 * Turns the full-width characters of a string into their half-width forms, one character at a
 * time, and leaves every other character as it is.
 */
using System.Text;

namespace dotNetPOS.Libraries.Common
{
    public static class StringExtension
    {
        /// <summary>
        /// 全角转半角
        /// </summary>
        public static string ToDBC(this string input)
        {
            StringBuilder sb = new StringBuilder(input.Length);
            foreach (char c in input)
            {
                // U+FF01 to U+FF5E sit 0xFEE0 above ASCII, so U+FF21 becomes 'A' (0x41).
                if (c == '\u3000')
                    sb.Append(' ');
                else if (c > '\uFF00' && c < '\uFF5F')
                    sb.Append((char)(c - 0xFEE0));
                else
                    sb.Append(c);
            }
            return sb.ToString();
        }
    }
}
