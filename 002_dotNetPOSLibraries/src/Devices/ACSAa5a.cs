using System;
using System.Threading;
using System.Windows.Forms;
using Newtonsoft.Json;
using dotNetPOS.Libraries.Utils;
using dotNetPOS.Libraries.Common;

namespace dotNetPOS.Libraries.Devices
{
    public class ACSAa5a : BalanceBase
    {
        /// <summary>
        /// 设备名称
        /// </summary>
        /// <returns></returns>
        public override string GetName()
        {
            return "ACS-Aa-5a(应答式通迅协议)";
        }

        /// <summary>
        /// Sends a single poll byte and reads whatever has arrived 500 ms later. The reply needs at
        /// least 11 chars and a 'G' at index 8 or later. The weight is the first 6 of the 8 chars just
        /// before the 'G': with the 'G' at index 10, chars 2..9 are taken and chars 2..7 kept.
        /// </summary>
        public override bool GetData(ref decimal decValue, ref string retmsg)
        {
            decValue = 0;
            retmsg = "";

            string val = "";
            DateTime dt = DateTime.Now;
            byte[] instruction = new byte[] { 0x50 };
            this._portCom.Write(instruction, 0, 1);
            System.Threading.Thread.Sleep(500);
            val = this._portCom.ReadExisting();
            if (val.Length < 11)
            {
                retmsg = "未取到数据！请重试！";
                return false;
            }
            if (val.Length >= 11 && val.IndexOf('G') >= 8)
            {
                // A 'G' before index 8 is rejected above, since Substring would throw
                // ArgumentOutOfRangeException, which is not caught in this method.
                val = val.Substring(val.IndexOf('G') - 8, 8);
                val = val.Substring(0, 6);

                if (!decimal.TryParse(val, out decValue))
                {
                    retmsg = "未知数据！" + val;
                    return false;
                }
                return true;

            }
            else
            {
                retmsg = "超时,未取到数据！";
                return false;
            }
        }

    }
}
