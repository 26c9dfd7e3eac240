/*
 * Drives a bank card terminal through the native MisPosInterface call in MISPOS.DLL. Each
 * operation fills an InputStruct of fixed-width character fields, makes one call and reads the
 * result from the OutputStruct the library fills in. Menu actions, sales and voids all go through
 * MisPosInterface1, which maps the two-digit internal type to the terminal's transaction code,
 * runs the dialogs and database checks a payment or void needs, and returns a Bank record that
 * stays blank unless the response code is "00". The inherited ib_sign_in flag carries the sign-in
 * result back to SelectBankFunc, and ib_print is set on any success. Cash and cashier numbers come
 * from RetailGlobal rather than from the method parameters.
 */
using System;
using System.Runtime.InteropServices;
using dotNetPOS.Libraries.Models;
using dotNetPOS.Libraries.Common;
using dotNetPOS.Libraries.BLL;

namespace dotNetPOS.Libraries.UnionPay.BankPay
{
    public class Bank05 : UnionPayBase,IUnionPay
    {
        /// <summary>
        /// Both structs are passed by reference, so the library reads the request and writes the
        /// response into the same memory. The uint it returns is not examined.
        /// </summary>
        [DllImport("MISPOS.DLL")]
        private static extern uint MisPosInterface(ref InputStruct input, ref OutputStruct ouput);
        #region 新加
        /// <summary>
        /// 营业员签到
        /// </summary>
        /// <param name="cashNo"></param>
        /// <param name="cashierNo"></param>
        /// <param name="flowNo"></param>
        public void SelectBankFunc(string cashNo, string cashierNo, string flowNo)
        {
            string strSelect = string.Empty;
            string strMemo = string.Empty;
            // The chosen menu item arrives in strSelect. For item "5", the text returned in
            // strMemo is passed as the reference.
            SelectUnionPayFunc(ref strSelect, ref strMemo);
            switch (strSelect)
            {
                case "1":         //签到
                    // Sign-in is internal type "00", sent as Q1. MisPosInterface1 sets ib_sign_in
                    // only when the response code is "00" and shows no failure message of its own
                    // for Q1, so this branch reports the outcome.
                    MisPosInterface1(0, 0, "00", "");
                    if (ib_sign_in)
                    {
                        MsgBox.Show("签到成功。", "提示");
                    }
                    else
                    {
                        MsgBox.Show("签到失败", "提示");
                    }
                    break;
                case "2":       //重打印
                    // Reprint, settlement and sign-off are sent as S4, Q2 and Q3 and carry no
                    // amount.
                    MisPosInterface1(0, 0, "08", "");
                    break;
                case "3":       //结算
                    MisPosInterface1(0, 0, "02", "");
                    break;
                case "4":      //银行签退
                    MisPosInterface1(0, 0, "22", "");
                    break;
                case "5":       //上下翻
                    MisPosInterface1(0, 0, "23", strMemo);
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
            // A sale is internal type "03", sent as S1. The charged amount is confirmed in a
            // dialog inside MisPosInterface1.
            Bank b = MisPosInterface1(sumCount, sumPay, "03", "");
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
            // A void is internal type "04", sent as S2. flowNo is the original receipt number used
            // to look up the original card payment.
            Bank b = MisPosInterface1(sumCount, sumPay, "04", flowNo);
            return b;
        }


        #endregion


        /// <summary>
        /// Builds and sends one terminal request and converts the response into a Bank record.
        /// sumCount - sumPay is the amount owed or refunded, and refNo is the original receipt
        /// number for voids. Unknown types, cancelled dialogs and failed checks return the blank
        /// record without calling the library.
        /// </summary>
        private Bank MisPosInterface1(decimal sumCount, decimal sumPay, string type, string refNo)
        {
            //清空记录变量
            InputStruct input = new InputStruct();
            OutputStruct ouput = new OutputStruct();
            // Every field is pre-filled with spaces at its fixed width, so an unset request field
            // is sent as blanks and a response field the library does not write reads back as
            // blanks.
            input.transtype = Space(2).ToCharArray();
            input.transamount = Space(12).ToCharArray();
            input.oldauthno = Space(6).ToCharArray();
            input.oldpostrace = Space(6).ToCharArray();
            input.oldhosttrace = Space(12).ToCharArray();
            input.oldtransdate = Space(8).ToCharArray();
            input.cashpcnum = Space(20).ToCharArray();
            input.cashiernum = Space(20).ToCharArray();
            ouput.rspcode = Space(2).ToCharArray();
            ouput.rspmsg = Space(40).ToCharArray();
            ouput.transtype = Space(2).ToCharArray();
            ouput.merchantname = Space(40).ToCharArray();
            ouput.merchantnum = Space(15).ToCharArray();
            ouput.terminalnum = Space(8).ToCharArray();
            ouput.transcardnum = Space(19).ToCharArray();
            ouput.expdate = Space(4).ToCharArray();
            ouput.batchnum = Space(6).ToCharArray();
            ouput.oldbatchnum = Space(6).ToCharArray();
            ouput.postracenum = Space(6).ToCharArray();
            ouput.oldpostracenum = Space(6).ToCharArray();
            ouput.hosttrace = Space(12).ToCharArray();
            ouput.settledate = Space(8).ToCharArray();
            ouput.transdate = Space(8).ToCharArray();
            ouput.transtime = Space(6).ToCharArray();
            ouput.authornum = Space(6).ToCharArray();
            ouput.transamount = Space(12).ToCharArray();
            ouput.cardtype = Space(3).ToCharArray();
            ouput.cardnamecode = Space(4).ToCharArray();
            ouput.cardname = Space(20).ToCharArray();
            ouput.ticketcontent = Space(1024).ToCharArray();

            Bank bankTemp = new Bank();
            string sysRefNo;
            string strCashier, strRefer;
            string m_Strmemo;
            string strD, strP;
            decimal m_Amt = sumCount;
            string m_Ref = refNo;
            string strSend = type;
            string strCash = RetailGlobal.CashNo;
            string strPCash = RetailGlobal.CashierNo;
            // Each number is forced to exactly 20 characters: "01" becomes "01" followed by 18
            // spaces, and a longer value keeps only its first 20.
            if (strCash.Length < 20)
            {
                strD = strCash.PadRight(20, ' ');             //送银联需要的字符编码格式为定长20的字符格式。
            }
            else
            {
                strD = strCash.Substring(0, 20);
            }
            if (strPCash.Length < 20)
            {
                strP = strPCash.PadRight(20, ' ');
            }
            else
            {
                strP = strPCash.Substring(0, 20);
            }
            //清空信息
            bankTemp.Card_no = "";
            bankTemp.Pay_way = "CRD";
            bankTemp.Pay_amount = 0;
            bankTemp.Memo = "";
            bankTemp.Coin_no = "RMB";
            bankTemp.Coint_rate = 1;
            switch (strSend)
            {
                case "00":
                case "01":
                case "02":
                case "08":
                case "22":
                    // Maps the internal type to the terminal code: "00" to Q1, "02" to Q2, "08" to
                    // S4 and "22" to Q3. "01" is sent unchanged.
                    switch (strSend)
                    {
                        case "00":
                            strSend = "Q1";
                            break;
                        case "01":
                            break;
                        case "02":
                            strSend = "Q2";

                            break;
                        case "08":
                            strSend = "S4";
                            break;
                        case "22":
                            strSend = "Q3";
                            break;
                    }
                    // Only sign-in clears ib_sign_in first, so other operations leave the previous
                    // sign-in state in place.
                    if (strSend == "Q1")
                    {
                        ib_sign_in = false;
                    }
                    break;
                case "03":
                    strSend = "S1";

                    // Nothing is sent for a zero or negative total.
                    if (sumCount <= 0) return bankTemp;

                    if (!RetailGlobal.IsPayAsSaleTotalAmt)
                    {
                        if (RetailGlobal.PosDctMax == 0.1M)
                        {
                            // Same truncation as the sale path: 12.34 becomes 12.30 here, and
                            // stays 12.34 in the 0.01 branch below.
                            sumCount = (sumCount * 100 - (sumCount * 100) % 10) / 100;
                        }
                        if (RetailGlobal.PosDctMax == 0.01M)
                        {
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
                    decimal sumPayBank = sumPay;
                    decimal ret = sumCount - sumPayBank;
                    // The dialog opens with the outstanding amount, and ReturnMoney is what the
                    // cashier confirms. Zero or less ends the sale.
                    FrmPayWay frmPayWay = new FrmPayWay("CRD", ret, false);
                    frmPayWay.ShowDialog();
                    ret = frmPayWay.ReturnMoney;
                    if (ret <= 0) return bankTemp;

                    // 12.30 is sent as 000000001230. For a sale only the amount field is set, and
                    // the reference fields stay blank.
                    Int32 i32Ret = Convert.ToInt32(ret * 100);
                    string strReid = i32Ret.ToString().PadLeft(12, '0');

                    input.transamount = strReid.ToCharArray();
                    break;
                case "04":
                    strSend = "S2";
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
                    //输入小票号码
                    FrmSysTranno frmSysTranno = new FrmSysTranno(refNo);
                    frmSysTranno.ShowDialog();
                    sysRefNo = frmSysTranno.returnNO;
                    m_Ref = sysRefNo + '%';
                    // A void here must always refund the whole original payment, whatever its
                    // date. For an original 50.00 only 50.00 is accepted, and 30.00 or 60.00 is
                    // rejected with the matching message.
                    int intCount = 1; //撤消，必须是全额
                    System.Collections.Generic.Dictionary<string, string> d1 = RetailGlobal.Bll.GetFlowMoney(refNo, m_Ref);
                    if (d1 == null) return bankTemp;

                    decimal moneyTemp = Convert.ToDecimal(d1["pay_amount"]);
                    if (moneyTemp >= Math.Abs(ret))
                    {
                        if (intCount == 1)
                        {
                            if (moneyTemp != Math.Abs(ret))
                            {
                                //撤消退，必须是全额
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
                    //机器号分割
                    string[] strM = d1["memo"].Split('/');
                    if (strM.Length > 1)
                    {
                        strCashier = strM[0];
                        strRefer = strM[1];
                    }
                    else
                    {
                        MsgBox.Show("系统流水号" + sysRefNo + "有误！", RetailGlobal.AppTitle);
                        return bankTemp;
                    }
                    m_Strmemo = d1["memo"];
                    DateTime dtm = Convert.ToDateTime(d1["oper_date"]);
                    m_Strmemo = m_Strmemo.Trim().PadRight(8, '0');
                    strRefer = strRefer.Trim().PadRight(15, '0');
                    // The month and day are zero-padded on the left, so March 5 gives "03" and
                    // "05". strTransDate is built but never sent.
                    string strTransDate = dtm.Year.ToString()
                        + dtm.Month.ToString().PadLeft(2, '0')
                        + dtm.Day.ToString().PadLeft(2, '0');

                    //金额
                    i32Ret = Convert.ToInt32(Math.Abs(ret) * 100);
                    strReid = i32Ret.ToString().PadLeft(12, '0');

                    input.transamount = strReid.ToCharArray();
                    input.oldpostrace = sysRefNo.ToCharArray();
                    break;
                case "05":
                    // S3 follows the void steps but only checks that the refund does not exceed
                    // the original amount. It also sends the original host trace and transaction
                    // date.
                    strSend = "S3";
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
                    //输入小票号码
                    frmSysTranno = new FrmSysTranno(refNo);
                    frmSysTranno.ShowDialog();
                    sysRefNo = frmSysTranno.returnNO;
                    m_Ref = sysRefNo + '%';
                    d1 = RetailGlobal.Bll.GetFlowMoney(refNo, m_Ref);
                    moneyTemp = Convert.ToDecimal(d1["pay_amount"]);
                    if (moneyTemp >= Math.Abs(ret))
                    {

                    }
                    else
                    {
                        MsgBox.Show("当前退货金额" + Math.Abs(ret).ToString("###,##0.00") + "大于原单号为" + refNo + "]的小票对应CRD的付款金额" + moneyTemp.ToString("###,##0.00") + "，不能撤消银联卡付款！");
                        return bankTemp;
                    }
                    //机器号分割
                    strM = d1["memo"].Split('/');
                    if (strM.Length > 1)
                    {
                        strCashier = strM[0];
                        strRefer = strM[1];
                    }
                    else
                    {
                        MsgBox.Show("系统流水号" + sysRefNo + "有误！", RetailGlobal.AppTitle);
                        return bankTemp;
                    }
                    m_Strmemo = d1["memo"];
                    dtm = Convert.ToDateTime(d1["oper_date"]);
                    // The stored memo, trimmed and right-padded with '0' to at least 8 characters,
                    // becomes the old host trace: "1234" gives "12340000".
                    m_Strmemo = m_Strmemo.Trim().PadRight(8, '0');
                    strRefer = strRefer.Trim().PadRight(15, '0');
                    strTransDate = dtm.Year.ToString()
                        + dtm.Month.ToString().PadLeft(2, '0')
                        + dtm.Day.ToString().PadLeft(2, '0');
                   
                    //金额
                    i32Ret = Convert.ToInt32(ret * 100);
                    strReid = i32Ret.ToString().PadLeft(12, '0');

                    input.transamount = strReid.ToCharArray();
                    input.oldpostrace = sysRefNo.ToCharArray();
                    input.oldhosttrace = m_Strmemo.ToCharArray();
                    // Sends the original month and day as MMDD, for example March 5 gives
                    // "0305".
                    input.oldtransdate = (dtm.Month.ToString().PadLeft(2, '0') + dtm.Day.ToString().PadLeft(2, '0')).ToCharArray();
                    break;
                default:
                    return bankTemp;
            }
            // The mapped code, not the internal type, goes into transtype. The 20-character cash
            // and cashier numbers are added to every request.
            input.transtype = strSend.ToCharArray();
            input.cashpcnum = strD.ToCharArray();     //设备编号
            input.cashiernum = strP.ToCharArray();    //操作员编号
            // rspcode is blanked again right before the call. If the call throws, the code stays
            // two spaces, the exception is logged and shown, and the failure branch below reports
            // it as well.
            ouput.rspcode = Space(2).ToCharArray();
            try
            {
                MisPosInterface(ref input, ref ouput);
            }

            catch (Exception e)
            {
                Logger.Error(e);
                MsgBox.Show("连接银联pos失败！", RetailGlobal.AppTitle);
            }
            // Response fields are read back as strings of their full fixed width, including any
            // trailing spaces.
            string result_code = new string(ouput.rspcode);
            string result_msg = new string(ouput.rspmsg);
            string t_amt = new string(ouput.transamount);
            string t_pos_seri = new string(ouput.transcardnum);
            string t_msg = new string(ouput.hosttrace);
            string t_tracno = new string(ouput.postracenum);

            // On success, Card_no comes from transcardnum and Memo from hosttrace.
            if (result_code == "00")
            {
                // The amount is in cents, so 000000001230 gives 12.30.
                decimal t_amt2 = Math.Round((Convert.ToDecimal(t_amt) / 100), 2);
                string t_memo = t_msg;
                bankTemp.Card_no = t_pos_seri;
                bankTemp.Pay_way = "CRD";
                bankTemp.Pay_amount = t_amt2;
                bankTemp.Memo = t_memo;
                bankTemp.Coin_no = "RMB";
                bankTemp.Coint_rate = 1;
                if (strSend == "Q1")
                    ib_sign_in = true;
                ib_print = true;
            }
            else
            {
                // A failed sign-in shows nothing here, because SelectBankFunc shows its own
                // message.
                if (strSend != "Q1")
                    MsgBox.Show("交易失败 代码: " + result_code + " 原因：" + result_msg, RetailGlobal.AppTitle);
            }
            return bankTemp;
        }
    }
}
