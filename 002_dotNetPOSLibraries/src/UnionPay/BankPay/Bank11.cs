/*
 * Maps the function menu, sales and refunds onto the inherited wf_use_bankcard method with a
 * two-digit function code. Sales pass flag "1" and refunds pass "2"; menu functions pass an empty
 * flag, zero amounts and the flow number from SelectUnionPayFunc.
 */
using System.Windows.Forms;
using dotNetPOS.Libraries.Common;
using dotNetPOS.Libraries.Models;

namespace dotNetPOS.Libraries.UnionPay.BankPay
{
    //上海科基精诚
    public class Bank11 : UnionPayBase, IUnionPay
    {
        public void SelectBankFunc(string cashNo, string cashierNo, string flowNo)
        {
            string unionOrPos = string.Empty;
            string flowNum = string.Empty;
            SelectUnionPayFunc(ref unionOrPos, ref flowNum);
            // Only choices "2", "3" and "4" call the terminal; other choices do nothing.
            switch (unionOrPos)
            {
                case "2"://换签校验
                    wf_use_bankcard(0, 0, flowNum, cashNo, cashierNo, "", "02");
                    break;
                case "3"://冲正交易
                    wf_use_bankcard(0, 0, flowNum, cashNo, cashierNo, "", "18");
                    break;
                case "4"://重打印交易
                    wf_use_bankcard(0, 0, flowNum, cashNo, cashierNo, "", "15");
                    break;
            }
        }

        public Bank SelectCardPay(decimal sumCount, decimal sumPay, string cashNo, string cashierNo, string flowNo, string sellWay)
        {
            Bank retModel = wf_use_bankcard(sumCount, sumPay, flowNo, cashNo, cashierNo, "1", "00");
            return retModel;
        }

        public Bank SelectCardRET(decimal sumCount, decimal sumPay, string cashNo, string cashierNo, string flowNo, string sellWay)
        {
            // A refund passes flag "2" and the current flowNo.
            Bank retModel = wf_use_bankcard(sumCount, sumPay, flowNo, cashNo, cashierNo, "2", "05");
            return retModel;
        }
    }
}
