/*
 * Drives card sales, refunds and terminal functions through a native library that takes one
 * fixed-layout request string and writes its reply into a buffer. SelectBankFunc turns a menu
 * choice from SelectUnionPayFunc into a BankPos type code, and SelectCardPay and SelectCardRET
 * pass types "1" and "4" with the sale totals. BankPos builds the request, calls InterfaceDll,
 * slices the reply at fixed offsets and returns a Bank record whose Pay_amount stays 0 on every
 * early exit or failed reply. The inherited ib_sign_in and ib_print flags are cleared at the start
 * of each BankPos call and set again only on a "00" reply.
 */
using dotNetPOS.Libraries.BLL;
using dotNetPOS.Libraries.Common;
using dotNetPOS.Libraries.Models;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;

namespace dotNetPOS.Libraries.UnionPay.BankPay
{
    public class Bank16 : UnionPayBase, IUnionPay
    {
        /// <summary>
        /// Native entry point loaded from a fixed absolute path; strIn is the request layout
        /// assembled in BankPos and strOut is a StringBuilder pre-sized by appending Space(256),
        /// which the library fills with the reply.
        /// </summary>
        [DllImport("C:\\gmc\\card\\interface.dll")]
        private static extern int InterfaceDll(string strIn, StringBuilder strOut);
        #region - CA754v2.0银行动态库 -
        /// <summary>
        /// Menu choices "3" and "5" do nothing. Choice "1" sends type "0", which goes out as
        /// sign-in request "05", and reports the result by reading ib_sign_in, which BankPos sets
        /// only on a "00" reply. Choices "2" and "4" send types "3" and "2".
        /// </summary>
        public void SelectBankFunc(string cashNo, string cashierNo, string flowNo)
        {
            string cKind = string.Empty;
            string FlowNo = string.Empty;
            SelectUnionPayFunc(ref cKind, ref FlowNo);
            switch (cKind)
            {
                case "1":
                    BankPos(0, 0, "0", "", cashNo, cashierNo);
                    if (!ib_sign_in)
                    {
                        MsgBox.Show("签到失败", "提示");
                        return;
                    }
                    MsgBox.Show("签到成功。", "提示");
                    return;
                case "2":
                    BankPos(0, 0, "3", "", cashNo, cashierNo);
                    return;
                case "3":
                    return;
                case "4":
                    BankPos(0, 0, "2", "", cashNo, cashierNo);
                    return;
                case "5":
                    return;
            }
        }

        /// <summary>
        /// 消费交易
        /// </summary>
        /// <param name="sumCount"></param>
        /// <param name="sumPay"></param>
        /// <param name="cashNo"></param>
        /// <param name="cashierNo"></param>
        /// <param name="flowNo"></param>
        /// <returns></returns>
        public Bank SelectCardPay(decimal sumCount, decimal sumPay, string cashNo, string cashierNo, string flowNo, string sellWay)
        {
            // Type "1" makes BankPos ask the cashier for the card amount against the unpaid
            // remainder, sumCount minus sumPay; flowNo is passed as refNo, but the sale request
            // overwrites it and never sends it.
            Bank myBank = BankPos(sumCount, sumPay, "1", flowNo, cashNo, cashierNo);
            return myBank;
        }

        /// <summary>
        /// 退货交易
        /// </summary>
        /// <param name="sumCount"></param>
        /// <param name="sumPay"></param>
        /// <param name="cashNo"></param>
        /// <param name="cashierNo"></param>
        /// <param name="flowNo"></param>
        /// <returns></returns>
        public Bank SelectCardRET(decimal sumCount, decimal sumPay, string cashNo, string cashierNo, string flowNo, string sellWay)
        {
            // Type "4" treats flowNo as the original receipt number, looks up that receipt's card
            // payment and sends a same-day or later-day refund request.
            Bank myBank = BankPos(sumCount, sumPay, "4", flowNo, cashNo, cashierNo);
            return myBank;
        }

        /// <summary>
        /// 调用银联动态库交易
        /// </summary>
        /// <param name="sumCount"></param>
        /// <param name="sumPay"></param>
        /// <param name="type"></param>
        /// <param name="refNo"></param>
        /// <param name="cashNo"></param>
        /// <param name="cashierNo"></param>
        /// <returns></returns>
        private Bank BankPos(decimal sumCount, decimal sumPay, string type, string refNo, string cashNo, string cashierNo)
        {
            // Type codes are "1" sale, "4" refund, and "3", "2" and "0" fixed requests with a zero
            // amount; any other code returns at once. The record starts as an empty CRD/RMB entry,
            // so every early return yields Pay_amount 0.
            Bank myBank = new Bank();
            decimal money = sumCount;
            string str_sInParam = refNo, transType = type, str_sOutParam = Space(256);
            StringBuilder sOutParam = new StringBuilder();
            sOutParam.Append(str_sOutParam);
            // The register and cashier numbers are each right-padded to 8 characters and form the
            // first 16 characters of every request; a value longer than 8 is kept whole and pushes
            // every later field to the right.
            string cashierno = cashNo.PadRight(8, ' ');
            string oper_id = cashierNo.PadRight(8, ' ');
            // Trailing trace value from 0 to 998, written without leading zeros, so it adds one to
            // three characters at the end of the request.
            string randomTraceNum = new System.Random().Next(0, 999).ToString();
            int intTemp;
            ib_sign_in = false;
            ib_print = false;
            myBank.Card_no = "";
            myBank.Pay_way = "CRD";
            myBank.Pay_amount = 0;
            myBank.Memo = "";
            myBank.Coin_no = "RMB";
            myBank.Coint_rate = 1;
            switch (transType)
            {
                case "1":

                    money = sumCount;
                    // A zero or negative sale total ends the sale before any dialog opens or the
                    // terminal is called.
                    if (money <= 0)
                        return myBank;

                    break;
                case "4":

                    myBank.Sell_way = "B";
                    myBank.Pay_way = "CRD";
                    myBank.Card_no = "";
                    myBank.Coin_no = "RMB";
                    myBank.Coint_rate = 1;
                    myBank.Pay_amount = 0;
                    myBank.Memo = "";

                    money = sumCount;

                    decimal sum_pay_amount;
                    sum_pay_amount = sumPay;
                    // money becomes the refund amount, sumCount minus sumPay. The later checks use
                    // Math.Abs, so a negative difference works the same way; for example, -50.00
                    // is checked as 50.00.
                    money = money - sum_pay_amount;
                    FrmSysTranno frmSysTranno = new FrmSysTranno(refNo);
                    frmSysTranno.ShowDialog();
                    string returnTranno = frmSysTranno.returnNO;


                    // The cashier enters or confirms the original sale's system transaction
                    // number, and a % is appended to it before it goes to GetFlowMoney together
                    // with refNo.
                    str_sInParam = returnTranno + '%';


                    // A null result ends the refund with the empty record. Otherwise the
                    // dictionary must hold the original CRD pay amount, operation date and memo.
                    Dictionary<string, string> dic = RetailGlobal.Bll.GetFlowMoney(refNo, str_sInParam);
                    decimal pay_amount;
                    DateTime oper_date;
                    DateTime dtOldDate;
                    DateTime dtNow;
                    string[] memo;
                    int dateDiff;
                    string loadMemo1, loadMemo2, PreAuthNum2, BizDateNew2, PayAmtNew;
                    int returnType = 0;

                    if (dic != null)
                    {
                        pay_amount = Convert.ToDecimal(dic[RetailTableHeadersField.FlowBank.Pay_amount]);
                        oper_date = Convert.ToDateTime(dic[RetailTableHeadersField.FlowBank.Oper_date]);
                        dtNow = DateTime.Now.Date;
                        dtOldDate = oper_date.Date;
                        // Whole days from the original sale date to today; a sale made yesterday
                        // gives 1. Only 0 counts as a same-day refund, and any other value,
                        // including a negative one, takes the later-day path below.
                        dateDiff = (dtNow - dtOldDate).Days;
                        if (dateDiff >= 0 && dateDiff < 1)
                        {
                            returnType = 1; //当天退
                        }
                        // The refund must not exceed the original card amount, and a same-day
                        // refund must equal it. An original 100.00 with a 60.00 refund is refused
                        // today but allowed on a later day.
                        if (pay_amount >= Math.Abs(money))
                        {
                            if (returnType == 1
                                &&
                                pay_amount != Math.Abs(money))
                            {
                                MsgBox.Show("当天撤消银联卡付款，必须全退！");
                                return myBank;
                            }
                        }
                        else
                        {
                            MsgBox.Show("当前退货金额" + Math.Abs(money).ToString("###,##0.00") + "大于原单号为" + refNo + "]的小票对应CRD的付款金额" + pay_amount.ToString("###,##0.00") + "，不能撤消银联卡付款！");
                            return myBank;
                        }
                        // The memo is the refNra/authNum pair this class stores after a successful
                        // payment. Without a slash it cannot be split, so the refund stops with an
                        // error message.
                        memo = dic[RetailTableHeadersField.FlowBank.Memo].Split('/');
                        if (memo.Length > 1)
                        {
                            loadMemo1 = memo[0];
                            loadMemo2 = memo[1];
                        }
                        else
                        {
                            MsgBox.Show("系统流水号" + returnTranno + "有误！", RetailGlobal.AppTitle);
                            return myBank;
                        }
                        // Right-padding with zeros fixes the old trace at 6 characters and the old
                        // reference at 12, matching their slots in the request.
                        PreAuthNum2 = loadMemo1.Trim().PadRight(6, '0');
                        BizDateNew2 = loadMemo2.Trim().PadRight(12, '0');
                        // Original sale date as yyyyMMdd; month 3, day 5 ends in 0305.
                        string BizDate2 = (oper_date.Year).ToString() + (oper_date.Month).ToString().PadLeft(2, '0') + (oper_date.Day).ToString().PadLeft(2, '0');
                        // Amount in fen, left-padded to 12 digits: 12.34 becomes 1234 and then
                        // 000000001234.
                        intTemp = Convert.ToInt32(Math.Abs(money) * 100);
                        PayAmtNew = intTemp.ToString().PadLeft(12, '0');
                        if (dateDiff >= 0 && dateDiff < 1)
                        {
                            transType = "01"; //当天退
                            // Same-day layout: 16 characters of register and cashier, type 01, the
                            // 12-digit amount, Space(20), the 6-character old trace and the trace
                            // value.
                            str_sInParam = cashierno + oper_id + transType + PayAmtNew + Space(20) + PreAuthNum2 + randomTraceNum;
                        }
                        else
                        {
                            transType = "02"; //隔天退
                            // The later-day layout puts the 8-digit original date and the
                            // 12-character old reference where the same-day layout has Space(20),
                            // and sends 000000 in place of the old trace.
                            str_sInParam = cashierno + oper_id + transType + PayAmtNew + BizDate2 + BizDateNew2 + "000000" + randomTraceNum;
                        }


                    }
                    else
                    {
                        return myBank;
                    }
                    break;
                case "3":
                    transType = "03";//预授权
                    // Fixed requests carry a zero amount in the same field widths as a sale.
                    str_sInParam = cashierno + oper_id + transType + "000000000000" + Space(20) + "000000" + randomTraceNum;
                    break;
                case "2":
                    transType = "04";//完成
                    str_sInParam = cashierno + oper_id + transType + "000000000000" + Space(20) + "000000" + randomTraceNum;
                    break;
                case "0":
                    transType = "05";//补签到
                    str_sInParam = cashierno + oper_id + transType + "000000000000" + Space(20) + "000000" + randomTraceNum;
                    break;
                default:
                    return myBank;
            }
            // Only a sale reaches this step. The remainder is money, after the optional rounding,
            // minus sumPay, and the FrmPayWay dialog returns the amount actually charged to the
            // card.
            if (type == "1")
            {
                if (!RetailGlobal.IsPayAsSaleTotalAmt)
                {
                    // With PosDctMax 0.1 the fen are dropped (12.34 becomes 12.30). With 0.01 whole
                    // fen are kept (12.34 stays 12.34).
                    if (RetailGlobal.PosDctMax == (decimal)0.1) { money = (((money * 100) - (money * 100) % 10) / 100); }
                    if (RetailGlobal.PosDctMax == (decimal)0.01) { money = (((money * 100) - (money * 100) % 1) / 100); }
                    if (RetailGlobal.PosDctMax == (decimal)0.005) { decimal ddd = money; money = ddd; }
                    if (RetailGlobal.PosDctMax == (decimal)0.05) { decimal aaa = money; money = aaa; }
                }
                decimal sumpayamount = sumPay;
                decimal sumpay = money - sumpayamount;
                FrmPayWay myForm2 = new FrmPayWay("CRD", sumpay, false);
                myForm2.ShowDialog();
                sumpay = myForm2.ReturnMoney;
                // Cancelling or returning zero from the dialog ends the sale without calling the
                // terminal.
                if (sumpay <= 0)
                    return myBank;
                // Same fen conversion as the refund path; 45.60 becomes 000000004560.
                intTemp = Convert.ToInt32(sumpay * 100);
                string str_sMoney = intTemp.ToString().PadLeft(12, '0');
                transType = "00";//消费
                str_sInParam = cashierno + oper_id + transType + str_sMoney + Space(20) + "000000" + randomTraceNum;
            }

            try
            {
                // Cleared first, so an exception from the native call leaves an empty reply and
                // the length check below returns the empty record.
                str_sOutParam = "";
                InterfaceDll(str_sInParam, sOutParam);
                str_sOutParam = sOutParam.ToString();
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                MsgBox.Show("连接银联pos失败:" + ex.Message, RetailGlobal.AppTitle);
            }
            if (str_sOutParam.Length < 1)
                return myBank;
            // Padding to 68 characters keeps every fixed-offset Substring below in range, even for
            // a short reply; the last field ends at offset 67.
            str_sOutParam = str_sOutParam.PadRight(68, ' ');
            //返回码
            string rspCode = str_sOutParam.Substring(0, 2);
            //卡号
            string cardNo = str_sOutParam.Substring(6, 20);
            //覆盖标志
            string cover = str_sOutParam.Substring(21, 1);
            //交易金额
            string transAmount = str_sOutParam.Substring(36, 12);
            //出票单号
            string refNra = str_sOutParam.Substring(30, 6);
            //授权码
            string authNum = str_sOutParam.Substring(56, 12);
            // Only reply code 00 fills the record. Any other code is shown to the cashier and
            // leaves Pay_amount at 0.
            if (rspCode == "00")
            {

                decimal pay_amount3 = 0;
                // Requests 03 and 04 carry no money, so their amount stays 0. The others convert
                // the 12-digit fen value; for example, 000000001234 gives 12.34.
                if (transType != "03" && transType != "04")
                {
                    pay_amount3 = Math.Round(Convert.ToDecimal(transAmount) / 100, 2);
                }
                // The memo joins the 6-character refNra and the 12-character authNum with a slash;
                // the refund path splits it back into the old trace and the old reference.
                string memo3 = refNra + "/" + authNum;
                myBank.Card_no = cardNo;
                myBank.Pay_way = "CRD";
                myBank.Pay_amount = pay_amount3;
                myBank.Memo = memo3;
                myBank.Coin_no = "RMB";
                myBank.Coint_rate = 1;
                ib_print = true;

                if (transType == "05")
                {
                    ib_sign_in = true;
                }
            }
            else
            {
                MsgBox.Show("交易失败 代码: " + rspCode, RetailGlobal.AppTitle);
            }
            string strFileName = "c:\\gmc\\card\\Receipt.txt";
            // The receipt file is printed after every request except sign-in 05, whatever the
            // reply code was.
            switch (transType)
            {
                case "05":
                    break;
                default:
                    PrintBank(strFileName, "PATH");
                    break;
            }
            return myBank;
        }
        #endregion
    }
}
