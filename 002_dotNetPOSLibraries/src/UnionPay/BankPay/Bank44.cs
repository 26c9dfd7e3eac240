/*
 * Drives a card terminal through the native DoTrans entry point in posmis.DLL and turns its reply
 * into a Bank payment record. SelectBankFunc, SelectCardPay and SelectCardRET pick a two-character
 * transaction code and hand off to BcasDotrans. BcasDotrans pads the register and cashier numbers,
 * fills the fixed-layout request struct for that code, makes the native call and copies selected
 * response fields into a Bank object. Sign-in and print state live in the inherited ib_sign_in and
 * ib_print flags, so a sign-in result can only be read after BcasDotrans returns. Refunds look up
 * the original sale through RetailGlobal.Bll and expect its memo in the same trace/reference form
 * that a successful call here produces.
 */
using System;
using System.Collections.Generic;
using System.Text;

using dotNetPOS.Libraries.Models;
using dotNetPOS.Libraries.Common;
using dotNetPOS.Libraries.BLL;

using System.IO.Ports;
using System.Runtime.InteropServices;
using Logger = dotNetPOS.Libraries.Logger;

namespace dotNetPOS.Libraries.UnionPay.BankPay
{
    /// <summary>
    /// 银联东信。
    /// </summary>
    public class Bank44 : UnionPayBase, IUnionPay
    {
        /// <summary>
        /// 银联动态库的函数DoTrans实现
        /// </summary>
        /// <param name="str_input"></param>
        /// <param name="str_output"></param>
        /// <param name="ParamFileName"></param>
        /// <returns></returns>
        [DllImport("posmis.DLL", EntryPoint = "DoTrans")]
        private static extern uint DoTrans_v3(ref req_msg_null_v3 str_input, ref rsp_msg_null_v3 str_output, StringBuilder ParamFileName);
        
        /// <summary>
        /// 调用银联东信 POS机。
        /// </summary>
        /// <param name="cashNo"></param>
        /// <param name="cashierNo"></param>
        /// <param name="flowNo"></param>
        public void SelectBankFunc(string cashNo, string cashierNo, string flowNo)
        {
            string qheeadType = "";
            string head_no = "";
            // SelectUnionPayFunc fills both values by ref. qheeadType picks the operation below,
            // and head_no is used only by the settings case. A value that matches no case falls
            // through the switch without calling the terminal.
            SelectUnionPayFunc(ref qheeadType, ref head_no);

            switch (qheeadType)
            {
                case "1"://签到
                    {
                        // BcasDotrans clears ib_sign_in for code 00 before calling the terminal
                        // and sets it only on response code 00, so the flag read next reflects
                        // this attempt alone.
                        BcasDotrans(0, 0, "00", flowNo, cashNo, cashierNo);
                        if (ib_sign_in)
                            MsgBox.Show("签到成功。", "提示");
                        else
                            MsgBox.Show("签到失败", "提示");
                        break;
                    }
                case "2":
                    {//结算
                        BcasDotrans(0, 0, "03", flowNo, cashNo, cashierNo);
                        break;
                    }
                case "3":
                    {//重印打印
                        BcasDotrans(0, 0, "02", flowNo, cashNo, cashierNo);
                        break;
                    }
                case "4":
                    {//附加操作 
                        BcasDotrans(0, 0, "A0", flowNo, cashNo, cashierNo);
                        break;
                    }
                case "5":
                    {//设置 
                        // Unlike the other operations, settings pass head_no instead of flowNo.
                        // BcasDotrans zero-pads it to six digits in the original-trace field, or
                        // sends 000000 when it is blank.
                        BcasDotrans(0, 0, "A1", head_no, cashNo, cashierNo);
                        break;
                    }
            }
        }

        /// <summary>
        /// 银联刷卡
        /// </summary>
        /// <returns></returns>
        public Bank SelectCardPay(decimal sumCount, decimal sumPay, string cashNo, string cashierNo, string flowNo, string sellWay)
        {
            // The sale code 22 ignores flowNo and sends an empty reference. The amount charged is
            // the one the cashier confirms in the payment dialog, and a Pay_amount of 0 in the
            // returned Bank means nothing was charged.
            Bank bank = BcasDotrans(sumCount, sumPay, "22", "", cashNo, cashierNo);//刷卡,银联卡
            return bank;
        }

        /// <summary>
        /// 银联退货
        /// </summary>
        /// <returns></returns>
        public Bank SelectCardRET(decimal sumCount, decimal sumPay, string cashNo, string cashierNo, string flowNo, string sellWay)
        {
            // The return code 25 passes flowNo as the original ticket number. BcasDotrans switches
            // it to the void code 23 when that ticket is dated today.
            Bank bank = BcasDotrans(sumCount, sumPay, "25", flowNo, cashNo, cashierNo);
            return bank;
        }
        /// <summary>
        /// 银联东信 POS机接口
        /// </summary>
        /// <param name="sumCount"></param>
        /// <param name="sumPay"></param>
        /// <param name="type"></param>
        /// <param name="refNo"></param>
        /// <param name="cashNo"></param>
        /// <param name="cashierNo"></param>
        /// <returns></returns>
        private Bank BcasDotrans(decimal sumCount, decimal sumPay, string type, string refNo, string cashNo, string cashierNo)
        {
            req_msg_null_v3 req;
            req = new req_msg_null_v3();
            rsp_msg_null_v3 rsp;
            rsp = new rsp_msg_null_v3();

            // This Bank object is returned on every path, early exits included, so callers tell
            // success from failure by Pay_amount and Card_no and never by a null.
            Bank bank = new Bank();//银行类

            string ls_cashno;
            string ls_cashierno;
            decimal sale_money = sumCount;
            string oldno = refNo;

            string sz_dtranstype = type;


            // Register and cashier numbers are forced to exactly eight characters: shorter values
            // are trimmed and padded with Space, longer ones are cut. For example, "12" becomes
            // "12" plus six spaces, which fits the nine-character request fields together with the
            // terminator that ByValTStr marshaling adds.
            if (cashNo.Length < 8)
            {
                ls_cashno = cashNo.Trim() + Space((8 - cashNo.Trim().Length));
            }
            else
            {
                ls_cashno = cashNo.Substring(0, 8);
            }
            if (cashierNo.Length < 8)
            {
                ls_cashierno = cashierNo.Trim() + Space((8 - cashierNo.Trim().Length));
            }
            else
            {
                ls_cashierno = cashierNo.Substring(0, 8);

            }
                    
            //=====收银操作==========
            string arguments = "NO ";
            // amountDue is the unpaid remainder, sumCount minus sumPay. It seeds the payment
            // dialog for sales, and for returns its absolute value is the refund amount, which is
            // why Math.Abs is applied there.
            decimal amountDue = sale_money - sumPay;
            //----首先初始化变量--赋值为零
            bank.Card_no = "";
            // These zeroed defaults are what the caller receives when the code returns early or
            // the terminal declines.
            bank.Pay_way = "CRD";
            bank.Pay_amount = 0;
            bank.Memo = "";
            bank.Coin_no = "RMB";
            bank.Coint_rate = 1;

            switch (type)
            {
                case "22"://卡单付款
                    {
                        // A total of zero or less returns the zeroed Bank without opening the
                        // dialog or calling the terminal.
                        if (sumCount <= 0)
                        {
                            return bank;
                        }

                        if (!RetailGlobal.IsPayAsSaleTotalAmt)
                        {
                            // When IsPayAsSaleTotalAmt is false, PosDctMax cuts sale_money. With
                            // 0.1, 12.37 becomes 1237 − 1237 % 10 = 1230, then 12.30. With 0.01
                            // the modulus is 100, so 12.37 becomes 12.00.
                            if (RetailGlobal.PosDctMax == 0.1M)
                            {
                                sale_money = (sale_money * 100 - sale_money * 100 % 10) / 100;
                            }
                            if (RetailGlobal.PosDctMax == 0.01M)
                            {
                                sale_money = (sale_money * 100 - sale_money * 100 % 100) / 100;
                            }

                            if (RetailGlobal.PosDctMax == 0.05M)
                            {
                                decimal decimal1 = sale_money;
                                sale_money = decimal1;
                            }
                            if (RetailGlobal.PosDctMax == 0.5M)
                            {
                                decimal decimal1 = sale_money;
                                sale_money = decimal1;
                            }
                        }
                        // The cashier can change the amount in FrmPayWay. Its ReturnMoney becomes
                        // the charge, and a value of zero or less cancels before the terminal is
                        // called.
                        FrmPayWay frmPayWay = new FrmPayWay("CRD", amountDue, false);
                        frmPayWay.ShowDialog();
                        amountDue = frmPayWay.ReturnMoney;
                        if (amountDue <= 0)
                        {
                            return bank;
                        }
                        // Amounts go to the terminal as hundredths in twelve zero-padded digits:
                        // 12.34 becomes 1234, then "000000001234", filling the 13-character
                        // szamount field with its terminator.
                        arguments = (Convert.ToInt32(amountDue * 100)).ToString().PadLeft(12, '0');
                        req.szamount = arguments;
                        req.szecrtid = ls_cashno;
                        req.szecruid = ls_cashierno;
                    }
                    break;
                case "23"://当天撤消
                case "25"://退货
                    {
                        // Returns are marked with sell way B; the other assignments repeat the
                        // defaults set above.
                        bank.Sell_way = "B";
                        bank.Pay_way = "CRD";
                        bank.Card_no = "";
                        bank.Coin_no = "RMB";
                        bank.Coint_rate = 1;
                        bank.Pay_amount = 0;
                        bank.Memo = "";
                        // FrmSysTranno opens with the original ticket number and returns a system
                        // serial number. That number, with % appended, goes to GetFlowMoney
                        // together with the ticket number.
                        FrmSysTranno frmSys = new FrmSysTranno(oldno);
                        frmSys.ShowDialog();
                        string fm_sysno;
                        fm_sysno = frmSys.returnNO;

                        string transno = fm_sysno + '%';
                        Dictionary<string, string> deseno;
                        deseno = RetailGlobal.Bll.GetFlowMoney(oldno, transno);
                        // A null lookup result ends the refund with the zeroed Bank and no
                        // message.
                        if (deseno == null)
                        {
                            return bank;
                        }
                        int isCurDay;
                        decimal crd_amount;
                        // The dictionary must contain pay_amount, oper_date and memo; a missing
                        // key throws out of this method.
                        crd_amount = Convert.ToDecimal(deseno["pay_amount"]);
                        isCurDay = 0;
                        //退单时，日期必须是今天
                        DateTime old = Convert.ToDateTime(deseno["oper_date"]);
                        DateTime now = System.DateTime.Now.Date;
                        var interval = now.Date - old.Date;
                        // The difference counts whole dates only. A ticket from 23:59 yesterday is
                        // one day old and stays a code 25 return, while any ticket dated today
                        // becomes code 23.
                        int day = interval.Days;
                        if ((day >= 0) && (day < 1))
                        {
                            isCurDay = 1;
                            sz_dtranstype = "23";//撤消不用判断超不超时间，只要是当天的银联卡单就可以撤消退货 
                        }
                        //先判断退款金额与原单退款金额相等，如果是当天的单可以撤消，否则提示不能撤消
                        if (crd_amount >= Math.Abs(amountDue))
                        {
                            // The refund may not exceed the card amount of the original ticket,
                            // and a same-day void must match it exactly. For example, card 100.00
                            // with a refund of 60.00 is refused today but allowed as a return on a
                            // later day.
                            if ((isCurDay == 1) && (crd_amount != Math.Abs(amountDue))) 
                            {
                                MsgBox.Show("当天撤消银联卡付款，必须全退！");
                                return bank;
                            }
                        }
                        else
                        {
                            MsgBox.Show("当前退货金额" + Math.Abs(amountDue).ToString("###,##0.00") + "大于原单号为" + oldno + "]的小票对应CRD的付款金额" + crd_amount.ToString("###,##0.00") + "，不能撤消银联卡付款！");
                            return bank;
                        }

                        string trans_time;
                        string card2_cardno;
                        string cardtrace;
                        // The memo must split on '/' into at least two parts, trace number first
                        // and retrieval reference second, as the success branch below writes it.
                        // Otherwise the serial number is reported as wrong and nothing is sent.
                        if (deseno["memo"].Split('/').Length > 1)
                        {
                            cardtrace = deseno["memo"].Split('/')[0];//UnionPayFlowNo
                            card2_cardno = deseno["memo"].Split('/')[1];//Remoney
                        }
                        else
                        {
                            MsgBox.Show("系统流水号" + fm_sysno + "有误！", RetailGlobal.AppTitle);
                            return bank;
                        }
                        // The original date goes out as MMDD from oper_date, so 5 March becomes
                        // "0305". Trace and reference are zero-padded to six and twelve digits to
                        // fill their 7- and 13-character fields.
                        trans_time = old.Month.ToString().PadLeft(2, '0') + old.Day.ToString().PadLeft(2, '0');
                        arguments = (Convert.ToInt32(Math.Abs(amountDue) * 100)).ToString().PadLeft(12, '0');
                        card2_cardno = card2_cardno.PadLeft(12, '0');
                        cardtrace = cardtrace.PadLeft(6, '0');
                        req.szamount = arguments;
                        req.szorgdate = trans_time;
                        req.szorgtrace = cardtrace;
                        req.szorgrrn = card2_cardno;
                        req.szecrtid = ls_cashno;
                        req.szecruid = ls_cashierno;
                    }
                    break;
                case "00"://签到  
                case "01"://签退   
                case "02":
                case "03":
                    {
                        // Settlement sends an all-zero twelve-digit amount; sign-in, sign-out and
                        // reprint send only the register and cashier numbers.
                        if (type == "00")
                        {
                            ib_sign_in = false;
                        }
                        if (type == "03")
                            req.szamount = String.Empty.PadLeft(12, '0');
                        req.szecrtid = ls_cashno;
                        req.szecruid = ls_cashierno;
                    }
                    break;
                case "A0":
                case "A1":
                    {
                        // A0 and A1 carry their reference in szorgtrace, zero-padded to six
                        // digits, or 000000 when blank.
                        if (!(oldno.Trim().Length > 0))
                        {
                            oldno = "000000";
                        }
                        else
                        {
                            oldno = oldno.PadLeft(6, '0');
                        }
                        req.szorgtrace = oldno;
                        req.szecrtid = ls_cashno;
                        req.szecruid = ls_cashierno; 
                    }
                    break;
                // Any other code returns the zeroed Bank without calling the terminal or printing.
                default:
                    return bank;
            }
            //------------------------------------------------------------
            StringBuilder paramFileName;
            // A 1024-character buffer is passed to the native call as its third argument.
            paramFileName = new StringBuilder(Space(1024));

            // The transaction type is set last because the refund branch may have changed it from
            // 25 to 23.
            req.sztranstype = sz_dtranstype;
            // The uint result is discarded; success is judged only by the response code string.
            DoTrans_v3(ref req, ref rsp, paramFileName);
            string sz_rspcode = rsp.szrspcode.ToString();//响应码
            string sz_return_pszRetInfo = rsp.szrspmsg.ToString();
            string sz_amount = rsp.szamount.ToString();
            string sz_cardno = rsp.szcardno.ToString();
            string sz_retrieval_no = rsp.szrrn.ToString();//检索参考号（RRN）返回
            string trace_no = rsp.sztraceno.ToString();  //流水号
            // Only response code 00 counts as success. The amount comes back in hundredths, so
            // "000000001234" becomes 12.34. The memo is stored as trace number/retrieval
            // reference, the form the refund branch splits.
            if (sz_rspcode == "00")
            {
                decimal d_real_money;
                string memo_send_string;
                d_real_money = Math.Round((Convert.ToDecimal(sz_amount)) / 100, 2);
                memo_send_string = trace_no + "/" + sz_retrieval_no;
                bank.Card_no = sz_cardno;
                bank.Pay_way = "CRD";
                bank.Pay_amount = d_real_money;
                bank.Memo = memo_send_string;
                bank.Coin_no = "RMB";
                bank.Coint_rate = 1;
                // Success sets ib_sign_in for a sign-in and ib_print for every other code.
                if (type == "00")
                {
                    ib_sign_in = true;
                }
                else
                {
                    ib_print = true;
                }
            }
            else
            {
                // A failed sign-in shows nothing here because SelectBankFunc reports it from
                // ib_sign_in. Every other failure shows the terminal's code and message.
                if (type == "00")
                {

                }
                else
                {
                    MsgBox.Show("交易失败 代码: " + sz_rspcode + " 原因：" + sz_return_pszRetInfo, RetailGlobal.AppTitle);
                }
            }
            // Printing runs whether or not the terminal approved. Codes 00, 10, 12, 33 and 34 skip
            // it, and every other code, reprint included, prints trans.rpt. The early returns
            // above never reach this point.
            switch (type)
            {
                case "00":
                case "10":
                case "12":
                case "33":
                case "34":
                    break;
                case "02":
                    {
                        string bank_report;
                        bank_report = "trans.rpt";
                        PrintBank(bank_report, "");
                    }
                    break;
                default:
                    {
                        string bank_report;
                        bank_report = "trans.rpt";
                        PrintBank(bank_report, "");
                    }
                    break;
            }
            return bank;
        }

        #region 银联动态库函数过程的构造
        //发送报文
        public struct req_msg_null_v3
        {
            /// <summary>
            /// Field order and SizeConst define the request layout the DLL reads, since a struct is
            /// laid out sequentially by default. Each ByValTStr size includes a terminator, so
            /// SizeConst 13 carries twelve digits; reordering or resizing fields changes what the
            /// native side sees.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = (3))]
            public string sztranstype;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = (13))]
            public string szamount;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = (5))]
            public string szorgdate;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = (7))]
            public string szorgtrace;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = (13))]
            public string szorgrrn;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = (9))]
            public string szecrtid;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = (9))]
            public string szecruid;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = (101))]
            public string sztransmemo;
        }

        //解析报文
        public struct rsp_msg_null_v3
        {
            /// <summary>
            /// The response is decoded through the same kind of fixed layout. BcasDotrans reads
            /// only the code, message, amount, card number, retrieval reference and trace number.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = (3))]
            public string szrspcode;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = (101))]
            public string szrspmsg;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = (13))]
            public string szamount;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = (41))]
            public string szmerchname;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = (16))]
            public string szmerchid;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = (9))]
            public string sztermid;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = (20))]
            public string szcardno;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = (5))]
            public string szexpdate;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = (7))]
            public string szbatchno;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = (7))]
            public string sztraceno;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = (7))]
            public string szorgtraceno;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = (9))]
            public string sztransdate;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = (7))]
            public string sztranstime;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = (7))]
            public string szauthcode;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = (13))]
            public string szrrn;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = (12))]
            public string szissurid;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = (21))]
            public string szcardname;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = (4))]
            public string szcardidx;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = (7))]
            public string szsubmerchid;
        }
        #endregion
         
    }
}
