/*
 * Drives a card terminal through one native exchange call that takes and returns a fixed-layout
 * ANSI record. It turns sign-in, sale, refund, void and reprint requests into that record and
 * turns the reply into a Models.Bank payment line. SelectBankFunc, SelectCardPay and SelectCardRET
 * all hand a one-character code to MisPosInterface. MisPosInterface fills the input record, shows
 * dialogs to confirm the amount or look up the original payment, and calls the native function
 * once. On return code 00 it copies the card number, amount and a "trace/reference" memo into the
 * result and sets ib_print, plus ib_sign_in for code 1. Every early exit or failure instead yields
 * a CRD line with Pay_amount 0.
 */
#region 工具类命名空间
using System;
using System.IO;
using System.Net.Sockets;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using dotNetPOS.Libraries.BLL;
using dotNetPOS.Libraries.Common;
#endregion

namespace dotNetPOS.Libraries.UnionPay.BankPay
{
    /// <summary>
    /// 联创接口
    /// </summary>
    public class Bank39 : UnionPayBase, IUnionPay
    {
        #region 外部方法声明
        /// <summary>
        /// Sequential layout with inline fixed-length ANSI strings, so the record is one flat
        /// block; field order and every SizeConst decide where each later field sits in the block
        /// the native call reads and writes.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        public struct Pos_Str
        {

            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 2)]
            public string Pos_Start1;

            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 2)]
            public string Pos_Start2;

            /// <summary>
            /// Amount in fen as twelve zero-padded digits, e.g. 70.50 is sent as "000000007050".
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 12)]
            public string tr_amount;

            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 12)]
            public string mis_trade_number;

            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 15)]
            public string pos_client_no;

            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 15)]
            public string oper_no;

            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 1)]
            public string txn_type;

            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 20)]
            public string retInfo;

            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 20)]
            public string systrace;

            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 100)]
            public string PrintFilePath;

            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 200)]
            public string pan;

            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 200)]
            public string ref_no;

            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 4)]
            public string retcode;

            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 6)]
            public string txn_date;

            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 4)]
            public string landingMode;

            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 3)]
            public string Pos_Offset;

            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 2000)]
            public string Pos_Var;

        }

        /// <summary>
        /// 外部方法Bank_Pos_Exch
        /// </summary>
        /// <param name="str_input"></param>
        /// <param name="str_output"></param>
        /// <returns></returns>
        [DllImport("MisPosClient.dll", EntryPoint = "Bank_Pos_Exch")]
        static extern int Bank_Pos_Exch(ref Pos_Str str_input, ref Pos_Str str_output);
        #endregion

        #region 接口方法
        /// <summary>
        /// 操作模式选择
        /// </summary>
        /// <param name="cashNo"></param>
        /// <param name="cashierNo"></param>
        /// <param name="flowNo"></param>
        public void SelectBankFunc(string cashNo, string cashierNo, string flowNo)
        {
            // SelectUnionPayFunc fills both by reference: sType is the menu choice, and sCancelNO
            // is used only by choice 5.
            string sType = string.Empty;
            string sCancelNO = string.Empty;
            SelectUnionPayFunc(ref sType, ref sCancelNO);

            // Menu choices map to exchange codes as follows: 1 sends 1, 2 and 4 both send 5, 3
            // sends 6, and 5 sends 7 with the entered number; any other choice does nothing. All
            // of them pass zero amounts, because none of these codes reads an amount.
            switch (sType)
            {
                case "1":
                    MisPosInterface(0, 0, "1", "");
                    // ib_sign_in is set to true by MisPosInterface only when code 1 gets a 00
                    // reply.
                    if (ib_sign_in == true)
                    {
                        MsgBox.Show("签到成功。", "提示");
                    }
                    else
                    {
                        MsgBox.Show("签到失败", "提示");
                    }
                    break;
                case "2":  //预留
                    MisPosInterface(0, 0, "5", "");
                    break;
                case "3": //预留
                    MisPosInterface(0, 0, "6", "");
                    break;
                case "4": //手工输入小票号退货
                    MisPosInterface(0, 0, "5", "");
                    break;
                case "5":
                    MisPosInterface(0, 0, "7", sCancelNO);  //撤消交易
                    break;
            }
        }

        /// <summary>
        /// 选择支付方式-------刷卡
        /// </summary>
        /// <param name="sumCount"></param>
        /// <param name="sumPay"></param>
        /// <param name="cashNo"></param>
        /// <param name="cashierNo"></param>
        /// <param name="flowNo"></param>
        /// <param name="sellWay"></param>
        /// <returns></returns>
        public Models.Bank SelectCardPay(decimal sumCount, decimal sumPay, string cashNo, string cashierNo, string flowNo, string sellWay)
        {
            // Code 2 is the sale path, and its refNo is empty, so mis_trade_number is sent empty;
            // an abandoned or failed sale returns Pay_amount 0.
            Models.Bank bankData = MisPosInterface(sumCount, sumPay, "2", "");
            return bankData;
        }

        /// <summary>
        /// 选择支付方式-------退货
        /// </summary>
        /// <param name="sumCount"></param>
        /// <param name="sumPay"></param>
        /// <param name="cashNo"></param>
        /// <param name="cashierNo"></param>
        /// <param name="flowNo"></param>
        /// <param name="sellWay"></param>
        /// <returns></returns>
        public Models.Bank SelectCardRET(decimal sumCount, decimal sumPay, string cashNo, string cashierNo, string flowNo, string sellWay)
        {
            // flowNo is the original ticket number, which the refund path uses to find the
            // original card payment.
            Models.Bank bankData = MisPosInterface(sumCount, sumPay, "3", flowNo);
            return bankData;
        }
        #endregion

        #region 调用控件方法
        /// <summary>
        /// POS接口方法
        /// </summary>
        /// <param name="sumCount"></param>
        /// <param name="sumPay"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        private Models.Bank MisPosInterface(decimal sumCount, decimal sumPay, string type, string refNo)
        {
            // bankData starts as an empty CRD line with zero amount; each early return hands back
            // this line, so callers see no payment rather than an error.
            Models.Bank bankData = new Models.Bank();
            // 输入结构
            Pos_Str str_input = new Pos_Str();
            // 输出结构
            Pos_Str str_output = new Pos_Str();

            decimal amount = sumCount;
            string oldMisNo = refNo;
            string crmNO;
            string setType = type;
            string termsNo = RetailGlobal.CashNo;
            string operNo = RetailGlobal.CashierNo;
            // Twelve zeros by default, so codes that carry no amount still send a full-width
            // field, and the success path can parse it.
            str_input.tr_amount = "000000000000";
            // Terminal and operator numbers are trimmed, then padded on the right to 15
            // characters, e.g. "01" plus 13 spaces.
            str_input.pos_client_no = termsNo.Trim() + Space(15 - termsNo.Trim().Length); //前台号
            str_input.oper_no = operNo.Trim() + Space(15 - operNo.Trim().Length);    //操作员号 

            bankData.Card_no = "";
            bankData.Pay_way = "CRD";
            bankData.Pay_amount = 0;
            bankData.Memo = "";
            bankData.Coin_no = "RMB";
            bankData.Coint_rate = 1M;
            // Each code sets txn_type; an unknown code returns the zero line without calling the
            // device.
            switch (type)
            {
                case "1":
                    //签到
                    str_input.txn_type = "1";
                    break;
                case "2":
                    //发起交易
                    str_input.txn_type = "2";

                    // A zero or negative total means nothing to charge, so the device is never
                    // called.
                    if (sumCount <= 0)
                        return bankData;

                    // Unless paying the full sale total is configured, the amount is cut down to
                    // the step given by PosDctMax before it is offered.
                    if (RetailGlobal.IsPayAsSaleTotalAmt != true)
                    {
                        decimal tempSumCount;
                        // Drops the fen digit, e.g. 12.37 becomes (1237 - 7) / 100 = 12.30.
                        if (RetailGlobal.PosDctMax == 0.1m)    //均为1角
                        {
                            amount = ((amount * 100 - amount * 100 % 10)) / 100; //联创SDK传值是分
                        }
                        if (RetailGlobal.PosDctMax == 0.01m)   //均为1分
                        {
                            // With modulo 1 this cuts to whole fen, e.g. 12.37 -> (1237 - 0) /
                            // 100 = 12.37.
                            amount = ((amount * 100 - amount * 100 % 1)) / 100;
                        }
                        if (RetailGlobal.PosDctMax == 0.05m)
                        {
                            tempSumCount = amount;
                            amount = tempSumCount;
                        }
                        if (RetailGlobal.PosDctMax == 0.5m)
                        {
                            tempSumCount = amount;
                            amount = tempSumCount;
                        }
                    }

                    decimal sumPayed = sumPay;
                    // The remainder after what is already tendered is offered as the default, e.g.
                    // total 100 with 30 paid offers 70; the cashier's entry in ReturnMoney
                    // replaces it.
                    decimal modePayAmount = amount - sumPayed;
                    FrmPayWayNew frm = new FrmPayWayNew("CRD", modePayAmount, false);
                    frm.ShowDialog();
                    modePayAmount = frm.ReturnMoney;
                    decimal returnWay = frm.ReturnWay;
                    // A zero or negative entry ends the sale here with no device call.
                    if (modePayAmount <= 0)
                        return bankData;

                    // Convert.ToInt32 on a decimal rounds to the nearest integer, with halves
                    // going to the even value; 70.50 gives 7050 fen.
                    int idiff = Convert.ToInt32(modePayAmount * 100);//先转化为分
                    string sAmt = idiff.ToString().PadLeft(12, '0');
                    str_input.tr_amount = sAmt;
                    str_input.mis_trade_number = oldMisNo;
                    break;
                // Codes 3 and 4 share one path; callers in this class pass only 3. The txn_type
                // actually sent (3 for same-day, 4 otherwise) is chosen below from the original
                // payment date.
                case "3":
                case "4":
                    // Sell_way B marks the line as a return, even when an early exit follows.
                    bankData.Sell_way = "B";
                    bankData.Pay_way = "CRD";
                    bankData.Card_no = "";
                    bankData.Coin_no = "RMB";
                    bankData.Coint_rate = 1M;
                    bankData.Pay_amount = 0;
                    bankData.Memo = "";
                    //撤消、单笔运算交易
                    //退货
                    amount = sumCount;
                    decimal amountRT = sumPay;
                    // Only the absolute value of diff is used, so a total of -80 with 0 paid
                    // refunds 80.
                    decimal diff = amount - amountRT;
                    //获取该原会员系统流水信息
                    FrmSysTranno frmno = new FrmSysTranno(oldMisNo);
                    frmno.ShowDialog();
                    string sysNo = frmno.returnNO;
                    crmNO = sysNo + '%';
                    Dictionary<string, string> bankByResult = RetailGlobal.Bll.GetFlowMoney(oldMisNo, crmNO);
                    if (bankByResult == null)
                    {
                        return bankData;
                    }
                    //判断是否有没有找到凭证
                    if (bankByResult["oper_date"].ToString() == "")
                    {
                        MsgBox.Show("系统流水号有误！请重新输入！", RetailGlobal.AppTitle);
                        return bankData;
                    }
                    // pos becomes 1 only when the original payment date equals today's date.
                    int pos = 0;
                    DateTime operDate = new DateTime();
                    operDate = Convert.ToDateTime(bankByResult["oper_date"]).Date;
                    decimal betweenMoney = Convert.ToDecimal(bankByResult["pay_amount"]);
                    DateTime nowDate = DateTime.Now.Date;
                    if (operDate == nowDate)
                    {
                        pos = 1;
                    }
                    // The refund may not exceed the original card amount, and a same-day refund
                    // must match it exactly. For an original of 100: refunding 60 today is
                    // rejected, 60 on a later day is allowed, and 120 is always rejected.
                    if (betweenMoney >= Math.Abs(diff))
                    {
                        if (pos == 1 && betweenMoney != Math.Abs(diff))
                        {
                            MsgBox.Show("当天撤消银联卡付款，必须全退！");
                            return bankData;
                        }
                    }
                    else
                    {
                        MsgBox.Show("当前退货金额" + Math.Abs(diff).ToString("###,##0.00") + "大于原单号为"
                            + oldMisNo + "]的小票对应CRD的付款金额" + betweenMoney.ToString("###,##0.00") + "，不能撤消银联卡付款！");
                        return bankData;
                    }
                    // The stored memo has the same "trace/reference" shape the success path
                    // writes. Its first part replaces the trace the cashier typed, its second part
                    // becomes the reference, and a memo without '/' is rejected.
                    string[] bankRe = bankByResult["memo"].Split('/');
                    if (bankRe.Length > 1)
                    {
                        sysNo = bankRe[0];
                        oldMisNo = bankRe[1];  //旧流水号---POS中心的交易号
                    }
                    else
                    {
                        MsgBox.Show("系统流水号" + sysNo + "有误！", RetailGlobal.AppTitle);
                        return bankData;
                    }
                    //原交易日期
                    string payMonth_new = operDate.Month.ToString().PadLeft(2, '0');
                    string payDay_new = operDate.Day.ToString().PadLeft(2, '0');
                    string payMonthDay_new = payMonth_new + payDay_new;

                    //退货金额
                    int idiff_new = Convert.ToInt32(Math.Abs(diff) * 100);//先转化为分

                    // Refund amount in twelve-digit fen, traced as in the sale path.
                    string sAmt_new = idiff_new.ToString().PadLeft(12, '0');
                    str_input.tr_amount = sAmt_new;
                    str_input.systrace = sysNo;
                    // A same-day refund sends only amount and trace (txn_type 3); an older one
                    // also sends original date and reference (txn_type 4).
                    if (pos == 1)
                    {
                        str_input.txn_type = "3";
                    }
                    else
                    {
                        str_input.txn_type = "4";
                        str_input.txn_date = payMonthDay_new;
                        str_input.ref_no = oldMisNo;
                    }
                    break;
                case "5":
                    //手工输入小票号方式退货
                    str_input.txn_type = "5";
                    break;
                case "6":
                    //进入上一笔辅助功能(打印上一笔失败后调用此功能,将失败交易打印出来,然后在修改密钥时将小票作为修改凭据）
                    //片尾打印“重打印”
                    str_input.txn_type = "6";
                    break;
                case "7":
                    // Code 7 carries the number from the menu; an empty number goes out as six
                    // zeros.
                    if (refNo.Length == 0) //如果为空,给个初值
                    {
                        str_input.systrace = "000000";
                    }
                    else
                    {
                        str_input.systrace = refNo;
                    }
                    //退货撤消
                    str_input.txn_type = "7";
                    break;
                default:
                    return bankData;
            }
            // Exceptions from the native call are shown but not rethrown. The output record then
            // keeps its null strings, so retcode is not 00 and the failure message follows as
            // well.
            try
            {
                //调用接口方法
                Bank_Pos_Exch(ref str_input, ref str_output);
            }
            catch (Exception ex)
            {
                MsgBox.Show("连接银联pos失败:" + ex.Message, RetailGlobal.AppTitle);
            }
            //返回码
            string retcode = str_output.retcode;
            //返回信息
            string retInfo = str_output.retInfo;
            //卡号
            string pan = str_output.pan;
            //流水号
            string systrace = str_output.systrace;
            //商户参考号
            string refNo1 = str_output.ref_no;
            //签购单/小票路径
            string sFilePath = str_output.PrintFilePath;
            // The amount recorded on success is taken from the request that was sent, not from the
            // device reply; codes without an amount keep twelve zeros.
            string sAmt1 = "";
            if (type == "2" || type == "3" || type == "4")
            {
                sAmt1 = str_input.tr_amount;
            }
            else
            {
                sAmt1 = str_input.tr_amount;
                if (sAmt1.Trim() == "")
                {
                    sAmt1 = "000000000000";  //防止没值
                }
            }

            if (retcode == "00")
            {
                if (type == "1")  //签到
                    ib_sign_in = true;

                decimal totalAmout1 = 0;
                // Fen text back to yuan, e.g. "000000007050" gives 7050 / 100 = 70.50.
                totalAmout1 = Math.Round(Convert.ToDecimal(sAmt1) / 100, 2);  //还原
                // Trace and reference joined with '/', the shape the refund path later splits.
                string memo = systrace + "/" + refNo1;
                bankData.Card_no = pan;
                bankData.Pay_way = "CRD";
                bankData.Pay_amount = totalAmout1;
                bankData.Memo = memo;
                bankData.Coin_no = "RMB";
                bankData.Coint_rate = 1M;

                ib_print = true;
            }
            else
            {
                // The device's message text is shown, not its return code.
                MsgBox.Show("交易失败 代码: " + retInfo, RetailGlobal.AppTitle);
            }
            string savePath = "";
            // For codes 2, 3, 4, 6 and 7, any slip file named in the reply is printed and then
            // deleted, whether or not the trade succeeded; codes 1 and 5 print nothing.
            switch (type)
            {
                //实时
                case "2":
                case "3":
                case "4":
                case "6":
                case "7":
                    savePath = sFilePath;
                    if (!string.IsNullOrEmpty(savePath))
                    {
                        PrintBank(savePath, "PATH");
                        File.Delete(savePath);
                    }
                    break;
            }
            return bankData;
        }
        #endregion
    }
}
