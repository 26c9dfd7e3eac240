/*
 * Converts database or UI values to plain types by going through TryStr, so null and DBNull become
 * an empty string before parsing, and a failed TryParse leaves its out value at 0, false or null.
 */
using System;

namespace dotNetPOS.Libraries.Utils
{
    /// <summary>
    /// 安全转换: null, DBNull or text that does not parse gives the type's empty value.
    /// </summary>
    public static class SIString
    {
        public static string TryStr(object o)
        {
            if (o == null || o == DBNull.Value) return string.Empty;
            return o.ToString();
        }

        public static decimal TryDec(object o)
        {
            decimal d;
            // Parses in the current culture, so "1,5" and "1.5" can read differently from machine
            // to machine; "12abc" gives 0.
            decimal.TryParse(TryStr(o).Trim(), out d);
            return d;
        }

        public static int TryInt(object o)
        {
            int i;
            // "3.5" gives 0, because the integer style allows no decimal point.
            int.TryParse(TryStr(o).Trim(), out i);
            return i;
        }

        public static char TryChar(object o)
        {
            // Not trimmed, so " A" gives a space.
            string s = TryStr(o);
            return s.Length > 0 ? s[0] : '\0';
        }

        public static bool TryBool(object o)
        {
            bool b;
            // Only "true" or "false", in any letter case, parse; "1" gives false.
            bool.TryParse(TryStr(o).Trim(), out b);
            return b;
        }

        public static DateTime? TryDateTime(object o)
        {
            if (o is DateTime) return (DateTime)o;
            DateTime dt;
            if (DateTime.TryParse(TryStr(o).Trim(), out dt)) return dt;
            return null;
        }

        /// <summary>
        /// 字符串拆成单个字符的数组
        /// </summary>
        public static string[] toStringArray(string s)
        {
            string[] result = new string[s.Length];
            for (int i = 0; i < s.Length; i++)
            {
                result[i] = s[i].ToString();
            }
            return result;
        }
    }
}
