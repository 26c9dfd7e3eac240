/*
 * Drives a card terminal through the native CreditTransABC function and converts its fixed-width
 * reply into a Bank payment record. SelectBankFunc, SelectCardPay and SelectCardRET pick a
 * one-character transaction code and call the private CreditTransABC overload. That overload
 * builds a short request of port, operator, code and amount, calls the native function of the same
 * name, parses the reply and prints from a fixed text file. The port combines
 * RetailGlobal.BranchNo with the register number that is passed in. Each transaction first resets
 * the base-class flags ib_sign_in and ib_print.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using dotNetPOS.Libraries.Common;
using dotNetPOS.Libraries.Models;
using dotNetPOS.Libraries.BLL;
using Newtonsoft.Json;
using log4net;

namespace dotNetPOS.Libraries.UnionPay.BankPay
{

    public class Bank43 : UnionPayBase, IUnionPay
    {
        //农行接口
        [DllImport("c:\\gmc\\softpos.dll", EntryPoint = "CreditTransABC")]
        private static extern int CreditTransABC(string strIn, StringBuilder sb);	//dotnet自带的不能用string而是要用StringBuilder
        #region 银联签到
        /// <summary>
        /// 银联pos机签到
        /// </summary>
        public void SelectBankFunc(string cashNo, string cashierNo, string flowNo)
        {
            string model = string.Empty;
            string IP = string.Empty;
            // Choice 2 sends I, choices 3 and 4 both send 0, and choices 1 and 5 send nothing.
            SelectUnionPayFunc(ref model, ref IP);

            switch (model)
            {
                case "1":    //农行银联POS
                    break;

                case "2":    //下传参数
                    this.CreditTransABC(0, 0, "I", "", cashNo, cashierNo);
                    break;
                case "3":    //下传重置
                    this.CreditTransABC(0, 0, "0", "", cashNo, cashierNo);
                    break;
                case "4":    //下传重置
                    this.CreditTransABC(0, 0, "0", "", cashNo, cashierNo);
                    break;
                case "5":    //下传重置
                    break;
            }
        }

        #endregion
        #region 农银银联付款

        /// <summary>
        /// 农行付款
        /// </summary>
        /// <param name="sumCount">实收金额</param>
        /// <param name="sumPay">已收金额</param>
        /// <param name="cashNo">收银机号</param>
        /// <param name="cashierNo">收银员号</param>
        public Bank SelectCardPay(decimal sumCount, decimal sumPay, string cashNo, string cashierNo, string flowNo, string sellWay)
        {

            // Code C opens the amount dialog; the passed register and cashier numbers go into the
            // request.
            Bank bank = this.CreditTransABC(sumCount, sumPay, "C", "", cashNo, cashierNo);
            return bank;
        }

        /// <summary>
        /// 农行回退
        /// </summary>
        public Bank SelectCardRET(decimal sumCount, decimal sumPay, string cashNo, string cashierNo, string flowNo, string sellWay)
        {
            // Code D starts the refund path with flowNo as the original ticket reference; a refund
            // on a later day is sent as R.
            Bank bank = this.CreditTransABC(sumCount, sumPay, "D", flowNo, cashNo, cashierNo);
            return bank;
        }
        /// <summary>
        /// 农行交易接口
        /// </summary>
        /// <summary>交易</summary>
        /// <param name="sumCount">小票面值</param>
        /// <param name="sumPay">已付金额</param> 
        /// <param name="type">交易方式交易:付款:C,回退:D</param>
        private Bank CreditTransABC(decimal sumCount, decimal sumPay, string type, string refNo, string cashNo, string cashierNo)
        {
            // The request is port (10), operator (10), code (1) and amount in fen (12), 33
            // characters in all, with no further fields.
            Bank bank = new Bank();
            string strIn = "";
            decimal d_cnt = sumCount;    //pos机返回的交易金额
            string telRef = refNo; //农行 是输入回退单号
            string postype = type;

            String newIn = Space(1024);
            StringBuilder sb = new StringBuilder();
            sb.Append(newIn);
            // BranchNo and the register number are joined and then padded to 10, so branch 01 and
            // register 5 give 015 followed by seven spaces.
            string m_CashPort = (RetailGlobal.BranchNo + cashNo).PadRight(10, ' ');
            string operaterCode = cashierNo.PadRight(10, ' ');

            // ib_sign_in is set false here and never set true in this class; ib_print becomes true
            // only on a 00 reply.
            ib_sign_in = false;
            ib_print = false;
            bank.Card_no = "";
            bank.Pay_way = "CRD";
            bank.Pay_amount = 0;
            bank.Memo = "";
            bank.Coin_no = "RMB";
            bank.Coint_rate = 1;
            switch (postype)
            {
                case "C":
                    d_cnt = sumCount;
                    if (d_cnt <= 0) return bank;
                    if (!RetailGlobal.IsPayAsSaleTotalAmt)
                    {
                        if (RetailGlobal.PosDctMax == 0.1M) //小票金额取整
                        {
                            // Same truncation as for the other bank: to 0.1 removes the cents
                            // digit, to 0.01 keeps whole fen.
                            d_cnt = (d_cnt * 100 - d_cnt * 100 % 10) / 100;
                        }
                        if (RetailGlobal.PosDctMax == 0.01M)  //小票金额取整
                        {
                            d_cnt = (d_cnt * 100 - d_cnt * 100 % 1) / 100;
                        }
                    }

                    decimal d_answer = sumPay;
                    // Balance still owed. The dialog below may replace it with a different amount,
                    // and zero or less cancels the payment.
                    decimal d_pay = d_cnt - d_answer;

                    FrmPayWay frmPayWay = new FrmPayWay("CRD", d_pay, false);
                    frmPayWay.ShowDialog();
                    d_pay = frmPayWay.ReturnMoney;
                    if (d_pay <= 0) return bank;
                    // Fen padded to 12 digits: 45.60 becomes 000000004560.
                    string payAmt = Convert.ToInt32(d_pay * 100).ToString().PadLeft(12, '0');    //pos交易金额
                    strIn = m_CashPort + operaterCode + postype + payAmt;
                    break;
                case "D":    //消费撤消
                    bank.Sell_way = "B";    //退货类型
                    bank.Pay_way = "CRD";
                    bank.Card_no = "";
                    bank.Coin_no = "RMB";
                    bank.Coint_rate = 1;
                    bank.Pay_amount = 0;
                    bank.Memo = "";
                    d_cnt = sumCount;
                    decimal d_hadPay = sumPay;
                    decimal tAbs_cnt = d_cnt - d_hadPay;

                    FrmSysTranno frmSys = new FrmSysTranno(telRef);
                    frmSys.ShowDialog();
                    string tTraceNo = frmSys.returnNO;   //系统流水号
                    // The typed reference plus % goes to GetFlowMoney as a pattern alongside the
                    // ticket reference; a null result cancels without a message.
                    string s_Param = tTraceNo + '%';
                    //判断输入的系统参考号对应的CRD金额是否大于等于现在退货的CRD金额
                    Dictionary<string, string> iDic = RetailGlobal.Bll.GetFlowMoney(telRef, s_Param);
                    if (iDic == null)
                        return bank;
                    int i_isDT = 0;
                    decimal d_cnts = Convert.ToDecimal(iDic["pay_amount"]);
                    DateTime tmA = Convert.ToDateTime(iDic["oper_date"]);
                    DateTime tmB = DateTime.Now.Date;
                    // Whole-day difference between today and the original date: 0 means the same
                    // day, 1 or more an earlier day, and a negative value a future date, which
                    // counts as not the same day.
                    int d_diff = (tmB - tmA.Date).Days;
                    if (d_diff >= 0 && d_diff < 1)
                        i_isDT = 1;
                    // A same-day refund must be full: with an original of 80.00, a refund of 50.00
                    // is refused today but accepted on a later day, and more than 80.00 is refused
                    // on any day.
                    if (d_cnts >= Math.Abs(tAbs_cnt))
                    {
                        if (i_isDT == 1 && d_cnts != Math.Abs(tAbs_cnt))
                        {
                            MsgBox.Show("当天撤消银联卡付款，必须全退！");
                            return bank;
                        }
                    }
                    else
                    {
                        MsgBox.Show("当前退货金额" + Math.Abs(tAbs_cnt).ToString("###,##0.00") + "大于原单号为" + telRef + "]的小票对应CRD的付款金额" + d_cnts.ToString("###,##0.00") + "，不能撤消银联卡付款！");
                        return bank;
                    }

                    var threeBank = iDic["memo"];
                    threeBank = threeBank.Trim().PadRight(8, '0'); //第三方参考号

                    string objAmt = Convert.ToInt32(Math.Abs(tAbs_cnt) * 100).ToString().PadLeft(12, '0');    //pos交易金额
                    // The same day sends D, and any other difference sends R with the same amount.
                    // postype stays D, so printing still follows the default path.
                    if (d_diff >= 0 && d_diff < 1)
                    {
                        strIn = m_CashPort + operaterCode + postype + objAmt;
                    }
                    else
                    {
                        strIn = m_CashPort + operaterCode + "R" + objAmt;
                    }
                    break;

                case "I":    //参数
                    // Administrative codes carry a zero amount.
                    strIn = m_CashPort + operaterCode + postype + "000000000000";
                    break;

                case "R":    //重置
                    strIn = m_CashPort + operaterCode + postype + "000000000000";
                    break;
                case "0":    //重置
                    strIn = m_CashPort + operaterCode + postype + "000000000000";
                    break;
                default:
                    return bank;
            }
            try
            {
                // Cleared so that an exception leaves an empty reply and the length check after
                // the call returns the default Bank.
                newIn = "";
                // Removes any leftover print file before the transaction; the same path is handed
                // to PrintBank afterwards.
                if (File.Exists("c:\\gmc\\toprint.txt"))
                {
                    File.Delete("c:\\gmc\\toprint.txt");
                }
                CreditTransABC(strIn, sb);
                newIn = sb.ToString();
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                MsgBox.Show("连接银联pos失败:" + ex.Message, RetailGlobal.AppTitle);
            }



            // The native return value is ignored; an empty reply here means the call threw.
            if (newIn.Length < 1) return bank;


            // Reply fields at fixed offsets: status 0-1, card 2-20, authorNo 21, amount 22-33,
            // trace 44-49, batch 50-52, reference 53-64; characters 34-43 are not read. A shorter
            // reply makes Substring throw.
            string retcode = newIn.Substring(0, 2);
            string cardNo = newIn.Substring(2, 19);
            string authorNo = newIn.Substring(21, 1);
            string amount = newIn.Substring(22, 12);
            string traceNo = newIn.Substring(44, 6);
            string batchNo = newIn.Substring(50, 3);
            string telNo = newIn.Substring(53, 12);
            if (retcode == "00")
            {
                decimal m_cnt = Math.Round(Convert.ToDecimal(amount) / 100, 2);
                // The memo stores the reference and the trace separated by a slash, for example
                // 123456789012/000045.
                string memoTmp = telNo + '/' + traceNo;
                
                    bank.Card_no = cardNo;
                    bank.Pay_way = "CRD";
                    bank.Pay_amount = m_cnt;
                    bank.Memo = memoTmp;
                    bank.Coin_no = "RMB";
                    bank.Coint_rate = 1;

                    ib_print = true;
                
            }
            else
            {
                MsgBox.Show("交易失败 代码: " + retcode, RetailGlobal.AppTitle);
            }

            string FileName = "c:\\gmc\\toprint.txt";
            // PrintBank runs for every code except I, including failed replies.
            switch (postype)
            {
                case "I":    //参数
                    break;
                default:
                    PrintBank(FileName, "PATH");
                    break;
            }
            return bank;
        }
        #endregion
    }
}
