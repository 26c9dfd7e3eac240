/*
 * Handles card sales, refunds and terminal functions through a native library that takes a numeric
 * function index plus separate string arguments and writes a '|'-separated reply into a
 * StringBuilder. SelectBankFunc maps a menu choice to a spBankPos type code, and SelectCardPay and
 * SelectCardRET pass types "1" and "4". spBankPos turns the type into the function index iReq,
 * fills the amount, batch, sequence and time arguments, calls SP30_DevTool_YLDS, and on a zero
 * return code copies the reply fields into a Bank record. Early exits and failures return a record
 * with Pay_amount 0, and ib_sign_in is cleared on each call and set only by a successful index-6
 * request.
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
    public class Bank18 : UnionPayBase, IUnionPay
    {
        /// <summary>
        /// The library is resolved by file name rather than a fixed path. spBankPos treats a return
        /// value of 0 as success and reads the reply text from psaRetInfo.
        /// </summary>
        [DllImport("umsDevTool_sp30.dll")]
        private static extern int SP30_DevTool_YLDS(int iFuncIdx
                                                   , string psaMchtCode, string psaOperNo
                                                   , string psaAmt, string psaBatchNo, string psaSeqNo
                                                   , string psaExFlow, StringBuilder psaRetInfo);
        #region - UmsDeviceTool  sp30 银联动态库 -
        /// <summary>
        /// Choice "5" does nothing. Choice "1" signs in with index 6, and choices "2", "3" and "4"
        /// send types 3, 5 and 2, which become indexes 5, 3 and 15.
        /// </summary>
        public void SelectBankFunc(string cashNo, string cashierNo, string flowNo)
        {
            string cKind = string.Empty;
            string FlowNo = string.Empty;
            SelectUnionPayFunc(ref cKind, ref FlowNo);
            switch (cKind)
            {
                case "1":
                    spBankPos(0, 0, "0", "", cashNo, cashierNo);
                    if (!ib_sign_in)
                    {
                        MsgBox.Show("签到失败", "提示");
                        return;
                    }
                    MsgBox.Show("签到成功。", "提示");
                    return;
                case "2":
                    spBankPos(0, 0, "3", "", cashNo, cashierNo);
                    return;
                case "3":
                    spBankPos(0, 0, "5", "", cashNo, cashierNo);
                    return;
                case "4":
                    spBankPos(0, 0, "2", "", cashNo, cashierNo);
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
            // Type 1 asks the cashier for the card amount against the unpaid remainder and sends
            // it with function index 1.
            Bank myBank = spBankPos(sumCount, sumPay, "1", flowNo, cashNo, cashierNo);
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
            // Type 4 looks up the original receipt's card payment and sends refund index 2 for the
            // same day or 7 for a later day.
            Bank myBank = spBankPos(sumCount, sumPay, "4", flowNo, cashNo, cashierNo);
            return myBank;
        }

        /// <summary>
        /// 调用SP30动态库交易
        /// </summary>
        /// <param name="sumCount"></param>
        /// <param name="sumPay"></param>
        /// <param name="type"></param>
        /// <param name="refNo"></param>
        /// <param name="cashNo"></param>
        /// <param name="cashierNo"></param>
        /// <returns></returns>
        private Bank spBankPos(decimal sumCount, decimal sumPay, string type, string refNo, string cashNo, string cashierNo)
        {
            // Type to index: sale 1 gives 1, refund 4 gives 2 or 7, 3 gives 5, 2 gives 15, 0 gives
            // 6 and 5 gives 3; any other type returns the empty record.
            Bank myBank = new Bank();
            int iReq;
            // Starts at -1, so an exception in the native call leaves a non-zero code and takes
            // the failure path.
            int ret = -1;
            decimal money = sumCount;
            string str_sInParam = refNo;
            string str_sBatchNo = "", str_sSeqNo = "", str_sExFlow = "";
            string str_sOutParam = Space(1024);
            // The merchant-code argument is always sent empty, and the operator is the cashierNo
            // argument unchanged, with no padding or cutting.
            string cashierno = "";
            string oper_id = cashierNo;
            ib_sign_in = false;
            ib_print = false;
            myBank.Card_no = "";
            myBank.Pay_way = "CRD";
            myBank.Pay_amount = 0;
            myBank.Memo = "";
            myBank.Coin_no = "RMB";
            myBank.Coint_rate = 1;
            switch (type)
            {
                case "1":
                    iReq = 1;
                    money = sumCount;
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
                    // money becomes the refund amount, sumCount minus sumPay, and is compared by
                    // absolute value.
                    money = money - sum_pay_amount;
                    FrmSysTranno frmSysTranno = new FrmSysTranno(refNo);
                    frmSysTranno.ShowDialog();
                    string returnTranno = frmSysTranno.returnNO;


                    str_sInParam = returnTranno + '%';


                    // A null result ends the refund with the empty record. Otherwise the original
                    // CRD amount, date and memo are read from it.
                    Dictionary<string, string> dic = RetailGlobal.Bll.GetFlowMoney(refNo, str_sInParam);
                    decimal pay_amount;
                    DateTime oper_date;
                    DateTime dtOldDate;
                    DateTime dtNow;
                    string[] memo;
                    int dateDiff;
                    string loadMemo1, loadMemo2, PreAuthNum2, BizDateNew2;
                    int returnType = 0;

                    if (dic != null)
                    {
                        pay_amount = Convert.ToDecimal(dic[RetailTableHeadersField.FlowBank.Pay_amount]);
                        oper_date = Convert.ToDateTime(dic[RetailTableHeadersField.FlowBank.Oper_date]);
                        dtNow = DateTime.Now.Date;
                        dtOldDate = oper_date.Date;
                        // Whole days since the original sale. Only 0 is same-day; any other value,
                        // including a negative one, takes the later-day index.
                        dateDiff = (dtNow - dtOldDate).Days;
                        if (dateDiff >= 0 && dateDiff < 1)
                        {
                            returnType = 1; //当天退
                        }
                        // The refund must not exceed the original card amount, and a same-day
                        // refund must equal it. An original 100.00 with a 60.00 refund is refused
                        // today but accepted later.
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
                        // memo[0] and memo[1], trimmed, become the sequence and batch arguments,
                        // with no zero padding.
                        PreAuthNum2 = loadMemo1.Trim();
                        BizDateNew2 = loadMemo2.Trim();
                        // The refund amount is sent in yuan as decimal text, not in fen; 60.50 is
                        // sent as 60.50.
                        str_sInParam = Math.Abs(money).ToString();
                        // A same-day refund uses index 2 with the current time as yyyyMMddHHmmss.
                        // A later refund uses index 7 with the original sale time in the same
                        // format.
                        if (dateDiff >= 0 && dateDiff < 1)
                        {
                            iReq = 2; //当天退
                            str_sExFlow = DateTime.Now.ToString("yyyyMMddHHmmss");
                        }
                        else
                        {
                            iReq = 7; //隔天退
                            str_sExFlow = oper_date.ToString("yyyyMMddHHmmss");
                        }

                        str_sBatchNo = BizDateNew2;
                        str_sSeqNo = PreAuthNum2;
                    }
                    else
                    {
                        return myBank;
                    }
                    break;
                case "3":
                    iReq = 5;//预授权
                    str_sInParam = "";
                    break;
                case "2":
                    iReq = 15;
                    str_sInParam = "";
                    break;
                case "0":
                    iReq = 6;//补签到
                    str_sInParam = "";
                    break;
                case "5":
                    iReq = 3;//参数下载
                    str_sInParam = "";
                    break;
                default:
                    return myBank;
            }
            if (type == "1")
            {
                if (!RetailGlobal.IsPayAsSaleTotalAmt)
                {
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
                // Cancelling or returning zero from the FrmPayWay dialog ends the sale without
                // calling the terminal.
                if (sumpay <= 0)
                    return myBank;

                // The sale amount also goes in yuan as decimal text, with empty batch and sequence
                // arguments and the current time as the extra flow value.
                str_sInParam = sumpay.ToString();  //交易金额

                DateTime dtNow = DateTime.Now.Date;

                str_sBatchNo = "";
                str_sSeqNo = "";
                str_sExFlow = System.DateTime.Now.ToString("yyyyMMddHHmmss"); //交易时间

            }

            try
            {
                // A buffer with a capacity of 1024 receives the reply; the return code alone
                // decides success below.
                System.Text.StringBuilder sbParam8 = new StringBuilder(1024);
                ret = SP30_DevTool_YLDS(iReq, cashierno, oper_id, str_sInParam, str_sBatchNo, str_sSeqNo, str_sExFlow, sbParam8);
                str_sOutParam = sbParam8.ToString();
            }
            catch (Exception ex)
            {
                MsgBox.Show("连接银联pos失败:" + ex.Message, RetailGlobal.AppTitle);
            }
            //交易金额
            string transAmount = "";
            //出票单号
            string refNra = "";
            //授权码
            string authNum = "";
            string refNo2 = "";
            decimal rPay_mount = 0;
            if (ret == 0)
            {
                // Only the sale and refund indexes parse the reply. Field 0 is the amount, already
                // in yuan and rounded to 2 places; field 1 is the reference; field 2 is the
                // authorisation code; and field 7, when present, is stored as Card_no.
                if (iReq == 1 || iReq == 2 || iReq == 7)
                {
                    //交易返回结果
                    string[] spInfo4 = str_sOutParam.Split('|');

                    if (spInfo4.Length > 0)
                    {
                        transAmount = spInfo4[0];//交易金额
                        rPay_mount = Math.Round(Convert.ToDecimal(transAmount), 2);
                        refNra = spInfo4.Length > 1 ? spInfo4[1] : "";//出票单号
                        authNum = spInfo4.Length > 2 ? spInfo4[2] : "";//银行授权码
                        refNo2 = spInfo4.Length > 7 ? spInfo4[7] : "";//流水号
                    }
                }
                // The memo is authNum/refNra, which the refund path splits into the sequence and
                // batch arguments. For other indexes a successful call stores Pay_amount 0 and
                // memo "/".
                string memo3 = authNum + "/" + refNra;
                myBank.Card_no = refNo2;
                myBank.Pay_way = "CRD";
                myBank.Pay_amount = rPay_mount;
                myBank.Memo = memo3;
                myBank.Coin_no = "RMB";
                myBank.Coint_rate = 1;
                ib_print = true;

                if (iReq == 6)
                {
                    ib_sign_in = true;
                }
            }
            else
            {
                MsgBox.Show("交易失败", RetailGlobal.AppTitle);
            }
            string strFileName = "print.txt";
            // print.txt is printed after every index except 6, whatever ret was.
            switch (iReq)
            {
                case 6:
                    break;
                default:
                    PrintBank(strFileName, "");
                    break;
            }
            return myBank;
        }

        #endregion 
    }
}
