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
    //上海实达pos
    public class Bank10 : UnionPayBase, IUnionPay
    {
        public void SelectBankFunc(string cashNo, string cashierNo, string flowNo)
        {
            string unionOrPos = string.Empty;
            string flowNum = string.Empty;
            SelectUnionPayFunc(ref unionOrPos, ref flowNum);
            // Only choices "2" to "5" call the terminal; choice "1" does nothing.
            switch (unionOrPos)
            {
                case "2"://pos结算
                    wf_use_bankcard(0, 0, flowNum, cashNo, cashierNo, "", "03");
                    break;
                case "3"://pos签退
                    wf_use_bankcard(0, 0, flowNum, cashNo, cashierNo, "", "14");
                    break;
                case "4"://pos重打印并返回交易参考号
                    // Choices "4" and "5" differ only by the "_1" suffix on the same code.
                    wf_use_bankcard(0, 0, flowNum, cashNo, cashierNo, "", "12_1");
                    break;
                case "5"://pos重打印
                    wf_use_bankcard(0, 0, flowNum, cashNo, cashierNo, "", "12");
                    break;
            }
        }

        public Bank SelectCardPay(decimal sumCount, decimal sumPay, string cashNo, string cashierNo, string flowNo, string sellWay)
        {
            Bank retModel = wf_use_bankcard(sumCount, sumPay, flowNo, cashNo, cashierNo, "1", "01");
            return retModel;
        }

        public Bank SelectCardRET(decimal sumCount, decimal sumPay, string cashNo, string cashierNo, string flowNo, string sellWay)
        {
            // A refund sends flag "2" with an empty function code.
            Bank retModel = wf_use_bankcard(sumCount, sumPay, flowNo, cashNo, cashierNo, "2", "");
            return retModel;
        }
    }
}
