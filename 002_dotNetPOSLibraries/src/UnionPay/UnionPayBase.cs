/*
 * Drives card payments, refunds, sign-ins and queries through several card-terminal interfaces,
 * and prints the receipts those interfaces leave on disk. wf_use_bankcard and wf_mispos each clear
 * the shared ib_print and ib_sign_in flags, work out the amount to charge or look up the original
 * payment for a refund, build a fixed-width request for the interface chosen by the static
 * Bank.Bank_no, call a native function, an ActiveX form or an external program, and cut the reply
 * into fields by character position. The Bank record they return keeps a zero amount and an empty
 * card number unless the reply code shows success. PrintBank is then called, and it does nothing
 * unless that same call set ib_print. The static Bank settings and RetailGlobal state are read and
 * written throughout, so these methods depend on them being configured before a payment starts.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;

using dotNetPOS.Libraries.BLL;
using dotNetPOS.Libraries.Common;
using dotNetPOS.Libraries.Models;

namespace dotNetPOS.Libraries.UnionPay
{
    //银联公共方法
    public abstract class UnionPayBase
    {
        #region DLLImport
        /// <summary>
        /// Both arguments are StringBuilders, so the native side can write back into the request as
        /// well as the reply. Callers give the reply buffer 1024 spaces first so that there is room
        /// for the answer. Used for interfaces "9" and "10".
        /// </summary>
        [DllImport("sPosDll.dll", EntryPoint = "CommonPayABC")]
        protected static extern int CommonPayABC(StringBuilder str_input, StringBuilder str_output);

        /// <summary>
        /// Takes the request as a plain string and writes the reply into the StringBuilder. Only
        /// interface "31" uses it.
        /// </summary>
        [DllImport("MisPos.dll", EntryPoint = "BankTrans")]
        protected static extern int BankTrans(string strIn, StringBuilder strOut);

        /// <summary>
        /// Loaded from a fixed absolute path and used for interface "8". MenuApp1 below binds the
        /// same entry point by file name instead.
        /// </summary>
        [DllImport(@"C:\ricom\trans.dll", EntryPoint = "MenuApp")]
        protected static extern int MenuApp(string str_input, StringBuilder str_output);

        /// <summary>
        /// Same entry point as MenuApp, but the DLL is found through the normal search order. Only
        /// interface "21" uses it.
        /// </summary>
        [DllImport("trans.dll", EntryPoint = "MenuApp")]
        protected static extern int MenuApp1(string str_input, StringBuilder str_output);

        /// <summary>
        /// This StringBuilder-request overload is the one picked for interface "27" in
        /// wf_use_bankcard. C# chooses between the two bankall declarations by the type of the
        /// first argument.
        /// </summary>
        [DllImport("posinf.dll", EntryPoint = "bankall")]
        protected static extern int bankall(StringBuilder request, StringBuilder response);

        /// <summary>
        /// This string-request overload loads from a fixed absolute path. wf_mispos uses it for
        /// every interface except "28".
        /// </summary>
        [DllImport(@"c:\gmc\posinf.dll", EntryPoint = "bankall")]
        protected static extern int bankall(string request, StringBuilder response);

        /// <summary>
        /// Used by interface "29". The request buffer is read back after the call, together with
        /// the reply.
        /// </summary>
        [DllImport("sldll.dll", EntryPoint = "CardTrans")]
        protected static extern int CardTrans(StringBuilder Instr, StringBuilder Outstr);
        #endregion

        /// <summary>
        /// Set by the payment methods once a transaction has gone far enough to leave a receipt.
        /// PrintBank returns at once while it is false, so it must be set before PrintBank is
        /// called.
        /// </summary>
        protected bool ib_print = false; //(控制小票打印有效性) 
        /// <summary>
        /// Cleared at the start of each payment call and set on success for some interfaces.
        /// Nothing in this class reads it.
        /// </summary>
        protected bool ib_sign_in = false;
        /// <summary>
        /// Set only when wf_mispos completes a type "05" request on interface "28" with reply code
        /// "00". It is never cleared here, so it stays true for the life of the object.
        /// </summary>
        protected bool is_success = false;

        /// <summary>
        /// Backing field for No. It is null until a caller assigns it.
        /// </summary>
        private string hr = null;
        //系统流水号
        public string No
        {
            get { return hr; }
            set { hr = value; }
        }

        //返回一定个数的空格组成的字符串
        protected string Space(int count)
        {
            // PadLeft on an empty string yields exactly count spaces, and a count of 0 gives an
            // empty string. A negative count throws ArgumentOutOfRangeException. Callers compute
            // widths as field width minus value length, so a cashier or register number longer
            // than its field makes this throw.
            string space = string.Empty.PadLeft(count, ' ');
            return space;
        }

        //根据生成的文件进行打印
        protected void PrintBank(string fileName, string type)
        {
            // Only receipts from a transaction that set ib_print are printed. Without this check,
            // an aborted payment could reprint a receipt file left over from an earlier sale.
            if (!ib_print)
                return;
            // Three settings must all agree: the card interface is on, union card payment is
            // enabled, and card receipt printing is switched on.
            if (Bank.Card_inter.Equals("1") && RetailGlobal.IsUseYLK && Bank.Print_card.Equals("1"))
            {
                #region 参数和条件
                Int32 lt_i = 0;
                // Any type other than "path", in any letter case, means fileName is a bare name
                // relative to the application folder. "path" means the caller passes a full path.
                if (!type.Equals("path", StringComparison.CurrentCultureIgnoreCase))
                {
                    fileName = Path.Combine(Application.StartupPath, fileName);
                }
                #endregion
                #region 检查文件并发送打印命令
                // A missing file is only logged, not reported to the cashier. This covers the case
                // where the terminal produced no receipt.
                if (File.Exists(fileName))
                {
                    //读取小票内容
                    string[] receipt = File.ReadAllLines(fileName, Encoding.Default);
                    // Each line is added before the stop checks run, so the line that carries a
                    // stop marker is still printed.
                    List<string> ls_print = new List<string>();
                    for (int i = 0; i < receipt.Length; i++)
                    {
                        ls_print.Add(receipt[i]);
                        // For interface "20", a line that exactly matches the receipt title turns
                        // on the labelled-copy printing further down.
                        if (Bank.Bank_no == "20" && receipt[i].Equals("POS签购单"))
                        {
                            lt_i = 1;
                        }
                        // Copying stops at a line that contains "CUTPAPPER" on any line but the
                        // first, or "MINGXI" on any line. Both are matched case-insensitively and
                        // count only when they do not start at column 0, because IndexOf must
                        // return more than 0. Lines after the marker are dropped.
                        if ((receipt[i].ToUpper().IndexOf("CUTPAPPER") > 0 && i != 0) || receipt[i].ToUpper().IndexOf("MINGXI") > 0)
                        {
                            break;
                        }
                    }
                    // A trailing line break is added so that the last receipt line is fed past the
                    // print head.
                    ls_print.Add("\r\n");
                    //发送打印命令

                    if (RetailGlobal.YLprinterAllow)
                    {
                        // YLprinterwin is true only while the dedicated card-receipt printer is
                        // being opened.
                        RetailGlobal.YLprinterwin = true;
                        RetailGlobal.PosPrinter.OpenPrinter(RetailGlobal.YLPrinterName, " ");
                        RetailGlobal.YLprinterwin = false;
                    }
                    else
                    {
                        // Without a dedicated card printer, receipts go to the normal POS printer
                        // on its configured port.
                        RetailGlobal.PosPrinter.OpenPrinter(RetailGlobal.PosPrinter.PrinterName, RetailGlobal.PrinterPort);
                    }
                    // A print count of 0 is treated as 1 and written back to the shared Bank
                    // setting, so later calls see 1 as well.
                    if (Bank.Print_num == 0)
                    {
                        Bank.Print_num = 1;
                    }
                    // For interface "20", each of the Print_num copies is queued separately. A
                    // receipt flagged at the title line gets a different label on its first copy
                    // and on later copies; an unflagged receipt is queued unchanged.
                    if (Bank.Bank_no == "20")
                    {
                        for (int i = 0; i < Bank.Print_num; i++)
                        {
                            if (lt_i == 1)
                            {
                                // The list is cloned for each copy so that the label inserted for
                                // one copy does not remain in the list used for the next.
                                List<string> up = Gfunc.Clone(ls_print) as List<string>;
                                if (i == 0)
                                {
                                    // Index 2 is always a valid insert position here: the flag is
                                    // only set after the title line was added, and the trailing
                                    // line break was appended as well.
                                    up.Insert(2,"商务联");
                                    Gfunc.PrintAtOnce(up);
                                }
                                else
                                {
                                    up.Insert(2,"客户联");
                                    Gfunc.PrintAtOnce(up);
                                }
                            }
                            else
                            {
                                Gfunc.PrintAtOnce(ls_print);
                            }
                        }
                    }
                    else if (Bank.Bank_no == "26")
                    {
                        // For interface "26", the progress file returnbank.txt is emptied by
                        // delete and recreate, but only if it already exists. A failure is logged
                        // and printing continues.
                        try
                        {
                            if (File.Exists(Application.StartupPath + "\\returnbank.txt"))
                            {
                                File.Delete(Application.StartupPath + "\\returnbank.txt");
                                File.WriteAllText(Application.StartupPath + "\\returnbank.txt", "");
                            }
                        }
                        catch (Exception ex)
                        {
                            Logger.Error(ex);
                        }
                        // After each copy the progress file is overwritten with the total and the
                        // count done so far. For example, with Print_num 2 it reads total 2, done
                        // 1, then total 2, done 2. The file is only written when it already
                        // exists, so a missing file turns progress reporting off.
                        for (int i = 0; i < Bank.Print_num; i++)
                        {
                            Gfunc.PrintAtOnce(ls_print);
                            if (Bank.Bank_no == "26")
                            {
                                try
                                {
                                    if (File.Exists(Application.StartupPath + "\\returnbank.txt"))
                                    {
                                        using (StreamWriter swriter = new StreamWriter(Application.StartupPath + "\\returnbank.txt"))
                                        {
                                            swriter.Write("总打印次数:" + Bank.Print_num.ToString() + ",已打印次数:" + (i + 1).ToString());
                                            swriter.Close();
                                        }
                                    }
                                }
                                catch (Exception ex)
                                {
                                    Logger.Error(ex);
                                }
                            }
                        }
                    }
                    else
                    {
                        // Other interfaces queue Print_num identical copies of the receipt.
                        for (int i = 0; i < Bank.Print_num; i++)
                        {
                            Gfunc.PrintAtOnce(ls_print);
                            if (Bank.Bank_no == "26")
                            {
                                try
                                {
                                    if (File.Exists(Application.StartupPath + "\\returnbank.txt"))
                                    {
                                        using (StreamWriter swriter = new StreamWriter(Application.StartupPath + "\\returnbank.txt"))
                                        {
                                            swriter.Write("总打印次数:" + Bank.Print_num.ToString() + ",已打印次数:" + (i + 1).ToString());
                                            swriter.Close();
                                        }
                                    }

                                }
                                catch (Exception ex)
                                {
                                    Logger.Error(ex);
                                }
                            }
                        }
                    }
                    // Copies are only queued by PrintAtOnce. SendToPrint sends them, and after
                    // that the printer is closed.
                    Gfunc.SendToPrint();
                    RetailGlobal.PosPrinter.ClosePrinter();
                    if (Bank.Bank_no == "18")
                    {
                        // For interface "18" the receipt file is removed after printing, so the
                        // next transaction cannot reprint it.
                        File.Delete(fileName);
                    }
                }
                else
                {
                    RetailGlobal.Bll.WriteSysLog("未生成银联小票打印文件");
                }
                #endregion
            }
        }

        //银联卡付款方法
        protected Bank wf_use_bankcard(decimal adec_sumcount, decimal adec_sumpay, string as_refno, string as_cashno, string as_cashierno, string as_wftype, string as_type)
        {
            // Runs one card transaction on the interface chosen by Bank.Bank_no. as_wftype "1"
            // charges part of the sale and "2" refunds against an original receipt. Any other
            // value skips the amount step and sends as_type as it stands, for example a sign-in or
            // reprint, so pay_amount stays empty for such calls. The Bank returned holds card
            // number, amount and a memo that later refunds split on "/".
            Bank bank = new Bank();
            string pay_amount = "";//交易金额 不带小数点
            string oldTraceNo = "";//原交易凭证号
            string extraInfo = "";
            decimal sumcount = adec_sumcount; //小票消费金额
            string refno = as_refno; //原小票号
            string type = as_type;
            string errInfo = "";//传入参数
            // 1024 spaces serve both as the starting content of the native reply buffers and as
            // the variable the reply is copied back into.
            string termarea = Space(1024);//返回参数
            string posId = as_cashno;
            string operId = as_cashierno;
            string outType = "";//返回码
            string traceNo = "";//凭证号
            string RRN = "";//参考号
            string hostMessage = "";
            string hostAmount = "";
            string cardNo = "";//银行卡卡号
            string refNumber = "";
            string operDate = "";//原交易日期
            string operDateText = "";
            string oldReference = "";
            DateTime operDateTime = default(DateTime);
            StringBuilder inBuffer;
            StringBuilder outBuffer;
            ProcessStartInfo startInfo;
            Process process;
            decimal payAmount;
            string resultMemo;
            #region 基本设置
            // The flags are cleared first, so an early return or a failed reply leaves nothing to
            // print and no sign-in recorded.
            ib_sign_in = false;
            ib_print = false;
            bank.Card_no = "";
            bank.Pay_way = "CRD";
            bank.Pay_amount = 0;
            bank.Memo = ""; //max(50)
            bank.Coin_no = "RMB";
            bank.Coint_rate = 1; //退货 传正
            #endregion
            #region 卡号及金额处理
            decimal pay_count = adec_sumpay; //已付款金额
            // These are only defaults. Both the sale and the refund branch compute the remainder
            // again from the arguments.
            decimal dec_diff_pay = sumcount - pay_count; //还需付款金额
            #endregion

            switch (as_wftype)
            {
                #region 销售总额
                case "1":
                    sumcount = adec_sumcount;
                    if (sumcount <= 0) return bank; //退出方法
                    // Unless the setting says to pay the exact total, the amount is cut down to
                    // the POS discount step. With a step of 0.1, 123.45 becomes (12345 - 12345 %
                    // 10) / 100 = 123.40. With a step of 0.01, 123.456 becomes (12345.6 - 0.6) /
                    // 100 = 123.45.
                    if (!RetailGlobal.IsPayAsSaleTotalAmt)
                    {
                        if (RetailGlobal.PosDctMax == 0.1m)
                            sumcount = (sumcount * 100 - sumcount * 100 % 10) / 100;
                        if (RetailGlobal.PosDctMax == 0.01m)
                            sumcount = (sumcount * 100 - sumcount * 100 % 1) / 100;
                    }
                    pay_count = adec_sumpay;
                    dec_diff_pay = sumcount - pay_count;
                    // The cashier sees the remaining amount and may change it. ReturnMoney is read
                    // after the dialog closes, and 0 or less cancels the payment.
                    FrmPayWay frmPayWay = new FrmPayWay("CRD", dec_diff_pay, false);
                    frmPayWay.ShowDialog();
                    dec_diff_pay = frmPayWay.ReturnMoney;
                    if (dec_diff_pay <= 0) return bank;
                    // The terminal takes cents as 12 zero-padded digits, so 123.40 is sent as
                    // 000000012340. Convert.ToInt32 throws OverflowException above int range,
                    // which is about 21.47 million in currency.
                    pay_amount = Convert.ToInt32(dec_diff_pay * 100).ToString().PadLeft(12, '0');
                    break;
                #endregion
                #region 正常退货
                // A refund: the original system transaction number is asked for, the original card
                // payment is found and checked, and the terminal type is picked from whether that
                // payment happened today.
                case "2":
                    bank.Sell_way = "B";
                    bank.Pay_way = "CRD";
                    bank.Card_no = "";
                    bank.Coin_no = "RMB";
                    bank.Coint_rate = 1; //退货 传正
                    bank.Pay_amount = 0;
                    bank.Memo = ""; //max(50)
                    sumcount = adec_sumcount;
                    pay_count = adec_sumpay;
                    dec_diff_pay = sumcount - pay_count;
                    // The number typed in is kept both as traceNo and as oldReference. Interface
                    // "31" later sends oldReference as the original reference for a return. An
                    // empty entry cancels the refund.
                    FrmSysTranno frmsys = new FrmSysTranno(refno);
                    frmsys.ShowDialog();
                    traceNo = frmsys.returnNO;
                    oldReference = frmsys.returnNO;
                    if (string.IsNullOrEmpty(traceNo))
                        return bank;
                    // The typed number followed by '%' is passed to GetFlowMoney as the memo
                    // filter, so the lookup is tied to the card payment recorded with that number.
                    string memo = traceNo + '%';

                    Dictionary<string, string> flow;
                    // For interface "31" in return mode the lookup uses the receipt number alone,
                    // and the amount and memo checks below are skipped.
                    if (Bank.Bank_no == "31" && RetailGlobal.SelectRet == "RET")
                    {
                        flow = RetailGlobal.Bll.GetFlowMoney(refno);
                        if (flow == null) return bank;
                    }
                    else
                    {
                        flow = RetailGlobal.Bll.GetFlowMoney(refno, memo); //含退货的原小票中查找 需原交易系统流水号
                        if (flow == null) return bank;
                    }

                    if (!(Bank.Bank_no == "31" && RetailGlobal.SelectRet == "RET"))
                    {
                        // An amount of 0 means the original receipt has no card payment with that
                        // number, so the cashier is told to enter it again.
                        if (Convert.ToDecimal(flow["pay_amount"]) == 0)
                        {
                            MsgBox.Show("原单号为[" + refno + "]的小票付款记录中不存在系统流水号为[" + traceNo + "]的银联卡付款，请重新录入银联签单的系统流水号！", RetailGlobal.AppTitle);
                            return bank;
                        }
                    }
                    int is_today = 0;
                    decimal rec_pay_amount = Convert.ToDecimal(flow["pay_amount"]);
                    DateTime dt1 = Convert.ToDateTime(flow["oper_date"]);
                    operDateText = dt1.ToString();
                    operDateTime = dt1;
                    DateTime dt2 = DateTime.Now.Date;
                    // Both dates become yyyyMMdd strings, so the same-day test compares calendar
                    // days and ignores the time.
                    operDate = dt1.Year.ToString() + dt1.Month.ToString().PadLeft(2, '0') + dt1.Day.ToString().PadLeft(2, '0');
                    string todayDate = dt2.Year.ToString() + dt2.Month.ToString().PadLeft(2, '0') + dt2.Day.ToString().PadLeft(2, '0');
                    if (operDate == todayDate)
                    {
                        is_today = 1;
                    }
                    if (!(Bank.Bank_no == "31" && RetailGlobal.SelectRet == "RET"))
                    {
                        // A refund may not exceed the original card payment. On the same day it
                        // must also equal it. For example, an original payment of 100.00 can take
                        // a partial refund of 60.00 on a later day, but not on the day of the
                        // sale.
                        if (rec_pay_amount >= Math.Abs(dec_diff_pay))
                        {
                            if ((is_today == 1) && (rec_pay_amount != Math.Abs(dec_diff_pay)))
                            {
                                MsgBox.Show("当天撤消银联卡付款，必须全退！");
                                return bank;
                            }
                        }
                        else
                        {
                            MsgBox.Show("当前退货金额" + Math.Abs(dec_diff_pay).ToString("###,##0.00") + "大于原单号为" + refno + "]的小票对应CRD的付款金额" + rec_pay_amount.ToString("###,##0.00") + "，不能撤消银联卡付款！");
                            return bank;
                        }
                        // The original receipt number serves as the default reference, and the
                        // stored memo becomes the original trace number. An empty memo aborts the
                        // refund.
                        RRN = refno;
                        if (!flow["memo"].Equals(""))
                        {
                            oldTraceNo = flow["memo"];
                        }
                        else
                        {
                            MsgBox.Show("系统流水号" + traceNo + "有误！", RetailGlobal.AppTitle);
                            return bank;
                        }
                    }
                    // For interface "29" the memo is stored as trace/reference. The first 6
                    // characters of the first part and the first 12 of the second are used, and
                    // shorter parts are ignored. Any exception is logged without stopping the
                    // refund.
                    if (Bank.Bank_no == "29")
                    {
                        try
                        {
                            string[] parts = flow["memo"].Split('/');
                            if (parts.Length > 1)
                            {
                                if (parts[0].Length >= 6)
                                    oldTraceNo = parts[0].Substring(0, 6);
                                if (parts[1].Length >= 12)
                                    refNumber = parts[1].Substring(0, 12);
                            }
                        }
                        catch (Exception ex)
                        {
                            Logger.Error(ex);
                        }
                    }
                    //当天撤销 隔天退货
                    switch (Bank.Bank_no)
                    {
                        // Each interface reads back the memo it wrote on the original sale and
                        // picks its own same-day and later-day transaction codes, which replace
                        // as_type. For "21" the memo splits into trace and reference; for "10" it
                        // is trace/reference/extra, and all three parts are needed.
                        case "21":
                            string[] memoParts = flow["memo"].Split('/');
                            if (memoParts.Length > 1)
                            {
                                oldTraceNo = memoParts[0];
                                RRN = memoParts[1];
                            }
                            type = operDate == todayDate ? "07" : "08";
                            break;
                        case "8":
                            type = operDate == todayDate ? "07" : "08";
                            break;
                        case "9":
                            type = operDate == todayDate ? "D" : "R";
                            break;
                        case "10":
                            string[] memoFields = flow["memo"].Split('/');
                            if (memoFields.Length > 2)
                            {
                                traceNo = memoFields[0];
                                RRN = memoFields[1];
                                extraInfo = memoFields[2];
                            }
                            type = operDate == todayDate ? "02" : "09";
                            break;
                        case "14":
                            // Split always returns at least one element, so part 0 exists even
                            // when the memo has no "/".
                            string[] traceParts = flow["memo"].Split('/');
                            oldTraceNo = traceParts[0];
                            if (traceParts.Length > 1)
                                RRN = traceParts[1];
                            type = operDate == todayDate ? "02" : "03";
                            break;
                    }
                    // A refund amount is negative (sumcount < pay_count), so its absolute value is
                    // padded and sent.
                    pay_amount = Convert.ToInt32(Math.Abs(dec_diff_pay) * 100).ToString().PadLeft(12, '0');
                    break;
                #endregion
            }

            #region  银行卡传入参数及调用接口
            switch (Bank.Bank_no)
            {
                case "21":
                case "8":
                    // The register and cashier numbers are padded to 8 characters and the receipt
                    // number to 16. The right-padding keeps every later field at a fixed offset in
                    // the request.
                    posId = as_cashno.Trim() + this.Space(8 - as_cashno.Trim().Length);
                    operId = as_cashierno.Trim() + this.Space(8 - as_cashierno.Trim().Length);
                    refno = as_refno.Trim() + this.Space(16 - as_refno.Trim().Length);
                    switch (type)
                    {
                        // Amount-bearing types put the 12-digit amount right after the code.
                        // Interface "21" also appends zero filler: the same-day code carries the
                        // original trace and the later-day code carries the reference and the
                        // original date.
                        case "05":
                        case "07":
                        case "08":
                            if (Bank.Bank_no == "8")
                                errInfo = type + pay_amount + posId + operId + refno;
                            else if (Bank.Bank_no == "21")
                            {
                                switch (type)
                                {
                                    case "05":
                                        errInfo = type + pay_amount + posId + operId + refno + "0000000000000000000000000000000000000000000000000";
                                        break;
                                    case "07":
                                        errInfo = type + pay_amount + posId + operId + refno + "00000000000000000000000000000000000" + oldTraceNo + "00000000";
                                        break;
                                    case "08":
                                        errInfo = type + pay_amount + posId + operId + refno + RRN + operDate + "00000000000000000000000000000";
                                        break;
                                }
                            }
                            break;
                        // Types without an amount send twelve zeros in the amount field. Interface
                        // "21" sends the code upper-cased.
                        case "06":
                        case "fp":
                        case "fd":
                        case "ff":
                            if (Bank.Bank_no == "8")
                                errInfo = type + "000000000000" + posId + operId + refno;
                            else if (Bank.Bank_no == "21")
                                errInfo = type.ToUpper() + "000000000000" + posId + operId + refno + "0000000000000000000000000000000000000000000000000";
                            break;
                    }
                    outBuffer = new StringBuilder(termarea);
                    if (Bank.Bank_no == "8")
                    {
                        // The old receipt file is deleted before the call, so the file printed
                        // afterwards can only come from this transaction.
                        if (File.Exists(Application.StartupPath + "\\toprint.txt"))
                            File.Delete(Application.StartupPath + "\\toprint.txt");
                        RetailGlobal.Bll.WriteSysLog("传入银联卡参数" + errInfo);
                        MenuApp(errInfo, outBuffer);
                        termarea = outBuffer.ToString();
                    }
                    else if (Bank.Bank_no == "21")
                    {
                        if (File.Exists(Application.StartupPath + "\\toprint.txt"))
                            File.Delete(Application.StartupPath + "\\toprint.txt");
                        RetailGlobal.Bll.WriteSysLog("传入银联卡参数" + errInfo);
                        MenuApp1(errInfo, outBuffer);
                        termarea = outBuffer.ToString();
                    }
                    // The reply is split by position: code 0-1, amount 2-13, card 14-32, reference
                    // 33-44 and trace 49-54. Interface "8" adds extra data at 119-150. Substring
                    // throws if the reply is shorter than the offsets read.
                    outType = termarea.Substring(0, 2);
                    hostAmount = termarea.Substring(2, 12);
                    cardNo = termarea.Substring(14, 19);
                    RRN = termarea.Substring(33, 12);
                    traceNo = termarea.Substring(49, 6);
                    if (Bank.Bank_no == "8") hostMessage = termarea.Substring(119, 32);//返回的附加数据域
                    break;
                case "9":
                    // The register number is left-aligned in 5 characters and the cashier number
                    // right-aligned in 6. For example, cashier "12" becomes four spaces followed
                    // by 12.
                    posId = as_cashno.Trim() + this.Space(5 - as_cashno.Trim().Length);
                    operId = this.Space(6 - as_cashierno.Trim().Length) + as_cashierno.Trim();
                    switch (type)
                    {
                        // C, D and R carry the amount. O, Q and P send twelve zeros instead.
                        case "C":
                        case "D":
                        case "R":
                            errInfo = posId + operId + type + pay_amount;
                            break;
                        case "O":
                        case "Q":
                        case "P":
                            errInfo = posId + operId + type + "000000000000";
                            break;
                    }
                    outBuffer = new StringBuilder(termarea);
                    inBuffer = new StringBuilder(errInfo);
                    CommonPayABC(inBuffer, outBuffer);
                    // The flag is set right after the call, before the reply is checked, so for
                    // this interface the receipt step below runs even when the transaction failed.
                    ib_print = true;
                    errInfo = inBuffer.ToString();
                    termarea = outBuffer.ToString();
                    // This interface puts the reply code in positions 0-1, the card in 2-20 and
                    // the amount in 22-33.
                    outType = termarea.Substring(0, 2);
                    hostAmount = termarea.Substring(22, 12);
                    cardNo = termarea.Substring(2, 19);
                    break;
                case "10":
                    // The register and cashier numbers are padded to 10 characters each, and fixed
                    // runs of spaces fill the unused fields.
                    posId = as_cashno.Trim() + this.Space(10 - as_cashno.Trim().Length);
                    operId = as_cashierno.Trim() + this.Space(10 - as_cashierno.Trim().Length);
                    switch (type)
                    {
                        case "01":
                            errInfo = type + pay_amount + this.Space(6) + posId + operId + this.Space(264);
                            break;
                        // Void and refund requests send the trace, reference and extra field that
                        // were read back from the original memo.
                        case "02":
                        case "09":
                            errInfo = type + pay_amount + traceNo + posId + operId + RRN + this.Space(237) + extraInfo;
                            break;
                        case "03":
                        case "14":
                            errInfo = type + this.Space(18) + posId + operId + this.Space(264);
                            break;
                        // Both sign-in variants send code "12". The variant with suffix "_1" fills
                        // the trace field with six zeros, while plain "12" sends whatever traceNo
                        // holds.
                        case "12_1"://安卓签到
                            errInfo = "12" + this.Space(12) + "000000" + this.Space(10) + operId + this.Space(264);
                            break;
                        case "12":
                            errInfo = "12" + this.Space(12) + traceNo + this.Space(10) + operId + this.Space(264);
                            break;
                    }
                    outBuffer = new StringBuilder(termarea);
                    inBuffer = new StringBuilder(errInfo);
                    CommonPayABC(inBuffer, outBuffer);
                    errInfo = inBuffer.ToString();
                    termarea = outBuffer.ToString();
                    // Success on this interface is the 6-character code "000000". The reply also
                    // holds a message at 6-45, trace 46-51, card 64-82, reference 89-100, extra
                    // 101-115 and amount 131-142.
                    outType = termarea.Substring(0, 6);
                    hostAmount = termarea.Substring(131, 12);
                    cardNo = termarea.Substring(64, 19);
                    RRN = termarea.Substring(89, 12);
                    traceNo = termarea.Substring(46, 6);
                    extraInfo = termarea.Substring(101, 15);
                    hostMessage = termarea.Substring(6, 40);
                    break;
                case "11":
                    // Fields are padded to 6 characters and separated by single spaces, because
                    // the request goes on a command line.
                    posId = as_cashno.Trim() + this.Space(6 - as_cashno.Trim().Length);
                    operId = as_cashierno.Trim() + this.Space(6 - as_cashierno.Trim().Length);
                    switch (type)
                    {
                        case "01":
                        //预授权
                        case "05":
                            errInfo = posId + " " + operId + " " + type + " " + pay_amount;
                            break;
                        //退货
                        case "15":
                        case "02":
                        case "18":
                            errInfo = posId + " " + operId + " " + type + " 000000000000";
                            break;
                    }
                    try
                    {
                        // The external program is started from the application folder, and that is
                        // where its reply file is looked for.
                        startInfo = new ProcessStartInfo();
                        startInfo.FileName = "BANKMIS.EXE";
                        startInfo.Arguments = errInfo;
                        startInfo.WorkingDirectory = Application.StartupPath + "\\";
                        // The request is passed on the command line, and the program blocks here
                        // until the external process exits. The reply is then read from a file it
                        // writes; a reply left by an earlier transaction is removed first.
                        File.Delete(Application.StartupPath + "\\PFACE.TXT");
                        process = Process.Start(startInfo);
                        process.WaitForExit();
                    }
                    catch (Exception ex)
                    {
                        // A failure to start is logged and shown, and an empty Bank is returned.
                        Logger.Error(ex);
                        MsgBox.Show("连接银联pos失败！", RetailGlobal.AppTitle);
                        return bank;
                    }
                    // This reads the PFACE.TXT written by the process. A missing or empty reply
                    // file aborts with an empty Bank; a shorter one is read as blank fields.
                    if (!File.Exists(Application.StartupPath + "\\PFACE.TXT")) return bank;
                    termarea = File.ReadAllText(Application.StartupPath + "\\PFACE.TXT", Encoding.Default);
                    if (termarea.Length < 1) return bank;
                    termarea = termarea.PadRight(92);
                    // After padding, the reply holds the code at 0-1, message 2-41, card 54-73,
                    // amount 74-85 and trace 86-91.
                    outType = termarea.Substring(0, 2);
                    hostMessage = termarea.Substring(2, 40);
                    hostAmount = termarea.Substring(74, 12);
                    cardNo = termarea.Substring(54, 20);
                    traceNo = termarea.Substring(86, 6);
                    break;
                case "14":
                    string request = "";
                    // Here the raw register and cashier numbers are left-padded with zeros to 15
                    // characters, not space-padded as for other interfaces.
                    posId = posId.PadLeft(15, '0');
                    operId = operId.PadLeft(15, '0');
                    Random random = new Random();
                    // Random.Next excludes its upper bound, so the serial is 100 to 998. It
                    // follows six zeros at the end of the request, for example 000000457.
                    int serial = random.Next(100, 999);
                    switch (type)
                    {
                        case "01":
                            request = posId + operId + type + pay_amount + this.Space(22) + "000000" + serial;
                            break;
                        case "02":
                            request = posId + operId + type + pay_amount + this.Space(16) + oldTraceNo + "000000" + serial;
                            break;
                        case "03":
                            // operDate is yyyyMMdd, so characters 4-7 give the original month and
                            // day for the refund request.
                            string oldDate = operDate.Substring(4, 4);
                            request = posId + operId + type + pay_amount + oldDate + RRN + this.Space(6) + "000000" + serial;
                            break;
                        case "04":
                        case "52":
                        case "53":
                            request = posId + operId + type + this.Space(34) + "000000" + serial;
                            break;
                        case "61":
                            // The register-query type embeds the original receipt number,
                            // unpadded, just before the serial.
                            request = posId + operId + type + this.Space(28) + as_refno + "000000" + serial;
                            break;
                    }
                    // The request travels through a file in the lymis subfolder. Any old response
                    // file is deleted first, so a missing response after the program ends aborts
                    // with an empty Bank.
                    if (File.Exists(Application.StartupPath + "\\lymis\\response.txt"))
                        File.Delete(Application.StartupPath + "\\lymis\\response.txt");
                    File.WriteAllText(Application.StartupPath + "\\lymis\\request.txt", request);
                    try
                    {
                        startInfo = new ProcessStartInfo();
                        startInfo.FileName = "Mispos.exe";
                        startInfo.Arguments = errInfo;
                        startInfo.WorkingDirectory = Application.StartupPath + "\\lymis\\";
                        process = Process.Start(startInfo);
                        process.WaitForExit();
                    }
                    catch (Exception ex)
                    {
                        // Unlike interface "11", a start failure does not return here. The
                        // response-file check that follows then ends the call.
                        Logger.Error(ex);
                        MsgBox.Show("连接银联pos失败！", RetailGlobal.AppTitle);
                    }
                    if (!File.Exists(Application.StartupPath + "\\lymis\\response.txt")) return bank;
                    // The response is read as UTF-16 (Encoding.Unicode). It holds the code at 0-1,
                    // amount 2-13, card 14-32, trace 96-101 and reference 102-113.
                    termarea = File.ReadAllText(Application.StartupPath + "\\lymis\\response.txt", Encoding.Unicode);
                    if (termarea.Length < 1) return bank;
                    outType = termarea.Substring(0, 2);
                    hostAmount = termarea.Substring(2, 12);
                    cardNo = termarea.Substring(14, 19);
                    traceNo = termarea.Substring(96, 6);
                    RRN = termarea.Substring(102, 12);
                    break;
            }
            #endregion

            #region 返回结果处理
            switch (Bank.Bank_no)
            {
                // For these interfaces a reply code of "00" means success. The amount actually
                // charged comes from the reply in cents, and the memo layout depends on the
                // interface.
                case "21":
                case "8":
                case "9":
                case "11":
                    if (outType == "00")
                    {
                        // The cents field is divided by 100, so 000000012340 becomes 123.40.
                        payAmount = Math.Round(Convert.ToDecimal(hostAmount) / 100, 2);
                        resultMemo = "";
                        if (Bank.Bank_no == "21")
                            resultMemo = traceNo + "/" + RRN;
                        else
                            resultMemo = traceNo;
                        if (Bank.Bank_no == "9")
                            resultMemo = "交易成功！";
                        bank.Card_no = cardNo;
                        bank.Pay_way = "CRD";
                        bank.Pay_amount = payAmount;
                        bank.Memo = resultMemo;
                        bank.Coin_no = "RMB";
                        bank.Coint_rate = 1;
                        ib_print = true;
                        // Only a successful "ff" request on interface "21" counts as a sign-in.
                        if (Bank.Bank_no == "21" && type == "ff")
                            ib_sign_in = true;
                    }
                    break;
                case "10":
                    if (outType == "000000")
                    {
                        payAmount = Math.Round(Convert.ToDecimal(hostAmount) / 100, 2);
                        // The three-part memo is exactly what the refund path for this interface
                        // splits back into trace, reference and extra data.
                        resultMemo = traceNo + "/" + RRN + "/" + extraInfo;
                        bank.Card_no = cardNo;
                        bank.Pay_way = "CRD";
                        bank.Pay_amount = payAmount;
                        bank.Memo = resultMemo;
                        bank.Coin_no = "RMB";
                        bank.Coint_rate = 1;
                        ib_print = true;
                    }
                    else
                    {
                        // Failures on this interface show the reply code and the 40-character host
                        // message to the cashier.
                        MsgBox.Show("交易失败 代码: " + outType + "原因：" + hostMessage, RetailGlobal.AppTitle);
                    }
                    break;
                case "14":
                    if (outType == "00")
                    {
                        payAmount = Math.Round(Convert.ToDecimal(hostAmount) / 100, 2);
                        // The memo layout, trace/reference, matches what the refund path for
                        // interface "14" reads back.
                        resultMemo = traceNo + "/" + RRN;
                        bank.Card_no = cardNo;
                        bank.Pay_way = "CRD";
                        bank.Pay_amount = payAmount;
                        bank.Memo = resultMemo;
                        bank.Coin_no = "RMB";
                        bank.Coint_rate = 1;
                        ib_print = true;
                    }
                    break;
                case "27":
                    // Interface "27" builds and sends its request inside the result step. The
                    // register and cashier numbers are padded to 8 characters.
                    posId = as_cashno.Trim() + this.Space(8 - as_cashno.Trim().Length);
                    operId = as_cashierno.Trim() + this.Space(8 - as_cashierno.Trim().Length);
                    string lrc = "";//3位校验码
                    Random lrcRandom = new Random();
                    // The check code is three random digits. Next(9) returns 0 to 8, so a digit 9
                    // never appears.
                    while (lrc.Length < 3)
                    {
                        lrc = lrc + lrcRandom.Next(9).ToString();
                    }
                    switch (type)
                    {
                        // These types send the amount with blank original-transaction fields. Type
                        // "02" fills in the original date and trace instead.
                        case "00":
                        case "05":
                        case "03":
                        case "06":
                            errInfo = posId + operId + type + pay_amount.PadLeft(12, '0') + this.Space(8) + this.Space(12) + this.Space(6) + lrc;
                            break;
                        case "02":
                            errInfo = posId + operId + type + pay_amount.PadLeft(12, '0') + operDate + this.Space(12) + oldTraceNo + lrc;
                            break;
                    }
                    outBuffer = new StringBuilder(termarea);
                    inBuffer = new StringBuilder(errInfo);
                    bankall(inBuffer, outBuffer);
                    errInfo = inBuffer.ToString();
                    termarea = outBuffer.ToString();
                    // The reply holds the code at 0-1, card 6-24, trace 26-31 and amount 32-43.
                    outType = termarea.Substring(0, 2);
                    hostAmount = termarea.Substring(32, 12);
                    traceNo = termarea.Substring(26, 6);
                    cardNo = termarea.Substring(6, 19);
                    try
                    {
                        if (File.Exists(Application.StartupPath + "\\returnbank11.txt"))
                            File.Delete(Application.StartupPath + "\\returnbankpf11.txt");
                        else
                            File.WriteAllText(Application.StartupPath + "\\returnbankpf.txt", termarea + "商务银行测试日志");
                    }
                    catch (Exception ex)
                    {
                        Logger.Error(ex);
                    }
                    if (outType == "00")
                    {
                        bank.Card_no = cardNo;
                        bank.Memo = traceNo;
                        bank.Pay_way = "CRD";
                        // On success the amount recorded is the amount requested, not the reply
                        // amount. The memo is the trace alone, and ib_print stays false.
                        bank.Pay_amount = dec_diff_pay;
                        ib_sign_in = true;
                    }
                    break;
                case "29":
                    // The register and cashier numbers are padded to 10 characters. Each run of
                    // spaces fills one fixed-width field of this interface's request layout.
                    posId = as_cashno.Trim() + this.Space(10 - as_cashno.Trim().Length);
                    operId = as_cashierno.Trim() + this.Space(10 - as_cashierno.Trim().Length);
                    switch (type)
                    {
                        //消费
                        case "01":
                            errInfo = type + pay_amount.PadLeft(12, '0') + posId + operId + this.Space(1) + this.Space(76)
                                + this.Space(37) + this.Space(104) + this.Space(3) + this.Space(20) + this.Space(30);
                            break;
                        //交易查询
                        case "30":
                            errInfo = type + pay_amount.PadLeft(12, '0') + posId + operId + this.Space(1) + this.Space(76)
                                + this.Space(20) + this.Space(30);
                            break;
                        case "31":
                            errInfo = type + posId + operId + this.Space(1) + this.Space(76) + this.Space(20) + this.Space(30);
                            break;
                        case "03":
                            errInfo = type + posId + operId + this.Space(1) + this.Space(76) + this.Space(37) + this.Space(104)
                                + this.Space(3) + this.Space(20) + this.Space(30);
                            break;
                        case "12":
                            errInfo = type + "000000000000000000" + posId + operId + this.Space(15) + this.Space(6) + this.Space(8) + "H"
                                + this.Space(76) + this.Space(37) + this.Space(104) + this.Space(2) + this.Space(15) + this.Space(6)
                                + this.Space(3) + this.Space(20) + this.Space(30) + this.Space(15) + this.Space(6) + this.Space(6) + this.Space(12);
                            break;
                        case "14":
                            errInfo = type + posId + operId + this.Space(1) + this.Space(76) + this.Space(3) + this.Space(20) + this.Space(30);
                            break;
                        case "pz":
                            // This variant sends code "12" with the receipt number cut to 6
                            // characters.
                            if (refno.Length > 6)
                                refno = refno.Substring(0, 6);
                            errInfo = "12" + refno + posId + operId + this.Space(15) + this.Space(1) + this.Space(76)
                                + this.Space(3) + this.Space(20) + this.Space(30);
                            break;
                        //撤销 退货
                        case "02":
                        case "09":
                            // The amount is rebuilt from the refund amount here, so types "02" and
                            // "09" work even when the refund branch above did not run.
                            pay_amount = Convert.ToInt32(Math.Abs(dec_diff_pay) * 100).ToString().PadLeft(12, '0');
                            if (RetailGlobal.SelectRet == "CX")
                            {
                                // In void mode the original trace is cut to 6 characters and sent
                                // together with the reference read from the memo.
                                if (oldTraceNo.Length > 6)
                                    oldTraceNo = oldTraceNo.Substring(0, 6);
                                errInfo = type + pay_amount + oldTraceNo + posId + operId + refNumber + this.Space(1) + this.Space(76)
                                    + this.Space(37) + this.Space(104) + this.Space(2) + this.Space(15) + this.Space(3)
                                    + this.Space(20) + this.Space(30);
                            }
                            else if (RetailGlobal.SelectRet == "RET")
                            {
                                // Return mode also sends the original date and time. The time is
                                // formatted as HHmmss, so 9:05:07 becomes 090507. In any other
                                // mode the request is empty.
                                DateTime operTime = Convert.ToDateTime(operDateText);
                                string operTimeText = operTime.Hour.ToString().PadLeft(2, '0') + operTime.Minute.ToString().PadLeft(2, '0') + operTime.Second.ToString().PadLeft(2, '0');
                                errInfo = type + pay_amount + oldTraceNo + posId + operId + refNumber + this.Space(9) + operDate
                                    + this.Space(1) + this.Space(76) + this.Space(37) + this.Space(104) + this.Space(2)
                                    + this.Space(15) + this.Space(3) + this.Space(20) + this.Space(30) + operTimeText;
                            }
                            else
                            {
                                errInfo = "";
                            }
                            break;
                    }
                    inBuffer = new StringBuilder(errInfo);
                    outBuffer = new StringBuilder(termarea);
                    // Only one leftover file is removed: receipt.txt if it exists, otherwise
                    // transtotal.txt.
                    if (File.Exists(Application.StartupPath + "\\bank\\receipt.txt"))
                        File.Delete(Application.StartupPath + "\\bank\\receipt.txt");
                    else if (File.Exists(Application.StartupPath + "\\bank\\transtotal.txt"))
                        File.Delete(Application.StartupPath + "\\bank\\transtotal.txt");
                    CardTrans(inBuffer, outBuffer);
                    errInfo = inBuffer.ToString();
                    termarea = outBuffer.ToString();
                    try
                    {
                        if (type == "01")
                        {
                            if (File.Exists(Application.StartupPath + "\\return123.txt"))
                                File.Delete(Application.StartupPath + "\\return123.txt");
                            else
                                File.WriteAllText(Application.StartupPath + "\\return123.txt", termarea);
                        }
                    }
                    catch (Exception ex)
                    {
                        Logger.Error(ex);
                    }
                    // Each field is read only when the reply is long enough. A short reply leaves
                    // outType empty, and the call is then treated as failed.
                    if (termarea.Length > 6)
                        outType = termarea.Substring(0, 6);
                    if (termarea.Length > 47)
                        traceNo = termarea.Substring(42, 6);
                    if (termarea.Length > 79)
                        cardNo = termarea.Substring(60, 19);
                    if (termarea.Length > 97)
                        refNumber = termarea.Substring(85, 12);
                    // The memo is stored as trace/reference, the layout the refund path for
                    // interface "29" splits again. The amount recorded is the amount requested.
                    if (outType == "000000")
                    {
                        bank.Card_no = cardNo.Trim();
                        bank.Pay_way = "CRD";
                        bank.Memo = traceNo + "/" + refNumber;
                        bank.Pay_amount = dec_diff_pay;
                        bank.Coint_rate = 1;
                        ib_sign_in = true;
                        ib_print = true;
                    }
                    break;
                case "31":
                    string bankRequest = "";
                    // This interface gets its own 1024-space reply buffer, so the shared termarea
                    // is not reused.
                    outBuffer = new StringBuilder(Space(1024));
                    posId = as_cashno.Trim() + this.Space(8 - as_cashno.Trim().Length);
                    operId = as_cashierno.Trim() + this.Space(8 - as_cashierno.Trim().Length);
                    string lrcCode = "";//3位校验码
                    Random codeRandom = new Random();
                    while (lrcCode.Length < 3)
                    {
                        lrcCode = lrcCode + codeRandom.Next(9).ToString();
                    }
                    // The request fields are gathered in DDBankInParms and joined in a fixed order
                    // after the switch.
                    DDBankInParms inParms = new DDBankInParms();
                    switch (type)
                    {
                        case "00":
                            inParms.posid = posId;
                            inParms.operid = operId;
                            inParms.trans = type;
                            inParms.amount = pay_amount.PadLeft(12, '0');
                            inParms.lrc = lrcCode;
                            inParms.old_date = Space(8);
                            inParms.old_reference = Space(12);
                            inParms.old_trace = Space(6);
                            inParms.trk2 = Space(37);
                            inParms.trk3 = Space(104);
                            break;
                        case "01":
                        case "02":
                            // Void mode sends the original trace, cut to 6 characters. Return mode
                            // sends the original date as yyyyMMdd and the number typed into the
                            // refund dialog, cut to 12 characters, as the original reference.
                            if (RetailGlobal.SelectRet == "CX")
                            {
                                if (oldTraceNo.Length > 6)
                                    oldTraceNo = oldTraceNo.Substring(0, 6);
                                inParms.posid = posId;
                                inParms.operid = operId;
                                inParms.trans = type;
                                inParms.amount = pay_amount.PadLeft(12, '0');
                                inParms.lrc = lrcCode;
                                inParms.old_date = Space(8);
                                inParms.old_reference = Space(12);
                                inParms.old_trace = oldTraceNo;
                                inParms.trk2 = Space(37);
                                inParms.trk3 = Space(104);
                            }
                            else if (RetailGlobal.SelectRet == "RET")
                            {
                                if (oldReference.Length > 12)
                                    oldReference = oldReference.Substring(0, 12);
                                string oldDate = operDateTime.Year.ToString() + operDateTime.Month.ToString().PadLeft(2, '0') + operDateTime.Day.ToString().PadLeft(2, '0');
                                inParms.posid = posId;
                                inParms.operid = operId;
                                inParms.trans = type;
                                inParms.amount = pay_amount.PadLeft(12, '0');
                                inParms.lrc = lrcCode;
                                inParms.old_date = oldDate;
                                inParms.old_reference = oldReference;
                                inParms.old_trace = Space(6);
                                inParms.trk2 = Space(37);
                                inParms.trk3 = Space(104);
                            }
                            break;
                        // Type "04" sends a blank amount and six zeros as the trace. Types "03",
                        // "05" and "06" send every original-transaction field blank.
                        case "04":
                            inParms.posid = posId;
                            inParms.operid = operId;
                            inParms.trans = type;
                            inParms.amount = Space(12);
                            inParms.lrc = lrcCode;
                            inParms.old_date = Space(8);
                            inParms.old_reference = Space(12);
                            inParms.old_trace = "000000";
                            inParms.trk2 = Space(37);
                            inParms.trk3 = Space(104);
                            break;
                        case "03":
                        case "05":
                        case "06":
                            inParms.posid = posId;
                            inParms.operid = operId;
                            inParms.trans = type;
                            inParms.amount = Space(12);
                            inParms.lrc = lrcCode;
                            inParms.old_date = Space(8);
                            inParms.old_reference = Space(12);
                            inParms.old_trace = Space(6);
                            inParms.trk2 = Space(37);
                            inParms.trk3 = Space(104);
                            break;
                    }
                    // The old receipt file is removed before the call, so the one printed
                    // afterwards belongs to this transaction.
                    if (File.Exists(Application.StartupPath + "\\P_TackSingle.txt"))
                        File.Delete(Application.StartupPath + "\\P_TackSingle.txt");
                    // The field order here is the request layout the interface expects: register,
                    // cashier, type, amount, original date, reference, trace, two track fields,
                    // then the check code.
                    bankRequest = inParms.posid + inParms.operid + inParms.trans + inParms.amount + inParms.old_date
                        + inParms.old_reference + inParms.old_trace + inParms.trk2 + inParms.trk3 + inParms.lrc;
                    try
                    {
                        // A readable summary of the request is written to a text file in the
                        // application folder. Failures are logged and do not stop the payment.
                        string paramFile = Application.StartupPath + "\\传入的参数.txt";
                        if (File.Exists(paramFile))
                            File.Delete(paramFile);
                        File.WriteAllText(paramFile, "收银台:" + inParms.posid + "收银员:" + inParms.operid + ",交易类型:" + inParms.trans
                            + ",金额:" + inParms.amount + ",3位校验码:" + inParms.lrc);
                    }
                    catch (Exception ex)
                    {
                        Logger.Error(ex);
                    }
                    // The raw reply is also saved to a text file for inspection. Write errors are
                    // only logged.
                    BankTrans(bankRequest, outBuffer);
                    try
                    {
                        string resultFile = Application.StartupPath + "\\返回的参数.txt";
                        if (File.Exists(resultFile))
                            File.Delete(resultFile);
                        File.WriteAllText(resultFile, outBuffer.ToString());
                    }
                    catch (Exception ex)
                    {
                        Logger.Error(ex);
                    }
                    string response = outBuffer.ToString();
                    // Fields are read only when the reply reaches them: code 0-1, card 4-23, trace
                    // 28-33.
                    if (response.Length >= 2)
                        outType = response.Substring(0, 2);
                    if (response.Length >= 34)
                        traceNo = response.Substring(28, 6);
                    if (response.Length >= 24)
                        cardNo = response.Substring(4, 20);
                    if (outType == "00")
                    {
                        // On success the card number is trimmed, the memo holds the trace alone,
                        // and the amount recorded is the amount requested.
                        bank.Card_no = cardNo.Trim();
                        bank.Pay_way = "CRD";
                        bank.Memo = traceNo;
                        bank.Pay_amount = dec_diff_pay;
                        bank.Coint_rate = 1;
                        ib_sign_in = true;
                        ib_print = true;
                    }
                    break;
            }
            #endregion

            #region 打印银联小票
            string printFile = "";
            string printPath = "";
            switch (Bank.Bank_no)
            {
                // For interfaces "21" and "8" the receipt file is relative to the application
                // folder. The log line records whether it exists before printing.
                case "21":
                case "8":
                    printFile = "toprint.txt";
                    switch (type)
                    {
                        case "05":
                        case "08":
                        case "fd":
                        case "fp":
                        case "07":
                            RetailGlobal.Bll.WriteSysLog((File.Exists(printFile) ? "已" : "未") + "生成银联小票打印文件");
                            PrintBank(printFile, "");
                            break;
                        // A "ff" sign-in prints only on interface "8". On interface "21" it does
                        // not print.
                        case "ff":
                            if (Bank.Bank_no == "8")
                            {
                                RetailGlobal.Bll.WriteSysLog((File.Exists(printFile) ? "已" : "未") + "生成银联小票打印文件");
                                PrintBank(printFile, "");
                            }
                            break;
                    }
                    break;
                // After printing, the receipt file is deleted so the next transaction cannot print
                // it again. File.Delete does not throw when the file is already gone.
                case "9":
                    printFile = "toprint.txt";
                    switch (type)
                    {
                        case "C":
                        case "D":
                        case "R":
                        case "P":
                        case "Q":
                            PrintBank(printFile, "");
                            File.Delete(Application.StartupPath + "\\" + printFile);
                            break;
                    }
                    break;
                // Interface "10" prints only for type "03".
                case "10":
                    printFile = "print.txt";
                    if (type == "03")
                    {
                        PrintBank(printFile, "");
                        File.Delete(Application.StartupPath + "\\" + printFile);
                    }
                    break;
                // Refund-type requests on interface "11" print nothing. Other types print from a
                // fixed absolute path.
                case "11":
                    printFile = "C:\\bmp\\print.txt";
                    switch (type)
                    {
                        case "02":
                        case "18":
                        case "15":
                            break;
                        default:
                            if (RetailGlobal.IsUseYLK && Bank.Card_inter == "1" && Bank.Print_card == "1")
                                PrintBank(printFile, "PATH");
                            break;
                    }
                    break;
                // Interface "14" prints the receipt left in the lymis subfolder and then deletes
                // it.
                case "14":
                    printFile = "P_TackSingle.txt";
                    printPath = Application.StartupPath + "\\lymis\\" + printFile;
                    switch (type)
                    {
                        case "01":
                        case "02":
                        case "03":
                        case "52":
                        case "61":
                            PrintBank(printPath, "PATH");
                            File.Delete(Application.StartupPath + "\\lymis\\" + printFile);
                            break;
                    }
                    break;
                case "29":
                    // The receipt file is chosen first. If neither file exists, the path stays
                    // empty and PrintBank only logs that no file was produced.
                    if (File.Exists(Application.StartupPath + "\\bank\\receipt.txt"))
                        printPath = Application.StartupPath + "\\bank\\receipt.txt";
                    else if (File.Exists(Application.StartupPath + "\\bank\\transtotal.txt"))
                        printPath = Application.StartupPath + "\\bank\\transtotal.txt";
                    switch (type)
                    {
                        case "01":
                        case "02":
                        case "09":
                        case "12":
                        case "14":
                        case "pz":
                        case "30":
                        case "31":
                            PrintBank(printPath, "PATH");
                            if (File.Exists(Application.StartupPath + "\\bank\\receipt.txt"))
                                File.Delete(Application.StartupPath + "\\bank\\receipt.txt");
                            else if (File.Exists(Application.StartupPath + "\\bank\\transtotal.txt"))
                                File.Delete(Application.StartupPath + "\\bank\\transtotal.txt");
                            break;
                    }
                    break;
                // Interface "31" prints the receipt file its terminal wrote to the application
                // folder, then deletes it.
                case "31":
                    if (File.Exists(Application.StartupPath + "\\P_TackSingle.txt"))
                        printPath = Application.StartupPath + "\\P_TackSingle.txt";
                    switch (type)
                    {
                        case "00":
                        case "01":
                        case "02":
                        case "04":
                        case "05":
                        case "06":
                            PrintBank(printPath, "PATH");
                            if (File.Exists(Application.StartupPath + "\\P_TackSingle.txt"))
                                File.Delete(Application.StartupPath + "\\P_TackSingle.txt");
                            break;
                    }
                    break;
            }
            #endregion
            // A failed or unsupported request still returns a Bank, but with an empty card number
            // and zero amount unless a success branch filled them.
            return bank;
        }

        //MIS POS 银行卡付款方法
        protected Bank wf_mispos(decimal adec_sumcount, decimal adec_sumpay, string as_type, string as_refno, string as_cashno, string as_cashierno)
        {
            // A second payment entry point. Interface "28" goes through the ActiveX control on
            // FrmBankOcx, and every other interface goes through the string overload of bankall.
            // as_type "00" is a sale, "01" and "02" are void and refund, and the remaining types
            // are sign-ins or queries. The returned Bank follows the same rules as in
            // wf_use_bankcard.
            Bank bank = new Bank();
            //配置
            decimal sumcount = adec_sumcount;
            string termarea = Space(1024);//字符空间
            string errInfo;
            //传参
            errInfo = "";
            decimal pay_amount = 0;
            //处理参数
            string type = as_type;
            //退货
            string refno = as_refno;

            // Numbers shorter than 8 characters are trimmed and padded to 8, longer ones are cut
            // to their first 8. The length test uses the untrimmed value, so surrounding spaces
            // count. For example, "123" becomes 123 followed by five spaces.
            string posId, operId; posId = as_cashno.Length < 8 ? as_cashno.Trim() + this.Space(8 - as_cashno.Trim().Length) : as_cashno.Substring(0, 8); //8为备传
            operId = as_cashierno.Length < 8 ? as_cashierno.Trim() + this.Space(8 - as_cashierno.Trim().Length) : as_cashierno.Substring(0, 8);
            Random ran = new Random();
            // A three-digit sequence from 100 to 998 ends every request built in this method.
            int RRN = ran.Next(100, 999);//金额类自增序号
            #region 公共
            ib_sign_in = false; //(控制签到执行有效性)
            ib_print = false; //(控制小票打印有效性) 
            bank.Card_no = "";
            bank.Pay_way = "CRD";
            bank.Pay_amount = 0;
            bank.Memo = ""; //max(50)
            bank.Coin_no = "RMB";
            bank.Coint_rate = 1; //退货 传正
            #endregion
            #region 卡号及金额处理
            decimal pay_count = adec_sumpay; //已付款金额
            decimal dec_diff_pay = sumcount - pay_count; //还需付款金额
            #endregion
            if (Bank.Bank_no != "28")
            {
                switch (type)
                {
                    #region 销售总额
                    // The amount is trimmed and confirmed exactly as in wf_use_bankcard, then sent
                    // as 12 digits in cents after the type code "00".
                    case "00": //销售总额
                        sumcount = adec_sumcount;
                        if (sumcount <= 0) return bank; //退出方法
                        if (!RetailGlobal.IsPayAsSaleTotalAmt)
                        {
                            if (RetailGlobal.PosDctMax == 0.1m)
                                sumcount = (sumcount * 100 - sumcount * 100 % 10) / 100;
                            if (RetailGlobal.PosDctMax == 0.01m)
                                sumcount = (sumcount * 100 - sumcount * 100 % 1) / 100;
                        }
                        pay_count = adec_sumpay;
                        dec_diff_pay = sumcount - pay_count;
                        FrmPayWay frmPayWay = new FrmPayWay("CRD", dec_diff_pay, false);
                        frmPayWay.ShowDialog();
                        dec_diff_pay = frmPayWay.ReturnMoney;
                        if (dec_diff_pay <= 0) return bank;
                        string saleAmount = Convert.ToInt32(dec_diff_pay * 100).ToString().PadLeft(12, '0');
                        errInfo = posId + operId + "00" + saleAmount + this.Space(26) + Convert.ToInt32(RRN).ToString();
                        break;
                    #endregion
                    #region 正常退货
                    // Type "01" is always treated as same-day, so it must refund the full original
                    // amount. Type "02" allows a partial refund up to the original amount.
                    case "01": //销售
                    case "02": //退货
                        bank.Sell_way = "B";
                        bank.Pay_way = "CRD";
                        bank.Card_no = "";
                        bank.Coin_no = "RMB";
                        bank.Coint_rate = 1; //退货 传正
                        bank.Pay_amount = 0;
                        bank.Memo = ""; //max(50)
                        sumcount = adec_sumcount;
                        pay_count = adec_sumpay;//已付款金额
                        dec_diff_pay = sumcount - pay_count;
                        FrmSysTranno frmsys = new FrmSysTranno(refno);
                        frmsys.ShowDialog();

                        // This local hides the No property inside the case block.
                        string No = frmsys.returnNO;
                        string memo = No + '%';
                        Dictionary<string, string> dt = RetailGlobal.Bll.GetFlowMoney(refno, memo);
                        if (dt == null) return bank;
                        int is_today = 0;
                        decimal rec_pay_amount = Convert.ToDecimal(dt["pay_amount"]);
                        if (as_type == "01")
                        {
                            is_today = 1;
                        }
                        if (rec_pay_amount >= Math.Abs(dec_diff_pay))
                        {
                            if ((is_today == 1) && (rec_pay_amount != Math.Abs(dec_diff_pay))) { MsgBox.Show("当天撤消银联卡付款，必须全退！"); return bank; }
                        }
                        else
                        {
                            MsgBox.Show("当前退货金额" + Math.Abs(dec_diff_pay).ToString("###,##0.00") + "大于原单号为" + refno + "]的小票对应CRD的付款金额" + rec_pay_amount.ToString("###,##0.00") + "，不能撤消银联卡付款！");
                            return bank;
                        }
                        // The stored memo must have the form trace/reference, which the success
                        // branch below writes. Type "01" sends the original trace, and type "02"
                        // sends the original date as yyyyMMdd with the reference.
                        string[] tempsec = dt["memo"].Split('/');
                        string oldTrace, oldRef;
                        if (tempsec.Length > 1)
                        {
                            oldTrace = tempsec[0];
                            oldRef = tempsec[1];
                        }
                        else
                        {
                            MsgBox.Show("系统流水号" + No + "有误！", RetailGlobal.AppTitle);
                            return bank;
                        }
                        DateTime dt1 = Convert.ToDateTime(dt["oper_date"]);
                        string cp = dt1.Year.ToString() + dt1.Month.ToString().PadLeft(2, '0') + dt1.Day.ToString().PadLeft(2, '0');
                        string voidAmount = Convert.ToInt32(Math.Abs(dec_diff_pay) * 100).ToString().PadLeft(12, '0');
                        switch (as_type)
                        {
                            case "01":
                                errInfo = posId + operId + "01" + voidAmount + this.Space(20) + oldTrace + Convert.ToInt32(RRN).ToString();
                                break;
                            case "02":
                                errInfo = posId + operId + "02" + voidAmount + cp + oldRef + this.Space(6) + Convert.ToInt32(RRN).ToString();
                                break;
                        }
                        break;
                    #endregion
                    #region 参数签到
                    // Sign-in and count-query types send twelve zeros as the amount and the fixed
                    // 26-space filler.
                    case "03": //参数签到
                    case "04": //签到
                        errInfo = posId + operId + type + "000000000000" + this.Space(26) + Convert.ToInt32(RRN).ToString();
                        break;
                    #endregion
                    #region 交易总笔数查询
                    case "05": //交易银联总笔数查询
                        errInfo = posId + operId + type + "000000000000" + Space(26) + Convert.ToInt32(RRN).ToString();
                        break;
                        #endregion
                }
            }
            if (Bank.Bank_no == "28")
            {
                // Each type calls one method on the form's control and keeps the string it
                // returns. The reply handling after the switch is shared by all types.
                FrmBankOcx frmbank = new FrmBankOcx();
                string astring = "";
                switch (type)
                {
                    case "00":
                        // The amount is taken from the default remainder, sum minus already paid,
                        // without the confirmation dialog used by other interfaces.
                        pay_amount = Convert.ToInt32(dec_diff_pay * 100);
                        string amount = pay_amount.ToString().PadLeft(12, '0');
                        astring = frmbank.axCallanexcomocx11.SaleTranRequest(amount);
                        try
                        {
                            if (File.Exists(Application.StartupPath + "\\returnbankpf123.txt"))
                            {
                                File.Delete(Application.StartupPath + "\\returnbankpf123.txt");
                            }
                            else
                            {
                                File.WriteAllText(Application.StartupPath + "\\returnbankpf123.txt", astring + "浦发银行测试日志");
                            }
                        }
                        catch (Exception ex)
                        {
                            Logger.Error(ex);
                        }
                        break;
                    case "01":
                        bank.Sell_way = "B";
                        bank.Pay_way = "CRD";
                        bank.Card_no = "";
                        bank.Coin_no = "RMB";
                        bank.Coint_rate = 1; //退货 传正
                        bank.Pay_amount = 0;
                        bank.Memo = ""; //max(50)
                        sumcount = adec_sumcount;
                        pay_count = adec_sumpay;//已付款金额
                        dec_diff_pay = sumcount - pay_count;
                        FrmSysTranno frmsys = new FrmSysTranno(refno);
                        frmsys.ShowDialog();

                        string No = frmsys.returnNO;
                        string memo = No + '%';

                        Dictionary<string, string> dt = RetailGlobal.Bll.GetFlowMoney(refno, memo);
                        if (dt == null) return bank;
                        // An empty memo means the original payment has no usable reference, so the
                        // void is refused.
                        if (dt["memo"].ToString().Length <= 0)
                        {
                            MsgBox.Show("系统流水号" + No + "有误！", RetailGlobal.AppTitle);
                            return bank;
                        }
                        int is_today;
                        is_today = 0;
                        decimal rec_pay_amount;// 抵值
                        rec_pay_amount = Convert.ToDecimal(dt["pay_amount"]);
                        DateTime dt1 = Convert.ToDateTime(dt["oper_date"]);
                        DateTime dt2 = DateTime.Now.Date;
                        string cp = dt1.Year.ToString() + dt1.Month.ToString().PadLeft(2, '0') + dt1.Day.ToString().PadLeft(2, '0');
                        string cpt = dt2.Year.ToString() + dt2.Month.ToString().PadLeft(2, '0') + dt2.Day.ToString().PadLeft(2, '0');
                        if (cp == cpt)
                        {
                            is_today = 1;
                        }
                        if (rec_pay_amount >= Math.Abs(dec_diff_pay))
                        {
                            if ((is_today == 1) && (rec_pay_amount != Math.Abs(dec_diff_pay))) { MsgBox.Show("当天撤消银联卡付款，必须全退！"); return bank; }
                        }
                        else
                        {
                            MsgBox.Show("当前退货金额" + Math.Abs(dec_diff_pay).ToString("###,##0.00") + "大于原单号为" + refno + "]的小票对应CRD的付款金额" + rec_pay_amount.ToString("###,##0.00") + "，不能撤消银联卡付款！");
                            return bank;
                        }
                        // Only the first 6 characters of the stored memo are passed on as the
                        // original trace for the void.
                        string No_temp = dt["memo"].ToString();
                        if (No_temp.Length > 6 && No_temp.Length > 0)
                            No_temp = No_temp.Substring(0, 6);
                        astring = frmbank.axCallanexcomocx11.SaleTranVoid(No_temp);
                        break;
                    case "04":
                        astring = frmbank.axCallanexcomocx11.ReprintRequest();
                        break;
                    case "05":
                        astring = frmbank.axCallanexcomocx11.LogonRequest();
                        break;
                }
                // The first two characters of the reply are the result code, and "00" means
                // success.
                string astring_ReturnCode = astring.Substring(0, 2);
                string[] str_Status = astring.Split('|');
                string orgstatus = "";
                int i = 0;
                int K = str_Status.Length;
                // The reply is split on '|', blank fields are dropped and the rest trimmed and
                // re-joined with commas. For example, "00|  |123|" becomes the list 00, 123. A
                // comma inside a field would split it further.
                for (; i < K; i++)
                {
                    if (str_Status[i].Trim() != "")
                    {
                        orgstatus = orgstatus + str_Status[i].ToString().Trim() + ",";
                    }
                }
                string[] status = orgstatus.Trim(',').Split(',');
                string rrn = "";
                string cardNo = "";
                string memo123 = "";
                string authCode = "";
                // Card number and reference are taken only when at least 13 non-blank fields
                // remain. Otherwise they stay empty.
                if (status.Length >= 13)
                {
                    cardNo = status[5];
                    rrn = status[7];
                    authCode = status[8];
                }
                if (astring_ReturnCode == "00")
                {
                    // A successful "05" on this interface is what sets is_success.
                    if (type == "05")
                    {
                        is_success = true;
                    }
                    memo123 = rrn;
                    bank.Card_no = cardNo;
                    bank.Pay_way = "CRD";
                    bank.Pay_amount = dec_diff_pay;
                    bank.Memo = memo123;
                    bank.Coin_no = "RMB";
                    bank.Coint_rate = 1; //退货 传正
                    // Only a sale confirms to the cashier and enables receipt printing.
                    if (type == "00")
                    {
                        MessageBox.Show("银联卡付款成功!消费金额:" + bank.Pay_amount + ",卡号：" + bank.Card_no + ",凭证号:" + bank.Memo, "提示");

                        ib_print = true;
                    }
                }
            }
            else
            {
                StringBuilder termareaWp = new StringBuilder(termarea);
                // The request travels as a string, and the reply comes back in the 1024-space
                // buffer. The reply holds the code at 0-1, card 6-25, authorisation 26-31, amount
                // 32-43 and reference 123-134.
                bankall(errInfo, termareaWp);
                termarea = termareaWp.ToString();
                string astring_ReturnCode = termarea.Substring(0, 2);
                // The 12-digit amount in cents, which is used below as the paid amount.
                string amountCents = termarea.Substring(32, 12);
                string cardNo = termarea.Substring(6, 20);
                string authCode1 = termarea.Substring(26, 6);
                string refNo = termarea.Substring(123, 12);
                if (astring_ReturnCode == "00")
                {
                    decimal pulsAmount;
                    // Type "04" records no amount. Interface "15" also records 0 for type "05".
                    if (type != "04")
                    {
                        pulsAmount = Math.Round(Convert.ToDecimal(amountCents) / 100, 2);
                    }
                    else
                    {
                        pulsAmount = 0;
                    }
                    // The memo is authorisation/reference, and the refund path above reads back
                    // its two parts as the original trace and reference.
                    string memo = authCode1 + "/" + refNo;
                    bank.Card_no = cardNo;
                    bank.Pay_way = "CRD";
                    bank.Pay_amount = pulsAmount;
                    if (Bank.Bank_no == "15" && type == "05")
                    {
                        bank.Pay_amount = 0;
                    }
                    bank.Memo = memo;
                    bank.Coin_no = "RMB";
                    bank.Coint_rate = 1; //退货 传正
                    ib_print = true;
                    // Interface "15" prints its receipt from a fixed absolute path right after
                    // success.
                    if (Bank.Bank_no == "15")
                        PrintBank(@"c:\gmc\receipt.txt", "PATH");
                }
                else if (type != "00")
                {
                    // A failure on a non-sale type shows the code and the 40-character message
                    // from positions 44-83.
                    string msg_result = termarea.Substring(44, 40);
                    MsgBox.Show("交易失败 代码: " + astring_ReturnCode + " 原因：" + msg_result, RetailGlobal.AppTitle);
                }
            }
            return bank;
        }

        //处理字符串 返回指定长度
        protected static string SubChar(string[] strArray, int interceptCount)
        {
            // Joins whole strings while their total byte count under Encoding.Default stays within
            // interceptCount, and stops at the first string that would go over. No string is ever
            // split. For example, "ab", "cd", "ef" with a limit of 5 gives "abcd", since the
            // totals run 2, 4 and then 6. An empty array, or a first string over the limit,
            // returns an empty string.
            Int32 len = 0;
            StringBuilder sb = new StringBuilder();
            Int32 curlength = 1;
            for (int i = 0; i < strArray.Length; i++)
            {
                curlength = Encoding.Default.GetByteCount(strArray[i].ToString());
                len += curlength;
                if (len > interceptCount)
                {
                    break;
                }
                else
                {
                    sb.Append(strArray[i]);
                }
            }
            if (sb.Length > 0)
            {
                return sb.ToString();
            }
            else
            {
                return string.Empty;
            }
        }

        protected void bank2file(string as_temp, Boolean ab_Delete)
        {
            #region 参数和条件
            string lsextlogname;
            // Appends one line to bank2file.txt in the application folder.
            lsextlogname = System.IO.Path.Combine(System.Windows.Forms.Application.StartupPath, "bank2file.txt");
            #endregion
            #region 生成打印文件
            //新建并清空log日志记录文件
            if (!(File.Exists(lsextlogname) == false || ab_Delete == false))
            {
                // The condition reduces to: the file exists and ab_Delete is true. Only then is
                // the file deleted first, which makes this line the file's first.
                File.Delete(lsextlogname);
            }
            //　写入数据
            using (FileStream fs = new FileStream(lsextlogname, FileMode.Append, FileAccess.Write))
            {
                StreamWriter sw = new StreamWriter(fs, System.Text.Encoding.Default);
                sw.WriteLine(as_temp);
                sw.Close(); fs.Close();
            }
            #endregion
        }

        //选择银联功能方法
        protected void SelectUnionPayFunc(ref string funcName, ref string argument)
        {
            // The text the dialog returns is split on '/' with empty parts removed. The first part
            // becomes funcName and the second, if present, becomes argument, so "X/12" gives X and
            // 12. Extra parts are ignored, and an empty selection leaves both ref arguments
            // unchanged.
            FrmBank frmBank = new FrmBank();
            frmBank.ShowDialog();
            string[] detail = frmBank.SelectedFuncName.Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
            if (detail != null)
            {
                if (detail.Length > 0)
                {
                    funcName = detail[0];
                    if (detail.Length > 1)
                    {
                        argument = detail[1];
                    }
                }
            }
        }
    }
}
