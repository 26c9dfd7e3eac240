/*
 * Maps the function menu, sales and refunds onto the inherited wf_use_bankcard method, passing a
 * sale flag ("1", "2" or empty) and a two-character function code. Menu functions send zero
 * amounts and the flow number returned by SelectUnionPayFunc. Only choice "1" reports its outcome,
 * read from the inherited ib_sign_in flag after the call.
 */
using System.Windows.Forms;
using dotNetPOS.Libraries.Common;
using dotNetPOS.Libraries.BLL;
using dotNetPOS.Libraries.Models;
using dotNetPOS.Libraries.Utils;

namespace dotNetPOS.Libraries.UnionPay.BankPay
{
    //万国硬件POS
    public class Bank08 : UnionPayBase, IUnionPay
    {
        public void SelectBankFunc(string cashNo, string cashierNo, string flowNo)
        {
            string unionOrPos = string.Empty;
            string flowNum = string.Empty;
            SelectUnionPayFunc(ref unionOrPos, ref flowNum);
            switch (unionOrPos)
            {
                case "1"://POS签到
                    wf_use_bankcard(0, 0, flowNum, cashNo, cashierNo, "", "ff");
                    // The message depends on ib_sign_in as wf_use_bankcard leaves it.
                    if (ib_sign_in == true)
                        MsgBox.Show("签到成功。", "提示");
                    else
                        MsgBox.Show("签到失败", "提示");
                    break;
                case "2"://POS结算
                    wf_use_bankcard(0, 0, flowNum, cashNo, cashierNo, "", "06");
                    break;
                case "3"://签退
                    // Choices "3", "4" and "5" send the same code as "1" but show no message.
                    wf_use_bankcard(0, 0, flowNum, cashNo, cashierNo, "", "ff");
                    break;
                case "4"://冲正
                    wf_use_bankcard(0, 0, flowNum, cashNo, cashierNo, "", "ff");
                    break;
                case "5"://POS重打印
                    wf_use_bankcard(0, 0, flowNum, cashNo, cashierNo, "", "ff");
                    break;
            }
        }

        public Bank SelectCardPay(decimal sumCount, decimal sumPay, string cashNo, string cashierNo, string flowNo, string sellWay)
        {
            Bank retModel = wf_use_bankcard(sumCount, sumPay, flowNo, cashNo, cashierNo, "1", "05");
            return retModel;
        }

        public Bank SelectCardRET(decimal sumCount, decimal sumPay, string cashNo, string cashierNo, string flowNo, string sellWay)
        {
            // A refund passes flag "2" and the current flowNo.
            Bank retModel = wf_use_bankcard(sumCount, sumPay, flowNo, cashNo, cashierNo, "2", "08");
            return retModel;
        }
    }
}
