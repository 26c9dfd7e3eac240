/*
 * Drives a card terminal through the CreditTransUMS export of hzmispos.dll. Each public IUnionPay
 * method maps a menu choice, a sale or a return onto a one-letter transaction type and hands it to
 * CreditTransUMSPos. That method builds a fixed-width request in a StringBuilder, lets the DLL
 * write its reply into the same buffer, splits the reply on the 0x1C separator and fills a Bank
 * record with card number, amount and memo. On a successful reply it sets the inherited ib_sign_in
 * and ib_print flags and writes umstoprint.txt in the application folder before PrintBank is
 * called. A return first looks up the original sale's amount, date and memo through
 * RetailGlobal.Bll, so the refund request can cite the original transaction.
 */
using System;
using System.Collections.Generic;
using System.Text;
using dotNetPOS.Libraries.Common;
using dotNetPOS.Libraries.Utils;
using System.Runtime.InteropServices;
using System.IO;
using dotNetPOS.Libraries.BLL;
using System.Windows.Forms;


namespace dotNetPOS.Libraries.UnionPay.BankPay
{
    public class Bank20 : UnionPayBase, IUnionPay
    {
        #region Dll Functiones
        /// <summary>
        /// CreditTransUMSPos passes the request in this buffer and reads the terminal's reply back
        /// from the same StringBuilder after the call.
        /// </summary>
        [DllImport("hzmispos.dll",EntryPoint="CreditTransUMS")]
        private static extern int CreditTransUMS(StringBuilder strdata);


        #endregion

        #region IUnionPay 成员

        /// <summary>
        /// 银联功能菜单
        /// </summary>
        /// <param name="cashNo">收银机号</param>
        /// <param name="cashierNo">收银员号</param>
        /// <param name="flowNo">流水号</param>
        public void SelectBankFunc(string cashNo, string cashierNo, string flowNo)
        {
            string actiontype = string.Empty;//操作类别
            string strflowno = string.Empty;//交易纪录
            SelectUnionPayFunc(ref actiontype, ref strflowno);

            // Action types "1" to "5" come from the menu; any other value, including the empty
            // default, falls through without contacting the terminal.
            switch (actiontype)
            {
                //sing in 签到
                case "1":
                    // Sign-in success is read from ib_sign_in, which CreditTransUMSPos clears on
                    // entry and sets only when the terminal answers "00" to type S; only then is
                    // the global IsSignin flag raised.
                    CreditTransUMSPos(0, 0, "S", "", cashNo, cashierNo); //签到， 交易类型 S:签到
                    if (ib_sign_in)
                    {
                        RetailGlobal.IsSignin = true;
                        MsgBox.Show("签到成功。", "提示");
                    }
                    else
                        MsgBox.Show("签到失败", "提示");
                    break;
                //查询
                case "2":
                    // The returned Bank record is discarded here; only the terminal interaction
                    // matters for a query.
                    CreditTransUMSPos(0, 0, "I", "", cashNo, cashierNo); //查询， 交易类型 I:查询
                    break;
                //打印
                case "3":
                    CreditTransUMSPos(0, 0, "O", "", cashNo, cashierNo); //结算总计， 交易类型 O:结算总计
                    break;
                //重打印
                case "4":
                    CreditTransUMSPos(0, 0, "P", "", cashNo, cashierNo); //交易重打印， 交易类型 P:交易重打印
                    break;
                // Unlike case 4, this passes the transaction number chosen in the menu as the
                // reference; the P branch sends it only when it is exactly six characters long,
                // and otherwise the request is the same as case 4's.
                case "5":
                    CreditTransUMSPos(0, 0, "P", strflowno, cashNo, cashierNo); //交易重打印， 交易类型 P:交易重打印    RefNo 参考号
                    break;
            }


        }

        /// <summary>
        /// 银行卡支付
        /// </summary>
        /// <param name="cashNo"></param>
        /// <param name="cashierNo"></param>
        /// <param name="flowNo"></param>
        /// <param name="sumCount"></param>
        /// <param name="sumPay"></param>
        /// <returns></returns>
        public dotNetPOS.Libraries.Models.Bank SelectCardPay(decimal sumCount, decimal sumPay, string cashNo, string cashierNo, string flowNo, string sellWay)
        {
            // Sale uses type C with no reference; the charged amount is settled inside
            // CreditTransUMSPos after truncation and the FrmPayWay dialog, so the returned Bank
            // carries zero if the cashier cancels or the reply fails.
            dotNetPOS.Libraries.Models.Bank bank = CreditTransUMSPos(sumCount, sumPay, "C", "", cashNo, cashierNo); //消费， 交易类型 C:消费   Amount 交易金额
            return bank;
        }

        /// <summary>
        /// 银行卡退货
        /// </summary>
        /// <param name="cashNo"></param>
        /// <param name="cashierNo"></param>
        /// <param name="flowNo"></param>
        /// <param name="sumCount"></param>
        /// <param name="sumPay"></param>
        /// <returns></returns>
        public dotNetPOS.Libraries.Models.Bank SelectCardRET(decimal sumCount, decimal sumPay, string cashNo, string cashierNo, string flowNo, string sellWay)
        {
            // Return passes flowNo as the original receipt number; it pre-fills the FrmSysTranno
            // dialog and takes part in the lookup of the original card payment.
            dotNetPOS.Libraries.Models.Bank bank = CreditTransUMSPos(sumCount, sumPay, "D", flowNo, cashNo, cashierNo); //退货， 交易类型 D:退货    RefNo 参考号

            return bank;
        }


        #endregion


        /// <summary>
        /// mis-pos交易
        /// CreditTransUMS入口函数
        /// </summary>
        /// <param name="sumCount"></param>
        /// <param name="sumPay"></param>
        /// <param name="type"></param>
        /// <param name="refNo"></param>
        /// <param name="cashNo"></param>
        /// <param name="cashierNo"></param>
        /// <returns></returns>
        private dotNetPOS.Libraries.Models.Bank CreditTransUMSPos(decimal sumCount, decimal sumPay, string type, string refNo, string cashNo, string cashierNo)
        {
            // Every exit path returns this object; the defaults set below make an aborted or
            // failed transaction come back as a zero-amount RMB card payment.
            dotNetPOS.Libraries.Models.Bank bank = new dotNetPOS.Libraries.Models.Bank();


            string payCode = "";
            decimal amount = sumCount;
            string refno = refNo;
            string txn_type = type;
            string msg_retn = "";//返回信息
            // Replaced by the buffer contents once the DLL call returns.
            string retmsg = Space(4096);//下送指令
            string strOriCert_no = "";//交易凭证号
            string strOriRef_no = "";//交易参考号
            // For returns this is overwritten with the original sale date; other types keep
            // today's date, which the slip remarks may then print.
            DateTime strBankserver_oper_Date = DateTime.Now.Date;//从数据库中取得来原交易日
            StringBuilder send_data = new StringBuilder();
            // The terminal number is right-padded to 14 characters and the cashier number to 6;
            // longer values are not cut, so they lengthen the request and shift every later field.
            string cash_no = cashNo.PadRight(14, ' ');
            string send_char = cashierNo.PadRight(6, ' ');
            string strtopri = "";

            // Both flags are reset on each call so an earlier success does not carry into this
            // one; callers read them after the call returns.
            ib_sign_in = false;
            ib_print = false;

            bank.Card_no = "";
            bank.Pay_way = "CRD";
            bank.Pay_amount = 0;
            bank.Memo = "";
            bank.Coin_no = "RMB";
            bank.Coint_rate = 1;

            // Only C, D, P, O, I, S and L build a request; any other type returns the default
            // record without contacting the terminal.
            switch (txn_type)
            {
                case "C"://消费
                    {
                        // Sale requests start with "SO" plus the next flow number from Gfunc; the
                        // P, O, I, S and L layouts put 16 spaces in this position instead.
                        payCode = "SO" + Gfunc.GetFlowNo();
                        amount = sumCount;
                        // A zero or negative sale total never reaches the terminal.
                        if (amount <= 0)
                            return bank;

                        // Unless IsPayAsSaleTotalAmt is set, the amount is truncated according to
                        // PosDctMax; only the 0.1 and 0.01 settings change it.
                        if (!RetailGlobal.IsPayAsSaleTotalAmt)
                        {
                            if (RetailGlobal.PosDctMax == 0.1m)
                            {
                                // Truncates to whole jiao: 12.37 gives 1237 - 7 = 1230 and then
                                // 12.30, so the remainder is dropped rather than rounded.
                                decimal amt_ex = (amount * 100 - amount * 100 % 10) / 100;
                                amount = amt_ex;
                            }
                            if (RetailGlobal.PosDctMax == 0.01m)
                            {
                                // Keeps whole fen: 12.37 stays 12.37.
                                decimal amt_ex = (amount * 100 - amount * 100 % 1) / 100;
                                amount = amt_ex;
                            }
                            if (RetailGlobal.PosDctMax == 0.05m)
                            {
                                decimal amt_ex = amount;
                                amount = amt_ex;
                            }
                            if (RetailGlobal.PosDctMax == 0.5m)
                            {
                                decimal amt_ex = amount;
                                amount = amt_ex;
                            }
                        }

                        decimal sumpay = sumPay;
                        // The dialog is offered what is still unpaid; for example, a 100.00 total
                        // with 40.00 already paid proposes 60.00, and the cashier's entry in
                        // ReturnMoney replaces it.
                        decimal payAmt = amount - sumpay;

                        FrmPayWay F = new FrmPayWay("CRD", payAmt, false);
                        F.ShowDialog();
                        payAmt = F.ReturnMoney;

                        // A cancelled or zero entry ends the sale with the default record.
                        if (payAmt <= 0)
                            return bank;

                        // The terminal takes the amount in fen as 12 zero-padded digits: 60.00
                        // becomes 6000 and then "000000006000".
                        int int_ex = Convert.ToInt32(payAmt * 100);
                        string strAmt = int_ex.ToString().PadLeft(12, '0');

                        // With a 16-character first field the sale request is 16+14+6+1+22+12+2013
                        // = 2084 characters, the same width as the P, O, I, S and L layouts
                        // (16+14+6+1+2047).
                        send_data.Append(payCode + cash_no + send_char + txn_type + Space(22) + strAmt + Space(2013));

                        break;
                    }
                case "D"://退货
                    {
                        payCode = "SO" + Gfunc.GetFlowNo();


                        // A return is marked with Sell_way "B"; the other defaults are set again
                        // here.
                        bank.Sell_way = "B";
                        bank.Pay_way = "CRD";
                        bank.Card_no = "";
                        bank.Coin_no = "RMB";
                        bank.Coint_rate = 1;
                        bank.Pay_amount = 0;
                        bank.Memo = "";

                        amount = sumCount;
                        decimal sumpay = sumPay;
                        // payAmt is the open return amount; its absolute value is compared with
                        // the original card payment below.
                        decimal payAmt = amount - sumpay;
                        FrmSysTranno frm_sys_tranno = new FrmSysTranno(refno);
                        frm_sys_tranno.ShowDialog();
                        // refNo now holds the number typed in the dialog and feeds the lookup
                        // pattern and the error message. refno keeps the value passed in and is
                        // the first lookup argument, and it also appears in the amount message.
                        refNo = frm_sys_tranno.returnNO;
                        string sysflow = refNo + '%';
                        Dictionary<string, string> dict = RetailGlobal.Bll.GetFlowMoney(refno, sysflow);

                        // With no original record found, no request is sent.
                        if (dict == null)
                        {
                            return bank;
                        }

                        int In_day = 0;
                        decimal payAmtAgain;
                        payAmtAgain = Convert.ToDecimal(dict["pay_amount"]);
                        strBankserver_oper_Date = Convert.ToDateTime(dict["oper_date"]);

                        DateTime server_oper_Date = DateTime.Now.Date;
                        DateTime oper_D = strBankserver_oper_Date.Date;
                        // Counts whole days between the original sale date and today; 0 means the
                        // same calendar day, which selects a void instead of a refund below.
                        int diffD = (server_oper_Date - oper_D).Days;

                        if (diffD >= 0 && diffD < 1)//当天饶过
                        {
                            In_day = 1;
                        }
                        // Example with an original card payment of 100.00: returning 40.00 on a
                        // later day passes, but on the same day it is refused because a same-day
                        // void must cover the full 100.00; returning 120.00 is refused on any day.
                        if (payAmtAgain >= Math.Abs(payAmt))
                        {
                            if (In_day == 1 && payAmtAgain != Math.Abs(payAmt))
                            {
                                MsgBox.Show("当天撤消银联卡付款，必须全退！");
                                return bank;
                            }


                        }
                        else
                        {
                            MsgBox.Show("当前退货金额" + Math.Abs(payAmt).ToString("###,##0.00") + "大于原单号为" + refno + "]的小票对应CRD的付款金额" + payAmtAgain.ToString("###,##0.00") + "，不能撤消银联卡付款！");
                            return bank;
                        }

                        // The stored memo is split at '/', the separator used when Memo is built
                        // from a successful reply below. The first part is the original voucher
                        // number and the second the original reference number; a memo without '/'
                        // stops the return.
                        string[] Bankmemo = dict["memo"].Split('/');
                        if (Bankmemo.Length > 1)
                        {
                            strOriCert_no = Bankmemo[0];
                            strOriRef_no = Bankmemo[1];
                        }
                        else
                        {
                            MsgBox.Show("系统流水号" + refNo + "有误！", RetailGlobal.AppTitle);
                            return bank;
                        }

                        // payAmt is usually negative for a return, so its absolute value is sent
                        // in the 12-character amount field.
                        int int_ex = Convert.ToInt32(Math.Abs(payAmt) * 100);
                        string strAmt = int_ex.ToString().PadLeft(12, '0');

                        // On the same day this sends a D request citing the original voucher
                        // number. On later days it sends an R request with the original reference
                        // number and the original month and day, each padded to two digits.
                        if (In_day == 1)
                        {
                            send_data.Append(payCode + cash_no + send_char + txn_type + strOriCert_no + Space(16) + strAmt + Space(2013));
                        }
                        else
                        {

                            send_data.Append(payCode + cash_no + send_char + "R" + Space(6) + strOriRef_no + strBankserver_oper_Date.Month.ToString().PadLeft(2, '0') + strBankserver_oper_Date.Day.ToString().PadLeft(2, '0') + strAmt + Space(2013));
                        }


                        break;
                    }
                case "P":
                    {
                        // A reference is sent only when it has exactly six characters; both
                        // layouts total 2084 characters, since 6 + 2041 equals 2047.
                        if (refno.Length == 6)
                            send_data.Append(Space(16) + cash_no + send_char + txn_type + refno + Space(2041));
                        else
                            send_data.Append(Space(16) + cash_no + send_char + txn_type + Space(2047));

                        break;
                    }
                case "O":
                case "I":
                case "S":
                case "L":
                    {
                        // Settlement, query, sign-in and L requests carry only the terminal
                        // number, cashier number and type.
                        send_data.Append(Space(16) + cash_no + send_char + txn_type + Space(2047));

                        break;
                    }
                default:
                    return bank;
            }

            try
            {
                // The reply overwrites send_data, so retmsg is read from the same buffer. A thrown
                // exception is logged and shown, and processing continues with retmsg as it was
                // before the call.
                Int32 retcode = CreditTransUMS(send_data);
                retmsg = Convert.ToString(send_data);
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                MsgBox.Show("连接银联pos失败:" + ex.Message, RetailGlobal.AppTitle);
            }

            // An empty reply returns the default record without printing.
            if (retmsg.Length < 1)
                return bank;

            char[] achars;

            achars = retmsg.ToCharArray();

            int Begin = 0;
            string bstr = "";
            string[] aStr = new string[100];

            // Splits the reply at each 0x1C (ASCII file separator). A, FS, B, FS, FS, C gives
            // aStr[0] "A", aStr[1] "B", aStr[2] left null and aStr[3] "C"; the field numbers used
            // below index this array.
            for (int i = 0; i <= achars.Length - 1; i++)
            {
                bstr = achars[i].ToString();
                if (!bstr.Equals("\u001C"))
                    aStr[Begin] += bstr;
                else
                    Begin += 1;
            }

            string[] rtn;
            rtn = SIString.toStringArray(retmsg);

            // The result code is the SubChar text at 18 with the text at 16 removed, and msg_retn
            // is the text at 48 with the text at 18 removed; only the code "00" counts as success.
            string txn_code = SubChar(rtn, 18).Replace(SubChar(rtn, 16), "");
            //总返回内容
            msg_retn = SubChar(rtn, 48).Replace(SubChar(rtn, 18), "");

            string retcardNo = "";
            string retAmt1 = "";
            string retbankmerchNo = "";
            string retbanktermNo = "";

            if (txn_code == "00")
            {
                decimal total_amt = 0;
                string memo = "";

                switch (txn_type)
                {
                    // Takes the card number from field 7 and the amount in fen from field 16
                    // ("6000" gives 60.00). Fields 12 and 15 are joined with '/' as the memo that
                    // a later return splits apart.
                    case "C":
                    case "D":
                    case "R":
                        {
                            retcardNo = aStr[7];
                            retAmt1 = aStr[16];
                            retbankmerchNo = aStr[12];
                            retbanktermNo = aStr[15];
                            total_amt = Math.Round(Convert.ToDecimal(retAmt1) / 100, 2);
                            memo = retbankmerchNo + '/' + retbanktermNo;

                            //刷卡交易后可以打印
                            ib_print = true;

                            break;
                        }

                    // Reprints and settlements leave the Bank record at zero and only enable the
                    // slip file.
                    case "P":
                        {
                            ib_print = true;

                            break;
                        }

                    case "O":
                        {
                            ib_print = true;

                            break;
                        }
                    // Query, sign-in and L succeed with an empty record.
                    default:
                        {
                            retcardNo = "";
                            total_amt = 0;
                            memo = "";
                            break;
                        }
                }

                // The defaults are overwritten only on success; a failed reply keeps the
                // zero-amount record.
                bank.Card_no = retcardNo;
                bank.Pay_way = "CRD";
                bank.Pay_amount = total_amt;
                bank.Memo = memo;
                bank.Coin_no = "RMB";
                bank.Coint_rate = 1;

                // This is the only place ib_sign_in is set, so a sign-in counts as done only on a
                // "00" reply.
                if (txn_type == "S")
                {
                    ib_sign_in = true;
                }


                if (ib_print)
                {
                    // The file is deleted first so it holds only this transaction's slip, even
                    // though it is then opened in Append mode.
                    string filelocation = Application.StartupPath + "\\umstoprint.txt";
                    if (File.Exists(filelocation))
                    {
                        File.Delete(filelocation);
                    }
                    FileStream myFs = new FileStream(filelocation, FileMode.Append, FileAccess.Write);
                    try
                    {
                        // Encoding.Default writes in the system's ANSI code page.
                        StreamWriter mySw = new StreamWriter(myFs, System.Text.Encoding.Default);
                        // Type O writes a settlement summary; every other printing type (C, D, P)
                        // writes a card slip.
                        if (txn_type.Equals("O"))
                        {
                            strtopri = "结算总计单";
                            mySw.WriteLine(strtopri);
                            strtopri = "=========";
                            mySw.WriteLine(strtopri);
                            strtopri = aStr[2];
                            strtopri = "商户名称：" + strtopri;
                            mySw.WriteLine(strtopri);
                            // The first field, with the SubChar text at 48 removed, is printed as
                            // the merchant code.
                            strtopri = aStr[0].Replace(SubChar(rtn, 48), "");
                            strtopri = "商户编码：" + strtopri;
                            mySw.WriteLine(strtopri);

                            strtopri = aStr[1];
                            strtopri = "POS编号：" + strtopri;
                            mySw.WriteLine(strtopri);
                            strtopri = "操作员号：" + send_char;
                            mySw.WriteLine(strtopri);
                            strtopri = aStr[4];
                            strtopri = "批次号：" + strtopri;
                            mySw.WriteLine(strtopri);
                            strtopri = aStr[5];
                            strtopri = "打印时间：" + strtopri;
                            mySw.WriteLine(strtopri);
                            strtopri = "交易类型       笔数    金额";
                            mySw.WriteLine(strtopri);

                            strtopri = "===========================";
                            mySw.WriteLine(strtopri);

                            //内卡对帐 aStr[6]=1 不平， aStr[6]=0 平
                            strtopri = aStr[6];
                            if (strtopri == "0")
                            {
                                strtopri = "内卡对帐平";
                            }
                            else
                            {
                                strtopri = "内卡对帐不平";
                            }
                            mySw.WriteLine(strtopri);

                            strtopri = "消费" + Space(8);
                            // Counts and amounts for sales come from fields 7 and 8, and for
                            // returns from fields 9 and 10; amounts are in fen, so "12345" prints
                            // as 123.45.
                            total_amt = Math.Round(Convert.ToDecimal(aStr[7]), 0);
                            strtopri = strtopri + total_amt.ToString() + Space(2);
                            total_amt = Math.Round(Convert.ToDecimal(aStr[8]) / 100, 2);
                            strtopri = strtopri + total_amt.ToString("0.00");
                            mySw.WriteLine(strtopri);

                            strtopri = "退货" + Space(8);
                            total_amt = Math.Round(Convert.ToDecimal(aStr[9]), 0);
                            strtopri = strtopri + total_amt.ToString() + Space(2);
                            total_amt = Math.Round(Convert.ToDecimal(aStr[10]) / 100, 2);
                            strtopri = strtopri + total_amt.ToString("0.00");
                            mySw.WriteLine(strtopri);

                            strtopri = "=========";
                            mySw.WriteLine(strtopri);


                        }
                        else
                        {
                            strtopri = "签购单请妥善保管2年";
                            mySw.WriteLine(strtopri);
                            strtopri = "POS签购单";
                            mySw.WriteLine(strtopri);
                            strtopri = "=========";
                            mySw.WriteLine(strtopri);

                            strtopri = aStr[2];
                            strtopri = "商户名称：" + strtopri;
                            mySw.WriteLine(strtopri);
                            strtopri = aStr[0].Replace(SubChar(rtn, 48), "");
                            strtopri = "商户编码：" + strtopri;
                            mySw.WriteLine(strtopri);
                            strtopri = aStr[1];
                            strtopri = "终端号：" + strtopri;
                            mySw.WriteLine(strtopri);
                            strtopri = aStr[7];
                            strtopri = "卡号：" + strtopri;
                            mySw.WriteLine(strtopri);
                            strtopri = aStr[4];
                            strtopri = "收单行名：" + strtopri;
                            mySw.WriteLine(strtopri);
                            strtopri = aStr[5];
                            strtopri = "发卡行名：" + strtopri;
                            mySw.WriteLine(strtopri);

                            strtopri = aStr[8];
                            strtopri = "操作员号：" + send_char;
                            mySw.WriteLine(strtopri);
                            strtopri = aStr[13];
                            strtopri = "日期/时间：" + strtopri;
                            mySw.WriteLine(strtopri);
                            strtopri = aStr[11];
                            strtopri = "批次号：" + strtopri;
                            mySw.WriteLine(strtopri);
                            strtopri = aStr[12];
                            strtopri = "凭证号：" + strtopri;
                            mySw.WriteLine(strtopri);
                            strtopri = aStr[15];
                            strtopri = "参考号：" + strtopri;
                            mySw.WriteLine(strtopri);
                            string strTram = "";
                            int icashdel = 0; //交易方式 0：其他 1：IC卡
                            int itradetype = 0;//交易类型：0：其他 1：消费 -1：撤销或退货
                            int iremark = 0; //备注状态
                            // The transaction label is built from field 30 (offline mark), field
                            // 31 (entry method) and field 9 (type code). "1", "2" and "01" give
                            // the offline IC sale label, and an unknown field 9 replaces the whole
                            // label with the raw code.
                            strtopri = aStr[30];
                            if (strtopri == "1")
                            {
                                strTram = "脱机";
                            }
                            strtopri = aStr[31];
                            if (strtopri == "2")
                            {
                                strTram += "IC卡";
                                icashdel = 1;
                            }
                            else if (strtopri == "1")
                            {
                                strTram += "刷卡";
                            }

                            strtopri = aStr[9];
                            if (strtopri == "01")
                            {
                                strTram += "消费";
                                itradetype = 1;
                            }
                            else if (strtopri == "02")
                            {
                                strTram += "消费撤销";
                                itradetype = -1;
                                iremark = 2;
                            }
                            else if (strtopri == "03")
                            {
                                strTram += "退货";
                                itradetype = -1;
                                iremark = 3;
                            }
                            else
                            {
                                strTram = strtopri;
                                itradetype = 0;
                            }

                            strtopri = "交易类型：" + strTram;
                            mySw.WriteLine(strtopri);

                            // A reprint skipped the C/D/R branch, so its amount is read here from
                            // field 16; for C and D, total_amt was already set there.
                            if (txn_type.Equals("P"))
                            {
                                retAmt1 = aStr[16];
                                total_amt = Math.Round(Convert.ToDecimal(retAmt1) / 100, 2);

                            }
                            // Voids and returns (itradetype -1) print the amount with a minus
                            // sign.
                            if (itradetype == -1)
                            {
                                strtopri = "金额（AMOUNT）RMB：-" + total_amt.ToString("0.00");
                            }
                            else
                            {
                                strtopri = "金额（AMOUNT）RMB：" + total_amt.ToString("0.00");
                            }



                            mySw.WriteLine(strtopri);


                            // Reprint remarks come entirely from the reply. IC-card sales list the
                            // chip fields 21 to 27, voids print the first ';'-separated part of
                            // field 32, and returns print its first two parts.
                            if (txn_type.Equals("P"))
                            {
                                if (itradetype == 1)
                                {
                                    if (icashdel == 1)
                                    {
                                        strtopri = "备注：";
                                        mySw.WriteLine(strtopri);
                                        strtopri = "    TC：" + aStr[21];
                                        mySw.WriteLine(strtopri);
                                        strtopri = "    TVR：" + aStr[22];
                                        mySw.WriteLine(strtopri);
                                        strtopri = "    AID：" + aStr[24];
                                        mySw.WriteLine(strtopri);
                                        strtopri = "    ATC：" + aStr[25];
                                        mySw.WriteLine(strtopri);
                                        strtopri = "    TSI：" + aStr[23];
                                        mySw.WriteLine(strtopri);
                                        strtopri = "    应用标签：" + aStr[26];
                                        mySw.WriteLine(strtopri);
                                        strtopri = "    应用首选名称：" + aStr[27];
                                        mySw.WriteLine(strtopri);

                                    }
                                    else
                                    {
                                        strtopri = "备注：";
                                        mySw.WriteLine(strtopri);
                                    }
                                }
                                else
                                {
                                    strtopri = "备注：";
                                    mySw.WriteLine(strtopri);
                                    if (iremark == 2)
                                    {
                                        string[] refMemo2 = aStr[32].Split(';');
                                        strtopri = "     " + refMemo2[0];
                                        mySw.WriteLine(strtopri);
                                    }
                                    else if (iremark == 3)
                                    {
                                        string[] refMemo3 = aStr[32].Split(';');
                                        strtopri = "     " + refMemo3[0];
                                        mySw.WriteLine(strtopri);
                                        strtopri = "     " + refMemo3[1];
                                        mySw.WriteLine(strtopri);
                                    }

                                }
                            }
                            else
                            {
                                if (itradetype == 1)
                                {
                                    if (icashdel == 1)
                                    {
                                        strtopri = "备注：";
                                        mySw.WriteLine(strtopri);
                                        strtopri = "    TC：" + aStr[21];
                                        mySw.WriteLine(strtopri);
                                        strtopri = "    TVR：" + aStr[22];
                                        mySw.WriteLine(strtopri);
                                        strtopri = "    AID：" + aStr[24];
                                        mySw.WriteLine(strtopri);
                                        strtopri = "    ATC：" + aStr[25];
                                        mySw.WriteLine(strtopri);
                                        strtopri = "    TSI：" + aStr[23];
                                        mySw.WriteLine(strtopri);
                                        strtopri = "    应用标签：" + aStr[26];
                                        mySw.WriteLine(strtopri);
                                        strtopri = "    应用首选名称：" + aStr[27];

                                        mySw.WriteLine(strtopri);
                                    }
                                    else
                                    {
                                        strtopri = "备注：";
                                        mySw.WriteLine(strtopri);

                                    }
                                }
                                else
                                {
                                    // Live transactions take void and return remarks from values
                                    // this call loaded for a D request; for other types these keep
                                    // their empty strings and today's date.
                                    strtopri = "备注：";
                                    mySw.WriteLine(strtopri);
                                    if (iremark == 2)
                                    {
                                        strtopri = "     原凭证号:" + strOriCert_no;
                                        mySw.WriteLine(strtopri);

                                    }
                                    else if (iremark == 3)
                                    {
                                        strtopri = "     原参考号:" + strOriRef_no;
                                        mySw.WriteLine(strtopri);
                                        // The original date prints as a four-digit year followed
                                        // by a two-digit month and a two-digit day.
                                        strtopri = "     原交易日期:" + strBankserver_oper_Date.Year.ToString().PadLeft(4, '0') + strBankserver_oper_Date.Month.ToString().PadLeft(2, '0') + strBankserver_oper_Date.Day.ToString().PadLeft(2, '0');
                                        mySw.WriteLine(strtopri);
                                    }
                                }
                            }


                            strtopri = "持卡人签名：";
                            mySw.WriteLine(strtopri);
                            strtopri = "本人确认以上交易";
                            mySw.WriteLine(strtopri);
                            strtopri = "同意将其计入本账户";
                            mySw.WriteLine(strtopri);
                            if (txn_type.Equals("P"))
                            {
                                strtopri = "====重打印====";
                                mySw.WriteLine(strtopri);
                            }
                        }
                        // Closing the writer flushes the slip; the finally block disposes the
                        // stream again so the file is released even if writing throws.
                        mySw.Close();
                        myFs.Close();
                    }
                    finally
                    {
                        if (myFs != null) myFs.Dispose();
                    }

                }
            }
            else
            {
                // Any code other than "00" shows the code and msg_retn and leaves the Bank record
                // at its defaults.
                MsgBox.Show("交易失败 代码: " + txn_code + ";原因: " + msg_retn, RetailGlobal.AppTitle);

            }

            string printText = "umstoprint.txt";
            // Query and sign-in print nothing; every other type prints the slip file, which
            // PrintBank does only when this call rewrote it and set ib_print.
            switch (txn_type)
            {
                case "I":
                case "S":
                    break;
                default:
                    PrintBank(printText, "");
                    break;
            }

            // Callers get an amount, card number and memo only from a "00" reply to C or D;
            // otherwise they get the zero-amount defaults.
            return bank;
        }
    }
}
