/*
 * Connects the till to a UnionPay terminal through the native MisPosInterface entry point of
 * KeeperClient.DLL. The function menu, card payment and card refund all pass a two-digit
 * transaction code into MisPosInterfacebak2. That method fills an InputData2 structure, shows
 * dialogs to confirm the amount or the original receipt, makes the native call, and turns a "00"
 * response into a Models.Bank payment record. The sign-in result travels back through ib_sign_in,
 * which is cleared before the call and set on success. The memo stored on a successful payment,
 * terminal trace and host trace joined by "/", is what a later refund reads back to address the
 * original transaction.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using dotNetPOS.Libraries.Common;

namespace dotNetPOS.Libraries.UnionPay.BankPay
{
    /// <summary>
    /// 建行POSWD使用dll与银联POSWD交互，进行银联交易和商户磁条卡交易
    /// </summary>
    public class Bank35 : UnionPayBase, IUnionPay
    {
        /// <summary>  
        /// 银联POSWD6.0  
        /// </summary>  
        [DllImport("KeeperClient.DLL", EntryPoint = "MisPosInterface")]
        private static extern int MisPosInterfacebak(ref InputData2 str_input, ref OutputData2 str_output);

        /// <summary>
        /// Appends the text as UTF-8 to a fixed file on drive D, creating the file first if it is
        /// absent; no newline is added between entries, and any I/O exception is caught and
        /// ignored.
        /// </summary>
        public static void WriteLog(string log)
        {
            try
            {
                System.IO.FileStream fs;
                if (System.IO.File.Exists("D:\\outPUT.txt"))
                {
                    fs = System.IO.File.Open("D:\\outPUT.txt", System.IO.FileMode.Append);
                }
                else
                {
                    fs = System.IO.File.Create("D:\\outPUT.txt");
                }
                byte[] bs = System.Text.Encoding.UTF8.GetBytes(log);
                fs.Write(bs, 0, bs.Length);
                fs.Flush();
                fs.Close();
                fs.Dispose();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 银联功能（签到、结算、灌密钥、重打印）
        /// </summary>
        /// <param name="cashNo"></param>
        /// <param name="cashierNo"></param>
        /// <param name="flowNo"></param>
        public void SelectBankFunc(string cashNo, string cashierNo, string flowNo)
        {
            string bankCommand = string.Empty;
            string bankCommCommand = string.Empty;

            // The menu choice comes back in bankCommand through the ref argument, and
            // bankCommCommand carries an extra value that only choice 5 uses.
            SelectUnionPayFunc(ref bankCommand, ref bankCommCommand);

            // Choices map to terminal codes: 1 to "51", 2 to "04", 3 to "52", and 4 and 5 both to
            // "61", with 5 also passing the entered value as the original trace; any other choice
            // does nothing.
            switch (bankCommand)
            {
                case "1": //签到
                    MisPosInterfacebak2(0, 0, "51", "");
                    // ib_sign_in is cleared inside MisPosInterfacebak2 before the call and set
                    // only when the terminal answers "00", so this reports the outcome of this
                    // sign-in, not an earlier one.
                    if (ib_sign_in)
                    {
                        Common.MsgBox.Show("签到成功。", "提示");
                    }
                    else
                    {
                        Common.MsgBox.Show("签到失败", "提示");
                    }
                    break;
                case "2": //结算
                    MisPosInterfacebak2(0, 0, "04", "");
                    break;
                case "3": //灌密钥
                    MisPosInterfacebak2(0, 0, "52", "");
                    break;
                case "4":
                    MisPosInterfacebak2(0, 0, "61", "");
                    break;
                case "5":
                    MisPosInterfacebak2(0, 0, "61", bankCommCommand);
                    break;
            }
        }

        /// <summary>
        /// 刷卡付款
        /// </summary>
        /// <param name="sumCount"></param>
        /// <param name="sumPay"></param>
        /// <param name="sellWay"></param>
        public Models.Bank SelectCardPay(decimal sumCount, decimal sumPay, string cashNo, string cashierNo, string flowNo, string sellWay)
        {
            // 调用建行POSWd的DLL
            Models.Bank bank = MisPosInterfacebak2(sumCount, sumPay, "01", "");
            return bank;
        }

        /// <summary>
        /// 刷卡退货
        /// </summary>
        /// <param name="sumCount"></param>
        /// <param name="sumPay"></param>
        /// <param name="sellWay"></param>
        public Models.Bank SelectCardRET(decimal sumCount, decimal sumPay, string cashNo, string cashierNo, string flowNo, string sellWay)
        {
            // The caller's flowNo goes in as refNo, and MisPosInterfacebak2 uses it to find the
            // original payment, sending code "02" or "03" depending on that payment's date.
            Models.Bank bank = MisPosInterfacebak2(sumCount, sumPay, "02", flowNo);
            return bank;
        }

        /// <summary>  
        /// 通过调用银联POSWD驱动，进行银联交易
        /// 银联POSWD6.0
        /// </summary>  
        /// <param name="sumCount">金额</param>  
        /// <param name="sumPay">已交款额</param>  
        /// <param name="type">交易类型，01-消费 02－退货 51-签到</param>  
        /// <param name="refNo">原交易系统流水号(长度为14，8位日期+6位流水号)</param>  
        /// <returns></returns>  
        private Models.Bank MisPosInterfacebak2(decimal sumCount, decimal sumPay, string type, string refNo)
        {
            // POSWd的输入和输出结构  
            InputData2 str_input = new InputData2();
            OutputData2 str_output = new OutputData2();
            string stringmsg = "";
            string s_memData = Space(2048);
            // The record starts as an empty RMB card payment with amount 0, so a request that is
            // cancelled, rejected or fails still returns Pay_amount 0.
            Models.Bank bank = new Models.Bank();
             
            decimal decMount = sumCount;
            decimal decPayed = sumPay;
            decimal decPayMoney = 0;
            bank.Card_no = "";
            bank.Pay_way = "CRD";
            bank.Pay_amount = 0;
            bank.Memo = "";
            bank.Coin_no = "RMB";
            bank.Coint_rate = 1;

            string cashNo = RetailGlobal.CashNo;
            string cashierNo = RetailGlobal.CashierNo;
            // The cash register and cashier numbers come from RetailGlobal, not from the callers'
            // arguments, and each trimmed value is followed by Space(15 minus its length).
            str_input.cashPcNum = cashNo.Trim() + Space(15 - cashNo.Trim().Length); //收银台号，在刷卡界面点击银联设置 
            str_input.cashierNum = cashierNo.Trim() + Space(15 - cashierNo.Trim().Length);//柜组号 

            // s_transType keeps the code the caller asked for, because type may be rewritten to
            // "16" below; the sign-in check after the call relies on this copy.
            string s_transType = type; 

            switch (type)
            {
                case "51"://电子签到
                    str_input.transType = type; 
                    if (type == "51")
                    {
                        // Cleared before the terminal call so that a failed or aborted sign-in
                        // leaves it false.
                        ib_sign_in = false; 
                    }
                    break;
                case "04": //结算
                    str_input.transType = type;
                    break;
                case "52": //电子签名，下载主密钥，工作密钥  
                    str_input.transType = type;
                    break;
                case "61":
                    // With no original trace given, the value from Space(6) is sent in its place.
                    if (refNo.Length == 0)
                    {
                        str_input.oldPostrace = Space(6).ToString();
                    }
                    else
                    {
                        str_input.oldPostrace = refNo;
                    }
                    str_input.transType = type;
                    break;
                case "01":
                    // A zero or negative sale amount returns the empty record without opening any
                    // dialog.
                    if (sumCount <= 0)
                    {
                        return bank;
                    }
                    if (!RetailGlobal.IsPayAsSaleTotalAmt)
                    {
                        if (RetailGlobal.PosDctMax == (decimal)0.1)
                        {
                            // PosDctMax 0.1 drops the cents, e.g. 12.34 becomes 12.30; 0.01 keeps
                            // whole fen, e.g. 12.34 stays 12.34. The amount is truncated,
                            // not rounded.
                            decMount = (decMount * 100 - decMount * 100 % 10) / 100;
                        }
                        if (RetailGlobal.PosDctMax == (decimal)0.01)
                        {
                            decMount = (decMount * 100 - decMount * 100 % 1) / 100;
                        }
                        if (RetailGlobal.PosDctMax == (decimal)0.05)
                        {
                            decimal x = decMount;
                            decMount = x;
                        }
                        if (RetailGlobal.PosDctMax == (decimal)0.5)
                        {
                            decimal y = decMount;
                            decMount = y;
                        }
                    }
                    decPayed = sumPay;
                    // The amount offered for the card is what remains after earlier payments; for
                    // example, a total of 50.00 with 20.00 already paid gives 30.00. The dialog
                    // may change it, and its result replaces this value.
                    decPayMoney = decMount - decPayed;
                    //刷卡
                    BLL.FrmPayWayNew fm = new BLL.FrmPayWayNew("CRD", decPayMoney, false);
                    fm.ShowDialog();
                    decPayMoney = fm.ReturnMoney;
                    decimal qtype = fm.ReturnWay; //0刷卡 1优惠券

                    // A zero or negative amount from the dialog ends the request with the empty
                    // record.
                    if (decPayMoney <= 0)
                    {
                        return bank;
                    }
                    s_transType = type;

                    // Convert.ToInt32 rounds to the nearest whole cent; for example, 30.00 becomes
                    // 3000 and is sent as "000000003000".
                    int i = Convert.ToInt32(decPayMoney * 100);
                    string s_transAmount = i.ToString().PadLeft(12,'0');
                    
                    str_input.transAmount = s_transAmount;	//金额 
                    // A new flow number, trimmed and right-padded to 20 characters, identifies
                    // this request at the terminal.
                    str_input.CashTraceNum = Common.Gfunc.GetFlowNo().Trim().PadRight(20);

                    // ReturnWay 0 keeps code "01" and 1 selects "16". Values 2 and 3 are refused
                    // with a message, and any other value leaves "01". The rewritten type also
                    // decides, after the call, where the amount is read from.
                    if (qtype == 0)
                    {
                        type = "01";
                    }
                    if (qtype == 1)
                    {
                        type = "16";
                    }
                    if (qtype == 3 || qtype == 2)
                    {
                        Common.MsgBox.Show("此接口暂不支持此功能！", RetailGlobal.AppTitle);
                        return bank;
                    }
                    str_input.transType = type;	//交易类型  
                    break;
                case "02":
                case "03":
                    // Refund records are marked with Sell_way "B", and the other fields are reset
                    // to the same empty values as at the start.
                    bank.Sell_way = "B";
                    bank.Pay_way = "CRD";
                    bank.Card_no = "";
                    bank.Coin_no = "RMB";
                    bank.Coint_rate = 1;
                    bank.Pay_amount = 0;
                    bank.Memo = "";

                    decMount = sumCount;
                    decPayed = sumPay;
                    decPayMoney = decMount - decPayed;


                    // The dialog starts from the caller's flow number and returns the number
                    // entered. The lookup gets refNo as it is and returnNo with a trailing "%".
                    BLL.FrmSysTranno frm = new BLL.FrmSysTranno(refNo);
                    frm.ShowDialog();
                    string returnNo = frm.returnNO;//返回的14位编号 
                    string refNoLike = returnNo + '%';
                    //校验单号
                    Dictionary<string, string> refData = RetailGlobal.Bll.GetFlowMoney(refNo, refNoLike);

                    // When no payment row is found, the empty record is returned without a
                    // message; a row with a blank oper_date is reported as a wrong number.
                    if (refData == null)
                    {
                        return bank;
                    }
                    if (refData["oper_date"].ToString() == "")
                    {
                        Common.MsgBox.Show("系统流水号有误！请重新输入！", RetailGlobal.AppTitle);
                        return bank;
                    }
                    int same_day = 0;
                    DateTime refData_date = new System.DateTime();
                    refData_date = Convert.ToDateTime(refData["oper_date"]).Date;
                    decimal refData_Pay_amount = Convert.ToDecimal(refData["pay_amount"]);
                    //付款流水中的金额
                    DateTime now_date = System.DateTime.Now.Date;
                    if (refData_date == now_date)
                    {
                        same_day = 1;
                    }
                    // The refund is compared with the card amount stored for the original payment.
                    // A larger refund is refused, and on the same day only the full amount may be
                    // refunded. For example, with an original of 100.00, a refund of 30.00 is
                    // refused today but accepted for an earlier day's payment.
                    if (refData_Pay_amount >= Math.Abs(decPayMoney))
                    {
                        if (same_day == 1 && refData_Pay_amount != Math.Abs(decPayMoney))
                        {
                            Common.MsgBox.Show("当天撤消银联卡付款，必须全退！");
                            return bank;
                        }
                    }
                    else
                    {
                        Common.MsgBox.Show("当前退货金额" + Math.Abs(decPayMoney).ToString("###,##0.00")
                            + "大于原单号为" + refNo + "]的小票对应CRD的付款金额" + refData_Pay_amount.ToString("###,##0.00") + "，不能撤消银联卡付款！");
                        return bank;
                    }
                    //从记帐流水中获得原交易系统流水
                    string[] memo_str = refData["memo"].Split('/');
                    string s_oldPostractae;
                    string oldHostTrace;
                    if (memo_str.Length > 1)
                    {
                        s_oldPostractae = memo_str[0];
                        oldHostTrace = memo_str[1];
                    }
                    else
                    {
                        Common.MsgBox.Show("系统流水号" + returnNo + "有误！", RetailGlobal.AppTitle);
                        return bank;
                    }
                    string s_month = refData_date.Month.ToString().PadLeft(2, '0');
                    string s_day = refData_date.Day.ToString().PadLeft(2, '0');
                    // The original date as MMDD, e.g. 5 March gives "0305"; it is only sent for an
                    // earlier day's payment.
                    string s_oldTransDate = s_month + s_day;
                    // Amount goes to the terminal in cents, zero-padded to 12 digits, e.g. 12.34
                    // becomes 1234 and then "000000001234". For a refund decPayMoney is usually
                    // negative, and its absolute value is sent.
                    i = Convert.ToInt32(Math.Abs(decPayMoney) * 100);
                    s_transAmount = i.ToString().PadLeft(12, '0');
                    str_input.transAmount = s_transAmount;	//金额 
                    str_input.CashTraceNum = Common.Gfunc.GetFlowNo().Trim().PadRight(20);
                    // Same-day refunds go as "02" with the original terminal trace, while refunds
                    // of earlier days go as "03" with the host trace and the MMDD date instead.
                    if (refData_date != now_date)
                    {
                        str_input.oldHostTrace = oldHostTrace;
                        str_input.oldTransDate = s_oldTransDate;
                        str_input.transType = "03";
                    }
                    else
                    {
                        str_input.transType = "02";	//交易类型 
                        str_input.oldPostrace = s_oldPostractae;	//原交易终端流水        
                    }
                    break;
                default:
                    return bank; 
            }
            try
            {
                // Any xyprint.txt left in the program folder is deleted before the call, so
                // PrintBank below does not print a file from an earlier transaction.
                System.IO.File.Delete(System.Windows.Forms.Application.StartupPath + "\\xyprint.txt");
                MisPosInterfacebak(ref str_input, ref str_output);
            }
            catch (Exception ex)
            {
                // A failed call only shows a message, and execution continues to the response
                // check below.
                Common.MsgBox.Show("连接银联pos失败:" + ex.Message, RetailGlobal.AppTitle);
            }


            string rspCode = str_output.RspCode.ToString();
            string rspMessage = str_output.RspMessage.ToString();

            // Only response code "00" fills the record, while every other code leaves Pay_amount
            // at 0.
            if (rspCode == "00")
            {
                string cardNum = str_output.CardNum.ToString();
                string str_postTraceNum = str_output.PosTraceNum.ToString();
                string str_hostTrace = str_output.HostTrace.ToString();
                string str_transAmount = "";
                // For codes "01" and "16" the amount recorded is the one that was sent. Otherwise
                // it is the terminal's reported amount, with a blank value taken as twelve zeros.
                if ((type == "01") || (type == "16"))
                {
                    str_transAmount = str_input.transAmount;
                }
                else
                {
                    str_transAmount = str_output.TransAmount.ToString();
                    if (str_transAmount.Trim() == "")
                    {
                        str_transAmount = "000000000000";
                    }
                }
                // The copy in s_transType is checked here because type may no longer hold the
                // caller's code.
                if (s_transType == "51") ib_sign_in = true;
                decimal tmpDecMount = 0;

                // Twelve-digit cents convert back to currency; for example, "000000003000" becomes
                // 30.00.
                tmpDecMount = Math.Round(Convert.ToDecimal(str_transAmount) / 100, 2);
                // This memo is what a later refund splits on "/" to find the original terminal and
                // host traces.
                string s_memo = str_postTraceNum + "/" + str_hostTrace;
                if (cardNum.Trim() == "")
                {
                    bank.Card_no = "";
                }
                else
                {
                    bank.Card_no = cardNum.Substring(0, Math.Min(20, cardNum.Length));
                }
                // The card number is cut to at most 20 characters, and a blank one stays
                // empty.
                bank.Card_no = cardNum.Trim() == "" ? "" : cardNum.Substring(0, Math.Min(20, cardNum.Length));
                bank.Pay_way = "CRD";
                bank.Pay_amount = tmpDecMount;
                bank.Memo = s_memo;
                bank.Coin_no = "RMB";
                bank.Coint_rate = 1;
                // ib_print is set on every successful response, sign-in included.
                ib_print = true;
            }
            else
            {
                // On failure the message shown holds rspMessage, not the code itself.
                Common.MsgBox.Show("交易失败 代码: " + rspMessage, RetailGlobal.AppTitle);
            }
            // The receipt file is printed for each listed code whether or not the terminal
            // approved the request; sign-in "51" is the one handled code that prints nothing.
            switch (type)
            {
                case "01":
                case "02":
                case "03":
                case "04":
                case "52":
                case "16":
                case "61":
                    string _filename = "xyprint.txt";
                    PrintBank(_filename, "");
                    break;
            }
            return bank;
        }
    }
}
