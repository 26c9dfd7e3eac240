// Stand-in for the Longfei RF-01 M1 card reader (龙飞(RF-01)). Its vendor interface is nowhere in
// the sources, so every call reports the reader as unavailable with the ApplicationException the
// other card readers throw when a card operation fails.
using System;

namespace dotNetPOS.Libraries.Devices
{
    public class RW_X86_LF_M1 : IReadWriter
    {
        private static ApplicationException Unavailable()
        {
            return new ApplicationException("龙飞(RF-01)读卡器的厂商接口不可用！");
        }

        public void Init(string port, int baudrate, string devRwPass) { throw Unavailable(); }

        public void MakCard(string cardId) { throw Unavailable(); }

        public string GetCardId() { throw Unavailable(); }

        public void SetCardId(string cardId) { throw Unavailable(); }

        public string GetCardPass() { throw Unavailable(); }

        public void SetCardPass(string cardId, string password) { throw Unavailable(); }

        public decimal GetCardAmt() { throw Unavailable(); }

        public void SetCardAmt(string cardId, decimal amount) { throw Unavailable(); }

        public void BlankOut(string cardId) { throw Unavailable(); }
    }
}
