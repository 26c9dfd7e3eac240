/*
 * Hands every card terminal operation to the inherited wf_mispos with a service code: 05 sign-in,
 * 03 sign-out, 06 reprint, 04 clean, 00 sale and 02 refund. The menu operations send no reference
 * number, while sale and refund pass the current flowNo. The terminal call and the returned Bank
 * record both come from wf_mispos.
 */
using System.Windows.Forms;
using dotNetPOS.Libraries.Common;
using dotNetPOS.Libraries.BLL;
using dotNetPOS.Libraries.Models;

namespace dotNetPOS.Libraries.UnionPay.BankPay
{
    public class Bank15 : UnionPayBase, IUnionPay
    {
        /// <summary>
        /// 银联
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

            // Choice 5, offline handling, has no case here and does nothing, so the original flow
            // number read from the menu dialog is never used.
            switch (sBank)
            {
                case "1":   //签到
                    wf_mispos(0.0m, 0.0m, "05", "", cashNo, cashierNo);
                    // This class never sets ib_sign_in; the message relies on wf_mispos updating
                    // it during the 05 call.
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
                    wf_mispos(0.0m, 0.0m, "03", "", cashNo, cashierNo);
                    break;
                case "3":   //打印
                    wf_mispos(0.0m, 0.0m, "06", "", cashNo, cashierNo);
                    break;
                case "4":   //清机
                    wf_mispos(0.0m, 0.0m, "04", "", cashNo, cashierNo);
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
            // Zero amounts are passed only by the menu operations; a sale always forwards the
            // caller's total and already-paid amount.
            bank = wf_mispos(sumCount, sumPay, "00", flowNo, cashNo, cashierNo);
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
            bank = wf_mispos(sumCount, sumPay, "02", flowNo, cashNo, cashierNo);
            return bank;
        }
    }
}
