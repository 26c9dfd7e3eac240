/*
 * Reads a weight without sending a request: GetData drains whatever bytes are already in the
 * receive buffer. Characters 1 to 8 of that text are reversed and parsed as the weight. A buffer
 * shorter than nine characters returns false with an empty message.
 */
using System;
using System.Text;
using dotNetPOS.Libraries.Common;

namespace dotNetPOS.Libraries.Devices
{
    /// <summary>
    /// 建宇（TCS_15）
    /// </summary>
    public class JY_TCS_15 : BalanceBase
    {
        public override string GetName()
        {
            return "建宇(TCS-15)PC秤";
        }

        public override bool GetData(ref decimal decValue, ref string retmsg)
        {
            // The caller's value is kept so a failed parse can restore it.
            decimal retvalue = decValue;
            retmsg = "";
              string strvalue = "";
            _portCom.DtrEnable = true;
            try
            {
                int bytesToRead = _portCom.BytesToRead;
                byte[] bt = new byte[bytesToRead];
                _portCom.Read(bt, 0, bytesToRead);
                strvalue = System.Text.Encoding.Default.GetString(bt, 0, bytesToRead);
                // The first character is skipped and the next eight are reversed. For example,
                // "X0521.000" gives "0521.000", reversed to "000.1250", which parses to 0.125.
                if (strvalue.Length >= 9)
                {
                    strvalue = Reverse(strvalue.Substring(1 , 8));

                    if (!decimal.TryParse(strvalue, out decValue))
                    {
                        decValue = retvalue;
                        return false;
                    }
                    return true;
                }
                return false;
            }
            catch (Exception ex)
            {
                // Port exceptions are turned into a false result with the exception message.
                retmsg = "取重异常：" + ex.Message;
                return false;
            }
        }
        /// <summary>
        /// The result is built by appending characters from the last to the first, so "abc" becomes
        /// "cba".
        /// </summary>
        public string Reverse(string text)
        {
            char[] ch = text.ToCharArray();
            string str = string.Empty;
            for (int i = ch.Length - 1; i > -1; i--)
            {
                str += ch[i];
            }
            return str;
        }
    }
}
