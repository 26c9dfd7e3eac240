/*
 * Hands every card terminal operation to the inherited wf_use_bankcard, passing amounts, a flow
 * number, the register and cashier numbers, a mode string and a service code. The terminal I/O and
 * the returned Bank record both come from that method. This class only chooses which arguments to
 * send.
 */
using System.Windows.Forms;
using dotNetPOS.Libraries.Common;
using dotNetPOS.Libraries.BLL;
using dotNetPOS.Libraries.Models;

namespace dotNetPOS.Libraries.UnionPay.BankPay
{
    public class Bank14 : UnionPayBase, IUnionPay
    {
        /// <summary>
        /// 八形态银联
        /// </summary>
        /// <param name="cashNo"></param>
        /// <param name="cashierNo"></param>
        public void SelectBankFunc(string cashNo, string cashierNo, string flowNo)
        {
            string sBank = string.Empty;
            string sOriFlowNo = string.Empty;
            //形成选择pos输入框
            //1：签到；2：签退;3:小票重打，4表示操作员清机5表示断机脱机系统特殊处理
            SelectUnionPayFunc(ref sBank, ref sOriFlowNo);
            // Choices 1 to 4 send 53, 04, 52 and 61 with the original flow number from the menu
            // dialog. Choice 5, offline handling, has no case here and does nothing.
            switch (sBank)
            {
                case "1":   //签到
                    wf_use_bankcard(0.0m, 0.0m, sOriFlowNo, cashNo, cashierNo, "", "53");
                    // This class never sets ib_sign_in; the message relies on wf_use_bankcard
                    // updating it.
                    if (ib_sign_in == true)
                    {
                        MsgBox.Show("签到成功。", "提示");
                    }
                    else
                    {
                        MsgBox.Show("签到失败", "提示");
                    }
                    break;
                case "2":   //签退
                    wf_use_bankcard(0.0m, 0.0m, sOriFlowNo, cashNo, cashierNo, "", "04");
                    break;
                case "3":   //打印
                    wf_use_bankcard(0.0m, 0.0m, sOriFlowNo, cashNo, cashierNo, "", "52");
                    break;
                case "4":   //清机
                    wf_use_bankcard(0.0m, 0.0m, sOriFlowNo, cashNo, cashierNo, "", "61");
                    break;
            }
        }

        /// <summary>
        /// 扣款
        /// </summary>
        /// <param name="sumCount"></param>
        /// <param name="sumPay"></param>
        /// <param name="cashNo"></param>
        /// <param name="cashierNo"></param>
        /// <param name="sellWay"></param>
        /// <param name="?"></param>
        /// <returns></returns>
        public Bank SelectCardPay(decimal sumCount, decimal sumPay, string cashNo, string cashierNo, string flowNo, string sellWay)
        {
            Bank bank;
            // A sale is sent with mode "1" and code "01" and passes the sale's flowNo, whereas the
            // menu operations pass the menu's original flow number.
            bank = wf_use_bankcard(sumCount, sumPay, flowNo, cashNo, cashierNo, "1", "01");
            return bank;
        }
        /// <summary>
        /// 退款
        /// </summary>
        /// <param name="sumCount"></param>
        /// <param name="sumPay"></param>
        /// <param name="cashNo"></param>
        /// <param name="cashierNo"></param>
        /// <param name="sellWay"></param>
        /// <param name="?"></param>
        /// <returns></returns>
        public Bank SelectCardRET(decimal sumCount, decimal sumPay, string cashNo, string cashierNo, string flowNo, string sellWay)
        {
            Bank bank;
            // A refund is sent with mode "2" and an empty code, so wf_use_bankcard tells it apart
            // from a sale by the mode alone.
            bank = wf_use_bankcard(sumCount, sumPay, flowNo, cashNo, cashierNo, "2", "");
            return bank;
        }
    }
}
