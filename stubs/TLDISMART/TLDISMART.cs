// Stand-in for the Toledo iSmart PC scale (托利多ismartPC秤) and the cash drawer on it. Its vendor
// interface is nowhere in the sources, so this class only reports the device as unavailable: the
// weight through GetData's false and message, as every scale reports a failed read, and the cash
// drawer through the DllNotFoundException a missing vendor DLL gives.
using System;

namespace dotNetPOS.Libraries.Devices
{
    public class TLDISMART : BalanceBase
    {
        private const string Unavailable = "托利多ismartPC秤的厂商接口不可用！";

        public override string GetName()
        {
            return "托利多ismartPC秤";
        }

        public override bool GetData(ref decimal decValue, ref string retmsg)
        {
            retmsg = Unavailable;
            return false;
        }

        public static void OpenCashDrawerEx_stdcall()
        {
            throw new DllNotFoundException(Unavailable);
        }
    }
}
