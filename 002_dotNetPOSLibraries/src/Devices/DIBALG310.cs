/*
 * Reads a weight by writing one request byte, waiting 100 ms, and decoding the buffered bytes with
 * the system default encoding. The first seven characters must parse as a decimal and are used as
 * they are, with no scaling. Port errors in this method are not caught and reach the caller.
 */
using System;
using System.Text;
using System.Threading;
using dotNetPOS.Libraries.Common;

namespace dotNetPOS.Libraries.Devices
{
    /// <summary>
    /// 迪宝 G310
    /// </summary>
    public class DIBALG310 : BalanceBase
    {
        public override string GetName()
        {
            return "迪宝(G310)";
        }
        public override bool GetData(ref decimal decValue,ref string retmsg)
        {
            // The caller's value is kept so a failed parse restores it instead of leaving
            // TryParse's 0.
            decimal retvalue = decValue;
            retmsg = "";
            string strvalue = "";
            byte[] tbyte = new byte[] { 0x24 };
            _portCom.DtrEnable = true;
            _portCom.Write(tbyte, 0, 1);
            System.Threading.Thread.Sleep(100);
            int bytesToRead = _portCom.BytesToRead;
            byte[] bt = new byte[bytesToRead];
            _portCom.Read(bt, 0, bytesToRead);
            strvalue = System.Text.Encoding.Default.GetString(bt, 0, bytesToRead);

            // The reply must be longer than seven characters and have a CR after its first
            // character. For example, "  1.250\r" gives "  1.250", which parses to 1.250.
            if (strvalue.Length > 7 && strvalue.IndexOf('\r') > 0)
            {
                strvalue = strvalue.Substring(0, 7);
                if (!decimal.TryParse(strvalue, out decValue))
                {
                    retmsg = "未知数据！" + strvalue;
                    decValue = retvalue;
                    return false;
                }
                else return true;
            }
            else
            {
                retmsg = "超时,未取到数据！";
                return false;
            }
        }
    }
    
}
