/*
 * Deducts a sale amount from a stored-value card through a native reader library. Check confirms a
 * reader port is configured. Pay then loads the library's parameter list, reads the card number
 * and balance, and writes back the reduced balance if it covers the amount. Every failure returns
 * false with a message in errMsg instead of throwing.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using dotNetPOS.Libraries.Common;

namespace dotNetPOS.Libraries.ExtendedPay.CardPay
{
    public class CardPay02 : IExtendedPay
    {
        /// <summary>
        /// All three native entry points bind to this library path.
        /// </summary>
        const string strRWCardPath = @"\Lib\SuitYouCard.dll";

        [DllImport(strRWCardPath, EntryPoint = "_FNGETPARAMLIST", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        public static extern string _FNGETPARAMLIST();

        [DllImport(strRWCardPath, EntryPoint = "_FNREADIC", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        public static extern string _FNREADIC(StringBuilder aCom, StringBuilder aParamIndexState);

        [DllImport(strRWCardPath, EntryPoint = "_FNWRITEMAINFUND", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        public static extern bool _FNWRITEMAINFUND(StringBuilder aCom, StringBuilder aMainFund);
        
        public bool Check(ref string errMsg)
        {
            if (string.IsNullOrEmpty(RetailGlobal.PosExpComNo))
            {
                errMsg = "缺少扩展扣款接口设置!";
                return false;
            }
            return true;
        }

        public bool Pay(decimal amt, ref string errMsg,ref string cardNo)
        {
            int port = 0;
            // The setting must be either the fixed USB identifier or a COM name. For example,
            // "COM3" strips to "3" and parses, while "USB1" is rejected.
            if (RetailGlobal.PosExpComNo != "VID=0483|PID=5790" && !int.TryParse(RetailGlobal.PosExpComNo.Replace("COM", ""), out port))
            {
                errMsg = "扩展扣款接口设置中端口格式设置不正确！";
                return false;
            }
          
            try 
            {
                // The returned list is discarded; only the call is made before reading.
                _FNGETPARAMLIST();

                StringBuilder FLComName;
                FLComName = new StringBuilder(RetailGlobal.PosExpComNo);
                // Requests the card number and main balance, expecting them back in that order,
                // separated by semicolons.
                string strResult = _FNREADIC(FLComName, new StringBuilder("cardNo;mainFund"));
                // Empty entries are dropped, so a reply such as ";50" yields one element and fails
                // the check below.
                string[] arrResult = strResult.Split(new char[]{';'},StringSplitOptions.RemoveEmptyEntries);
                if (arrResult.Length < 2 || string.IsNullOrEmpty(arrResult[0]) || string.IsNullOrEmpty(arrResult[1]))
                {
                    errMsg = "读卡失败";
                    return false;
                }
                // cardNo is set before the balance checks, so the caller gets it even when the
                // deduction later fails.
                cardNo = arrResult[0];
                decimal remain = 0;
                if (decimal.TryParse(arrResult[1], out remain))
                {
                    if (remain >= amt)
                    {
                        // For example, a balance of 100.50 and an amount of 30 writes "70.50";
                        // equal values write "0".
                        StringBuilder strNewFund = new StringBuilder((remain - amt).ToString());
                        if(_FNWRITEMAINFUND(FLComName, strNewFund))
                        {
                            return true;
                        }
                        errMsg = "卡余额扣款失败！";
                        return false;
                    }
                    errMsg = string.Format("卡余额不足，当前余额：{0}", remain);
                    return false;
                }
                errMsg = "卡余额读取失败！";
                return false;
                
            }
            catch (Exception ex)
            {
                // Exceptions are only logged and fall through to the generic failure message.
                Logger.Error(ex);
            }
            errMsg = "交易失败";
            return false;
        }
    }
}
