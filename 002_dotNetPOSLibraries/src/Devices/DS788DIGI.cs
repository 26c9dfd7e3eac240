/*
 * Reads a weight from a serial balance: it waits briefly, takes whatever text the port has
 * buffered, and parses the newest complete frame. GetData reports every failure through retmsg and
 * a false result rather than throwing.
 */
using System;
using System.Windows.Forms;
 
namespace dotNetPOS.Libraries.Devices {
    public class DS788DIGI : BalanceBase {
        public override string GetName() {
            return "DS-788 DIGI";
        }

        public override bool GetData(ref decimal decValue, ref string retmsg) {            
            decValue = 0;
            retmsg = "";
            string sWeight = "";
            // The half-second wait lets frames build up before ReadExisting drains the buffer
            // without blocking.
            System.Threading.Thread.Sleep(500);
            sWeight = _portCom.ReadExisting();
            // A buffer shorter than 9 characters that has a newline past its first character gets
            // the no-data message. An empty buffer has no newline, so it skips this branch and
            // ends in the timeout branch.
            if (sWeight.Length < 9 && sWeight.IndexOf('\n') > 0) {
                retmsg = "未取到数据！请重试！";
                return false;
            }

            // Uses the last 9 characters up to the final newline, of which the first 7 are the
            // weight, so with several frames buffered only the newest complete one counts.
            if (sWeight.Length > 0 && sWeight.IndexOf('\n') >= 9) {
                sWeight = sWeight.Substring(0, sWeight.LastIndexOf('\n') + 1);
                // Example: 22 buffered characters with newlines at indexes 9 and 19 are cut to 20,
                // which keeps characters 11–19; indexes 11–17 are then parsed.
                sWeight = sWeight.Substring(sWeight.Length - 9, 9);
                sWeight = sWeight.Substring(0, 7);
              
                if (!decimal.TryParse(sWeight, out decValue)) {
                    retmsg = "未知数据！" + sWeight;
                    return false;
                }
                // The overflow test runs only after a successful parse, so decValue still holds
                // the parsed number when false is returned here.
                if (sWeight.Substring(0, 1) == "1") {
                    retmsg = "重量溢出！" + sWeight;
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
