/*
 * Drives a bank card terminal through an external program. Each operation builds one
 * space-separated request line, runs BANKMIS.EXE with it in C:\bmp\, waits for the program to exit
 * and parses the fixed-width reply it leaves in PFACE.TXT. All three public entry points go
 * through BocMisPos with a two-digit type: "00" for a sale, "20" for a void, and "31", "92" or
 * "84" from the menu. BocMisPos always returns a Bank record, which stays blank (empty card
 * number, zero amount) unless the reply code is "00". The inherited ib_sign_in and ib_print flags
 * are cleared on every call, and ib_print is set only on success.
 */
using dotNetPOS.Libraries.BLL;
using dotNetPOS.Libraries.Common;
using dotNetPOS.Libraries.Models;
using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;

namespace dotNetPOS.Libraries.UnionPay.BankPay
{
    public class Bank04 : UnionPayBase,IUnionPay
    {
        #region 新加

        /// <summary>
        /// 营业员签到
        /// </summary>
        /// <param name="cashNo"></param>
        /// <param name="cashierNo"></param>
        /// <param name="flowNo"></param>
        public void SelectBankFunc(string cashNo, string cashierNo, string flowNo)
        {
            // The menu choice comes back through strSelect. Choices "1" and "5" do nothing for
            // this terminal, and the others send a request with no amount.
            string strSelect=string.Empty;
            string strMemo = string.Empty;
            SelectUnionPayFunc(ref strSelect, ref strMemo);
            switch (strSelect)
            {
                case "1":         //签到
                    break;
                case "2":       //重打印
                    // Menu operations pass zero amounts, so the request's amount field is twelve
                    // zeros. flowNo goes in as refNo, but these types do not put it in the request
                    // line.
                    BocMisPos(0, 0, "31", flowNo,cashNo, cashierNo);
                    break;
                case "3":       //结算
                    BocMisPos(0, 0, "92", flowNo,cashNo, cashierNo);
                    break;
                case "4":      //银行签退
                    BocMisPos(0, 0, "84", flowNo,cashNo, cashierNo);
                    //签退并不打印，故没有打印按钮
                    break;
                case "5":       //上下翻
                    break;
            }
        }

        /// <summary>
        /// 银行卡付款【实时联机产生】
        /// </summary>
        /// <param name="sumCount"></param>
        /// <param name="sumPay"></param>
        /// <param name="cashNo"></param>
        /// <param name="cashierNo"></param>
        /// <returns>Bank对象：卡号、实际付款金额（为负值）、备注，用于小票打印，或者返回错误（报错并返回Bank对象中卡号为 空）</returns>
        public Bank SelectCardPay(decimal sumCount, decimal sumPay, string cashNo, string cashierNo, string flowNo
            , string sellWay)
        {
            // A sale sends no reference number. The charged amount is confirmed in a dialog inside
            // BocMisPos, so sumCount and sumPay only give its starting value.
            Bank b = BocMisPos(sumCount, sumPay, "00", "", cashNo, cashierNo);
            return b;
        }
        /// <summary>
        /// 银行卡撤款【实时联机产生】
        /// </summary>
        /// <param name="sumCount"></param>
        /// <param name="sumPay"></param>
        /// <param name="cashNo"></param>
        /// <param name="cashierNo"></param>
        /// <returns>Bank对象：卡号、实际付款金额（为负值）、备注，用于小票打印，或者返回错误（报错并返回Bank对象中卡号为 空）</returns>
        public Bank SelectCardRET(decimal sumCount, decimal sumPay, string cashNo, string cashierNo, string flowNo
            ,string sellWay)
        {
            // A void passes flowNo, the original receipt number, which BocMisPos uses to look up
            // the original card payment before anything is sent.
            Bank b = BocMisPos(sumCount, sumPay, "20", flowNo, cashNo, cashierNo);
            return b;
        }
        #endregion
        /// <summary>
        /// Builds the request for one transaction type, runs the terminal program and turns its
        /// reply into a Bank record. sumCount is the sale total and sumPay is what is already paid,
        /// so their difference is the amount still owed; for a void it is the refund, taken as an
        /// absolute value. Unknown types, cancelled dialogs and failed checks return the blank
        /// record before anything is sent.
        /// </summary>
        private Bank BocMisPos(decimal sumCount, decimal sumPay, string type, string refNo, string cashNo, string cashierNo)
        {
            Bank bankTemp = new Bank();
            string sysRefNo;
            decimal m_Amt = sumCount;
            string m_Ref = refNo;
            string strSend = type;
            string strBufin = "";
            string strReceive = Space(1024);
            string strD = cashNo;
            string strP = cashierNo;
            // Both inherited flags start false, so a failure leaves them false for the caller.
            ib_sign_in = false;
            ib_print = false;

            //清空信息
            bankTemp.Card_no = "";
            // These blanks are what every early return hands back, and a caller can tell a failure
            // by the empty Card_no.
            bankTemp.Pay_way = "CRD";
            bankTemp.Pay_amount = 0;
            bankTemp.Memo = "";
            bankTemp.Coin_no = "RMB";
            bankTemp.Coint_rate = 1;

            decimal sumPayBank = sumPay;
            decimal ret = m_Amt - sumPayBank;
            switch (strSend)
            {
                case "00":
                    // A zero or negative total means there is nothing to charge, so nothing is
                    // sent.
                    if (sumCount <= 0) return bankTemp;

                    // When payment need not match the sale total, the total is first cut down to
                    // the configured precision.
                    if (!RetailGlobal.IsPayAsSaleTotalAmt)
                    {
                        if (RetailGlobal.PosDctMax == 0.1M)
                        {
                            // Truncates to the tenth: for 12.34, 1234 - 4 = 1230, which gives
                            // 12.30.
                            sumCount = (sumCount * 100 - (sumCount * 100) % 10) / 100;
                        }
                        if (RetailGlobal.PosDctMax == 0.01M)
                        {
                            // Keeps whole fen: 12.34 stays 12.34.
                            sumCount = (sumCount * 100 - (sumCount * 100) % 1) / 100;
                        }
                        if (RetailGlobal.PosDctMax == 0.5M)
                        {
                            decimal d = sumCount;
                            sumCount = d;
                        }
                        if (RetailGlobal.PosDctMax == 0.05M)
                        {
                            decimal d = sumCount;
                            sumCount = d;
                        }
                    }

                    sumPayBank = sumPay;
                    ret = sumCount - sumPayBank;
                    // The dialog opens with the outstanding amount (12.30 - 0 = 12.30 if nothing
                    // was paid yet). ReturnMoney is the amount the cashier confirms, and zero or
                    // less ends the sale without sending anything.
                    FrmPayWay frmPayWay = new FrmPayWay("CRD", ret, false);
                    frmPayWay.ShowDialog();
                    ret = frmPayWay.ReturnMoney;
                    if (ret <= 0) return bankTemp;

                    // The amount goes in whole cents, left-padded to 12 digits: 12.30 becomes 1230
                    // and then 000000001230.
                    Int32 i32Ret = Convert.ToInt32(ret * 100);

                    string strReid = i32Ret.ToString().PadLeft(12, '0');
                    // The cash number is padded to six characters, then a space, then the cashier
                    // number padded to six, then the type and amount. For cash "01", cashier
                    // "1001" and 12.30 the line is "01     1001   00 000000001230".
                    strBufin = strD
                     + Space(6 - strD.Trim().Length)
                    + " " + strP + Space(6 - strP.Trim().Length)
                    + " 00 " + strReid;
                    break;
                case "20":      //撤消交易
                    // Sell_way "B" marks the record as a return; the other fields get the same
                    // blanks as above.
                    bankTemp.Sell_way = "B";
                    bankTemp.Pay_way = "CRD";
                    bankTemp.Card_no = "";
                    bankTemp.Coin_no = "RMB";
                    bankTemp.Coint_rate = 1;
                    bankTemp.Pay_amount = 0;
                    bankTemp.Memo = "";

                    m_Amt = sumCount;
                    sumPayBank = sumPay;
                    ret = m_Amt - sumPayBank;
                    // The cashier enters the system reference number of the original payment. With
                    // '%' appended, it is passed along with refNo to GetFlowMoney, which returns
                    // pay_amount, oper_date and memo for the original payment, or null, in which
                    // case the blank record is returned.
                    FrmSysTranno frmSysTranno = new FrmSysTranno(refNo);
                    frmSysTranno.ShowDialog();
                    sysRefNo = frmSysTranno.returnNO;
                    m_Ref = sysRefNo + '%';

                    int intCount = 0;
                    System.Collections.Generic.Dictionary<string, string> d2 = RetailGlobal.Bll.GetFlowMoney(refNo, m_Ref);
                    if (d2 == null)
                    {
                        return bankTemp;
                    }
                    decimal moneyTemp = Convert.ToDecimal(d2["pay_amount"]);
                    DateTime dtmOperTime = Convert.ToDateTime(d2["oper_date"]);
                    DateTime dtmNow = DateTime.Now;
                    DateTime dtmAmt = dtmNow.Date;
                    DateTime dtmAmt1 = dtmOperTime.Date;
                    // Only calendar dates are compared, so a payment from 23:59 yesterday is one
                    // day old and one from this morning is zero days old.
                    TimeSpan dtSpan = dtmAmt - dtmAmt1;

                    int iNum = dtSpan.Days;
                    // intCount becomes 1 only for a payment made today.
                    if (iNum >= 0 && iNum < 1)
                    {

                        intCount = 1;
                    }
                    // The refund may never exceed the original card payment, and on the same day
                    // it must equal it. For an original 50.00, a 30.00 refund is rejected today
                    // but accepted for an older payment, and 60.00 is rejected either way.
                    if (moneyTemp >= Math.Abs(ret))
                    {
                        if (intCount == 1)
                        {
                            if (moneyTemp != Math.Abs(ret))
                            {

                                MsgBox.Show("当天撤消银联卡付款，必须全退！");
                                return bankTemp;
                            }
                        }
                    }
                    else
                    {
                        MsgBox.Show("当前退货金额" + Math.Abs(ret).ToString("###,##0.00") + "大于原单号为" + refNo + "]的小票对应CRD的付款金额" + moneyTemp.ToString("###,##0.00") + "，不能撤消银联卡付款！");
                        return bankTemp;
                    }
                    string m_Strmemo = d2["memo"];
                    m_Strmemo = m_Strmemo.Trim().PadRight(8, '0');
                    // As in a sale, the void amount goes in whole cents left-padded to 12 digits;
                    // ret may be negative here, so its absolute value is sent.
                    string mBuffTmp = Convert.ToInt32(Math.Abs(ret) * 100).ToString().PadLeft(12, '0');
                    strBufin = strD
                      + Space(6 - strD.Trim().Length)
                    + " " + strP + Space(6 - strP.Trim().Length) + " 20 " + mBuffTmp;
                    break;
                case "84":
                case "31":
                case "92":
                    // Settlement, reprint and sign-off reuse the same layout with their own type
                    // code. The amount is sumCount - sumPay, which is zero when called from the
                    // menu.
                    strBufin = strD
                         + Space(6 - strD.Trim().Length)
                        + " " + strP + Space(6 - strP.Trim().Length) + " " + type + " "
                        + Convert.ToInt32(ret * 100).ToString().PadLeft(12, '0');
                    break;
                default:
                    // Any other type returns the blank record without starting the terminal
                    // program.
                    return bankTemp;
            }
            try
            {
                // The request line, followed by fixed text, is written to str_inbankgh123.txt
                // beside the application, replacing any earlier copy.
                if (File.Exists(Application.StartupPath + "\\str_inbankgh123.txt"))
                {
                    File.Delete(Application.StartupPath + "\\str_inbankgh123.txt");
                    File.WriteAllText(Application.StartupPath + "\\str_inbankgh123.txt", strBufin + "银行测试日志");
                }
                else
                {
                    File.WriteAllText(Application.StartupPath + "\\str_inbankgh123.txt", strBufin + "银行测试日志");
                }
                // BANKMIS.EXE runs from C:\bmp\ with the request as its command line. WaitForExit
                // blocks the calling thread until the terminal program finishes.
                ProcessStartInfo start = new ProcessStartInfo();
                start.FileName = "BANKMIS.EXE";
                start.Arguments = strBufin;
                start.WorkingDirectory = "C:\\bmp\\";
                // A reply left by an earlier transaction must not be read as this one's.
                File.Delete("C:\\bmp\\PFACE.TXT");
                Process p = Process.Start(start);
                p.WaitForExit();
            }
            catch (Exception e)
            {
                // If the program cannot be started, the error is logged and shown, and the blank
                // record is returned before any reply is read or any receipt printed.
                Logger.Error(e);
                MsgBox.Show("连接银联pos失败！", RetailGlobal.AppTitle);
                return bankTemp;
            }

            // A missing reply file, or one shorter than 86 characters, is read as blank fields, so
            // the transaction is reported as failed.
            strReceive = File.Exists("C:\\bmp\\PFACE.TXT") ? File.ReadAllText("C:\\bmp\\PFACE.TXT", System.Text.Encoding.Default) : "";
            strReceive = strReceive.PadRight(86);
            // The reply has fixed columns: 0-1 are the result code, 2-41 the message text, 42-61
            // the card number, 62-73 the amount in cents and 80-85 the field stored as Memo.
            // Columns 74-79 are not read.
            string rsult_code = strReceive.Substring(0, 2);
            string result_msg = strReceive.Substring(42, 20);
            string t_amt = strReceive.Substring(62, 12);
            string t_bank_ver = strReceive.Substring(80, 6);
            string t_msg = strReceive.Substring(2, 40);

            if (rsult_code == "00")
            {
                // The reply amount is in cents, so 000000001230 gives 12.30, the amount the
                // terminal reports, which is stored as Pay_amount.
                decimal t_amt2 = Math.Round((Convert.ToDecimal(t_amt) / 100), 2);
                string t_memo = t_bank_ver;
                bankTemp.Card_no = result_msg;  //szCardNO 
                bankTemp.Pay_way = "CRD";
                bankTemp.Pay_amount = t_amt2;
                bankTemp.Memo = t_memo;
                bankTemp.Coin_no = "RMB";
                bankTemp.Coint_rate = 1;
                if (strSend == "L")
                    ib_sign_in = true;
                ib_print = true;
            }
            else
            {
                // A failure shows the result code and reply columns 2-41, and the record stays
                // blank.
                if (strSend != "L")
                    MsgBox.Show("交易失败 代码: " + rsult_code + " 原因：" + t_msg, RetailGlobal.AppTitle);
            }
            // For a sale or void, the receipt is printed from C:\bmp\print.txt when card use is
            // enabled and both static Bank settings are "1". Settlement, reprint and sign-off skip
            // this step.
            switch (type)
            {
                case "84":
                case "31":
                case "92":
                    break;
                default:
                    String pstrPath = "C:\\bmp\\print.txt";
                    if (RetailGlobal.IsUseYLK && Bank.Card_inter == "1" && Bank.Print_card == "1")
                        PrintBank(pstrPath, "PATH");//签退不打印
                    break;
            }
            return bankTemp;
        }


    }
}
