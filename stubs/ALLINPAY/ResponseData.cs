// Stand-in for the Allinpay MIS-POS COM component (type library "ALLINPAY": RequestData, MisPos,
// ResponseData), which needs the vendor's Windows client and a card terminal. Compiled into
// dotNetPOS.Libraries so that Bank34/Bank37 run here; MisPosClass answers each transaction from the
// request and the terminal state it keeps in this process.
namespace ALLINPAY
{
    public interface ResponseData
    {
        string GetValue(string name);
    }
}
