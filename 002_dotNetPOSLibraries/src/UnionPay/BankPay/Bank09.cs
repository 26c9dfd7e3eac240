/*
 * Maps the function menu, sales and refunds onto the inherited wf_use_bankcard method with a
 * one-letter function code. Sales pass flag "1" and refunds pass "2"; menu functions pass an empty
 * flag, zero amounts and the flow number from SelectUnionPayFunc.
 */
using System.Windows.Forms;
using dotNetPOS.Libraries.Common;
using dotNetPOS.Libraries.Models;

namespace dotNetPOS.Libraries.UnionPay.BankPay
{
    //银生宝pos
    public class Bank09 : UnionPayBase, IUnionPay
    {
        public void SelectBankFunc(string cashNo, string cashierNo, string flowNo)
        {
            string unionOrPos = string.Empty;
            string flowNum = string.Empty;
            SelectUnionPayFunc(ref unionOrPos, ref flowNum);
            // Only choices "2", "4" and "5" call the terminal; any other choice does nothing.
            switch (unionOrPos)
            {
                case "2"://POS结算
                    wf_use_bankcard(0, 0, flowNum, cashNo, cashierNo, "", "O");
                    break;
                case "4"://POS重打印
                    wf_use_bankcard(0, 0, flowNum, cashNo, cashierNo, "", "P");
                    break;
                case "5"://撤消签到
                    wf_use_bankcard(0, 0, flowNum, cashNo, cashierNo, "", "Q");
                    break;
            }
        }

        public Bank SelectCardPay(decimal sumCount, decimal sumPay, string cashNo, string cashierNo, string flowNo, string sellWay)
        {
            Bank retModel = wf_use_bankcard(sumCount, sumPay, flowNo, cashNo, cashierNo, "1", "C");
            return retModel;
        }

        public Bank SelectCardRET(decimal sumCount, decimal sumPay, string cashNo, string cashierNo, string flowNo, string sellWay)
        {
            Bank retModel = wf_use_bankcard(sumCount, sumPay, flowNo, cashNo, cashierNo, "2", "D");
            return retModel;
        }
    }
}
