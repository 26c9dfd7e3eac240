/*
 * Drives a card terminal through one native call, Abmcs1, which takes a pipe-delimited request
 * string and fills a reply buffer. All three public entry points lead into AbC1. SelectBankFunc
 * turns a menu choice from SelectUnionPayFunc into a request type, and SelectCardPay and
 * SelectCardRET send a sale ("0") or a refund ("4"). AbC1 builds the request and may show dialogs
 * to confirm the amount or pick the original payment. It then calls the DLL, maps the reply into a
 * Models.Bank and prints the file the terminal leaves. It clears and then sets the inherited
 * ib_sign_in and ib_print flags, which callers read after it returns.
 */
using System;
using System.IO;
using System.Text;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using dotNetPOS.Libraries.Common;

namespace dotNetPOS.Libraries.UnionPay.BankPay
{
    public class Bank26 : UnionPayBase, IUnionPay
    {
        /// <summary>
        /// The native entry writes its reply into strOut, so the caller must pass a StringBuilder
        /// that already has room for it; AbC1 passes one built from a 1024-character string.
        /// </summary>
        [DllImport("c:\\abc\\ChaseInterface.dll", EntryPoint = "Abmcs")]
        private static extern Int32 Abmcs1(string strIn, StringBuilder strOut);

        /// <summary>
        /// Runs a terminal function picked by the cashier. SelectUnionPayFunc fills transType and
        /// refNo through ref; values other than "1" to "5" do nothing.
        /// </summary>
        public void SelectBankFunc(string cashNo, string cashierNo, string flowNo)
        {
            string transType = string.Empty;
            string refNo = string.Empty;
            SelectUnionPayFunc(ref transType, ref refNo);
            switch (transType)
            {
                case "1":
                    // AbC1 sets ib_sign_in to true only when the terminal answers "00" to type
                    // "L", so the message below reflects that reply; AbC1 itself shows nothing
                    // when sign-in fails.
                    AbC1(0, 0, "L", flowNo, cashNo, cashierNo);
                    if (ib_sign_in)
                        MsgBox.Show("签到成功。", "提示");
                    else
                        MsgBox.Show("签到失败", "提示");
                    break;
                case "2":
                    AbC1(0, 0, "7", flowNo, cashNo, cashierNo);
                    break;
                case "3":
                    // Type "9" also makes AbC1 print Settle.txt after the call.
                    AbC1(0, 0, "9", flowNo, cashNo, cashierNo);
                    break;
                case "4":
                    // Type "D" is sent with an empty reference.
                    AbC1(0, 0, "D", "", cashNo, cashierNo);
                    break;
                case "5":
                    // Type "8" uses the reference chosen in the menu to look up a stored memo that
                    // goes into the request.
                    AbC1(0, 0, "8", refNo, cashNo, cashierNo);
                    break;
            }
        }

        /// <summary>
        /// Card sale with an empty reference; flowNo and sellWay are not used. The returned Bank
        /// has Pay_amount 0 unless the terminal approved the charge.
        /// </summary>
        public Models.Bank SelectCardPay(decimal sumCount, decimal sumPay, string cashNo, string cashierNo, string flowNo, string sellWay)
        {
            Models.Bank bank = AbC1(sumCount, sumPay, "0", "", cashNo, cashierNo);
            return bank;
        }

        /// <summary>
        /// Card refund; flowNo becomes the reference used to find the original card payment.
        /// </summary>
        public Models.Bank SelectCardRET(decimal sumCount, decimal sumPay, string cashNo, string cashierNo, string flowNo, string sellWay)
        {
            Models.Bank bank = AbC1(sumCount, sumPay, "4", flowNo, cashNo, cashierNo);
            return bank;
        }

        /// <summary>
        /// Builds the request for one transaction type, sends it and maps the reply. Every early
        /// return hands back the Bank with the defaults set below (CRD, RMB, rate 1, amount 0), so
        /// a cancelled or rejected transaction still yields a Bank, with Pay_amount 0.
        /// </summary>
        private Models.Bank AbC1(decimal sumCount, decimal sumPay, string type, string refNo, string cashNo, string cashierNo)
        {
            Models.Bank bank = new Models.Bank();
            String oper_dt, memo;
            Decimal sum_count = sumCount;
            string ref_no = refNo;
            string s_type = type;
            string send_no = "";
            // Initial reply buffer. If the native call throws, this value is parsed unchanged, and
            // unless it holds at least eight '|' separators the method returns the default Bank.
            string locRetStr = Space(1024);
            string cashnum = cashNo;	
            string badge = cashierNo;
            // Both flags are cleared first, so each is true afterwards only if this call got a
            // "00" reply.
            ib_sign_in = false;
            ib_print = false;
            bank.Card_no = "";
            bank.Pay_way = "CRD";
            bank.Pay_amount = 0;
            bank.Memo = "";
            bank.Coin_no = "RMB";
            bank.Coint_rate = 1;
            switch (s_type)
            {
                case "0":			//消费
                    sum_count = sumCount;
                    // A zero or negative total sends nothing.
                    if (sum_count <= 0) return bank;
                    #region 计算尾数
                    // Trims sub-unit cents from the amount to charge when the sale total is not
                    // paid as-is. With PosDctMax 0.1, 12.34 becomes (1234 - 4) / 100 = 12.30. With
                    // 0.01, 12.34 stays 12.34. The 0.005 and 0.05 branches
                    // leave the amount unchanged.
                    if (!RetailGlobal.IsPayAsSaleTotalAmt)
                    {
                        if (RetailGlobal.PosDctMax == 0.1M)
                        {
                            sum_count = (sum_count * 100 - (sum_count * 100) % 10) / 100;

                        }
                        if (RetailGlobal.PosDctMax == 0.01M)
                        {
                            sum_count = (sum_count * 100 - (sum_count * 100) % 1) / 100;
                        }
                        if (RetailGlobal.PosDctMax == 0.005M)
                        {
                            Decimal nCount = sum_count;
                            sum_count = nCount;
                        }
                        if (RetailGlobal.PosDctMax == 0.05M)
                        {
                            Decimal nCount = sum_count;
                            sum_count = nCount;
                        }
                    }
                    #endregion
                    Decimal dPay = sumPay;
                    // Amount still due is the sale total minus what is already paid. FrmPayWay
                    // shows it, and the amount the cashier confirms replaces it; zero or less
                    // cancels without contacting the terminal.
                    Decimal ReturnMoney = (sum_count - dPay);
                    BLL.FrmPayWay payWay=new BLL.FrmPayWay("CRD", ReturnMoney, false);
                    payWay.ShowDialog();
                    ReturnMoney = payWay.ReturnMoney;
                    if (ReturnMoney <= 0) return bank;
                    // Amount in cents, zero-padded to 12 digits: 12.30 gives 1230 and
                    // "000000001230". Convert.ToInt32 throws OverflowException above 21474836.47,
                    // and that exception is not caught in this method.
                    int i = Convert.ToInt32(ReturnMoney * 100);
                    Decimal result = i;
                    string st = result.ToString().PadLeft(12, '0');
                    // Request layout: type, amount, cashier, two empty fields and till number,
                    // each followed by '|'.
                    send_no = "0|" + st + "|" + badge + "|||" + cashnum + "|";
                    break;
                case "4":			//退货
                    // A refund marks Sell_way "B" on the Bank it returns, and this holds on the
                    // early returns below as well.
                    bank.Sell_way = "B";
                    bank.Pay_way = "CRD";
                    bank.Card_no = "";
                    bank.Coin_no = "RMB";
                    bank.Coint_rate = 1;
                    bank.Pay_amount = 0;
                    bank.Memo = "";
                    sum_count = sumCount;
                    dPay = sumPay;
                    // Only the absolute value of this difference is used below, so its sign does
                    // not matter.
                    ReturnMoney = (sum_count - dPay);
                    // FrmSysTranno, opened with the reference, returns a serial number.
                    // GetFlowMoney receives that number with a trailing '%' together with ref_no
                    // and returns the original payment's amount, date and memo.
                    BLL.FrmSysTranno fsn = new BLL.FrmSysTranno(ref_no);
                    fsn.ShowDialog();
                    string sSerialNo = fsn.returnNO;
                    string strSch = sSerialNo + "%";
                    System.Collections.Generic.Dictionary<string, string> ht =
                            RetailGlobal.Bll.GetFlowMoney(ref_no, strSch);
                    // If no original payment is found, nothing is sent.
                    if (ht == null) return bank;
                    int same_day = 0;
                    Decimal flow_money = Convert.ToDecimal(ht["pay_amount"]);
                    DateTime dt_process = Convert.ToDateTime(ht["oper_date"]).Date;
                    DateTime dt_now = DateTime.Now.Date;
                    TimeSpan diff_day = dt_now - dt_process;
                    // Both dates are cut to midnight, so Days is a whole number of days. A count
                    // of 0 means the original payment was today; a future date gives a negative
                    // count and is not treated as same-day.
                    int daynum = diff_day.Days;
                    if (daynum >= 0 && daynum < 1)
                    {
                        same_day = 1;
                    }
                    // The refund may not exceed the original card amount, and on the same day it
                    // must equal it. Example: with 50.00 paid today, a 20.00 refund is refused and
                    // a 50.00 refund goes ahead.
                    if (flow_money >= Math.Abs(ReturnMoney))
                    {
                        if (same_day == 1 && flow_money != Math.Abs(ReturnMoney))
                        {
                            MsgBox.Show("当天撤消银联卡付款，必须全退！");
                            return bank;
                        }
                    }
                    else
                    {
                        MsgBox.Show("当前退货金额" + Math.Abs(ReturnMoney).ToString("###,##0.00") +
                                               "大于原单号为" + ref_no + "]的小票对应CRD的付款金额" +
                                               flow_money.ToString("###,##0.00") + "，不能撤消银联卡付款！");
                        return bank;
                    }
                    memo = ht["memo"];
                    // The stored memo is trimmed and right-padded with '0' to at least 8
                    // characters; a longer value is kept whole.
                    memo = memo.Trim().PadRight(8, '0');
                    i = Convert.ToInt32(Math.Abs(ReturnMoney) * 100);
                    result = i;
                    st = result.ToString().PadLeft(12, '0');
                    oper_dt = DateTime.Now.Date.ToString("yyyy-MM-dd");
                    // A refund on the same calendar day as the original sends type "5", otherwise
                    // "4". The layout is type, amount, cashier, one empty field, memo and till
                    // number.
                    if (oper_dt == dt_process.ToString("yyyy-MM-dd"))
                    {
                        send_no = "5|" + st + "|" + badge + "||" + memo + "|" + cashnum + "|";
                    }
                    else
                    {
                        send_no = "4|" + st + "|" + badge + "||" + memo + "|" + cashnum + "|"; ;
                    }
                    break;
                case "7":
                case "D":
                case "L":
                    // These types send an amount field of twelve zeros.
                    send_no = type + "|000000000000|" + badge + "|||" + cashnum + "|";
                    if (type == "L")
                    {
                        ib_sign_in = false;
                    }

                    break;
                case "8":
                    string sch = refNo + "%";
                    // The stored memo is looked up with the menu reference plus '%' and sent with
                    // an empty amount field.
                    memo = RetailGlobal.Bll.GetBankPayFlowMemo(sch);
                    send_no = "8||" + badge + "||" + memo + "|" + cashnum + "|";
                    break;
                case "9":
                    // This request carries neither amount nor memo.
                    send_no = "9||" + badge + "|||" + cashnum + "|";
                    break;
                default:
                    // Any other type returns the default Bank without calling the terminal.
                    return bank;
            }
            try
            {
                // print.txt is removed before the call, so a file found afterwards was written for
                // this transaction; the log further down records which case occurred.
                if (File.Exists(Application.StartupPath + @"\print.txt")) File.Delete(Application.StartupPath + @"\print.txt");
                StringBuilder retmsg = new StringBuilder(locRetStr);
                int nret = Abmcs1(send_no, retmsg);
                locRetStr = retmsg.ToString();
            }
            catch (Exception err)
            {
                Logger.Error(err);
                MsgBox.Show("连接银联pos失败！");
            }
            // Reply fields read: 0 result code, 2 card number, 3 amount in cents, 4 a value kept
            // as Memo, 8 message text. A reply with fewer than 9 fields returns the default Bank
            // without printing.
            string[] ret_vet = locRetStr.Split('|');
            if (ret_vet.Length < 9) return bank;
            string ret_code = ret_vet[0];
            string ret_card = ret_vet[2];
            string ret_amount = ret_vet[3];
            string ret_spare = ret_vet[4];
            string ret_msg = ret_vet[8];
            string st_return = "";
            Decimal dm_returnmoney = 0;
            // Only "00" counts as success; any other code is handled as a failure.
            if (ret_code == "00")		//交易成功 C
            {
                RetailGlobal.Bll.WriteSysLog("农行银联接口交易成功");
                if (ret_amount.Length == 0 || ret_amount == "")
                {
                    ret_amount = "0";
                }
                // Converts cents to currency: "000000001230" gives 12.30, and an empty field
                // counts as 0.
                Decimal reat_amt = Convert.ToDecimal(ret_amount) / 100;
                dm_returnmoney = Math.Round(reat_amt, 2);
                st_return = ret_spare;
                bank.Card_no = ret_card;
                bank.Pay_way = "CRD";
                bank.Pay_amount = dm_returnmoney;
                bank.Memo = st_return;
                bank.Coin_no = "RMB";
                bank.Coint_rate = 1;
                if (type == "L") ib_sign_in = true;
                ib_print = true;
                // Blocks the calling thread for four seconds before the printing below.
                System.Threading.Thread.Sleep(4000);
            }
            else //交易失败
            {
                // Sign-in failures are not shown here; SelectBankFunc reports them from
                // ib_sign_in.
                if (type != "L")
                {
                    MsgBox.Show("交易失败 代码: " + ret_code + " 原因：" + ret_msg, RetailGlobal.AppTitle);
                }
            }
            // Types "7" and "L" print nothing, and type "9" prints Settle.txt instead of
            // print.txt.
            if (type == "7" || type == "L")
            {
                return bank;
            }
            else if (type == "9")
            {
                PrintBank("Settle.txt", "");
                return bank;
            }
            // Every other type, failed ones included, logs whether the terminal wrote print.txt
            // and then prints that file; sale and refund make the same call.
            string a_file = Path.Combine(Application.StartupPath, "print.txt");
            RetailGlobal.Bll.WriteSysLog("农行银联接口" + (File.Exists(a_file) ? "已" : "未") + "生成print.txt");
            string filename = "print.txt";
            if (type == "0")
            {
                PrintBank(filename, "");
            }
            else
            {
                PrintBank(filename, "");
            }
            return bank;
        }
    }
}
