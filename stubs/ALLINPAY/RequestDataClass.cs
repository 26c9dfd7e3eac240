// Stand-in for the Allinpay MIS-POS COM component (type library "ALLINPAY": RequestData, MisPos,
// ResponseData), which needs the vendor's Windows client and a card terminal. Compiled into
// dotNetPOS.Libraries so that Bank34/Bank37 run here; MisPosClass answers each transaction from the
// request and the terminal state it keeps in this process.
using System.Collections.Generic;

namespace ALLINPAY
{
    public class RequestDataClass : RequestData
    {
        internal readonly Dictionary<string, string> Values = new Dictionary<string, string>();

        public void PutValue(string name, string value)
        {
            Values[name] = value;
        }

        internal string Get(string name)
        {
            string value;
            return Values.TryGetValue(name, out value) && value != null ? value : "";
        }
    }
}
