/*
 * Drives a bank card terminal through DoTrans in posmis.DLL, which exchanges a request structure
 * and a response structure rather than text. The IUnionPay entry points map sale, refund and the
 * utility menu onto BcasDotrans with two-character transaction codes. BcasDotrans cuts the till
 * and cashier numbers to 8 characters, asks for amounts or the original transaction number through
 * dialogs, fills req_msg, calls the terminal and copies the response into a Bank record. The Memo
 * written on success, "trace/reference", is read back by later refunds to address the original
 * transaction. Sign-in success is reported through the inherited ib_sign_in flag, which
 * SelectBankFunc checks right after the call.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Runtime.InteropServices;
using dotNetPOS.Libraries.BLL;
using dotNetPOS.Libraries.Models;
using dotNetPOS.Libraries.Common;
using dotNetPOS.Libraries.DAL;

namespace dotNetPOS.Libraries.UnionPay.BankPay
{
    public class Bank23 : UnionPayBase, IUnionPay
    {
        /// <summary>
        /// These are two declarations of the same native entry point. The two-argument form is used
        /// when Models.Bank.Bank_no is "13", and the form with an extra 1024-character
        /// StringBuilder is used for every other bank number.
        /// </summary>
        [DllImport("posmis.DLL")]
        private static extern uint DoTrans(ref req_msg_null str_input, ref rsp_msg_null str_output);
        [DllImport("posmis.DLL", EntryPoint = "DoTrans")]
        private static extern uint DoTrans_new(ref req_msg_null str_input, ref rsp_msg_null str_output, System.Text.StringBuilder ParamFileName);


        /// <summary>
        /// Menu choices map to codes 1 → "00" sign-in, 2 → "03", 3 → "02", 4 → "A0" reprint last, 5
        /// → "A1" with the entered original number; other choices do nothing.
        /// </summary>
        public void SelectBankFunc(string cashNo, string cashierNo, string flowNo)
        {
            string optType = string.Empty;
            string oriTranno = string.Empty;
            SelectUnionPayFunc(ref optType, ref oriTranno);

            switch (optType)
            {
                case "1":// 签到 

                    // BcasDotrans clears ib_sign_in before a sign-in and sets it only on reply
                    // code "00", so the message reflects this call. A failed sign-in shows no
                    // terminal message of its own, only the one here.
                    BcasDotrans(0, 0, "00", flowNo, cashNo, cashierNo);
                    if (ib_sign_in == true)
                    {
                        MsgBox.Show("签到成功。", "提示");
                    }
                    else
                    {
                        MsgBox.Show("签到失败", "提示");
                    }
                    break;
                case "2":// 交易明细查询 
                    BcasDotrans(0, 0, "03", flowNo, cashNo, cashierNo);

                    break;
                case "3":  // 余额查询 
                    BcasDotrans(0, 0, "02", flowNo, cashNo, cashierNo);

                    break;
                case "4":// 打印最后一笔交易 
                    BcasDotrans(0, 0, "A0", flowNo, cashNo, cashierNo);

                    break;
                case "5":  // 前笔结算查询 
                    BcasDotrans(0, 0, "A1", oriTranno, cashNo, cashierNo);
                    break;
            }
        }

        public Bank SelectCardPay(decimal sumCount, decimal sumPay, string cashNo, string cashierNo, string flowNo, string sellWay)
        {
            // Sale uses code "22" and sends no reference number.
            dotNetPOS.Libraries.Models.Bank bank = BcasDotrans(sumCount, sumPay, "22", "", cashNo, cashierNo);

            return bank;
        }

        public Bank SelectCardRET(decimal sumCount,decimal sumPay, string cashNo, string cashierNo, string flowNo, string sellWay)
        {


            // Refund starts as "25" and becomes "23" (void) when the original payment was made
            // today; flowNo is the original receipt number.
            dotNetPOS.Libraries.Models.Bank bank = BcasDotrans(sumCount, sumPay, "25", flowNo, cashNo, cashierNo);

            return bank;
        }

        private dotNetPOS.Libraries.Models.Bank BcasDotrans(decimal sumCount, decimal sumPay, string type, string refNo, string cashNo, string cashierNo)
        {
            req_msg_null req_msg = new req_msg_null();
            rsp_msg_null rsp_msg = new rsp_msg_null();
            dotNetPOS.Libraries.Models.Bank bank = new dotNetPOS.Libraries.Models.Bank();
            string cashNo1;//前8位
            string cashierNo1;//前8位

            decimal amount = sumCount; // 使用消费原金额就不对了
            string refnumber = refNo;
            string tranType = type;


            // Till and cashier numbers are fixed at 8 characters. A shorter value is trimmed and
            // space-padded, e.g. "01" plus 6 spaces; a value of 8 or more keeps its first 8, e.g.
            // "123456789" becomes "12345678".
            if (cashNo.Length < 8)
            {
                cashNo1 = cashNo.Trim() + Space(8 - cashNo.Trim().Length);
            }
            else
            {
                cashNo1 = cashNo.Substring(0, 8);
            }


            if (cashierNo.Length < 8)
            {
                cashierNo1 = cashierNo.Trim() + Space(8 - cashierNo.Trim().Length);
            }
            else
            {
                cashierNo1 = cashierNo.Substring(0, 8);
            }

            decimal amt = sumCount;
            decimal payAmt = sumPay;
            // Remaining due, e.g. a sale of 100.00 with 30.00 paid gives 70.00. It seeds the
            // amount dialog for a sale, and its absolute value is the refund amount.
            decimal payRemain = amt - payAmt;
            ib_print = false;
            bank.Card_no = "";
            bank.Pay_way = "CRD";
            bank.Pay_amount = 0;
            bank.Memo = "";
            bank.Coin_no = "RMB";
            bank.Coint_rate = 1;

            switch (tranType)
            {
                case "22"://消费请求
                    if (sumCount <= 0)
                        return bank;

                    if (!RetailGlobal.IsPayAsSaleTotalAmt) //输入收款金额
                    {
                        if (RetailGlobal.PosDctMax == 0.1M)
                        {
                            amount = ((amount * 100) - ((amount * 100) % 10)) / 100;
                        }

                        if (RetailGlobal.PosDctMax == 0.01M)
                        {
                            amount = ((amount * 100) - ((amount * 100) % 100)) / 100;
                        }
                    }

                    // The cashier's entry replaces the remaining due, and zero or less returns the
                    // blank Bank. The amount is sent in fen, so 70.00 becomes "000000007000".
                    FrmPayWay fpy = new FrmPayWay("CRD", payRemain, false);
                    fpy.ShowDialog();
                    payRemain = fpy.ReturnMoney;
                    if (payRemain <= 0)
                        return bank;
                    int amount1 = Convert.ToInt32(payRemain * 100);//交易金额	available_balance	n12 左补0 不带小数点
                    string szamount = amount1.ToString().PadLeft(12, '0');

                    req_msg.szamount = szamount;//交易金额
                    req_msg.szecrtid = cashNo1;// 操作员 
                    req_msg.szecruid = cashierNo1;//收银机号 
                    break;

                case "23"://消费撤销
                case "25"://退货
                    bank.Sell_way = "B";
                    bank.Pay_way = "CRD";
                    bank.Card_no = "";
                    bank.Coin_no = "RMB";
                    bank.Coint_rate = 1;
                    bank.Pay_amount = 0;
                    bank.Memo = "";

                    amount = sumCount;
                    decimal payRefundSumAmt = sumPay;
                    decimal payRefundRemain = amount - payRefundSumAmt;
                    FrmSysTranno f = new FrmSysTranno(refNo);
                    f.ShowDialog();
                    string retTranno = f.returnNO;
                    string strTranno = retTranno + '%';
                    Dictionary<string, string> FlowMoney = RetailGlobal.Bll.GetFlowMoney(refNo, strTranno);
                    if (FlowMoney == null)
                        return bank;
                    int IsToday = 0;
                    decimal payMent = Convert.ToDecimal(FlowMoney["pay_amount"]);
                    DateTime operDate = Convert.ToDateTime(FlowMoney["oper_date"]);
                    DateTime today = DateTime.Now.Date;
                    DateTime opeToday = operDate.Date;
                    int opeDays = (today - opeToday).Days; //日期距离相隔天数
                    // A payment made today turns the refund into a void (23).
                    if (opeDays >= 0 && opeDays < 1) // 为同一天
                    {
                        IsToday = 1;
                        tranType = "23";

                    }

                    // The refund may not exceed the original card payment, and a same-day void
                    // must return it exactly. An original 100.00 with payRefundRemain -60.00 is
                    // refused today but sent as a 60.00 refund on a later day; -120.00 is refused
                    // on any day.
                    if (payMent >= Math.Abs(payRefundRemain))
                    {
                        if (IsToday == 1 && payMent != Math.Abs(payRefundRemain))
                        {
                            MsgBox.Show("当天撤消银联卡付款，必须全退！");
                            return bank;
                        }
                    }
                    else
                    {
                        MsgBox.Show("当前退货金额" + Math.Abs(payRefundRemain).ToString("###,##0.00") + "大于原单号为" + refNo + "]的小票对应CRD的付款金额" + payMent.ToString("###,##0.00") + "，不能撤消银联卡付款！");
                        return bank;
                    }
                    // A successful payment writes the memo as "trace/reference"; a memo without
                    // '/' rejects the entered number.
                    string[] memo = FlowMoney["memo"].Split('/');
                    string oldTraceno;
                    string oldRefno;
                    if (memo.Length > 1)
                    {
                        oldTraceno = memo[0];
                        oldRefno = memo[1];
                    }
                    else
                    {
                        MsgBox.Show("系统流水号" + retTranno + "有误！", RetailGlobal.AppTitle);
                        return bank;
                    }
                    string orgrrn = FlowMoney["memo"];
                    // The original date goes as mmdd, e.g. month 3, day 5 gives "0305".
                    String oldMon = operDate.Month.ToString().PadLeft(2, '0');
                    String oldDay = operDate.Day.ToString().PadLeft(2, '0');
                    string orgdate = oldMon + oldDay;
                    // Refund amount is the absolute value of the remaining due, converted to fen
                    // before padding.
                    int amount2 = Convert.ToInt32(Math.Abs(payRefundRemain) * 100); //金额
                    string szamount2 = amount2.ToString().PadLeft(12, '0');

                    oldRefno = oldRefno.PadLeft(12, '0');//原系统参考号
                    oldTraceno = oldTraceno.PadLeft(6, '0');//原交易流水号


                    req_msg.szamount = szamount2;//金额
                    req_msg.szorgdate = orgdate;//原交易日期mmdd
                    req_msg.szorgtrace = oldTraceno;//原交易流水号
                    req_msg.szorgrrn = oldRefno;//原系统参考号
                    req_msg.szecrtid = cashNo1; // 操作员 
                    req_msg.szecruid = cashierNo1; //收银机号 
                    break;
                case "00":
                case "01":
                case "02":
                case "03":
                    // Sign-in clears ib_sign_in first, so only a successful reply below sets it.
                    // These codes send only the till and cashier numbers.
                    if (tranType == "00")
                    {
                        ib_sign_in = false;
                    }
                    req_msg.szecrtid = cashNo1; // 操作员 
                    req_msg.szecruid = cashierNo1; //收银机号 
                    break;
                case "A0":  // 打印最后一笔交易 
                case "A1":  // 前笔结算查询 

                    // The original trace is zero-filled on the left to 6 characters, e.g. "42"
                    // becomes "000042"; a blank entry sends "000000".
                    if (refNo.Trim().Length > 0)
                    {
                        orgrrn = refNo.PadLeft(6, '0');
                    }
                    else
                    {
                        orgrrn = "000000";
                    }
                    req_msg.szorgtrace = orgrrn; //原交易流水号
                    req_msg.szecrtid = cashNo1; // 操作员 
                    req_msg.szecruid = cashierNo1; //收银机号 
                    break;

                default:
                    return bank;
            }


            // The code sent is the one chosen by the switch, so a same-day refund goes out as 23.
            req_msg.sztranstype = tranType;//单笔交易（详请参见POS标准交易（详请参见POS标准定义）

            StringBuilder str_output = new StringBuilder(Space(1024));
            if (Models.Bank.Bank_no == "13")
            {
                DoTrans(ref req_msg, ref rsp_msg);
            }
            else
            {
                DoTrans_new(ref req_msg, ref rsp_msg, str_output);
            }

            // Response fields are read with ToString. The amount is in fen, and the trace and
            // reference numbers become the memo.
            string returnCode = rsp_msg.szrspcode.ToString();
            string returnMsg = rsp_msg.szrspmsg.ToString();
            string retAmount = rsp_msg.szamount.ToString();
            string cardNo = rsp_msg.szcardno.ToString();

            string szrrn = rsp_msg.szrrn.ToString();
            refnumber = rsp_msg.sztraceno.ToString();

            // Code "00" fills the card payment, e.g. "000000007000" gives 70.00. A sign-in sets
            // ib_sign_in and every other code sets ib_print. Sign-in failures show nothing here
            // because SelectBankFunc reports them.
            if (returnCode == "00") //交易成功
            {
                decimal payAamount = 0;//转换成以元为单位的金额
                payAamount = Math.Round(Convert.ToDecimal(retAmount) / 100, 2);
                string memoString = refnumber + "/" + szrrn;
                bank.Card_no = cardNo;
                bank.Pay_way = "CRD";
                bank.Pay_amount = payAamount;
                bank.Memo = memoString;
                bank.Coin_no = "RMB";
                bank.Coint_rate = 1;
                if (tranType == "00")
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
                if (tranType == "00")
                {
                }
                else
                {
                    MsgBox.Show("交易失败 代码: " + returnCode + " 原因：" + returnMsg, RetailGlobal.AppTitle);
                }
            }

            // Sign-in and the other listed types print nothing; every other type prints trans.rpt,
            // only when it succeeded.
            switch (tranType)
            {
                case "00":
                case "10":
                case "33":
                case "34":
                case "12":
                    break;
                // The balance query prints the same trans.rpt as the default branch. The default
                // branch also covers sale, refund, void, detail query and the A0/A1 requests.
                case "02":
                    string printFile1 = @"trans.rpt";
                    PrintBank(printFile1, "");
                    break;
                default:
                    string printFile2 = @"trans.rpt";
                    PrintBank(printFile2, "");
                    break;

            }

            return bank;




        }

    }
}
