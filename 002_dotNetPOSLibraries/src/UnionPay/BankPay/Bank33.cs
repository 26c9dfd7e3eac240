/*
 * Runs card transactions through the native BankTrans entry point of TLCardMis.dll.
 * SelectBankFunc, SelectCardPay and SelectCardRET turn a menu choice, a sale or a refund into a
 * two-character type and call TLCardMis. TLCardMis builds a fixed-width request, logs it, sends it
 * with a 1024-character reply buffer, slices the reply at fixed offsets into a Bank record and
 * passes the receipt file to PrintBank. ib_sign_in and ib_print are cleared at the start of every
 * call and set only on success. Sales and refunds open a modal form first, for the amount or for
 * the original flow number.
 */
using System;
using System.Collections.Generic;
using System.Text;
using dotNetPOS.Libraries.Models;
using System.Runtime.InteropServices;

using dotNetPOS.Libraries.Common;
using System.Windows.Forms;
using dotNetPOS.Libraries.BLL;
using System.IO;

namespace dotNetPOS.Libraries.UnionPay.BankPay
{
    public class Bank33 : UnionPayBase,IUnionPay
    {
        /// <summary>
        /// BankTrans writes its reply into strOut, which TLCardMis pre-fills with 1024 spaces.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("TLCardMis.dll", EntryPoint = "BankTrans")]
        private extern static int BankTrans1(string strIn, System.Text.StringBuilder strOut);
       
        #region IUnionPay 成员

        public void SelectBankFunc(string cashNo, string cashierNo, string flowNo)
        {
            string muban = string.Empty;
            string search_no = string.Empty;
            SelectUnionPayFunc(ref muban, ref search_no);
            switch (muban)
            {
                case "1":

                    // Sign-in is type "05". Afterwards ib_sign_in is true only if the reply code
                    // was "00".
                    TLCardMis(0, 0, "05", flowNo, cashNo, cashierNo);
                    if(ib_sign_in)
                    dotNetPOS.Libraries.Common.MsgBox.Show("签到成功。","提示");
                    else
                    dotNetPOS.Libraries.Common.MsgBox.Show("签到失败", "提示");
                    break;
                case "2":
                    TLCardMis(0, 0, "03", flowNo, cashNo, cashierNo);
                    break;
                case "3":
                    TLCardMis(0, 0, "06", flowNo, cashNo, cashierNo);
                    break;
                case "4":
                    TLCardMis(0, 0, "04", "", cashNo, cashierNo);
                    break;
                case "5":
                    TLCardMis(0, 0, "04", search_no, cashNo, cashierNo);
                    break;
                default:
                    break;
            }
        }

        public Models.Bank SelectCardPay(decimal sumCount, decimal sumPay, string cashNo, string cashierNo, string flowNo, string sellWay)
        {
            // Sales send type "00" with no reference.
            Bank retObj = TLCardMis(sumCount, sumPay, "00", "", cashNo, cashierNo);
            return retObj;
        }

        public Models.Bank SelectCardRET(decimal sumCount, decimal sumPay, string cashNo, string cashierNo, string flowNo, string sellWay)
        {
            // Refunds send type "02". flowNo is the original flow number, shown in FrmSysTranno
            // and used for the lookup.
            Bank retObj = TLCardMis(sumCount, sumPay, "02", flowNo, cashNo, cashierNo);
            return retObj;
        }
        /// <summary>
        /// This is the public entry for any type. Types other than "00", "02" and "03" to "06"
        /// return the default record at once, without a call. The record keeps an empty card
        /// number, amount 0, CRD and RMB at rate 1 unless the reply code is "00".
        /// </summary>
        public Bank TLCardMis( decimal adec_sumcount,decimal adec_sumpay,string as_type,string  as_refno,string as_cashno,string as_cashierno)
        {
            Bank retObj = new Bank();
             string ls_mis_req = ""; 
             string ls_mfga_dat = ""; 
            string ls_erro = Space(1024);
            // Both numbers lead every request as 8-character fields. PadRight does not shorten, so
            // a longer value lengthens the request and shifts every later field.
            string paddedCashNo = as_cashno.Trim().PadRight(8, ' ');
            string paddedCashierNo = as_cashierno.Trim().PadRight(8, ' ');
            ib_sign_in = false;
            ib_print = false;
            retObj.Card_no = "";
            retObj.Pay_way = "CRD";
            retObj.Pay_amount = 0;
            retObj.Memo = "";
            retObj.Coin_no = "RMB";
            retObj.Coint_rate = 1;
            switch (as_type)
            {
                ////消费        
                case "00":
                    if (adec_sumcount <= 0)
                    {
                        return retObj;
                    }
                    if (!RetailGlobal.IsPayAsSaleTotalAmt)
                    {
                        if (RetailGlobal.PosDctMax == 0.1M)
                        {
                            // Rounds down to tenths: 12.37 gives 1230 / 100, which is 12.30.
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
                    decimal iPayType = adec_sumpay;
                    // re is the amount still owed: a total of 100 less 30 paid offers 70.
                    // FrmPayWay's ReturnMoney is what gets charged, and zero or less sends
                    // nothing.
                    decimal re = adec_sumcount - iPayType;
                    FrmPayWay frm5 = new FrmPayWay("CRD", re, false);
                    frm5.ShowDialog();
                    re = frm5.ReturnMoney;
                    if (re <= 0)
                        return retObj;
                    string Payment_no = "0";
                    // The amount is whole fen padded to 12 digits, so 70.00 gives "000000007000".
                    Payment_no = Convert.ToInt32(re * 100).ToString().PadLeft(12, Convert.ToChar("0"));
                    // With 8-character numbers this comes to 8 + 8 + 2 + 12 + 170 = 200
                    // characters.
                    ls_mis_req = paddedCashNo + paddedCashierNo + "00" + Payment_no + 
                        Space(170);
                    break;

                    ////退货
                case "02":
                    // Refunds are marked with Sell_way "B".
                    retObj.Sell_way = "B";
                    retObj.Pay_way = "CRD";
                    retObj.Card_no = "";
                    retObj.Coin_no = "RMB";
                    retObj.Coint_rate = 1;
                    retObj.Pay_amount = 0;
                    retObj.Memo = "";
                    iPayType = adec_sumpay;
                    re = adec_sumcount - iPayType;
                    FrmSysTranno frm99 = new FrmSysTranno(as_refno);
                    frm99.ShowDialog();
                    string refNO = frm99.returnNO;
                    ls_mfga_dat = refNO + '%' ;
                    // The confirmed flow number is passed with a trailing '%'. A null result ends
                    // the refund without contacting the terminal.
                    Dictionary<string, string> dict_money = RetailGlobal.Bll.GetFlowMoney(as_refno, ls_mfga_dat);
                    if (dict_money == null)
                        return retObj;
                    int li_Float = 0;
                    decimal lst_CrdMoney= Convert.ToDecimal(dict_money["pay_amount"]);
                    DateTime ldt_Flow = Convert.ToDateTime(dict_money["oper_date"]).Date;
                    DateTime dtNow = DateTime.Now.Date;
                    int day = (dtNow - ldt_Flow).Days;
                    // Dates are truncated to the day, so li_Float is 1 only for a sale made today.
                    if (day >= 0 && day < 1)
                    {
                        li_Float = 1;
                    }
                    // The refund may not exceed the original card amount, and a same-day refund
                    // must equal it. With an original 50.00, a 30.00 refund is refused today but
                    // allowed later, and 60.00 is always refused.
                    if (lst_CrdMoney >= Math.Abs(re))
                    {
                        if (li_Float == 1 && lst_CrdMoney != Math.Abs(re))
                        {
                            MsgBox.Show("当天撤消银联卡付款，必须全退！");
                            return retObj;
                        }
                    }
                    else
                    {
                        MsgBox.Show("当前退货金额" + Math.Abs(re).ToString("###,##0.00") + "大于原单号为" + as_refno + "]的小票对应CRD的付款金额" + lst_CrdMoney.ToString("###,##0.00") + "，不能撤消银联卡付款！");
                        return retObj;
                    }
                    // memo holds the search number that the success path stores below. An empty
                    // memo is rejected; otherwise it is padded to six digits, so "123" becomes
                    // "000123".
                    string refno = dict_money["memo"];
                    if (refno == "")
                    {
                        MessageBox.Show("系统流水号有误！请重新输入！", RetailGlobal.AppTitle);
                        return retObj;
                    }
                    refno = refno.Trim().PadLeft(6, Convert.ToChar("0"));
                    Payment_no = Convert.ToInt32(Math.Abs(re) * 100).ToString().PadLeft(12, Convert.ToChar("0"));
                    int year = ldt_Flow.Year;
                    int runMonth = ldt_Flow.Month;
                    int runDay = ldt_Flow.Day;
                    string Flow_timd = year.ToString()+ runMonth.ToString().PadLeft(2, Convert.ToChar("0")) + runDay.ToString().PadLeft(2, Convert.ToChar("0"));


                    // A same-day refund sends code "01" with 20 spaces. An older one sends "02"
                    // with the original date (yyyyMMdd) and 12 spaces. Both come to 200 characters
                    // with 8-character numbers, and as_type stays "02" in both cases.
                    if (ldt_Flow == dtNow)
                    {
                        ls_mis_req = paddedCashNo + paddedCashierNo + "01" + Payment_no + Space(20) + refno +
                            Space(144);

                    }
                    else
                    {
                        ls_mis_req = paddedCashNo + paddedCashierNo + "02" + Payment_no + Flow_timd +
                            Space(12) + refno + Space(144);

                    }
                    break;

                case "03":
                case "04":
                case "05":
                case "06":
                    // Function codes carry a zero amount, again 8 + 8 + 2 + 12 + 170 = 200
                    // characters.
                    ls_mis_req = paddedCashNo + paddedCashierNo + as_type + "000000000000" + 
                        Space(170);
                    if (as_type == "05")
                    {
                        ib_sign_in = false;
                    }


                    break;
                default:
                    return retObj;
            }
            try
            {
                // The previous receipt file is removed before the call. PrintBank is later given
                // this file name.
                if (File.Exists(Application.StartupPath + "\\P_TackSingle.txt"))
                {
                    File.Delete(Application.StartupPath + "\\P_TackSingle.txt");
                }
                System.Text.StringBuilder _buf = new StringBuilder(ls_erro);
                // The request is saved to str_inbankgh123.txt before it is sent, replacing any
                // earlier copy.
                if (File.Exists(Application.StartupPath + "\\str_inbankgh123.txt"))
                {
                    File.Delete(Application.StartupPath + "\\str_inbankgh123.txt");
                    File.WriteAllText(Application.StartupPath + "\\str_inbankgh123.txt", ls_mis_req + "银行测试日志");
                }
                else
                    File.WriteAllText(Application.StartupPath + "\\str_inbankgh123.txt", ls_mis_req + "银行测试日志");
                // The integer result is ignored; success is read from the reply code.
                BankTrans1(ls_mis_req, _buf);
                ls_erro = _buf.ToString();
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                // If the failure comes before the reply is copied back, ls_erro stays 1024 spaces
                // and the return code read below is two spaces.
                dotNetPOS.Libraries.Common.MsgBox.Show("连接银联pos失败！");
            }
            if (ls_erro.Length < 1) return retObj;
            string returnCode = "";
            string CardNo = "";
            string SearchNo = "";
            string AmoutNumberSource = "";
            string returnMessage = "";
            // Replies to the function codes carry only a return code. Payment replies are sliced
            // at fixed offsets, and a reply shorter than 88 characters is padded with spaces first.
            ls_erro = ls_erro.PadRight(88);
            if (as_type == "03" || as_type == "04" || as_type == "05" || as_type == "06")
            {
                if (as_type == "05")
                {
                    // This flag is set only when the return code shows success.
                    ib_sign_in = ls_erro.Substring(0, 2) == "00";
                }
                returnCode = ls_erro.Substring(0, 2);
            }
            else
            {
                // The reply layout is: code at 0 (2 characters), card number at 6 (20), search
                // number at 30 (6), amount in fen at 36 (12) and message at 48 (40).
                returnCode = ls_erro.Substring(0, 2);
                CardNo = ls_erro.Substring(6, 20);
                SearchNo = ls_erro.Substring(30, 6);
                AmoutNumberSource = ls_erro.Substring(36, 12);
                returnMessage = ls_erro.Substring(48, 40);
            }
            // Function codes reach this point too. Their amount is empty, so the record gets
            // amount 0 and an empty card number, and ib_print is still set.
            if (returnCode == "00")
            {
                RetailGlobal.Bll.WriteSysLog("农行银联接口交易成功");
                if (AmoutNumberSource.Length == 0 || AmoutNumberSource == "")
                {
                    AmoutNumberSource = "0";
                }
                decimal iAmoutNumber = Math.Round(Convert.ToDecimal(AmoutNumberSource) / 100, 2);
                // The memo is the search number alone, which the refund path reads back and pads
                // to six digits.
                string payNumber = SearchNo;
                retObj.Card_no = CardNo;
                retObj.Pay_way = "CRD";
                retObj.Pay_amount = iAmoutNumber;
                retObj.Memo = payNumber;
                retObj.Coin_no = "RMB";
                retObj.Coint_rate = 1;
                ib_print = true;
            }
            else
            {
                    // A failed sign-in shows no message here, because SelectBankFunc reports it
                    // from ib_sign_in.
                    if(!as_type.Equals("05"))
                        MsgBox.Show("交易失败 代码: " + returnCode + " 原因：" + returnMessage, RetailGlobal.AppTitle);
            }

            string FileName = "P_TackSingle.txt";
            // Receipts are printed for sales, refunds (as_type stays "02") and function codes
            // "03", "04" and "06", whether or not the transaction succeeded. Sign-in prints
            // nothing.
            switch (as_type)
            {
                case "00":
                    PrintBank(FileName, "");
                    break;
                case "01":
                    PrintBank(FileName, "");
                    break;
                case "02":
                    PrintBank(FileName, "");
                    break;
                case "03":
                    PrintBank(FileName, "");
                    break;
                case "04":
                    PrintBank(FileName, "");
                    break;
                case "06":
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
