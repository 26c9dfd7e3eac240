/*
 * Drives a bank card terminal through the native CardTrans call in sldll.dll, which takes one
 * fixed-layout text request and fills a text reply. The IUnionPay entry points for payment, refund
 * and the utility menu all pass a one-character type code to CardTransPos. CardTransPos asks the
 * cashier for the amount or the original receipt number through dialogs, builds the request, logs
 * it with bank2file, calls the terminal, slices the reply and prints the receipt file. On success
 * the result comes back as a Bank record whose Memo holds "trace/reference", and a later refund
 * reads that same Memo back from the stored flow to address the original transaction. The
 * inherited ib_sign_in and ib_print flags are reset at the start of every CardTransPos call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Runtime.InteropServices;
using dotNetPOS.Libraries.BLL;
using dotNetPOS.Libraries.Models;
using dotNetPOS.Libraries.Common;
using dotNetPOS.Libraries.DAL;
using dotNetPOS.Libraries.Utils;

namespace dotNetPOS.Libraries.UnionPay.BankPay
{
    public class Bank22 : UnionPayBase, IUnionPay
    {
        /// <summary>
        /// The native side writes its reply into the StringBuilder, so the caller must hand it a
        /// buffer that already has room (see the 256-space fill in CardTransPos).
        /// </summary>
        [DllImport("sldll.dll", EntryPoint = "CardTrans")]
        private static extern int CardTrans1(String str_input, StringBuilder str_output);

        /// <summary>
        /// Maps the utility menu choice to CardTransPos type codes: 2 → "3" detail query, 3 → "0"
        /// balance, 5 → "2" settlement query for the entered original number. Sign-in (1) and
        /// reprint (4) only show a not-available message, and any other choice does nothing.
        /// </summary>
        public void SelectBankFunc(string cashNo, string cashierNo, string flowNo)
        {
            string optType = string.Empty;
            string oriTranno = string.Empty;
            SelectUnionPayFunc(ref optType, ref oriTranno);

            switch (optType)
            {
                case "1":// 签到 
                    MsgBox.Show("没有此功能！", "提示");
                    break;
                case "2":// 交易明细查询 
                    CardTransPos(0, 0, "3", "", cashNo, cashierNo);
                    break;
                case "3":  // 余额查询 
                    CardTransPos(0, 0, "0", "", cashNo, cashierNo);
                    break;
                case "4":// 打印最后一笔交易 
                    MsgBox.Show("没有此功能！", "提示");
                    break;
                case "5":  // 前笔结算查询 
                    CardTransPos(0, 0, "2", oriTranno, cashNo, cashierNo);
                    break;
            }
        }

        /// <summary>
        /// Card sale uses type "1" with the sale total and the amount already paid; flowNo goes
        /// into the request's 76-character reference field.
        /// </summary>
        public Bank SelectCardPay(decimal sumCount, decimal sumPay, string cashNo, string cashierNo, string flowNo, string sellWay)
        {


            dotNetPOS.Libraries.Models.Bank bank = CardTransPos(sumCount, sumPay, "1", flowNo, cashNo, cashierNo);

            return bank;
        }

        /// <summary>
        /// Refund uses type "4"; flowNo is the original receipt number used to look up the stored
        /// card payment.
        /// </summary>
        public Bank SelectCardRET(decimal sumCount,decimal sumPay, string cashNo, string cashierNo, string flowNo, string sellWay)
        {


            dotNetPOS.Libraries.Models.Bank bank = CardTransPos(sumCount, sumPay, "4", flowNo, cashNo, cashierNo);

            return bank;
        }

        /// <summary>
        /// Returns a Bank pre-set to a zero CRD payment in RMB; every early return and every failed
        /// reply leaves those defaults, and only a successful reply (code "000000") fills card
        /// number, amount and memo.
        /// </summary>
        private Bank CardTransPos(decimal sumCount,decimal sumPay, string type, string refNo, string cashNo, string cashierNo)
        {
            dotNetPOS.Libraries.Models.Bank bank = new dotNetPOS.Libraries.Models.Bank();
            string CCBIS = "H";
            decimal amount = sumCount; // 使用消费原金额就不对了
            string refNumber = refNo;
            string tranType = type;
            string str_input = "";
            // Pre-filling with 256 spaces gives the StringBuilder passed to CardTrans1 room for
            // the terminal's answer.
            String str_output = Space(256);
            StringBuilder sb_output = new StringBuilder();
            sb_output.Append(str_output);
            // PadRight only widens: a number shorter than 10 gets trailing spaces, and a longer
            // one is kept whole.
            string cashNo10 = cashNo.PadRight(10, ' ');
            string cashierNo10 = cashierNo.PadRight(10, ' ');
            ib_sign_in = false;
            ib_print = false;
            bank.Card_no = "";
            bank.Pay_way = "CRD";
            bank.Pay_amount = 0;
            bank.Memo = "";
            bank.Coin_no = "RMB";
            bank.Coint_rate = 1;
       
            switch (tranType)
            {
                case "1"://消费
                    amount = sumCount;
                    if (amount <= 0)
                        return bank;

                    // Rounding applies only when the cashier may enter an amount that differs from
                    // the sale total.
                    if (!RetailGlobal.IsPayAsSaleTotalAmt) //输入收款金额
                    {
                        if (RetailGlobal.PosDctMax == 0.1M)
                        {
                            // Cuts the amount to whole tenths, e.g. 12.37 becomes 12.30; the next
                            // block keeps whole fen, e.g. 12.37 stays 12.37.
                            amount = ((amount * 100) - ((amount * 100) % 10)) / 100;
                        }

                        if (RetailGlobal.PosDctMax == 0.01M)
                        {
                            amount = ((amount * 100) - ((amount * 100) % 1)) / 100;
                        }
                    }

                    decimal amt = amount;
                    decimal payAmt = sumPay;
                    // Remaining due is offered as the dialog default, e.g. total 100.00 with 30.00
                    // already paid gives 70.00. The cashier's entry in ReturnMoney replaces it,
                    // and zero or less returns the blank Bank.
                    decimal payRemain = amt - payAmt;
                    FrmPayWay fpy = new FrmPayWay("CRD", payRemain, false);
                    fpy.ShowDialog();
                    payRemain = fpy.ReturnMoney;
                    if (payRemain <= 0)
                        return bank;


                    // Amount goes in fen, zero-filled to 12 digits: 70.00 becomes 7000 and then
                    // "000000007000".
                    int lAmount = Convert.ToInt32(payRemain * 100); //金额（单位为“分”，即金额域实际长度为12位，起始位为左 补“0”）


                    string sAmount = lAmount.ToString().PadLeft(12, '0');

                    tranType = "01";
                    // Request layout: 2-character type, 12-digit amount, 6-character original
                    // trace slot, 10-character till and cashier numbers, a 29-character block, the
                    // "H" marker, the 76-character reference and 238 trailing spaces. That is 384
                    // characters in all when every field fits its width.
                    str_input = tranType + sAmount + Space(6) + cashNo10 + cashierNo10 + Space(29) + 
                        CCBIS +refNumber.PadRight(76,' ')+ Space(238);
                    break;
                case "4"://退货
                    bank.Sell_way = "B";
                     bank.Pay_way = "CRD";
                    bank.Card_no = "";
                    bank.Coin_no = "RMB";
                    bank.Coint_rate = 1;
                    bank.Pay_amount = 0;
                    bank.Memo = "";
                    amount = sumCount;
                    decimal payRefundSumAmt = sumPay;
                    decimal payRefundRemain = amount - payRefundSumAmt;
                    // The cashier enters the system transaction number of the original payment;
                    // '%' is appended before it is used with refNumber to fetch the stored
                    // payment's amount, date and memo.
                    FrmSysTranno f = new FrmSysTranno(refNumber);
                    f.ShowDialog();
                    string retTranno = f.returnNO;
                    string strTranno = retTranno + '%';
                    Dictionary<string, string> FlowMoney = RetailGlobal.Bll.GetFlowMoney(refNumber, strTranno);
                    // A missing stored payment ends the refund without a message; a blank
                    // oper_date is reported as a wrong number.
                    if (FlowMoney == null)
                        return bank;
                    if (string.IsNullOrEmpty(FlowMoney["oper_date"].ToString()))
                    {
                        MsgBox.Show("系统流水号有误！请重新输入！", RetailGlobal.AppTitle);
                        return bank; 
                    }
                    int IsToday = 0;
                    decimal payMent = Convert.ToDecimal(FlowMoney["pay_amount"]);
                    DateTime operDate = Convert.ToDateTime(FlowMoney["oper_date"]);
                    DateTime today = DateTime.Now.Date;
                    DateTime opeToday = operDate.Date;
                    int opeDays = (today - opeToday).Days; //日期距离相隔天数
                    if (opeDays >= 0 && opeDays < 1) // 为同一天
                    {
                        IsToday = 1;
                    }

                    // The card payment on the original receipt may not exceed the absolute value
                    // of sumPay; e.g. an original 80.00 against sumPay -50.00 is refused.
                    if (payMent > Math.Abs(sumPay))
                    {
                        MsgBox.Show("当前应退金额" + Math.Abs(sumPay).ToString("###,##0.00") + "小于原单号为" + refNumber + "]的小票对应CRD的付款金额" + payMent.ToString("###,##0.00") + "，不能撤消银联卡付款！");
                        return bank;
                    }
                    // A successful sale below writes the memo as "trace/reference", so the first
                    // part is the original POS trace and the second the system reference. A memo
                    // without '/' is rejected.
                    string[] memo = FlowMoney["memo"].Split('/');
                    string oldTraceno;
                    string oldRefno;
                    if (memo.Length > 1)
                    {
                        oldTraceno = memo[0];
                        oldRefno = memo[1];
                    }
                    else
                    {
                        MsgBox.Show("系统流水号" + retTranno + "有误！", RetailGlobal.AppTitle);
                        return bank;
                    }
                    oldTraceno = oldTraceno.Trim().PadRight(6, '0');
                    oldRefno = oldRefno.Trim().PadRight(15, '0');
                    String oldYear = operDate.Year.ToString();
                    String oldMon = operDate.Month.ToString().PadLeft(2, '0');
                    String oldDay = operDate.Day.ToString().PadLeft(2, '0');
                    string oldDate = oldYear + oldMon + oldDay;
                    // The full original card amount is sent in fen, e.g. 80.00 becomes
                    // "000000008000".
                    string payAmt1 = Convert.ToInt32(payMent * 100).ToString().PadLeft(12, '0');
                    // A same-day refund is a void (type 02) addressed by the original trace in the
                    // 6-character slot. An older one is a refund (type 09) whose 29-character
                    // block holds the 15-character reference, 6 spaces and the yyyymmdd date: 15 +
                    // 6 + 8 = 29.
                    if (opeToday == today) // 当天撤消
                    {
                        tranType = "02";
                        str_input = tranType + payAmt1 + oldTraceno + cashNo10 +
                            cashierNo10 + Space(29) + CCBIS + refNumber.PadRight(76, ' ') +
                            Space(238);
                    }
                    else // 隔天退货
                    {
                        tranType = "09";
                        str_input = tranType + payAmt1 + Space(6) + cashNo10 +
                            cashierNo10 + oldRefno + Space(6) + oldDate + CCBIS + refNumber.PadRight(76, ' ') +
                            Space(238);
                    }
                    break;
                // Queries send a zero amount.
                case "3":// 交易明细查询 
                    tranType = "03";
                    str_input = tranType + "000000000000" + Space(6) + cashNo10 + cashierNo10 + Space(29) +
                        CCBIS + refNumber.PadRight(76, ' ') + Space(238);
                    break;
                case "2":  // 前笔结算查询 
                    // The settlement query places the entered original number, zero-filled on the
                    // right to 6 characters, in the trace slot, e.g. "42" becomes "420000".
                    tranType = "12";
                    str_input = tranType + "000000000000" + refNumber.PadRight(6, '0') + 
                        cashNo10 + cashierNo10+ Space(29) + CCBIS + refNumber.PadRight(76, ' ') + Space(238);
                    break;
                case "0":  // 余额查询 
                    tranType = "14";
                    str_input = tranType + "000000000000" + Space(6) + cashNo10 + cashierNo10 + 
                        Space(29) + CCBIS + refNumber.PadRight(76, ' ') + Space(238);
                    break;
                default:
                    return bank;
            }
            // bank2file records the request before the call. Any exception is logged and shown;
            // because str_output was cleared first, the empty-reply check below then returns the
            // blank Bank.
            try
            {
                str_output = "";
                bank2file(str_input, true); 
                CardTrans1(str_input, sb_output);
                str_output = sb_output.ToString(); 
            }
            catch (System.Exception err)
            {
                Logger.Error(err);
                MsgBox.Show("连接银联pos失败:" + err.Message, RetailGlobal.AppTitle); 
            }
            string returnMsg;
            string returnCode;              // 应答码                                  
            string cardNo;                  // 卡号                               
            string amountText;              // 交易金额                                
            string traceno;                 // POS 流水 
            string refno;                   // 系统参考号 
            if (str_output.Length < 1)
                return bank; 
            // Reply fields are located by character offsets. The first 6 characters are the
            // response code. Each other field is the SubChar text at its end offset with the
            // SubChar text at its start offset replaced out, e.g. the card number between 64 and
            // 83.
            string[] data = SIString.toStringArray(str_output);

            returnCode = str_output.Substring(0, 6); // 应答码
            returnMsg = UnionPayBase.SubChar(data, 46).Replace(UnionPayBase.SubChar(data, 6), "");
            cardNo = UnionPayBase.SubChar(data, 83).Replace(UnionPayBase.SubChar(data, 64), ""); // 卡号 
            amountText = UnionPayBase.SubChar(data, 143).Replace(UnionPayBase.SubChar(data, 131), ""); // 交易金额 
            traceno = UnionPayBase.SubChar(data, 52).Replace(UnionPayBase.SubChar(data, 46), ""); // POS 流水 
            refno = UnionPayBase.SubChar(data, 101).Replace(UnionPayBase.SubChar(data, 89), ""); // 系统参考号
            // A successful balance query (14) only marks the receipt for printing; every other
            // successful type records the card payment. The amount text is in fen, e.g.
            // "000000007000" gives 70.00.
            if (returnCode == "000000" ) //交易成功
            {
                if (tranType == "14")
                {
                    ib_print = true;
                }
                else
                {

                    decimal payAamount = 0;
                    payAamount = Math.Round( Convert.ToDecimal(amountText) / 100, 2); //转换成以元为单位的金额
                    // This "trace/reference" memo is what the refund branch later splits on '/'.
                    string memoString = traceno + "/" + refno;
                    bank.Card_no = cardNo;
                    bank.Pay_way = "CRD";
                    bank.Pay_amount = payAamount;
                    bank.Memo = memoString;
                    bank.Coin_no = "RMB";
                    bank.Coint_rate = 1;
                    ib_print = true;
                }

            }
            else
            {
                MsgBox.Show("交易失败 代码: " + returnCode, RetailGlobal.AppTitle);
            }

            string printFile = @"bank\Receipt.txt";

            // Every type except the detail query (03) prints bank\Receipt.txt, whether or not the
            // reply was successful.
            switch (tranType)
            {
                case "03":// 交易明细查询 
                    break;
                default:
                    PrintBank(printFile, "");
                    break;

            }

            return bank;

        }
    }
}
