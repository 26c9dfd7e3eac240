/*
 * Drives a serial balance. GetData writes a one-byte request, raises DTR, waits, and then cuts the
 * weight out of the reply at fixed positions. SetWeight writes a fixed byte sequence and returns
 * true without reading any reply.
 */
using System;
using System.Windows.Forms;
 
namespace dotNetPOS.Libraries.Devices {
    public class OS2CX : BalanceBase {
        public override string GetName() {
            return "顶尖(OS2CX)";
        }

        public override bool SetWeight() {
            byte[] bb = new byte[5] { 60, 84, 75, 62, 9 };
            _portCom.Write(bb, 0, bb.Length);
            return true;
        }

        public override bool GetData(ref decimal decValue, ref string retmsg) {
            
            decValue = 0;
            retmsg = "";
            string sWeight = "";
            DateTime dt1 = DateTime.Now;

            byte[] bb = new byte[1] { 17 };

            _portCom.Write(bb, 0, bb.Length);
            _portCom.DtrEnable = true;
            // The 200 ms pause gives the balance time to answer before ReadExisting takes whatever
            // has arrived.
            System.Threading.Thread.Sleep(200);

            sWeight = _portCom.ReadExisting();
            // A reply of 14 characters or fewer counts as a timeout. Raw characters 2–9 form the
            // field: a leading F means overflow, and the weight is parsed from the field's last
            // six characters, which are raw characters 4–9.
            if (sWeight.Length > 14) {
                sWeight = sWeight.Substring(2, 8);

                if (sWeight.Substring(0, 1) == "F") {
                    retmsg = "重量溢出！" + sWeight;
                    return false;
                }
                if (!decimal.TryParse(sWeight.Substring(2), out decValue)) {
                    retmsg = "未知数据！" + sWeight;
                    return false;
                }
            } else {
                retmsg = "超时,未取到数据！";
                return false;
            }            
            return true;
        }
    }

}
