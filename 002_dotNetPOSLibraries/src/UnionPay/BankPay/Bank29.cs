/*
 * Maps terminal menu choices, and the card sale and refund, onto wf_use_bankcard from
 * UnionPayBase, choosing the two-character function code from global settings. Sale and refund can
 * return null when the settings match none of the expected values. In that case the terminal is
 * never contacted.
 */
using dotNetPOS.Libraries.Common;

namespace dotNetPOS.Libraries.UnionPay.BankPay
{
    /// <summary>
    /// 建行与主机交互银联刷卡
    /// </summary>
    public class Bank29 : UnionPayBase, IUnionPay
    {
        /// <summary>
        /// Choice 1 is rejected and choice 6 is not handled. Choices 2 to 5 and 7 pass refNo to
        /// wf_use_bankcard with an empty mode.
        /// </summary>
        public void SelectBankFunc(string cashNo, string cashierNo, string flowNo)
        {
            string transType = string.Empty;
            string refNo = string.Empty;
            SelectUnionPayFunc(ref transType, ref refNo);
            switch (transType)
            {
                case "2":
                    wf_use_bankcard(0, 0, refNo, cashNo, cashierNo, "", "03");   //签退
                    break;
                case "3":
                    wf_use_bankcard(0, 0, refNo, cashNo, cashierNo, "", "14");   //日结
                    break;
                case "4":
                    wf_use_bankcard(0, 0, refNo, cashNo, cashierNo, "", "12");   //预授权取消
                    break;
                case "5":
                    wf_use_bankcard(0, 0, refNo, cashNo, cashierNo, "", "pz");   //电子签名/POS配置上传
                    break;
                case "7":
                    wf_use_bankcard(0, 0, refNo, cashNo, cashierNo, "", "31");   //脱机交易上送请求
                    break;
                case "1":
                    MsgBox.Show("此接口不支持该功能", "提示！");
                    break;
            }
        }

        /// <summary>
        /// With IsElectronicCash set to "1", PayWayForYLK selects code "01" for "XF" or "30" for
        /// "DZXJ". Any other value returns null without a terminal call. With electronic cash off,
        /// every sale uses "01".
        /// </summary>
        public Models.Bank SelectCardPay(decimal sumCount, decimal sumPay, string cashNo, string cashierNo, string flowNo, string sellWay)
        {
            Models.Bank bak = null;
            if (RetailGlobal.IsElectronicCash == "1")
            {
                if (RetailGlobal.PayWayForYLK == "XF")
                {
                    bak = wf_use_bankcard(sumCount, sumPay, flowNo, cashNo, cashierNo, "1", "01");   //消费
                }
                else if (RetailGlobal.PayWayForYLK == "DZXJ")
                {
                    bak = wf_use_bankcard(sumCount, sumPay, flowNo, cashNo, cashierNo, "1", "30");   //电子现金消费
                }
            }
            else
            {
                bak = wf_use_bankcard(sumCount, sumPay, flowNo, cashNo, cashierNo, "1", "01");   //消费
            }
            return bak;
        }

        /// <summary>
        /// SelectRet chooses the code: "CX" sends "02" and "RET" sends "09". Any other value
        /// returns null, so callers receive no Bank at all.
        /// </summary>
        public Models.Bank SelectCardRET(decimal sumCount, decimal sumPay, string cashNo, string cashierNo, string flowNo, string sellWay)
        {
            Models.Bank bak = null;
            if (RetailGlobal.SelectRet =="CX")
            {
                bak = wf_use_bankcard(sumCount, sumPay, flowNo, cashNo, cashierNo, "2", "02");   //退货
            }
            else if(RetailGlobal.SelectRet =="RET")
            {
                bak = wf_use_bankcard(sumCount, sumPay, flowNo, cashNo, cashierNo, "2", "09");   //退货
            }
            return bak;
        }
    }
}
