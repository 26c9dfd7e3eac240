/*
 * Drives a bank card terminal through one native call, BankTrans2, and turns its fixed-width reply
 * into a Bank payment record. SelectBankFunc, SelectCardPay and SelectCardRET each only choose a
 * two-digit transaction code and hand off to MisPosInterface. MisPosInterface builds the request
 * string, shows the amount or reference dialog, calls the native function, parses the reply at
 * fixed offsets and prints a slip for most codes. Register and cashier numbers come from
 * RetailGlobal inside MisPosInterface rather than from the public methods' parameters. The base
 * class supplies the ib_sign_in and ib_print flags and the SelectUnionPayFunc, Space and PrintBank
 * helpers used here.
 */
using System;
using System.Windows.Forms;
using dotNetPOS.Libraries.Common;
using dotNetPOS.Libraries.Models;
using dotNetPOS.Libraries.BLL;
using System.Runtime.InteropServices;
using System.IO;
using Newtonsoft.Json;
using log4net;
using System.Collections.Generic;
using System.Text;
using Newtonsoft.Json.Linq;

namespace dotNetPOS.Libraries.UnionPay.BankPay
{
    public class Bank41 : UnionPayBase, IUnionPay
    {
        //工商接口
        [DllImport("ICBCMIS.DLL", EntryPoint = "BankTrans")]
        private static extern int BankTrans2(string strIn, StringBuilder strOut);


        /// <summary>
        /// 银联pos机签到
        /// </summary>
        public void SelectBankFunc(string cashNo, string cashierNo, string flowNo)
        {
            string model = string.Empty;
            string IP = string.Empty;
            // SelectUnionPayFunc fills model and IP by ref; only choice 5 uses IP.
            SelectUnionPayFunc(ref model, ref IP);

            switch (model)
            {
                case "1":    //26P
                    // Code 09 is sign-in. The message below depends on ib_sign_in, which
                    // MisPosInterface sets true only on a 00 reply to code 09.
                    MisPosInterface(0, 0, "09", "");
                    if (ib_sign_in)
                        MsgBox.Show("签到成功。", "提示");
                    else
                        MsgBox.Show("签到失败", "提示");
                    return;

                case "2":    //下传参数
                    MisPosInterface(0, 0, "10", "");
                    return;
                case "3":    //下传主密钥
                    MisPosInterface(0, 0, "14", "");
                    return;
                case "4":    //签退
                    MisPosInterface(0, 0, "13", "");
                    return;
                case "5":    //主管签退
                    // Same code 13 as case 4, but IP goes through as refNo, so MisPosInterface
                    // sends it as the trace number instead of eight zeros.
                    MisPosInterface(0, 0, "13", IP);
                    return;
            }
        }

        #region 银联付款
        /// <summary>
        /// 银联付款
        /// </summary>
        /// <param name="sumCount">实收金额</param>
        /// <param name="sumPay">已收金额</param>
        /// <param name="cashNo">收银机号</param>
        /// <param name="cashierNo">收银员号</param>
        public Bank SelectCardPay(decimal sumCount, decimal sumPay, string cashNo, string cashierNo, string flowNo, string sellWay)
        {
            // Code 05 opens the amount dialog inside MisPosInterface. The returned Bank keeps
            // Pay_amount 0 and an empty Card_no when the sale is cancelled or the terminal
            // declines.
            Bank bank = MisPosInterface(sumCount, sumPay, "05", "");
            return bank;
        }


        /// <summary>
        /// 银联回退
        /// </summary>
        public Bank SelectCardRET(decimal sumCount, decimal sumPay, string cashNo, string cashierNo, string flowNo, string sellWay)
        {
            // Code 03 starts the refund path. flowNo becomes refNo, which is used to look up the
            // original payment and to prefill the reference dialog; MisPosInterface switches to 04
            // for a refund on a later day.
            Bank bank = MisPosInterface(sumCount, sumPay, "03", flowNo);
            return bank;
        }
        #endregion

        /// <summary>
        /// 工行交易接口
        /// </summary>
        /// <summary>
        /// 交易
        /// </summary>
        /// <param name="sumCount">小票面值</param>
        /// <param name="sumPay">已付金额</param>
        /// <param name="type">交易方式交易:付款:05,回退:03</param>
        private Bank MisPosInterface(decimal sumCount, decimal sumPay, string type, string refNo)
        {
            // Every request is one string of fields in a fixed order: port, cashier, code, amount,
            // tip, date, trace, authorisation, card, response code, message, reserve. Only the
            // code, amount, date and trace vary between cases.
            Bank bank = new Bank();
            decimal d_cnt = sumCount;    //pos机返回的交易金额
            string T_out;    //输出值  交易结果是否成功标记   返回为00表示交易成功      不等于00表示错误其他
            string strIn = "";    //输入的字符串

            string strOut = Space(1024);

            string cashNo = RetailGlobal.CashNo;
            string cashierNo = RetailGlobal.CashierNo;

            string cash_port = cashNo.Trim() + Space(8 - cashNo.Trim().Length);    //Pos机端口号
            string cashier_no = cashierNo.Trim() + Space(8 - cashierNo.Trim().Length);    //操作员编号

            string operate;    //操作类型
            string consume_amount = "000000000000";    //交易金额 人民币
            string tip_amount = "000000000000";    //小费金额

            string operate_date = Space(8);    //操作日期 
            string trace_no = Space(8);    //原系统POS交易流水号
            string authen_no = "000000";    //授权码
            string card_no = Space(15);    //交易卡号

            string respon_code = Space(2);    //响应码  44响应码表
            string respon_msg = Space(37);    //响应信息
            string reserve_data = Space(104);    //任意 为原小票凭条号  44特殊交易

            // These defaults are returned unchanged on every early exit, so callers see Pay_amount
            // 0 whenever nothing was charged.
            bank.Card_no = "";
            bank.Pay_way = "CRD";
            bank.Pay_amount = 0;
            bank.Memo = "";
            bank.Coin_no = "RMB";
            bank.Coint_rate = 1;
            switch (type)
            {
                case "09":    //签到
                case "10":    //下传参数
                case "14":    //主密钥
                    // Administrative codes send a zero amount and a blank date and trace.
                    strIn = cash_port + cashier_no + type + consume_amount + tip_amount + operate_date + trace_no + authen_no + card_no + respon_code + respon_msg + reserve_data;
                    break;
                case "05":    //付款
                     d_cnt = sumCount;
                    // Nothing to charge: returns the default Bank without opening the dialog or
                    // calling the terminal.
                    if (d_cnt <= 0) return bank;
                    // Only when IsPayAsSaleTotalAmt is false do the 0.1 and 0.01 settings of
                    // PosDctMax truncate the ticket total before the paid amount is subtracted.
                    if (! RetailGlobal.IsPayAsSaleTotalAmt)
                    {
                        if (RetailGlobal.PosDctMax == 0.1M) //小票金额取整
                        {
                            // Drops the cents digit: 12.37 gives 1237 - 7 = 1230, so 12.30.
                            d_cnt = (d_cnt * 100 - d_cnt * 100 % 10) / 100;
                        }
                        if (RetailGlobal.PosDctMax == 0.01M)  //小票金额取整
                        {
                            // Keeps whole fen: 12.37 stays 12.37.
                            d_cnt = (d_cnt * 100 - d_cnt * 100 % 1) / 100;
                        }
                        if (RetailGlobal.PosDctMax == 0.05M) //小票金额四舍五入
                        {
                            var ad_cnt = d_cnt;
                            d_cnt = ad_cnt;
                        }
                        if (RetailGlobal.PosDctMax == 0.5M) //小票金额四舍五入
                        {
                            var ad_cnt = d_cnt;
                            d_cnt = ad_cnt;
                        }
                    }

                    decimal d_answer = sumPay;
                    // Remaining balance: 100.00 due with 30.00 already paid leaves 70.00 to offer
                    // in the dialog.
                    d_cnt = d_cnt - d_answer;

                    FrmPayWayNew frmPayWay = new FrmPayWayNew("CRD", d_cnt, false);
                    frmPayWay.ShowDialog();
                    // ReturnMoney replaces the balance, so the cashier can charge a different
                    // amount; zero or less cancels the payment.
                    d_cnt = frmPayWay.ReturnMoney;
                    decimal d_retMoney = frmPayWay.ReturnWay;
                    if (d_cnt <= 0) return bank;
                    // Amount in fen, zero-padded to 12 digits: 70.50 becomes 7050 and then
                    // 000000007050. Convert.ToInt32 rounds any fraction of a fen.
                    operate = System.Convert.ToInt32(d_cnt * 100).ToString().PadLeft(12, '0');


                    strIn = cash_port + cashier_no + type + operate + tip_amount + operate_date + trace_no + authen_no + card_no + respon_code + respon_msg + reserve_data;
                    break;
                case "03":
                case "04":    //消费撤消
                    bank.Sell_way = "B";    //退货类型
                    bank.Pay_way = "CRD";
                    bank.Card_no = "";
                    bank.Coin_no = "RMB";
                    bank.Coint_rate = 1;
                    bank.Pay_amount = 0;
                    bank.Memo = "";
                    d_cnt = sumCount;
                    decimal d_hadPay = sumPay;
                    // tAbs_cnt goes through Math.Abs wherever it is used, so either sign of
                    // sumCount minus sumPay gives the same refund amount.
                    decimal tAbs_cnt = d_cnt - d_hadPay;

                    FrmSysTranno frmSys = new FrmSysTranno(refNo);
                    frmSys.ShowDialog();
                    // The reference typed in the dialog is sent as the trace number, while the
                    // stored payment is looked up by refNo.
                    trace_no = frmSys.returnNO;   //系统流水号
                    //判断输入的系统参考号对应的CRD金额是否大于等于现在退货的CRD金额
                    string s_Param = "%";
                    // The code indexes oper_date and pay_amount in the result. A null result
                    // cancels without a message; an empty oper_date shows an error and cancels.
                    Dictionary<string, string> iDic = RetailGlobal.Bll.GetFlowMoney(refNo, s_Param);
                    if (iDic != null)
                    {
                        if (iDic["oper_date"].ToString() == "")
                        {
                            MsgBox.Show("系统流水号有误！请重新输入！", RetailGlobal.AppTitle);
                            return bank;
                        }
                        int i_isDT = 0;
                        DateTime d_machinedate = new DateTime();
                        d_machinedate = Convert.ToDateTime(iDic["oper_date"]).Date;
                        decimal d_amt = Convert.ToDecimal(iDic["pay_amount"]);
                        DateTime d_date = DateTime.Now.Date;
                        // On the same calendar day as the original payment, only a full refund is
                        // allowed and it is sent as code 03. On any other day a partial refund up
                        // to the original amount goes out as code 04.
                        if (d_machinedate == d_date) //查的单年月日和当前系统的年月日一样
                            i_isDT = 1;
                        // Original 80.00: a refund of 50.00 passes on a later day but is refused
                        // on the same day, and a refund of 90.00 is refused on any day.
                        if (d_amt >= Math.Abs(tAbs_cnt))
                        {
                            if (i_isDT == 1 && d_amt != Math.Abs(tAbs_cnt))
                            {
                                MsgBox.Show("当天撤消银联卡付款，必须全退！");
                                return bank;
                            }
                        }
                        else
                        {
                            MsgBox.Show("当前退货金额" + Math.Abs(tAbs_cnt).ToString("###,##0.00") + "大于原单号为" + refNo + "]的小票对应CRD的付款金额" + d_amt.ToString("###,##0.00") + "，不能撤消银联卡付款！");
                            return bank;
                        }

                        // Original payment date as the year followed by a two-digit month and a
                        // two-digit day, so month 3 becomes 03.
                        operate_date = "" + d_machinedate.Year + d_machinedate.Month.ToString().PadLeft(2, '0') + d_machinedate.Day.ToString().PadLeft(2, '0');
                        operate = Convert.ToInt32(Math.Abs(tAbs_cnt) * 100).ToString().PadLeft(12, '0');
                        if (i_isDT == 1)
                        {
                            // type is overwritten here so that the printing switch after the call
                            // sees the code actually sent.
                            type = "03";
                            strIn = cash_port + cashier_no + type + operate + tip_amount + operate_date + trace_no + authen_no + card_no + respon_code + respon_msg + reserve_data;
                        }
                        else
                        {
                            type = "04";
                            strIn = cash_port + cashier_no + type + operate + tip_amount + operate_date + trace_no + authen_no + card_no + respon_code + respon_msg + reserve_data;
                        }
                        break;
                    }
                    else
                    {
                        return bank;
                    }

                case "13":    //主管签退
                    // An empty refNo, as for a plain sign-off, sends eight zeros as the trace;
                    // otherwise refNo is sent as given.
                    if (refNo.Length == 0)
                    {
                        trace_no = "00000000";
                    }
                    else
                    {
                        trace_no = refNo;
                    }
                    strIn = cash_port + cashier_no + type + consume_amount + tip_amount + operate_date + trace_no + authen_no + card_no + respon_code + respon_msg + reserve_data;
                    break;

                default:
                    return bank;
            }
            try
            {
                StringBuilder sb = new StringBuilder(strOut);
                // The native return value is not checked; success is judged only from the first
                // two characters of the reply.
                BankTrans2(strIn, sb);
                strOut = sb.ToString();
            }
            catch (Exception ex)
            {
                // On an exception, strOut keeps its seeded value and the parsing below still runs
                // on it.
                MsgBox.Show("连接银联pos失败:" + ex.Message, RetailGlobal.AppTitle);
            }
            // Reply fields at fixed offsets: status 0-1, card number 16-35, trace 40-45, amount
            // 46-57, response text 58-86. Substring throws if the reply is shorter than 87
            // characters.
            T_out = strOut.Substring(0, 2);
            string tcard = strOut.Substring(16, 20);
            trace_no = strOut.Substring(40, 6);
            string operDate = "";
            string retcode = strOut.Substring(58, 29);
            string respinseTxt = "";

            respinseTxt = strOut.Substring(46, 12);    //回应金额
            // A blank amount field is treated as zero so that Convert.ToDecimal does not fail on
            // spaces.
            if (respinseTxt.Trim() == "")
                respinseTxt = "000000000000";

            if (T_out == "00")
            {
                if (type == "09") ib_sign_in = true;
                decimal f_nedone = 0;
                // The reply amount is in fen: 000000007050 gives 70.50.
                f_nedone = Math.Round(Convert.ToDecimal(respinseTxt) / 100, 2);
                string memoTmp;

                // Card number, amount and memo all come from the terminal's reply, not from the
                // request; the memo keeps the reply's trace.
                memoTmp = trace_no ;
                    bank.Card_no =tcard;
                    bank.Pay_way = "CRD";
                    bank.Pay_amount = f_nedone;
                    bank.Memo = memoTmp;
                    bank.Coin_no = "RMB";
                    bank.Coint_rate = 1;
                    
                    
                    ib_print = true;
                
            }
            else
            {
                MsgBox.Show("交易失败 代码: " + retcode, RetailGlobal.AppTitle);
            }

            string FileName = "";
                string FilePath = "";

            // Slip printing runs for codes 03, 04, 05, 13 and 14 even when the reply was not 00,
            // while 09 and 10 print nothing. The slip file is deleted after PrintBank.
            switch (type)
            {
                case "03":    //撤消--回退 类型
                case "04":    //撤消--回退 类型
                case "05":    //付款 类型
                case "13":
                case "14":
                    FileName = "P_TackSingle.txt";
                    FilePath = Application.StartupPath + "\\" + FileName.ToString();
                    PrintBank(FileName, "");
                    File.Delete(FilePath);
                    break;
            }

            return bank;
        }


    }
}
