/*
 * Drives a bank card terminal through the native misposTrans call for sign-in, sign-out,
 * transaction detail, balance, reprint, card sale and card refund. SelectBankFunc maps a menu
 * choice to a transaction code, SelectCardPay passes "05" and SelectCardRET passes "04", and all
 * of them go through ICBCMisPos. ICBCMisPos fills a fixed-width ICBCData record, asks the cashier
 * for the amount or the original transaction through dialogs, calls the terminal, and turns the
 * reply into a Bank payment record. The inherited ib_sign_in and ib_print flags carry the outcome
 * back to callers. A successful call stores "reference/terminal" in Memo, and a later refund
 * splits that memo apart again.
 */
using dotNetPOS.Libraries;
using dotNetPOS.Libraries.BLL;
using dotNetPOS.Libraries.Common;
using dotNetPOS.Libraries.Models;
using System;
using System.Collections.Generic;
using System.Management;
using System.Runtime.InteropServices;

namespace dotNetPOS.Libraries.UnionPay.BankPay
{
    #region 北京工行
    public class Bank02 : UnionPayBase, IUnionPay
    {
        #region 共用成员
        /// <summary>
        /// 银联接口dll中方法
        /// </summary>
        /// <param name="input">银联磁条卡接口类</param>
        /// <param name="ouput">银联磁条卡接口类</param>
        /// <returns></returns>
        [DllImport("KeeperClient.dll")]
        static extern int misposTrans(ref ICBCData input, ref ICBCData ouput);
        #endregion

        #region 选择银联pos方法
        /// <summary>
        /// 银联pos
        /// </summary>
        /// <param name="cashNo">机号</param>
        /// <param name="cashierNo">收银员号</param>
        /// <param name="flowNo">流水号</param>
        public void SelectBankFunc(string cashNo, string cashierNo, string flowNo)
        {
            // SelectUnionPayFunc fills type with the chosen menu item and flow with a ticket
            // number, which only choice 5 uses. A choice that matches no case sends nothing to the
            // terminal.
            string type = string.Empty;
            string flow = string.Empty;
            SelectUnionPayFunc(ref type, ref flow);
            switch (type)
            {
                case "1"://签到
                    ICBCMisPos(0, 0, "09", flowNo, cashNo, cashierNo);
                    // ICBCMisPos clears ib_sign_in for code "09" and sets it only on a "00" reply,
                    // so the flag reflects this call alone. ICBCMisPos shows no failure message
                    // for sign-in, which leaves the reporting to this method.
                    if (ib_sign_in == true)
                    {
                        dotNetPOS.Libraries.Common.MsgBox.Show("签到成功。", "提示");
                    }
                    else
                    {
                        dotNetPOS.Libraries.Common.MsgBox.Show("签到失败", "提示");
                    }
                    break;
                case "2"://签退
                    ICBCMisPos(0, 0, "10", flowNo, cashNo, cashierNo);
                    break;
                case "3"://交易明细
                    ICBCMisPos(0, 0, "14", flowNo, cashNo, cashierNo);
                    break;
                case "4"://商户余额
                    // Balance and reprint share code "13". Only an empty or non-empty reference
                    // tells them apart.
                    ICBCMisPos(0, 0, "13", "", cashNo, cashierNo);
                    break;
                case "5"://重打印
                    // With a non-empty ticket number, the "13" branch looks up the memo and
                    // sends its reference number to the terminal for the reprint.
                    ICBCMisPos(0, 0, "13", flow, cashNo, cashierNo);
                    break;
            }
        }
        #endregion

        #region 银联pos选择调用方法
        /// <summary>
        /// 银联销售
        /// </summary>
        /// <param name="sumCount">实际价格</param>
        /// <param name="sumPay">已付金额</param>
        /// <param name="cashNo">机号</param>
        /// <param name="cashierNo">收银员号</param>
        /// <param name="flowNo">流水号</param>
        /// <param name="sellWay">销售方式</param> <returns></returns>
        public Bank SelectCardPay(decimal sumCount, decimal sumPay, string cashNo, string cashierNo, string flowNo, string sellWay)
        {
            // A sale has no original transaction, so the reference is empty. If the sale is
            // cancelled or rejected, the returned record has Pay_amount 0.
            Bank bk = ICBCMisPos(sumCount, sumPay, "05", "", cashNo, cashierNo);
            return bk;
        }

        /// <summary>
        /// 银联退货
        /// </summary>
        /// <param name="sumCount">实际价格</param>
        /// <param name="sumPay">已付金额</param>
        /// <param name="cashNo">机号</param>
        /// <param name="cashierNo">收银员号</param>
        /// <param name="flowNo">流水号</param>
        /// <param name="sellWay">销售方式</param><returns></returns>
        public Bank SelectCardRET(decimal sumCount, decimal sumPay, string cashNo, string cashierNo, string flowNo, string sellWay)
        {
            // flowNo is the original ticket number. ICBCMisPos uses it to find the original card
            // payment and to apply the refund limits.
            Bank bk = ICBCMisPos(sumCount, sumPay, "04", flowNo, cashNo, cashierNo);
            return bk;
        }
        #endregion

        #region 银联刷卡方法
        /// <summary>
        /// 银联刷卡方法，调用接口
        /// </summary>
        /// <param name="sumCount">实际价格</param>
        /// <param name="sumPay">已付金额</param>
        /// <param name="type">银联卡类型</param>
        /// <param name="refNo">原单号</param>
        /// <param name="cashNo">机号</param>
        /// <param name="cashierNo">收银员号</param>
        /// <returns></returns>
        private Bank ICBCMisPos(decimal sumCount, decimal sumPay, string type, string refNo, string cashNo, string cashierNo)
        {
            #region 银联刷卡参数定义
            // The input record starts with a zero amount and fixed-width space fields, so any
            // field a branch does not set goes out as zeros or spaces of the expected width.
            ICBCData icbc_in, icbc_out;
            icbc_in = new ICBCData();
            icbc_out = new ICBCData();
            Bank bk = new Bank();

            decimal sumCountMonery = sumCount;//实际价格
            string icbcrefno_old = refNo;//原单号
            string memo = "";//银联备注说明（退货时：见'凭证号/终端号'）

            string sTmp;
            string strKey = type;//银联卡调用类型

            icbc_in.transtype = strKey.ToCharArray();
            icbc_in.amount = "000000000000".ToCharArray();
            icbc_in.tip = Space(12).ToCharArray();
            icbc_in.misbatchno = Space(6).ToCharArray();
            icbc_in.mistraceno = Space(6).ToCharArray();
            icbc_in.authno = Space(6).ToCharArray();
            icbc_in.tc = Space(16).ToCharArray();
            icbc_in.installmenttimes = Space(2).ToCharArray();
            #endregion

            // The machine and cashier numbers are trimmed and right-padded with spaces to 20
            // characters. Only the refund, sign-in, sign-out, detail and reprint branches copy
            // them into the record.
            string s_os_code = string.Concat(cashNo.Trim(), Space(20 - cashNo.Trim().Length));//操作系统编码，平台客户定义，一般为机器IP，MAC地址
            string s_operid = string.Concat(cashierNo.Trim(), Space(20 - cashierNo.Trim().Length));//操作员编号，平台客户定义，一般为收银员编号

            // Each call starts with ib_print false and a blank CRD/RMB record at rate 1. Every
            // early return therefore hands back a record with an empty card number and Pay_amount
            // 0.
            ib_print = false;
            bk.Card_no = "";
            bk.Pay_way = "CRD";
            bk.Pay_amount = 0;
            bk.Memo = "";
            bk.Coin_no = "RMB";
            bk.Coint_rate = 1;

            #region 消费，退货，查余额接口
            switch (type)
            {
                case "05"://消费
                    // A sale with nothing to pay returns the blank record without showing any
                    // dialog.
                    if (sumCount <= 0) return bk;
                    // When the payment need not equal the sale total, the total is cut down to the
                    // step given by PosDctMax before the cashier sees it.
                    if (!RetailGlobal.IsPayAsSaleTotalAmt)
                    {
                        if (RetailGlobal.PosDctMax == 0.1m)
                        {
                            // This truncates to whole jiao and never rounds up. For example, 12.37
                            // gives 1237 - 7 = 1230, which becomes 12.30.
                            sumCountMonery = ((sumCountMonery * 100 - (sumCountMonery * 100) % 10) / 100);
                        }
                        if (RetailGlobal.PosDctMax == 0.01m)
                        {
                            // Keeps whole fen: 12.37 stays 12.37.
                            sumCountMonery = ((sumCountMonery * 100 - (sumCountMonery * 100) % 1) / 100);
                        }
                        if (RetailGlobal.PosDctMax == 0.05m)
                        {
                            decimal _moneyCount = sumCountMonery;
                            sumCountMonery = _moneyCount;
                        }
                        if (RetailGlobal.PosDctMax == 0.5m)
                        {
                            decimal _moneyCount = sumCountMonery;
                            sumCountMonery = _moneyCount;
                        }
                    }
                    // The dialog opens with the amount still due, which is the total minus what is
                    // already paid. ReturnMoney holds the amount the cashier confirms. A result of
                    // zero or less ends the call with the blank record.
                    decimal spay = sumPay;
                    decimal _monery = sumCountMonery - spay;
                    FrmPayWay frmPayWay = new FrmPayWay("CRD", _monery, false);
                    frmPayWay.ShowDialog();
                    _monery = frmPayWay.ReturnMoney;
                    if (_monery <= 0)
                    {
                        return bk;
                    }
                    // Convert.ToInt32 rounds to the nearest fen. For example, 12.30 becomes 1230
                    // and is sent as "000000001230".
                    int monery = Convert.ToInt32(_monery * 100);//转换成分金额
                    string amount = monery.ToString().PadLeft(12, '0');//金额，前补0，金额单位为分
                    icbc_in.amount = amount.ToCharArray();

                    s_os_code = string.Concat(cashNo.Trim(), Space(20 - cashNo.Trim().Length));//操作系统编码，平台客户定义，一般为机器IP，MAC地址
                    s_operid = string.Concat(cashierNo.Trim(), Space(20 - cashierNo.Trim().Length));//操作员编号，平台客户定义，一般为收银员编号
                    break;
                case "04"://退货
                    // Sell_way is set to "B" before any check, so every record this branch returns
                    // carries it, including records from early returns.
                    bk.Sell_way = "B";
                    bk.Pay_way = "CRD";
                    bk.Card_no = "";
                    bk.Coin_no = "RMB";
                    bk.Coint_rate = 1;
                    bk.Pay_amount = 0;
                    bk.Memo = "";
                    // A refund arrives with a negative difference; Math.Abs is used for the
                    // comparisons below and for the encoded amount.
                    sumCountMonery = sumCount;
                    spay = sumPay;
                    _monery = sumCountMonery - spay;
                    // The dialog starts from the original ticket number, and returnNO holds the
                    // system serial the cashier enters. That serial, with '%' appended, and the
                    // ticket number select the original payment row. A null row ends the call.
                    FrmSysTranno tranno = new FrmSysTranno(icbcrefno_old);
                    tranno.ShowDialog();
                    string sys_flow_no = tranno.returnNO;
                    sTmp = string.Concat(sys_flow_no, '%');
                    Dictionary<string, string> r = RetailGlobal.Bll.GetFlowMoney(icbcrefno_old, sTmp);
                    if (r == null)
                    {
                        return bk;
                    }
                    int i = 0;//是否当天交易   0--不是 1--当前
                    // The original payment row supplies pay_amount, oper_date and memo. These are
                    // the original amount, its date, and the "reference/terminal" text a
                    // successful sale stored.
                    decimal old_money = Convert.ToDecimal(r["pay_amount"]);
                    DateTime opDate = Convert.ToDateTime(r["oper_date"]);
                    DateTime currentDate = DateTime.Now.Date;
                    DateTime opTime = opDate.Date;

                    // This counts whole calendar days from the original date to today. Only a
                    // count of 0 marks a same-day transaction; a future date leaves i at 0.
                    int days = (currentDate - opTime).Days;
                    if (days >= 0 && days < 1)//今天以内
                    {
                        i = 1;
                    }
                    // A refund may never exceed the original card amount, and on the same day it
                    // must equal that amount. With an original of 100.00, a same-day refund of
                    // 30.00 is rejected, while the same refund a day later passes.
                    if (old_money >= Math.Abs(_monery))
                    {
                        if (i == 1 && old_money != Math.Abs(_monery))
                        {
                            MsgBox.Show("当天撤消银联卡付款，必须全退！");
                            return bk;
                        }
                    }
                    else
                    {
                        MsgBox.Show("当前退货金额" + Math.Abs(_monery).ToString("###,##0.00") + "大于原单号为" + icbcrefno_old + "]的小票对应CRD的付款金额" + old_money.ToString("###,##0.00") + "，不能撤消银联卡付款！");
                        return bk;
                    }
                    // The first part of the memo is the terminal reference number and the second
                    // is the terminal id. A memo without '/' cannot be refunded here, so the call
                    // stops.
                    string[] str_Array = r["memo"].Split('/');
                    string icbc_no;
                    string pos_no;
                    if (str_Array.Length > 1)
                    {
                        icbc_no = str_Array[0];
                        pos_no = str_Array[1];
                    }
                    else
                    {
                        MsgBox.Show("系统流水号" + sys_flow_no + "有误！", RetailGlobal.AppTitle);
                        return bk;
                    }
                    memo = r["memo"];
                    memo = memo.Trim().PadRight(8, '0');      //系统参考号8位向后对齐   
                    // The terminal id is trimmed and right-padded with '0' to 15 characters before
                    // it goes into terminalid.
                    pos_no = pos_no.Trim().PadRight(15, '0');      //终端编号15位向后对齐 

                    // The four-digit year, followed by the month and day each padded to two
                    // digits, gives the yyyymmdd form that oldauthdate takes.
                    string pos_dateYEAR = opDate.Year.ToString();
                    string pos_dateMONTH = opDate.Month.ToString().PadLeft(2, '0');
                    string pos_dateDAY = opDate.Day.ToString().PadLeft(2, '0');
                    string date_yymmdd = string.Concat(pos_dateYEAR, pos_dateMONTH, pos_dateDAY);//原交易日期
                    // The refund amount is always sent as a positive value. For example, a
                    // difference of -30.00 becomes 3000 fen, sent as "000000003000".
                    monery = Convert.ToInt32(Math.Abs(_monery) * 100);//转换成分金额
                    amount = monery.ToString().PadLeft(12, '0');//金额，前补0，金额单位为分
                    icbc_in.amount = amount.ToCharArray();
                    icbc_in.referno = icbc_no.ToCharArray();
                    icbc_in.terminalid = pos_no.ToCharArray();
                    icbc_in.oldauthdate = date_yymmdd.ToCharArray();//交易指定退货必须输入原始交易日,格式yyyymmdd
                    icbc_in.platid = s_os_code.ToCharArray();
                    icbc_in.operid = s_operid.ToCharArray();
                    break;
                case ("09"):
                case ("10"):
                case ("14"):
                    // Only sign-in resets ib_sign_in, so a failed sign-in leaves it false.
                    // Sign-out and detail do not touch the flag.
                    if (type == "09")
                    {
                        ib_sign_in = false;
                    }
                    icbc_in.platid = s_os_code.ToCharArray();
                    icbc_in.operid = s_operid.ToCharArray();
                    break;
                case ("13")://重打印
                    // An empty reference means a balance query, which goes on to the terminal
                    // call. Otherwise this is a reprint, which prepares fields and then calls the terminal.
                    if (icbcrefno_old.Trim() == "") memo = ""; else
                    {
                        // The ticket number with '%' appended selects the stored memo of that
                        // ticket's card payment.
                        sTmp = string.Concat(icbcrefno_old, '%');
                        try
                        {
                            memo = RetailGlobal.Bll.GetBankPayFlowMemo(sTmp);
                        }
                        catch (Exception ex)
                        {
                            Logger.Error(ex);
                            MsgBox.Show("连接银联pos失败！", RetailGlobal.AppTitle);
                        }
                        // Split always returns at least one element. icbc_no is therefore the text
                        // before the first '/', which is the reference number a successful call
                        // stored.
                        str_Array = memo.Split('/');
                        if (str_Array.Length > 0)
                            icbc_no = str_Array[0];
                        else
                        {
                            MsgBox.Show("系统流水号有误！", RetailGlobal.AppTitle);
                            return bk;
                        }
                        memo = memo.Trim().PadRight(8, '0');      //系统参考号8位向后对齐
                        icbc_in.referno = icbc_no.ToCharArray();
                        icbc_in.platid = s_os_code.ToCharArray();
                        icbc_in.operid = s_operid.ToCharArray();
                    }
                    break;
                default:
                    // Any other code returns the blank record without contacting the terminal.
                    return bk;
            }
            #endregion

            Logger.Info("传入工商银联接口参数" + icbc_in);
            // The native call fills icbc_out. Its char arrays are turned into strings for the
            // return code, message, amount in fen, card number, reference and terminal id, and all
            // of these are logged.
            misposTrans(ref icbc_in, ref icbc_out);
            string retcode = new string(icbc_out.returncode);
            string retmsg = new string(icbc_out.message);
            string amountde = new string(icbc_out.amount);
            string cardnode = new string(icbc_out.cardno);
            string referne = new string(icbc_out.referno);
            string referend = new string(icbc_out.terminalid);
            string amounts = new string(icbc_in.amount);
            Logger.Info("工商银行接口返回参数" + retcode + "," + retmsg + "," + amountde + "," + cardnode + "," + referne + "," + referend + "," + amounts);
            // Only "00" counts as success. The reply amount is in fen, so "000000001230" gives
            // 12.30. Memo is built as "reference/terminal", the form the refund branch splits.
            if (retcode == "00")
            {//交易成功
                decimal moneys = Math.Round(Convert.ToDecimal(amountde) / 100, 2);//支付金额
                string memos = referne + '/' + referend;
                bk.Card_no = cardnode;
                bk.Pay_way = "CRD";
                bk.Pay_amount = moneys;
                bk.Memo = memos;
                bk.Coin_no = "RMB";
                bk.Coint_rate = 1;
                if (type == "09")
                    ib_sign_in = true;
                ib_print = true;


            }
            else
            {
                // A failed sign-in shows no message here, because SelectBankFunc reports the
                // result itself.
                if (type == "09")
                {
                }
                else
                {
                    MsgBox.Show("交易失败 代码: " + retcode + " 原因：" + retmsg, RetailGlobal.AppTitle);
                }
            }
            // Sign-in and sign-out print nothing. Sale, refund, detail and balance print the
            // terminal's ticket file only when this call succeeded.
            switch (type)
            {
                case "09":
                case "10":
                case "12":
                case "33":
                case "34":
                    break;
                // Code "02" prints the file named without an extension. All codes not listed
                // above, including "05", "04", "14" and "13", print ICBCPRTTKT.txt.
                case "02":
                    string printFileName = "ICBCPRTTKT";
                    PrintBank(printFileName, "");
                    break;
                default:
                    printFileName = "ICBCPRTTKT.txt";
                    PrintBank(printFileName, "");
                    break;
            }
            // The record carries the terminal's amount, card number and memo only after a "00"
            // reply. Otherwise it keeps the blank values set at the start, plus Sell_way for a
            // refund.
            return bk;
        }
        #endregion
    }
    #endregion
}
