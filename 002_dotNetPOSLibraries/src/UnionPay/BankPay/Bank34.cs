/*
 * Runs card transactions through the ALLINPAY MisPos objects: card sale, card refund, sign-in and
 * the terminal functions of types 7, 14 and 16. SelectBankFunc, SelectCardPay and SelectCardRET
 * each pass a transaction-type string to ALLINPAY. ALLINPAY fills a RequestData for that type,
 * calls TransProcess, reads the ResponseData and returns a Bank payment record. The inherited
 * flags ib_sign_in and ib_print are reset on every ALLINPAY call and set from the response, and
 * SelectBankFunc reads ib_sign_in after its call. Early exits and declined responses return the
 * Bank with Pay_amount 0.
 */
using System;
using System.IO;
using System.Windows.Forms;
using ALLINPAY;
using dotNetPOS.Libraries.BLL;
using dotNetPOS.Libraries.Common;

namespace dotNetPOS.Libraries.UnionPay.BankPay
{
    /// <summary>
    /// 通联刷卡
    /// </summary>
    public class Bank34 : UnionPayBase, IUnionPay
    {
        /// <summary>
        /// 写日志
        /// </summary>
        public static void WriteLog(string log)
        {
            // Every exception is swallowed, so a failed log write never interrupts a payment.
            try
            {
                // Appends to the file if it exists and creates it otherwise. Text is written as
                // UTF-8 with no newline or separator, so consecutive entries run together.
                var myFile = File.Exists(@"D:\" + "outPUT.txt") ? File.Open(@"D:\" + "outPUT.txt", FileMode.Append) : File.Create(@"D:\" + "outPUT.txt");
                var bytes = System.Text.Encoding.UTF8.GetBytes(log);
                myFile.Write(bytes, 0, bytes.Length);
                myFile.Flush();
                myFile.Close();
                myFile.Dispose();
            }
            catch (Exception)
            {
            }

        }
        /// <summary>
        /// select签到签退等
        /// </summary>
        /// <param name="cashNo"></param>
        /// <param name="cashierNo"></param>
        /// <param name="flowNo"></param>
        public void SelectBankFunc(string cashNo, string cashierNo, string flowNo)
        {
            // SelectUnionPayFunc fills keyNo and keyType through ref; only keyNo chooses the
            // action.
            string keyNo = string.Empty;
            string keyType = string.Empty;
            SelectUnionPayFunc(ref keyNo, ref keyType);

            // "1" signs in, "2" sends type 7, "3" sends type 14 and "4" sends type 16. "5" and any
            // other value do nothing.
            switch (keyNo)
            {
                case "1":
                    // The returned Bank is not used here; the outcome is judged only from
                    // ib_sign_in.
                    var de = ALLINPAY(0, 0, "1", flowNo, cashNo, cashierNo);
                    // ib_sign_in is reset at the start of ALLINPAY and set only after a type 1
                    // call returns 0 with RejCode "00".
                    if (ib_sign_in == true)
                    {
                        MsgBox.Show("签到成功。", "提示");
                    }
                    else
                    {
                        MsgBox.Show("签到失败", "提示");
                    }
                    break;
                case "2":
                    ALLINPAY(0, 0, "7", flowNo, cashNo, cashierNo);
                    break;
                case "3":
                    ALLINPAY(0, 0, "14", flowNo, cashNo, cashierNo);
                    break;
                case "4":
                    // Type 16 ignores the reference number, so an empty one is passed.
                    ALLINPAY(0, 0, "16", "", cashNo, cashierNo);
                    break;
                case "5":
                    break;
            }
        }
        /// <summary>
        /// 选择刷卡
        /// </summary>
        /// <param name="sumCount">应付金额</param>
        /// <param name="sumPay">已付金额</param>
        /// <param name="cashNo">机号</param>
        /// <param name="cashierNo">收银员</param>
        /// <param name="flowNo">流水</param>
        /// <param name="sellWay">销售方式</param>
        public Libraries.Models.Bank SelectCardPay(decimal sumCount, decimal sumPay, string cashNo, string cashierNo, string flowNo, string sellWay)
        {
            // A sale passes an empty reference; flowNo and sellWay are not used.
            WriteLog("开始调用销售：");
            return ALLINPAY(sumCount, sumPay, "2", "", cashNo, cashierNo);
        }
        /// <summary>
        /// 选择退货
        /// </summary>
        /// <param name="sumCount">应付金额</param>
        /// <param name="sumPay">已付金额</param>
        /// <param name="cashNo">机号</param>
        /// <param name="cashierNo">收银员</param>
        /// <param name="flowNo">流水</param>
        /// <param name="sellWay">销售方式</param>
        public Libraries.Models.Bank SelectCardRET(decimal sumCount, decimal sumPay, string cashNo, string cashierNo, string flowNo, string sellWay)
        {
            // flowNo is the original receipt number, which ALLINPAY uses to look up the card
            // payment being refunded.
            return ALLINPAY(sumCount, sumPay, "3", flowNo, cashNo, cashierNo);
        }

        /// <summary>
        /// Returns a Bank record filled from the terminal response. Amounts go to the terminal as
        /// 12-digit fen strings and come back in fen.
        /// </summary>
        public Libraries.Models.Bank ALLINPAY(decimal adec_sumcount, decimal adec_sumpay, string as_type, string as_refno, string as_cashno, string as_cashierno)
        {
            string ls_tracenum;//商户系统流水
            string ls_flownow;//流水号
            string ls_transtype;//交易码
            string ls_refno;//交易流水
            string ls_flowno = "";

            RequestData RD = new RequestDataClass();
            MisPos POS = new MisPosClass();
            ResponseData RSD = new ResponseDataClass();

            WriteLog("ALLINPAY：");

            Libraries.Models.Bank bank = new Libraries.Models.Bank();

            decimal ldec_sumcount = adec_sumcount;
            ls_refno = as_refno;
            ls_transtype = as_type;

            string picFileName = "";
            string ls_cashno, ls_cashierno;

            string ls_msg = Space(1024);
            // Trims and right-pads to 8 characters; longer values are not cut.
            ls_cashno = as_cashno.Trim().PadRight(8, ' ');
            ls_cashierno = as_cashierno.Trim().PadRight(8, ' ');

            // Clearing both flags first keeps a result from an earlier call from being read as
            // this call's result.
            ib_sign_in = false;
            ib_print = false;

            bank.Card_no = "";
            bank.Pay_way = "CRD";
            bank.Pay_amount = 0;
            bank.Memo = "";
            bank.Coin_no = "RMB";
            bank.Coint_rate = 1;

            long return_long = 0;

            DateTime ld_opedate = DateTime.Now;

            // Substring(10, 4) below needs a flow number of at least 14 characters, or it throws.
            ls_flownow = Gfunc.GetFlowNo();
            WriteLog("ls_flownow：" + ls_flownow);

            ls_tracenum = ld_opedate.Year + ld_opedate.Month.ToString().PadLeft(2, '0') +
                          ld_opedate.Day.ToString().PadLeft(2, '0');

            // Hour, minute and second are appended without padding, so 9:05:07 adds "957".
            ls_tracenum = ls_tracenum + ld_opedate.Hour + ld_opedate.Minute + ld_opedate.Second;

            ls_tracenum = ls_tracenum + ls_flownow.Substring(10, 4);
            WriteLog(ls_tracenum);
            string str_inbankgh;
            decimal ldec_paycount;
            decimal ldec_paycount1;
            decimal ldec_paycount2;
            decimal ldec_sumpayCount;

            switch (as_type)
            {
                case "2":
                    ldec_paycount = adec_sumcount;

                    // A zero or negative amount due returns the default Bank without contacting
                    // the terminal.
                    if (ldec_paycount <= 0)
                        return bank;

                    // Amount trimming by PosDctMax applies only when IsPayAsSaleTotalAmt is false.
                    if (RetailGlobal.IsPayAsSaleTotalAmt == false)
                    {
                        if (RetailGlobal.PosDctMax == 0.1M)
                        {
                            // With PosDctMax 0.1 the amount is cut down to whole yuan, not tenths:
                            // 123.45 gives 12345 - 45 = 12300, so 123.00. The 0.01 branch below
                            // keeps whole fen.
                            ldec_paycount = (ldec_paycount * 100 - ldec_paycount * 100 % 10) / 100;
                        }
                        // Subtracting the part below one fen truncates: 123.456 gives 12345.6 -
                        // 0.6 = 12345, so 123.45.
                        if (RetailGlobal.PosDctMax == 0.01M)
                        {
                            ldec_paycount = (ldec_paycount * 100 - ldec_paycount * 100 % 1) / 100;
                        }
                        if (RetailGlobal.PosDctMax == 0.05M)
                        {
                            ldec_paycount1 = ldec_paycount;
                            ldec_paycount = ldec_paycount1;
                        }
                        if (RetailGlobal.PosDctMax == 0.50M)
                        {
                            ldec_paycount2 = ldec_paycount;
                            ldec_paycount = ldec_paycount2;
                        }
                    }

                    ldec_sumpayCount = adec_sumpay;
                    // The amount already paid is subtracted after trimming: 123.45 due, PosDctMax
                    // 0.1 and 20 paid give 103.00.
                    ldec_paycount = ldec_paycount - ldec_sumpayCount;

                    // The cashier can change the amount in this dialog; its ReturnMoney replaces
                    // the computed value.
                    FrmPayWay frm = new FrmPayWay("CRD", ldec_paycount, false);
                    frm.ShowDialog();
                    ldec_paycount = frm.ReturnMoney;

                    if (ldec_paycount <= 0)
                        return bank;
                    // 103.00 becomes 10300 fen and then "000000010300".
                    int amountFen = Convert.ToInt32(ldec_paycount * 100);
                    str_inbankgh = amountFen.ToString().PadLeft(12, '0');


                    RD.PutValue("PosNumber", ls_cashno);
                    RD.PutValue("StoreNumber", RetailGlobal.BranchNo);
                    RD.PutValue("Operator", ls_cashierno);
                    RD.PutValue("TransType", "2");
                    RD.PutValue("CardType", "02");
                    RD.PutValue("Amount", str_inbankgh);

                    break;

                case "3":
                    // Sell_way "B" is set only on the refund path.
                    bank.Sell_way = "B";
                    bank.Pay_way = "CRD";
                    bank.Card_no = "";
                    bank.Coin_no = "RMB";
                    bank.Coint_rate = 1;
                    bank.Pay_amount = 0;
                    bank.Memo = "";

                    ldec_paycount = adec_sumcount;
                    ldec_sumpayCount = adec_sumpay;
                    ldec_paycount = ldec_paycount - ldec_sumpayCount;

                    // The dialog is opened with the original receipt number and returns the system
                    // number the cashier enters.
                    FrmSysTranno FrmSysTranno = new FrmSysTranno(ls_refno);
                    FrmSysTranno.ShowDialog();
                    string returnNO = FrmSysTranno.returnNO;

                    ls_flowno = returnNO + '%';

                    var query = RetailGlobal.Bll.GetFlowMoney(ls_refno, ls_flowno);
                    // If no payment matches the receipt and the entered number, the refund stops
                    // here.
                    if (query == null)
                        return bank;
                    int flag = 0;
                    decimal payAmount = Convert.ToDecimal(query["pay_amount"]);
                    DateTime operDate = Convert.ToDateTime(query["oper_date"]).Date;
                    DateTime currentDate = DateTime.Now.Date;
                    // A day difference of 0 means the original payment was made today.
                    int date = (currentDate - operDate).Days;
                    if ((date >= 0) && (date < 1))
                    {
                        flag = 1;
                    }

                    // A same-day refund must equal the original payment. On an earlier day a
                    // partial refund is allowed. For example, a 60 refund of a 100 payment is
                    // rejected today and accepted later; a refund above 100 is rejected on any
                    // day.
                    if (payAmount >= Math.Abs(ldec_paycount))
                    {
                        if (flag == 1 && payAmount != Math.Abs(ldec_paycount))
                        {
                            MsgBox.Show("当天撤消银联卡付款，必须全退！");
                            return bank;
                        }
                    }
                    else
                    {
                        MsgBox.Show("当前退货金额" + Math.Abs(ldec_paycount).ToString("###,##0.00") + "大于原单号为" + ls_refno + "]的小票对应CRD的付款金额" + payAmount.ToString("###,##0.00") + "，不能撤消银联卡付款！");
                        return bank;
                    }

                    // The memo is expected to hold "trace/host serial", the form written on a
                    // successful transaction.
                    string[] sArray = query["memo"].Split('/');
                    string trace_no;
                    string sysRef_no;
                    if (sArray.Length > 1)
                    {
                        trace_no = sArray[0];
                        sysRef_no = sArray[1];
                    }
                    else
                    {
                        System.Windows.Forms.MessageBox.Show("系统流水号有误！请重新输入！", RetailGlobal.AppTitle);
                        return bank;
                    }

                    // The original trace number is padded to 6 digits and the host serial number
                    // to 12.
                    ls_flownow = trace_no.Trim().PadLeft(6, '0');
                    sysRef_no = sysRef_no.Trim().PadLeft(12, '0');

                    // ldec_paycount is sumCount minus sumPay and may be negative on a return; the
                    // absolute value is sent so the padded amount string holds digits only.
                    ldec_paycount2 = Convert.ToInt32(Math.Abs(ldec_paycount) * 100);
                    str_inbankgh = ldec_paycount2.ToString().PadLeft(12, '0');

                    // MMdd of the original payment, sent only with a type 4 request.
                    string d = operDate.Month.ToString().PadLeft(2, '0') + operDate.Day.ToString().PadLeft(2, '0');

                    // A same-day refund is sent as type 3 with the original trace number. An
                    // earlier-day refund is sent as type 4 with the host serial number and the
                    // original date.
                    if (operDate == currentDate)
                    {
                        RD.PutValue("PosNumber", ls_cashno);
                        RD.PutValue("StoreNumber", RetailGlobal.BranchNo);
                        RD.PutValue("Operator", ls_cashierno);
                        RD.PutValue("TransType", "3");
                        RD.PutValue("CardType", "02");
                        RD.PutValue("Amount", str_inbankgh);
                        RD.PutValue("OldTraceNumber", ls_flownow);

                    }
                    else
                    {
                        RD.PutValue("PosNumber", ls_cashno);
                        RD.PutValue("StoreNumber", RetailGlobal.BranchNo);
                        RD.PutValue("Operator", ls_cashierno);
                        RD.PutValue("TransType", "4");
                        RD.PutValue("CardType", "02");
                        RD.PutValue("Amount", str_inbankgh);
                        RD.PutValue("HostSerialNumber", sysRef_no);
                        RD.PutValue("TransDate", d);
                    }

                    break;

                case "1":
                case "7":

                    // Types 1 and 7 send only the transaction type and card type.
                    RD.PutValue("TransType", as_type);
                    RD.PutValue("CardType", "02");
                    if (as_type == "1")
                    {
                        ib_sign_in = false;
                    }

                    break;

                case "16":
                    RD.PutValue("TransType", as_type);
                    RD.PutValue("CardType", "02");
                    break;
                case "14":
                    RD.PutValue("TransType", as_type);
                    RD.PutValue("CardType", "02");
                    RD.PutValue("PosNumber", ls_cashno);
                    RD.PutValue("StoreNumber", RetailGlobal.BranchNo);
                    RD.PutValue("Operator", ls_cashierno);

                    break;
                // Any other type returns the default Bank without contacting the terminal.
                default:
                    return bank;
            }

            try
            {
                // Deleting and then writing amounts to an overwrite. picFileName is still empty
                // here, so the file holds only the label text.
                if (File.Exists(Application.StartupPath + "\\str_inbankgh123.txt"))
                {
                    File.Delete(Application.StartupPath + "\\str_inbankgh123.txt");
                    File.WriteAllText(Application.StartupPath + "\\str_inbankgh123.txt", (picFileName + "银行测试日志"));
                }
                else
                {
                    File.WriteAllText(Application.StartupPath + "\\str_inbankgh123.txt", (picFileName + "银行测试日志"));
                }

                // print.txt is removed first, so a receipt file from an earlier call is not left
                // behind for the printing step.
                File.Delete(Application.StartupPath + "\\print.txt");
                // Any exception from TransProcess is reported as a connection failure and returns
                // the default Bank.
                return_long = POS.TransProcess(RD, RSD);//得到数据，并传到软件中 无纸小票 
                WriteLog("return_long:" + return_long);
            }
            catch (Exception)
            {
                MsgBox.Show("连接银联pos失败！");
                return bank;
            }

            // A nonzero return code ends the call and shows the code together with the terminal's
            // explanation.
            if (return_long != 0)
            {
                string str_return = RSD.GetValue("RejCodeExplain");
                MsgBox.Show("调用失败！错误代码：" + return_long + str_return);
                return bank;
            }

            string ls_rejcode = "";
            string ls_cardno = "";//卡号
            string ls_traceno = "";//系统流水号
            string ls_refno2 = "";//银行流水
            string ls_amount = "";//金额
            string ls_rejcodedetail = "";//应答详细附解释


            // Sign-in is marked successful when TransProcess returns 0 and RejCode is "00".
            if (ls_transtype == "1" && RSD.GetValue("RejCode") == "00")
            {
                ib_sign_in = true;
            }

            ls_rejcode = RSD.GetValue("RejCode");
            ls_cardno = RSD.GetValue("CardNumber");
            ls_traceno = RSD.GetValue("PosTraceNumber");
            ls_refno2 = RSD.GetValue("HostSerialNumber");
            ls_amount = RSD.GetValue("Amount");
            ls_rejcodedetail = RSD.GetValue("RejCodeExplain");
            // Only RejCode "00" fills the Bank; any other code leaves Pay_amount at 0.
            if (ls_rejcode == "00")
            {
                //银行的都是按分为单位 且是整数的 所以 还要转下
                if (ls_amount.Length == 0 || ls_amount == "")
                {
                    ls_amount = "0";
                }
                // The terminal reports fen, so "5000" becomes 50.00; an empty amount is treated as
                // 0.
                decimal d = Math.Round((Convert.ToDecimal(ls_amount) / 100), 2);
                // This "trace/host serial" memo is what the refund path splits on '/' to find the
                // original transaction.
                string old = ls_traceno + '/' + ls_refno2;
                {
                    bank.Card_no = ls_cardno;
                    bank.Pay_way = "CRD";
                    bank.Pay_amount = d;
                    bank.Memo = old;
                    bank.Coin_no = "RMB";
                    bank.Coint_rate = 1;
                    ib_print = true;
                }
            }
            else
            {
                // A declined sign-in shows no message here, because SelectBankFunc reports it from
                // ib_sign_in.
                if (!as_type.Equals("1"))
                    MsgBox.Show("交易失败 代码: " + ls_rejcode + " 原因：" + ls_rejcodedetail, RetailGlobal.AppTitle);
            }


            picFileName = "print.txt";
            // PrintBank is called for these types whatever the response code was; sign-in (type 1)
            // prints nothing.
            switch (as_type)//as_type 交易方式
            {
                case "2":
                case "3":
                case "4":
                case "7":
                case "14":
                case "16":
                    PrintBank(picFileName, "");
                    break;
            }

            return bank;
        }
    }
}
