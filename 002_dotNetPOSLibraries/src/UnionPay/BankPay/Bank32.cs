/*
 * Runs card transactions through the native misposTrans entry point of KeeperClient.dll. The three
 * interface methods turn a menu choice, a sale or a refund into a two-character type, and all of
 * them call misposTrans32. That method builds a fixed-width request, sends it with a
 * 2048-character reply buffer, logs the exchange, slices the reply at fixed offsets into a Bank
 * record and hands the receipt file to PrintBank. The inherited flags ib_sign_in and ib_print are
 * cleared at the start of each call and set only on success, so they describe just the most recent
 * transaction. Sales and refunds open a modal form first, for the amount or for the original flow
 * number.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Runtime.InteropServices;
using dotNetPOS.Libraries.Common;
using System.Windows.Forms;
using dotNetPOS.Libraries.BLL;
using System.IO;
using dotNetPOS.Libraries.Models;

namespace dotNetPOS.Libraries.UnionPay.BankPay
{
    public class Bank32 : UnionPayBase,IUnionPay
    {
        
        /// <summary>
        /// The reply is written into strOut. misposTrans32 fills the StringBuilder with 2048 spaces
        /// beforehand so there is room for it, and reads the text back afterwards.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("KeeperClient.dll", EntryPoint = "misposTrans")]
        private extern static int misposTrans(string strIn, System.Text.StringBuilder strOut);

        #region IUnionPay 成员

        public void SelectBankFunc(string cashNo, string cashierNo, string flowNo)
        {
            string muban = string.Empty;
            string search_no = string.Empty;
            SelectUnionPayFunc(ref muban, ref search_no);
            switch (muban)
            {
                case "1":
                    // Type "09" is sign-in. The outcome is read from ib_sign_in, which
                    // misposTrans32 sets only when the reply code for "09" is "00".
                    misposTrans32(0, 0, "09", flowNo, cashNo, cashierNo);
                    if (ib_sign_in)
                        dotNetPOS.Libraries.Common.MsgBox.Show("签到成功。", "提示");
                    else
                        dotNetPOS.Libraries.Common.MsgBox.Show("签到失败", "提示");
                    break;
                case "2":
                    misposTrans32(0, 0, "10", flowNo, cashNo, cashierNo);
                    break;
                case "3":
                    misposTrans32(0, 0, "15", flowNo, cashNo, cashierNo);
                    break;
                case "4":
                    // Choices 4 and 5 both send type "13". With an empty reference the request has
                    // no serial field, while choice 5 sends the search number padded to eight
                    // digits.
                    misposTrans32(0, 0, "13", "", cashNo, cashierNo);
                    break;
                case "5":
                    misposTrans32(0, 0, "13", search_no, cashNo, cashierNo);
                    break;
                default:
                    break;
            }
        }

        public Models.Bank SelectCardPay(decimal sumCount, decimal sumPay, string cashNo, string cashierNo, string flowNo, string sellWay)
        {
            // A sale passes no reference, and flowNo is not used for it.
            Bank retObj = misposTrans32(sumCount, sumPay, "05", "", cashNo, cashierNo);
            return retObj;
        }

        public Models.Bank SelectCardRET(decimal sumCount, decimal sumPay, string cashNo, string cashierNo, string flowNo, string sellWay)
        {
            // The refund passes flowNo on as the original flow number, which is shown in
            // FrmSysTranno and used for the GetFlowMoney lookup.
            Bank retObj = misposTrans32(sumCount, sumPay, "04", flowNo, cashNo, cashierNo);
            return retObj;
        }
       
       

        /// <summary>
        /// Builds and sends one request of the given type and returns a Bank record. The record
        /// keeps its defaults (empty card number, amount 0, CRD, RMB at rate 1) unless the reply
        /// code is "00" for a type other than "09" or "10". A zero amount therefore means nothing
        /// was charged or refunded.
        /// </summary>
        private Bank misposTrans32(decimal sumCount, decimal sumPay, string type, string refNo, string cashNo, string cashierNo)
        {
            Bank retObj = new Bank();
            decimal adec_sumcount = sumCount;
            decimal adec_sumpay = sumPay;
            string as_refno = refNo;
            string as_type = type;
            string ls_mis_req = "";
            string ls_mfga_dat = "";
            // This is the reply buffer. The parsing below reads up to offset 1460 (the message at
            // 1360, 100 characters), so the buffer has to be at least that long.
            string ls_erro = Space(2048);
            string as_cashno = cashNo;
            string as_cashierno = cashierNo;
            // The cash register number and the cashier number, each padded to 20 characters. Every
            // request ends with these two fields.
            string paddedCashNo = as_cashno.PadRight(20, ' ');
            string paddedCashierNo = as_cashierno.PadRight(20, ' ');
            decimal X_POSFlag = 0;
            ib_sign_in = false;
            ib_print = false;
            retObj.Card_no = "";
            retObj.Pay_way = "CRD";
            retObj.Pay_amount = 0;
            retObj.Memo = "";
            retObj.Coin_no = "RMB";
            retObj.Coint_rate = 1;
            // Every request built here is 791 characters long. It holds a 2-character type, 4
            // spaces, a 12-digit amount, a 733-character middle section whose fields vary by type,
            // and then the two 20-character numbers.
            switch (as_type)
            {
                case "05":
                    adec_sumcount = sumCount;
                    if (adec_sumcount <= 0)
                    {
                        return retObj;
                    }
                    if (!RetailGlobal.IsPayAsSaleTotalAmt)
                    {
                        if (RetailGlobal.PosDctMax == 0.1M)
                        {
                            // Cuts the amount down to whole tenths: 12.37 gives 1237 minus 7, that
                            // is 1230, divided by 100, which is 12.30.
                            adec_sumcount = (adec_sumcount * 100 - (adec_sumcount * 100) % 10) / 100;
                        }
                        if (RetailGlobal.PosDctMax == 0.01M)
                        {
                            // Keeps whole fen: 12.37 stays 12.37.
                            adec_sumcount = (adec_sumcount * 100 - (adec_sumcount * 100) % 1) / 100;
                        }
                        if (RetailGlobal.PosDctMax == 0.05M)
                        {
                            decimal _temp = adec_sumcount;
                            adec_sumcount = _temp;
                        }

                        if (RetailGlobal.PosDctMax == 0.5M)
                        {
                            decimal _temp = adec_sumcount;
                            adec_sumcount = _temp;
                        }
                    }
                     // re is the amount still owed. For example, a total of 100 with 30 already
                     // paid offers 70 to FrmPayWayNew, which may change it; its ReturnMoney is
                     // what gets charged.
                     decimal iPayType = adec_sumpay;
                     decimal re = adec_sumcount - iPayType;
                    FrmPayWayNew frm5 = new FrmPayWayNew("CRD", re, false);
                    frm5.ShowDialog();
                    re = frm5.ReturnMoney;
                    // Zero or less ends the call with the default record, and nothing is sent to
                    // the terminal.
                    if (re <= 0)
                        return retObj;
                    string Payment_no = "0";
                    // The amount is sent as whole fen, zero-padded to 12 digits: 70.00 becomes
                    // 7000 and then "000000007000".
                    Payment_no = Convert.ToInt32(re * 100).ToString().PadLeft(12, Convert.ToChar("0"));
                    decimal pay_source = frm5.ReturnWay;
                    string qishu = frm5.ReturnFenqi;
                    // An empty instalment count stays empty; otherwise it is padded to two digits,
                    // so "3" becomes "03". It is placed only in a type "12" request, where 219 + 2
                    // + 512 still makes up the 733-character middle.
                    if (qishu == "")
                    {
                    }
                    else
                    {
                        qishu = qishu.Trim().PadLeft(2, Convert.ToChar("0"));
                    }
                    // ReturnWay picks the type sent: 0 keeps "05", 1 sends "21", 2 sends "12" with
                    // the instalment count, and 3 sends "41". Any other value leaves the request
                    // empty. as_type is overwritten here, so the parsing and printing below see
                    // the type actually sent.
                    if (pay_source == Decimal.Zero)
                    {
                        as_type = "05";
                        ls_mis_req = as_type + Space(4) + Payment_no + Space(733) + paddedCashNo + paddedCashierNo;
                        X_POSFlag = 0;
                    }
                    if (pay_source == 1)
                    {
                        as_type = "21";
                        ls_mis_req = as_type + Space(4) + Payment_no + Space(733) + paddedCashNo + paddedCashierNo;
                        X_POSFlag = 1;
                    }
                    if (pay_source == 2)
                    {
                        as_type = "12";
                        ls_mis_req = as_type + Space(4) + Payment_no + Space(219) + qishu + Space(512) + paddedCashNo + paddedCashierNo;
                        X_POSFlag = 2;
                    }
                    if (pay_source == 3)
                    {
                        as_type = "41";
                        ls_mis_req = as_type + Space(4) + Payment_no + Space(733) + paddedCashNo + paddedCashierNo;
                        X_POSFlag = 3;
                    }
                    break;
                case "04":
                    // The refund record is marked with Sell_way "B", and its other fields are
                    // reset to the same defaults as above.
                    retObj.Sell_way = "B";
                    retObj.Pay_way = "CRD";
                    retObj.Card_no = "";
                    retObj.Coin_no = "RMB";
                    retObj.Coint_rate = 1;
                    retObj.Pay_amount = 0;
                    retObj.Memo = "";
                    adec_sumcount = sumCount;
                    iPayType = adec_sumpay;
                    re = adec_sumcount - iPayType;
                    //退货
                    FrmSysTranno frm99 = new FrmSysTranno(as_refno);
                    frm99.ShowDialog();
                    string refNO = frm99.returnNO;
                    ls_mfga_dat = refNO + '%';
                    Dictionary<string, string> dict_money = RetailGlobal.Bll.GetFlowMoney(as_refno, ls_mfga_dat);
                    // A null lookup or an empty oper_date ends the refund without contacting the
                    // terminal.
                    if (dict_money == null)
                        return retObj;
                    if (dict_money["oper_date"].ToString() == "")
                    {
                        MessageBox.Show("系统流水号有误！请重新输入！", RetailGlobal.AppTitle);
                        return retObj;
                    }
                    int li_Float = 0;
                    decimal lst_CrdMoney = Convert.ToDecimal(dict_money["pay_amount"]);
                    DateTime ldt_Flow = Convert.ToDateTime(dict_money["oper_date"]).Date;
                    DateTime dtNow = DateTime.Now.Date;
                    int day = (dtNow - ldt_Flow).Days;
                    // Both dates are truncated to the day, so li_Float is 1 only when the original
                    // sale was made today.
                    if (day >= 0 && day < 1)
                    {
                        li_Float = 1;
                    }
                    // The refund may not exceed the card amount of the original sale, and a
                    // same-day refund must equal it. With an original 50.00, a 30.00 refund is
                    // refused today but allowed on a later day, and 60.00 is always refused.
                    if (lst_CrdMoney >= Math.Abs(re))
                    {
                        if (li_Float == 1 && lst_CrdMoney != Math.Abs(re))
                        {
                            MessageBox.Show("当天撤消银联卡付款，必须全退！");
                            return retObj;
                        }
                    }
                    else
                    {
                        MessageBox.Show("当前退货金额" + Math.Abs(re).ToString("###,##0.00") + "大于原单号为" + as_refno + "]的小票对应CRD的付款金额" + lst_CrdMoney.ToString("###,##0.00") + "，不能撤消银联卡付款！");
                        return retObj;
                    }
                    string refno = dict_money["memo"];
                    string head = "";
                    string foot = "";
                    // memo holds the search and reference numbers joined by '/', as the success
                    // path below stores them, and a memo without '/' is rejected. The two parts
                    // are padded to 8 and 15 digits, so "123" becomes "00000123".
                    string[] arr = refno.Split('/');
                    if (arr.Length > 1)
                    {
                        head = arr[0];
                        foot = arr[1];
                    }
                    else
                    {
                        MessageBox.Show("系统流水号" + refNO + "有误！", RetailGlobal.AppTitle);
                        return retObj;
                    }
                    head = head.Trim().PadLeft(8, Convert.ToChar("0"));
                    foot = foot.Trim().PadLeft(15, Convert.ToChar("0"));
                    int year = ldt_Flow.Year;
                    int runMonth = ldt_Flow.Month;
                    int runDay = ldt_Flow.Day;
                    // This is the original sale date as yyyyMMdd, with the month and day padded to
                    // two digits.
                    string dt_base = year.ToString()+ runMonth.ToString().PadLeft(2, Convert.ToChar("0")) + runDay.ToString().PadLeft(2, Convert.ToChar("0"));
                    Payment_no = "0";
                    Payment_no = Convert.ToInt32(Math.Abs(re) * 100).ToString().PadLeft(12, Convert.ToChar("0"));
                    // A same-day refund sends the search number only, while an older one also
                    // sends the 15-digit reference. Both layouts keep the middle section at 733
                    // characters.
                    if (ldt_Flow == dtNow)
                    {
                        as_type = "04";
                        ls_mis_req = as_type + Space(4) + Payment_no + Space(12) + dt_base + Space(170) + head + Space(535) + paddedCashNo + paddedCashierNo;
                    }
                    else
                    {
                        
                        as_type = "04";
                        ls_mis_req = as_type + Space(4) + Payment_no + Space(12) + dt_base + Space(170) + head + Space(6) + foot + Space(514) + paddedCashNo + paddedCashierNo;
                    }
                    break;
                case "10":
                case "13":
                    // A non-empty reference is padded to eight digits and placed 208 characters
                    // in; an empty one gives the plain layout. In both cases the amount field is
                    // all zeros.
                    string Serial_number = refNo;
                    Payment_no = "000000000000";
                    if (Serial_number == "")
                    {
                        ls_mis_req = as_type + Space(4) + Payment_no + Space(733) + paddedCashNo + paddedCashierNo;
                    }
                    else
                    {
                        Serial_number = Serial_number.Trim().PadLeft(8, Convert.ToChar("0"));
                        ls_mis_req = as_type + Space(4) + Payment_no + Space(190) + Serial_number + Space(535) + paddedCashNo + paddedCashierNo;
                    }
                    break;
                case "09":
                case "15":
                case "52":
                    Payment_no = "000000000000";
                    ls_mis_req = as_type + Space(4) + Payment_no + Space(733) + paddedCashNo + paddedCashierNo;
                    break;
                default:
                    break;
            }

            try
            {
                // Any receipt file from an earlier transaction is removed first. PrintBank is
                // later given this file name.
                File.Delete(Application.StartupPath + "\\ICBCPRTTKT.txt");
                System.Text.StringBuilder _buf = new StringBuilder(ls_erro);
                // The integer result is not examined; success is judged only from the reply code.
                int ss = misposTrans(ls_mis_req, _buf);
                ls_erro = _buf.ToString();
                // The raw reply is saved to returnbankgh123.txt, replacing the previous copy.
                if (File.Exists(Application.StartupPath + "\\returnbankgh123.txt"))
                {
                    File.Delete(Application.StartupPath + "\\returnbankgh123.txt");
                    File.WriteAllText(Application.StartupPath + "\\returnbankgh123.txt", ls_erro + "工行银行测试日志");
                }
                else
                    File.WriteAllText(Application.StartupPath + "\\returnbankgh123.txt", ls_erro + "工行银行测试日志");
            }
            catch (Exception ex)
            {
                // If the exception comes before the reply is copied back, ls_erro keeps its 2048
                // spaces. The return code read below is then two spaces, so the failure message is
                // shown.
                Logger.Error(ex);
                MessageBox.Show("连接银联pos失败:" + ex.Message, RetailGlobal.AppTitle);
            }
            // The request and reply are logged together, separated by "||".
            bank2file(ls_mis_req + "||" + ls_erro, false);
            if (ls_erro.Length < 1) return retObj;
            string returnCode = "";
            string returnMessage = "";
            string CardNo = "";
            string AmoutNumberSource = "";
            string AmoutNumber = "";
            string SearchNo = "";
            string RefNo = "";
            // The reply layout is: return code at 218 (2 characters), card number at 2 (19),
            // amount in fen at 21 (12), search number at 204 (8), reference at 220 (15) and
            // message at 1360 (100). Type "15" reads only the code.
            if (as_type == "15")
            {
                returnCode = ls_erro.Substring(218, 2);
            }
            else
            {
                returnCode = ls_erro.Substring(218, 2);
                returnMessage = ls_erro.Substring(1360, 100);
                CardNo = ls_erro.Substring(2, 19);
                AmoutNumberSource = ls_erro.Substring(21, 12);
                SearchNo = ls_erro.Substring(204, 8);
                RefNo = ls_erro.Substring(220, 15);
            }
            if (returnCode == "00")
            {
                RetailGlobal.Bll.WriteSysLog("银联接口交易成功");
                // Sign-in ("09") sets ib_sign_in. Type "10" changes nothing else and leaves the
                // default record.
                if (as_type == "09" || as_type == "10")
                {
                    if (as_type == "09")
                        ib_sign_in = true;
                }
                else
                {
                    if (AmoutNumberSource.Length == 0 || AmoutNumberSource == "")
                    {
                        AmoutNumberSource = "0";
                    }
                    // The reply amount is in fen, so "000000007000" gives 70.00.
                    decimal iAmoutNumber = Math.Round(Convert.ToDecimal(AmoutNumberSource) / 100, 2);
                    // The memo is stored as search/reference, and the refund path splits it on
                    // '/'.
                    string payNumber = SearchNo + '/' + RefNo;
                    retObj.Card_no = CardNo;
                    retObj.Pay_way = "CRD";
                    retObj.Pay_amount = iAmoutNumber;
                    retObj.Memo = payNumber;
                    retObj.Coin_no = "RMB";
                    retObj.Coint_rate = 1;
                    ib_print = true;
                }

            }
            else
            {
                // For type "15" the message part is empty, because it is not read.
                MessageBox.Show("交易失败 代码: " + returnCode + " 原因：" + returnMessage, RetailGlobal.AppTitle);
            }

            string FileName = "ICBCPRTTKT.txt";
            // A receipt is printed for these types whether or not the reply code was "00"; sign-in
            // and type "10" print nothing. as_type here is the type actually sent, so "21" and
            // "12" sales are covered too.
            switch (as_type)
            {
                case "05":
                    PrintBank(FileName, "");

                    break;
                case "04":
                    PrintBank(FileName, "");
                    break;
                case "13":
                    PrintBank(FileName, "");
                    break;
                case "15":
                    PrintBank(FileName, "");

                    break;
                case "12":
                    PrintBank(FileName, "");
                    break;
                case "21":
                    PrintBank(FileName, "");
                    break;
                default:
                    break;
            }

            return retObj;

        }

        #endregion
    }
}
