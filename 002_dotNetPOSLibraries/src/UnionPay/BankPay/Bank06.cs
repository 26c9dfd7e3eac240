/*
 * Runs card sales, refunds and terminal functions through one native entry point that takes a
 * fixed-width request string and writes a fixed-width reply into a buffer. SelectCardPay,
 * SelectCardRET and SelectBankFunc all route into the private CreditTransABC overload with a
 * one-character type. That overload checks amounts through dialogs, builds the request, calls the
 * library, parses the reply into a Bank model and prints the receipt file. It clears the inherited
 * ib_sign_in and ib_print flags on entry and sets ib_print only on a "00" reply.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.IO;
using dotNetPOS.Libraries.Common;
using dotNetPOS.Libraries.Utils;
using dotNetPOS.Libraries.Models;
using dotNetPOS.Libraries.BLL;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace dotNetPOS.Libraries.UnionPay.BankPay
{
    public class Bank06 : UnionPayBase, IUnionPay
    {
        #region 广发银行中间件pos

        /// <summary>
        /// Native call that takes the request text and writes the reply text into the buffer; the
        /// private managed overload of the same name wraps it.
        /// </summary>
        [DllImport("c:\\gmc\\softpos.dll", EntryPoint = "CreditTransABC")]
        private static extern int CreditTransABC(string strIn, System.Text.StringBuilder sb);

        /// <summary>
        /// Choice "2" sends type "I", and choices "3" and "4" both send type "0", all with zero
        /// amounts; choices "1" and "5" send nothing.
        /// </summary>
        public void SelectBankFunc(string cashNo, string cashierNo, string flowNo)
        {
            string unionOrPos = string.Empty;
            string flowNum = string.Empty;
            SelectUnionPayFunc(ref unionOrPos, ref flowNum);
            switch (unionOrPos)
            {
                case "1"://POS签到
                    break;
                case "2"://POS结算
                    this.CreditTransABC(0, 0, "I", "", cashNo, cashierNo);
                    break;
                case "3"://冲正
                    this.CreditTransABC(0, 0, "0", "", cashNo, cashierNo);
                    break;
                case "4"://POS重打印
                    this.CreditTransABC(0, 0, "0", "", cashNo, cashierNo);
                    break;
                case "5"://撤消签到
                    break;
            }
        }

        public Bank SelectCardPay(decimal sumCount, decimal sumPay, string cashNo, string cashierNo, string flowNo, string sellWay)
        {
            Bank retModel = CreditTransABC(sumCount, sumPay, "C", "", cashNo, cashierNo);
            return retModel;
        }

        public Bank SelectCardRET(decimal sumCount, decimal sumPay, string cashNo, string cashierNo, string flowNo, string sellWay)
        {
            // A refund passes flowNo as the original ticket reference used to find the earlier
            // card payment.
            Bank retModel = CreditTransABC(sumCount, sumPay, "D", flowNo, cashNo, cashierNo);
            return retModel;
        }

        /// <summary>
        /// Every early exit and every reply whose code is not "00" returns a model with Pay_amount
        /// 0 and an empty Card_no, so a zero amount marks an aborted or failed request.
        /// </summary>
        private Bank CreditTransABC(decimal sumCount, decimal sumPay, string type, string refNo, string cashNo, string cashierNo)
        {
            Bank retModel = new Bank();

            decimal ldec_needpay_card;
            string ls_TraceNO, ls_temp;
            decimal ldec_temp;
            string i_refno = refNo;

            // Cleared on every call so that a flag from an earlier transaction is not carried
            // over.
            ib_sign_in = false;
            ib_print = false;
            retModel.Card_no = "";
            retModel.Pay_way = "CRD";
            retModel.Pay_amount = 0.00M;
            retModel.Memo = "";
            retModel.Coin_no = "RMB";
            retModel.Coint_rate = 1;

            ldec_needpay_card = sumCount;
            string ls_operator;
            if (type == "C")
            {
                ldec_needpay_card = sumCount;
                if (ldec_needpay_card <= 0) return retModel;

                if (!RetailGlobal.IsPayAsSaleTotalAmt)
                {
                    if (RetailGlobal.PosDctMax == 0.1m)
                    {
                        // With a 0.1 step, cents below ten are dropped: 12.34 gives 1234 - 4 =
                        // 1230, so 12.30.
                        ldec_needpay_card = (ldec_needpay_card * 100 - ldec_needpay_card * 100 % 10) / 100;
                    }
                    if (RetailGlobal.PosDctMax == 0.01m)
                    {
                        // Keeps whole fen when the step is 0.01: e.g. 12.34 stays 12.34.
                        ldec_needpay_card = (ldec_needpay_card * 100 - ldec_needpay_card * 100 % 1) / 100;
                    }
                }

                decimal ldec_had_pay_card = sumPay;
                decimal ldec_tmp = ldec_needpay_card - ldec_had_pay_card;//应付-已付

                // The dialog is preset to due minus paid; the amount the user confirms in
                // ReturnMoney replaces it, and zero or less aborts.
                FrmPayWay w_pay_way = new FrmPayWay("CRD", ldec_tmp, false);
                w_pay_way.ShowDialog();

                ldec_tmp = w_pay_way.ReturnMoney;
                if (ldec_tmp <= 0) return retModel;

                // PadRight never truncates, so a branch plus cash number longer than 10 characters
                // widens the request and shifts every later field.
                ls_TraceNO = (dotNetPOS.Libraries.Common.RetailGlobal.BranchNo + cashNo).PadRight(10, ' ');
                // The amount goes in cents, zero-padded to 12 digits: 25.50 becomes 000000002550.
                // The request is laid out as terminal (10), cashier (10), type (1) and amount
                // (12).
                ls_temp = Convert.ToInt32(ldec_tmp * 100).ToString().PadLeft(12, '0');
                ls_temp = ls_TraceNO + cashierNo.PadRight(10, ' ') + type + ls_temp;
            }
            else if (type == "D")
            {
                retModel.Sell_way = "B";
                retModel.Pay_way = "CRD";
                retModel.Card_no = "";
                retModel.Coin_no = "RMB";
                retModel.Coint_rate = 1;
                retModel.Pay_amount = 0.00M;
                retModel.Memo = "";

                ldec_needpay_card = sumCount;
                decimal ldec_had_pay_card = sumPay;
                decimal ldec_tmp = ldec_needpay_card - ldec_had_pay_card;//应付-已付

                // The dialog starts from the ticket reference and returns the number the user
                // enters; that number with "%" appended goes to GetFlowMoney along with the
                // reference, and a null result aborts.
                FrmSysTranno w_sys_tranno = new FrmSysTranno(i_refno);
                w_sys_tranno.ShowDialog();
                ls_TraceNO = w_sys_tranno.returnNO;
                ls_temp = ls_TraceNO + '%';

                Dictionary<string, string> d3 = RetailGlobal.Bll.GetFlowMoney(i_refno, ls_temp);
                if (d3 == null)
                    return retModel;
                else
                {
                    int adi_delete = 0;
                    ldec_temp = Convert.ToDecimal(d3["pay_amount"]);
                    // Only calendar dates count: a payment made at 23:59 yesterday is one day old
                    // a minute later, so adi_delete stays 0.
                    DateTime operDT1 = Convert.ToDateTime(d3["oper_date"]);
                    DateTime operDT2 = System.DateTime.Now.Date;
                    DateTime operDT3 = operDT1.Date;
                    TimeSpan datedelta = operDT2 - operDT3;
                    int newDelta = datedelta.Days;
                    if (newDelta >= 0 && newDelta < 1)
                    {
                        adi_delete = 1;
                    }
                    // The refund, the absolute value of due minus paid, may not exceed the
                    // original card payment, and on the same day it must equal it. Example: with
                    // an original of 100.00, a refund of 60.00 is refused today but allowed on a
                    // later day.
                    if (ldec_temp >= Math.Abs(ldec_tmp))
                    {
                        if (adi_delete == 1 && ldec_temp != Math.Abs(ldec_tmp))
                        {
                            MsgBox.Show("当天撤消银联卡付款，必须全退！");
                            return retModel;
                        }
                    }
                    else
                    {
                        MsgBox.Show("当前退货金额" + Math.Abs(ldec_tmp).ToString("###,##0.00") +
                                          "大于原单号为" + i_refno + "]的小票对应CRD的付款金额" +
                                          ldec_temp.ToString("###,##0.00") + "，不能撤消银联卡付款！");
                        return retModel;
                    }

                    ls_operator = d3["memo"];
                    ls_operator = ls_operator.Trim().PadRight(8, '0');
                    // ldec_tmp is normally negative for a refund, so its absolute value is sent in
                    // the amount field.
                    ls_temp = Convert.ToInt32(Math.Abs(ldec_tmp) * 100).ToString().PadLeft(12, '0');
                    string ls_tillid = (dotNetPOS.Libraries.Common.RetailGlobal.BranchNo + cashNo).PadRight(10, ' ');
                    // A same-day refund goes out as type "D" and a later one as type "R", both
                    // with the same layout.
                    if (adi_delete == 1)
                        ls_temp = ls_tillid + cashierNo.PadRight(10, ' ') + type + ls_temp;
                    else
                        ls_temp = ls_tillid + cashierNo.PadRight(10, ' ') + "R" + ls_temp;
                }
            }
            else if (type == "I")
            {
                ls_TraceNO = (dotNetPOS.Libraries.Common.RetailGlobal.BranchNo + cashNo).PadRight(10, ' ');
                ls_temp = cashierNo.PadRight(10, ' ');
                ls_temp = ls_TraceNO + ls_temp + type + "000000000000";
            }
            else if (type == "R")
            {
                ls_TraceNO = (dotNetPOS.Libraries.Common.RetailGlobal.BranchNo + cashNo).PadRight(10, ' ');
                ls_temp = cashierNo.PadRight(10, ' ');
                ls_temp = ls_TraceNO + ls_temp + type + "000000000000";
            }
            else if (type == "0")
            {
                ls_TraceNO = (dotNetPOS.Libraries.Common.RetailGlobal.BranchNo + cashNo).PadRight(10, ' ');
                ls_temp = cashierNo.PadRight(10, ' ');
                ls_temp = ls_TraceNO + ls_temp + type + "000000000000";
            }
            else
                return retModel;

            string s = Space(1024);
            System.Text.StringBuilder strout = new System.Text.StringBuilder();
            strout.Append(s);
            try
            {
                // Cleared first so that if the call throws, s stays empty and the length check
                // below returns the default model.
                s = "";
                // Removing the old receipt file leaves only a file written by this call for
                // printing.
                if (System.IO.File.Exists("c:\\gmc\\toprint.txt")) { System.IO.File.Delete("c:\\gmc\\toprint.txt"); }

                CreditTransABC(ls_temp, strout);
                s = strout.ToString();
            }
            catch (System.Exception ex)
            {

                Logger.Error(ex);
                MsgBox.Show("连接银联pos失败:" + ex.Message, RetailGlobal.AppTitle);
            }
            if (s.Length < 1) return retModel;
            // Padding to 52 keeps the Substring calls from throwing on a short reply. The reply
            // holds the code at 0-1, card number at 2-20, card type at 21, amount in cents at
            // 22-33 and system reference at 40-51.
            s = s.PadRight(52, ' ');

            string ls_rescode = s.Substring(0, 2);
            string ls_cardno = s.Substring(2, 19);
            string ls_cardtype = s.Substring(21, 1);
            string ls_consume = s.Substring(22, 12);
            string ls_sysrefno = s.Substring(40, 12);
            if (ls_rescode == "00")
            {
                // Converts cents to currency units: 000000002550 gives 25.50. The system reference
                // goes into Memo.
                ldec_temp = Math.Round((Convert.ToDecimal(ls_consume) / 100), 2);
                string ls_systracdno = ls_sysrefno;
                retModel.Card_no = ls_cardno;
                retModel.Pay_way = "CRD";
                retModel.Pay_amount = ldec_temp;
                retModel.Memo = ls_systracdno;
                retModel.Coin_no = "RMB";
                retModel.Coint_rate = 1;
                ib_print = true;
            }
            else
            {
                MsgBox.Show("交易失败 代码: " + ls_rescode, RetailGlobal.AppTitle);
            }

            string ls_file = @"c:\gmc\toprint.txt";
            // Every type except "I" prints, whether or not the reply code was "00".
            switch (type)
            {
                case "I":
                    break;
                default:
                    PrintBank(ls_file, "PATH");
                    break;
            }
            return retModel;
        }
        #endregion
    }
}
