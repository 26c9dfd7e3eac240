/*
 * Reads a weight from a CAS PR PLUS scale. It sends the single byte 0x61, waits 200 ms, takes
 * whatever text the port has buffered and parses the weight from the newest 23-character line.
 */
using System;
using System.Threading;
using System.Windows.Forms;
using Newtonsoft.Json;
using dotNetPOS.Libraries.Utils;
using dotNetPOS.Libraries.Common;

namespace dotNetPOS.Libraries.Devices
{
    public class CAS_PR_PLUS : BalanceBase
    {
        private char[] flag = { '\n', '\r' };
        private string flag2 = '\n'.ToString() + '\r';
        private static byte[] outbyte = { 0x61 };
        /// <summary>
        /// 设备名称
        /// </summary>
        /// <returns></returns>
        public override string GetName()
        {
            return "凯士(PR_PLUS)";
        }

        public override bool GetData(ref decimal decValue, ref string retmsg)
        {
            decValue = 0;
            retmsg = "";

            string val = string.Empty;
            try
            {
                _portCom.Write(outbyte, 0, 1);
                System.Threading.Thread.Sleep(200);
                val = _portCom.ReadExisting();
                // The read needs at least 25 chars and a "\n\r" pair before it is parsed.
                if (val.Length < 25 || val.IndexOf(flag2) < 0)
                {
                    retmsg = "未取到数据！请重试！";
                    return false;
                }

                string[] vStr = val.Split(flag);
                val = string.Empty;
                // Scanning from the end picks the latest 23-character line, and its first 6 chars,
                // trimmed, become the weight. Splitting on both '\n' and '\r' leaves empty
                // entries, which this length test skips.
                for (int i = vStr.Length - 1; i > -1; i--)
                {
                    if (vStr[i].Length == 23)
                    {
                        val = vStr[i].Substring(0, 6).Trim();
                        break;
                    }
                }

                if (string.IsNullOrEmpty(val))
                {
                    retmsg = "未取到数据！请重试！";
                    return false;
                }

                if (!decimal.TryParse(val, out decValue))
                {
                    retmsg = "未知数据！" + val;
                    return false;
                }
                return true;
            }
            catch (Exception)
            {
                // Any exception here, such as a port error, becomes a false result with a fixed
                // message instead of being thrown.
                retmsg = "PR_PLUS  读取重量失败！";
                return false;
            }
        }

    }
}
